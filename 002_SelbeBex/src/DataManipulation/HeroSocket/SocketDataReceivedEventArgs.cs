using System;
using System.Net.Sockets;

namespace SelbeBex.HeroSocket
{
    /// <summary>
    /// Class used as parameter for events that report a socket data reception.
    /// </summary>
    public class SocketDataReceivedEventArgs
    {
        #region Declarations

        Socket _FromSocket;
        byte[] _DataBuffer;
        /// <summary>
        /// Starts as an empty command, so it is not null unless replaced.
        /// </summary>
        SocketCmdBaseClass _Command = new SocketCmdBaseClass();
        /// <summary>
        /// Local time at construction, not at the arrival of later chunks.
        /// </summary>
        DateTime _ReceivedDateTime = DateTime.Now;

        #endregion
        #region Properties

        /// <summary>
        /// Socket from which data was received.
        /// It is used to know from which socket the data was sent.
        /// </summary>
        public System.Net.Sockets.Socket FromSocket
        {
            get { return _FromSocket; }
            set
            {
                try
                {
                    _FromSocket = value;
                    // Setting the socket allocates a fresh buffer of its ReceiveBufferSize,
                    // replacing any buffer set earlier, so set FromSocket before DataBuffer. A
                    // null socket throws here after the field has already been assigned.
                    _DataBuffer = new byte[_FromSocket.ReceiveBufferSize];
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }
        /// <summary>
        /// Bytes that came from socket
        /// </summary>
        public byte[] DataBuffer
        {
            get { return _DataBuffer; }
            set { _DataBuffer = value; }
        }
        /// <summary>
        /// Small class that stores the data of a complete command that came from socket.
        /// </summary>
        public SocketCmdBaseClass Command
        {
            get { return _Command; }
            set { _Command = value; }
        }
        /// <summary>
        /// Time of reception of data from socket
        /// </summary>
        public DateTime ReceivedDateTime
        {
            get { return _ReceivedDateTime; }
            set { _ReceivedDateTime = value; }
        }

        #endregion
        #region Constructors

        public SocketDataReceivedEventArgs()
        {
        }
        public SocketDataReceivedEventArgs(Socket pFromSocket)
        {
            this.FromSocket = pFromSocket;
        }

        #endregion
    }
}
