/*
 * Holds a small control word for external outputs in two matching forms, an integer and a
 * FlagCount-long bool array, so callers can work with the whole word or with single flags named by
 * E_AECAgitationControlWord. Each setter and SetFlag rebuilds the other form through
 * VelvoVex.Conversion, so both agree afterwards. The word can be copied from an
 * AECWriteAgitationControlWordArgs, and ToMPUSBWriteAreaArgs sends it as a one-byte area at SAET
 * address 532.
 */
using System;

using HERO_MPUSBDrv;

namespace TelbeLia
{
    public class PCPWriteExtOutputsControlWordArgs : PCPBaseWriteJustSaetArgs
    {

        private int _AgitationControlWord;
        /// <summary>
        /// Sized from the static FlagCount when each instance is created, so a later change to
        /// FlagCount affects only new instances.
        /// </summary>
        private bool[] _AgitationControlWordFlag = new bool[PCPWriteExtOutputsControlWordArgs.FlagCount];

        /// <summary>
        /// Kept next to the base's board index: the board-taking constructors store it in both
        /// places, the parameterless one leaves -1 here, and Clone reads this copy.
        /// </summary>
        private int _BoardIndex = -1;

        public PCPWriteExtOutputsControlWordArgs()
        {
        }

        public PCPWriteExtOutputsControlWordArgs(int pBoardIndex)
            : base(pBoardIndex)
        {
            _BoardIndex = pBoardIndex;
        }

        public PCPWriteExtOutputsControlWordArgs(AECWriteAgitationControlWordArgs pAgitationControlWord)
            : base(pAgitationControlWord.BoardIndex)
        {
            _BoardIndex = pAgitationControlWord.BoardIndex;
            // Set through the property rather than the field, so the flag array is rebuilt from
            // the copied word too.
            AgitationControlWord = pAgitationControlWord.AgitationControlWord;
        }

        public int AgitationControlWord
        {
            get
            {
                return _AgitationControlWord;
            }
            set
            {
                _AgitationControlWord = value;

                _AgitationControlWordFlag = VelvoVex.Conversion.IntToBoolBitArray(_AgitationControlWord, PCPWriteExtOutputsControlWordArgs.FlagCount);
            }
        }

        /// <summary>
        /// The getter hands out the stored array itself; writing into its elements does not refresh
        /// the word, so use SetFlag or assign a whole array.
        /// </summary>
        public bool[] AgitationControlWordFlag
        {
            get
            {
                return _AgitationControlWordFlag;
            }
            set
            {
                _AgitationControlWordFlag = value;

                _AgitationControlWord = VelvoVex.Conversion.BoolBitArrayToInt(_AgitationControlWordFlag);
            }
        }

        public bool IsInAutomaticMode
        {
            get { return GetFlag(E_AECAgitationControlWord.IsInAutomaticMode); }
            set { SetFlag(E_AECAgitationControlWord.IsInAutomaticMode, value); }
        }

        public bool ManualEnabled
        {
            get { return GetFlag(E_AECAgitationControlWord.ManualEnabled); }
            set { SetFlag(E_AECAgitationControlWord.ManualEnabled, value); }
        }

        public bool AutomaticEnabled
        {
            get { return GetFlag(E_AECAgitationControlWord.AutomaticEnabled); }
            set { SetFlag(E_AECAgitationControlWord.AutomaticEnabled, value); }
        }

        public int BoardIndex
        {
            get { return _BoardIndex; }
            set { _BoardIndex = value; }
        }

        public bool GetFlag(E_AECAgitationControlWord pIndex)
        {
            try
            {
                // The enum value is used as the array index, so a member whose value is FlagCount
                // or more throws.
                return _AgitationControlWordFlag[(int)pIndex];

            }
            catch (Exception lEx)
            {
                throw lEx;
            }
        }

        public void SetFlag(E_AECAgitationControlWord pIndex, bool pValue)
        {
            try
            {
                _AgitationControlWordFlag[(int)pIndex] = pValue;

                _AgitationControlWord = VelvoVex.Conversion.BoolBitArrayToInt(_AgitationControlWordFlag);
            }
            catch (Exception lEx)
            {
                throw lEx;
            }
        }

        public object Clone()
        {
            try
            {
                PCPWriteExtOutputsControlWordArgs lClone = new PCPWriteExtOutputsControlWordArgs(_BoardIndex);

                // Assigned through the property, so the clone's flags are rebuilt from the word
                // rather than taken from this instance's field.
                lClone.AgitationControlWord = _AgitationControlWord;

                return lClone;
            }
            catch (Exception lEx)
            {

                throw lEx;
            }
        }

        public override MPUSBWriteAreaArgs ToMPUSBWriteAreaArgs()
        {
            try
            {
                MPUSBWriteAreaArgs lMPUSBWriteAreaArgs = new MPUSBWriteAreaArgs(SAETAddress, SAETNOfBytes);

                lMPUSBWriteAreaArgs.SetIntInSubByteArray(_AgitationControlWord, 0, SAETNOfBytes);

                return lMPUSBWriteAreaArgs;
            }
            catch (Exception lEx)
            {

                throw lEx;
            }
        }

        public override int SAETAddress
        {
            get { return 532; }
        }

        public override int SAETNOfBytes
        {
            get { return 1; }
        }

        public static int FlagCount = 4;

    }
}
