using System;
using System.Diagnostics;
using System.IO;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using HERO_MPUSBDrv;
using TelbeLia;
using VelvoVex;
using Xunit;
using ZalbeTro;

namespace HERO.Tests
{
    /// <summary>
    /// 006 TelbeLia: AECDispenser on the pump-board stand-in (stubs/PumpBoard), on USB (in process) and as a ModBus RTU
    /// slave on a socat pty pair (COM&lt;n&gt; in the working folder); the scale is 007's stand-in on another pty.
    /// </summary>
    public class TelbeLiaTests
    {
        static readonly string Root = TestAssembly.Root;

        /// <summary>
        /// Runs once, before any test in this class opens a pty.
        /// </summary>
        static TelbeLiaTests()
        {
            PtyModemLines.Ensure();
        }

        static string TempDir()
        {
            // A new random folder on every call, so each test starts on empty data files and
            // shares nothing with the others.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        static Process Run(string file, string args, bool stdin = false)
        {
            // UseShellExecute must be false for stdin to be redirected; the scale script is driven
            // through its stdin.
            return Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardInput = stdin });
        }

        /// <summary>A socat pty pair: the driver opens COM&lt;n&gt; (a link in the working folder), the stand-in the other end.</summary>
        sealed class Pty : IDisposable
        {
            readonly Process _Socat;
            readonly string _Link;
            public readonly int Number;
            public readonly string End = Path.Combine(TempDir(), "device");

            public Pty()
            {
                // A random start lowers the chance of meeting COM<n> links left by other runs in
                // the same working folder; the loop then skips any that exist, so Number can pass
                // 9000.
                Number = new Random().Next(200, 9000);
                while (File.Exists(Path.Combine(Environment.CurrentDirectory, "COM" + Number))) Number++;
                // The driver is given only the number; the link in the working folder is the name
                // that number resolves to.
                _Link = Path.Combine(Environment.CurrentDirectory, "COM" + Number);
                // raw,echo=0 on both ends: bytes pass unchanged and nothing the driver sends comes
                // back to it.
                _Socat = Run("socat", "pty,link=\"" + _Link + "\",raw,echo=0 pty,link=\"" + End + "\",raw,echo=0");
                // Waits at most 100 × 20 ms = 2 s for socat to make both links; on timeout it goes
                // on, and the open fails later.
                for (int i = 0; i < 100 && !(File.Exists(_Link) && File.Exists(End)); i++) Thread.Sleep(20);
            }

            public void Dispose()
            {
                // Kill throws if socat has already exited; errors are ignored so the link is still
                // deleted and the number can be used again.
                try { _Socat.Kill(); _Socat.WaitForExit(2000); } catch { }
                File.Delete(_Link);
            }
        }

        /// <summary>007's scale stand-in on a pty; the weight grows while a pump of the board runs (paint into the can).</summary>
        sealed class Scale : IDisposable
        {
            readonly Pty _Pty = new Pty();
            readonly Process _Proc;

            public Scale(PumpBoard pBoard, double pGramsPerSecond)
            {
                // Started with stdin redirected: the weight rate is set later by lines written to
                // it.
                _Proc = Run("python3", "\"" + Path.Combine(Root, "stubs", "SerialScale", "serial_scale.py") + "\" \"" + _Pty.End + "\" \"w 0\"", true);
                // A pump start sends the rate in g/s and a stop sends 0, so the weight grows only
                // while some pump runs.
                pBoard.PumpRunning += (b, pump, on) => Send(on ? "r " + pGramsPerSecond : "r 0");
            }

            public int Number { get { return _Pty.Number; } }

            void Send(string pCommand)
            {
                // Writes are serialised, so two commands from event handlers never mix on one
                // line; Flush makes each reach the script at once.
                lock (_Proc) { _Proc.StandardInput.WriteLine(pCommand); _Proc.StandardInput.Flush(); }
            }

            public void Dispose()
            {
                // Errors are ignored so the pty is always disposed, even if the script has already
                // ended.
                try { _Proc.StandardInput.Close(); _Proc.WaitForExit(2000); } catch { }
                _Pty.Dispose();
            }
        }

