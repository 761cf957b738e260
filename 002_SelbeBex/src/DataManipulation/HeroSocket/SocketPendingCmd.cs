/*
 * Lets a sending thread block until the receiving side delivers an acknowledgement or a reply for
 * a command it sent. AckReceived and ReplyReceived store the incoming command and set a shared
 * AutoResetEvent. WaitForAck and WaitForReply wait on that event, check the stored command with
 * the sent command's matching methods, and write the outcome into the send result.
 * AbortPendingCommand sets the same event so that a blocked wait wakes up. SocketPendingCmdList
 * holds pending commands keyed by socket and packet ID.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace SelbeBex.HeroSocket
{
    public class SocketPendingCmd
    {
        public SocketCmdSendResult _PendingCmd;
        /// <summary>
        /// Each Set releases a single WaitOne and then resets, so an acknowledgement and a reply
        /// arriving close together share one signal.
        /// </summary>
        public AutoResetEvent _PendingARE = new AutoResetEvent(false);
        /// <summary>
        /// Checked only before a wait starts, so aborted commands return false at once. A wait
        /// already in progress is woken by the Set instead, finds no acknowledgement and reports
        /// AckNotReceived.
        /// </summary>
        private bool _Aborting;

        #region Constructors

        public SocketPendingCmd()
        {
        }
        public SocketPendingCmd(SocketCmdSendResult pPendingCmd)
        {
            _PendingCmd = pPendingCmd;
        }

        #endregion
        #region Public functions

        public void AbortPendingCommand()
        {
            try
            {
                _Aborting = true;
                _PendingARE.Set();
            }
            catch
            {
            }
        }
        public bool WaitForAck(int pMaxWaitPerPacket)
        {
            bool retVal = false;

            try
            {
                if (_PendingCmd != null && _PendingCmd.SendCmd != null && !(_Aborting))
                {
                    // The timeout scales with how many send buffers the command fills. With 100
                    // data bytes, TotalLenght is 110; against an 8192-byte buffer, 110/8192 is 0,
                    // plus 1 is 1, so 500 per packet waits 500 ms. With 20000 bytes the wait is 3
                    // × 500 = 1500 ms. A null Sender throws, and the catch returns false without
                    // touching Result.
                    int waitTime = (int)(_PendingCmd.SendCmd.TotalLenght / _PendingCmd.Sender.SendBufferSize) + 1;
                    waitTime *= pMaxWaitPerPacket;

                    bool signalled;

                    signalled = _PendingARE.WaitOne(waitTime);
                    // A wake-up with no acknowledgement stored, for example from an abort or a
                    // reply, counts as AckNotReceived.
                    if (signalled && _PendingCmd.AckReceived != null)
                    {
                        if (_PendingCmd.SendCmd.AckResponseMatches(_PendingCmd.AckReceived))
                        {
                            _PendingCmd.Result = E_SocketSendResult.Done;
                            retVal = true;
                        }
                        else
                        {
                            _PendingCmd.Result = E_SocketSendResult.AckNotMatches;
                        }
                    }
                    else
                    {
                        _PendingCmd.Result = E_SocketSendResult.AckNotReceived;
                    }
                }
            }
            catch
            {
                retVal = false;
            }

            return retVal;
        }
        public void AckReceived(SocketCmdBaseClass pAck)
        {
            try
            {
                if (_PendingCmd != null && _PendingCmd.SendCmd != null)
                {
                    // Stored before the signal so the woken thread already sees it.
                    _PendingCmd.AckReceived = pAck;
                    if (_PendingARE != null)
                        _PendingARE.Set();
                }

            }
            catch (Exception e)
            {
                throw e;
            }
        }
        public void ReplyReceived(SocketCmdBaseClass pReply)
        {
            try
            {
                if (_PendingCmd != null && _PendingCmd.SendCmd != null)
                {
                    _PendingCmd.SendCmd.CommandReply = pReply;
                    if (_PendingARE != null)
                        _PendingARE.Set();
                }

            }
            catch (Exception e)
            {
                throw e;
            }
        }
        public bool WaitForReply()
        {
            return WaitForReply(-1);
        }
        /// <summary>
        /// pMaxWeight is a timeout in milliseconds; a negative value waits with no limit.
        /// </summary>
        public bool WaitForReply(int pMaxWeight)
        {
            bool retVal = false;

            try
            {
                if (_PendingCmd != null && _PendingCmd.SendCmd != null && !(_Aborting))
                {
                    bool signalled = false;

                    // the reply may have come with the ACK, that took the only signal
                    if (_PendingCmd.SendCmd.CommandReply != null)
                        signalled = true;
                    else if (pMaxWeight >= 0)
                        signalled = _PendingARE.WaitOne(pMaxWeight);
                    else
                        signalled = _PendingARE.WaitOne();

                    if (signalled && _PendingCmd.SendCmd.CommandReply != null)
                    {
                        if (_PendingCmd.SendCmd.ReplyResponseMatches(_PendingCmd.SendCmd.CommandReply))
                        {
                            _PendingCmd.Result = E_SocketSendResult.Done;
                            retVal = true;
                        }
                        else
                        {
                            // A reply that does not match is reported with the same code as a
                            // missing reply.
                            _PendingCmd.Result = E_SocketSendResult.ReplyNotReceived;
                        }
                    }
                    else
                    {
                        _PendingCmd.Result = E_SocketSendResult.ReplyNotReceived;
                    }
                }
            }
            catch
            {
                retVal = false;
            }

            return retVal;
        }

        #endregion
    }
    public class SocketPendingCmdList : Dictionary<SocketPendingCommandKey, SocketPendingCmd>
    {
    }
    /// <summary>
    /// The default struct equality compares both fields, so the same packet ID used on two sockets
    /// gives two different keys.
    /// </summary>
    public struct SocketPendingCommandKey
    {
        public System.Net.Sockets.Socket FromSocket;
        public byte PacketID;

        public SocketPendingCommandKey(System.Net.Sockets.Socket pFromSocket, byte pPacketID)
        {
            FromSocket = pFromSocket;
            PacketID = pPacketID;
        }
    }
}
