/*
 * Holds a single start flag for one board and writes it as the integer 1 or 0. The value goes
 * either into one double word in a Modbus word list at AEC address 21 or into a one-byte SAET area
 * at 0x7E. The parameterless constructor keeps the field defaults, a true flag and board 0. The
 * other constructor sets both from its arguments.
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
    /// del StartDispensing in memoria del DB
    /// </summary>
    public class AECWriteStartDispensingArgs : ISaetAecWriteableArea
    {
        /// <summary>
        /// Costruttore base
        /// </summary>
        public AECWriteStartDispensingArgs()
        {

        }

        /// <summary>
        /// Costruttore con indice scheda
        /// </summary>
        /// <param name="pStartDispensing">Inizia dispensing?</param>
        /// <param name="pBoardIndex">Indice scheda</param>
        public AECWriteStartDispensingArgs(bool pStartDispensing, int pBoardIndex)
        {
            // Field initializers run before this body, so these assignments override the default
            // true flag and the implicit 0 board index.
            _StartDispensing = pStartDispensing;
            _BoardIndex = pBoardIndex;
        }

        #region Private Variables
        /// <summary>
        /// No initializer, so the parameterless constructor leaves board index 0.
        /// </summary>
        private int _BoardIndex;
        /// <summary>
        /// True by default, so an instance built without arguments serializes to 1.
        /// </summary>
        private bool _StartDispensing = true;
        #endregion

        /// <summary>
        /// False: Inizia la ricetta indicata dal protocollo LIS1/M2
        /// True: Inizia la ricetta in attesa
        /// </summary>
        public bool StartDispensing
        {
            get { return _StartDispensing; }
            set { _StartDispensing = value; }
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
                // Maps true to 1 and false to 0. ToMPUSBWriteAreaArgs uses the same mapping, so
                // both serializations carry the same number.
                _MemoryWordList.AddDoubleWord(_StartDispensing ? 1 : 0);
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
				// One byte, as given by SAETNOfBytes, is enough for 0 or 1.
				_MPUSBWriteAreaArgs.SetIntInSubByteArray(_StartDispensing ? 1 : 0, 0, SAETNOfBytes);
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
                return 2;
            }
        }

        public int ModBusAECVStartingAddress
        {
            get { return 21; }
        }

        #endregion

        #region ICloneable Membri di

        /// <summary>
        /// The fields are an int and a bool, so a shallow copy is independent of the original.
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
            get { return 0x7E; }
        }

        public int SAETNOfBytes
        {
            get { return 1; }
        }

        #endregion
    }
}
