using AlbeVel;

namespace AlbeVel
{
	/// <summary>
	/// With ClassInterfaceType.None, COM clients reach this class only through
	/// IBarCodeControllerComInterop. A public member missing from that interface cannot be called
	/// over COM.
	/// </summary>
	[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.GuidAttribute("0679A3E8-E56A-69C7-933E-E72A6421F938")]
    public class BarCodeController : IBarCodeControllerComInterop
    {
        /// <summary>
        /// Instantiates a scan-window and shows it to read a bar-code with the BarCode reader.
        /// </summary>
        /// <returns>the detected bar-code</returns>
        public string GetBarCode()
        {
            string BarCodeString = "";

            CheckBarCodeArgs bcArgs = new CheckBarCodeArgs();
            frmCheckBarCode BCBox = new frmCheckBarCode(bcArgs);
            
            // Don't use Show(): it doesnt't block the script-execution until closing Form!              
            BCBox.ShowDialog();

            // The form's field is read after ShowDialog returns but before Dispose.
            BarCodeString = BCBox.myDetected;

            BCBox.Dispose(); BCBox = null;

            return BarCodeString;
        }

        /// <summary>
        /// Separate Method which provides to show window to be filled only with the ExpectedBarCode. 
        /// </summary>
        /// <param name="pExpectedBarCode">bar-code to be expected for bar-code-scanning</param>
        /// <returns>FAILED, SCAN_DETECTED_OK, MANUAL_DETECTED_OK or OVERRIDEN</returns>
        public E_BarCodeResult CheckBarCode(string pExpectedBarCode)
        {
            // Passes an empty description, not null. This overload is not on the COM interface.
            return this.CheckBarCode(pExpectedBarCode, "");
        }

        /// <summary>
        /// Instantiates a scan-window and shows it to check a bar-code with the BarCode reader. 
        /// As well as scan the bar-code, it has features implemented in the attributes: 
        /// 
        /// ExpectedBarCode           (bar-code to be expected for bar-code-scanning).
        /// Description               (message to show into window).
        /// </summary>
        /// <param name="pExpectedBarCode">bar-code to be expected for bar-code-scanning</param>
        /// <param name="pDescription">message to show into window</param>
        /// <returns>FAILED, SCAN_DETECTED_OK, MANUAL_DETECTED_OK or OVERRIDEN</returns>
        public E_BarCodeResult CheckBarCode(string pExpectedBarCode, string pDescription)
        {
            CheckBarCodeArgs bcArgs = new CheckBarCodeArgs();
            try
            {                
                bcArgs.ExpectedBarCode = pExpectedBarCode;
                bcArgs.Description = pDescription;
                frmCheckBarCode BCBox = new frmCheckBarCode(bcArgs);

                // Don't use Show(): it doesnt't block the script-execution until closing Form! 
                BCBox.ShowDialog();
                BCBox.Dispose();
            }
            catch
            {
                // Any exception while building or showing the form becomes FAILED instead of
                // reaching the caller.
                bcArgs.CheckBarCodeResult = E_BarCodeResult.FAILED;
            }
            // The form writes the outcome into bcArgs. If it never sets one, the enum default 0
            // (FAILED) is returned.
            return bcArgs.CheckBarCodeResult;
        }
    }
}
