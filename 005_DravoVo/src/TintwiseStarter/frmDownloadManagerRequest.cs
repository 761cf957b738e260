/*
 * Shows a topmost prompt asking whether to download an update, with the request text and the
 * downloader's update details. Each button writes its reply into the passed args' EventArgs and
 * closes the form, and the caller reads that reply afterwards. Closing with a No reply asks for
 * confirmation first.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using SelbeBex;
using HERO_UpgradeUtilities;
using SelbeBex.BaseClasses;

namespace DravoVo
{
    public class frmDownloadManagerRequest : BaseFormGradient
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnCancel;
        private ImageList il32;
        private Button btnYes;
        private Button btnRemindLater;
        private Button btnRemindTomorrow;
        private Label lblRequest;
        private TextBox txtUpdateInformation;

        /// <summary>
        /// Holds the request text, the sender whose downloader supplies the details, and the
        /// EventArgs that receives the reply.
        /// </summary>
        private frmDownloadManagerRequestArgs _Args;

        public frmDownloadManagerRequest(frmDownloadManagerRequestArgs pArgs)
        {
            // Must run first so that lblRequest and txtUpdateInformation exist before their text
            // is set.
            InitializeComponent();
            lblRequest.Text = pArgs.RequestString;
            _Args = pArgs;

            // If the update details can't be read, the text box stays empty and the form still
            // opens.
            try
            {
                txtUpdateInformation.Text = pArgs.Sender.Downloader.GetUpdateInformationString();
            }
            catch { }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                // Setting No here triggers the confirmation in FormClosing when Close runs.
                _Args.EventArgs.Reply = E_UpdateRequestReply.No;
                Close();
            }
            catch (Exception Ex)
            {
                Utilities.ShowErrorMessage(Ex);
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            try
            {
                // Yes is recorded before Close, so FormClosing lets the form close without asking.
                _Args.EventArgs.Reply = E_UpdateRequestReply.Yes;
                Close();
            }
            catch (Exception Ex)
            {
                Utilities.ShowErrorMessage(Ex);
            }
        }

        private void btnRemindLater_Click(object sender, EventArgs e)
        {
            try
            {
                _Args.EventArgs.Reply = E_UpdateRequestReply.RemindLater;
                Close();
            }
            catch (Exception Ex)
            {
                Utilities.ShowErrorMessage(Ex);
            }
        }

        private void btnRemindTomorrow_Click(object sender, EventArgs e)
        {
            try
            {
                _Args.EventArgs.Reply = E_UpdateRequestReply.RemindTomorrow;
                Close();
            }
            catch (Exception Ex)
            {
                Utilities.ShowErrorMessage(Ex);
            }
        }

        private void frmDownloadManagerRequest_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Only a No reply asks for confirmation. Answering No sets e.Cancel and keeps the
                // form open with the reply still No, so a later button press overwrites it.
                if (_Args.EventArgs.Reply == E_UpdateRequestReply.No)
                {
                    e.Cancel = (MessageBox.Show(Program._Translater.GetString("Are you sure to cancel this update") + "?", Program._Translater.GetString("Confirm"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No);
                }
            }
            catch (Exception Ex)
            {
                Utilities.ShowErrorMessage(Ex);
            }
        }

        private void frmDownloadManagerRequest_Activated(object sender, EventArgs e)
        {
            try
            {
                // Switching TopMost off and on again pushes the window back above other topmost
                // windows each time it is activated.
                TopMost = false;
                TopMost = true;
            }
            catch { }
        }

        private void frmDownloadManagerRequest_Load(object sender, EventArgs e)
        {
            try
            {
                // Translates the captions once on load; Activate then raises Activated, which
                // reasserts TopMost.
                Program._Translater.TranslateForm(this);
                Activate();
            }
            catch { }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmDownloadManagerRequest));
            this.btnCancel = new System.Windows.Forms.Button();
            this.il32 = new System.Windows.Forms.ImageList(this.components);
            this.btnRemindLater = new System.Windows.Forms.Button();
            this.btnRemindTomorrow = new System.Windows.Forms.Button();
            this.btnYes = new System.Windows.Forms.Button();
            this.lblRequest = new System.Windows.Forms.Label();
            this.txtUpdateInformation = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.ForeColor = System.Drawing.Color.DarkOrange;
            this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnCancel.ImageIndex = 0;
            this.btnCancel.ImageList = this.il32;
            this.btnCancel.Location = new System.Drawing.Point(518, 217);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(164, 71);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // il32
            // 
            this.il32.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("il32.ImageStream")));
            this.il32.TransparentColor = System.Drawing.Color.Transparent;
            this.il32.Images.SetKeyName(0, "undo.ico");
            this.il32.Images.SetKeyName(1, "ok.ico");
            this.il32.Images.SetKeyName(2, "skip_forward.ico");
            this.il32.Images.SetKeyName(3, "pause.ico");
            // 
            // btnRemindLater
            // 
            this.btnRemindLater.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnRemindLater.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnRemindLater.ForeColor = System.Drawing.Color.DarkOrange;
            this.btnRemindLater.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnRemindLater.ImageIndex = 3;
            this.btnRemindLater.ImageList = this.il32;
            this.btnRemindLater.Location = new System.Drawing.Point(178, 217);
            this.btnRemindLater.Name = "btnRemindLater";
            this.btnRemindLater.Size = new System.Drawing.Size(164, 71);
            this.btnRemindLater.TabIndex = 7;
            this.btnRemindLater.Text = "Remind me later";
            this.btnRemindLater.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnRemindLater.UseVisualStyleBackColor = true;
            this.btnRemindLater.Click += new System.EventHandler(this.btnRemindLater_Click);
            // 
            // btnRemindTomorrow
            // 
            this.btnRemindTomorrow.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnRemindTomorrow.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnRemindTomorrow.ForeColor = System.Drawing.Color.DarkOrange;
            this.btnRemindTomorrow.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnRemindTomorrow.ImageIndex = 2;
            this.btnRemindTomorrow.ImageList = this.il32;
            this.btnRemindTomorrow.Location = new System.Drawing.Point(348, 217);
            this.btnRemindTomorrow.Name = "btnRemindTomorrow";
            this.btnRemindTomorrow.Size = new System.Drawing.Size(164, 71);
            this.btnRemindTomorrow.TabIndex = 7;
            this.btnRemindTomorrow.Text = "Remind me tomorrow";
            this.btnRemindTomorrow.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnRemindTomorrow.UseVisualStyleBackColor = true;
            this.btnRemindTomorrow.Click += new System.EventHandler(this.btnRemindTomorrow_Click);
            // 
            // btnYes
            // 
            this.btnYes.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnYes.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnYes.ForeColor = System.Drawing.Color.DarkOrange;
            this.btnYes.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnYes.ImageIndex = 1;
            this.btnYes.ImageList = this.il32;
            this.btnYes.Location = new System.Drawing.Point(8, 217);
            this.btnYes.Name = "btnYes";
            this.btnYes.Size = new System.Drawing.Size(164, 71);
            this.btnYes.TabIndex = 7;
            this.btnYes.Text = "Yes";
            this.btnYes.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnYes.UseVisualStyleBackColor = true;
            this.btnYes.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // lblRequest
            // 
            this.lblRequest.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblRequest.BackColor = System.Drawing.Color.Transparent;
            this.lblRequest.Location = new System.Drawing.Point(8, 11);
            this.lblRequest.Name = "lblRequest";
            this.lblRequest.Size = new System.Drawing.Size(668, 65);
            this.lblRequest.TabIndex = 8;
            this.lblRequest.Text = "-----request-----";
            this.lblRequest.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txtUpdateInformation
            // 
            this.txtUpdateInformation.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtUpdateInformation.BackColor = System.Drawing.Color.WhiteSmoke;
            this.txtUpdateInformation.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtUpdateInformation.ForeColor = System.Drawing.Color.DodgerBlue;
            this.txtUpdateInformation.Location = new System.Drawing.Point(8, 79);
            this.txtUpdateInformation.Multiline = true;
            this.txtUpdateInformation.Name = "txtUpdateInformation";
            this.txtUpdateInformation.ReadOnly = true;
            this.txtUpdateInformation.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtUpdateInformation.Size = new System.Drawing.Size(671, 132);
            this.txtUpdateInformation.TabIndex = 9;
            // 
            // frmDownloadManagerRequest
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(693, 290);
            this.Controls.Add(this.txtUpdateInformation);
            this.Controls.Add(this.lblRequest);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnRemindTomorrow);
            this.Controls.Add(this.btnYes);
            this.Controls.Add(this.btnRemindLater);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.Color.DodgerBlue;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "frmDownloadManagerRequest";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Update request";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.frmDownloadManagerRequest_Load);
            this.Activated += new System.EventHandler(this.frmDownloadManagerRequest_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmDownloadManagerRequest_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
