/*
 * Password dialog that writes its verdict into the event args it receives: Cancel starts true, and
 * only OK with an exactly matching password clears it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace HERO_UpgradeUtilities
{
	/// <summary>
	/// Richiesta della password dell'aggiornamento: args.Cancel = true se la password è errata o se l'utente annulla.
	/// </summary>
	public class frmPassword : Form
	{
		private DownloadUpdatePasswordRequiredEventArgs _Args;
		private Label lblInfo;
		private TextBox txtPassword;
		private Button btnOk;
		private Button btnCancel;

		public frmPassword(DownloadUpdatePasswordRequiredEventArgs pArgs, string pInfo)
		{
			InitializeComponent();
			_Args = pArgs;
			// Set before showing, so closing by any path other than a correct OK counts as a
			// refusal.
			_Args.Cancel = true;
			lblInfo.Text = "Password for the update " + pInfo + ":";
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			// Ordinal comparison, so case and culture both matter.
			_Args.Cancel = !txtPassword.Text.Equals(_Args.CheckPassword, StringComparison.Ordinal);
			Close();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void InitializeComponent()
		{
			this.lblInfo = new Label();
			this.txtPassword = new TextBox();
			this.btnOk = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			this.lblInfo.Location = new Point(12, 12);
			this.lblInfo.Size = new Size(300, 20);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.Location = new Point(12, 36);
			this.txtPassword.Size = new Size(300, 20);
			this.txtPassword.PasswordChar = '*';
			this.btnOk.Name = "btnOk";
			this.btnOk.Text = "OK";
			this.btnOk.Location = new Point(156, 66);
			this.btnOk.Click += new EventHandler(btnOk_Click);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Location = new Point(237, 66);
			this.btnCancel.Click += new EventHandler(btnCancel_Click);
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(324, 100);
			this.Controls.AddRange(new Control[] { this.lblInfo, this.txtPassword, this.btnOk, this.btnCancel });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Update password";
			this.ResumeLayout(false);
		}
	}
}