        static void PlugUsb(params PumpBoard[] pBoards)
        {
            // PumpBoard.Usb is one static list for the whole process; clearing it first keeps
            // boards from earlier tests unplugged.
            lock (PumpBoard.Usb) { PumpBoard.Usb.Clear(); PumpBoard.Usb.AddRange(pBoards); }
        }

        /// <summary>The host's part: a dispenser with its data folder, opened on the port, canisters filled, ready to use.</summary>
        static AECDispenser Open(string pDir, int pPort)
        {
            // Port 0 opens in demo mode with no board; any other port needs a board or a pty at
            // that number.
            AECDispenser d = new AECDispenser();
            Assert.True(d.OpenConnection(pPort, pPort == 0, pDir)); // port 0: demo mode
            foreach (Canister c in d.Canisters)
            {
                // Every canister is given a code, a capacity of 2000 and a level of 1000; the
                // level checks below (990, 995, 999.5) start from this 1000.
                c.Association.ColorantCode = "C" + c.Circuit;
                c.Settings.Capacity = 2000;
                c.LocalData.CurrentLevel = 1000;
            }
            // Dispensing is only tried after this switch to ReadyToUse.
            Assert.True(d.ChangeMode(E_DispenserMode.ReadyToUse));
            return d;
        }

        static DispensingFormula Formula(E_DispensingType pType, bool pByWeight, params double[] pCircuitQty)
        {
            DispensingFormula f = new DispensingFormula(pType);
            // Values come in pairs (circuit, quantity): 1, 10, 3, 5 is 10 on circuit 1 and 5 on
            // circuit 3. An odd count throws IndexOutOfRangeException on the last pair.
            for (int i = 0; i < pCircuitQty.Length; i += 2) f.AddItemValues((int)pCircuitQty[i], pCircuitQty[i + 1], pByWeight, 1.2);
            return f;
        }

        // connect on USB (two boards, the one answering index 0 first) and on ModBus RTU; version and board type; close
        [Fact]
        public void ConnectsOnUsbAndOnModBusAndCloses()
        {
            // The board with index 1 is plugged first and the one with index 0 second, so the
            // order in which they are found differs from their index order.
            PlugUsb(new PumpBoard(1), new PumpBoard(0) { FirmwareRelease = 12 });
            AECDispenser usb = new AECDispenser { DataPath = TempDir() };
            // Negative ports select USB boards: -1 the first plugged, -2 the second.
            Assert.True(usb.OpenConnection(new System.Collections.Generic.List<int> { -1, -2 }, false));
            Assert.Equal(E_DispenserMode.ConnectedInStandBy, usb.Mode);
            Assert.Equal(E_SaetAecBoardType.SAET_EUR16V, usb.BoardVersion.BoardType);
            Assert.Equal(-2, usb.BoardCmdDrv.SPDrv[0].PortNumber); // the board with index 0 leads
            // Firmware release 12 reads as 2.012, as V2.15 reads as 2.015 further on.
            Assert.Equal(2.012, usb.BoardVersion.GetPrimaryBoardVersion());
            Assert.True(usb.IsGravimetricSupported);
            usb.CloseConnection();
            Assert.Equal(E_DispenserMode.NotConnected, usb.Mode);

            string dir = TempDir();
            PumpBoard board = PumpBoard.ModBus();
            using (Pty pty = new Pty())
            using (ModBusSlave slave = new ModBusSlave(pty.End, board))
            {
                AECDispenser d = new AECDispenser();
                Assert.True(d.OpenConnection(pty.Number, false, dir));
                Assert.Equal(E_SaetAecBoardType.MSM01, d.BoardVersion.BoardType);
                // Exactly one save: a second write of the agitation would make this 2.
                Assert.Equal(1, board.EEPromSaves); // agitation saved on EEPROM by coil 9149
                d.CloseConnection();
                Assert.False(d.BoardCmdDrv.SPDrv.IsConnected);
            }
        }

