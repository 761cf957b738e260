/*
 * Edits the dispenser fields of one InstanceSettings object. The constructor binds the three combo
 * boxes to their enum values, Load selects the stored values, and OK copies every control back
 * into the same object before writing the INI machine type, saving and logging. Cancel closes the
 * dialog and leaves the object as it was loaded.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using HERO_License.SoftwareLicenses;

namespace DravoVo
{
    /// <summary>
    /// Informazioni dispenser di un'istanza (tipo, matricola, uso della licenza, famiglia, canister, Utopia):
    /// OK stores them, writes the machine type in the INI files and saves the instance settings.
    /// </summary>
    public class frmDispenserInfo : Form
    {
        private InstanceSettings _Settings;
        private ComboBox cmbDispenserType;
        private ComboBox cmbLicenseUsageType;
        private ComboBox cmbDispenserFamily;
        private NumericUpDown nudMatricola;
        private NumericUpDown nudCanisters;
        private CheckBox chkUtopia;
        private Button btnOk;
        private Button btnCancel;

        public frmDispenserInfo(InstanceSettings pSettings)
        {
            _Settings = pSettings;
            InitializeComponent();
            // The lists are bound here, after the controls exist, so that Load can select the
            // stored enum values in them.
            cmbDispenserType.DataSource = Enum.GetValues(typeof(E_TintWisePosSubID));
            cmbLicenseUsageType.DataSource = Enum.GetValues(typeof(E_TintWiseLicenseUsageType));
            cmbDispenserFamily.DataSource = Enum.GetValues(typeof(E_TintWiseDispenserFamily));
        }

        private void frmDispenserInfo_Load(object sender, EventArgs e)
        {
            try
            {
                // One catch covers all these steps, so if an earlier step throws, the later
                // controls keep their defaults and no error is shown.
                Program._Translater.TranslateForm(this);
                cmbDispenserType.SelectedItem = _Settings.DispenserType;
                cmbLicenseUsageType.SelectedItem = _Settings.LicenseUsageType;
                cmbDispenserFamily.SelectedItem = _Settings.DispenserFamily;
                // NumericUpDown.Value throws below Minimum (0 by default), so a negative stored
                // number is shown as 0. A canister count above 256 throws and, through the shared
                // catch, skips the Utopia checkbox.
                nudMatricola.Value = Math.Max(0, _Settings.Matricola);
                nudCanisters.Value = Math.Max(0, _Settings.DispenserCanisters);
                chkUtopia.Checked = _Settings.License.UtopiaAvailable;
            }
            catch { }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            try
            {
                // Each cast unboxes the selected enum. If any step throws, WriteEMachineOnIni and
                // Save are not reached, but the fields already assigned stay changed in memory.
                _Settings.DispenserType = (E_TintWisePosSubID)cmbDispenserType.SelectedItem;
                _Settings.LicenseUsageType = (E_TintWiseLicenseUsageType)cmbLicenseUsageType.SelectedItem;
                _Settings.DispenserFamily = (E_TintWiseDispenserFamily)cmbDispenserFamily.SelectedItem;
                _Settings.Matricola = (int)nudMatricola.Value;
                _Settings.DispenserCanisters = (int)nudCanisters.Value;
                _Settings.License.UtopiaAvailable = chkUtopia.Checked;
                // The machine type is written to the INI files before Save. The log entry then
                // records the family, and the type and serial number as one text.
                _Settings.WriteEMachineOnIni();
                _Settings.Save();
                _Settings.LogRegistrationEventOnDriverLog("DispenserInfo", _Settings.DispenserFamily.ToString(), _Settings.DispenserType.ToString() + " " + _Settings.Matricola.ToString());
                // Setting DialogResult closes the modal dialog. After an exception the dialog
                // stays open and shows the error.
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex) { Utilities.ShowErrorMessage(ex); }
        }

        /// <summary>
        /// The labels are spaced every 30 pixels from y=15, lining up with the controls at y=12,
        /// 42, 72, 102 and 132. The Utopia checkbox has no label because it carries its own text.
        /// </summary>
        private void InitializeComponent()
        {
            this.cmbDispenserType = new ComboBox { Name = "cmbDispenserType", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(170, 12), Size = new Size(220, 22) };
            this.nudMatricola = new NumericUpDown { Name = "nudMatricola", Maximum = int.MaxValue, Location = new Point(170, 42), Size = new Size(220, 22) };
            this.cmbLicenseUsageType = new ComboBox { Name = "cmbLicenseUsageType", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(170, 72), Size = new Size(220, 22) };
            this.cmbDispenserFamily = new ComboBox { Name = "cmbDispenserFamily", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(170, 102), Size = new Size(220, 22) };
            this.nudCanisters = new NumericUpDown { Name = "nudCanisters", Maximum = 256, Location = new Point(170, 132), Size = new Size(220, 22) };
            this.chkUtopia = new CheckBox { Name = "chkUtopia", Text = "Utopia available", Location = new Point(170, 162), Size = new Size(220, 22) };
            this.btnOk = new Button { Name = "btnOk", Text = "OK", Location = new Point(190, 196), Size = new Size(96, 28) };
            this.btnCancel = new Button { Name = "btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(294, 196), Size = new Size(96, 28) };
            this.btnOk.Click += new EventHandler(btnOk_Click);
            this.SuspendLayout();
            string[] myLabels = new string[] { "Dispenser type", "Serial number", "License usage", "Dispenser family", "Canisters" };
            for (int i = 0; i < myLabels.Length; i++) { this.Controls.Add(new Label { Text = myLabels[i], Location = new Point(12, 15 + i * 30), Size = new Size(150, 20) }); }
            this.Controls.AddRange(new Control[] { cmbDispenserType, nudMatricola, cmbLicenseUsageType, cmbDispenserFamily, nudCanisters, chkUtopia, btnOk, btnCancel });
            this.AcceptButton = btnOk;
            this.CancelButton = btnCancel;
            this.ClientSize = new Size(402, 236);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmDispenserInfo";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Dispenser information";
            this.TopMost = true;
            this.Load += new EventHandler(frmDispenserInfo_Load);
            this.ResumeLayout(false);
        }
    }
}
