/*
 * Holds formatting helpers and a lookup of button captions. NFI exposes a copy of the current
 * culture's number format that uses '.' as the decimal separator. GetDataDimensionStringFromBytes
 * turns a byte count into a short readable size. GetSystemString maps a DialogResult to a caption
 * loaded from User32.dll string resources. The caption table is built on the first GetSystemString
 * call and cached in a static dictionary that every later call reads.
 */
#region usings
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Windows.Forms;
using System.Runtime.InteropServices;
#endregion

namespace SelbeBex.Statics
{
    public static class StringConversions
    {
        #region constants
        /// <summary>
        /// These IDs are passed as string resource IDs to LoadString, using the module handle of
        /// User32.dll.
        /// </summary>
        private const uint OK_CAPTION = 0x320;
        private const uint CANCEL_CAPTION = 0x321;
        private const uint ABORT_CAPTION = 0x322;
        private const uint RETRY_CAPTION = 0x323;
        private const uint IGNORE_CAPTION = 0x324;
        private const uint YES_CAPTION = 0x325;
        private const uint NO_CAPTION = 0x326;
        private const uint CLOSE_CAPTION = 0x327;
        private const uint HELP_CAPTION = 0x328;
        private const uint TRYAGAIN_CAPTION = 0x329;
        private const uint CONTINUE_CAPTION = 0x32A;
        #endregion

        #region variabili statiche
        // informazioni che consentono di convertire correttamente double e decimal da tipo stringa a numero e viceversa mantenendo
        // il punto come separatore decimale:
        private static System.Globalization.NumberFormatInfo _NFI;
        /// <summary>
        /// Stays null until the first GetSystemString call. After that it holds one entry for each
        /// of OK, Cancel, Abort, Retry, Ignore, Yes and No, plus an empty string for None.
        /// </summary>
        private static Dictionary<DialogResult, string> _SystemDialogStrings;        
        #endregion

        static StringConversions()
        {
            _SystemDialogStrings = null;
            
            // Cloning gives a private, writable copy, so changing the separator does not alter the
            // culture object. The culture is captured once, when the type initializes, and later
            // culture changes do not reach this copy.
            _NFI = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
            _NFI.NumberDecimalSeparator = ".";
        }

        /// <summary>
        /// Restituisce gli oggetti per la gestione delle caratteristiche del formato numerico (punto  per separatore dei decimali)
        /// </summary>
        public static NumberFormatInfo NFI
        {
            // Every call returns the same shared instance, so a caller that modifies it changes it
            // for all callers.
            get { return _NFI; }
        }

        /// <summary>
        /// Restituisce la rappresentazione più leggibile della dimensione presa in input, in byte
        /// </summary>
        /// <param name="pBytes">dimensione in byte</param>
        public static string GetDataDimensionStringFromBytes(long pBytes)
        {
            try
            {
                string strTmp = "";
                double iTmpBytes = 0;
                // The thresholds use a strict greater-than. Exactly 1024 yields "1024 bytes", 1536
                // yields "1.5 KB", and 3,000,000 yields 2.86, which rounds to "2.9 MB".
                if (pBytes > 1073741824)
                {
                    strTmp = "Giga";
                    iTmpBytes = pBytes / 1073741824.0;
                }
                else
                {
                    if (pBytes > 1048576)
                    {
                        strTmp = "MB";
                        iTmpBytes = pBytes / 1048576.0;
                    }
                    else
                    {
                        if (pBytes > 1024)
                        {
                            strTmp = "KB";
                            iTmpBytes = pBytes / 1024.0;
                        }
                        else
                        {
                            strTmp = "bytes";
                            iTmpBytes = pBytes;
                        }
                    }
                }
                // ToString uses the current culture, not NFI, so the decimal separator may be a
                // comma. Math.Round here rounds midpoints to even.
                string strBytes = Math.Round(iTmpBytes, 1).ToString() + " " + strTmp;
                return (strBytes);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Restituisce la stringa "di sistema" associata al risultato (DialogResult) di un' operazione
        /// </summary>
        /// <param name="pDialogResult">risultato dell' operazione</param>
        public static string GetSystemString(DialogResult pDialogResult) 
        {
            string strResult = ""; 
            try
            {
                // If a LoadString or Add call throws partway, the partly filled dictionary is
                // kept. Later lookups of missing keys then fall into the catch and return "".
                if (_SystemDialogStrings == null)
                {
                    _SystemDialogStrings = new Dictionary<DialogResult, string>();
                    // One 256-character buffer is reused for every LoadString call. ToString
                    // copies its contents before the next call overwrites them.
                    StringBuilder strTmp = new StringBuilder(256);
                    IntPtr hInst = LoadLibrary(Environment.SystemDirectory + "\\User32.dll");

                    LoadString(hInst, OK_CAPTION, strTmp, strTmp.Capacity);
                    _SystemDialogStrings.Add(DialogResult.OK, strTmp.ToString());
                    LoadString(hInst, CANCEL_CAPTION, strTmp, strTmp.Capacity);
                    _SystemDialogStrings.Add(DialogResult.Cancel, strTmp.ToString());
                    LoadString(hInst, ABORT_CAPTION, strTmp, strTmp.Capacity);
                    _SystemDialogStrings.Add(DialogResult.Abort, strTmp.ToString());
                    LoadString(hInst, RETRY_CAPTION, strTmp, strTmp.Capacity);
                    _SystemDialogStrings.Add(DialogResult.Retry, strTmp.ToString());
                    LoadString(hInst, IGNORE_CAPTION, strTmp, strTmp.Capacity);
                    _SystemDialogStrings.Add(DialogResult.Ignore, strTmp.ToString());
                    LoadString(hInst, YES_CAPTION, strTmp, strTmp.Capacity);
                    _SystemDialogStrings.Add(DialogResult.Yes, strTmp.ToString());
                    LoadString(hInst, NO_CAPTION, strTmp, strTmp.Capacity);
                    _SystemDialogStrings.Add(DialogResult.No, strTmp.ToString());

                    _SystemDialogStrings.Add(DialogResult.None, "");
                }
                // A DialogResult with no entry makes the indexer throw KeyNotFoundException. The
                // empty catch turns that into an empty string.
                strResult = _SystemDialogStrings[pDialogResult];

            }
            catch{ }
            return (strResult);
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern int LoadString(IntPtr hInstance, uint uID, 
                                    StringBuilder lpBuffer, int nBufferMax);

        [DllImport("kernel32")]
        static extern IntPtr LoadLibrary(string lpFileName);		        
    }
}
