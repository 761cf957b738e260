using System;
using AlbeVel;

namespace Examples
{
    /// <summary>
    /// 001 AlbeVel: shows the check-barcode dialog as a script does through BarCodeController and prints the result.
    /// Usage: BarcodeCheck &lt;expected code&gt; [description]; with no argument, GetBarCode prints the code read.
    /// Scan the code (keyboard-wedge scanner) or type it and press OK.
    /// </summary>
    public static class BarcodeCheck
    {
        public static int Run(string[] args)
        {
            BarCodeController controller = new BarCodeController();
            if (args.Length == 0)
                Console.WriteLine(controller.GetBarCode());
            else
                Console.WriteLine(controller.CheckBarCode(args[0], args.Length > 1 ? args[1] : ""));
            return 0;
        }
    }
}
