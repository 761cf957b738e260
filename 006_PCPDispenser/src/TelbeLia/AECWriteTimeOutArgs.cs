using System;
using System.Windows.Forms;
using HERO_MPUSBDrv;
using VelvoVex;
using SelbeBex;

namespace TelbeLia
{
    /// <summary>
    /// Argomenti per il comando di scrittura 
    /// del TimeOut in memoria del DB
    /// </summary>
    public class AECWriteTimeOutArgs : ISaetAecWriteableArea
    {
        /// <summary>
        /// Costruttore base
        /// </summary>
        public AECWriteTimeOutArgs()
        {

        }

        #region Private Variables
        /// <summary>
        /// Both timeouts default to 20000. The board defaults to 0.
        /// </summary>
        private int _CupTimeOut = 20000;
        private int _ElevatorTimeOut = 20000;
        private int _BoardIndex;
        #endregion

        /// <summary>
        /// Imposta/Restituisce il tempo massimo atteso per vedere la cup in DS1
        /// </summary>
        /// <remarks>Valori ammissibili in step di dieci msec da [10 a 65530]</remarks>
        public int CupTimeOut
        {
            get { return _CupTimeOut; }
            // The documented range and 10 ms step are not enforced in this class.
            set { _CupTimeOut = value; }
        }

        /// <summary>
        /// Imposta/Restituisce l’intervallo massimo, in centesimi di secondo, atteso fra un interrupt e 
        /// l’altro per considerare valido il controllo del tappetino elevatore
        /// </summary>
        /// <remarks>Valori ammissibili in step di dieci msec da [10 a 65530]</remarks>
        public int ElevatorTimeOut
        {
            get { return _ElevatorTimeOut; }
            // The documented range and 10 ms step are not enforced in this class.
            set { _ElevatorTimeOut = value; }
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
                // The cup timeout goes first and the elevator timeout second, one double word
                // each, for four Modbus words.
                _MemoryWordList.AddDoubleWord(_CupTimeOut);
                _MemoryWordList.AddDoubleWord(_ElevatorTimeOut);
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
				// Each value gets two bytes here: cup at bytes 0 to 1 and elevator at 2 to 3. The
				// documented maximum of 65530 fits in two bytes.
				_MPUSBWriteAreaArgs.SetIntInSubByteArray(_CupTimeOut, 0, 2);
				_MPUSBWriteAreaArgs.SetIntInSubByteArray(_ElevatorTimeOut, 2, 2);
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
                return 4;
            }
        }

        public int ModBusAECVStartingAddress
        {
            get { return 28; }
        }

        #endregion

        #region ICloneable Membri di

        public object Clone()
        {
            // MemberwiseClone is enough because every field is an int.
            try
            {
                //Tipi valore
                return this.MemberwiseClone();
            }
            catch (Exception ex) { throw ex; };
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
            get { return 0xF8; }
        }

        public int SAETNOfBytes
        {
            get { return 4; }
        }

        #endregion
    }
}
