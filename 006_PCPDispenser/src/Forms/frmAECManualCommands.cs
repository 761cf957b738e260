/*
 * Works directly on the driver's manual-command object while the form is open. Load saves the
 * current AutoSendCmd value and forces it on. FormClosing disables all commands, writes the
 * control word and restores the saved value. The _Loading flag keeps the checkbox updates made by
 * LoadData from being passed back as commands. The start button copies circuit, direction and
 * speed into the command object before setting PumpOn. While the pump is on, the circuit and
 * direction controls are locked.
 */
#region Using directives

using System;
using System.Windows.Forms;

using HERO_Translater;
using HERO_UnitText;
using SelbeBex;

#endregion

namespace TelbeLia
{
    /// <summary>
    /// Comandi manuali (AECDispenser.ShowManualCommands): pompa del circuito scelto avanti/indietro alla velocità data,
    /// apertura cup, elevatore su/giù, agitazione. Il file originale manca: qui la forma più semplice sopra
    /// AECDispenser.ManualCommands, che con AutoSendCmd scrive ogni comando sulle schede appena cambia.
    /// </summary>
    public class frmAECManualCommands : BaseFormGradient
    {
        #region Fields

        private AECDispenser _Drv;
        private AECManualCommands _Cmd;
        private int _Circuits;
        /// <summary>
        /// The AutoSendCmd value found at Load, restored when the form closes.
        /// </summary>
        private Boolean _AutoSendCmd;
        /// <summary>
        /// True while LoadData fills the controls, so that CheckedChanged changes are not sent as
        /// commands.
        /// </summary>
        private Boolean _Loading;

        private TranslaterDrv _Translater = new TranslaterDrv();

        #endregion

        #region Constructor
        public frmAECManualCommands(AECDispenser pDrv, int pCircuits, Form pOwnerForm)
        {
            InitializeComponent();
            _Drv = pDrv;
            _Cmd = pDrv.ManualCommands;
            _Circuits = pCircuits;
            if (pOwnerForm != null)
                this.Owner = pOwnerForm;
        }
        #endregion

        #region Base Form Methods

