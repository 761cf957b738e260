using System;
using System.IO;
using System.Windows.Forms;
using HERO_MPUSBDrv;
using TelbeLia;

namespace Examples
{
    /// <summary>
    /// The host's part for the 006 dialogs: opens AECDispenser on the pump board stand-in (stubs/PumpBoard, "plugged" on
    /// USB in this process) and shows one dialog through the driver's call, as the host does. Run under Xvfb.
    /// Args: Settings | DedicatedPumpBoostTime | AdvCanisters | ServiceWindow | ManualCommands | Canisters [data folder]
    /// (DedicatedPumpBoostTime and AdvCanisters are opened by FrmSettings' buttons, pressed here once FrmSettings shows).
    /// </summary>
    public static class AECDialogs
    {
        public static int Run(string[] args)
        {
            string dialog = args.Length > 0 ? args[0] : "Settings";
            string dir = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);

            PumpBoard board = new PumpBoard();     // SAET EUR16V: gravimetric, external outputs, elevator encoder
            PumpBoard.Usb.Add(board);
            TelbeLia.AECDispenser drv = new TelbeLia.AECDispenser();    // (Examples.AECDispenser is the driver example)
            if (!drv.OpenConnection(-PumpBoard.Usb.Count, false, dir))
            {
                Console.WriteLine("dispenser not connected");
                return 1;
            }
            Console.WriteLine("connected: " + drv.BoardVersion.BoardType + ", " + drv.Canisters.Count + " canisters, data in " + dir);

            string button = dialog == "DedicatedPumpBoostTime" ? "btnDedicatedPump" : dialog == "AdvCanisters" ? "btnAdvancedCanisters" : null;
            Timer press = new Timer { Interval = 500 };
            press.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                    if (f is FrmSettings)
                    {
                        press.Stop();
                        Control b = f.Controls.Find(button, true)[0];
                        for (Control p = b.Parent; p != null; p = p.Parent)
                            if (p is TabPage) ((TabControl)p.Parent).SelectedTab = (TabPage)p;     // a button on a hidden tab does not click
                        ((Button)b).PerformClick();
                        return;
                    }
            };
            if (button != null) press.Start();

            switch (dialog)
            {
                case "ServiceWindow": drv.ShowAdvancedSettings(true); break;
                case "ManualCommands": drv.ShowManualCommands(); break;
                case "Canisters": drv.ShowCanisters(); break;
                default: drv.ShowSettings(); break;
            }
            press.Stop();

            Console.WriteLine("settings file: " + drv.Settings.GetXmlFullFileName + (File.Exists(drv.Settings.GetXmlFullFileName) ? "" : " (not saved)"));
            Console.WriteLine("board: cup time-out " + board.GetSaetInt(0xF8, 2) + " ms, pump 1 boost " + board.GetSaetInt(94, 2)
                + " ms, manual control word 0x" + board.GetSaetInt(0x80, 1).ToString("X2"));
            drv.CloseConnection();
            return 0;
        }
    }
}
