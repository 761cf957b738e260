/*
 * Packages the result of a message send for an error or recovery event, together with a
 * communication status and a timestamp; the status is either derived from the result or supplied
 * by the caller.
 */
using System;

namespace VelvoVex
{
    [Serializable]
    public class CommunicationErrorEventArgs : System.EventArgs
    {
        #region Campi privati
        private SendMessageResult _MessageResult;
        private E_CommunicationErrorStatus _Status;
        /// <summary>
        /// Stamped with local time when the args object is created, not when the event is handled;
        /// callers may overwrite it.
        /// </summary>
        private DateTime _Time = DateTime.Now;
        #endregion
        #region Costruttori
        public CommunicationErrorEventArgs()
            : base() { }
        /// <summary>
        /// Derives the status from the result: eResult Ok gives Restored, any other value gives
        /// Error.
        /// </summary>
        public CommunicationErrorEventArgs(SendMessageResult pMessageResult)
            : base()
        {
            try
            {
                this._MessageResult = pMessageResult;
                if (this._MessageResult.eResult == E_MessageResult.Ok) this._Status = E_CommunicationErrorStatus.Restored;
                else this._Status = E_CommunicationErrorStatus.Error;

            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        public CommunicationErrorEventArgs(SendMessageResult pMessageResult, E_CommunicationErrorStatus pStatus)
            : base()
        {
            this._MessageResult = pMessageResult;
            this._Status = pStatus;
        }
        #endregion

        #region Proprietà pubbliche
        public DateTime Time { get { return this._Time; } set { this._Time = value; } }
        public SendMessageResult MessageResult { get { return this._MessageResult; } set { this._MessageResult = value; } }
        public E_CommunicationErrorStatus Status { get { return this._Status; } set { this._Status = value; } }
        #endregion

    }
}
