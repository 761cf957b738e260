using System;
using System.IO;
using System.Linq;
using HERO_MPUSBDrv;
using TelbeLia;
using VelvoVex;

namespace Examples
{
    /// <summary>
    /// The main program's part for the 006 pump-board dispenser driver (TelbeLia.AECDispenser) on the board stand-in
    /// (stubs/PumpBoard): creates the driver, sets its data folder, answers its events, opens it, dispenses a formula of
    /// two colorants, purges a circuit, prints the status and the report, closes.
    ///   AECDispenser [usb] [dataFolder]                  a SAET board on USB instance 0 (in this process)
    ///   AECDispenser modbus n boardPty [dataFolder]      an AEC board as ModBus slave on boardPty; the driver opens COMn,
    ///       the other end of a socat pair (`socat pty,link=COMn,raw,echo=0 pty,link=boardPty,raw,echo=0`)
    /// </summary>
    public static class AECDispenser
    {
        public static int Run(string[] args)
        {
            bool modBus = args.Length > 0 && args[0] == "modbus";
            string dataFolder = args.Skip(modBus ? 3 : 1).FirstOrDefault() ?? Path.Combine(Path.GetTempPath(), "AECDispenserExample");
            Directory.CreateDirectory(dataFolder);

            int port = -1;
            ModBusSlave slave = null;
            if (modBus)
            {
                PtyModemLines.Ensure();
                port = int.Parse(args[1]);
                slave = new ModBusSlave(args[2], PumpBoard.ModBus());
            }
            else
                PumpBoard.Usb.Add(new PumpBoard());

            TelbeLia.AECDispenser drv = new TelbeLia.AECDispenser();
            drv.DataPath = dataFolder;
            drv.StatusRefreshed += (s, e) => Console.WriteLine("  status: " + drv.Status.StatusEnum);
            drv.OverDispensed += (s, e) => Console.WriteLine("  over-dispensed circuit " + e.FormulaComp.Circuit);
            drv.UpdateFirmwareFailed += (s, e) => e.Retry = false;
            try
            {
                if (!drv.OpenConnection(port, false, dataFolder))
                {
                    Console.WriteLine("no board on port " + port);
                    return 1;
                }
                Console.WriteLine("connected: " + drv.BoardVersion.BoardType + " firmware " + drv.BoardVersion.GetPrimaryBoardVersion() + ", " + drv.Canisters.Count + " canisters");
                foreach (Canister c in drv.Canisters)
                {
                    c.Association.ColorantCode = "C" + c.Circuit;
                    c.Settings.Capacity = 2000;
                    c.LocalData.CurrentLevel = 1000;
                }
                drv.ChangeMode(E_DispenserMode.ReadyToUse);

                DispensingFormula formula = new DispensingFormula(E_DispensingType.Volumetric);
                formula.AddItemValues(1, 12.5, false, 1.1);
                formula.AddItemValues(4, 3.2, false, 1.3);
                DispensingFormulaReport report = drv.DispenseFormula(formula);
                Console.WriteLine("dispense: " + report.eResult);
                foreach (DispensingFormulaComp c in report)
                    Console.WriteLine("  circuit " + c.Circuit + ": requested " + c.ReqMl + " ml, dispensed " + c.DispMl + " ml, level now " + drv.Canisters.GetItemFromCircuit(c.Circuit).LocalData.CurrentLevel + " ml");

                bool purged = ((PurgeSettingsList)drv.PurgeSettings).PurgeCanisterList(new System.Collections.Generic.List<int> { 1 }, false);
                Console.WriteLine("purge circuit 1: " + (purged ? "done" : "failed") + ", level now " + drv.Canisters.GetItemFromCircuit(1).LocalData.CurrentLevel + " ml");

                drv.RefreshStatus();
                Console.WriteLine("status: " + drv.Status.StatusEnum + ", alarm " + drv.IsInAlarm(false) + ", ready " + drv.IsReadyToDispense(false));
                return report.eResult == E_DispenseResult.Ok && purged ? 0 : 2;
            }
            finally
            {
                drv.CloseConnection();
                if (slave != null) slave.Dispose();
                Console.WriteLine("closed");
            }
        }
    }
}
