/*
 * Shows a service window for an AECDispenser driver. A group of caption and value label pairs
 * reports the board type, firmware and hardware version, communication type, board count and
 * message counters. Four buttons open the driver's settings, canisters and manual-commands dialogs
 * or close the window. LoadBoardInfo reads every displayed value from the driver, once when the
 * form loads and again after the settings and manual-commands calls return. InitializeComponent
 * builds the controls in code through two helpers, and it must create the group box before any
 * label helper call.
 */
#region Using directives

using System;
using System.Windows.Forms;

using HERO_Translater;
using SelbeBex;

#endregion

namespace TelbeLia
{
    /// <summary>
    /// Finestra di servizio (AECDispenser.ShowAdvancedSettings): versione e comunicazione delle schede, e da qui
    /// impostazioni (FrmSettings), canister (con modifica del codice se permessa) e comandi manuali, aperti con le
    /// chiamate del driver. Il file originale manca: qui la forma più semplice.
    /// </summary>
    public class frmAECServiceWindow : BaseFormGradient
    {
        #region Fields

        /// <summary>
        /// Driver supplied by the caller; every value shown and every dialog opened goes through
        /// it.
        /// </summary>
        private AECDispenser _Drv;
        /// <summary>
        /// Passed unchanged to ShowCanisters, where it decides whether canister codes may be
        /// edited.
        /// </summary>
        private Boolean _AllowEditCode;

        /// <summary>
        /// The Load handler replaces this with the driver's translator when that translator's
        /// plugin is ready.
        /// </summary>
        private TranslaterDrv _Translater = new TranslaterDrv();

        #endregion

        #region Constructor
        public frmAECServiceWindow(AECDispenser pDrv, Boolean pAllowEditCode)
        {
            InitializeComponent();
            _Drv = pDrv;
            _AllowEditCode = pAllowEditCode;
        }
        #endregion

        #region Base Form Methods

