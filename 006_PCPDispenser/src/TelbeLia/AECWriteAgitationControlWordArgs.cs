using System;
using System.Windows.Forms;
using HERO_MPUSBDrv;
using VelvoVex;
using SelbeBex;

namespace TelbeLia
{
    /// <summary>
    /// Argomenti per il comando di scrittura 
    /// del Agitation Control Word in memoria del DB
    /// </summary>
    public class AECWriteAgitationControlWordArgs : ISaetAecWriteableArea
    {
        /// <summary>
        /// Numero dei flag in _AgitationControlWordFlag
        /// </summary>
        public static int FlagCount = 4;

        /// <summary>
        /// Agitation Control Word
        /// </summary>
        private int _AgitationControlWord = 0x0000;
        /// <summary>
        /// Agitation Control Word scomposta in boolean
        /// </summary>
        private bool[] _AgitationControlWordFlag = new bool[FlagCount];

        /// <summary>
        /// Costruttore base
        /// </summary>
        public AECWriteAgitationControlWordArgs() :
            this(false, false, true)
        {

        }

        /// <summary>
        /// Costruttore con modalità automatico e manuale abilitati
        /// </summary>
        /// <param name="pIsInAutomaticMode">Controllo spari eseguito in modalità automatico?</param>
        /// <param name="pManualEnabled">Abilitazione per funzioni manuali</param>
        public AECWriteAgitationControlWordArgs(bool pIsInAutomaticMode, bool pManualEnabled) :
            this(pIsInAutomaticMode, pManualEnabled, true)
        {

        }

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="pIsInAutomaticMode">Controllo spari eseguito in modalità automatico?</param>
        /// <param name="pManualEnabled">Abilitazione per funzioni manuali</param>
        /// <param name="pAutomaticEnabled">Abilitazione per funzioni automatiche</param>
        public AECWriteAgitationControlWordArgs(bool pIsInAutomaticMode,
            bool pManualEnabled, bool pAutomaticEnabled)
        {
            try
            {
                // Every flag starts false, so any flag not set below stays false in the packed
                // word.
                _AgitationControlWordFlag = new bool[FlagCount];
                // The enum values are used as array indexes and must be below FlagCount, or an
                // IndexOutOfRangeException is thrown.
                _AgitationControlWordFlag[(int)E_AECAgitationControlWord.IsInAutomaticMode] = pIsInAutomaticMode;
                _AgitationControlWordFlag[(int)E_AECAgitationControlWord.ManualEnabled] = pManualEnabled;
                _AgitationControlWordFlag[(int)E_AECAgitationControlWord.AutomaticEnabled] = pAutomaticEnabled;

                //Azzero sempre flag mantenimento per evitare attivazione con reset AEC
                _AgitationControlWordFlag[(int)E_AECAgitationControlWord.Maintainment] = false;

                // The int word and the flag array must describe the same bits. Every mutator
                // recomputes one from the other.
                _AgitationControlWord = Conversion.BoolBitArrayToInt(_AgitationControlWordFlag);
            }
            catch (Exception ex) { throw ex; }
        }

        #region Private Variables
        /// <summary>
        /// -1 is the default used when no board has been assigned.
        /// </summary>
        private int _BoardIndex = -1;
        #endregion

        /// <summary>
        /// Agitation Control Word
        /// </summary>
        public int AgitationControlWord
        {
            get { return _AgitationControlWord; }
            set
            {
                // Unlike the constructor, this setter does not force the Maintainment flag to
                // false. The array is rebuilt with FlagCount entries, and the next SetFlag
                // recomputes the word from that array only.
                _AgitationControlWord = value;
                _AgitationControlWordFlag = Conversion.IntToBoolBitArray(_AgitationControlWord, FlagCount);
            }
        }

        /// <summary>
        /// Agitation Control Word scomposta in boolean
        /// </summary>
        public bool[] AgitationControlWordFlag
        {
            // Returns the internal array itself, not a copy. Changing its elements directly leaves
            // AgitationControlWord stale until SetFlag or one of the setters runs.
            get { return _AgitationControlWordFlag; }
            set
            {
                // The caller's array is kept by reference and its length is not checked. A shorter
                // array makes GetFlag and SetFlag throw for the higher indexes.
                _AgitationControlWordFlag = value;
                _AgitationControlWord = Conversion.BoolBitArrayToInt(_AgitationControlWordFlag);
            }
        }

