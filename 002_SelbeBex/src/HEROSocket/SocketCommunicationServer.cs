using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

using SelbeBex.BaseClasses;

namespace SelbeBex.HeroSocket
{
    /// <summary>
    /// Handles TCP/IP server socket operations 
    /// </summary>
    public class SocketCommunicationServer : SocketCommunicationBaseClass
    {
        #region Declarations
        // Server socket configuration
        protected IPEndPoint _LocalEndPoint;
        /// <summary>
        /// Slots may be null when RemoveClientsAutomaticallyWhenDisconnected is false.
        /// OnClientConnect fills the first null slot before appending, so a client's index stays
        /// fixed while it is connected.
        /// </summary>
        protected List<Socket> _Clients;
        protected Socket _ServerSocket;
        
        // Server informations
        protected int _ServerListenBackLog = 10;
        /// <summary>
        /// Zero or negative means no limit. When the limit is reached the listening socket is
        /// closed, and OnClientDisconnected opens a new one once a slot frees up.
        /// </summary>
        protected int _MaxConnectedClientAccepted = -1;
        /// <summary>
        /// True removes the entry, which shifts every later client down one index. False leaves a
        /// null slot, so the other indices stay valid.
        /// </summary>
        protected bool _RemoveClientsAutomaticallyWhenDisconnected = true;
        /// <summary>
        /// indicates if server is willing to accept
        /// new clients
        /// </summary>
        protected bool _AcceptingNewClients = false;
        #endregion

        /// <summary>
        /// Create a server socket instance
        /// </summary>
        public SocketCommunicationServer()
            :base()
        {
        }

        #region Public Properties
        /// <summary>
        /// Retrieves server TCP/IP configuration
        /// </summary>
        public IPEndPoint LocalEndPoint
        {
            get
            {
                return _LocalEndPoint;
            }

            set
            {
                _LocalEndPoint = value;
            }
        }
        /// <summary>
        /// List with connected client sockets
        /// </summary>
        public List<Socket> Clients
        {
            get
            {
                return _Clients;
            }

            set
            {
                _Clients = value;
            }
        }

        /// <summary>
        /// Return associated socket object
        /// </summary>
        public Socket ServerSocket
        {
            get
            {
                return _ServerSocket;
            }

            set
            {
                _ServerSocket = value;
            }
        }

        /// <summary>
        /// number of connections that be queued before refusing
        /// new clients to connect
        /// </summary>
        public int ServerListenBackLog
        {
            get
            {
                return _ServerListenBackLog;
            }

            set
            {
                _ServerListenBackLog = value;
            }
        }

        /// <summary>
        /// Maximum number of clients to be connected
        /// to server.
        /// Therefore, when max is reached server will
        /// not accept new clients
        /// 
        /// if not bigger than 0, client number will be
        /// unlimited
        /// </summary>
        public int MaxConnectedClientAccepted
        {
            get
            {
                return _MaxConnectedClientAccepted;
            }

            set
            {
                _MaxConnectedClientAccepted = value;
            }
        }

        /// <summary>
        /// When a client is disconnected, if true this class will
        /// remove client disconnected from client list array
        /// </summary>
        public bool RemoveClientsAutomaticallyWhenDisconnected
        {
            get
            {
                return _RemoveClientsAutomaticallyWhenDisconnected;
            }

            set
            {
                _RemoveClientsAutomaticallyWhenDisconnected = value;
            }
        }

        /// <summary>
        /// If server is connected and accepting new clients to
        /// connect, this value returns true
        /// </summary>
        public bool AcceptingNewClients
        {
            get
            {
                return _AcceptingNewClients;
            }
        }
        #endregion

