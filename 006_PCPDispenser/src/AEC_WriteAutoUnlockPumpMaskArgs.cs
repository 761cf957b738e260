using System;
using VelvoVex;
using HERO_MPUSBDrv;

namespace TelbeLia
{
    /// <summary>
    /// Auto-unlock pump mask. It is written to AEC only: SAETAvailable is false, so only the ModBus
    /// members apply.
    /// </summary>
    public class AECWriteAutoUnlockPumpMaskArgs : ISaetAecWriteableArea
    {
        #region Fields
        
        private int _AutoUnlockPumpMask;
        /// <summary>
        /// The board index is -1 until a caller assigns one.
        /// </summary>
        private int _BoardIndex = -1;

        #endregion
        #region Properties

        /// <summary>
        /// Gets or sets the value of AutoUnlockPumpMask.
        /// </summary>
        public int AutoUnlockPumpMask
        {
            get { return _AutoUnlockPumpMask; }
            set { _AutoUnlockPumpMask = value; }
        }

        /// <summary>
        /// Gets or sets the value of root board index.
        /// </summary>
        public int BoardIndex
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
            try
            {
                MemoryWordList lResult = new MemoryWordList();
                // The whole mask goes out as one double word, which is why ModBusNOfWords is 2.
                lResult.AddDoubleWord(_AutoUnlockPumpMask);

                return lResult;


            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        
        public MPUSBWriteAreaArgs ToMPUSBWriteAreaArgs()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets a value representing the id of the word area the ModBus command instructs to write in.
        /// </summary>
        public int ModBusStartingAddress
        {
            get
            {
                // The ModBus address is derived from ModBusAECVStartingAddress, so changing 26
                // moves both.
                return AECModBusAddressConversion.GetModBusStartingAddress(ModBusAECVStartingAddress);
            }
        }

        /// <summary>
        /// Gets a value representing the amount of words written when a ModBus command is sent.
        /// </summary>
        public int ModBusNOfWords
        {
            // Two words hold the single double word built in ToAECMemoryWordList; keep the two in
            // step.
            get { return 2; }
        }

        /// <summary>
        /// Gets a value representing the real word address of the byte area where the data is placed.
        /// </summary>
        public int ModBusAECVStartingAddress
        {
            get { return 26; }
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
                // A shallow copy is a full copy here because every field is an int.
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
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicationg if this data is also available in SAET.
        /// </summary>
        public bool SAETAvailable
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value representing the real byte address of the byte area where the data is placed.
        /// </summary>
        public int SAETAddress
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Gets a value representing the number of bytes of the area where the data is written in SAET.
        /// </summary>
        public int SAETNOfBytes
        {
            get { throw new NotImplementedException(); }
        }


        #endregion
    }
}
