/*
 * Runs the serial scale driver against a scripted scale over a pseudo-terminal pair and checks its
 * behaviour end to end. ScalePty starts socat to link a COM-named path in the working folder to a
 * second pty, and then starts the Python scale script on the second end. Each test builds a
 * VSerialScale on that port, connects it by resuming the script, drives the script through stdin,
 * and polls the driver with WaitFor. Disposing ScalePty ends both processes and removes the link
 * and the temporary folder, so each test runs inside a using block.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using HERO_UnitText;
using Xunit;
using ZalbeTro;

namespace HERO.Tests
{
    public class ZalbeTroTests
    {
        /// <summary>
        /// The scale stand-in (stubs/SerialScale/serial_scale.py) on one end of a socat pty pair; the driver opens
        /// the other end as COM&lt;n&gt; in the working folder. The stand-in starts paused: Connect sends "c" first.
        /// </summary>
        sealed class ScalePty : IDisposable
        {
            static readonly string Stubs = Path.Combine(TestAssembly.Root, "stubs", "SerialScale");
            readonly string _Dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            readonly string _Link;
            readonly Process _Socat, _Scale;
            public readonly string PortName;

            static ScalePty()
            {
                // The static constructor runs once, before the first pty pair is built.
                PtyModemLines.Ensure();
            }

            static Process Run(string file, string args, bool stdin = false)
            {
                // Only the scale script gets redirected stdin, which is the channel Send writes
                // commands to.
                return Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardInput = stdin });
            }

            public ScalePty(params string[] commands)
            {
                Directory.CreateDirectory(_Dir);
                // The name starts at a random number from 200 to 8999 and counts up past any COM
                // file already in the working folder. This keeps concurrent or leftover runs from
                // clashing over one link.
                int n = new Random().Next(200, 9000);
                while (File.Exists(Path.Combine(Environment.CurrentDirectory, "COM" + n))) n++;
                PortName = "COM" + n;
                _Link = Path.Combine(Environment.CurrentDirectory, PortName);
                string end = Path.Combine(_Dir, "scale");
                _Socat = Run("socat", "pty,link=\"" + _Link + "\",raw,echo=0 pty,link=\"" + end + "\",raw,echo=0");
                // Waits at most 100 × 20 ms, about two seconds, for socat to create both links. If
                // they still don't exist, it goes on anyway and the connect asserts fail later.
                for (int i = 0; i < 100 && !(File.Exists(_Link) && File.Exists(end)); i++) Thread.Sleep(20);
                // The "p" argument makes the script start paused, ahead of the quoted start-up
                // commands.
                _Scale = Run("python3", "\"" + Path.Combine(Stubs, "serial_scale.py") + "\" \"" + end + "\" p " + string.Join(" ", commands.Select(c => "\"" + c + "\"")), true);
            }

            public void Send(string command)
            {
                // Flushing after each line makes the script see the command at once instead of
                // when the buffer fills.
                _Scale.StandardInput.WriteLine(command);
                _Scale.StandardInput.Flush();
            }

            public bool Connect(VScale scale)
            {
                // Resumes the script before connecting, so readings are already arriving while
                // Connect waits for them.
                Send("c");
                return scale.Connect();
            }

            public void Dispose()
            {
                // Closing stdin lets the script exit. Errors are swallowed so that killing socat
                // and deleting the link and folder still happen.
                try { _Scale.StandardInput.Close(); _Scale.WaitForExit(2000); } catch { }
                try { _Socat.Kill(); _Socat.WaitForExit(2000); } catch { }
                File.Delete(_Link);
                Directory.Delete(_Dir, true);
            }
        }

        static bool WaitFor(Func<bool> condition, int ms = 4000)
        {
            // Polls every 20 ms until the condition holds or the deadline passes.
            for (DateTime end = DateTime.Now.AddMilliseconds(ms); !condition() && DateTime.Now < end;) Thread.Sleep(20);
            // The condition is checked once more, so a condition that becomes true right at the
            // deadline still counts.
            return condition();
        }

        static VSerialScale NewScale(ScalePty pty)
        {
            VSerialScale scale = new VSerialScale();
            scale.Port.PortName = pty.PortName;
            scale.Port.Parity = Parity.None; // a pty keeps no parity (glibc's tcsetattr then refuses 7E1 on reopening)
            scale.Port.DataBits = 8;
            return scale;
        }

        [Fact]
        public void ConnectReadsWeightsWatchdogTimesOutAndDisconnects()
        {
            using (ScalePty pty = new ScalePty("w 12.34"))
            {
                VSerialScale scale = NewScale(pty);
                List<E_ScaleStatus> statuses = new List<E_ScaleStatus>();
                WeightReceivedArgs last = null;
                scale.ScaleStatusChanged += (s, a) => { lock (statuses) statuses.Add(a.Status); };
                int calls = 0;          // a subscriber that fails once: the weights keep coming
                // Throws on the first weight only. The second handler still has to receive
                // weights, so the driver must keep delivering after a subscriber throws.
                scale.WeightReceived += (s, a) => { if (Interlocked.Increment(ref calls) == 1) throw new InvalidOperationException(); };
                scale.WeightReceived += (s, a) => last = a;

                Assert.True(pty.Connect(scale));
                Assert.Equal(E_ScaleMode.Connected, scale.ScaleMode);
                // Comparing 12.34 exactly relies on the driver parsing the text into the same
                // double as the literal.
                Assert.True(WaitFor(() => last != null && last.ScaleWeight == 12.34));
                Assert.Equal("+00012.34", last.ScaleNumberInformation);
                // Two digits follow from the two decimals in "+00012.34".
                Assert.Equal(2, scale.ScaleDigits);

                // Pausing the script stops the readings. The driver is then expected to report
                // CommunicationTimeOut within the default four seconds, and to return to StandBy
                // once "c" resumes the readings.
                pty.Send("p");
                Assert.True(WaitFor(() => scale.ScaleStatus == E_ScaleStatus.CommunicationTimeOut));
                pty.Send("c");
                Assert.True(WaitFor(() => scale.ScaleStatus == E_ScaleStatus.StandBy));

                Assert.True(scale.Disconnect());
                Assert.Equal(E_ScaleMode.Unknow, scale.ScaleMode);
                Assert.False(scale.Port.IsOpen);
                // The full order expected is: Connecting, StandBy, the timeout and its recovery,
                // then Unknown after Disconnect.
                lock (statuses)
                    Assert.Equal(new[] { E_ScaleStatus.Connecting, E_ScaleStatus.StandBy, E_ScaleStatus.CommunicationTimeOut, E_ScaleStatus.StandBy, E_ScaleStatus.Unknown }, statuses.ToArray());
            }
        }

        [Fact]
        public void TareZeroesTheScaleAndKeepsTheTareWeight()
        {
            using (ScalePty pty = new ScalePty("w 50"))
            {
                VSerialScale scale = NewScale(pty);
                Assert.True(pty.Connect(scale));
                Assert.True(WaitFor(() => scale.CurrentWeight.ScaleWeight == 50));

                // With 50 on the scale, the tare is expected to bring the current weight to 0
                // while the total stays at 50.
                Assert.Equal(E_TareResult.Ok, scale.Tare());
                Assert.Equal(0, scale.CurrentWeight.ScaleWeight);
                Assert.Equal(50, scale.CurrentTotalWeight.ScaleWeight);
                Assert.Equal(E_ScaleStatus.StandBy, scale.ScaleStatus);
                scale.Disconnect();
            }
        }

        [Fact]
        public void GetSteadyWeightWaitsUntilTheWeightStops()
        {
            using (ScalePty pty = new ScalePty("w 10", "r 20"))
            {
                VSerialScale scale = NewScale(pty);
                Assert.True(pty.Connect(scale));
                // Gives the rising weight half a second of readings, so IsSteady is tested while
                // the value is still changing.
                Thread.Sleep(500);
                Assert.False(scale.IsSteady());

                // "r 0" stops the rise, so GetSteadyWeight can return. Since the weight rose from
                // 10, the steady value must be above 10 and must match the current reading.
                pty.Send("r 0");
                SteadyWeight weight = scale.GetSteadyWeight();
                Assert.True(weight.IsSteady);
                Assert.True(weight.ScaleWeight > 10);
                Assert.Equal(scale.CurrentWeight.ScaleWeight, weight.ScaleWeight);
                WeightReceivedArgs jump = null;     // a jump is not steady on its first reading
                // Watches for the first reading of 100. After a jump, that reading is expected to
                // be flagged not steady.
                scale.WeightReceived += (s, a) => { if (jump == null && a.ScaleWeight == 100) jump = a; };
                pty.Send("w 100");
                Assert.True(WaitFor(() => jump != null));
                Assert.False(jump.IsSteady);
                scale.Disconnect();
            }
        }

        [Fact]
        public void SteadyFlowRateIsDetectedInLitresPerMinute()
        {
            using (ScalePty pty = new ScalePty("r 10"))
            {
                VSerialScale scale = NewScale(pty);
                Assert.True(pty.Connect(scale));
                // 1.2 is passed again to GetLtPerMinuteFlowRate. With the asserted ranges, about
                // 0.6 kg per minute divided by 1.2 gives about 0.5 litres per minute.
                scale.StartDetectSteadyFlowRate(1.2);
                Assert.True(WaitFor(() => scale.DetectedSteadyFlowRate.IsSteadyFlowRateDetected, 6000));

                Assert.True(scale.StopDetectSteadyFlowRate());
                Assert.InRange(scale.KgPerMinuteFlowRate, 0.55, 0.65);
                Assert.InRange(scale.GetLtPerMinuteFlowRate(1.2), 0.46, 0.54);
                Assert.InRange(scale.DetectedSteadyFlowRate.SteadyFlowRate.LtPerMinuteFlowRate, 0.46, 0.54);
                scale.Disconnect();
            }
        }

        [Fact]
        public void SettingsGoToAndFromTheSelectedScaleWithUnits()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            using (ScalePty pty = new ScalePty("w 12.34"))
            {
                SerialScalePluginSelector selector = new SerialScalePluginSelector { PluginPath = dir };
                // Exactly one available scale must carry the code "SerialScale"; Single throws
                // otherwise.
                selector.SetSelectedScale(selector.GetAvailableScales().Single(p => p.Scale.ScaleCode == "SerialScale"), true);
                Assert.Equal(9600, selector.SerialScaleSettings.BaudRate);
                selector.SerialScaleSettings.PortName = pty.PortName;
                selector.SerialScaleSettings.Parity = Parity.None;
                selector.SerialScaleSettings.DataBits = 8;
                selector.SerialScaleSettings.TareTolerance = 0.05;

                // kept in XML with the dispenser's settings
                XmlSerializer xml = new XmlSerializer(typeof(SerialScalePluginSelector));
                StringWriter text = new StringWriter();
                xml.Serialize(text, selector);
                // Round-trips the selector through XmlSerializer, so the later asserts prove that
                // the port, parity and tare tolerance survive serialization.
                selector = (SerialScalePluginSelector)xml.Deserialize(new StringReader(text.ToString()));

                VSerialScale scale = selector.GetSelectedScale();
                Assert.Equal(pty.PortName, scale.Port.PortName);
                Assert.Equal(Parity.None, scale.Port.Parity);
                Assert.Equal(0.05, scale.TareTolerance.ScaleWeight);
                scale.DeviceUnit.Factor = 0.001;
                scale.DeviceUnit.MaxDigitsShown = 0;
                // With a device factor of 0.001, 12.34 is expected as a device weight of 12340
                // (12.34 / 0.001). The PC weight is expected as 0.012.
                scale.PCUnit = new Unit(0, "Kg", "Kg", 1000, 0, 3, true, true);
                WeightReceivedArgs last = null;
                scale.WeightReceived += (s, a) => last = a;
                Assert.True(pty.Connect(scale));
                Assert.True(WaitFor(() => last != null));
                Assert.Equal(12340, last.DeviceWeight);
                Assert.Equal(0.012, last.PCWeight);

                scale.DefaultSteadyTolerance.ScaleWeight = 0.03;
                // Copies the live scale's values back into the settings: the changed steady
                // tolerance and the digits learned from the readings.
                selector.SerialScaleSettings.GetDataFromScale(scale);
                Assert.Equal(0.03, selector.SerialScaleSettings.DefaultSteadyTolerance);
                Assert.Equal(2, selector.SerialScaleSettings.ScaleDigits);
                scale.Disconnect();
            }
        }

        [Fact]
        public void ConnectFailsWithoutReadingsAndOverloadGivesDataError()
        {
            using (ScalePty pty = new ScalePty("w 5"))
            {
                VSerialScale scale = NewScale(pty);
                // The script is still paused, so no readings come. Connect must fail and leave the
                // port closed and the mode Unknow.
                Assert.False(scale.Connect());
                Assert.Equal(E_ScaleMode.Unknow, scale.ScaleMode);
                Assert.False(scale.Port.IsOpen);

                Assert.True(pty.Connect(scale));
                // "o" makes the script send an overload reading, which the driver is expected to
                // report as DataError.
                pty.Send("o");
                Assert.True(WaitFor(() => scale.ScaleStatus == E_ScaleStatus.DataError));
                scale.Disconnect();
            }
        }
    }
}
