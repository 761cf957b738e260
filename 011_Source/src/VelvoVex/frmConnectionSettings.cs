/*
 * Dialog that edits the connection settings of the driver passed in frmConnectionSettingsArgs.
 * OnLoad copies the driver's settings into the controls, the radio buttons switch between the
 * serial and Ethernet panels, and btnSave_Click writes the controls back, resolves demo mode and
 * calls Save. The outcome goes back through the same args object: OnFormClosing stores the
 * DialogResult and btnSave_Click sets ReConnectionNeeded.
 */
using System;
using System.Windows.Forms;
using SelbeBex;

namespace VelvoVex
{
    public class frmConnectionSettings : BaseFormGradient
    {
	    private frmConnectionSettingsArgs _Args;
        private System.ComponentModel.IContainer components;
        private Button btnSave;
        private ImageList imageList1;
        private Button btnCancel;
        private CheckBox checkDemoMode;
        private GroupBox groupBox1;
        private RadioButton rdSerialPort;
        private RadioButton rdEthernet;
        private Panel pnlSerialPort;
        private ComboBox cboSerialPort;
        private Label label1;
        private Panel pnlEthernet;
        private Label label2;
        private WelroRel.hIPAddressControl IPSocket;
        private Label label3;
        private TextBox txtSocketPort;
        private CheckBox checkAutodetect;
	
	    public frmConnectionSettings(frmConnectionSettingsArgs pArgs)
		    : base()
	    {
		    this.InitializeComponent();

		    // The args object is shared with the caller, which reads Result and ReConnectionNeeded
		    // after the dialog closes.
		    this._Args = pArgs;
	    }

	    protected override void OnLoad(EventArgs e)
	    {
		    try
		    {
			    this.LoadAvailableSerialPort();

			    this.IPSocket.Text = this._Args.Drv.ConnectionSettings.SocketSettings.ServerIPAddressString;
			    this.txtSocketPort.Text = this._Args.Drv.ConnectionSettings.SocketSettings.port.ToString();
			    this.cboSerialPort.Text = "COM" + this._Args.Drv.ConnectionSettings.ComPortNumber.ToString();
                // When the driver forces autodetection, the box shows as checked and is hidden, so
                // the user cannot turn it off.
                this.checkAutodetect.Checked = this._Args.Drv.AlwaysAutodetectSerialPort || this._Args.Drv.ConnectionSettings.AutodetectSerialPort;
                this.checkAutodetect.Visible = !this._Args.Drv.AlwaysAutodetectSerialPort;
                // Serial is selected whenever sockets are not allowed, even if the stored mode is
                // Socket; Ethernet needs both the stored mode and permission.
                this.rdSerialPort.Checked = this._Args.Drv.ConnectionSettings.CommunicationMode == E_CommunicationMode.SerialPort || !this._Args.Drv.AllowSocketConnection;

                this.rdEthernet.Checked = this._Args.Drv.ConnectionSettings.CommunicationMode == E_CommunicationMode.Socket && this._Args.Drv.AllowSocketConnection;
                this.rdEthernet.Visible = this._Args.Drv.AllowSocketConnection;
                this.rdSerialPort.Visible = this._Args.Drv.AllowSocketConnection;

                    this.checkDemoMode.Checked = this._Args.Drv.ConnectionSettings.DemoMode;

                // With sockets allowed, the Ethernet panel is moved onto the serial panel's
                // position so the two overlap and only the visible one shows. Otherwise the serial
                // panel is centred, e.g. 389/2 - 222/2 = 194 - 111 = 83 with integer division.
                if (this._Args.Drv.AllowSocketConnection)          pnlEthernet.Left = pnlSerialPort.Left;
                else pnlSerialPort.Left = groupBox1.Width/2 - pnlSerialPort.Width/2;

                this.pnlEthernet.Visible = this.rdEthernet.Checked;
                this.pnlSerialPort.Visible = this.rdSerialPort.Checked;
                
            }
            catch { }
            try
		    {
			    this._Args.Drv.Translater.TranslateForm(this);
			    this.TopMost = false;
			    this.TopMost = true;
		    }
		    catch { }
		    base.OnLoad(e);
	    }
	    protected override void OnFormClosing(FormClosingEventArgs e)
	    {
		    try
		    {
			    // Copies the final DialogResult into the args on every close, so a close from the
			    // title bar is reported too.
			    this._Args.Result = base.DialogResult;
		    }
		    catch { }
		    base.OnFormClosing(e);
	    }

	    protected virtual void LoadAvailableSerialPort()
	    {
		    try
		    {
			    this.cboSerialPort.Items.AddRange(SerialMasterDrv.GetPortNames());
		    }
		    catch { }

	    }

