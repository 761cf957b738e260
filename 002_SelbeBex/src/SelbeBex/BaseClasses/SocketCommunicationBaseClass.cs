using System;
using System.Collections.Generic;
using System.Net.Sockets;

using SelbeBex.HeroSocket;

namespace SelbeBex.BaseClasses
{
    /// <summary>
    /// Base of the TCP/IP command sockets (SocketCommunicationServer): sends commands (SocketCmdBaseClass framing),
    /// keeps the commands waiting for acknowledge/reply, receives and assembles incoming commands on each socket,
    /// answers ACK to the commands that require it and to the ALIVE command, and raises DataReceived for the others.
    /// </summary>
    public abstract class SocketCommunicationBaseClass
    {
        #region Declarations
        protected bool _IsConnected = false;
        protected int _TCPPort = 5000;
        protected int _StandardReceiveTimeOut = 2000;

        // range of packet ID used by this side for sent commands
        protected byte _MinSendPacketID = 0;
        protected byte _MaxSendPacketID = 255;
        /// <summary>
        /// Starting at 255 makes the first GetNextPacketID return _MinSendPacketID for any range
        /// whose maximum is 255 or less, since 255 &gt;= max.
        /// </summary>
        protected byte _LastSendPacketID = 255;

        // commands sent and waiting for acknowledge/reply, by (socket, packet ID)
        protected SocketPendingCmdList _PendingCmdList;
        #endregion

        /// <summary>
        /// OnInitialize is virtual and runs here, so a derived override executes before the derived
        /// constructor body. It sees derived field initializers but not values assigned later.
        /// </summary>
        public SocketCommunicationBaseClass()
        {
            OnInitialize();
        }

        #region Public Properties
        /// <summary>
        /// TCP/IP port
        /// </summary>
        public int TCPPort
        {
            get { return _TCPPort; }
            set { _TCPPort = value; }
        }
        /// <summary>
        /// true when connected
        /// </summary>
        public bool IsConnected
        {
            get { return _IsConnected; }
        }
        /// <summary>
        /// Maximum time (ms) to wait for an acknowledge, for each packet sent; negative means infinite
        /// </summary>
        public virtual int StandardReceiveTimeOut
        {
            get { return _StandardReceiveTimeOut; }
            set { _StandardReceiveTimeOut = value; }
        }
        #endregion

        #region Initialization/Connection
        /// <summary>
        /// Call the initialization routines
        /// </summary>
        protected virtual void OnInitialize()
        {
            // _PendingCmdList is also the lock object for packet IDs and pending commands, so it
            // must not be replaced after construction.
            _PendingCmdList = new SocketPendingCmdList();
        }

        public abstract bool Connect();

        /// <summary>
        /// Stop sending/receiving: pending commands are aborted
        /// </summary>
        public virtual bool Disconnect()
        {
            // This is cleared first, so new sends get NotConnected while pending commands are
            // aborted.
            _IsConnected = false;
            lock (_PendingCmdList)
            {
                foreach (SocketPendingCmd lPendingCmd in _PendingCmdList.Values)
                {
                    lPendingCmd.AbortPendingCommand();
                }
                _PendingCmdList.Clear();
            }
            return true;
        }
        #endregion

        #region Send Methods
        public abstract SocketCmdSendResult Send(SocketCmdBaseClass pCmd);
        public abstract bool SendUnprocessedByteArray(byte[] pCmd);

        /// <summary>
        /// Send a command on a socket; a new command gets the next packet ID of this side, and, if it requires it,
        /// the acknowledge is awaited (StandardReceiveTimeOut per packet)
        /// </summary>
        /// <param name="pSocket">socket to send to</param>
        /// <param name="pCmd">command to be sent</param>
        /// <returns>command error code</returns>
        public virtual SocketCmdSendResult Send(Socket pSocket, SocketCmdBaseClass pCmd)
        {
            SocketCmdSendResult lResult = new SocketCmdSendResult(pSocket, pCmd);
            try
            {
                if (!_IsConnected || pSocket == null)
                {
                    lResult.Result = E_SocketSendResult.NotConnected;
                    return lResult;
                }

                SocketPendingCmd lPendingCmd = null;
                // Acknowledges and replies are not registered as pending, and they keep the packet
                // ID they carry so the other side can match them to its own command.
                bool lIsResponse = pCmd.CheckPacketTypeFlag(E_SocketPacketType.AckResponse) || pCmd.CheckPacketTypeFlag(E_SocketPacketType.ReplyResponse);
                if (!lIsResponse)
                {
                    // Reserved commands keep their preset packet ID.
                    if (!pCmd.IsReservedCommand)
                    {
                        pCmd.PacketID = GetNextPacketID();
                    }
                    // kept until the reply (or a newer command with the same packet ID)
                    lPendingCmd = new SocketPendingCmd(lResult);
                    lock (_PendingCmdList)
                    {
                        // The entry is registered before sending, so an acknowledge that arrives
                        // at once finds it. The key overwrites an older entry with the same socket
                        // and ID; with the server range 0 to 128, that happens after 129 commands
                        // on one socket.
                        _PendingCmdList[new SocketPendingCommandKey(pSocket, pCmd.PacketID)] = lPendingCmd;
                    }
                }

                if (!SendUnprocessedByteArray(pSocket, pCmd.GetSendByteArray()))
                {
                    lResult.Result = E_SocketSendResult.ErrorDuringSending;
                }
                else if (lPendingCmd != null && pCmd.AckRequired)
                {
                    // The Result is left for lPendingCmd to set, since lPendingCmd was built on
                    // lResult.
                    lPendingCmd.WaitForAck(StandardReceiveTimeOut);
                }
                else
                {
                    lResult.Result = E_SocketSendResult.Done;
                }
            }
            catch (Exception Ex)
            {
                lResult.RuntTimeErrorException = Ex;
                lResult.Result = E_SocketSendResult.ErrorDuringSending;
            }
            return lResult;
        }

