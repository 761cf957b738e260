/*
 * Holds what the bar-code check window receives, the expected code and a message, and the result
 * it reports back. It also defines the possible result codes.
 */
using System.Collections.Generic;

namespace AlbeVel
{
    public enum E_BarCodeResult
    {
        FAILED = 0,
        SCAN_DETECTED_OK = 1,
        MANUAL_DETECTED_OK = 2,
        OVERRIDEN = 3
    }

    public class CheckBarCodeArgs
    {
        #region consts & enums & static

        public static List<string> ListExcludeBarcode;

        #endregion

        #region local properties

        public E_BarCodeResult CheckBarCodeResult;
        #endregion

        #region Api properties
        public string ExpectedBarCode = "";
        public string Description = "";

        #endregion
    }
}
