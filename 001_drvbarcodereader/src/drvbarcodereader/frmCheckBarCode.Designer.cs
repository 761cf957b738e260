namespace AlbeVel
{
    partial class frmCheckBarCode
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.lblDescription = new System.Windows.Forms.Label();
            this.lblExpectedCaption = new System.Windows.Forms.Label();
            this.lblExpected = new System.Windows.Forms.Label();
            this.lblManual = new System.Windows.Forms.Label();
            this.txtManual = new System.Windows.Forms.TextBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnOverride = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblDescription
            // 
            this.lblDescription.Location = new System.Drawing.Point(12, 12);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(376, 40);
            this.lblDescription.TabIndex = 0;
            // 
            // lblExpectedCaption
            // 
            this.lblExpectedCaption.Location = new System.Drawing.Point(12, 60);
            this.lblExpectedCaption.Name = "lblExpectedCaption";
            this.lblExpectedCaption.Size = new System.Drawing.Size(120, 20);
            this.lblExpectedCaption.TabIndex = 1;
            this.lblExpectedCaption.Text = "Expected bar-code:";
            // 
            // lblExpected
            // 
            this.lblExpected.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 12F, System.Drawing.FontStyle.Bold);
            this.lblExpected.Location = new System.Drawing.Point(138, 58);
            this.lblExpected.Name = "lblExpected";
            this.lblExpected.Size = new System.Drawing.Size(250, 24);
            this.lblExpected.TabIndex = 2;
            // 
            // lblManual
            // 
            this.lblManual.Location = new System.Drawing.Point(12, 98);
            this.lblManual.Name = "lblManual";
            this.lblManual.Size = new System.Drawing.Size(120, 20);
            this.lblManual.TabIndex = 3;
            this.lblManual.Text = "Scan or type it:";
            // 
            // txtManual
            // 
            this.txtManual.Location = new System.Drawing.Point(138, 95);
            this.txtManual.Name = "txtManual";
            this.txtManual.Size = new System.Drawing.Size(250, 20);
            this.txtManual.TabIndex = 4;
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(138, 135);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(80, 28);
            this.btnOk.TabIndex = 5;
            this.btnOk.Text = "OK";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnOverride
            // 
            this.btnOverride.Location = new System.Drawing.Point(223, 135);
            this.btnOverride.Name = "btnOverride";
            this.btnOverride.Size = new System.Drawing.Size(80, 28);
            this.btnOverride.TabIndex = 6;
            this.btnOverride.Text = "Override";
            this.btnOverride.Click += new System.EventHandler(this.btnOverride_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(308, 135);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 28);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // frmCheckBarCode
            // 
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(400, 176);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.lblExpectedCaption);
            this.Controls.Add(this.lblExpected);
            this.Controls.Add(this.lblManual);
            this.Controls.Add(this.txtManual);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnOverride);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmCheckBarCode";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Check bar-code";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmCheckBarCode_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.Label lblExpectedCaption;
        private System.Windows.Forms.Label lblExpected;
        private System.Windows.Forms.Label lblManual;
        private System.Windows.Forms.TextBox txtManual;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnOverride;
        private System.Windows.Forms.Button btnCancel;
    }
}
