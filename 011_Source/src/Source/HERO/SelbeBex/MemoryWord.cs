/*
 * Holds one memory word in three linked forms (an int, a hex string and a bool bit array) plus a
 * flag that says whether the value is valid. Each property setter takes its own form as the source
 * and recomputes the other forms through Conversion helpers, so the form written last wins. Bit
 * arrays are built at 16 bits, and an empty bit array marks a word with no usable value. The
 * static methods are thin wrappers over Conversion, and the bit-array ones turn conversion
 * failures into empty or zero results.
 */
namespace VelvoVex
{
	using System;
    using SelbeBex;

    [Serializable]
    public class MemoryWord
    {
        /// <summary>
        /// Int form of the word; the setters rewrite it together with the hex string, bit array and
        /// availability flag so all four stay in step.
        /// </summary>
        private int _NumericValue = 0;
        /// <summary>
        /// True when the current value came from a hex string that parsed, or from a value whose
        /// hex conversion was non-empty. False after a failed parse or an empty bit array.
        /// </summary>
        private bool _NumericValueAvailable = false;
        private string _HexStringValue = "";
        private bool[] _BitArray  = new bool[0];

        #region Constructors
        /// <summary>
        /// Default constructor, reset value to zero.
        /// </summary>
        public MemoryWord()
        {
            // Goes through NumericValue so the hex string, bit array and flag are filled in rather
            // than left at their field defaults.
            this.Reset();
        }

        public MemoryWord(int pNumericValue)
        {
            this.NumericValue = pNumericValue;
        }

        /// <summary>
        /// The cast reinterprets the bits in the default unchecked context, so 0xFFFFFFFF is stored
        /// as -1.
        /// </summary>
        public MemoryWord(uint pNumericValue) : this((int)pNumericValue)
        {
        }

        public MemoryWord(string pHexStringValue)
        {
            this.HexStringValue = pHexStringValue;
        }

        public MemoryWord(bool[] pBitArray)
        {
            this.BitArray = pBitArray;
        }
        #endregion
        #region Properties
        public int NumericValue
        {
            get
            {
                return _NumericValue;
            }
            set
            {
                // The hex string and the bit array are both derived from the new int. Availability
                // only needs the hex conversion to return something non-empty.
                _NumericValue = value;
                _HexStringValue = GetHexStringFromInt(_NumericValue);
                _NumericValueAvailable = (_HexStringValue != "");
                _BitArray = GetBitArrayFromInt(_NumericValue);
            }
        }

        public uint UnsignedNumericValue
        {
            get
            {
                return (uint) _NumericValue;
            }
            set
            {
                this.NumericValue = (int) value;
            }
        }

        public string HexStringValue
        {
            get
            {
                return _HexStringValue;
            }
            set
            {
                _HexStringValue = value;
                // Both the parsed value and the success flag are kept. On failure the int takes
                // whatever Result the conversion returned, and the string itself stays as given.
                GetIntFromHexStringResult tmpHexStringConvertResult = GetIntFromHexString(_HexStringValue);
                _NumericValue = tmpHexStringConvertResult.Result;
                _NumericValueAvailable = tmpHexStringConvertResult.Success;
                if (_NumericValueAvailable)
                {
                    _BitArray = GetBitArrayFromInt(_NumericValue);
                }
                else
                {
                    // A failed parse leaves an empty bit array, the same marker the BitArray
                    // setter uses for a word with no value.
                    _BitArray = new bool[0];
                }
            }
        }

        public bool NumericValueAvailable
        {
            get
            {
                return _NumericValueAvailable;
            }
        }

