using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using HERO_MPUSBDrv;
using TelbeLia;
using VelvoVex;
using Xunit;
using Xunit.Abstractions;

namespace HERO.Tests
{
    public class TelbeLiaTests
    {
        readonly ITestOutputHelper _Out;
        public TelbeLiaTests(ITestOutputHelper o) { _Out = o; }

        [Fact]
        public void Explore()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            PumpBoard board = new PumpBoard();
            lock (PumpBoard.Usb) { PumpBoard.Usb.Clear(); PumpBoard.Usb.Add(board); }
            AECDispenser d = new AECDispenser();
            bool ok = d.OpenConnection(-1, false, dir);
            _Out.WriteLine("open " + ok + " mode " + d.Mode + " type " + d.BoardVersion.BoardType + " canisters " + d.Canisters.Count);
            _Out.WriteLine("change " + d.ChangeMode(E_DispenserMode.ReadyToUse) + " " + d.Mode);
            DispensingFormula f = new DispensingFormula(E_DispensingType.Volumetric);
            f.AddItemValues(1, 10, false, 1.0);
            f.AddItemValues(3, 5, false, 1.0);
            DispensingFormulaReport r = d.DispenseFormula(f);
            _Out.WriteLine("result " + r.eResult + " " + string.Join(",", r.Select(c => c.Circuit + ":" + c.ReqMl + "/" + c.DispMl + "/" + c.DispQty)));
            _Out.WriteLine("steps " + string.Join(",", board.PumpSteps));
            foreach (var f2 in Directory.GetFiles(dir, "*", SearchOption.AllDirectories)) _Out.WriteLine(f2);
            d.CloseConnection();
        }
    }
}