        /// <summary>
        /// Call the initialization routines
        /// </summary>
        protected override void OnInitialize()
        {
            try
            {
                // do standard initialization
                base.OnInitialize();

                // setup default communication parameters
                // in this case, server can send from 0 to 128
                _MinSendPacketID = 0;
                // With IDs 0 to 128 and the inherited _LastSendPacketID of 255, the first command
                // gets 0, and the IDs then run 0, 1, ..., 128, 0 again.
                _MaxSendPacketID = 128;

                // setup server local socket configuration
                _LocalEndPoint = new IPEndPoint(IPAddress.Any, _TCPPort);
                // setup clients array
                _Clients = new List<Socket>();
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        /// <summary>
        /// Start server connection
        /// waiting for clients to connect
        /// on another thread(asynchronous)
        /// </summary>
        /// <returns>true means connection succeeded, false otherwise</returns>
        public override bool Connect()
        {
            // result variable
            bool lResult = false;
            try
            {
                // Calling Connect while already connected does nothing and returns false.
                if (!_IsConnected)
                {
                    // Create a TCP/IP socket. 
                    _ServerSocket = new Socket(AddressFamily.InterNetwork,
                                                SocketType.Stream, ProtocolType.Tcp 
                                              );
                    // bind to local endpoint
                    _ServerSocket.Bind(_LocalEndPoint);
                    // start listening
                    _ServerSocket.Listen(_ServerListenBackLog);
                    // This is set before BeginAccept because the retry in OnClientConnect's catch
                    // only fires while this flag is true.
                    _AcceptingNewClients = true;
                    // set to wait for connections 
                    _ServerSocket.BeginAccept(new AsyncCallback(OnClientConnect), null);

                    _IsConnected = true;
                    lResult = true;
                }
            }
            catch
            {
                // Any failure above, such as Bind on a port already in use, ends here with
                // _IsConnected still false.
                lResult = false;
            }
            return lResult;
        }
        /// <summary>
        /// Disconnects server, stopping it to receive/send commands
        /// </summary>
        /// <returns>true means disconnection succeeded, false otherwise</returns>
        public override bool Disconnect()
        {
            // result variable
            bool lResult = false;
            try
            {
                // base.Disconnect runs first, so _IsConnected is false and pending commands are
                // aborted before any socket is closed.
                if (_IsConnected)
                {
                    // call parent method
                    base.Disconnect();
 
                    // close server socket
                    _ServerSocket.Close();
                    // Closing the listener and the client sockets ends their pending BeginAccept
                    // and BeginReceive. Their callbacks then get ObjectDisposedException, which
                    // they catch without raising disconnect events.
                    for (int i = 0; i < _Clients.Count; i++)
                    {
                        // disconnect each client individually
                        try
                        {
                            _Clients[i].Close();
                            _Clients[i] = null;
                        }
                        catch
                        {
                        }
                    }
                    // reset client data
                    _Clients = new List<Socket>();
                    // reset server data
                    _ServerSocket = null;
                }
                // Disconnecting a server that is already disconnected also reports success.
                lResult = true;
            }
            catch
            {
                lResult = false;
            }
            return lResult;
        }

        /// <summary>
        /// Send a command to all clients (broadcast), with informations specified
        /// in pCmd parameter
        /// </summary>
        /// <param name="pCmd">command to be sent</param>
        /// <returns>command error code</returns>
        public override SocketCmdSendResult Send(SocketCmdBaseClass pCmd)
        {
            // The result is built on the server socket, not a client. With no clients, or when not
            // connected, its Result keeps whatever value the SocketCmdSendResult constructor gives
            // it.
            SocketCmdSendResult lResult = new SocketCmdSendResult(this._ServerSocket, pCmd);

            try
            {
                if (_IsConnected)
                {
                    // broadcast send
                    for (int i = 0; i < _Clients.Count; i++)
                    {
                        if (_Clients[i] != null)
                        {
                            // pCmd is the same object for every client, so base.Send gives it a
                            // new packet ID for each client unless it is reserved. pCmd.PacketID
                            // ends up holding the last client's ID.
                            SocketCmdSendResult lResultBroadcast = base.Send(_Clients[i], pCmd);
                            // This keeps the highest E_SocketSendResult value among the clients,
                            // so the combined outcome follows the enum's declared order.
                            if (lResultBroadcast.Result > lResult.Result)
                            {
                                lResult.Result = lResultBroadcast.Result;
                            }
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                lResult.RuntTimeErrorException = Ex;
                lResult.Result = E_SocketSendResult.ErrorDuringSending;
            }

            // return send code
            return lResult;
        }

        /// <summary>
        /// Send a byte array to all clients (broadcast), with informations specified
        /// in pCmd parameter
        /// </summary>
        /// <param name="pCmd">byte array to be sent</param>
        /// <returns>true means send succeeded, false otherwise</returns>
        public override bool SendUnprocessedByteArray(byte[] pCmd)
        {
            // result variable
            bool lResult = false;
            try
            {
                if (_IsConnected)
                {
                    // lResult starts true, so an empty list, or one with only null slots, counts
                    // as a successful broadcast. The result is false only when not connected or
                    // when a client send fails.
                    lResult = true;
                    // broadcast send
                    for (int i = 0; i < _Clients.Count; i++)
                    {
                        if (_Clients[i] != null)
                        {
                            if (!base.SendUnprocessedByteArray(_Clients[i], pCmd))
                            {
                                lResult = false;
                            }
                        }
                    }
                }
            }
            catch
            {
                lResult = false;
            }
            return lResult;
        }

        /// <summary>
        /// Maximum time that the server will wait for clients socket to be clear to send.
        /// Therefore, negative value means infinite
        /// as this socket class is a server, it will multiply max wait with number of clients
        /// so it can wait for all clients to be clear to send
        /// </summary>
        public override int StandardReceiveTimeOut
        {
            // Each per-client acknowledge wait in a broadcast uses this product; for example, 2000
            // ms with 3 clients gives 6000 ms for each client. Null slots are counted. An empty
            // list gives 0, and a negative (infinite) base stays negative for any count above
            // zero.
            get
            {
                // as this socket class is a server, it will multiply max wait with number of clients
                // so it can wait for all clients to be clear to send
                return base.StandardReceiveTimeOut * _Clients.Count;
            }
            set
            {
                base.StandardReceiveTimeOut = value;
            }
        }

        /// <summary>
        /// take proper action when leaving comand is received
        /// </summary>
        /// <param name="e">socket data received arguments</param>
        public override void OnLeavingCommandReceived(SocketDataReceivedEventArgs e)
        {
            try
            {
                // check if this socket is a listed client socket
                int lClientIndex = _Clients.IndexOf(e.FromSocket);
                // A socket that is no longer listed skips the client handling but still gets the
                // base handling.
                if (lClientIndex >= 0)
                {
                    // The args are built before removal, so ClientDisconnecting handlers see the
                    // original index.
                    SocketClientConnectionEventArgs lParam = new SocketClientConnectionEventArgs(e.FromSocket, lClientIndex);

                    // abort pending command to be sent to leaving client
                    if (_PendingCmdList != null)
                    {
                        foreach (SocketPendingCmd lPendingCmd in _PendingCmdList.Values)
                        {
                            try
                            {
                                if (lPendingCmd._PendingCmd.Sender.Equals(e.FromSocket))
                                {
                                    lPendingCmd.AbortPendingCommand();
                                }
                            }
                            catch { }
                        }
                    }

                    // call method for client disconnecting event
                    OnClientConnecting(lParam);

                    // close socket
                    _Clients[lClientIndex].Close();
                    // remove client from list
                    if (_RemoveClientsAutomaticallyWhenDisconnected)
                    {
                        // Later clients move down one index, so indices reported earlier by
                        // ClientConnected no longer match. The ClientDisconnected event then gets
                        // -1.
                        _Clients.RemoveAt(lClientIndex);
                        lParam.ClientListIndex = -1;
                    }
                    else
                    {
                        // The next accepted client reuses this null slot.
                        _Clients[lClientIndex] = null;
                    }
                    // call method for client disconnected event
                    OnClientDisconnected(lParam);
                }

                // call parent method for standard treatment
                base.OnLeavingCommandReceived(e);
            }
            catch
            {

            }
        }
        /// <summary>
        /// take proper action when disconnected data from client is received;
        /// in this case, remove and close that client
        /// </summary>
        /// <param name="e">socket data received arguments</param>
        public override void OnSocketDisconnectedDataReceived(SocketDataReceivedEventArgs e)
        {
            try
            {
                // check if this socket is a listed client socket
                int lClientIndex = _Clients.IndexOf(e.FromSocket);
                if (lClientIndex >= 0)
                {
                    // clear pending commands buffer
                    if (_PendingCmdList != null)
                    {
                        foreach (SocketPendingCmd lPendingCmd in _PendingCmdList.Values)
                        {
                            try
                            {
                                if (lPendingCmd._PendingCmd.Sender.Equals(e.FromSocket))
                                {
                                    lPendingCmd.AbortPendingCommand();
                                }
                            }
                            catch { }
                        }
                    }

                    // close socket side
                    try
                    {
                        // Close has its own try so that a failing Close still removes the entry
                        // and raises ClientDisconnected. Unlike the LEAVING path, this path does
                        // not raise ClientDisconnecting.
                        _Clients[lClientIndex].Close();
                    }
                    catch { }

                    // remove client from list
                    if (_RemoveClientsAutomaticallyWhenDisconnected)
                    {
                        _Clients.RemoveAt(lClientIndex);
                        // ClientDisconnected then receives -1 instead of the removed index.
                        lClientIndex = -1;
                    }
                    else
                    {
                        _Clients[lClientIndex] = null;
                    }
                    OnClientDisconnected(new SocketClientConnectionEventArgs(e.FromSocket, lClientIndex));
                }

                // call parent method for standard treatment
                base.OnSocketDisconnectedDataReceived(e);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Take proper action when a client requests for connection
        /// </summary>
        /// <param name="asyn">Async parameters</param>
        public void OnClientConnect(IAsyncResult asyn)
        {
            try
            {
                if (_ServerSocket != null)
                {
                    Socket lClientSocket = _ServerSocket.EndAccept(asyn);

                    // Search for an opened spot for the new client, or create a new one
                    int lIndex = -1;
                    // The first null slot is reused; for example, with [A, null, C] the new client
                    // takes index 1. With no null slot, the client is appended.
                    for (int i = 0; i < _Clients.Count; i++)
                    {
                        if (_Clients[i] == null)
                        {
                            _Clients[i] = lClientSocket;
                            lIndex = i;
                            break;
                        }
                    }
                    if (lIndex < 0)
                    {
                        _Clients.Add(lClientSocket);
                        lIndex = _Clients.Count - 1;
                    }

                    // Notify client conected
                    OnClientConnected(new SocketClientConnectionEventArgs(lClientSocket, lIndex));

                    // Let the worker Socket do the further processing for the 
                    // just connected client
                    WaitForData(lClientSocket);

                    // check if server needs to close self listning socket
                    if ((_MaxConnectedClientAccepted <= 0) || (CountConnectedClients() < _MaxConnectedClientAccepted))
                    {
                        // Continue the waiting for connection of next client
                        _ServerSocket.BeginAccept(new AsyncCallback(OnClientConnect), null);
                    }
                    else
                    {
                        // Closing the listener makes the system refuse further connection attempts
                        // until OnClientDisconnected reopens it. For example, with a limit of 2,
                        // the second client closes the listener.
                        _ServerSocket.Close();
                        _AcceptingNewClients = false;
                    }
                }
            }
            catch (ObjectDisposedException)
            {
            }
            catch
            {
                // keep waiting for the next client
                try
                {
                    // The retry happens only while the server is still accepting. An
                    // ObjectDisposedException from a closed listener is caught above and ends the
                    // accept loop without a retry.
                    if ((_ServerSocket != null) && _AcceptingNewClients)
                    {
                        _ServerSocket.BeginAccept(new AsyncCallback(OnClientConnect), null);
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Number of non-empty entries in client list
        /// </summary>
        private int CountConnectedClients()
        {
            int lCount = 0;
            for (int i = 0; i < _Clients.Count; i++)
            {
                if (_Clients[i] != null)
                {
                    lCount++;
                }
            }
            return lCount;
        }

        #region Send/Receive Methods
        /// <summary>
        /// Send command to client specified
        /// </summary>
        /// <param name="pClient">client to receive data</param>
        /// <param name="pCmd">command to be sent</param>
        /// <returns>command error code</returns>
        public SocketCmdSendResult SendToClient(Socket pClient, SocketCmdBaseClass pCmd)
        {
            try
            {
                return base.Send(pClient, pCmd);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
        /// <summary>
        /// Send command to client specified (by index in Client List)
        /// </summary>
        /// <param name="pClient">client to receive data</param>
        /// <param name="pCmd">command to be sent</param>
        /// <returns>command error code</returns>
        public SocketCmdSendResult SendToClient(int pClient, SocketCmdBaseClass pCmd)
        {
            try
            {
                // An out-of-range index throws. A null slot yields a NotConnected result from the
                // base Send.
                return base.Send(_Clients[pClient], pCmd);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        /// <summary>
        /// verify if a client(socket) is alive (connected)
        /// </summary>
        /// <param name="pClient">client socket</param>
        /// <returns>client state</returns>
        public bool IsClientAlive(Socket pClient)
        {
            try
            {
                // Any acknowledge wait uses StandardReceiveTimeOut, which for the server is
                // multiplied by the client count.
                return base.IsAlive(pClient);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
        /// <summary>
        /// verify if a client(socket) is alive (connected)
        /// </summary>
        /// <param name="pClient">index of client on client list</param>
        /// <returns>client state</returns>
        public bool IsClientAlive(int pClient)
        {
            try
            {
                // A null slot gives false, because the base Send reports NotConnected for a null
                // socket.
                return base.IsAlive(_Clients[pClient]);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
        #endregion

        #region Connection/Disconnection/Logon Events

        /// <summary>
        /// Event to notify when a client is connected
        /// </summary>
        public event SocketClientConnectionEventHandler ClientConnected;
        /// <summary>
        /// Event method to notify when a client is connected
        /// </summary>
        protected virtual void OnClientConnected(SocketClientConnectionEventArgs e)
        {
            // check if at least one event is assigned
            if (ClientConnected != null)
            {
                // raise event
                ClientConnected(this,e);
            }
        }

        /// <summary>
        /// Event to notify when a client is disconnecting
        /// </summary>
        public event SocketClientConnectionEventHandler ClientDisconnecting;
        /// <summary>
        /// Event method to notify when a client is disconnecting
        /// </summary>
        protected virtual void OnClientConnecting(SocketClientConnectionEventArgs e)
        {
            // check if at least one event is assigned
            if (ClientDisconnecting != null)
            {
                // raise event
                ClientDisconnecting(this, e);
            }
        }

        /// <summary>
        /// Event to notify when a client is disconnected
        /// </summary>
        public event SocketClientConnectionEventHandler ClientDisconnected;
        /// <summary>
        /// Event method to notify when a client is disconnected
        /// </summary>
        protected virtual void OnClientDisconnected(SocketClientConnectionEventArgs e)
        {
            // check if at least one event is assigned
            if (ClientDisconnected != null)
            {
                // raise event
                ClientDisconnected(this, e);
            }

            // check if server can reopen server socket
            try
            {
                // Only a listener that was closed because the limit was reached gets reopened. The
                // count is taken after this client's slot was cleared or removed.
                if (!_AcceptingNewClients)
                {
                    if ((_MaxConnectedClientAccepted <= 0) || (CountConnectedClients() < _MaxConnectedClientAccepted))
                    {
                        // The flag is set first and then a new socket is created, because a closed
                        // Socket cannot be bound again.
                        _AcceptingNewClients = true;

                        // reopen server socket
                        // Create a TCP/IP socket. 
                        _ServerSocket = new Socket(AddressFamily.InterNetwork,
                                                    SocketType.Stream, ProtocolType.Tcp
                                                  );
                        // bind to local endpoint
                        _ServerSocket.Bind(_LocalEndPoint);
                        // start listening
                        _ServerSocket.Listen(_ServerListenBackLog);
                        _ServerSocket.Listen(_ServerListenBackLog);

                        // set to wait for connections 
                        _ServerSocket.BeginAccept(new AsyncCallback(OnClientConnect), null);
                    }
                }
            }
            catch { }
        }

        #endregion
    }
}
