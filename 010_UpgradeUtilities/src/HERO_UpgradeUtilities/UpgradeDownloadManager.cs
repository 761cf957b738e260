using System;
using System.Threading;
using System.Windows.Forms;
using System.Net;
using System.ComponentModel;

namespace HERO_UpgradeUtilities
{
	/// <summary>
	/// Gestore di tutte le fasi di ricerca e installazione di aggiornamenti..
	/// </summary>
	public class UpgradeDownloadManager
	{
		private UpgradeDownloader _Downloader;		
		private UpgradeDownloadManagerSettings	_Settings;

		private Thread					_WaitForScheduledUpdate;
		private Thread					_CheckForUpdate;
		/// <summary>
		/// Starts unsignalled. The IsProcessBusy setter resets and sets it, and OnRequest waits on
		/// it before raising Request while the host is busy.
		/// </summary>
		private AutoResetEvent			_WaitForNotBusy = new AutoResetEvent(false);
		private bool					_IsProcessBusy = false;

		private string _TextTag = "";
		private Thread					_ReminderThread; 
		private frmProgress				_frmProgress;

		private int						_NumericTag = 0;

		/// <summary>
		/// Nuova istanza
		/// </summary>
		/// <param name="pSettings">Parametri di configurazione dei procesasi di download e installazione</param>
		/// <param name="pDownloader">Downloader degli aggiornamenti</param>
		public UpgradeDownloadManager(UpgradeDownloadManagerSettings pSettings, UpgradeDownloader pDownloader):this(pSettings,pDownloader, "",0)
		{
		}
		/// <summary>
		/// Nuova istanza
		/// </summary>
		/// <param name="pSettings">Parametri di configurazione dei procesasi di download e installazione</param>
		/// <param name="pDownloader">Downloader degli aggiornamenti</param>
		/// <param name="pTextTag">Dato aggiuntivo come Text</param>
		public UpgradeDownloadManager(UpgradeDownloadManagerSettings pSettings, UpgradeDownloader pDownloader, string pTextTag) : this(pSettings, pDownloader, pTextTag, 0)
		{
		}