        // demo: port 0 opens without a board; a volumetric formula "dispenses" its requested quantities
        [Fact]
        public void DemoModeDispensesWithoutABoard()
        {
            AECDispenser d = Open(TempDir(), 0);
            Assert.True(d.BoardCmdDrv.DemoMode);
            DispensingFormulaReport r = d.DispenseFormula(Formula(E_DispensingType.Volumetric, false, 1, 10));
            Assert.Equal(E_DispenseResult.Ok, r.eResult);
            Assert.Equal(10, r[0].DispMl);
            d.ConfirmRequest += (s, e) => e.ConfirmResult = true;    // two pails, from pail 0: two cans, not three
            ControlAndDispenseFormulaResult pails = d.ControlAndDispenseFormula(new ControlAndDispenseFormulaArgs(Formula(E_DispensingType.Volumetric, false, 1, 10), 0, 2, 1, false));
            Assert.Equal(2, pails.Count);
            d.CloseConnection();
        }

        // settings and agitation saved, written to the board (ModBus) and read back; a new connection reloads them
        [Fact]
        public void SettingsAreWrittenToTheBoardAndReadBack()
        {
            string dir = TempDir();
            PumpBoard board = PumpBoard.ModBus();
            using (Pty pty = new Pty())
            using (ModBusSlave slave = new ModBusSlave(pty.End, board))
            {
                AECDispenser d = Open(dir, pty.Number);
                d.Settings.MaxSimultaneous = 3;
                d.Agitation.TimeOnMSec = 20000;
                d.Agitation.TimeOffMSec = 300000;
                Assert.True(d.Settings.Save() && d.Agitation.Save());
                Assert.Equal(E_MessageResult.Ok, d.Settings.WriteAll().eResult);
                Assert.Equal(E_MessageResult.Ok, d.Agitation.WriteAll().eResult);
                Assert.Equal(3, board.GetDoubleWord(111));
                Assert.Equal(20000, board.GetDoubleWord(2));
                Assert.Equal(300001, board.GetDoubleWord(3)); // board index 0 coded in the last two digits (+1)
                Assert.Equal(0, d.BoardCmdDrv.GetBoardIndex(0).BoardIndex);
                d.CloseConnection();
            }
            board = PumpBoard.ModBus(); // a new board: the next connection writes everything again
            using (Pty pty = new Pty()) // (a pty does not keep the even parity: Mono cannot reopen it)
            using (ModBusSlave slave = new ModBusSlave(pty.End, board))
            {
                AECDispenser again = Open(dir, pty.Number);
                Assert.Equal(3, again.Settings.MaxSimultaneous);
                Assert.Equal(300000, again.Agitation.TimeOffMSec);
                Assert.Equal(3, board.GetDoubleWord(111));
                Assert.Equal(20000, board.GetDoubleWord(2));
                again.CloseConnection();
            }
        }

