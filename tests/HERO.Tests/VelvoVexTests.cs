using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using VelvoVex;
using Xunit;

namespace HERO.Tests
{
    /// <summary>
    /// Each test makes its own temporary folder, so saved files from one test cannot be read by
    /// another.
    /// </summary>
    public class VelvoVexTests
    {
        /// <summary>The host's dispenser: a VDispenser subclass creating the data lists as a driver does.</summary>
        class DataDispenser : VDispenser
        {
            /// <summary>
            /// Without this override the purge, calibration and can-height lists stay unset, and
            /// the PurgeSettings, Calibration and CanHeightManagementSettings calls in the tests
            /// would have nothing to work on.
            /// </summary>
            protected override void OnInitializeClass()
            {
                // The base initialisation runs first, before the three lists are created with this
                // dispenser as their owner.
                base.OnInitializeClass();
                _PurgeSettings = new PurgeSettingsList(this);
                _Calibration = new VolumetricCalibrationDataList(this);
                _CanHeightManagementSettings = new VCanHeightManagementSettings(this, true);
            }
        }

        /// <summary>
        /// Returns a new, empty folder with a random name under the system temp path.
        /// </summary>
        static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// DataPath is assigned before NumberOfCanisters; a second dispenser built this way on the
        /// same folder sees the canisters an earlier one saved, with no explicit load call in the
        /// tests.
        /// </summary>
        static DataDispenser Dispenser(string dir, int canisters)
        {
            DataDispenser drv = new DataDispenser();
            drv.DataPath = dir;
            drv.NumberOfCanisters = canisters;
            return drv;
        }

        static string StandIn()
        {
            return Path.Combine(TestAssembly.Root, "stubs", "OmronPLC", "omron_plc.py");
        }

        static Process Start(string file, string args)
        {
            ProcessStartInfo psi = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true };
            return Process.Start(psi);
        }

        static void Stop(Process p)
        {
            // Kills the process only if it is still running, waits up to two seconds, and ignores
            // any failure so cleanup in finally never masks the test's own result.
            try { if (!p.HasExited) p.Kill(); p.WaitForExit(2000); } catch { }
        }

        // formula built from colorant codes, checked against canisters read back from the files the test wrote
        [Fact]
        public void ControlFormulaFindsCanistersAndLevelAlarms()
        {
            string dir = TempDir();
            DataDispenser writer = Dispenser(dir, 3);
            // Only two of the three canisters get a colorant, so a code like GREEN matches none of
            // them.
            writer.Canisters[0].Association.SetAssociation(1, "RED", "Red", 1.2);
            writer.Canisters[0].LocalData.CurrentLevel = 2000;
            writer.Canisters[1].Association.SetAssociation(2, "BLUE", "Blue", 1.1);
            writer.Canisters[1].LocalData.CurrentLevel = 320;
            // Saved to disk so the fresh dispenser below can be checked against the files rather
            // than against these objects.
            writer.Canisters.SaveAll();

            DataDispenser drv = Dispenser(dir, 3);
            DispensingFormula ok = new DispensingFormula();
            ok.AddItemValues("RED", 100, false);
            // A formula with RED alone passes, and ControlFormula fills in the item's circuit (1,
            // the first canister) and the 1.2 value given to the association.
            Assert.Equal(E_ControlFormulaResult.Successful, drv.ControlFormula(ok).eResult);
            Assert.Equal(1, ok[0].Circuit);
            Assert.Equal(1.2, ok[0].Sw);

            DispensingFormula low = new DispensingFormula();
            low.AddItemValues("RED", 100, false);
            low.AddItemValues("BLUE", 50, false);
            // BLUE was given only 320 as its level, and the test expects the whole formula to be
            // refused as NotAvailable.
            ControlFormulaResult r = drv.ControlFormula(low);
            Assert.Equal(E_ControlFormulaResult.NotAvailable, r.eResult);
            // The single entry is 1; BLUE is the formula's second item, at index 1.
            Assert.Equal(new[] { 1 }, r.CompsInLevelAlarm.ToArray());

            DispensingFormula unknown = new DispensingFormula();
            unknown.AddItemValues("GREEN", 10, false);
            // A colorant code with no associated canister is reported as a data error, not as a
            // level problem.
            Assert.Equal(E_ControlFormulaResult.DataError, drv.ControlFormula(unknown).eResult);
        }

