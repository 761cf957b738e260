using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using HERO_MPUSBDrv;
using TelbeLia;
using Xunit;

namespace HERO.Tests
{
    /// <summary>Dialog tests run alone, after the others: another test's form would be on top (and some close the first open form).</summary>
    [CollectionDefinition("Dialogs", DisableParallelization = true)]
    public class TelbeLiaDialogsCollection { }

    /// <summary>
    /// 006 dialogs, each opened through the driver's call (modal) on the USB board stand-in: a timer does the user's
    /// part on the dialog on top, one step per tick, and closes whatever is left open after a deadline.
    /// </summary>
    [Collection("Dialogs")]
    public class TelbeLiaDialogsTests
    {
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
                    Form[] open = Application.OpenForms.Cast<Form>().Where(f => f.Visible && !f.InvokeRequired).ToArray();
                    if (open.Length > 0 && (failed != null || clock.ElapsedMilliseconds > 20000))
                    {
                        Form top = open[open.Length - 1];       // a "Save data?" box is answered No, any other form closed
                        Button no = top.Controls.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "No");
                        top.BeginInvoke(no != null ? (Action)no.PerformClick : top.Close);
                    }
                    else if (step < pSteps.Length && open.Length > 0)
                    {
                        try { if (pSteps[step](open[open.Length - 1])) step++; }
                        catch (Exception ex) { failed = failed ?? ex; }
                    }
                };
                timer.Start();
                pShow();
            }
            if (failed != null) throw failed;
            Assert.Equal(pSteps.Length, step);
        }

        static T Find<T>(Form pForm, string pName) where T : Control
        {
            return (T)pForm.Controls.Find(pName, true)[0];
        }

        /// <summary>Clicks a button once the tick is over (Mono's timer does not tick again inside its own handler, so a
        /// dialog the click opens would get no steps); a button on a hidden tab page does not click, so the page is shown.</summary>
        static bool Click(Form pForm, string pButton)
        {
            Button b = Find<Button>(pForm, pButton);
            for (Control p = b.Parent; p != null; p = p.Parent)
                if (p is TabPage) ((TabControl)p.Parent).SelectedTab = (TabPage)p;
            pForm.BeginInvoke((Action)b.PerformClick);
            return true;
        }

        static void EditCell(Form pForm, string pGrid, int pRow, int pCol, object pValue)
        {
            DataGridView g = Find<DataGridView>(pForm, pGrid);
            g.CurrentCell = g.Rows[pRow].Cells[pCol];
            Assert.True(g.BeginEdit(true));
            g.EditingControl.Text = Convert.ToString(pValue, CultureInfo.CurrentCulture);
            g.EndEdit();
        }

        // ShowSettings → FrmSettings: cup time-out → AECSettings.xml and the boards' time-out area
        [Fact]
        public void SettingsDialogSavesFileAndBoard()
        {
            PumpBoard board;
            AECDispenser drv = Open(out board);
            User(drv.ShowSettings, f => f is FrmSettings && (Find<Control>(f, "txtCupTimeOut").Text = "7") != null && Click(f, "btnSave"));
            AECSettings saved = new AECSettings(drv);
            Assert.True(saved.Load());
            Assert.Equal(7000, saved.CupTimeOut);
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
            drv.Canisters[0].Settings.Capacity = 0;
            Assert.True(drv.Canisters.LoadAll());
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
                    Find<ComboBox>(f, "cboCircuit").SelectedIndex = 2;
                    Find<Control>(f, "utSpeedPerc").Text = "50";
                    Find<RadioButton>(f, "rbReverse").Checked = true;
                    return Click(f, "btnPumpOn");
                },
                f => { running = board.GetSaetInt(0x80, 1); speed = board.GetSaetInt(0x81, 4); return Click(f, "btnPumpOn"); },
                f => { stopped = board.GetSaetInt(0x80, 1); return Click(f, "btnExit"); });
            Assert.Equal(0x10 | 0x20 | (3 - 1), running);     // move bit 4, reverse bit 5, pump 3 on the board
            Assert.Equal(AECDefault.MaxSpeed / 2, speed);
            Assert.Equal(0, stopped & 0x10);
            drv.CloseConnection();
        }
    }
}