		/// <summary>
		/// Nuova istanza
		/// </summary>
		/// <param name="pSettings">Parametri di configurazione dei procesasi di download e installazione</param>
		/// <param name="pDownloader">Downloader degli aggiornamenti</param>
		/// <param name="pNumericTag">Dato aggiuntivo come Int32</param>
		public UpgradeDownloadManager(UpgradeDownloadManagerSettings pSettings, UpgradeDownloader pDownloader,int pNumericTag):this(pSettings,pDownloader,"",pNumericTag)
		{
		}
		/// <summary>
		/// Nuova istanza
		/// </summary>
		/// <param name="pSettings">Parametri di configurazione dei procesasi di download e installazione</param>
		/// <param name="pTextTag">Dato aggiuntivo come Text</param>
		/// <param name="pNumericTag">Dato aggiuntivo come Int32</param>
		/// <param name="pDownloader">Downloader degli aggiornamenti</param>
		public UpgradeDownloadManager(UpgradeDownloadManagerSettings pSettings, UpgradeDownloader pDownloader, string pTextTag, int pNumericTag)
		{
			try
			{
				_TextTag = pTextTag;
				_NumericTag = pNumericTag;
				_Downloader = pDownloader;
				_Downloader.DownloadFileCompleted += new AsyncCompletedEventHandler(_Downloader_DownloadFileCompleted);
				_Downloader.DownloadProgressChanged += new DownloadProgressChangedEventHandler(_Downloader_DownloadProgressChanged);
				_Downloader.UpdateStatusChanged += new DownloadUpdateStatusChangedEventHandler(_Downloader_UpdateStatusChanged);
				_Downloader.PasswordRequired += new DownloadUpdatePasswordRequiredEventHandler(_Downloader_PasswordRequired);
				_Settings = pSettings;
				
				//Gli aggiornamenti sono già scaricati ma "sospesi da un riavvio"
				//pertanto non serve scaricare subito gli aggiornamenti 
				switch(_Downloader.UpdateStatus)
				{
					case E_DownloadUpdateStatus.UpdateSetupReady:
						ManageDownLoadInstallUpdate(false);
						break;
					default :
						switch(_Settings.CheckForUpdateMode)
						{
							// Nothing runs automatically; the host or the progress form must call
							// CheckForUpdate.
							case E_CheckForUpdateMode.Manual:
								break;
							case E_CheckForUpdateMode.StartUp:
								//lego la procedura di update allo startup del parent
								CheckForUpdate(false);
								break;		
							case E_CheckForUpdateMode.Scheduled :
								//imposto il controllo periodico
								StartWaitForCheckSchedule();
								break;		
						}
						break;
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public bool IsProcessBusy
		{
			get
			{
				return _IsProcessBusy ;
			}
			set
			{
				try
				{
					// Only real transitions touch the event, so setting the same value twice does
					// not signal waiters again.
					if (value != _IsProcessBusy )
					{
						_IsProcessBusy = value;
						if(_IsProcessBusy )
						{
							_WaitForNotBusy.Reset();
						}
						else
						{
							_WaitForNotBusy.Set();
						}

					}
				}
				catch
				{
				}
			}
		}
		public UpgradeDownloader Downloader
		{
			get
			{
				return _Downloader;
			}
			set
			{
				_Downloader = value;
			}
		}
		public UpgradeDownloadManagerSettings Settings
		{
			get
			{
				return _Settings;
			}
			set
			{
				_Settings = value;
			}
		}
	
		/// <summary>
		/// Dato aggiuntivo String
		/// </summary>
		public string TextTag
		{
			get
			{
				return _TextTag;
			}
			set
			{
				_TextTag = value;
			}
		}
		/// <summary>
		/// Dato aggiuntiovo Int32
		/// </summary>
		public int NumericTag
		{
			get
			{
				return _NumericTag;
			}
			set
			{
				_NumericTag = value;
			}
		}

		/// <summary>
		/// Polls once a minute and performs at most one check, on this same thread, then exits.
		/// StartWaitForCheckSchedule must be called again to schedule the next one. The loop also
		/// ends if the mode stops being Scheduled.
		/// </summary>
		private void WaitForScheduledUpdate()
		{
			//Piazza un thread in attesa che arrivi l'orario di controllo dell'aggiornamento..
			try
			{
				bool bolSeguita=true;
				while (bolSeguita)
				{	
					if (_Settings.CheckForUpdateMode == E_CheckForUpdateMode.Scheduled)
					{				
						if(_Settings.IsCheckNeeded())
						{
							CheckForUpdate(true);
							bolSeguita = false;
						}
						else
						{
							// With one-minute polling a due check can start up to 60 s late.
							Thread.Sleep(60000);	//controllo ogni minuto
						}
					}
					else
					{
						bolSeguita=false;
					}
				}
			}
			catch
			{
			}
		}
		
		private void RemindMeLater(UpdateDownloadManagerRequestEventArgs pRequest)
		{
			//Piazza un thread che aspetta un po' di tempo prima di ricontrollare con l'utente
			// la disponibilità dell'aggiornamento
			try
			{
				// Only one reminder is pending at a time. A new reply replaces the previous
				// reminder, except when this runs on the reminder thread itself, which cannot
				// abort itself.
				if ((_ReminderThread != null) && (_ReminderThread.IsAlive) && (_ReminderThread != Thread.CurrentThread))
				{
					_ReminderThread.Abort();
				}
				_ReminderThread = new Thread(new ParameterizedThreadStart(DoRemindMeLater));
				_ReminderThread.Start(pRequest);
			}
			catch
			{
			}
		
		}

		private void DoRemindMeLater(object pRequest)
		{
			try
			{
				// RemindMeLaterTime is in milliseconds; the default 3600000 is one hour. The
				// original request is replayed, so the same kind of question is asked again.
				Thread.Sleep(_Settings.RemindMeLaterTime);
				UpdateDownloadManagerRequestEventArgs args = (UpdateDownloadManagerRequestEventArgs)pRequest;

				//controllo lo stato di download e procedo all'installazione
				ManageDownLoadInstallUpdate(args);
			}
			catch
			{

			}

		}
		
		
		private void RemindMeTomorrow(UpdateDownloadManagerRequestEventArgs pRequest)
		{
			//Piazza un thread che aspetta fino alle 00 di domani per ricontrollare
			try
			{
				if ((_ReminderThread != null) && (_ReminderThread.IsAlive) && (_ReminderThread != Thread.CurrentThread))
				{
					_ReminderThread.Abort();
				}
				_ReminderThread = new Thread(new ParameterizedThreadStart(DoRemindMeTomorrow));
				_ReminderThread.Start(pRequest);
			}
			catch
			{
			}
		
		}
		
		private void DoRemindMeTomorrow(object pRequest)
		{
			try
			{
				// The stamp makes WaitForTomorrow true for today, so the sleep below runs unless
				// midnight passed in between. The stamp is also kept in the settings.
				Settings.WaitForTomorrowLastCheckTime = DateTime.Now;
				// Time left until the next midnight; for example, at 22:30 this is 1:30:00.
				TimeSpan ts = Settings.WaitForTomorrowLastCheckTime.Date.AddDays(1) - DateTime.Now;

				if (Settings.WaitForTomorrow)
				{
					Thread.Sleep(ts);
				}
				UpdateDownloadManagerRequestEventArgs args = (UpdateDownloadManagerRequestEventArgs)pRequest;
				
				//controllo lo stato di download e procedo all'installazione
				ManageDownLoadInstallUpdate(args);
			}
			catch
			{

			}
		}
		
		
		
		private void ManageDownLoadInstallUpdate()
		{
			ManageDownLoadInstallUpdate(null);
		}


		private void DelayedManageDownLoadInstallUpdate()
		{
			//attende un attimo prima di controllare INSTALLAZIONE
			try
			{
				Thread.Sleep(5000);
				ManageDownLoadInstallUpdate(null);
			}
			catch
			{
			}

		}

		
		/// <summary>
		/// False means a new thread waits 5000 ms before acting. True means it acts at once on the
		/// caller's thread.
		/// </summary>
		private void ManageDownLoadInstallUpdate(bool pSameThread)
		{
			try
			{
				if (pSameThread)
				{
					ManageDownLoadInstallUpdate(null);
				}
				else
				{
					Thread t = new Thread(new ThreadStart(DelayedManageDownLoadInstallUpdate));
					t.Start();
				}
				
			}
			catch
			{

			}
		}

		private void ManageDownLoadInstallUpdate(UpdateDownloadManagerRequestEventArgs pRequest)
		{
			ManageDownLoadInstallUpdate(pRequest, false);
		}

		/// <summary>
		/// Outcomes depend on the downloader status, DownloadingUpdateMode and the request being
		/// replayed. A null request is a fresh entry. A replayed request proceeds only if its type
		/// matches the current phase, so a download reminder does nothing once the setup is ready.
		/// </summary>
		private void ManageDownLoadInstallUpdate(UpdateDownloadManagerRequestEventArgs pRequest, bool pForceOperation)
		{
			try
			{
				switch (_Downloader.UpdateStatus)
				{
						
					case E_DownloadUpdateStatus.Unknown:
					case E_DownloadUpdateStatus.GettingInfo:
					case E_DownloadUpdateStatus.InfoFileReady:
					case E_DownloadUpdateStatus.UpdateAvailable:
					case E_DownloadUpdateStatus.DownloadingUpdateFile:
					case E_DownloadUpdateStatus.DownloadUpdateFileComplete:
					case E_DownloadUpdateStatus.UnzippingUpdateFile:
					case E_DownloadUpdateStatus.InstallingUpdate:
					case E_DownloadUpdateStatus.UpToDate:
					case E_DownloadUpdateStatus.ProcessClosingRequired:
						if (pForceOperation)
						{
							//operazione forzata, la eseguo e basta...
							StartDownloadUpdate();
						}
						else if (((pRequest==null) || (pRequest.RequestType == E_UpdateDownloadManagerRequest.DownloadUpdateRequest)))
						{
							switch (_Settings.DownloadingUpdateMode)
							{
								case E_DownloadingUpdateMode.AskBeforeDownload:
									// A fresh args object is used, so a reply from an earlier
									// prompt is never reused.
									pRequest = new UpdateDownloadManagerRequestEventArgs();
									// When up to date, no event is raised, Reply stays Undo, and
									// the status is reset to Unknown below.
									if (_Downloader.UpdateStatus != E_DownloadUpdateStatus.UpToDate)
									{
										pRequest.RequestType = E_UpdateDownloadManagerRequest.DownloadUpdateRequest;
										OnRequest(pRequest);
									}
									switch (pRequest.Reply)
									{
										case E_UpdateRequestReply.Undo:
											// Declining resets the status to Unknown; the update
											// is offered again only after a new check.
											_Downloader.UpdateStatus =  E_DownloadUpdateStatus.Unknown;
											break;
										case E_UpdateRequestReply.Ok:
											StartDownloadUpdate();
											break;
										case E_UpdateRequestReply.RemindMeLater:
											RemindMeLater(pRequest);
											break;
										case E_UpdateRequestReply.RemindMeTomorrow:
											RemindMeTomorrow(pRequest);
											break;
									}
									break;
								case E_DownloadingUpdateMode.AskBeforeInstall:
								// In AskBeforeInstall the download starts without asking; the user
								// is asked only once the setup is ready. StartDownloadUpdate acts
								// only when the status is UpdateAvailable.
								case E_DownloadingUpdateMode.Automatic:
									StartDownloadUpdate();
									break;
							}

						}
						break;
					// Also reached from the status-changed handler when the downloader reports the
					// setup ready.
					case E_DownloadUpdateStatus.UpdateSetupReady:
						switch (_Settings.DownloadingUpdateMode)
						{
							case E_DownloadingUpdateMode.AskBeforeDownload:
							case E_DownloadingUpdateMode.AskBeforeInstall:
								if (pForceOperation)
								{
									//operazione forzata, la eseguo e basta...
									InstallUpdate();
								}
								else if ((pRequest==null) || (pRequest.RequestType == E_UpdateDownloadManagerRequest.InstallUpdateRequest))
								{
									pRequest = new UpdateDownloadManagerRequestEventArgs();
									pRequest.RequestType = E_UpdateDownloadManagerRequest.InstallUpdateRequest;
									OnRequest(pRequest);
									switch (pRequest.Reply)
									{
										case E_UpdateRequestReply.Undo:
											_Downloader.UpdateStatus =  E_DownloadUpdateStatus.Unknown;
											break;
										case E_UpdateRequestReply.Ok:
											InstallUpdate();
											break;
										case E_UpdateRequestReply.RemindMeLater:
											RemindMeLater(pRequest);
											break;
										case E_UpdateRequestReply.RemindMeTomorrow:
											RemindMeTomorrow(pRequest);
											break;
									}

								}
								break;
							case E_DownloadingUpdateMode.Automatic:
								InstallUpdate();
								break;
						}
						break;
				}
			}
			catch {}
			return;
		}

		/// <summary>
		/// Aborts all pendant threads
		/// </summary>
		public void Abort()
		{
			// The IsAlive checks skip threads that were never started or have already finished.
			// The downloader is aborted last.
			try
			{
				if (_WaitForScheduledUpdate != null)
				{
					if (_WaitForScheduledUpdate.IsAlive)
					{
						_WaitForScheduledUpdate.Abort();
					}
				}
				if (_CheckForUpdate != null)
				{
					if (_CheckForUpdate.IsAlive)
					{
						_CheckForUpdate.Abort();
					}
				}
				if (_ReminderThread != null)
				{
					if (_ReminderThread.IsAlive)
					{
						_ReminderThread.Interrupt();
						_ReminderThread.Abort();
					}
				}
				_Downloader.Abort();
			}
			catch{}

		}
		/// <summary>
		/// Start a procedere to check for updates, downloads and installs them
		/// </summary>
		public void CheckForUpdate()
		{
			// LastCheck is updated only when the info file is downloaded and CheckInfoFile returns
			// true; otherwise it stays unchanged.
			try
			{
				//carico la configurazione da web
				if (_Downloader.DownloadInfoFile())
				{
					//Controllo se sono disponibili aggiornamenti
					if (_Downloader.CheckInfoFile())
					{
						//aggiorno la data dell'ultimo controllo
						_Settings.LastCheck = System.DateTime.Now;
						//e procedo con il download/installazione
						ManageDownLoadInstallUpdate();
					}				
				}
			}
			catch {}
			
		}

		/// <summary>
		/// Start download procedure of last available update
		/// </summary>
		public bool StartDownloadUpdate()
		{
			bool blnRet = false;
			try
			{
				// Returns false without doing anything unless an update is available.
				if (_Downloader.UpdateStatus == E_DownloadUpdateStatus.UpdateAvailable) 
				{
					blnRet =_Downloader.StartDownloadUpdate();
				}
			}
			catch
			{
				blnRet = false;
			}
			return blnRet;
		}

		/// <summary>
		/// Starts the update installation
		/// </summary>
		/// <returns>True if operation was sucessfull, false otherwise</returns>
		public bool InstallUpdate()
		{
			bool blnRet = false;
			try
			{
				if (_Downloader.UpdateStatus == E_DownloadUpdateStatus.UpdateSetupReady) 
				{
					// LastUpdate is stamped before the launch, so it is set even when
					// ExecuteUpgrade returns false.
					this._Settings.LastUpdate = DateTime.Now;
					blnRet = _Downloader.ExecuteUpgrade(this._Settings.UpdateCommandLine, this._Settings.SenderCommandLine, _Settings.CloseProcessWhenUpdate, _Settings.StartUpdateWaitingTime, _Settings.WaitingProcessCloseTimeOut);
				}
			}
			catch
			{
				blnRet = false;
			}
			return blnRet;
		}

		/// <summary>
		/// Check for updates
		/// </summary>
		/// <param name="pSameThread">Force processing on the same thread, otherwhise it will run in a new one.</param>
		public void CheckForUpdate(bool pSameThread)
		{
			try
			{
				//piazzo in un thread a parte
				//per gestire correttamente l'eventuale chiamata a richieste
				if (pSameThread)
				{
					CheckForUpdate();
				}
				else
				{
					// Only one background check runs at a time; a call made while one is alive is
					// dropped without notice.
					bool blnProceed = false;
					if (_CheckForUpdate==null)
					{
						blnProceed = true;
					}
					else
					{
						blnProceed = !_CheckForUpdate.IsAlive;
					}
					if (blnProceed)
					{
						_CheckForUpdate = new Thread(new ThreadStart(CheckForUpdate));
						_CheckForUpdate.Start();
					}
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}
		
		/// <summary>
		/// Start the schedule check process
		/// </summary>
		public void StartWaitForCheckSchedule()
		{
			try
			{
				// Does nothing unless the mode is Scheduled, and keeps at most one waiting thread
				// alive.
				if (_Settings.CheckForUpdateMode == E_CheckForUpdateMode.Scheduled)
				{				
					bool blnProceed = false;
					if (_WaitForScheduledUpdate==null)
					{
						blnProceed = true;
					}
					else
					{
						blnProceed = !_WaitForScheduledUpdate.IsAlive;
					}
					if (blnProceed)
					{
						_WaitForScheduledUpdate = new Thread(new ThreadStart(WaitForScheduledUpdate));
						_WaitForScheduledUpdate.Start();
					}
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}

		}


		/// <summary>
		/// Shows the progress form
		/// </summary>
		public void ShowProgressForm()
		{
			try
			{
				if(_frmProgress!=null)
				{
					// If the existing form cannot be reached, the exception leads to a new form
					// being created in its place.
					try
					{
						switch(_frmProgress.WindowState)
						{
							case FormWindowState.Minimized:
								_frmProgress.WindowState = FormWindowState.Normal;
								break;
							case FormWindowState.Normal:
								break;
							case FormWindowState.Maximized:
								break;
						}
						
						_frmProgress.Focus();
					}
					catch
					{
						//visualizzazione progress
						_frmProgress = new frmProgress(this);
						_frmProgress.FormClosed +=new FormClosedEventHandler(_frmProgress_FormClosed);
						_frmProgress.Show();
					}
				}
				else
				{
					//visualizzazione progress
					_frmProgress = new frmProgress(this);
					_frmProgress.FormClosed +=new FormClosedEventHandler(_frmProgress_FormClosed);
					_frmProgress.Show();
				}
			}
			catch
			{
			}
		}
		/// <summary>
		/// Shows the user/password form
		/// </summary>
		public void ShowUserPasswordForm(DownloadUpdatePasswordRequiredEventArgs pArgs)
		{
			try
			{
				StaticShowUserPasswordForm(pArgs, _Downloader.SectionName);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Modal. frmPassword leaves pArgs.Cancel true unless the entered password matches.
		/// </summary>
		public static void StaticShowUserPasswordForm(DownloadUpdatePasswordRequiredEventArgs pArgs, string pInfo)
		{
			try
			{
				frmPassword f = new frmPassword(pArgs, pInfo);
				f.ShowDialog();
				f.Dispose();
				f = null;
			}
			catch
			{
			}
		}

		private void _frmProgress_FormClosed(object sender, FormClosedEventArgs e)
		{
			try
			{
				// Clearing the reference makes OnRequest fall back to the public Request event.
				_frmProgress.FormClosed -=new FormClosedEventHandler(_frmProgress_FormClosed);
				_frmProgress.Dispose();
				_frmProgress = null;
			}
			catch
			{
			}
		}

		private void _Downloader_UpdateStatusChanged(object sender, DownloadUpdateStatusChangedEventArgs e)
		{
			try
			{
				// Listeners are notified before the install handling, so they see UpdateSetupReady
				// before any install prompt. The handling runs on the thread that raised the
				// change.
				OnUpdateStatusChanged(e);
				switch(_Downloader.UpdateStatus)
				{
					case E_DownloadUpdateStatus.UpdateSetupReady:
						ManageDownLoadInstallUpdate();
						break;
					case E_DownloadUpdateStatus.Unknown:
						break;
					case E_DownloadUpdateStatus.GettingInfo:
						break;
					case E_DownloadUpdateStatus.InfoFileReady:
						break;
					case E_DownloadUpdateStatus.UpdateAvailable :
						break;
					case E_DownloadUpdateStatus.DownloadingUpdateFile:
						break;
					case E_DownloadUpdateStatus.DownloadUpdateFileComplete:
						break;
					case E_DownloadUpdateStatus.UnzippingUpdateFile:
						break;
					case E_DownloadUpdateStatus.InstallingUpdate:
						break;
					case E_DownloadUpdateStatus.UpToDate:
						break;
					case E_DownloadUpdateStatus.ProcessClosingRequired:
						break;
				}
			}
			catch
			{
			}
		}

		private void _Downloader_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
		{
		}

		private void _Downloader_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
		{
		}

		private void _Downloader_PasswordRequired(object sender, DownloadUpdatePasswordRequiredEventArgs e)
		{
			try
			{
				ShowUserPasswordForm(e);
			}
			catch
			{
				// If the password form cannot be shown, the request is cancelled.
				e.Cancel = true;
			}
		}



		/// <summary>
		/// Delegate to manage request's replies, like...
		/// </summary>
		public event UpdateDownloadManagerRequestEventHandler	Request;
		internal event UpdateDownloadManagerRequestEventHandler	InternalRequest;
		/// <summary>
		/// Manages UpdateDownloadManagerRequest events
		/// </summary>
		protected void OnRequest(UpdateDownloadManagerRequestEventArgs e)
		{
			bool blnAlreadyProcessed = false;
			// While the progress form is open and subscribed, it answers the request and the
			// public Request event is not raised.
			if ((InternalRequest != null) && (_frmProgress != null))
			{
				InternalRequest(this, e);
				blnAlreadyProcessed = true;

			}
			if ((!blnAlreadyProcessed) && (Request!=null))
			{
				// While the host is busy, the calling thread blocks until IsProcessBusy becomes
				// false, with no timeout.
				if (_IsProcessBusy)
				{
					//aspetto che il processo non sia più occupato
					_WaitForNotBusy.WaitOne();
				}

				Request(this, e);
			}
		}

		/// <summary>
		/// Manages DownloadUpdateStatusChanged events by resending the corresponding vent to the user
		/// </summary>
		public event DownloadUpdateStatusChangedEventHandler	UpdateStatusChanged;
		protected void OnUpdateStatusChanged(DownloadUpdateStatusChangedEventArgs e)
		{
			if(UpdateStatusChanged!=null)
			{
				UpdateStatusChanged(this,e);
			}
		}

	}
}
