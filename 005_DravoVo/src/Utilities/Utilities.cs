/*
 * Shared constants for the auto-restart tag, the balloon timeout, the update and upload file
 * names, the update section name and the silent-update switch, plus error message-box helpers that
 * swallow their own failures.
 */
namespace DravoVo
{
    using System;
    using System.Windows.Forms;

    public static class Utilities
    {
        public const string AutoRestartedTag = "/AUTORESTARTED";
        public const int BaloonTimeout = 3000;
        public const string AutomaticUpdatesFileName = "Update.xml";
        public const string AutomaticUploadFileName = "Upload.xml";        
        public const string StandardHEROTintWiseUpdateSectionName = "HERO_TintWise_POS"; 
        public const string SilentUpdateString = "/SILENT";
        public const string AutomaticUpdatesDataPath = @"\UpdateData\";
        


        #region Public Members

        public static void ShowErrorMessage(Exception pEx)
        {
            try
            {
                // Only the exception's Message is shown. A null exception throws here and is
                // swallowed, so nothing is displayed.
                ShowErrorMessage(pEx.Message);
            }
            catch
            {
            }
        }

        public static void ShowErrorMessage(string pMessage)
        {
            try
            {
                // Hand is the stop icon. Any failure while showing the box is swallowed, so
                // calling this never throws.
                MessageBox.Show(pMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);

            }
            catch
            {
            }



        }
        
        #endregion
    }
}