        // a volumetric formula of two colorants on USB: the board runs the written steps, the report gives the
        // quantities and the canister levels drop by them; an abort stops the pumps and the report takes the board's steps
        [Fact]
        public void VolumetricDispenseRunsTheBoardAndLowersTheLevels()
        {
            PumpBoard board = new PumpBoard();
            PlugUsb(board);
            AECDispenser d = Open(TempDir(), -1);
            // Each sum is the steps the calibration gives for that circuit and quantity, without
            // suck-back.
            int steps1 = d.GetVolumetricCalibration(1, 10).StepsList.Sum(), steps3 = d.GetVolumetricCalibration(3, 5).StepsList.Sum();
            Assert.Equal(4000, steps1); // default calibration: 400 steps/ml

            DispensingFormulaReport r = d.DispenseFormula(Formula(E_DispensingType.Volumetric, false, 1, 10, 3, 5));
            Assert.Equal(E_DispenseResult.Ok, r.eResult);
            Assert.Equal(new[] { 10.0, 5.0 }, r.OrderBy(c => c.Circuit).Select(c => c.DispMl));
            // The board also runs a suck-back beyond the calibrated steps; it is measured on
            // circuit 1 and expected to be the same on circuit 3.
            int suckBack1 = board.PumpSteps[0] - steps1;
            Assert.InRange(suckBack1, 0, 100);
            Assert.Equal(steps3 + suckBack1, board.PumpSteps[2]);
            // 1000 - 10 ml on circuit 1, 1000 - 5 ml on circuit 3.
            Assert.Equal(990, d.Canisters.GetItemFromCircuit(1).LocalData.CurrentLevel);
            Assert.Equal(995, d.Canisters.GetItemFromCircuit(3).LocalData.CurrentLevel);

            board.StepsPerSecond = 2000; // 2 s for 4000 steps: the host aborts while the first pump runs
            // The handler stays subscribed but only aborts while pump 1 is between 1000 and 4000
            // steps, which is 0.5 s to 2 s into the run at 2000 steps/s.
            d.StatusRefreshed += (s, e) => { if (board.PumpSteps[0] > 1000 && board.PumpSteps[0] < 4000) d.Abort(); };
            r = d.DispenseFormula(Formula(E_DispensingType.Volumetric, false, 1, 10));
            Assert.Equal(E_DispenseResult.DispenseTerminatedByUser, r.eResult);
            // ml from the steps the board ran, suck-back removed: with 2440 steps and a suck-back
            // of 40, 10 × 2400 / 4000 = 6 ml.
            double ml = 10.0 * (board.PumpSteps[0] - suckBack1) / steps1;
            // The range shows the abort came mid-run: below 2 ml it would have come too early, at
            // 10 ml not at all.
            Assert.InRange(ml, 2, 9.9);
            Assert.Equal(ml, r[0].DispMl, 6);
            Assert.Equal(990 - ml, d.Canisters.GetItemFromCircuit(1).LocalData.CurrentLevel, 6);
            // An abort leaves the dispenser in alarm; RestoreAlarm clears it before closing.
            Assert.True(d.IsInAlarm(true));
            Assert.True(d.RestoreAlarm());
            d.CloseConnection();
        }

        // gravimetric dispensing on the SAET board with the serial scale (007's stand-in): the PC sends each
        // weight to the board, the board stops at the target, the report takes the board's weight
        [Fact]
        public void GravimetricDispenseStopsAtTheWeightFromTheScale()
        {
            PumpBoard board = new PumpBoard();
            PlugUsb(board);
            using (Scale scale = new Scale(board, 10))
            {
                AECDispenser d = Open(TempDir(), -1);
                d.Settings.ScaleEnable = true;
                d.Settings.ScalePlugin.SetSelectedScale(d.Settings.ScalePlugin.GetAvailableScales().Single(p => p.Scale.ScaleCode == "SerialScale"), true);
                // COM<n> is the scale pty's link, resolved the same way as the driver's port.
                d.Settings.ScalePlugin.SerialScaleSettings.PortName = "COM" + scale.Number;
                // Parity and data bits must match the plain pty.
                d.Settings.ScalePlugin.SerialScaleSettings.Parity = Parity.None;
                d.Settings.ScalePlugin.SerialScaleSettings.DataBits = 8;
                DispensingFormulaReport r = d.DispenseFormula(Formula(E_DispensingType.Gravimetric, true, 2, 6));
                Assert.Equal(E_DispenseResult.Ok, r.eResult);
                Assert.InRange(r[0].DispG, 6, 7); // a weight reading every 100 ms at 10 g/s
                // The reported weight is the board's own register converted to grams, not the last
                // weight read from the scale.
                Assert.Equal(r[0].DispG, AECDefault.ConvertSAETDeviceWeightToGrams(board.GetSaetInt(512, 4)));
                // PumpSteps[1] is circuit 2: the board counts pumps from 0.
                Assert.True(board.PumpSteps[1] > 0);
                d.CloseConnection();
            }
        }