        /// <summary>
        /// Utilizza il quattordicesimo bit della parola di stato, 
        /// che viene aggiornato in base alla modalità di esecuzione del servizio 
        /// sulle elettronica di controllo sparo. 
        /// In modalità manuale, il quattordicesimo bit della parola di stato non viene aggiornato.
        /// </summary>
        public bool IsInAutomaticMode
        {
            get { return GetFlag(E_AECAgitationControlWord.IsInAutomaticMode); }
            set { SetFlag(E_AECAgitationControlWord.IsInAutomaticMode, value); }
        }

        /// <summary>
        /// Utilizza il secondo bit (identificato a livello logico con il valore 1) 
        /// della parola di controllo come abilitazione per la gestione di funzioni manuali sulle 
        /// elettronica di controllo sparo. 
        /// In caso abilitato, bit impostro a 1, non viene accettato alcun comando manuale.
        /// </summary>
        public bool ManualEnabled
        {
            get { return GetFlag(E_AECAgitationControlWord.ManualEnabled); }
            set { SetFlag(E_AECAgitationControlWord.ManualEnabled, value); }
        }

        /// <summary>
        /// Utilizza il terzo bit (identificato a livello logico con il valore 2) della parola di controllo 
        /// come abilitazione per la gestione di funzioni programmate sulle 
        /// elettronica di controllo sparo. 
        /// La normale funzionalità del sistema di lavaggio prevede l’utilizzo di questo bit in modalità on.
        /// </summary>
        public bool AutomaticEnabled
        {
            get { return GetFlag(E_AECAgitationControlWord.AutomaticEnabled); }
            set { SetFlag(E_AECAgitationControlWord.AutomaticEnabled, value); }
        }

        /// <summary>
        /// Indice scheda
        /// </summary>
        public int BoardIndex
        {
            get { return _BoardIndex; }
            set { _BoardIndex = value; }
        }

        /// <summary>
        /// Ottiene valore di un bit della parola
        /// </summary>
        /// <param name="pIndex">Indice</param>
        /// <returns>Valore</returns>
        public bool GetFlag(E_AECAgitationControlWord pIndex)
        {
            try
            {
                // Throws IndexOutOfRangeException when the enum value is not below the array
                // length.
                return _AgitationControlWordFlag[(int)pIndex];
            }
            catch (Exception ex) { throw ex; }
        }

        /// <summary>
        /// Imposta valore di un bit della parola
        /// </summary>
        /// <param name="pIndex">Indice</param>
        /// <param name="pValue">Valore</param>
        public void SetFlag(E_AECAgitationControlWord pIndex, bool pValue)
        {
            try
            {
                _AgitationControlWordFlag[(int)pIndex] = pValue;
                // After each single flag change, the word is rebuilt so that both representations
                // stay equal.
                _AgitationControlWord = Conversion.BoolBitArrayToInt(_AgitationControlWordFlag);
            }
            catch (Exception ex) { throw ex; }
        }

        #region ISaetAecWriteableArea Membri di

        public MemoryWordList ToAECMemoryWordList()
        {
            try
            {
                MemoryWordList _MemoryWordList = new MemoryWordList();
                // A single double word matches the ModBusNOfWords value of 2.
                _MemoryWordList.AddDoubleWord(_AgitationControlWord);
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
				// The word is written into SAETNOfBytes bytes, one byte here, starting at offset
				// 0.
				_MPUSBWriteAreaArgs.SetIntInSubByteArray(_AgitationControlWord, 0, SAETNOfBytes);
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
            get { return 7; }
        }

        #endregion

        #region ICloneable Membri di

        public object Clone()
        {
            try
            {
                // Starts from the default constructor and assigns the word, so the clone gets its
                // own flag array. MemberwiseClone would have shared this instance's array.
                AECWriteAgitationControlWordArgs _Clone = new AECWriteAgitationControlWordArgs();
                // Assigning the word overwrites every flag the default constructor set, including
                // AutomaticEnabled.
                _Clone.AgitationControlWord = _AgitationControlWord;
                _Clone.BoardIndex = _BoardIndex;

                return _Clone;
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
            get { return 0x7F; }
        }

        public int SAETNOfBytes
        {
            get { return 1; }
        }

        #endregion
    }
}
