/*
 * Holds the outcome of waiting for a slave reply: a result code, the full reply message and a
 * runtime exception slot.
 */
using System;

namespace VelvoVex
{
    [Serializable]
    public class ReceiveMessageResult
    {
        #region Campi privati
        /// <summary>
        /// Stays NoAnswer until a caller records another outcome.
        /// </summary>
        private E_MessageResult _eResult = E_MessageResult.NoAnswer;
        private SPMessage _MsgFullSlaveResponse = new SPMessage();
        private Exception _RunTimeException = new Exception();
        #endregion

        #region Costruttori
        public ReceiveMessageResult(): base() { }
        /// <summary>
        /// Builds the reply message with the requested string mode instead of using the
        /// parameterless SPMessage.
        /// </summary>
        public ReceiveMessageResult(E_SPMessageStringMode pSPStringMode): base()
        {
            this._MsgFullSlaveResponse = new SPMessage(pSPStringMode);
        }
        #endregion

        #region Proprietà pubbliche
        public E_MessageResult eResult { get { return this._eResult; } set { this._eResult = value; } }
        public SPMessage MsgFullSlaveResponse { get { return this._MsgFullSlaveResponse; } set { this._MsgFullSlaveResponse = value; } }
        public Exception RunTimeException { get { return this._RunTimeException; } set { this._RunTimeException = value; } }
        /// <summary>
        /// Reads and writes through the contained message, so replacing MsgFullSlaveResponse
        /// changes what this property reports.
        /// </summary>
        public E_SPMessageStringMode SPStringMode { get { return this._MsgFullSlaveResponse.StringMode; } set { this._MsgFullSlaveResponse.StringMode = value; } }
        #endregion
    }
    
}