        // levels, colorant association, purge programmes and can-height settings survive their files
        [Fact]
        public void CanisterPurgeAndCanHeightSettingsAreSavedAndLoaded()
        {
            string dir = TempDir();
            DataDispenser drv = Dispenser(dir, 2);
            // Canisters are fetched by circuit number here; circuit 2 is the second of the two.
            Canister can = drv.Canisters.GetItemFromCircuit(2);
            can.Association.SetAssociation(7, "OXR", "Oxide red", 1.5);
            can.Association.Save();
            can.LocalData.CurrentLevel = 1000;
            // Dispensing 250 from a level of 1000 is expected to leave 750 after reload.
            can.LocalData.HaveDispensed(250);
            // The purge list hands back its base item type, so it is cast to PurgeSettings to
            // reach the indexer and Save.
            PurgeSettings purge = (PurgeSettings)drv.PurgeSettings.GetItemFromCircuit(2);
            purge[0].AlertTimeMinutes = 1;
            Assert.True(purge.Save());
            drv.CanHeightManagementSettings.AddCan(new CanHeightItem { CanCode = "5L", CanCapacity = 5000, CanHeight = 210 });
            Assert.True(drv.CanHeightManagementSettings.Save());

            // A new dispenser on the same folder proves the level, association and purge values
            // came from the files.
            DataDispenser again = Dispenser(dir, 2);
            Canister back = again.Canisters.GetItemFromCircuit(2);
            Assert.Equal(750, back.LocalData.CurrentLevel, 3);
            Assert.Equal(25, back.LocalData.CurrentLevelPerc, 3);
            // The association made on circuit 2 comes back as the list entry 1.
            Assert.Equal(new[] { 1 }, again.Canisters.GetAssociatedCanisters("OXR").ToArray());
            Assert.Equal(1, again.PurgeSettings.GetItemFromCircuit(2)[0].AlertTimeMinutes);
            // The last movement is set on the reloaded dispenser's canister, the same dispenser
            // whose purge alarm is then checked: 5 minutes idle exceeds the 1-minute alert time on
            // circuit 2, while circuit 1 was never given that setting.
            back.LocalData.LastMovement = DateTime.Now.AddMinutes(-5);
            Assert.True(again.PurgeSettings.GetItemFromCircuit(2).IsInAlarm());
            Assert.False(again.PurgeSettings.GetItemFromCircuit(1).IsInAlarm());
            // Can-height settings need an explicit Load on the new dispenser before the 5L can is
            // looked up.
            Assert.True(again.CanHeightManagementSettings.Load());
            Assert.Equal(210, again.CanHeightManagementSettings.GetCanHeightItem("5L", 5000).CanHeight);
        }

        // calibration data files and ml -> steps on a threshold with calibration points
        [Fact]
        public void CalibrationDataIsSavedAndStepsAreInterpolated()
        {
            string dir = TempDir();
            DataDispenser drv = Dispenser(dir, 2);
            // LoadAll succeeds on an empty folder, so calibration data exists before any file is
            // written.
            Assert.True(drv.Calibration.LoadAll());
            drv.Calibration.GetItemFromCircuit(2).GravimetricAutoCalibrationThrG = 7.5;
            Assert.True(drv.Calibration.SaveAll());
            // SaveAll writes one file per circuit under a CAL subfolder, named by circuit number.
            Assert.True(File.Exists(Path.Combine(dir, "CAL", "C2.cal")));
            DataDispenser again = Dispenser(dir, 2);
            Assert.True(again.Calibration.LoadAll());
            Assert.Equal(7.5, again.Calibration.GetItemFromCircuit(2).GravimetricAutoCalibrationThrG);

            VolumetricThresholdData thr = new VolumetricThresholdData(10, 80, 5, 2, true);
            thr.Points.Add(new VolumetricCalibrationPoint(1, 100));
            thr.Points.Add(new VolumetricCalibrationPoint(10, 1000));
            // Both results come out in proportion: doubling 5 to 10 doubles 250 to 500.
            Assert.Equal(250, thr.CalculateSteps(5));
            Assert.Equal(500, thr.CalculateSteps(10));
        }