        /// <summary>
        /// Handles CheckedChanged for both radio buttons, so each panel follows its own button.
        /// </summary>
        private void rdEthernet_CheckedChanged(object sender, EventArgs e)
	    {
		    try
		    {
			    this.pnlEthernet.Visible = rdEthernet.Checked;
			    this.pnlSerialPort.Visible = rdSerialPort.Checked;
		    }
		    catch { }
	    }

	    private void txtSocketPort_KeyPress(object sender, KeyPressEventArgs e)
	    {
		    try
		    {
			    // Swallows every key for which Char.IsNumber is false, keeping typed input numeric
			    // for int.Parse in btnSave_Click.
			    e.Handled = !Char.IsNumber(e.KeyChar);
		    }
		    catch { }
	    }
	    private void btnCancel_Click(object sender, EventArgs e)
		{
		    try
		    {
			    this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		    }
		    catch (Exception ex)
		    {
			    MessageBox.Show(ex.Message, "Runtime Error", MessageBoxButtons.OK, MessageBoxIcon.Error) ;
		    }
		}

	    private void btnSave_Click(object sender, EventArgs e)
		{
		    try
		    {
                this._Args.Drv.ConnectionSettings.RetryingInDemoMode = false;
                this._Args.Drv.ConnectionSettings.SocketSettings.ServerIPAddressString = IPSocket.Text;
			    this._Args.Drv.ConnectionSettings.SocketSettings.port = int.Parse(this.txtSocketPort.Text);
			    // Strips the prefix, e.g. "com3" becomes "COM3", then "3", then 3. A name without
			    // digits makes int.Parse throw into the catch.
			    this._Args.Drv.ConnectionSettings.ComPortNumber = int.Parse(this.cboSerialPort.Text.ToUpper().Replace("COM", ""));
                this._Args.Drv.ConnectionSettings.AutodetectSerialPort = this.checkAutodetect.Checked;

                // Compared before DemoMode is overwritten below, so a stored false with the box
                // checked gives true; moving this line after that assignment would lose the
                // difference.
                this._Args.ReConnectionNeeded = this._Args.Drv.ConnectionSettings.DemoMode != this.checkDemoMode.Checked;

			    // Applies only when the dialog was opened after a connection problem and demo mode
			    // is being newly switched on. Yes stores DemoMode permanently; No keeps DemoMode
			    // false and sets RetryingInDemoMode, which is not saved to XML.
			    if (this._Args.Reason == frmConnectionSettingsArgs.E_ConnectionSettingsFormReason.ProblemsDuringConnection &&
                    this.checkDemoMode.Checked && !this._Args.Drv.ConnectionSettings.DemoMode )
			    {
				    if (MessageBox.Show(
					    this._Args.Drv.Translater.GetString("Save demo mode?") + "\r\n" +
					    this._Args.Drv.Translater.GetString("Yes for start always in demo mode") + "\r\n" +
					    this._Args.Drv.Translater.GetString("No for start in demo mode only this time"),
					    "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
				    this._Args.Drv.ConnectionSettings.DemoMode = true;
				    else this._Args.Drv.ConnectionSettings.RetryingInDemoMode = true;
			    }
			    else
			    {
				    this._Args.Drv.ConnectionSettings.DemoMode = this.checkDemoMode.Checked;
			    }

                if (this.rdEthernet.Checked)
                    this._Args.Drv.ConnectionSettings.CommunicationMode = E_CommunicationMode.Socket;
                else this._Args.Drv.ConnectionSettings.CommunicationMode = E_CommunicationMode.SerialPort;
			    
                // Saved before DialogResult is set; if Save throws, the message box is shown and
                // the dialog stays open.
                this._Args.Drv.ConnectionSettings.Save();
			    
                // Setting DialogResult on a modal form closes it, which then runs OnFormClosing.
                this.DialogResult = System.Windows.Forms.DialogResult.OK;

		    }
		    catch (Exception ex)
		    {
			    MessageBox.Show(ex.Message, "Runtime Error", MessageBoxButtons.OK, MessageBoxIcon.Error) ;
		    }
		}

        #region Codice generato da Progettazione Windows Form

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmConnectionSettings));
            this.btnSave = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.btnCancel = new System.Windows.Forms.Button();
            this.checkDemoMode = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.pnlEthernet = new System.Windows.Forms.Panel();
            this.txtSocketPort = new System.Windows.Forms.TextBox();
            this.IPSocket = new WelroRel.hIPAddressControl();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.pnlSerialPort = new System.Windows.Forms.Panel();
            this.checkAutodetect = new System.Windows.Forms.CheckBox();
            this.cboSerialPort = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.rdEthernet = new System.Windows.Forms.RadioButton();
            this.rdSerialPort = new System.Windows.Forms.RadioButton();
            this.groupBox1.SuspendLayout();
            this.pnlEthernet.SuspendLayout();
            this.pnlSerialPort.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSave.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSave.ForeColor = System.Drawing.Color.Orange;
            this.btnSave.ImageIndex = 0;
            this.btnSave.ImageList = this.imageList1;
            this.btnSave.Location = new System.Drawing.Point(6, 172);
            this.btnSave.Margin = new System.Windows.Forms.Padding(4);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(191, 76);
            this.btnSave.TabIndex = 0;
            this.btnSave.Text = "Ok";
            this.btnSave.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "play.ico");
            this.imageList1.Images.SetKeyName(1, "undo.ico");
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.ForeColor = System.Drawing.Color.Orange;
            this.btnCancel.ImageIndex = 1;
            this.btnCancel.ImageList = this.imageList1;
            this.btnCancel.Location = new System.Drawing.Point(204, 172);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(191, 76);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            
            this.checkDemoMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
            this.checkDemoMode.AutoSize = true;
            this.checkDemoMode.BackColor = System.Drawing.Color.Transparent;
            this.checkDemoMode.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkDemoMode.Location = new System.Drawing.Point(8, 135);
            this.checkDemoMode.Margin = new System.Windows.Forms.Padding(4);
            this.checkDemoMode.Name = "checkDemoMode";
            this.checkDemoMode.Size = new System.Drawing.Size(111, 20);
            this.checkDemoMode.TabIndex = 2;
            this.checkDemoMode.Text = "Demo mode";
            this.checkDemoMode.UseVisualStyleBackColor = false;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.Controls.Add(this.pnlEthernet);
            this.groupBox1.Controls.Add(this.pnlSerialPort);
            this.groupBox1.Controls.Add(this.rdEthernet);
            this.groupBox1.Controls.Add(this.rdSerialPort);
            this.groupBox1.Controls.Add(this.checkDemoMode);
            this.groupBox1.Location = new System.Drawing.Point(6, 1);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox1.Size = new System.Drawing.Size(389, 163);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            // 
            // pnlEthernet
            // 
            this.pnlEthernet.Controls.Add(this.txtSocketPort);
            this.pnlEthernet.Controls.Add(this.IPSocket);
            this.pnlEthernet.Controls.Add(this.label3);
            this.pnlEthernet.Controls.Add(this.label2);
            this.pnlEthernet.Location = new System.Drawing.Point(51, 11);
            this.pnlEthernet.Name = "pnlEthernet";
            this.pnlEthernet.Size = new System.Drawing.Size(222, 119);
            this.pnlEthernet.TabIndex = 4;
            this.pnlEthernet.Visible = false; 
            // 
            // txtSocketPort
            // 
            this.txtSocketPort.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top));
            this.txtSocketPort.ForeColor = System.Drawing.Color.DodgerBlue;
            this.txtSocketPort.Location = new System.Drawing.Point(23, 85);
            this.txtSocketPort.Name = "txtSocketPort";
            this.txtSocketPort.Size = new System.Drawing.Size(185, 22);
            this.txtSocketPort.TabIndex = 3;
            this.txtSocketPort.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtSocketPort.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtSocketPort_KeyPress);
            // 
            // IPSocket
            // 
            this.IPSocket.AllowInternalTab = false;
            this.IPSocket.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top));
            this.IPSocket.AutoHeight = true;
            this.IPSocket.BackColor = System.Drawing.SystemColors.Window;
            this.IPSocket.BorderStyle = BorderStyle.Fixed3D;
            this.IPSocket.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.IPSocket.Location = new System.Drawing.Point(22, 33);
            this.IPSocket.MinimumSize = new System.Drawing.Size(114, 22);
            this.IPSocket.Name = "IPSocket";
            this.IPSocket.ReadOnly = false;
            this.IPSocket.Size = new System.Drawing.Size(185, 22);
            this.IPSocket.TabIndex = 2;
            this.IPSocket.Text = "...";
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top));
            this.label3.Location = new System.Drawing.Point(22, 63);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(185, 20);
            this.label3.TabIndex = 0;
            this.label3.Text = "Port";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top));
            this.label2.Location = new System.Drawing.Point(19, 10);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(185, 20);
            this.label2.TabIndex = 0;
            this.label2.Text = "IP";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnlSerialPort
            // 
            this.pnlSerialPort.Controls.Add(this.checkAutodetect);
            this.pnlSerialPort.Controls.Add(this.cboSerialPort);
            this.pnlSerialPort.Controls.Add(this.label1);
            this.pnlSerialPort.Location = new System.Drawing.Point(160, 11);
            this.pnlSerialPort.Name = "pnlSerialPort";
            this.pnlSerialPort.Size = new System.Drawing.Size(222, 119);
            this.pnlSerialPort.TabIndex = 4;
            this.pnlSerialPort.Visible = false;
            // 
            // checkAutodetect
            // 
            this.checkAutodetect.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
            this.checkAutodetect.AutoSize = true;
            this.checkAutodetect.BackColor = System.Drawing.Color.Transparent;
            this.checkAutodetect.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkAutodetect.Location = new System.Drawing.Point(19, 64);
            this.checkAutodetect.Margin = new System.Windows.Forms.Padding(4);
            this.checkAutodetect.Name = "checkAutodetect";
            this.checkAutodetect.Size = new System.Drawing.Size(101, 20);
            this.checkAutodetect.TabIndex = 3;
            this.checkAutodetect.Text = "Autodetect";
            this.checkAutodetect.UseVisualStyleBackColor = false;
            // 
            // cboSerialPort
            // 
            this.cboSerialPort.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top));
            this.cboSerialPort.ForeColor = System.Drawing.Color.DodgerBlue;
            this.cboSerialPort.FormattingEnabled = true;
            this.cboSerialPort.Location = new System.Drawing.Point(19, 33);
            this.cboSerialPort.Name = "cboSerialPort";
            this.cboSerialPort.Size = new System.Drawing.Size(185, 24);
            this.cboSerialPort.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top));
            this.label1.Location = new System.Drawing.Point(19, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(185, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "Port";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // rdEthernet
            // 
            this.rdEthernet.AutoSize = true;
            this.rdEthernet.Location = new System.Drawing.Point(8, 44);
            this.rdEthernet.Margin = new System.Windows.Forms.Padding(4);
            this.rdEthernet.Name = "rdEthernet";
            this.rdEthernet.Size = new System.Drawing.Size(83, 20);
            this.rdEthernet.TabIndex = 3;
            this.rdEthernet.TabStop = true;
            this.rdEthernet.Text = "Ethernet";
            this.rdEthernet.UseVisualStyleBackColor = true;
            this.rdEthernet.CheckedChanged += new System.EventHandler(this.rdEthernet_CheckedChanged);
            // 
            // rdSerialPort
            // 
            this.rdSerialPort.AutoSize = true;
            this.rdSerialPort.Location = new System.Drawing.Point(8, 16);
            this.rdSerialPort.Margin = new System.Windows.Forms.Padding(4);
            this.rdSerialPort.Name = "rdSerialPort";
            this.rdSerialPort.Size = new System.Drawing.Size(99, 20);
            this.rdSerialPort.TabIndex = 3;
            this.rdSerialPort.TabStop = true;
            this.rdSerialPort.Text = "Serial Port";
            this.rdSerialPort.UseVisualStyleBackColor = true;
            this.rdSerialPort.CheckedChanged += new System.EventHandler(this.rdEthernet_CheckedChanged);
            // 
            // frmConnectionSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(399, 250);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSave);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.Color.DodgerBlue;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "frmConnectionSettings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Connection Settings";
            this.TopMost = true;
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.pnlEthernet.ResumeLayout(false);
            this.pnlEthernet.PerformLayout();
            this.pnlSerialPort.ResumeLayout(false);
            this.pnlSerialPort.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
   /// <summary>
   /// Carries the dialog's inputs, Drv and Reason, and its outputs, ReConnectionNeeded and Result.
   /// Result starts as Cancel until OnFormClosing overwrites it.
   /// </summary>
   public class frmConnectionSettingsArgs
	{
		public enum E_ConnectionSettingsFormReason
		{
			NormalCall,
			ProblemsDuringConnection
		}

		public IHasConnectionSettings Drv;
		public E_ConnectionSettingsFormReason Reason;
		public bool ReConnectionNeeded;
		public DialogResult Result = DialogResult.Cancel;
	

		public frmConnectionSettingsArgs()
			: base() { }
		public frmConnectionSettingsArgs(IHasConnectionSettings pDrv)
			:this(pDrv, E_ConnectionSettingsFormReason.NormalCall) { }
		/// <summary>
		/// Leaves Drv null, so Drv has to be assigned before the form loads or OnLoad cannot copy
		/// any settings.
		/// </summary>
		public frmConnectionSettingsArgs(E_ConnectionSettingsFormReason pReason)
			: this(null, pReason) { }
		public frmConnectionSettingsArgs(IHasConnectionSettings pDrv, E_ConnectionSettingsFormReason pReason)
		{
			this.Drv = pDrv;
			this.Reason = pReason;
		}
	}
}