        // purge of a circuit (its purge programme, made by the driver when missing): unblock steps, then the purge
        // quantity with its suck-back; the level drops by the purged ml
        [Fact]
        public void PurgeRunsTheCircuitsPurgeProgramme()
        {
            PumpBoard board = new PumpBoard();
            PlugUsb(board);
            AECDispenser d = Open(TempDir(), -1);
            // The purge programme of circuit 2: item 0 is the unblock with fixed steps, item 1 the
            // purge quantity in ml.
            DispensingFormula purge = d.PurgeSettings.GetItemFromCircuit(2).GetDispensingFormula();
            Assert.Equal(14, purge[0].FixedStepsForward);
            Assert.Equal(0.5, purge[1].ReqMl);

            // Purging a single circuit starts a single dispense on the board.
            Assert.True(((PurgeSettingsList)d.PurgeSettings).PurgeCanisterList(new System.Collections.Generic.List<int> { 2 }, false));
            Assert.Equal(1, board.StartedDispenses);
            // The 0.5 ml as calibrated steps plus the circuit's suck-back; the unblock steps are
            // not counted here.
            Assert.Equal(d.GetVolumetricCalibration(2, 0.5).StepsList.Sum() + d.Calibration.GetItemFromCircuit(2).SuckBackSteps, board.PumpSteps[1]);
            // TotalSteps adds the 14 unblock steps to the pump steps.
            Assert.Equal(14 + board.PumpSteps[1], board.TotalSteps[1]);
            // 1000 - 0.5 ml purged.
            Assert.Equal(999.5, d.Canisters.GetItemFromCircuit(2).LocalData.CurrentLevel);
            d.CloseConnection();
        }

        // manual commands on every board: the pump runs on its circuit's board only, the others get pump off
        [Fact]
        public void ManualPumpOnAllBoardsRunsOnTheCircuitsBoard()
        {
            PumpBoard b0 = new PumpBoard(0), b1 = new PumpBoard(1);
            PlugUsb(b0, b1);
            AECDispenser d = new AECDispenser { DataPath = TempDir() };
            Assert.True(d.OpenConnection(new System.Collections.Generic.List<int> { -1, -2 }, false));
            Thread.Sleep(1100);     // no restart within 1 s of the last stop
            d.ManualCommands.Circuit = 3;
            d.ManualCommands.PumpOn = true;
            d.ManualCommands.WriteManualPumpControlWord(true);
            // Move bit 0x10 plus pump number minus 1: circuit 3 gives 0x12 on board 0.
            Assert.Equal(0x10 | (3 - 1), b0.GetSaetInt(0x80, 1));
            // Board 1 gets the control word with the move bit clear.
            Assert.Equal(0, b1.GetSaetInt(0x80, 1) & 0x10);
            d.CloseConnection();
        }

        // ml -> steps through the circuit's calibration (saved in the data folder, loaded on connecting); the
        // board gets the calibrated steps
        [Fact]
        public void CalibrationTurnsMlIntoSteps()
        {
            string dir = TempDir();
            PumpBoard board = new PumpBoard();
            PlugUsb(board);
            AECDispenser d = Open(dir, -1);
            // Default calibration: 10 ml × 400 steps/ml = 4000.
            Assert.Equal(4000, d.GetVolumetricCalibration(2, 10).StepsList.Sum());
            d.Calibration.GetItemFromCircuit(2).VolumetricThresholds.GetThresholdFromML(10).Factor = 0.8; // 500 steps/ml
            Assert.True(d.Calibration.SaveAll());
            d.CloseConnection();

            // A new connection on the same folder reloads the saved calibration.
            d = Open(dir, -1);
            // 10 ml × 400 / 0.8 = 5000 steps.
            Assert.Equal(5000, d.GetVolumetricCalibration(2, 10).StepsList.Sum());
            // Only circuit 2's threshold was changed; circuit 3 keeps 4000.
            Assert.Equal(4000, d.GetVolumetricCalibration(3, 10).StepsList.Sum());
            Assert.Equal(E_DispenseResult.Ok, d.DispenseFormula(Formula(E_DispensingType.Volumetric, false, 2, 10)).eResult);
            Assert.Equal(5000 + d.Calibration.GetItemFromCircuit(2).SuckBackSteps, board.PumpSteps[1]);
            // the user undoes the calibration at the full can: it ends, failed
            AECCalibrationData cal = (AECCalibrationData)d.Calibration.GetItemFromCircuit(2);
            // A capacity of 1 ml makes the can full on the first dispense, which raises
            // CalibrationCan.
            cal.CanCapacityML = 1;
            cal.CalibrationCan += (s, e) => e.UndoCalibration = true;
            // Runs on a worker, so a dispense that never ends fails the 5 s Wait instead of
            // holding the test.
            System.Threading.Tasks.Task<bool> run = System.Threading.Tasks.Task.Run(() => cal.SingleVolumetricDispensing(
                new SingleVolumetricDispensingArgs(cal.VolumetricThresholds.GetThresholdFromML(10)) { Steps = 4000, ExpML = 10 }, true));
            Assert.True(run.Wait(5000));
            Assert.False(run.Result);
            d.CloseConnection();
        }

