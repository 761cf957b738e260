/*
 * Works on any IUpdateSettings object. Load copies the two flags and the two modes into the
 * controls, and OK copies them back into the object. Import passes the chosen file straight to
 * GetUpdateInfoFromFile, whatever the dialog's result turns out to be later.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using HERO_UpgradeUtilities;

namespace DravoVo
{
    /// <summary>
    /// Impostazioni aggiornamento (software: the starter's settings; database: an instance's settings): enable,
    /// silent setup, when to check and download, and the import of an update information file (Update.xml).
    /// </summary>
    public class frmUpdateSettings : Form
    {
        private IUpdateSettings _Settings;
        private CheckBox chkUpdateEnable;
        private CheckBox chkSilentUpdate;
        private ComboBox cmbCheckForUpdateMode;
        private ComboBox cmbDownloadingUpdateMode;
        private Button btnImport;
        private Button btnOk;
        private Button btnCancel;

        public frmUpdateSettings(IUpdateSettings pSettings)
        {
            _Settings = pSettings;
            InitializeComponent();
            // The mode lists are bound here so that Load can select the stored enum values.
            cmbCheckForUpdateMode.DataSource = Enum.GetValues(typeof(E_CheckForUpdateMode));
            cmbDownloadingUpdateMode.DataSource = Enum.GetValues(typeof(E_DownloadingUpdateMode));
        }

        private void frmUpdateSettings_Load(object sender, EventArgs e)
        {
            // An error in translation or selection is ignored, which leaves the remaining controls
            // at their defaults.
            try
            {
                Program._Translater.TranslateForm(this);
                chkUpdateEnable.Checked = _Settings.UpdateEnable;
                chkSilentUpdate.Checked = _Settings.SilentUpdate;
                cmbCheckForUpdateMode.SelectedItem = _Settings.UpdateSettings.CheckForUpdateMode;
                cmbDownloadingUpdateMode.SelectedItem = _Settings.UpdateSettings.DownloadingUpdateMode;
            }
            catch { }
        }

        private void btnImport_Click(object sender, EventArgs e)
        {
            try
            {
                OpenFileDialog myDialog = new OpenFileDialog();
                myDialog.Filter = "Update information (*.xml)|*.xml";
                if (myDialog.ShowDialog(this) == DialogResult.OK)
                {
                    // Only a false return is reported here; an exception goes to the outer
                    // handler. Cancelling the file dialog does nothing.
                    if (_Settings.GetUpdateInfoFromFile(myDialog.FileName) == false)
                    { Utilities.ShowErrorMessage(Program._Translater.GetString("Unable to import the update information")); }
                }
                myDialog.Dispose();
            }
            catch (Exception ex) { Utilities.ShowErrorMessage(ex); }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            try
            {
                // These lines only change the object in memory; this dialog never persists it.
                _Settings.UpdateEnable = chkUpdateEnable.Checked;
                _Settings.SilentUpdate = chkSilentUpdate.Checked;
                // Unboxing throws if no item is selected, which keeps the dialog open and shows
                // the error.
                _Settings.UpdateSettings.CheckForUpdateMode = (E_CheckForUpdateMode)cmbCheckForUpdateMode.SelectedItem;
                _Settings.UpdateSettings.DownloadingUpdateMode = (E_DownloadingUpdateMode)cmbDownloadingUpdateMode.SelectedItem;
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex) { Utilities.ShowErrorMessage(ex); }
        }

        private void InitializeComponent()
        {
            this.chkUpdateEnable = new CheckBox { Name = "chkUpdateEnable", Text = "Automatic update enabled", Location = new Point(12, 12), Size = new Size(300, 22) };
            this.chkSilentUpdate = new CheckBox { Name = "chkSilentUpdate", Text = "Silent installation", Location = new Point(12, 40), Size = new Size(300, 22) };
            this.cmbCheckForUpdateMode = new ComboBox { Name = "cmbCheckForUpdateMode", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(170, 70), Size = new Size(180, 22) };
            this.cmbDownloadingUpdateMode = new ComboBox { Name = "cmbDownloadingUpdateMode", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(170, 100), Size = new Size(180, 22) };
            this.btnImport = new Button { Name = "btnImport", Text = "Import...", Location = new Point(12, 136), Size = new Size(96, 28) };
            this.btnOk = new Button { Name = "btnOk", Text = "OK", Location = new Point(150, 136), Size = new Size(96, 28) };
            this.btnCancel = new Button { Name = "btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(254, 136), Size = new Size(96, 28) };
            this.btnImport.Click += new EventHandler(btnImport_Click);
            this.btnOk.Click += new EventHandler(btnOk_Click);
            this.SuspendLayout();
            this.Controls.Add(new Label { Text = "Check for updates", Location = new Point(12, 73), Size = new Size(150, 20) });
            this.Controls.Add(new Label { Text = "Download", Location = new Point(12, 103), Size = new Size(150, 20) });
            this.Controls.AddRange(new Control[] { chkUpdateEnable, chkSilentUpdate, cmbCheckForUpdateMode, cmbDownloadingUpdateMode, btnImport, btnOk, btnCancel });
            this.AcceptButton = btnOk;
            this.CancelButton = btnCancel;
            this.ClientSize = new Size(362, 176);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmUpdateSettings";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Update settings";
            this.TopMost = true;
            this.Load += new EventHandler(frmUpdateSettings_Load);
            this.ResumeLayout(false);
        }
    }
}
