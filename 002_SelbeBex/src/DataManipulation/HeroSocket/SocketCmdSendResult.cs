/*
 * Records the outcome of sending one command: the socket it left on, the command itself, a result
 * code, any acknowledgement command received and any exception raised. SocketPendingCmd fills
 * Result and AckReceived while a sender waits for an acknowledgement.
 */
using System;
using System.Net.Sockets;

namespace SelbeBex.HeroSocket
{
    public class SocketCmdSendResult
    {
        #region Declarations

        private Socket _Sender;
        private SocketCmdBaseClass _SendCmd;
        private E_SocketSendResult _Result;

        /// <summary>
        /// Stored by SocketPendingCmd.AckReceived and then compared with SendCmd by WaitForAck.
        /// </summary>
        private SocketCmdBaseClass _AckReceived;
        private Exception _RunTimeErrorException;

        #endregion
        #region Properties

        public Socket Sender
        {
            get { return _Sender; }
            set { _Sender = value; }
        }
        public SocketCmdBaseClass SendCmd
        {
            get { return _SendCmd; }
            set { _SendCmd = value; }
        }
        public E_SocketSendResult Result
        {
            get { return _Result; }
            set { _Result = value; }
        }
        public SocketCmdBaseClass AckReceived
        {
            get { return _AckReceived; }
            set { _AckReceived = value; }
        }
        public Exception RuntTimeErrorException
        {
            get { return _RunTimeErrorException; }
            set { _RunTimeErrorException = value; }
        }

        #endregion
        #region Constructors

        public SocketCmdSendResult()
        {
        }
        /// <summary>
        /// Result, AckReceived and the exception keep their default values until the waiting code
        /// sets them.
        /// </summary>
        public SocketCmdSendResult(Socket pSender, SocketCmdBaseClass pSendCmd)
        {
            _Sender = pSender;
            _SendCmd = pSendCmd;
        }

        #endregion
    }
}
