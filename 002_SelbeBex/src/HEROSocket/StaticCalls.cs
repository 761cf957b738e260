using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Text;
using System.Runtime.InteropServices;

using SelbeBex.HeroMessageBox;

namespace SelbeBex.Statics
{
    /// <summary>
    /// Static HERO message boxes used on applications
    /// </summary>
    public static class SHMessageBox
    {
        /// <summary>
        /// Every static Show forwards to this one shared instance. Assigning another HMessageBox
        /// here changes which instance handles all later calls from anywhere in the application.
        /// </summary>
        public static HMessageBox Style = new HMessageBox();

        /// <summary>
        /// The full overload passes all nine arguments through unchanged. Any exception raised by
        /// Style.Show reaches the caller through the catch.
        /// </summary>
        public static DialogResult Show(Form pOwnerForm, string pMessage, string pTitle, List<HMessageBoxButton> pButtons, Image pMessageIcon, HMessageBoxButton pDefaultButton, HMessageBoxButton pCancelButton, bool pShowReduceToIconButton, bool pShowCloseButton)
        {
            try
            {
                return Style.Show(pOwnerForm, pMessage, pTitle, pButtons, pMessageIcon, pDefaultButton, pCancelButton, pShowReduceToIconButton, pShowCloseButton);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        /// <summary>
        /// These overloads map one-to-one onto Style.Show with the same argument order. No defaults
        /// are filled in here, so any defaults come from HMessageBox.
        /// </summary>
        public static DialogResult Show()
        {
            return Style.Show();
        }

        public static DialogResult Show(string pMessage)
        {
            return Style.Show(pMessage);
        }

        public static DialogResult Show(string pMessage, string pTitle)
        {
            return Style.Show(pMessage, pTitle);
        }

        public static DialogResult Show(Form pOwnerForm)
        {
            return Style.Show(pOwnerForm);
        }

        public static DialogResult Show(Form pOwnerForm, string pMessage)
        {
            return Style.Show(pOwnerForm, pMessage);
        }

        public static DialogResult Show(Form pOwnerForm, string pMessage, string pTitle)
        {
            return Style.Show(pOwnerForm, pMessage, pTitle);
        }

        public static DialogResult Show(string pMessage, string pTitle, MessageBoxButtons pButtons)
        {
            return Style.Show(pMessage, pTitle, pButtons);
        }

        public static DialogResult Show(string pMessage, string pTitle, MessageBoxButtons pButtons, MessageBoxIcon pIcon)
        {
            return Style.Show(pMessage, pTitle, pButtons, pIcon);
        }

        public static DialogResult Show(string pMessage, string pTitle, MessageBoxButtons pButtons, MessageBoxIcon pIcon, MessageBoxDefaultButton pDefaultButton)
        {
            return Style.Show(pMessage, pTitle, pButtons, pIcon, pDefaultButton);
        }

        public static DialogResult Show(Form pOwnerForm, string pMessage, string pTitle, MessageBoxButtons pButtons)
        {
            return Style.Show(pOwnerForm, pMessage, pTitle, pButtons);
        }

        public static DialogResult Show(Form pOwnerForm, string pMessage, string pTitle, MessageBoxButtons pButtons, MessageBoxIcon pIcon)
        {
            return Style.Show(pOwnerForm, pMessage, pTitle, pButtons, pIcon);
        }
        
        /// <summary>
        /// The Image overloads take a caller-supplied picture where the other overloads take a
        /// MessageBoxIcon value.
        /// </summary>
        public static DialogResult Show(string pMessage, string pTitle, MessageBoxButtons pButtons, Image pIcon)
        {
            return Style.Show(pMessage, pTitle, pButtons, pIcon);
        }

        public static DialogResult Show(Form pOwnerForm, string pMessage, string pTitle, MessageBoxButtons pButtons, Image pIcon)
        {
            return Style.Show(pOwnerForm,pMessage, pTitle, pButtons, pIcon);
        }


        /// <summary>
        /// Exceptions from Style.Show are passed on to the caller.
        /// </summary>
        public static DialogResult Show(Form pOwnerForm, string pMessage, string pTitle, MessageBoxButtons pButtons, MessageBoxIcon pIcon, MessageBoxDefaultButton pDefaultButton)
        {
            try
            {
                return Style.Show(pOwnerForm, pMessage, pTitle, pButtons, pIcon, pDefaultButton);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        public static DialogResult Show(Form pOwnerForm, string pMessage, string pTitle, MessageBoxButtons pButtons, Image pIcon, MessageBoxDefaultButton pDefaultButton)
        {
            try
            {
                return Style.Show(pOwnerForm, pMessage, pTitle, pButtons, pIcon, pDefaultButton);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
    }

    /// <summary>
    /// Class that manages static INI functions, that can read and write INI files
    /// </summary>
    public static class INIFile
    {
        #region Privados
        /// <summary>
        /// DLL import for reading ini files
        /// </summary>
        /// <param name="lpApplicationName">in, optional AnsiString - Application to read</param>
        /// <param name="lpKeyName">in, optional AnsiString - Key to read</param>
        /// <param name="lpDefault">in, required AnsiString - Default value in case key not found</param>
        /// <param name="lpReturnedString">out required AnsiString - buffer</param>
        /// <param name="nSize">in,required Integer - buffer size</param>
        /// <param name="lpFileName">in, required AnsiString - INI file to read</param>
        /// <returns>read value</returns>
        [DllImport("Kernel32.dll", EntryPoint = "GetPrivateProfileStringA")]
        private static extern int _GetPrivateProfileString(string lpApplicationName, string lpKeyName, string lpDefault, System.Text.StringBuilder lpReturnedString, int nSize, string lpFileName);

        /// <summary>
        /// DLL import for writing ini files
        /// </summary>
        /// <param name="lpApplicationName">in, required AnsiString - Application to read</param>
        /// <param name="lpKeyName">in, required AnsiString - Key to read. If this parameter is NULL, all keys in the section specified by the lpAppName parameter are deleted.</param>
        /// <param name="lpString">in, optional AnsiString - Value to be written. If NULL, the key pointed to by the lpKeyName parameter is deleted.</param>
        /// <param name="lpFileName">in, required AnsiString - INI file to read</param>
        /// <returns>TRUE if OK, FALSE otherwise</returns>
        [DllImport("Kernel32.dll", EntryPoint = "WritePrivateProfileStringA")]
        private static extern int _WritePrivateProfileString(string lpApplicationName, string lpKeyName, string lpString, string lpFileName);
        #endregion

        #region Publicos
        /// <summary>
        /// Read a INI file value, with an 256 character buffer size
        /// </summary>
        /// <param name="pFilename">fIle name to be red</param>
        /// <param name="pSection">section [] to be considered</param>
        /// <param name="pKey">Key name (variable name) to be red</param>
        /// <param name="pDefault">Default value, it any error occurs, this value will be returned</param>
        /// <returns>Red value</returns>
        public static string ReadINIValue(string pFilename, string pSection, string pKey, string pDefault)
        {
            // Forwards with a capacity of 256. The API is told 255, so values longer than 254
            // characters come back truncated.
            return ReadINIValue(pFilename, pSection, pKey, pDefault, 256);
        }

        /// <summary>
        /// Read a INI file value
        /// </summary>
        /// <param name="pFilename">fIle name to be red</param>
        /// <param name="pSection">section [] to be considered</param>
        /// <param name="pKey">Key name (variable name) to be red</param>
        /// <param name="pDefault">Default value, it any error occurs, this value will be returned</param>
        /// <param name="pBufferSize">Size of buffer to read</param>
        /// <returns>Red value</returns>
        public static string ReadINIValue(string pFilename, string pSection, string pKey, string pDefault, int pBufferSize)
        {
            // An empty string is returned both on failure and for an empty value, so callers
            // cannot tell the two apart from this result.
            string lResult = "";
            try
            {
                // A zero or negative pBufferSize makes this constructor throw. The catch below
                // then turns that into "".
                StringBuilder lFile = new StringBuilder(pBufferSize);
                // The size passed is one less than the builder's capacity, leaving room for the
                // terminator. Example: pBufferSize 256 gives nSize 255, which holds at most 254
                // characters plus the terminator.
                int lSize = _GetPrivateProfileString(pSection, pKey, pDefault, lFile, pBufferSize-1, pFilename);
                // The API returns the number of characters copied without the terminator. When the
                // key is missing it copies pDefault, so a result of 0 means an empty value or an
                // empty default, and the builder is not read.
                if (lSize > 0)
                {
                    lResult = lFile.ToString();
                }
            }
            catch 
            {
                // Any exception here yields "" rather than pDefault.
                lResult = "";
            }
            return lResult;
        }

        /// <summary>
        /// Create/Write INI variable value
        /// </summary>
        /// <param name="pFilename">fIle name to be written</param>
        /// <param name="pSection">section [] to be considered</param>
        /// <param name="pKey">Key name (variable name) to be written</param>
        /// <param name="pValue">Value to be written</param>
        /// <returns>True means success</returns>
        public static bool WriteINIValue(string pFilename, string pSection, string pKey, string pValue)
        {
            bool lResult = false;
            try
            {
                // pKey and pValue are passed through as given, so null deletes a whole section or
                // a single key, as described on the import.
                int lSize = _WritePrivateProfileString(pSection, pKey, pValue, pFilename);
                // The API returns nonzero on success and 0 on failure.
                lResult = !(lSize == 0);
            }
            catch
            {
                lResult = false;
            }
            return lResult;
        }
        #endregion
    }
}