        #region LoadBoardInfo
        /// <summary>
        /// Fills the value labels one after another. If a driver call throws, only the exception
        /// message is shown, so labels set before the failure keep their new text and the rest keep
        /// the old. The messages label reads sent / executed / errors, where errors is the sum of
        /// four counters: 120 sent, 118 executed, 1 NACK, 1 no answer, 0 CRC and 0 other give "120
        /// / 118 / 2".
        /// </summary>
        private void LoadBoardInfo()
        {
            try
            {
                AECGetVersionResult Version = _Drv.BoardVersion;
                lblBoardTypeValue.Text = Version.BoardType.ToString();
                lblFirmwareValue.Text = Version.GetVersionString();
                lblHardwareValue.Text = Version.GetHardwareVersionString();
                // " (demo)" is appended only while the driver is in demo mode.
                lblCommunicationValue.Text = Version.CommunicationType.ToString() + (_Drv.DemoMode ? " (demo)" : "");
                // The board count is the number of entries in the board command driver's SPDrv
                // collection.
                lblBoardsValue.Text = _Drv.BoardCmdDrv.SPDrv.Count.ToString();
                VelvoVex.SPDiagnostic Diagnostic = _Drv.CommunicationDiagnostic;
                lblMessagesValue.Text = Diagnostic.SentMSG.ToString() + " / " + Diagnostic.ExecutedMSG.ToString() + " / "
                    + (Diagnostic.NackErrors + Diagnostic.NoAnswerErrors + Diagnostic.CRCErrors + Diagnostic.OtherErrors).ToString();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion

        #endregion

        #region Form Events

        private void frmAECServiceWindow_Load(object sender, EventArgs e)
        {
            try
            {
                // All three checks must pass before translating; otherwise the form keeps the
                // English texts set in InitializeComponent.
                if (_Drv != null && _Drv.Translater != null && _Drv.Translater.IsPluginReady)
                {
                    _Translater = _Drv.Translater;
                    _Translater.TranslateForm(this);
                }
                try
                {
                    // Turning TopMost off and back on reapplies the topmost state at load; any
                    // error here is swallowed so the board info still loads.
                    this.TopMost = false;
                    this.TopMost = true;
                }
                catch { }

                LoadBoardInfo();
            }
            catch (Exception ex)
            {
                // Shows the full exception text, unlike LoadBoardInfo, which shows only the
                // message.
                MessageBox.Show(ex.ToString());
            }
        }

        private void btnSettings_Click(object sender, EventArgs e)
        {
            // Board info is reloaded after the call returns, so the labels match the driver's
            // state after any change made in settings.
            _Drv.ShowSettings();
            LoadBoardInfo();
        }

        private void btnCanisters_Click(object sender, EventArgs e)
        {
            _Drv.ShowCanisters(_AllowEditCode);
        }

        private void btnManualCommands_Click(object sender, EventArgs e)
        {
            // The canister count is read from the driver at click time and passed along with this
            // form.
            _Drv.ShowManualCommands(_Drv.Canisters.Count, this);
            LoadBoardInfo();
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        #endregion

        #region Component Designer generated code

        private System.Windows.Forms.GroupBox grBoard;
        private System.Windows.Forms.Label lblBoardType;
        private System.Windows.Forms.Label lblBoardTypeValue;
        private System.Windows.Forms.Label lblFirmware;
        private System.Windows.Forms.Label lblFirmwareValue;
        private System.Windows.Forms.Label lblHardware;
        private System.Windows.Forms.Label lblHardwareValue;
        private System.Windows.Forms.Label lblCommunication;
        private System.Windows.Forms.Label lblCommunicationValue;
        private System.Windows.Forms.Label lblBoards;
        private System.Windows.Forms.Label lblBoardsValue;
        private System.Windows.Forms.Label lblMessages;
        private System.Windows.Forms.Label lblMessagesValue;
        private System.Windows.Forms.Button btnSettings;
        private System.Windows.Forms.Button btnCanisters;
        private System.Windows.Forms.Button btnManualCommands;
        private System.Windows.Forms.Button btnExit;

        /// <summary>
        /// Value labels are 200 pixels wide, bold and blue; caption labels are 150 wide, so a
        /// caption at x 10 ends at 160 and its value starts at 166. Every label goes into grBoard,
        /// not the form.
        /// </summary>
        private System.Windows.Forms.Label NewLabel(string pName, string pText, int pX, int pY, bool pValue)
        {
            System.Windows.Forms.Label lbl = new System.Windows.Forms.Label();
            lbl.Location = new System.Drawing.Point(pX, pY);
            lbl.Name = pName;
            lbl.Size = new System.Drawing.Size(pValue ? 200 : 150, 20);
            lbl.Text = pText;
            if (pValue)
            {
                lbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                lbl.ForeColor = System.Drawing.Color.DodgerBlue;
            }
            this.grBoard.Controls.Add(lbl);
            return lbl;
        }

        /// <summary>
        /// Buttons are 180 by 40 and are added directly to the form, laid out in two columns at x
        /// 12 and 208 and two rows at y 204 and 250.
        /// </summary>
        private System.Windows.Forms.Button NewButton(string pName, string pText, int pX, int pY, int pTabIndex, EventHandler pClick)
        {
            System.Windows.Forms.Button btn = new System.Windows.Forms.Button();
            btn.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btn.ForeColor = System.Drawing.Color.DarkOrange;
            btn.Location = new System.Drawing.Point(pX, pY);
            btn.Name = pName;
            btn.Size = new System.Drawing.Size(180, 40);
            btn.TabIndex = pTabIndex;
            btn.Text = pText;
            btn.UseVisualStyleBackColor = true;
            btn.Click += pClick;
            this.Controls.Add(btn);
            return btn;
        }

        /// <summary>
        /// Label rows sit 26 pixels apart, from y 24 to 154, inside a group 182 high; layout stays
        /// suspended until all controls are added.
        /// </summary>
        private void InitializeComponent()
        {
            this.grBoard = new System.Windows.Forms.GroupBox();
            this.grBoard.SuspendLayout();
            this.SuspendLayout();
            // 
            // grBoard
            // 
            this.grBoard.Location = new System.Drawing.Point(12, 12);
            this.grBoard.Name = "grBoard";
            this.grBoard.Size = new System.Drawing.Size(376, 182);
            this.grBoard.TabIndex = 0;
            this.grBoard.TabStop = false;
            this.grBoard.Text = "Boards";
            this.lblBoardType = NewLabel("lblBoardType", "Board type", 10, 24, false);
            this.lblBoardTypeValue = NewLabel("lblBoardTypeValue", "", 166, 24, true);
            this.lblFirmware = NewLabel("lblFirmware", "Firmware version", 10, 50, false);
            this.lblFirmwareValue = NewLabel("lblFirmwareValue", "", 166, 50, true);
            this.lblHardware = NewLabel("lblHardware", "Hardware version", 10, 76, false);
            this.lblHardwareValue = NewLabel("lblHardwareValue", "", 166, 76, true);
            this.lblCommunication = NewLabel("lblCommunication", "Communication", 10, 102, false);
            this.lblCommunicationValue = NewLabel("lblCommunicationValue", "", 166, 102, true);
            this.lblBoards = NewLabel("lblBoards", "Number of boards", 10, 128, false);
            this.lblBoardsValue = NewLabel("lblBoardsValue", "", 166, 128, true);
            this.lblMessages = NewLabel("lblMessages", "Sent / ok / errors", 10, 154, false);
            this.lblMessagesValue = NewLabel("lblMessagesValue", "", 166, 154, true);
            this.Controls.Add(this.grBoard);
            // 
            // buttons
            // 
            this.btnSettings = NewButton("btnSettings", "Settings", 12, 204, 1, new System.EventHandler(this.btnSettings_Click));
            this.btnCanisters = NewButton("btnCanisters", "Canisters", 208, 204, 2, new System.EventHandler(this.btnCanisters_Click));
            this.btnManualCommands = NewButton("btnManualCommands", "Manual commands", 12, 250, 3, new System.EventHandler(this.btnManualCommands_Click));
            this.btnExit = NewButton("btnExit", "Exit", 208, 250, 4, new System.EventHandler(this.btnExit_Click));
            // 
            // frmAECServiceWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(400, 302);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "frmAECServiceWindow";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Service";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.frmAECServiceWindow_Load);
            this.grBoard.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