        #region LoadData
        private void LoadData()
        {
            try
            {
                _Loading = true;
                utSpeedPerc.SetUnitFormat(new Unit(0, "perc", "%", E_UnitShowType.NormalUnit, 1, 1, 0, "", 2, 2, false, true));

                cboCircuit.Items.Clear();
                // Circuits are 1-based both in the list text and in _Cmd.Circuit, so item i-1 is
                // circuit i. For example, i=3 gives "3 " followed by the colorant code of canister
                // index 2.
                for (int i = 1; i <= _Circuits; i++)
                {
                    String Code = "";
                    if (_Drv.Canisters != null && i <= _Drv.Canisters.Count)
                        Code = _Drv.Canisters[i - 1].Association.ColorantCode;
                    cboCircuit.Items.Add(i.ToString() + " " + Code);
                }
                // A stored circuit out of range, such as 0, falls back to the first circuit. With
                // no circuits, nothing is selected.
                if (_Cmd.Circuit >= 1 && _Cmd.Circuit <= cboCircuit.Items.Count)
                    cboCircuit.SelectedIndex = _Cmd.Circuit - 1;
                else if (cboCircuit.Items.Count > 0)
                    cboCircuit.SelectedIndex = 0;

                utSpeedPerc.Number = _Cmd.ManualSpeedPerc;
                // Any direction other than Reverse is shown as Forward.
                rbReverse.Checked = _Cmd.Direction == E_AECMotorDirection.Reverse;
                rbForward.Checked = !rbReverse.Checked;

                checkCupOpen.Checked = _Cmd.CupOpenCmd;
                checkElevatorUp.Checked = _Cmd.ElevatorUpCmd;
                checkElevatorDown.Checked = _Cmd.ElevatorDownCmd;
                checkAgitation.Checked = _Cmd.AgitationCmd;
                ShowPumpStatus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            // _Loading is reset outside the try, so a failure during loading does not leave the
            // checkbox handlers muted.
            _Loading = false;
        }
        #endregion

        #region ShowPumpStatus
        private void ShowPumpStatus()
        {
            // While the pump is on, the button stops it and the circuit and direction cannot
            // change. Speed stays editable but is read only when the pump starts.
            btnPumpOn.Text = _Cmd.PumpOn ? _Translater.GetString("Stop") : _Translater.GetString("Start");
            cboCircuit.Enabled = !_Cmd.PumpOn;
            rbForward.Enabled = !_Cmd.PumpOn;
            rbReverse.Enabled = !_Cmd.PumpOn;
        }
        #endregion

        #endregion

        #region Form Events

        private void frmAECManualCommands_Load(object sender, EventArgs e)
        {
            try
            {
                if (_Drv != null && _Drv.Translater != null && _Drv.Translater.IsPluginReady)
                {
                    _Translater = _Drv.Translater;
                    _Translater.TranslateForm(this);
                }
                try
                {
                    this.TopMost = false;
                    this.TopMost = true;
                }
                catch { }

                // The old flag is saved before it is forced to true, and LoadData runs afterwards
                // with _Loading set, so filling the checkboxes sends nothing.
                _AutoSendCmd = _Cmd.AutoSendCmd;
                _Cmd.AutoSendCmd = true;
                LoadData();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        private void frmAECManualCommands_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // SetAllDisabled and the explicit control-word write run before the flag is
                // restored, so they happen while sending is still forced on.
                _Cmd.SetAllDisabled();
                _Cmd.WriteSettingsControlWord();
                _Cmd.AutoSendCmd = _AutoSendCmd;
                // An error here is shown, but closing is not cancelled.
                _Translater = null;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        private void btnPumpOn_Click(object sender, EventArgs e)
        {
            try
            {
                if (!_Cmd.PumpOn)
                {
                    // List index 0 maps to circuit 1.
                    _Cmd.Circuit = cboCircuit.SelectedIndex + 1;
                    _Cmd.Direction = rbReverse.Checked ? E_AECMotorDirection.Reverse : E_AECMotorDirection.Forward;
                    _Cmd.ManualSpeedPerc = utSpeedPerc.Number;
                    // PumpOn is set last, so circuit, direction and speed are already in place
                    // when the start is sent.
                    _Cmd.PumpOn = true;
                }
                else
                {
                    _Cmd.PumpOn = false;
                }
                ShowPumpStatus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void checkCommand_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Each checkbox sets one command flag. A change raised during LoadData is skipped.
                if (!_Loading)
                {
                    if (sender == checkCupOpen) _Cmd.CupOpenCmd = checkCupOpen.Checked;
                    if (sender == checkElevatorUp) _Cmd.ElevatorUpCmd = checkElevatorUp.Checked;
                    if (sender == checkElevatorDown) _Cmd.ElevatorDownCmd = checkElevatorDown.Checked;
                    if (sender == checkAgitation) _Cmd.AgitationCmd = checkAgitation.Checked;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        #endregion

        #region Component Designer generated code

        private System.Windows.Forms.GroupBox grPump;
        private System.Windows.Forms.Label lblCircuit;
        private System.Windows.Forms.ComboBox cboCircuit;
        private System.Windows.Forms.Label lblSpeed;
        private HERO_UnitText.UnitRichTextBox utSpeedPerc;
        private System.Windows.Forms.RadioButton rbForward;
        private System.Windows.Forms.RadioButton rbReverse;
        private System.Windows.Forms.Button btnPumpOn;
        private System.Windows.Forms.GroupBox grCommands;
        private System.Windows.Forms.CheckBox checkCupOpen;
        private System.Windows.Forms.CheckBox checkElevatorUp;
        private System.Windows.Forms.CheckBox checkElevatorDown;
        private System.Windows.Forms.CheckBox checkAgitation;
        private System.Windows.Forms.Button btnExit;

        /// <summary>
        /// All four command checkboxes share checkCommand_CheckedChanged, which tells them apart by
        /// sender. Both radio buttons sit in grPump, so checking one clears the other.
        /// </summary>
        private void InitializeComponent()
        {
            this.grPump = new System.Windows.Forms.GroupBox();
            this.lblCircuit = new System.Windows.Forms.Label();
            this.cboCircuit = new System.Windows.Forms.ComboBox();
            this.lblSpeed = new System.Windows.Forms.Label();
            this.utSpeedPerc = new HERO_UnitText.UnitRichTextBox();
            this.rbForward = new System.Windows.Forms.RadioButton();
            this.rbReverse = new System.Windows.Forms.RadioButton();
            this.btnPumpOn = new System.Windows.Forms.Button();
            this.grCommands = new System.Windows.Forms.GroupBox();
            this.checkCupOpen = new System.Windows.Forms.CheckBox();
            this.checkElevatorUp = new System.Windows.Forms.CheckBox();
            this.checkElevatorDown = new System.Windows.Forms.CheckBox();
            this.checkAgitation = new System.Windows.Forms.CheckBox();
            this.btnExit = new System.Windows.Forms.Button();
            this.grPump.SuspendLayout();
            this.grCommands.SuspendLayout();
            this.SuspendLayout();
            // 
            // grPump
            // 
            this.grPump.Controls.Add(this.lblCircuit);
            this.grPump.Controls.Add(this.cboCircuit);
            this.grPump.Controls.Add(this.lblSpeed);
            this.grPump.Controls.Add(this.utSpeedPerc);
            this.grPump.Controls.Add(this.rbForward);
            this.grPump.Controls.Add(this.rbReverse);
            this.grPump.Controls.Add(this.btnPumpOn);
            this.grPump.Location = new System.Drawing.Point(12, 12);
            this.grPump.Name = "grPump";
            this.grPump.Size = new System.Drawing.Size(376, 120);
            this.grPump.TabIndex = 0;
            this.grPump.TabStop = false;
            this.grPump.Text = "Pump";
            // 
            // lblCircuit
            // 
            this.lblCircuit.Location = new System.Drawing.Point(10, 26);
            this.lblCircuit.Name = "lblCircuit";
            this.lblCircuit.Size = new System.Drawing.Size(110, 20);
            this.lblCircuit.Text = "Circuit";
            // 
            // cboCircuit
            // 
            this.cboCircuit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboCircuit.Location = new System.Drawing.Point(126, 23);
            this.cboCircuit.Name = "cboCircuit";
            this.cboCircuit.Size = new System.Drawing.Size(140, 21);
            this.cboCircuit.TabIndex = 1;
            // 
            // lblSpeed
            // 
            this.lblSpeed.Location = new System.Drawing.Point(10, 58);
            this.lblSpeed.Name = "lblSpeed";
            this.lblSpeed.Size = new System.Drawing.Size(110, 20);
            this.lblSpeed.Text = "Speed";
            // 
            // utSpeedPerc
            // 
            this.utSpeedPerc.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.utSpeedPerc.ForeColor = System.Drawing.Color.DodgerBlue;
            this.utSpeedPerc.Location = new System.Drawing.Point(126, 55);
            this.utSpeedPerc.Name = "utSpeedPerc";
            this.utSpeedPerc.Size = new System.Drawing.Size(140, 24);
            this.utSpeedPerc.TabIndex = 2;
            // 
            // rbForward
            // 
            this.rbForward.Location = new System.Drawing.Point(126, 88);
            this.rbForward.Name = "rbForward";
            this.rbForward.Size = new System.Drawing.Size(90, 20);
            this.rbForward.TabIndex = 3;
            this.rbForward.Text = "Forward";
            // 
            // rbReverse
            // 
            this.rbReverse.Location = new System.Drawing.Point(220, 88);
            this.rbReverse.Name = "rbReverse";
            this.rbReverse.Size = new System.Drawing.Size(90, 20);
            this.rbReverse.TabIndex = 4;
            this.rbReverse.Text = "Reverse";
            // 
            // btnPumpOn
            // 
            this.btnPumpOn.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnPumpOn.ForeColor = System.Drawing.Color.DarkOrange;
            this.btnPumpOn.Location = new System.Drawing.Point(272, 18);
            this.btnPumpOn.Name = "btnPumpOn";
            this.btnPumpOn.Size = new System.Drawing.Size(96, 62);
            this.btnPumpOn.TabIndex = 5;
            this.btnPumpOn.Text = "Start";
            this.btnPumpOn.UseVisualStyleBackColor = true;
            this.btnPumpOn.Click += new System.EventHandler(this.btnPumpOn_Click);
            // 
            // grCommands
            // 
            this.grCommands.Controls.Add(this.checkCupOpen);
            this.grCommands.Controls.Add(this.checkElevatorUp);
            this.grCommands.Controls.Add(this.checkElevatorDown);
            this.grCommands.Controls.Add(this.checkAgitation);
            this.grCommands.Location = new System.Drawing.Point(12, 138);
            this.grCommands.Name = "grCommands";
            this.grCommands.Size = new System.Drawing.Size(376, 80);
            this.grCommands.TabIndex = 6;
            this.grCommands.TabStop = false;
            this.grCommands.Text = "Commands";
            // 
            // checkCupOpen
            // 
            this.checkCupOpen.Location = new System.Drawing.Point(10, 22);
            this.checkCupOpen.Name = "checkCupOpen";
            this.checkCupOpen.Size = new System.Drawing.Size(170, 22);
            this.checkCupOpen.TabIndex = 7;
            this.checkCupOpen.Text = "Open cup";
            this.checkCupOpen.CheckedChanged += new System.EventHandler(this.checkCommand_CheckedChanged);
            // 
            // checkAgitation
            // 
            this.checkAgitation.Location = new System.Drawing.Point(10, 48);
            this.checkAgitation.Name = "checkAgitation";
            this.checkAgitation.Size = new System.Drawing.Size(170, 22);
            this.checkAgitation.TabIndex = 8;
            this.checkAgitation.Text = "Agitation";
            this.checkAgitation.CheckedChanged += new System.EventHandler(this.checkCommand_CheckedChanged);
            // 
            // checkElevatorUp
            // 
            this.checkElevatorUp.Location = new System.Drawing.Point(190, 22);
            this.checkElevatorUp.Name = "checkElevatorUp";
            this.checkElevatorUp.Size = new System.Drawing.Size(170, 22);
            this.checkElevatorUp.TabIndex = 9;
            this.checkElevatorUp.Text = "Elevator up";
            this.checkElevatorUp.CheckedChanged += new System.EventHandler(this.checkCommand_CheckedChanged);
            // 
            // checkElevatorDown
            // 
            this.checkElevatorDown.Location = new System.Drawing.Point(190, 48);
            this.checkElevatorDown.Name = "checkElevatorDown";
            this.checkElevatorDown.Size = new System.Drawing.Size(170, 22);
            this.checkElevatorDown.TabIndex = 10;
            this.checkElevatorDown.Text = "Elevator down";
            this.checkElevatorDown.CheckedChanged += new System.EventHandler(this.checkCommand_CheckedChanged);
            // 
            // btnExit
            // 
            this.btnExit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExit.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnExit.ForeColor = System.Drawing.Color.DarkOrange;
            this.btnExit.Location = new System.Drawing.Point(270, 226);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(118, 40);
            this.btnExit.TabIndex = 11;
            this.btnExit.Text = "Exit";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // frmAECManualCommands
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(400, 278);
            this.Controls.Add(this.grPump);
            this.Controls.Add(this.grCommands);
            this.Controls.Add(this.btnExit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "frmAECManualCommands";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Manual commands";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.frmAECManualCommands_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmAECManualCommands_FormClosing);
            this.grPump.ResumeLayout(false);
            this.grCommands.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
