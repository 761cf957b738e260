/*
 * Carries a single counter value for one board and serializes it in one of two ways. It becomes
 * either one double word in a Modbus memory word list at AEC address 113, or a four-byte SAET area
 * at 0xF3 through ToMPUSBWriteAreaArgs. Both paths write the same stored int. The SAET path takes
 * both its address and its length from SAETAddress and SAETNOfBytes, so the area size and the
 * bytes filled agree.
 */
using System;
using System.Windows.Forms;
using HERO_MPUSBDrv;
using VelvoVex;
using SelbeBex;

namespace TelbeLia
{
    /// <summary>
    /// Argomenti per il comando di scrittura 
    /// del FreeRunningCounter in memoria del DB
    /// </summary>
    public class AECWriteFreeRunningCounterArgs : ISaetAecWriteableArea
    {
        /// <summary>
        /// Costruttore base
        /// </summary>
        public AECWriteFreeRunningCounterArgs()
        {

        }

        #region Private Variables
        /// <summary>
        /// Starts at 0 and is never range-checked; a negative value passes unchanged to both
        /// serializations.
        /// </summary>
        private int _FreeRunningCounter;
        private int _BoardIndex = -1;
        #endregion

        /// <summary>
        /// Imposta/Restituisce il valore del contatore cicli di sparo
        /// </summary>
        public int FreeRunningCounter
        {
            get { return _FreeRunningCounter; }
            set { _FreeRunningCounter = value; }
        }

        /// <summary>
        /// Indice scheda interessata
        /// </summary>
        public int BoardIndex
        {
            get { return _BoardIndex; }
            set { _BoardIndex = value; }
        }

        #region ISaetAecWriteableArea Membri di

        public MemoryWordList ToAECMemoryWordList()
        {
            try
            {
                MemoryWordList _MemoryWordList = new MemoryWordList();
                _MemoryWordList.AddDoubleWord(_FreeRunningCounter);
                return _MemoryWordList;
            }
            catch (Exception ex) { throw ex; }
        }

        public MPUSBWriteAreaArgs ToMPUSBWriteAreaArgs()
        {
            try
            {
                MPUSBWriteAreaArgs _MPUSBWriteAreaArgs =
					new MPUSBWriteAreaArgs(SAETAddress, SAETNOfBytes);
				// Fills bytes 0 through 3, the full length given by SAETNOfBytes, so the whole int
				// goes into the area.
				_MPUSBWriteAreaArgs.SetIntInSubByteArray(_FreeRunningCounter, 0, SAETNOfBytes);
                return _MPUSBWriteAreaArgs;
            }
            catch (Exception ex) { throw ex; }
        }

        #endregion

        #region IGetAECAddress Membri di

        public int ModBusStartingAddress
        {
            get
            {
                return AECModBusAddressConversion.GetModBusStartingAddress(ModBusAECVStartingAddress);
            }
        }

        public int ModBusNOfWords
        {
            get
            {
                // Two words hold the single double word that ToAECMemoryWordList adds.
                return 2;
            }
        }

        public int ModBusAECVStartingAddress
        {
            get { return 113; }
        }

        #endregion

        #region ICloneable Membri di

        /// <summary>
        /// Both fields are ints, so a shallow copy is independent of the original.
        /// </summary>
        public object Clone()
        {
            try
            {
                //Tipi valore
                return this.MemberwiseClone();
            }
            catch (Exception ex) { throw ex; }
        }

        #endregion

        #region ISaetAecWriteableArea Membri di

        public bool AECAvailable
        {
            get { return true; }
        }

        #endregion

        #region IGetSAETAddress Membri di

        public bool SAETAvailable
        {
            get { return true; }
        }

        public int SAETAddress
        {
            get { return 0xF3; }
        }

        public int SAETNOfBytes
        {
            get { return 4; }
        }

        #endregion
    }
}
