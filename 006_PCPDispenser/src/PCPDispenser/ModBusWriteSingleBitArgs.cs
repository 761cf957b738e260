namespace TelbeLia
{
    /// <summary>
    /// Sets the inherited _StartingAddress and _BitStatus fields of VelvoVex.WriteSingleBitArgs.
    /// </summary>
    public class ModBusWriteSingleBitArgs : VelvoVex.WriteSingleBitArgs
    {
        public ModBusWriteSingleBitArgs()
        { }

        /// <summary>
        /// Chains to the two-argument constructor, so the bit to write is false.
        /// </summary>
        public ModBusWriteSingleBitArgs(int pStartingAddress)
            : this(pStartingAddress, false)
        { }

        public ModBusWriteSingleBitArgs(int pStartingAddress, bool pBitStatus)
        {
            _BitStatus = pBitStatus;
            _StartingAddress = pStartingAddress;
        }
    }
}
