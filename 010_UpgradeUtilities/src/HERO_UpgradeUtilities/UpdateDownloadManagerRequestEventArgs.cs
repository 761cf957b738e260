using System;

namespace HERO_UpgradeUtilities
{
	/// <summary>
	/// Richiesta del gestore aggiornamenti all'host (scaricare / installare?) e sua risposta
	/// </summary>
	public class UpdateDownloadManagerRequestEventArgs : EventArgs
	{
		private E_UpdateDownloadManagerRequest	_RequestType = E_UpdateDownloadManagerRequest.Unknown;
		/// <summary>
		/// Undo is the default, so a request that no handler answers is treated by the manager as
		/// declined and resets the downloader status.
		/// </summary>
		private E_UpdateRequestReply			_Reply = E_UpdateRequestReply.Undo;

		public UpdateDownloadManagerRequestEventArgs() : base()
		{
		}

		/// <summary>
		/// Tipo di richiesta
		/// </summary>
		public E_UpdateDownloadManagerRequest RequestType { get { return _RequestType; } set { _RequestType = value; } }
		/// <summary>
		/// Risposta dell'host (Undo se nessuna risposta)
		/// </summary>
		public E_UpdateRequestReply Reply { get { return _Reply; } set { _Reply = value; } }
	}
}