        /// <summary>
        /// Send bytes as they are on a socket
        /// </summary>
        public virtual bool SendUnprocessedByteArray(Socket pSocket, byte[] pCmd)
        {
            bool lResult = false;
            try
            {
                if (_IsConnected && pSocket != null)
                {
                    // Locking the socket keeps two threads' commands from interleaving their
                    // bytes. The loop is needed because Send may take only part of the buffer.
                    lock (pSocket)
                    {
                        int lSent = 0;
                        while (lSent < pCmd.Length)
                        {
                            lSent += pSocket.Send(pCmd, lSent, pCmd.Length - lSent, SocketFlags.None);
                        }
                    }
                    lResult = true;
                }
            }
            catch
            {
                lResult = false;
            }
            return lResult;
        }

        /// <summary>
        /// Wait for the reply to a command sent (the reply is then in pCmd.CommandReply)
        /// </summary>
        /// <param name="pCmd">command sent</param>
        /// <param name="pMaxWait">maximum wait in ms, negative means infinite</param>
        /// <returns>true if the reply was received</returns>
        public bool WaitForReply(SocketCmdBaseClass pCmd, int pMaxWait)
        {
            SocketPendingCmd lPendingCmd = null;
            lock (_PendingCmdList)
            {
                foreach (SocketPendingCmd lCmd in _PendingCmdList.Values)
                {
                    // When one command object was sent to several sockets, as in a broadcast, the
                    // last match found is the one that is waited on.
                    if (lCmd._PendingCmd.SendCmd == pCmd)
                    {
                        lPendingCmd = lCmd;
                    }
                }
            }
            return lPendingCmd != null && lPendingCmd.WaitForReply(pMaxWait);
        }

        /// <summary>
        /// verify if a socket is alive: the ALIVE command is acknowledged
        /// </summary>
        public bool IsAlive(Socket pSocket)
        {
            return Send(pSocket, SocketCmdBaseClass.GetBaseAliveCmd()).Result == E_SocketSendResult.Done;
        }

        protected byte GetNextPacketID()
        {
            lock (_PendingCmdList)
            {
                // The ID wraps within the range. With 0 to 128, 127 gives 128 and 128 gives 0, and
                // a value below the minimum also restarts at the minimum.
                _LastSendPacketID = (_LastSendPacketID >= _MaxSendPacketID || _LastSendPacketID < _MinSendPacketID) ? _MinSendPacketID : (byte)(_LastSendPacketID + 1);
                return _LastSendPacketID;
            }
        }
        #endregion

        #region Receive Methods
        /// <summary>
        /// Start receiving (asynchronously) the commands coming from a socket
        /// </summary>
        public void WaitForData(Socket pSocket)
        {
            SocketDataReceivedEventArgs lArgs = new SocketDataReceivedEventArgs(pSocket);
            // This empty command accumulates bytes until a whole command is present.
            lArgs.Command = new SocketCmdBaseClass(new byte[0]);
            pSocket.BeginReceive(lArgs.DataBuffer, 0, lArgs.DataBuffer.Length, SocketFlags.None, new AsyncCallback(OnReceiveCallBack), lArgs);
        }