        // the newest compatible firmware file of the board's family (hw 12 = "simultaneous") is chosen over USB
        // and programmed; the board then runs it
        [Fact]
        public void FirmwareUpdateChoosesTheNewestCompatibleHexFile()
        {
            string hex = TempDir();
            // Numbered as numbers, V2.15 is newer than V2.9 (as text, "2.9" would sort after
            // "2.15"); the sequential file and the .txt must not be picked for this board.
            foreach (string name in new[] { "simultaneous V2.9.hex", "simultaneous V2.15.hex", "simultaneous V2.4.hex", "sequential V3.1.hex", "notes.txt" })
                File.WriteAllText(Path.Combine(hex, name), ":020000040000FA\n:00000001FF\n");
            PumpBoard board = new PumpBoard(); // firmware 2.10
            PlugUsb(board);
            AECDispenser d = Open(TempDir(), -1);
            CheckForSAETUpdateFirmwareResult check = d.CheckForFirmwareUpdate(hex);
            Assert.Equal(E_CheckForUpdateFirmwareResult.UpdateRequired, check.Result);
            Assert.Equal(Path.Combine(hex, "simultaneous V2.15.hex"), check.LatestFirmwareHexFileName);
            Assert.True(d.UpdateBoardFirmware(check));
            Assert.Equal("simultaneous V2.15.hex", board.ProgrammedHexFile);
            d.CloseConnection();

            d = Open(TempDir(), -1);
            // The board now reports the programmed release, and the same folder holds nothing
            // newer.
            Assert.Equal(2.015, d.BoardVersion.GetPrimaryBoardVersion());
            Assert.Equal(E_CheckForUpdateFirmwareResult.CurrentVersionOk, d.CheckForFirmwareUpdate(hex).Result);
            d.CloseConnection();
        }
    }

    /// <summary>
    /// 006 dialogs, each opened through the driver's call (modal) on the USB board stand-in: a timer does the user's
    /// part on the dialog on top, one step per tick, and closes whatever is left open after a deadline.
    /// </summary>
    public class TelbeLiaDialogsTests
    {
        /// <summary>
        /// The board is added to the shared list without clearing it; -Usb.Count selects the one
        /// just added.
        /// </summary>
        static AECDispenser Open(out PumpBoard pBoard)
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            pBoard = new PumpBoard();
            PumpBoard.Usb.Add(pBoard);
            AECDispenser drv = new AECDispenser();
            Assert.True(drv.OpenConnection(-PumpBoard.Usb.Count, false, dir));
            return drv;
        }

        /// <summary>Runs pShow (a driver call showing a modal dialog); each tick gives the next step the form on top, the step
        /// returns true once done.</summary>
        static void User(Action pShow, params Func<Form, bool>[] pSteps)
        {
            int step = 0;
            Exception failed = null;
            Stopwatch clock = Stopwatch.StartNew();
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    // Only visible forms made on this thread; a form needing Invoke belongs to
                    // another thread and is left alone.
                    Form[] open = Application.OpenForms.Cast<Form>().Where(f => f.Visible && !f.InvokeRequired).ToArray();
                    // After a step throws, or after 20 s, every tick closes the form on top until
                    // the driver's call returns.
                    if (open.Length > 0 && (failed != null || clock.ElapsedMilliseconds > 20000))
                    {
                        Form top = open[open.Length - 1];       // a "Save data?" box is answered No, any other form closed
                        Button no = top.Controls.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "No");
                        // BeginInvoke: the click or close runs after this tick has returned.
                        top.BeginInvoke(no != null ? (Action)no.PerformClick : top.Close);
                    }
                    else if (step < pSteps.Length && open.Length > 0)
                    {
                        // A step that returns false is tried again on the next tick; only the
                        // first exception is kept.
                        try { if (pSteps[step](open[open.Length - 1])) step++; }
                        catch (Exception ex) { failed = failed ?? ex; }
                    }
                };
                timer.Start();
                // Blocks while the modal dialog is open; its message loop is what runs the timer
                // ticks.
                pShow();
            }
            // Rethrown only after every dialog is closed, so no form outlives the test.
            if (failed != null) throw failed;
            // Every step must have been done; a dialog closed by the deadline fails here.
            Assert.Equal(pSteps.Length, step);
        }

        static T Find<T>(Form pForm, string pName) where T : Control
        {
            // Searches nested controls too; a missing name throws IndexOutOfRangeException.
            return (T)pForm.Controls.Find(pName, true)[0];
        }

        /// <summary>Clicks a button once the tick is over (Mono's timer does not tick again inside its own handler, so a
        /// dialog the click opens would get no steps); a button on a hidden tab page does not click, so the page is shown.</summary>
        static bool Click(Form pForm, string pButton)
        {
            Button b = Find<Button>(pForm, pButton);
            // Every enclosing tab page is selected, from the inside out, so nested tabs end up
            // showing the button.
            for (Control p = b.Parent; p != null; p = p.Parent)
                if (p is TabPage) ((TabControl)p.Parent).SelectedTab = (TabPage)p;
            pForm.BeginInvoke((Action)b.PerformClick);
            return true;
        }

        static void EditCell(Form pForm, string pGrid, int pRow, int pCol, object pValue)
        {
            DataGridView g = Find<DataGridView>(pForm, pGrid);
            g.CurrentCell = g.Rows[pRow].Cells[pCol];
            // true selects the whole cell text, so the new value replaces it.
            Assert.True(g.BeginEdit(true));
            // Written in the current culture, the same one the grid reads it back in; 1.5 stays
            // 1.5 where the decimal separator is a comma.
            g.EditingControl.Text = Convert.ToString(pValue, CultureInfo.CurrentCulture);
            // EndEdit commits the text through the grid's own parsing, as typing would.
            g.EndEdit();
        }

        // ShowSettings → FrmSettings: cup time-out → AECSettings.xml and the boards' time-out area
        [Fact]
        public void SettingsDialogSavesFileAndBoard()
        {
            PumpBoard board;
            AECDispenser drv = Open(out board);
            // The assignment expression is "7", never null; the comparison only chains it before
            // the click.
            User(drv.ShowSettings, f => f is FrmSettings && (Find<Control>(f, "txtCupTimeOut").Text = "7") != null && Click(f, "btnSave"));
            AECSettings saved = new AECSettings(drv);
            Assert.True(saved.Load());
            // The 7 typed is saved ×1000.
            Assert.Equal(7000, saved.CupTimeOut);
            Assert.Equal(75, saved.StartStopSpeed);         // shown as a percentage, saved back unchanged
            // The board's time-out area holds the same 7000.
            Assert.Equal(7000, board.GetSaetInt(0xF8, 2));
            drv.CloseConnection();
        }

        // FrmSettings "..." → FrmDedicatedPumpBoostTime: pump 2 boost → AECSettings.xml (the driver writes dedicated boosts
        // to MSM01 boards only; the USB board keeps its default boost)
        [Fact]
        public void DedicatedBoostTimeReachesSettingsFile()
        {
            PumpBoard board;
            AECDispenser drv = Open(out board);
            User(drv.ShowSettings,
                f => f is FrmSettings && Click(f, "btnDedicatedPump"),
                f => { if (!(f is FrmDedicatedPumpBoostTime)) return false; EditCell(f, "dgBoostTime", 1, 2, 1.5); return Click(f, "btnSave"); },
                f => f is FrmSettings && Click(f, "btnSave"));
            AECSettings saved = new AECSettings(drv);
            Assert.True(saved.Load());
            Assert.Equal(1500, saved.PumpBoostTime[1]);
            drv.CloseConnection();
        }

        // FrmSettings "..." (canisters) → frmAdvCanisters: capacity of circuit 1 → canister settings file
        [Fact]
        public void AdvancedCanistersSaveCapacity()
        {
            PumpBoard board;
            AECDispenser drv = Open(out board);
            User(drv.ShowSettings,
                f => f is FrmSettings && Click(f, "btnAdvancedCanisters"),
                f => { if (f.GetType() != typeof(frmAdvCanisters)) return false; EditCell(f, "dgCanisters", 0, 4, 5); return Click(f, "btnSave"); },
                f => f is FrmSettings && Click(f, "btnExit"));
            // Zeroed before reloading, so the assertion shows the value came from the file; the
            // same holds for the name and the code below.
            drv.Canisters[0].Settings.Capacity = 0;
            Assert.True(drv.Canisters.LoadAll());
            // 5 entered in the grid, 5000 saved.
            Assert.Equal(5000, drv.Canisters[0].Settings.Capacity);
            drv.CloseConnection();
        }

        // ShowCanisters(false) → frmAECCanisters: colorant code locked, display name of circuit 2 → canister settings file
        [Fact]
        public void CanistersDialogSavesDisplayName()
        {
            PumpBoard board;
            AECDispenser drv = Open(out board);
            User(() => drv.ShowCanisters(false), f =>
            {
                if (!(f is frmAECCanisters)) return false;
                // The colorant code column of circuit 2 cannot be edited here.
                Assert.True(Find<DataGridView>(f, "dgCanisters").Rows[1].Cells[1].ReadOnly);
                EditCell(f, "dgCanisters", 1, 11, "Blue 2");
                return Click(f, "btnSave");
            });
            drv.Canisters[1].CanisterName = "";
            Assert.True(drv.Canisters.LoadAll());
            Assert.Equal("Blue 2", drv.Canisters[1].CanisterName);
            drv.CloseConnection();
        }

        // ShowAdvancedSettings(true) → frmAECServiceWindow: board read-outs; Canisters with code editing → association file
        [Fact]
        public void ServiceWindowShowsBoardAndEditsCode()
        {
            PumpBoard board;
            AECDispenser drv = Open(out board);
            User(() => drv.ShowAdvancedSettings(true),
                f => f is frmAECServiceWindow && Find<Label>(f, "lblBoardTypeValue").Text == "SAET_EUR16V" && Click(f, "btnCanisters"),
                f => { if (!(f is frmAECCanisters)) return false; EditCell(f, "dgCanisters", 2, 1, "RED"); return Click(f, "btnSave"); },
                f => f is frmAECServiceWindow && Click(f, "btnExit"));
            drv.Canisters[2].Association.ColorantCode = "";
            Assert.True(drv.Canisters.LoadAll());
            Assert.Equal("RED", drv.Canisters[2].Association.ColorantCode);
            drv.CloseConnection();
        }

        // ShowManualCommands → frmAECManualCommands: circuit 3 reverse at 50 % started → the board's manual control word and speed
        [Fact]
        public void ManualCommandsStartPumpOnBoard()
        {
            PumpBoard board;
            AECDispenser drv = Open(out board);
            Thread.Sleep(1100);     // AECManualCommands takes no restart within 1 s of the last stop (made with the driver)
            int running = -1, speed = -1, stopped = -1;
            User(drv.ShowManualCommands,
                f =>
                {
                    if (!(f is frmAECManualCommands)) return false;
                    // Index 2 is circuit 3.
                    Find<ComboBox>(f, "cboCircuit").SelectedIndex = 2;
                    Find<Control>(f, "utSpeedPerc").Text = "50";
                    Find<RadioButton>(f, "rbReverse").Checked = true;
                    return Click(f, "btnPumpOn");
                },
                f => { running = board.GetSaetInt(0x80, 1); speed = board.GetSaetInt(0x81, 4); return Click(f, "btnPumpOn"); },
                f => { stopped = board.GetSaetInt(0x80, 1); return Click(f, "btnExit"); });
            Assert.Equal(0x10 | 0x20 | (3 - 1), running);     // move bit 4, reverse bit 5, pump 3 on the board
            // 50 % of the board's maximum speed.
            Assert.Equal(AECDefault.MaxSpeed / 2, speed);
            Assert.Equal(0, stopped & 0x10);
            drv.CloseConnection();
        }
    }
}
