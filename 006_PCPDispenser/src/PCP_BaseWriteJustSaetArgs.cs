using System;
using VelvoVex;
using HERO_MPUSBDrv;

namespace TelbeLia
{
    /// <summary>
    /// Base class for write areas that exist only in SAET.
    /// </summary>
    public class PCPBaseWriteJustSaetArgs : ISaetAecWriteableArea
    {
        #region Fields

        private int _BoardIndex;

        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the class PCPBaseWriteJustSaetArgs.
        /// </summary>
        public PCPBaseWriteJustSaetArgs()
            : this(0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the class PCPBaseWriteJustSaetArgs.
        /// </summary>
        public PCPBaseWriteJustSaetArgs(int pBoardIndex)
        {
            _BoardIndex = pBoardIndex;
        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets or sets the value of root board index.
        /// </summary>
        public virtual int BoardIndex
        {
            get { return _BoardIndex; }
            set { _BoardIndex = value; }
        }

        #endregion
        #region ISaetAecWriteableArea Members

        /// <summary>
        /// Composes the args to a MemoryWordList.
        /// </summary>
        /// <returns>Returns the MemoryWordList.</returns>
        public MemoryWordList ToAECMemoryWordList()
        {
            // This type has only a SAET area (AECAvailable is false), so the AEC members throw
            // NotImplementedException.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Composes the args to a MPUSBWriteAreaArgs.
        /// </summary>
        /// <returns>Returns the MPUSBWriteAreaArgs</returns>
        public virtual MPUSBWriteAreaArgs ToMPUSBWriteAreaArgs()
        {
            // Subclasses override this together with SAETAddress and SAETNOfBytes. The base
            // defines no SAET area.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets a value representing the id of the word area the ModBus command instructs to write in.
        /// </summary>
        public int ModBusStartingAddress
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Gets a value representing the amount of words written when a ModBus command is sent.
        /// </summary>
        public int ModBusNOfWords
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Gets a value representing the real word address of the byte area where the data is placed.
        /// </summary>
        public int ModBusAECVStartingAddress
        {
            get { throw new NotImplementedException(); }
        }

        #endregion
        #region ICloneable Members

        /// <summary>
        /// Returns a copy of this object.
        /// </summary>
        /// <returns>Return an object copy.</returns>
        public object Clone()
        {
            try
            {
                // MemberwiseClone keeps the runtime type, so a subclass clones as itself. Array
                // fields added by a subclass are shared with the copy, not duplicated.
                return this.MemberwiseClone();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Gets a value indicationg if this data is also available in AEC.
        /// </summary>
        public bool AECAvailable
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicationg if this data is also available in SAET.
        /// </summary>
        public bool SAETAvailable
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value representing the real byte address of the byte area where the data is placed.
        /// </summary>
        public virtual int SAETAddress
        {
            // 0 address and 0 length mean no area; subclasses supply the real values.
            get { return 0; }
        }

        /// <summary>
        /// Gets a value representing the number of bytes of the area where the data is written in SAET.
        /// </summary>
        public virtual int SAETNOfBytes
        {
            get { return 0; }
        }

        #endregion
    }
}
