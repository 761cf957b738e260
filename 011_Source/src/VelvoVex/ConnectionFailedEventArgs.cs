namespace VelvoVex
{
    /// <summary>
    /// Both are public fields. Retry starts false and ShowConnectionSettongsWindows starts true.
    /// </summary>
    public class ConnectionFailedEventArgs
    {
        /// <summary>
        /// If is True the Connection Settings Windows will show.
        /// </summary>
        public bool ShowConnectionSettongsWindows = true;  
        /// <summary>
        /// Setted with connection Socket-Error in VirtualConnection.
        /// </summary>
        public bool Retry;
    }
}
