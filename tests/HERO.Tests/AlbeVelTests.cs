/*
 * Tests AlbeVel's bar code reader four ways: keys typed into a host form, a serial scanner run as
 * an outside script on a COM port link, the check dialog that BarCodeController opens, and
 * TimeredBuffer on its own. Keyboard input is faked by calling the protected Control.OnKeyPress
 * through reflection, so no real keyboard or focus is needed. Modal calls are fed by a WinForms
 * timer, whose ticks run on the calling thread inside the dialog's message loop. Results come
 * through events, are gathered in a thread-safe collection or a locked list, and are checked after
 * fixed sleeps or bounded waits.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AlbeVel;
using Xunit;

namespace HERO.Tests
{
    public class AlbeVelTests
    {
        // keyboard-wedge codes through the host form's key presses, grouped by the 250 ms idle gap
        [Fact]
        public void KeyboardWedgeCodesAreGroupedByTheIdleGap()
        {
            using (Form host = new Form())
            {
                DrvBarCodeReader reader = new DrvBarCodeReader(host, "8001234");
                BlockingCollection<string> codes = new BlockingCollection<string>();
                // Each code is recorded as "Sbuffer Lbuffer", so one string compare checks both
                // fields.
                reader.NewBarCode += (s, e) => codes.Add(e.Sbuffer + " " + e.Lbuffer);
                reader.Enabled = true;
                // The 800 ms pause is longer than the idle gap, so each Wedge call ends its own
                // code. Without it, "12" and "12A45" would reach the reader as one run of keys.
                Wedge(host, "8001234"); Thread.Sleep(800);
                Assert.True(codes.TryTake(out string code, 2000));
                Assert.Equal("8001234 8001234", code);              // the code and its number
                // Result is true after the code given to the constructor is scanned, and false
                // after "1245".
                Assert.True(reader.Result);
                Wedge(host, "12"); Thread.Sleep(800);                // shorter than 3 chars: dropped
                reader.AllowAlphanumericChars = false;
                Wedge(host, "12A45"); Thread.Sleep(800);             // digits only: the letter is dropped
                Assert.True(codes.TryTake(out code, 2000));
                Assert.Equal("1245 1245", code);
                Assert.False(reader.Result);
                // The empty collection shows that "12" raised no event at all.
                Assert.Empty(codes);
            }
        }

        // a code from the serial scanner stand-in (socat pty pair), read by the reader on COM<n>
        [Fact]
        public void SerialScannerCodeIsRead()
        {
            PtyModemLines.Ensure();
            // The name has to be free in the working directory, where the scanner script makes its
            // COM<n> link.
            string port = FreeComPort();
            List<string> codes = new List<string>();
            using (Process scanner = StartScanner(port))
            using (Form host = new Form())
            {
                DrvBarCodeReader reader = new DrvBarCodeReader(host);
                reader.NewBarCode += (s, e) => { lock (codes) codes.Add(e.Sbuffer); };
                reader.SP.PortName = port;
                reader.BarCodeMode = DrvBarCodeReader.E_BarCodeReaderMode.SeriaPort;
                reader.Enabled = true;
                scanner.StandardInput.WriteLine("8001234567890");
                // Polls every 50 ms for at most 100 rounds, which is about 5 s.
                for (int i = 0; i < 100 && codes.Count == 0; i++) Thread.Sleep(50);
                reader.Enabled = false;
                StopScanner(scanner);
            }
            // The WriteLine sent a line end, but the single code arrives without it.
            Assert.Equal(new[] { "8001234567890" }, codes);
        }

        // CheckBarCode's modal dialog, fed with a scanned code through the dialog's reader
        [Fact]
        public void CheckBarCodeGivesScanOkForTheExpectedCodeAndFailedForAnother()
        {
            BarCodeController controller = new BarCodeController();
            // CheckBarCode blocks in its modal dialog, so the scanned code has to be typed in by
            // WithScan's timer.
            Assert.Equal(E_BarCodeResult.SCAN_DETECTED_OK, WithScan("8001234", () => controller.CheckBarCode("8001234", "Base A")));
            Assert.Equal(E_BarCodeResult.FAILED, WithScan("8009999", () => controller.CheckBarCode("8001234", "Base A")));
            Assert.Equal("8005555", WithScan("8005555", () => controller.GetBarCode()));
        }

        // TimeredBuffer raises BufferChanged once after the idle time, then is empty
        [Fact]
        public void TimeredBufferRaisesOnceAfterTheIdleTimeThenClears()
        {
            TimeredBuffer buffer = new TimeredBuffer(100);
            BlockingCollection<string> messages = new BlockingCollection<string>();
            buffer.BufferChanged += (s, e) => messages.Add(buffer.MsgString);
            buffer.Add(TimeredBuffer.GetMsgByteArray("AB"));
            buffer.Add((byte)'C');
            // "AB" and 'C' are added within one idle window of 100 ms, so they come out as one
            // message, "ABC".
            Assert.True(messages.TryTake(out string msg, 2000));
            Assert.Equal("ABC", msg);
            // 400 ms is four idle times, and no second event may arrive during them.
            Thread.Sleep(400);
            Assert.Empty(messages);
            Assert.Empty(buffer.GetMsgByteArray());
        }

        #region helpers
        // Keys as a keyboard-wedge scanner types them, all at once: each raises the form's KeyPress
        static void Wedge(Form form, string text)
        {
            // OnKeyPress is protected on Control. Invoking it raises the form's KeyPress event as
            // real key presses would.
            MethodInfo onKeyPress = typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (char c in text) onKeyPress.Invoke(form, new object[] { new KeyPressEventArgs(c) });
        }

        // Runs a modal call while a timer on the same thread types the code into the dialog (and closes it after 10 s)
        static T WithScan<T>(string code, Func<T> modal)
        {
            // A Forms timer ticks through the message loop, so it keeps running while the modal
            // call started below blocks this thread.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            int ticks = 0;
            timer.Interval = 200;
            timer.Tick += (s, e) =>
            {
                frmCheckBarCode dialog = Application.OpenForms.OfType<frmCheckBarCode>().FirstOrDefault();
                // ticks counts only the ticks with the dialog open. The code is typed on the first
                // such tick, and the dialog is closed once ticks passes 50, after about 51 × 200
                // ms ≈ 10 s.
                if (dialog != null && ticks++ == 0) Wedge(dialog, code);
                else if (dialog != null && ticks > 50) dialog.Close();
            };
            timer.Start();
            // The finally block disposes the timer even if the modal call throws, so it cannot act
            // on a later dialog.
            try { return modal(); } finally { timer.Dispose(); }
        }

        static string FreeComPort()
        {
            // Starts at COM40 and skips any name already present as a file or folder, such as a
            // link left from another run.
            int n = 40;
            while (File.Exists("COM" + n) || Directory.Exists("COM" + n)) n++;
            return "COM" + n;
        }

        static Process StartScanner(string port)
        {
            ProcessStartInfo psi = new ProcessStartInfo("bash", "\"" + Path.Combine(TestAssembly.Root, "stubs", "BarcodeScanner", "scanner.sh") + "\" " + port);
            psi.UseShellExecute = false;
            psi.RedirectStandardInput = true;
            psi.RedirectStandardOutput = true;
            Process p = Process.Start(psi);
            // Blocks until the script's first line of output, which must be "ready", before the
            // reader opens the port.
            Assert.Equal("ready", p.StandardOutput.ReadLine());
            return p;
        }

        static void StopScanner(Process scanner)
        {
            // Closing standard input gives the script end of input; the wait is bounded at 5 s.
            scanner.StandardInput.Close();
            scanner.WaitForExit(5000);
        }
        #endregion
    }
}