        // alarm state machine Off -> On -> OnRecognized -> Off, and On -> ResettedNotRecognized -> Off
        [Fact]
        public void AlarmManagerStateMachine()
        {
            AlarmManagerBaseClass alarms = new AlarmManagerBaseClass();
            // Two flags, so every ManageAlarmStatus call below passes a two-element array.
            alarms.SetFlagCount(2);
            int changes = 0;
            alarms.AlarmStatusChanged += (s, e) => changes++;
            // ManageAlarmStatus returns true only when some flag changed state; repeating the same
            // input returns false.
            Assert.True(alarms.ManageAlarmStatus(new[] { true, true }));
            Assert.Equal(E_AlarmStatus.On, alarms.GetAlarmStatus(0));
            Assert.False(alarms.ManageAlarmStatus(new[] { true, true }));
            // Flag 1 clears before it was recognised, so it moves to ResettedNotRecognized instead
            // of straight to Off.
            Assert.True(alarms.ManageAlarmStatus(new[] { true, false }));
            Assert.Equal(E_AlarmStatus.ResettedNotRecognized, alarms.GetAlarmStatus(1));
            // Recognising moves flag 0 from On to OnRecognized and lets the reset-but-unrecognised
            // flag 1 fall to Off.
            Assert.True(alarms.RecognizeAlarms());
            Assert.Equal(E_AlarmStatus.OnRecognized, alarms.GetAlarmStatus(0));
            Assert.Equal(E_AlarmStatus.Off, alarms.GetAlarmStatus(1));
            alarms.ManageAlarmStatus(new[] { false, false });
            Assert.Equal(E_AlarmStatus.Off, alarms.GetAlarmStatus(0));
            // The handler counted every change the sequence caused; the check only asks for at
            // least five.
            Assert.True(changes >= 5);
        }

        // conversions and memory words as the PLC/board drivers use them
        [Fact]
        public void ConversionsAndMemoryWords()
        {
            MemoryWordList words = new MemoryWordList();
            // Twelve hex characters split into three four-digit words: 00FF, 1234 and ABCD.
            Assert.True(words.SetPLCCommunicationString("00FF1234ABCD"));
            Assert.Equal(3, words.Count);
            Assert.Equal(0x1234, words[1].NumericValue);
            Assert.Equal("00FF1234ABCD", words.PLCCommunicationString);
            Assert.Equal(0x1234, Conversion.GetIntFromHexString("1234").Result);
            // Four hex digits convert whole, while the six-digit string is flagged as cut.
            Assert.True(Conversion.GetIntFromHexString("123456").IsCut);
            // The most significant byte comes first: 0x0102 gives 0x01 then 0x02, and
            // ByteArrayToInt reverses it.
            Assert.Equal(new byte[] { 0x01, 0x02 }, Conversion.IntToByteArray(0x0102, 2));
            Assert.Equal(0x0102, Conversion.ByteArrayToInt(new byte[] { 0x01, 0x02 }));
            Assert.Equal(5, Conversion.BoolBitArrayToInt(Conversion.IntToBoolBitArray(5, 8)));
            // HexView renders each byte as two uppercase hex digits.
            Assert.Equal("0A1B", new SPMessage(E_SPMessageStringMode.HexView, new byte[] { 0x0A, 0x1B }).MsgString);
        }

        // SerialMasterDrv frames a message (start, data, CRC16, stop), sends it over UDP and checks the reply's CRC
        [Fact]
        public void SerialMasterFramesMessagesWithCrc()
        {
            // Binding to port 0 lets the system choose a free port, which is then handed to
            // OpenConnection.
            using (UdpClient peer = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                bool badCrc = false;
                Thread t = new Thread(() =>
                {
                    try
                    {
                        // The peer answers exactly two requests: the first echoed intact, the
                        // second with a corrupted byte.
                        for (int i = 0; i < 2; i++)
                        {
                            IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                            byte[] req = peer.Receive(ref from);
                            byte[] reply = (byte[])req.Clone();        // echo: same frame, CRC of the request data
                            // With the stop byte last, Length - 2 is the final CRC byte, so
                            // flipping it breaks the checksum while the frame stays well formed.
                            if (badCrc) reply[reply.Length - 2] ^= 0xFF;
                            peer.Send(reply, reply.Length, from);
                            // Set after the first send, so only the second reply is corrupted.
                            badCrc = true;
                        }
                    }
                    catch { }
                });
                // A background thread cannot keep the test process alive, and its catch swallows
                // the error when the peer is disposed.
                t.IsBackground = true;
                t.Start();

                SerialMasterDrv drv = new SerialMasterDrv();
                drv.CommunicationMode = E_CommunicationMode.Socket;
                drv.SocketSettings.ServerIPAddressString = "127.0.0.1";
                drv.MsgStart = new SPMessage(new byte[] { 0x02 });
                drv.MsgStop = new SPMessage(new byte[] { 0x03 });
                drv.CRCType = E_CrcType.MODBusCRC16;
                drv.RepeatSend = 1;
                Assert.True(drv.OpenConnection(((IPEndPoint)peer.Client.LocalEndPoint).Port));
                SendMessageResult r = drv.SendMessage(new SPMessage(new byte[] { 0x10, 0x20, 0x30 }));
                Assert.Equal(E_MessageResult.Ok, r.eResult);
                // Seven bytes: start 0x02, three data bytes, two CRC16 bytes, stop 0x03.
                Assert.Equal(7, r.MsgFullMasterSend.MsgByteArray.Length);
                // The slave response holds only the data, with start, CRC and stop removed.
                Assert.Equal(new byte[] { 0x10, 0x20, 0x30 }, r.MsgDataSlaveResponse.MsgByteArray);
                // The corrupted reply is reported as a CRC error and counted once in the
                // diagnostics.
                Assert.Equal(E_MessageResult.CRCError, drv.SendMessage(new SPMessage(new byte[] { 0x10 })).eResult);
                Assert.Equal(1, drv.MSGDiagnostic.CRCErrors);
                drv.CloseConnection();
            }
        }