        protected virtual void OnReceiveCallBack(IAsyncResult asyn)
        {
            SocketDataReceivedEventArgs lArgs = (SocketDataReceivedEventArgs)asyn.AsyncState;
            try
            {
                int lCount = lArgs.FromSocket.EndReceive(asyn);
                // Zero bytes means the peer closed the connection in an orderly way.
                if (lCount <= 0)
                {
                    // the other side closed the connection
                    OnSocketDisconnectedDataReceived(lArgs);
                    return;
                }

                lArgs.Command.AddReceivedBytes(lArgs.DataBuffer, lCount);
                // one reception can hold more commands, or a part of one
                while (lArgs.Command.ReceptionComplete)
                {
                    // Reserved commands have a fixed length, and the others use TotalLenght. For
                    // example, 2.5 commands in one reception yield two commands, and the remaining
                    // half is kept in lArgs.Command for the next reception.
                    int lLenght = lArgs.Command.IsReservedCommand ? SocketCmdBaseClass.AvailableProtocolBytesStartingIndex : (int)lArgs.Command.TotalLenght;
                    List<byte> lBytes = lArgs.Command.ReceivedBytes;
                    if (lBytes.Count < lLenght)
                    {
                        // Not all bytes of this command have arrived yet, so they are kept and
                        // more are read.
                        break;
                    }

                    SocketDataReceivedEventArgs lCmdArgs = new SocketDataReceivedEventArgs();
                    lCmdArgs.FromSocket = lArgs.FromSocket;
                    lCmdArgs.Command = new SocketCmdBaseClass(lBytes.GetRange(0, lLenght).ToArray());
                    lArgs.Command = new SocketCmdBaseClass(lBytes.GetRange(lLenght, lBytes.Count - lLenght).ToArray());

                    // False (LEAVING received) stops reading, and no new BeginReceive is issued
                    // for this socket.
                    if (!ProcessReceivedCommand(lCmdArgs))
                    {
                        return;
                    }
                }

                // wait for next data
                lArgs.FromSocket.BeginReceive(lArgs.DataBuffer, 0, lArgs.DataBuffer.Length, SocketFlags.None, new AsyncCallback(OnReceiveCallBack), lArgs);
            }
            catch (ObjectDisposedException)
            {
            }
            catch (SocketException)
            {
                // A socket closed locally (ObjectDisposedException) ends reading silently. Socket
                // errors and other errors are treated as the peer disconnecting.
                OnSocketDisconnectedDataReceived(lArgs);
            }
            catch
            {
                OnSocketDisconnectedDataReceived(lArgs);
            }
        }

        /// <summary>
        /// Handle a complete command received
        /// </summary>
        /// <returns>false when the socket must not be read any more</returns>
        protected virtual bool ProcessReceivedCommand(SocketDataReceivedEventArgs e)
        {
            SocketCmdBaseClass lCmd = e.Command;
            if (lCmd.IsLeavingReservedCommand)
            {
                OnLeavingCommandReceived(e);
                return false;
            }

            SocketPendingCmd lPendingCmd;
            lock (_PendingCmdList)
            {
                // The lookup happens before the type checks, since acknowledges and replies both
                // match by socket and packet ID.
                _PendingCmdList.TryGetValue(new SocketPendingCommandKey(e.FromSocket, lCmd.PacketID), out lPendingCmd);
            }

            if (lCmd.CheckPacketTypeFlag(E_SocketPacketType.AckResponse))
            {
                // acknowledge of a command sent
                if (lPendingCmd != null)
                {
                    lPendingCmd.AckReceived(lCmd);
                }
                // Acknowledges are neither acknowledged nor passed to DataReceived.
                return true;
            }

            if (lCmd.AckRequired)
            {
                // The acknowledge is sent before DataReceived handlers run, so a slow handler does
                // not delay it.
                Send(e.FromSocket, lCmd.GetAckResponse());
            }

            if (lCmd.CheckPacketTypeFlag(E_SocketPacketType.ReplyResponse) && lPendingCmd != null)
            {
                // A reply is also passed to DataReceived below unless it is a reserved command.
                lPendingCmd.ReplyReceived(lCmd);
            }

            if (!lCmd.IsReservedCommand)
            {
                OnDataReceived(e);
            }
            return true;
        }
        #endregion

        #region Events
        /// <summary>
        /// Event to notify a command received (replies included, acknowledges and reserved commands excluded)
        /// </summary>
        public event SocketDataReceivedEventHandler DataReceived;

        protected virtual void OnDataReceived(SocketDataReceivedEventArgs e)
        {
            if (DataReceived != null)
            {
                DataReceived(this, e);
            }
        }

        /// <summary>
        /// take proper action when the LEAVING command is received
        /// </summary>
        public virtual void OnLeavingCommandReceived(SocketDataReceivedEventArgs e)
        {
        }

        /// <summary>
        /// take proper action when the other side closed the connection
        /// </summary>
        public virtual void OnSocketDisconnectedDataReceived(SocketDataReceivedEventArgs e)
        {
        }
        #endregion
    }
}
