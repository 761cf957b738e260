/*
 * Carries the address and on/off state for a single-bit write. The fields are protected and the
 * properties virtual, so derived classes can change how the values are stored.
 */
namespace VelvoVex
{
    public class WriteSingleBitArgs
    {
        protected bool _BitStatus;
        protected int _StartingAddress;


        /// <summary>
        /// Leaves the address at 0 and the bit false.
        /// </summary>
        public WriteSingleBitArgs()
        {
        }


        /// <summary>
        /// The bit defaults to false.
        /// </summary>
        public WriteSingleBitArgs(int pStartingAddress) : this(pStartingAddress, false)
        {
        }


        public WriteSingleBitArgs(int pStartingAddress, bool pBitStatus)
        {
            _BitStatus = pBitStatus;
            _StartingAddress = pStartingAddress;
        }


        public virtual bool BitStatus
        {
            set
            {
                _BitStatus = value;
            }

            get
            {
                return _BitStatus;
            }
        }


        public virtual int StartingAddress
        {
            set
            {
                _StartingAddress = value;
            }

            get
            {
                return _StartingAddress;
            }
        }
    }
}