        // OmronMasterDrv over FINS/UDP against the PLC stand-in
        [Fact]
        public void OmronPlcOverFinsUdp()
        {
            Process plc = Start("python3", "\"" + StandIn() + "\" udp 0");
            try
            {
                int port = int.Parse(plc.StandardOutput.ReadLine().Split(' ')[1]);
                OmronMasterDrv drv = new OmronMasterDrv();
                drv.PortType = E_OmronCommunicationPortType.EthernetUDP;
                drv.SocketSettings.ServerIPAddressString = "127.0.0.1";
                Assert.True(drv.OpenConnection(port));
                Assert.Equal(E_PLCModelCode.CS_CJ, drv.PLCModel.PLCModel);
                Assert.Equal("CJ2M-CPU31", drv.PLCModel.PLCModelFullString);

                // 1000 words: more than one read (999) and one write (996) chunk
                MemoryWordList words = new MemoryWordList();
                for (int i = 0; i < 1000; i++) words.Add(new MemoryWord(i * 7));
                Assert.Equal(E_MessageResult.Ok, drv.WriteArea(new OmronWriteAreaArgs(E_PLCAreaType.DM, 100, words)).eResult);
                OmronReadAreaResult read = drv.ReadArea(new OmronReadAreaArgs(E_PLCAreaType.DM, 100, 1000));
                Assert.Equal(E_MessageResult.Ok, read.eResult);
                Assert.Equal(1000, read.WordList.Count);
                // Word 999 holds 999 * 7, proving the chunks were joined in order.
                Assert.Equal(999 * 7, read.WordList[999].NumericValue);

                Assert.Equal(E_MessageResult.Ok, drv.FINSFillArea(new OmronFillAreaArgs(E_PLCAreaType.DM, 5000, 20, 0x55AA)).eResult);
                // Filling 20 words from 5000 reaches 5019, the last word filled.
                Assert.Equal(0x55AA, drv.ReadArea(new OmronReadAreaArgs(E_PLCAreaType.DM, 5019, 1)).WordList[0].NumericValue);

                Assert.True(drv.TestCommunication().TestResult);
                Assert.Equal(E_PLCStatusMode.Monitor, drv.GetPLCStatusMode().PLCStatusMode);
                Assert.Equal(E_MessageResult.Ok, drv.ChangePLCStatusMode(E_PLCStatusMode.Run).eResult);
                Assert.Equal(E_PLCStatusMode.Run, drv.GetPLCStatusMode().PLCStatusMode);

                Assert.Equal(E_MessageResult.Ok, drv.FINSWritePLCClockDateTime(new DateTime(2024, 5, 6, 7, 8, 9)).eResult);
                OmronGetPLCClockDateTimeResult clock = drv.FINSGetPLCClockDateTime();
                Assert.Equal(E_MessageResult.Ok, clock.eResult);
                // The year comes back as its last two digits, and the weekday is the one the PLC
                // computes for the written date.
                Assert.Equal(new[] { 24, 5, 6, 7, 8, 9 }, new[] { clock.Year, clock.Month, clock.Day, clock.Hour, clock.Minute, clock.Second });
                Assert.Equal(DayOfWeek.Monday, clock.DayOfWeek);
                drv.CloseConnection();
            }
            finally { Stop(plc); }
        }