        public bool[] BitArray
        {
            get
            {
                return _BitArray;
            }
            set
            {
                // Keeps the caller's array reference, not a copy, so later writes through SetBitAt
                // or by the caller change this same array.
                _BitArray = value;
                bool tmpAllowWrite = false;
                if (_BitArray != null)
                {
                    if (_BitArray.Length > 0)
                    {
                        tmpAllowWrite = true;
                    }
                }

                if (tmpAllowWrite)
                {
                    // Only a non-empty array drives the int and hex forms. A null or empty array
                    // resets the word to 0 with an empty hex string and no value.
                    _NumericValue = GetIntFromBitArray(_BitArray);
                    _HexStringValue = GetHexStringFromInt(_NumericValue);
                    _NumericValueAvailable = (_HexStringValue != "");
                }
                else
                {
                    _NumericValueAvailable = false;
                    _NumericValue = 0;
                    _HexStringValue = "";
                }
            }
        }

        /// <summary>
        /// Returns true only when the index lies within the bit array and the bit actually changes.
        /// Writing the value a bit already has returns false and recomputes nothing.
        /// </summary>
        public bool SetBitAt(int Index, bool Value)
        {
            bool bReturn = false;
            try
            {
                if (Index >= 0 && Index < _BitArray.Length && _BitArray[Index] != Value)
                {
                    _BitArray[Index] = Value;
                    // Reassigning the same array runs the BitArray setter, so the int and hex
                    // forms pick up the changed bit.
                    this.BitArray = _BitArray;
                    bReturn = true;
                }
            }
            catch
            {
                bReturn = false;
            }
            return bReturn;
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Gives the high byte of the low 16 bits: 0x12AB masks to 0x1200, and dividing by 0x100
        /// gives 0x12. Bits above 15 are ignored.
        /// </summary>
        public byte GetMSB()
        {
            try
            {
                byte returnValue = 0;
                returnValue = (byte)((this._NumericValue & 0xFF00) / 0x100);
                return returnValue;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Gives the low byte: 0x12AB yields 0xAB.
        /// </summary>
        public byte GetLSB()
        {
            try
            {
                byte returnValue = 0;
                returnValue = (byte)(this._NumericValue & 0xFF);
                return returnValue;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Reset()
        {
            this.NumericValue = 0;
        }

        public static GetIntFromHexStringResult GetIntFromHexString(string pHexStringValue, bool pAllowEmptyString, bool pLSBFirst)
        {
            return Conversion.GetIntFromHexString(pHexStringValue, pAllowEmptyString, pLSBFirst);
        }

        /// <summary>
        /// Resize Hex String
        /// </summary>
        public static string ResizeHexString(string pHexStringValue, int pMinSize)
        {
            return Conversion.ResizeHexString(pHexStringValue, pMinSize);
        }


        /// <summary>
        /// Resize Hex String
        /// </summary>
        public static string ResizeHexString(string pHexStringValue)
        {
            // A minimum size of 4 is one word of hex digits.
            return ResizeHexString(pHexStringValue, 4);
        }


        public static GetIntFromHexStringResult GetIntFromHexString(string pHexStringValue, bool pAllowEmptyString)
        {
            return GetIntFromHexString(pHexStringValue, pAllowEmptyString, false);
        }

        public static GetIntFromHexStringResult GetIntFromHexString(string pHexStringValue)
        {
            return GetIntFromHexString(pHexStringValue, false, false);
        }

        public static string GetHexStringFromInt(int pNumericValue)
        {
            return Conversion.GetHexStringFromInt(pNumericValue);
        }

        public static bool[] GetBitArrayFromInt(int pNumericValue)
        {
            // Requests 16 bits per word. If the conversion throws, an empty array is returned,
            // which the setters treat as no value.
            bool[] tmpReturnValue = new bool[16];
            try
            {
                tmpReturnValue = Conversion.IntToBoolBitArray(pNumericValue, 16);
            }
            catch
            {
                tmpReturnValue = new bool[0];
            }
            return tmpReturnValue;
        }

        public static int GetIntFromBitArray(bool[] pBitArray)
        {
            int tmpReturnValue = 0;
            try
            {
                tmpReturnValue = Conversion.BoolBitArrayToInt(pBitArray);
            }
            catch
            {
                // Any conversion failure yields 0 instead of an exception.
                tmpReturnValue = 0;
            }
            return tmpReturnValue;
        }
        #endregion
	}
}
