/*
 * Holds the maximum number of pumps allowed to run together on one board. It serializes the value
 * as one double word in a Modbus word list at AEC address 111, or as a one-byte SAET area at 0xF7.
 * The setter keeps the value in 1..16, and since 16 fits in a byte, the one-byte SAET form holds
 * every value the setter allows.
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
    /// del MaxSimultaneous in memoria del DB
    /// </summary>
    public class AECWriteMaxSimultaneousArgs : ISaetAecWriteableArea
    {
        /// <summary>
        /// Costruttore base
        /// </summary>
        public AECWriteMaxSimultaneousArgs()
        {

        }

        #region Private Variables
        /// <summary>
        /// The default of 4 lies inside the 1..16 range the setter enforces.
        /// </summary>
        private int _MaxSimultaneous = 4;
        private int _BoardIndex = -1;
        #endregion

        /// <summary>
        /// Imposta/Restituisce il numero massimo di pompini che possono funzionare contemporaneamente
        /// </summary>
        /// <remarks>Valori ammissibili da [1 a 16]</remarks>
        public int MaxSimultaneous
        {
            get { return _MaxSimultaneous; }
            set
            {
                // Clamps instead of rejecting: 0 or any negative number becomes 1 and 20 becomes
                // 16, so no exception reaches the caller.
                _MaxSimultaneous = value;
                if (_MaxSimultaneous < 1)
                    _MaxSimultaneous = 1;
                if (_MaxSimultaneous > 16)
                    _MaxSimultaneous = 16;
            }
        }

        /// <summary>
        /// Indice della scheda interessata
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
                _MemoryWordList.AddDoubleWord(_MaxSimultaneous);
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
				// Only byte 0 is filled, the single byte given by SAETNOfBytes.
				_MPUSBWriteAreaArgs.SetIntInSubByteArray(_MaxSimultaneous, 0, SAETNOfBytes);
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
                // Two words cover the one double word that ToAECMemoryWordList adds, even though
                // the value never exceeds 16 after a set.
                return 2;
            }
        }

        public int ModBusAECVStartingAddress
        {
            get { return 111; }
        }

        #endregion

        #region ICloneable Membri di

        /// <summary>
        /// Both fields are ints, so MemberwiseClone yields an independent copy.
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
            get { return 0xF7; }
        }

        public int SAETNOfBytes
        {
            get { return 1; }
        }

        #endregion
    }
}
