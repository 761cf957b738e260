/*
 * Holds one board's settings control word and keeps it in step with a per-bit flag array. Callers
 * can change the value as a whole integer or one flag at a time, and each setter that touches one
 * form rebuilds the other through VelvoVex.Conversion. The same integer is packed for either
 * transport: as one double word for the AEC ModBus path, or as two bytes at SAET address 4 for the
 * MPUSB path.
 */
using System;
using VelvoVex;
using HERO_MPUSBDrv;

namespace TelbeLia
{
    public class AECWriteSettingsControlWordArgs : ISaetAecWriteableArea, ICloneable
    {
        #region Public Const and Readonly

        /// <summary>
        /// This field is public, static and writable. Each new instance sizes its initial flag
        /// array from it, and the setters pass it to the bit conversions, so both read whatever
        /// value it holds at the time they run.
        /// </summary>
        public static int FlagCount = 15;
        #endregion // Public Const and Readonly

        #region Private Fields

        private int _SettingsControlWord;
        private bool[] _SettingsControlWordFlag = new bool[FlagCount];
        private int _BoardIndex;

        #endregion // Private Fields

        #region Public Properties

        /// <summary>
        /// Usata per inizializzare SettingsControlWord
        /// </summary>
        public int SettingsControlWord
        {
            get
            {
                return _SettingsControlWord;
            }
            set
            {
                _SettingsControlWord = value;
                // Replaces the whole flag array with a new one built from the value. An array
                // obtained earlier from SettingsControlWordFlag then no longer reflects this
                // object.
                _SettingsControlWordFlag = Conversion.IntToBoolBitArray(_SettingsControlWord, FlagCount);
            }
        }
        public bool[] SettingsControlWordFlag
        {
            get
            {
                return _SettingsControlWordFlag;
            }
            set
            {

                // The caller's array is stored by reference, not copied. Later edits to that array
                // change the flags seen here, but _SettingsControlWord stays the same until
                // SetFlag or one of the setters runs again.
                _SettingsControlWordFlag = value;
                 _SettingsControlWord = Conversion.BoolBitArrayToInt(_SettingsControlWordFlag);
            }
        }
        public int BoardIndex
        {
            get
            {
                return _BoardIndex;
            }
            set
            {
                _BoardIndex = value;
            }
        }

        #endregion // Public Properties

        #region Public Methods

        public bool GetFlag(E_AECSettingsControlWord pIndex)
        {
            try
            {
                return _SettingsControlWordFlag[(int)pIndex];
            }
            catch (Exception Ex)
            {
                
                throw (Ex);
            }
        }
        public void SetFlag(E_AECSettingsControlWord pIndex, bool pValue)
        {
            try
            {
                // An enum value past the end of the array throws IndexOutOfRangeException, which
                // the catch rethrows. The integer is recomputed after every single flag change, so
                // the two forms stay in step.
                _SettingsControlWordFlag[(int)pIndex] = pValue;
                _SettingsControlWord = Conversion.BoolBitArrayToInt(_SettingsControlWordFlag);
            }
            catch (Exception Ex)
            {
                
                throw (Ex);
            }
        }

        #endregion // Public Methods

        #region VirtualCommand Methods

        public MemoryWordList ToAECMemoryWordList()
        {
			try
			{
				MemoryWordList Res = new MemoryWordList();

				// The whole integer goes out as one double word, which matches the two words that
				// ModBusNOfWords reports.
				Res.AddDoubleWord(_SettingsControlWord);
				return(Res);
			}
			catch(Exception Ex)
			{
				
				throw(Ex);
			}
        }

        public MPUSBWriteAreaArgs ToMPUSBWriteAreaArgs()
        {
			try
			{
				MPUSBWriteAreaArgs Res = new MPUSBWriteAreaArgs(this.SAETAddress, this.SAETNOfBytes);
				// Writes the integer into bytes 0 to SAETNOfBytes of the area, so only two bytes
				// are sent. The 15 flags fit within those 16 bits.
				Res.SetIntInSubByteArray(_SettingsControlWord, 0, SAETNOfBytes);
				return (Res);
			}
			catch(Exception Ex)
			{
				
				throw(Ex);
			}
        }

        public int ModBusStartingAddress
        {
            get { return AECModBusAddressConversion.GetModBusStartingAddress(this.ModBusAECVStartingAddress); }
        }

        public int ModBusNOfWords
        {
            get { return 2; }
        }

        public int ModBusAECVStartingAddress
        {
            // This raw value is not a register address itself; ModBusStartingAddress converts it
            // through AECModBusAddressConversion.
            get { return 22;}
        }

        public object Clone()
        {
			try
			{
				AECWriteSettingsControlWordArgs Res = new AECWriteSettingsControlWordArgs();
				Res.BoardIndex = this.BoardIndex;
				// Copying through the SettingsControlWord setter makes the clone build its own
				// flag array, so the two objects never share flags.
				Res.SettingsControlWord = this.SettingsControlWord;
				return (Res);
			}
			catch(Exception Ex)
			{
				
				throw(Ex);
			}
        }
        public bool AECAvailable
        {
            get { return true; }
        }

        public bool SAETAvailable
        {
            get { return true; }
        }

        public int SAETAddress
        {
            get { return 4; }
        }

        public int SAETNOfBytes
        {
            get { return 2; }
        }

        #endregion // VirtualCommand Methods
   }
}
