using System;
using System.Xml.Serialization;

namespace HERO_UpgradeUtilities
{
	/// <summary>
	/// Parametri di configurazione dei processi di controllo, download e installazione degli aggiornamenti
	/// (salvati in XML con le impostazioni del programma).
	/// </summary>
	[Serializable]
	public class UpgradeDownloadManagerSettings
	{
		private E_CheckForUpdateMode		_CheckForUpdateMode = E_CheckForUpdateMode.Manual;
		private E_DownloadingUpdateMode		_DownloadingUpdateMode = E_DownloadingUpdateMode.AskBeforeDownload;
		/// <summary>
		/// Used by IsCheckNeeded in Scheduled mode.
		/// </summary>
		private int							_CheckIntervalHours = 24;
		/// <summary>
		/// In milliseconds: 3600000 is one hour.
		/// </summary>
		private int							_RemindMeLaterTime = 3600000;
		private DateTime					_WaitForTomorrowLastCheckTime = DateTime.MinValue;
		/// <summary>
		/// MinValue means never checked, so the first IsCheckNeeded call returns true.
		/// </summary>
		private DateTime					_LastCheck = DateTime.MinValue;
		private DateTime					_LastUpdate = DateTime.MinValue;
		private string						_UpdateCommandLine = "";
		private string						_SenderCommandLine = "";
		private bool						_CloseProcessWhenUpdate = true;
		private int							_StartUpdateWaitingTime = 1000;
		private int							_WaitingProcessCloseTimeOut = 5000;

		public UpgradeDownloadManagerSettings()
		{
		}

		public E_CheckForUpdateMode CheckForUpdateMode { get { return _CheckForUpdateMode; } set { _CheckForUpdateMode = value; } }
		public E_DownloadingUpdateMode DownloadingUpdateMode { get { return _DownloadingUpdateMode; } set { _DownloadingUpdateMode = value; } }
		/// <summary>
		/// Ore fra due controlli in modalità Scheduled
		/// </summary>
		public int CheckIntervalHours { get { return _CheckIntervalHours; } set { _CheckIntervalHours = value; } }
		/// <summary>
		/// Attesa [ms] di "Ricordamelo più tardi"
		/// </summary>
		public int RemindMeLaterTime { get { return _RemindMeLaterTime; } set { _RemindMeLaterTime = value; } }
		public DateTime WaitForTomorrowLastCheckTime { get { return _WaitForTomorrowLastCheckTime; } set { _WaitForTomorrowLastCheckTime = value; } }
		/// <summary>
		/// "Ricordamelo domani" chiesto oggi
		/// </summary>
		[XmlIgnore]
		public bool WaitForTomorrow { get { return _WaitForTomorrowLastCheckTime.Date == DateTime.Today; } }
		public DateTime LastCheck { get { return _LastCheck; } set { _LastCheck = value; } }
		public DateTime LastUpdate { get { return _LastUpdate; } set { _LastUpdate = value; } }
		public string UpdateCommandLine { get { return _UpdateCommandLine; } set { _UpdateCommandLine = value; } }
		public string SenderCommandLine { get { return _SenderCommandLine; } set { _SenderCommandLine = value; } }
		public bool CloseProcessWhenUpdate { get { return _CloseProcessWhenUpdate; } set { _CloseProcessWhenUpdate = value; } }
		/// <summary>
		/// Attesa [ms] prima di avviare l'installazione (HERO_UpgradeLauncher)
		/// </summary>
		public int StartUpdateWaitingTime { get { return _StartUpdateWaitingTime; } set { _StartUpdateWaitingTime = value; } }
		/// <summary>
		/// Attesa massima [ms] della chiusura del processo (HERO_UpgradeLauncher)
		/// </summary>
		public int WaitingProcessCloseTimeOut { get { return _WaitingProcessCloseTimeOut; } set { _WaitingProcessCloseTimeOut = value; } }

		/// <summary>
		/// In modalità Scheduled: è ora di controllare?
		/// </summary>
		public bool IsCheckNeeded()
		{
			// For example, a LastCheck at 08:00 with 24 hours makes the check due from 08:00 the
			// next day.
			return _LastCheck.AddHours(_CheckIntervalHours) <= DateTime.Now;
		}
	}
}
