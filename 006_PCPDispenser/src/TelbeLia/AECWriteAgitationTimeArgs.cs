using System;
using System.Windows.Forms;
using HERO_MPUSBDrv;
using VelvoVex;
using SelbeBex;

namespace TelbeLia
{
    /// <summary>
    /// Argomenti per il comando di scrittura 
    /// del Agitation Time in memoria del DB
    /// </summary>
    public class AECWriteAgitationTimeArgs : ISaetAecWriteableArea
    {
        /// <summary>
        /// Costruttore base
        /// </summary>
        public AECWriteAgitationTimeArgs() :
            this(60000, 7200000, 0)
        {

        }

        /// <summary>
        /// Costruttore base con indice della scheda
        /// </summary>
        public AECWriteAgitationTimeArgs(int pBoardIndex) :
            this(60000, 7200000, pBoardIndex)
        {

        }

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="pTimeOnMSec">Tempo tempo On all'interno del quale si verifica lo sparo (msec)</param>
        /// <param name="pTimeOffMSec">Tempo tempo Off (msec)</param>
        public AECWriteAgitationTimeArgs(int pTimeOnMSec, int pTimeOffMSec) :
            this(pTimeOnMSec, pTimeOffMSec, 0)
        {

        }

        #region Private Variables
        /// <summary>
        /// Every constructor overwrites these fields. The chained constructors default BoardIndex
        /// to 0, not -1.
        /// </summary>
        private int _TimeOnMSec = 60000;
        private int _TimeOffMSec = 7200000;
        private int _BoardIndex = -1;
        #endregion

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="pTimeOnMSec">Tempo tempo On all'interno del quale si verifica lo sparo (msec)</param>
        /// <param name="pTimeOffMSec">Tempo tempo Off (msec)</param>
        /// <param name="pBoardIndex">Indice scheda</param>
        public AECWriteAgitationTimeArgs(int pTimeOnMSec, int pTimeOffMSec, int pBoardIndex)
        {
            _TimeOffMSec = pTimeOffMSec;
            _TimeOnMSec = pTimeOnMSec;
            _BoardIndex = pBoardIndex;
        }


        /// <summary>
        /// Tempo tempo On all'interno del quale si verifica lo sparo (msec)
        /// </summary>
        public int TimeOnMSec
        {
            get { return _TimeOnMSec; }
            set { _TimeOnMSec = value; }
        }

        /// <summary>
        /// Tempo tempo Off (msec). 
        /// In memoria le ultime due cifre vengono sostituite dal numero della scheda cui si riferisce l’informazione.
        /// </summary>
        public int TimeOffMSec
        {
            get { return _TimeOffMSec; }
            set { _TimeOffMSec = value; }
        }

        /// <summary>
        /// Tempo tempo On all'interno del quale si verifica lo sparo (msec)
        /// </summary>
        public int MemoryTimeOnMSec
        {
            // The On time is stored unchanged; only the Off time carries the board number.
            get { return _TimeOnMSec; }
        }

        /// <summary>
        /// Tempo tempo Off (msec)
        /// </summary>
        public int MemoryTimeOffMSec
        {
            // The last two digits are replaced by BoardIndex + 1, so Off times lose any resolution
            // below 100 ms.
            get { return GetMemoryTimeOffMSec(_TimeOffMSec, _BoardIndex); }
        }

        /// <summary>
        /// Indice scheda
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
                // On comes first and Off second, two double words filling the four Modbus words.
                _MemoryWordList.AddDoubleWord(MemoryTimeOnMSec);
                _MemoryWordList.AddDoubleWord(MemoryTimeOffMSec);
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
                // On occupies bytes 0 to 3 and Off bytes 4 to 7, filling the 8 bytes of
                // SAETNOfBytes.
                _MPUSBWriteAreaArgs.SetIntInSubByteArray(MemoryTimeOnMSec, 0, 4);
                _MPUSBWriteAreaArgs.SetIntInSubByteArray(MemoryTimeOffMSec, 4, 4);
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
            get { return 2; }
        }

        #endregion

        /// <summary>
        /// Dal valore scritto in memoria ricava l'indice della scheda
        /// e lo restituisce
        /// </summary>
        public static int GetBoardIndex(int pMemoryTimeOffMSec)
        {
            try
            {
                int _BoardIndex = 0;
                // This is the inverse of GetMemoryTimeOffMSec. For example, 7200001 gives "01",
                // which gives 1, which gives index 0.
                string _StringMemoryTimeOffMSec = pMemoryTimeOffMSec.ToString();

                // A single-digit value gets one leading zero so the two-character Substring below
                // cannot start at a negative position. For example, 5 becomes "05".
                if (_StringMemoryTimeOffMSec.Length < 4)
                    _StringMemoryTimeOffMSec = "0" + _StringMemoryTimeOffMSec;

                _StringMemoryTimeOffMSec = _StringMemoryTimeOffMSec.Substring(_StringMemoryTimeOffMSec.Length - 2, 2);
                _BoardIndex = int.Parse(_StringMemoryTimeOffMSec);
                // The stored number is the index plus one, so "00" decodes to -1, the unassigned
                // board.
                _BoardIndex--;

                return _BoardIndex;
            }
            catch (Exception ex) { throw ex; }
        }

        /// <summary>
        /// Dal tempo Off e dall'indice della scheda ricava il valore da scrivere in memoria
        /// e lo restituisce
        /// </summary>
        public static int GetMemoryTimeOffMSec(int pTimeOffMSec, int pBoardIndex)
        {
            try
            {
                int _ResultMemoryTimeOffMSec = 0;

                string _SrtingTimeOffMSec = pTimeOffMSec.ToString();
                // The board index is stored plus one, so index -1 is stored as "00". Indexes below
                // -1 put a minus sign among the digits, and int.Parse then throws FormatException.
                string _StringBoardIndex = (pBoardIndex + 1).ToString();

                // Only indexes -1 to 98 fit in two digits. Index 99 gives "100" and throws.
                if (_StringBoardIndex.Length > 2)
                    throw new IndexOutOfRangeException();

                while (_StringBoardIndex.Length < 2)
                    _StringBoardIndex = "0" + _StringBoardIndex;

                // Padding to four digits guarantees that two leading digits survive the
                // replacement. For example, 5 and index 0 give "0005", which becomes "0001", which
                // is 1.
                while (_SrtingTimeOffMSec.Length < 4)
                    _SrtingTimeOffMSec = "0" + _SrtingTimeOffMSec;

                // For example, 7200000 with index 0 gives "72000" + "01", which is 7200001.
                _SrtingTimeOffMSec = _SrtingTimeOffMSec.Substring(0, _SrtingTimeOffMSec.Length - 2) + _StringBoardIndex;
                _ResultMemoryTimeOffMSec = int.Parse(_SrtingTimeOffMSec);
                return _ResultMemoryTimeOffMSec;
            }
            catch (Exception ex) { throw ex; }
        }

        #region ICloneable Membri di

        public object Clone()
        {
            try
            {
                //Tutti tipi valore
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
            get { return 0x87; }
        }

        public int SAETNOfBytes
        {
            get { return 8; }
        }

        #endregion
    }
}
