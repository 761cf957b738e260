using System;
using System.Collections.Concurrent;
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
        // 001-1: keyboard-wedge codes through the host form's key presses, grouped by the 250 ms idle gap
        [Fact]
        public void KeyboardWedgeCodesAreGroupedByTheIdleGap()
        {
            using (Form host = new Form())
            {
                DrvBarCodeReader reader = new DrvBarCodeReader(host, "8001234");
                BlockingCollection<string> codes = new BlockingCollection<string>();
                reader.NewBarCode += (s, e) => codes.Add(e.Sbuffer);
                reader.Enabled = true;
                Wedge(host, "8001234"); Thread.Sleep(800);
                Assert.True(codes.TryTake(out string code, 2000));
                Assert.Equal("8001234", code);
                Assert.True(reader.Result);
                Wedge(host, "12"); Thread.Sleep(800);                // shorter than 3 chars: dropped
                reader.AllowAlphanumericChars = false;
                Wedge(host, "12A45"); Thread.Sleep(800);             // digits only: the letter is dropped
                Assert.True(codes.TryTake(out code, 2000));
                Assert.Equal("1245", code);
                Assert.False(reader.Result);
                Assert.Empty(codes);
            }
        }

        // 001-1: a code from the serial scanner stand-in (socat pty pair). A pty lacks the modem-control lines that
        // Mono's SerialPort.Open sets, so the host (the BarcodeRead example) runs in a child process with their
        // stand-in (ptyserial.c) preloaded.
        [Fact]
        public void SerialScannerCodeIsRead()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), root = RepoRoot();
            Directory.CreateDirectory(dir);
            File.Copy(typeof(DrvBarCodeReader).Assembly.Location, Path.Combine(dir, "AlbeVel.dll"));
            File.WriteAllText(Path.Combine(dir, "Main.cs"), "static class M { static int Main(string[] a) { return Examples.BarcodeRead.Run(a); } }");
            Exec("gcc", "-shared -fPIC -o \"" + dir + "/ptyserial.so\" \"" + root + "/stubs/BarcodeScanner/ptyserial.c\" -ldl");
            Exec("mcs", "-out:\"" + dir + "/BarcodeRead.exe\" -r:\"" + dir + "/AlbeVel.dll\" -r:System.Windows.Forms \"" + root + "/examples/BarcodeRead.cs\" \"" + dir + "/Main.cs\"");
            string port = FreeComPort();
            using (Process scanner = StartScanner(port))
            {
                ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + dir + "/BarcodeRead.exe\" " + port + " 3") { UseShellExecute = false, RedirectStandardOutput = true };
                psi.EnvironmentVariables["LD_PRELOAD"] = dir + "/ptyserial.so";
                using (Process host = Process.Start(psi))
                {
                    Assert.Equal("reading " + port, host.StandardOutput.ReadLine());
                    scanner.StandardInput.WriteLine("8001234567890");
                    Assert.Equal("8001234567890", host.StandardOutput.ReadLine());
                    host.WaitForExit(10000);
                }
                StopScanner(scanner);
            }
            Directory.Delete(dir, true);
        }

        // 001-2: CheckBarCode's modal dialog, fed with a scanned code through the dialog's reader
        [Fact]
        public void CheckBarCodeGivesScanOkForTheExpectedCodeAndFailedForAnother()
        {
            BarCodeController controller = new BarCodeController();
            Assert.Equal(E_BarCodeResult.SCAN_DETECTED_OK, WithScan("8001234", () => controller.CheckBarCode("8001234", "Base A")));
            Assert.Equal(E_BarCodeResult.FAILED, WithScan("8009999", () => controller.CheckBarCode("8001234", "Base A")));
            Assert.Equal("8005555", WithScan("8005555", () => controller.GetBarCode()));
        }

        // 001-3: TimeredBuffer raises BufferChanged once after the idle time, then is empty
        [Fact]
        public void TimeredBufferRaisesOnceAfterTheIdleTimeThenClears()
        {
            TimeredBuffer buffer = new TimeredBuffer(100);
            BlockingCollection<string> messages = new BlockingCollection<string>();
            buffer.BufferChanged += (s, e) => messages.Add(buffer.MsgString);
            buffer.Add(TimeredBuffer.GetMsgByteArray("AB"));
            buffer.Add((byte)'C');
            Assert.True(messages.TryTake(out string msg, 2000));
            Assert.Equal("ABC", msg);
            Thread.Sleep(400);
            Assert.Empty(messages);
            Assert.Empty(buffer.GetMsgByteArray());
        }

        #region helpers
        // Keys as a keyboard-wedge scanner types them, all at once: each raises the form's KeyPress
        static void Wedge(Form form, string text)
        {
            MethodInfo onKeyPress = typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (char c in text) onKeyPress.Invoke(form, new object[] { new KeyPressEventArgs(c) });
        }

        // Runs a modal call while a timer on the same thread types the code into the dialog (and closes it after 10 s)
        static T WithScan<T>(string code, Func<T> modal)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            int ticks = 0;
            timer.Interval = 200;
            timer.Tick += (s, e) =>
            {
                frmCheckBarCode dialog = Application.OpenForms.OfType<frmCheckBarCode>().FirstOrDefault();
                if (dialog != null && ticks++ == 0) Wedge(dialog, code);
                else if (dialog != null && ticks > 50) dialog.Close();
            };
            timer.Start();
            try { return modal(); } finally { timer.Dispose(); }
        }

        static string FreeComPort()
        {
            int n = 40;
            while (File.Exists("COM" + n) || Directory.Exists("COM" + n)) n++;
            return "COM" + n;
        }

        static string RepoRoot()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "HERO.sln"))) root = Path.GetDirectoryName(root);
            return root;
        }

        static void Exec(string file, string args)
        {
            using (Process p = Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false }))
            {
                p.WaitForExit();
                Assert.Equal(0, p.ExitCode);
            }
        }

        static Process StartScanner(string port)
        {
            ProcessStartInfo psi = new ProcessStartInfo("bash", "\"" + Path.Combine(RepoRoot(), "stubs", "BarcodeScanner", "scanner.sh") + "\" " + port);
            psi.UseShellExecute = false;
            psi.RedirectStandardInput = true;
            psi.RedirectStandardOutput = true;
            Process p = Process.Start(psi);
            Assert.Equal("ready", p.StandardOutput.ReadLine());
            return p;
        }

        static void StopScanner(Process scanner)
        {
            scanner.StandardInput.Close();
            scanner.WaitForExit(5000);
        }
        #endregion
    }
}
