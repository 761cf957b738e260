/*
 * Builds one block of controls for each configured instance and shows that instance's licence
 * state and request code. It registers the activation code typed for the instance. The control
 * arrays use the same order as Settings.Instances, and the Register handler finds its row by the
 * clicked button's position in btnRegister. After a successful registration the instance is
 * flagged for restart. The row is redrawn whether or not the code was accepted.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DravoVo
{
    /// <summary>
    /// Licenza: per ogni istanza lo stato della licenza e il codice di richiesta da inviare; il codice di attivazione
    /// ricevuto viene registrato (License.Register) e l'istanza riavviata. A code the licence refuses is reported.
    /// </summary>
    internal class frmLicense : Form
    {
        private TintWiseStarter _Starter;
        private Label[] lblInstance;
        private TextBox[] txtRequestCode;
        private TextBox[] txtActivationCode;
        private Button[] btnRegister;
        private Label lblResult;
        private Button btnOk;

        internal frmLicense(TintWiseStarter pStarter)
        {
            _Starter = pStarter;
            InitializeComponent();
            // InitializeComponent must run first, because it creates and sizes the arrays that
            // ShowInstance fills.
            for (int i = 0; i < _Starter.Settings.Instances.Count; i++) { ShowInstance(i); }
        }

        private void ShowInstance(int pIndex)
        {
            InstanceSettings myInstance = _Starter.Settings.Instances[pIndex];
            string myState = "";
            // Any licence type other than Registered or Trial is shown as an expired licence.
            switch (myInstance.License.LicenseType)
            {
                case HERO_License.E_SoftwareLicenseType.Registered:
                    myState = Program._Translater.GetString("Registered");
                    break;
                case HERO_License.E_SoftwareLicenseType.Trial:
                    // Builds the text from translated words, for example Trial followed by the
                    // days left, as in "Trial: 12 days".
                    myState = Program._Translater.GetString("Trial") + ": " + myInstance.License.TrialDaysLeft.ToString() + " " + Program._Translater.GetString("days");
                    break;
                default:
                    myState = Program._Translater.GetString("License expired");
                    break;
            }
            lblInstance[pIndex].Text = myInstance.Description + " - " + myState;
            // If the request code cannot be read or converted, the box is left empty and the
            // dialog still opens.
            try { txtRequestCode[pIndex].Text = HERO_License.Common.GetStringFromByteArray(myInstance.License.RequestCode); }
            catch { txtRequestCode[pIndex].Text = ""; }
        }

        private void btnRegister_Click(object sender, EventArgs e)
        {
            try
            {
                // The buttons are created in instance order, so the clicked button's index is also
                // the instance index.
                int myIndex = Array.IndexOf(btnRegister, sender);
                InstanceSettings myInstance = _Starter.Settings.Instances[myIndex];
                // Dashes and spaces are removed before conversion, so "AB12-CD34 EF" becomes
                // "AB12CD34EF".
                string myCode = txtActivationCode[myIndex].Text.Trim().Replace("-", "").Replace(" ", "");
                bool myRegistered = false;
                // A conversion or registration exception counts as a refusal, so it is logged and
                // reported in the same way as an invalid code.
                try { myRegistered = myInstance.License.Register(HERO_License.Common.GetByteArrayFromString(myCode)); }
                catch { myRegistered = false; }

                myInstance.LogRegistrationEventOnDriverLog("Register", myRegistered ? "Registered" : "Refused", myCode);
                if (myRegistered)
                {
                    // The instance is only flagged for restart here; nothing is restarted in this
                    // form.
                    myInstance.RestartNeeded = true;
                    lblResult.Text = Program._Translater.GetString("License registered");
                }
                else
                {
                    lblResult.Text = Program._Translater.GetString("The activation code is not valid");
                }
                ShowInstance(myIndex);
            }
            catch (Exception ex) { Utilities.ShowErrorMessage(ex); }
        }

        private void frmLicense_Load(object sender, EventArgs e)
        {
            try { Program._Translater.TranslateForm(this); }
            catch { }
        }

        /// <summary>
        /// Each instance takes a band 90 pixels high. With 2 instances the result label sits at
        /// y=192 and the client area is 224 pixels high.
        /// </summary>
        private void InitializeComponent()
        {
            int myCount = _Starter.Settings.Instances.Count;
            lblInstance = new Label[myCount];
            txtRequestCode = new TextBox[myCount];
            txtActivationCode = new TextBox[myCount];
            btnRegister = new Button[myCount];
            this.SuspendLayout();
            for (int i = 0; i < myCount; i++)
            {
                int myTop = 12 + i * 90;
                lblInstance[i] = new Label { Name = "lblInstance" + i, Location = new Point(12, myTop), Size = new Size(560, 20) };
                Label myRequestLabel = new Label { Text = "Request code", Location = new Point(12, myTop + 27), Size = new Size(140, 20) };
                txtRequestCode[i] = new TextBox { Name = "txtRequestCode" + i, ReadOnly = true, Location = new Point(160, myTop + 24), Size = new Size(300, 22) };
                Label myActivationLabel = new Label { Text = "Activation code", Location = new Point(12, myTop + 57), Size = new Size(140, 20) };
                txtActivationCode[i] = new TextBox { Name = "txtActivationCode" + i, Location = new Point(160, myTop + 54), Size = new Size(300, 22) };
                btnRegister[i] = new Button { Name = "btnRegister" + i, Text = "Register", Location = new Point(472, myTop + 52), Size = new Size(100, 26) };
                btnRegister[i].Click += new EventHandler(btnRegister_Click);
                this.Controls.AddRange(new Control[] { lblInstance[i], myRequestLabel, txtRequestCode[i], myActivationLabel, txtActivationCode[i], btnRegister[i] });
            }
            lblResult = new Label { Name = "lblResult", Location = new Point(12, 12 + myCount * 90), Size = new Size(450, 20) };
            btnOk = new Button { Name = "btnOk", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(472, 8 + myCount * 90), Size = new Size(100, 26) };
            this.Controls.Add(lblResult);
            this.Controls.Add(btnOk);
            this.AcceptButton = btnOk;
            this.ClientSize = new Size(584, 44 + myCount * 90);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmLicense";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "HERO TintWise POS License";
            this.TopMost = true;
            this.Load += new EventHandler(frmLicense_Load);
            this.ResumeLayout(false);
        }
    }
}
