/*
 * Declares the two operations BarCodeController exposes to COM clients: a checked scan and a plain
 * read.
 */
using System.Runtime.InteropServices;
using AlbeVel;

namespace AlbeVel
{
    [GuidAttribute("EAA4572A-43C3-A2D5-BC4B-E4731269E73F")]
    public interface IBarCodeControllerComInterop
    {
        E_BarCodeResult CheckBarCode(string pExpectedBarCode, string pDescription);
        string GetBarCode();
    }
}