        // OmronMasterDrv over Host Link FINS on a serial port reached as COM<n> (socat pty pair, link in the working folder)
        [Fact]
        public void OmronPlcOverHostLinkSerial()
        {
            PtyModemLines.Ensure();
            string dir = TempDir();
            // Starts at COM61 and takes the first name not already present in the working folder.
            int n = 61;
            while (File.Exists(Path.Combine(Environment.CurrentDirectory, "COM" + n))) n++;
            string link = Path.Combine(Environment.CurrentDirectory, "COM" + n);
            Process socat = Start("socat", "pty,link=" + link + ",raw,echo=0 pty,link=" + Path.Combine(dir, "plc") + ",raw,echo=0");
            Process plc = null;
            try
            {
                // Polls every 50 ms, at most 100 times (about 5 seconds), until both links exist.
                for (int i = 0; i < 100 && !(File.Exists(link) && File.Exists(Path.Combine(dir, "plc"))); i++) Thread.Sleep(50);
                plc = Start("python3", "\"" + StandIn() + "\" serial " + Path.Combine(dir, "plc"));
                Assert.Equal("ready", plc.StandardOutput.ReadLine());
                OmronMasterDrv drv = new OmronMasterDrv();
                // Given only a number, the driver opens the port named COM<n>.
                Assert.True(drv.OpenConnection(n));
                Assert.Equal("CJ2M-CPU31", drv.PLCModel.PLCModelFullString);
                MemoryWordList words = new MemoryWordList();
                for (int i = 0; i < 5; i++) words.Add(new MemoryWord(1000 + i));
                Assert.Equal(E_MessageResult.Ok, drv.WriteArea(new OmronWriteAreaArgs(E_PLCAreaType.DM, 20, words)).eResult);
                OmronReadAreaResult read = drv.ReadArea(new OmronReadAreaArgs(E_PLCAreaType.DM, 20, 5));
                Assert.Equal(E_MessageResult.Ok, read.eResult);
                Assert.Equal(1004, read.WordList[4].NumericValue);
                drv.CloseConnection();
            }
            finally
            {
                if (plc != null) Stop(plc);
                Stop(socat);
                // Removes the COM<n> link so the name search in later runs starts clean.
                File.Delete(link);
            }
        }

        // the connection dialog opens from VDispenser.ShowConnectionSettings (under Xvfb), lists the ports and saves Connection.xml
        [Fact]
        public void ConnectionDialogSavesConnectionSettings()
        {
            string dir = TempDir();
            DataDispenser drv = Dispenser(dir, 1);
            drv.ConnectionSettings.XmlPath = Path.Combine(dir, "Connection");
            int ports = -1;
            // A WinForms timer ticks on the UI thread, so it keeps firing inside the modal loop of
            // ShowConnectionSettings.
            using (System.Windows.Forms.Timer user = new System.Windows.Forms.Timer { Interval = 200 })
            {
                user.Tick += (o, e) =>
                {
                    // Each tick checks for a visible settings form and returns until one has
                    // appeared.
                    Form frm = Application.OpenForms.OfType<frmConnectionSettings>().FirstOrDefault(f => f.Visible);
                    if (frm == null) return;
                    // Stopped first so a later tick cannot act on the same form twice.
                    user.Stop();
                    ComboBox port = (ComboBox)frm.Controls.Find("cboSerialPort", true)[0];
                    ports = port.Items.Count;
                    port.Text = "COM7";
                    ((Button)frm.Controls.Find("btnSave", true)[0]).PerformClick();
                    // Closes the form only if Save left it open, so the modal call can return.
                    if (frm.Visible) frm.Close();
                };
                user.Start();
                // ports starts at -1, so if the tick never found the form the port-count check
                // below fails.
                Assert.Equal(DialogResult.OK, drv.ShowConnectionSettings());
            }
            // The combo box is expected to list exactly the ports the system reports.
            Assert.Equal(System.IO.Ports.SerialPort.GetPortNames().Length, ports);
            VConnectionSettings saved = new VConnectionSettings(Path.Combine(dir, "Connection"));
            Assert.True(saved.Load());
            Assert.Equal(7, saved.ComPortNumber);
            Assert.Equal(E_CommunicationMode.SerialPort, saved.CommunicationMode);
        }
    }
}
