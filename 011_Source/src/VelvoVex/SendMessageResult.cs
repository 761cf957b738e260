/*
 * Holds the outcome of one message exchange: the result code, the NACK code, any exception, the
 * sent and received messages in full and data-only form, and the number of sends. Command-specific
 * result classes derive from it and take these values through the protected CopyFrom, which the
 * copy constructor also uses.
 */
using System;

namespace VelvoVex
{
    /// <summary>
    /// Risultato dell'invio di un messaggio (SerialMasterDrv.SendMessage): esito, codice di NACK, eccezione,
    /// messaggi inviati/ricevuti (completi e solo dati) e numero di invii. Stessa forma di ReceiveMessageResult.
    /// </summary>
    [Serializable]
    public class SendMessageResult
    {
        #region Campi privati
        /// <summary>
        /// A result that is never filled in reads as NoAnswer, not as success.
        /// </summary>
        private E_MessageResult _eResult = E_MessageResult.NoAnswer;
        private int _NackErrorCode = 0;
        /// <summary>
        /// Starts as an empty Exception instance rather than null, so reading its members on an
        /// unfilled result does not throw; a non-null value therefore does not by itself mean an
        /// error occurred.
        /// </summary>
        private Exception _RunTimeException = new Exception();
        private SPMessage _MsgDataMasterSend = new SPMessage();
        private SPMessage _MsgFullMasterSend = new SPMessage();
        private SPMessage _MsgDataSlaveResponse = new SPMessage();
        private SPMessage _MsgFullSlaveResponse = new SPMessage();
        /// <summary>
        /// Zero until it is set; nothing in this class counts sends.
        /// </summary>
        private int _NumberOfSends = 0;
        #endregion

        #region Costruttori
        public SendMessageResult() : base() { }
        /// <summary>
        /// A null argument gives a result with every default in place, because CopyFrom returns at
        /// once.
        /// </summary>
        public SendMessageResult(SendMessageResult pSendMessageResult) : base()
        {
            CopyFrom(pSendMessageResult);
        }
        #endregion

        #region Proprietà pubbliche
        public E_MessageResult eResult { get { return this._eResult; } set { this._eResult = value; } }
        public int NackErrorCode { get { return this._NackErrorCode; } set { this._NackErrorCode = value; } }
        public Exception RunTimeException { get { return this._RunTimeException; } set { this._RunTimeException = value; } }
        public SPMessage MsgDataMasterSend { get { return this._MsgDataMasterSend; } set { this._MsgDataMasterSend = value; } }
        public SPMessage MsgFullMasterSend { get { return this._MsgFullMasterSend; } set { this._MsgFullMasterSend = value; } }
        public SPMessage MsgDataSlaveResponse { get { return this._MsgDataSlaveResponse; } set { this._MsgDataSlaveResponse = value; } }
        public SPMessage MsgFullSlaveResponse { get { return this._MsgFullSlaveResponse; } set { this._MsgFullSlaveResponse = value; } }
        public int NumberOfSends { get { return this._NumberOfSends; } set { this._NumberOfSends = value; } }
        #endregion

        #region Metodi protetti
        protected void CopyFrom(SendMessageResult pSendMessageResult)
        {
            if (pSendMessageResult == null) { return; }
            // Copies all eight fields, reading the source through its public properties; any field
            // added to the class must also be copied here, or derived results built through
            // FromSendMessageResult will lose it.
            _eResult = pSendMessageResult.eResult;
            _NackErrorCode = pSendMessageResult.NackErrorCode;
            _RunTimeException = pSendMessageResult.RunTimeException;
            _MsgDataMasterSend = pSendMessageResult.MsgDataMasterSend;
            _MsgFullMasterSend = pSendMessageResult.MsgFullMasterSend;
            _MsgDataSlaveResponse = pSendMessageResult.MsgDataSlaveResponse;
            _MsgFullSlaveResponse = pSendMessageResult.MsgFullSlaveResponse;
            _NumberOfSends = pSendMessageResult.NumberOfSends;
        }
        #endregion
    }
}
