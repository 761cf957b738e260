/*
 * Dialog that drives an UpgradeDownloadManager. The constructor subscribes to the status,
 * internal-request and download-progress events and shows the current status; on first show the
 * form starts a check if nothing is pending, and its buttons forward to the manager's check,
 * download, install and abort. Handlers hand work to the UI thread with BeginInvoke, or with
 * Invoke where a reply must be ready before returning. FormClosed removes the handlers, so the
 * manager no longer calls into a closed form.
 */
using System;
using System.Drawing;
using System.Net;
using System.Windows.Forms;

namespace HERO_UpgradeUtilities
{
	/// <summary>
	/// Finestra di avanzamento del gestore aggiornamenti: avvia il controllo, mostra stato e download,
	/// permette download, installazione e annullamento, e risponde alle richieste del gestore.
	/// </summary>
	public class frmProgress : Form
	{
		private UpgradeDownloadManager _Manager;
		private Label lblStatus;
		private ProgressBar pbDownload;
		private TextBox txtInformation;
		private Button btnCheck;
		private Button btnDownload;
		private Button btnInstall;
		private Button btnAbort;

		public frmProgress(UpgradeDownloadManager pManager)
		{
			InitializeComponent();
			_Manager = pManager;
			_Manager.UpdateStatusChanged += new DownloadUpdateStatusChangedEventHandler(Manager_UpdateStatusChanged);
			_Manager.InternalRequest += new UpdateDownloadManagerRequestEventHandler(Manager_InternalRequest);
			_Manager.Downloader.DownloadProgressChanged += new DownloadProgressChangedEventHandler(Downloader_DownloadProgressChanged);
			// Shows the current state at once, before any status event arrives.
			ShowStatus(_Manager.Downloader.UpdateStatus);
		}

		private void ShowStatus(E_DownloadUpdateStatus pStatus)
		{
			lblStatus.Text = pStatus.ToString() + ((_Manager.Downloader.UpdateFileVersion != null) ? " " + _Manager.Downloader.UpdateFileVersion.ToString() : "");
			txtInformation.Text = _Manager.Downloader.GetUpdateInformationString();
			// Download is enabled only when an update is available, Install only when the setup is
			// ready, and Check is disabled while downloading; Abort is always enabled.
			btnDownload.Enabled = (pStatus == E_DownloadUpdateStatus.UpdateAvailable);
			btnInstall.Enabled = (pStatus == E_DownloadUpdateStatus.UpdateSetupReady);
			btnCheck.Enabled = (pStatus != E_DownloadUpdateStatus.DownloadingUpdateFile);
		}

		private void frmProgress_Shown(object sender, EventArgs e)
		{
			//nessun aggiornamento in sospeso: controllo subito
			if (_Manager.Downloader.UpdateStatus == E_DownloadUpdateStatus.Unknown || _Manager.Downloader.UpdateStatus == E_DownloadUpdateStatus.UpToDate)
			{
				_Manager.CheckForUpdate(false);
			}
		}

		private void frmProgress_FormClosed(object sender, FormClosedEventArgs e)
		{
			// A new delegate still removes the handler, because delegate equality compares target
			// and method.
			_Manager.UpdateStatusChanged -= new DownloadUpdateStatusChangedEventHandler(Manager_UpdateStatusChanged);
			_Manager.InternalRequest -= new UpdateDownloadManagerRequestEventHandler(Manager_InternalRequest);
			_Manager.Downloader.DownloadProgressChanged -= new DownloadProgressChangedEventHandler(Downloader_DownloadProgressChanged);
		}

		private void Manager_UpdateStatusChanged(object sender, DownloadUpdateStatusChangedEventArgs e)
		{
			try
			{
				// Does not wait for the UI to update; if BeginInvoke throws, for example when the
				// window handle does not exist, the status update is dropped.
				BeginInvoke(new Action<E_DownloadUpdateStatus>(ShowStatus), e.CurrentStatus);
			}
			catch { }
		}

		private void Downloader_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
		{
			try
			{
				// Clamped to 0..100, because ProgressBar.Value throws outside its Minimum..Maximum
				// (0..100 by default).
				BeginInvoke(new MethodInvoker(delegate { pbDownload.Value = Math.Max(0, Math.Min(100, e.ProgressPercentage)); }));
			}
			catch { }
		}

		private void Manager_InternalRequest(object sender, UpdateDownloadManagerRequestEventArgs e)
		{
			try
			{
				// Any request type other than InstallUpdateRequest is asked as a download
				// question.
				string question = (e.RequestType == E_UpdateDownloadManagerRequest.InstallUpdateRequest) ? "Install the update now?" : "Download the update now?";
				MethodInvoker ask = delegate
				{
					// No maps to Undo, the same value as the default reply.
					e.Reply = (MessageBox.Show(this, question, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) ? E_UpdateRequestReply.Ok : E_UpdateRequestReply.Undo;
				};
				// Invoke blocks the calling thread until the user answers, so e.Reply is set
				// before the manager reads it.
				if (InvokeRequired) { Invoke(ask); } else { ask(); }
			}
			catch
			{
				// On any failure the reply is forced to Undo, that is, no.
				e.Reply = E_UpdateRequestReply.Undo;
			}
		}

		private void btnCheck_Click(object sender, EventArgs e)
		{
			_Manager.CheckForUpdate(false);
		}

		private void btnDownload_Click(object sender, EventArgs e)
		{
			_Manager.StartDownloadUpdate();
		}

		private void btnInstall_Click(object sender, EventArgs e)
		{
			_Manager.InstallUpdate();
		}

		private void btnAbort_Click(object sender, EventArgs e)
		{
			_Manager.Abort();
		}

		private void InitializeComponent()
		{
			this.lblStatus = new Label();
			this.pbDownload = new ProgressBar();
			this.txtInformation = new TextBox();
			this.btnCheck = new Button();
			this.btnDownload = new Button();
			this.btnInstall = new Button();
			this.btnAbort = new Button();
			this.SuspendLayout();
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Location = new Point(12, 12);
			this.lblStatus.Size = new Size(400, 20);
			this.pbDownload.Location = new Point(12, 36);
			this.pbDownload.Size = new Size(400, 20);
			this.txtInformation.Location = new Point(12, 62);
			this.txtInformation.Size = new Size(400, 100);
			this.txtInformation.Multiline = true;
			this.txtInformation.ReadOnly = true;
			this.txtInformation.ScrollBars = ScrollBars.Vertical;
			this.btnCheck.Text = "Check";
			this.btnCheck.Location = new Point(12, 170);
			this.btnCheck.Click += new EventHandler(btnCheck_Click);
			this.btnDownload.Text = "Download";
			this.btnDownload.Location = new Point(112, 170);
			this.btnDownload.Click += new EventHandler(btnDownload_Click);
			this.btnInstall.Text = "Install";
			this.btnInstall.Location = new Point(212, 170);
			this.btnInstall.Click += new EventHandler(btnInstall_Click);
			this.btnAbort.Text = "Abort";
			this.btnAbort.Location = new Point(312, 170);
			this.btnAbort.Click += new EventHandler(btnAbort_Click);
			this.ClientSize = new Size(424, 204);
			this.Controls.AddRange(new Control[] { this.lblStatus, this.pbDownload, this.txtInformation, this.btnCheck, this.btnDownload, this.btnInstall, this.btnAbort });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Update";
			this.Shown += new EventHandler(frmProgress_Shown);
			this.FormClosed += new FormClosedEventHandler(frmProgress_FormClosed);
			this.ResumeLayout(false);
		}
	}
}
