/*
 * Carries a newly accepted client socket and its position in a client list to event handlers.
 */
using System.Net.Sockets;

namespace SelbeBex.HeroSocket
{
    /// <summary>
    /// Arguments for new client connection
    /// </summary>
    public class SocketClientConnectionEventArgs
    {
        #region Declarations

        public Socket NewClient;
        /// <summary>
        /// -1 means no list index was given, as with the parameterless and single-argument
        /// constructors.
        /// </summary>
        public int ClientListIndex = -1;

        #endregion
        #region Constructors

        public SocketClientConnectionEventArgs()
        {
        }
        public SocketClientConnectionEventArgs(Socket pNewClient)
        {
            NewClient = pNewClient;
        }
        public SocketClientConnectionEventArgs(Socket pNewClient, int pClientListIndex)
        {
            NewClient = pNewClient;
            ClientListIndex = pClientListIndex;
        }

        #endregion
    }
}
