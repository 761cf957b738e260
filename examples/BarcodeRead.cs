using System;
using System.Threading;
using System.Windows.Forms;
using AlbeVel;

namespace Examples
{
    /// <summary>
    /// 001 AlbeVel: reads bar-codes from a serial scanner and prints them.
    /// Usage: BarcodeRead &lt;port&gt; [seconds=10] (e.g. COM41, the link that stubs/BarcodeScanner/scanner.sh makes).
    /// </summary>
    public static class BarcodeRead
    {
        public static int Run(string[] args)
        {
            if (args.Length < 1) { Console.WriteLine("Usage: BarcodeRead <port> [seconds]"); return 1; }
            PtyModemLines.Ensure();
            using (Form host = new Form())
            {
                DrvBarCodeReader reader = new DrvBarCodeReader(host);
                reader.NewBarCode += (s, e) => Console.WriteLine(e.Sbuffer);
                reader.SP.PortName = args[0];
                reader.BarCodeMode = DrvBarCodeReader.E_BarCodeReaderMode.SeriaPort;
                reader.Enabled = true;
                Console.WriteLine("reading " + args[0]);
                Thread.Sleep(1000 * (args.Length > 1 ? int.Parse(args[1]) : 10));
                reader.Enabled = false;
            }
            return 0;
        }
    }
}
