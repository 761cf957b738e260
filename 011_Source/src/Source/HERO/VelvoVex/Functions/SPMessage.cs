/*
 * Holds a message both as a byte array and as a string, and keeps the two in step according to
 * StringMode. In Normal mode each byte maps to the char with the same code, and in HexView mode
 * each byte is shown as two uppercase hex digits. Writing MsgString or MsgByteArray recomputes the
 * other form, while changing StringMode keeps the bytes and re-renders the string. Every Add and
 * RemoveByte builds a new array and assigns it through MsgByteArray, so the string is refreshed
 * after each edit.
 */
namespace VelvoVex
{
    using System;
    using System.Globalization;
    using System.Collections.Generic;

    [Serializable]
    public class SPMessage
    {
        // Fields.
        private string _MsgString;
        /// <summary>
        /// Normal unless a constructor or StringMode sets another mode.
        /// </summary>
        private E_SPMessageStringMode _StringMode = E_SPMessageStringMode.Normal;
        private byte[] _MsgByteArray = new byte[0];

        #region Constructors
        /// <summary>
        /// Leaves the string null and the byte array empty. MsgCharArray and Add(string) both cope
        /// with the null string.
        /// </summary>
        public SPMessage()
            : this(E_SPMessageStringMode.Normal)
        {
        }


        public SPMessage(string pMsgString)
            : this(E_SPMessageStringMode.Normal, pMsgString)
        {
        }


        public SPMessage(char[] pMsgCharArray)
            : this(E_SPMessageStringMode.Normal, pMsgCharArray)
        {
        }


        public SPMessage(byte[] pMsgByteArray)
            : this(E_SPMessageStringMode.Normal, pMsgByteArray)
        {
        }


        public SPMessage(E_SPMessageStringMode pStringMode)
        {
            try
            {
                _StringMode = pStringMode;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// The string is primary here: it is kept as given and the bytes are parsed from it. So in
        /// HexView "0a" stays lowercase while the byte is 0x0A.
        /// </summary>
        public SPMessage(E_SPMessageStringMode pStringMode, string pMsgString)
        {
            try
            {
                _StringMode = pStringMode;
                _MsgString = pMsgString;
                _MsgByteArray = GetMsgByteArray(_MsgString, _StringMode);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        public SPMessage(E_SPMessageStringMode pStringMode, char[] pMsgCharArray)
        {
            try
            {
                _StringMode = pStringMode;
                // Chars are cast to bytes first and the string is rebuilt from the bytes. In
                // Normal mode a char above 0xFF therefore keeps only its low byte, so U+0141
                // becomes 0x41 and shows as "A".
                _MsgByteArray = GetMsgByteArray(pMsgCharArray, _StringMode);
                _MsgString = GetMsgString(_MsgByteArray, _StringMode);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        public SPMessage(E_SPMessageStringMode pStringMode, byte[] pMsgByteArray)
        {
            try
            {
                _StringMode = pStringMode;
                // Stores the caller's array reference without copying it.
                _MsgByteArray = pMsgByteArray;
                _MsgString = GetMsgString(_MsgByteArray, _StringMode);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion


        #region Properties
        public string MsgString
        {
            get
            {
                return _MsgString;
            }
            set
            {
                try
                {
                    // The string is stored before the bytes are derived. In HexView a non-hex pair
                    // makes Byte.Parse throw after the string has already changed, and an odd last
                    // character is dropped from the bytes but kept in the string.
                    _MsgString = value;
                    _MsgByteArray = GetMsgByteArray(_MsgString, _StringMode);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        public char[] MsgCharArray
        {
            get
            {
                // Built from the string, not the bytes, so in HexView it returns the hex digits. A
                // null string gives an empty array.
                return GetMsgCharArray(_MsgString ?? "");
            }
            set
            {
                try
                {
                    // The chars are joined and passed through MsgString, so they are interpreted
                    // according to the current mode.
                    MsgString = GetMsgString(value);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        public byte[] MsgByteArray
        {
            get
            {
                return _MsgByteArray;
            }
            set
            {
                _MsgByteArray = value;
                // The bytes are primary here, and the string is always re-rendered from them.
                _MsgString = GetMsgString(_MsgByteArray, _StringMode);
            }
        }

        public E_SPMessageStringMode StringMode
        {
            get
            {
                return _StringMode;
            }
            set
            {
                try
                {
                    _StringMode = value;
                    // Re-renders the existing bytes: {0x41, 0x0A} reads as "A" plus a line feed in
                    // Normal and as "410A" in HexView. Any exception is swallowed after the mode
                    // has already changed.
                    _MsgString = GetMsgString(_MsgByteArray, _StringMode);
                }
                catch { }
            }
        }
        #endregion


        #region Methods

        #region Public Instance Methods
        public void Clear()
        {
            // An empty string yields an empty byte array in either mode.
            MsgString = "";
        }


        public void RemoveByte(int pStart, int pLenght)
        {
            try
            {
                // A negative start leaves the message untouched. A length reaching past the end is
                // cut back, so on 5 bytes RemoveByte(3, 10) removes 2 and leaves 3.
                if (pStart >= 0)
                {
                    if (pStart + pLenght > _MsgByteArray.Length)
                    {
                        pLenght = _MsgByteArray.Length - pStart;
                    }

                    byte[] tmpCloneArray = new byte[_MsgByteArray.Length - pLenght];

                    for (int counter = 0; counter < pStart; counter++)
                    {
                        tmpCloneArray[counter] = this._MsgByteArray[counter];
                    }

                    for (int counter = (pStart + pLenght); counter < _MsgByteArray.Length; counter++)
                    {
                        tmpCloneArray[counter - pLenght] = _MsgByteArray[counter];
                    }
                    MsgByteArray = tmpCloneArray;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        public void RemoveByte(int pStart)
        {
            RemoveByte(pStart, 1);
        }


        public byte[] GetMsgByteArray()
        {
            // Returns the internal array itself, so changing it changes the message bytes without
            // refreshing the string.
            return _MsgByteArray;
        }


        public byte[] GetMsgByteArray(int pStart)
        {
            // A length of -1 means up to the end.
            return this.GetMsgByteArray(pStart, -1);
        }


        public byte[] GetMsgByteArray(int pStart, int pLenght)
        {
            try
            {
                // Start and length are clamped rather than rejected: on 5 bytes, (3, 10) returns 2
                // bytes and (7, 1) returns an empty array. The result is always a fresh copy.
                if (pStart < 0)
                {
                    pStart = 0;
                }

                if (pStart >= _MsgByteArray.Length)
                {
                    pStart = _MsgByteArray.Length;
                }

                if (pLenght < 0 || pLenght > _MsgByteArray.Length - pStart)
                {
                    pLenght = _MsgByteArray.Length - pStart;
                }
                
                byte[] tmpReturnValue = new byte[pLenght];

                for (int counter = 0; counter < pLenght; counter++)
                {
                    tmpReturnValue[counter] = _MsgByteArray[counter + pStart];
                }

                return tmpReturnValue;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        public void Add(SPMessage pSPMessage)
        {
            try
            {
                // Appends the other message's bytes whatever its StringMode.
                this.Add(pSPMessage.MsgByteArray);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        public void Add(byte pByte, int pStart)
        {
            byte[] tmpByteArray = new byte[1];
            tmpByteArray[0] = pByte;
            Add(tmpByteArray, pStart);
        }


        public void Add(byte[] pByteArray, int pStart)
        {
            try
            {
                // Inserts at pStart and shifts the rest right, so {1, 2, 3} with {9} at 1 becomes
                // {1, 9, 2, 3}. A negative start leaves the message unchanged.
                byte[] tmpCloneArray = new byte[_MsgByteArray.Length + pByteArray.Length];

                if (pStart >= 0)
                {
                    for (int counter = 0; counter < pStart; counter++)
                    {
                        tmpCloneArray[counter] = this._MsgByteArray[counter];
                    }

                    for (int counter = 0; counter < pByteArray.Length; counter++)
                    {
                        tmpCloneArray[counter + pStart] = pByteArray[counter];
                    }

                    for (int counter = pStart + pByteArray.Length; counter < tmpCloneArray.Length; counter++)
                    {
                        tmpCloneArray[counter] = _MsgByteArray[counter - pByteArray.Length];
                    }
                    MsgByteArray = tmpCloneArray;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        public void Add(byte pByte)
        {
            try
            {
                byte[] tmpCloneArray = new byte[_MsgByteArray.Length + 1];
                for (int counter = 0; counter < this._MsgByteArray.Length; counter++)
                {
                    tmpCloneArray[counter] = this._MsgByteArray[counter];
                }
                // The new byte goes in the last slot after the old bytes are copied.
                tmpCloneArray[tmpCloneArray.Length - 1] = pByte;
                MsgByteArray = tmpCloneArray;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        public void Add(byte[] pByteArray)
        {
            try
            {
                byte[] tmpCloneArray = new byte[_MsgByteArray.Length + pByteArray.Length];

                for (int counter = 0; counter < this._MsgByteArray.Length; counter++)
                {
                    tmpCloneArray[counter] = this._MsgByteArray[counter];
                }

                for (int counter = 0; counter < pByteArray.Length; counter++)
                {
                    tmpCloneArray[_MsgByteArray.Length + counter] = pByteArray[counter];
                }

                MsgByteArray = tmpCloneArray;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        public void Add(char pChar)
        {
            try
            {
                // The cast keeps only the char's low 8 bits.
                Add((byte)pChar);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        public void Add(string pString)
        {
            try
            {
                // Appends at the string level, so in HexView the text must be hex digits: "41"
                // plus "42" gives bytes {0x41, 0x42}. String concatenation treats a null current
                // string as empty.
                MsgString = _MsgString + pString;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        public SPMessage Clone()
        {
            try
            {
                // Copies the bytes, builds the clone in Normal mode, then sets the mode, which
                // re-renders the clone's string from the bytes. The clone's string may therefore
                // differ from this one's in letter case or in a dropped trailing digit.
                SPMessage tmpReturnValue = new SPMessage((byte[])_MsgByteArray.Clone());
                tmpReturnValue.StringMode = this._StringMode;
                return tmpReturnValue;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion // Public Instance Methods

        #region Public Static Methods
        public static string GetMsgString(byte[] pMsgByteArray)
        {
            try
            {
                return GetMsgString(pMsgByteArray, E_SPMessageStringMode.Normal);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        public static string GetMsgString(byte[] pMsgByteArray, E_SPMessageStringMode pStringMode)
        {
            try
            {
                string tmpReturnValue = "";

                // A null array gives an empty string.
                if (pMsgByteArray != null)
                {
                    for (int counter = 0; counter < pMsgByteArray.Length; counter++)
                    {
                        switch (pStringMode)
                        {
                            case E_SPMessageStringMode.HexView:
                                // The {1:X} item formats the second argument, the same byte, as
                                // uppercase hex without padding, and PadLeft adds the leading
                                // zero. So 0x0A gives "A", then "0A".
                                tmpReturnValue += String.Format("{1:X}", pMsgByteArray[counter], pMsgByteArray[counter]).PadLeft(2, '0');
                                break;
                            case E_SPMessageStringMode.Normal:
                            default:
                                // Each byte becomes the char with the same code, from 0 to 255.
                                tmpReturnValue += (char)pMsgByteArray[counter];
                                break;
                        }
                    }
                }
                return tmpReturnValue;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        public static string GetMsgString(char[] pMsgCharArray)
        {
            try
            {
                string tmpReturnValue = "";
                // A null array gives an empty string.
                if (pMsgCharArray != null)
                {
                    for (int counter = 0; counter < pMsgCharArray.Length; counter++)
                    {
                        tmpReturnValue += pMsgCharArray[counter].ToString();
                    }
                }
                return tmpReturnValue;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        public static byte[] GetMsgByteArray(string pMsgString)
        {
            try
            {
                return GetMsgByteArray(pMsgString, E_SPMessageStringMode.Normal);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        public static byte[] GetMsgByteArray(string pMsgString, E_SPMessageStringMode pStringMode)
        {
            try
            {
                byte[] tmpReturnValue;
                switch (pStringMode)
                {
                    case E_SPMessageStringMode.Normal:
                        // A null string throws here or in the hex loop.
                        tmpReturnValue = GetMsgByteArray(pMsgString.ToCharArray(), pStringMode);
                        break;
                    case E_SPMessageStringMode.HexView:
                        List<byte> tmpByteList = new List<byte>();
                        // Steps two characters at a time and stops before a lone last character,
                        // so "ABC" gives only {0xAB}.
                        for (int counter = 0; counter < pMsgString.Length - 1; counter+=2)
                        {
                            // Byte.Parse with HexNumber accepts upper- and lowercase digits and
                            // throws FormatException on anything else.
                            byte tmpByteValue = Byte.Parse(pMsgString.Substring(counter, 2), NumberStyles.HexNumber);
                            tmpByteList.Add(tmpByteValue);
                        }
                        tmpReturnValue = tmpByteList.ToArray();
                        break;
                    default:
                        tmpReturnValue = GetMsgByteArray(pMsgString.ToCharArray(), pStringMode);
                        break;
                }
                return tmpReturnValue;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }




        public static byte[] GetMsgByteArray(char[] pMsgCharArray)
        {
            try
            {
                return GetMsgByteArray(pMsgCharArray, E_SPMessageStringMode.Normal);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        public static byte[] GetMsgByteArray(char[] pMsgCharArray, E_SPMessageStringMode pStringMode)
        {
            try
            {
                byte[] tmpReturnValue;
                switch (pStringMode)
                {
                    case E_SPMessageStringMode.Normal:
                        tmpReturnValue = new byte[pMsgCharArray.Length];
                        for (int counter = 0; counter < pMsgCharArray.Length; counter++)
                        {
                            // The cast keeps the low 8 bits of each char.
                            tmpReturnValue[counter] = (byte)pMsgCharArray[counter];
                        }
                        break;
                    case E_SPMessageStringMode.HexView:
                        // Joins the chars into a string and parses it as hex pairs.
                        tmpReturnValue = GetMsgByteArray(GetMsgString(pMsgCharArray), pStringMode);
                        break;
                    default:
                        tmpReturnValue = new byte[pMsgCharArray.Length];
                        for (int counter = 0; counter < pMsgCharArray.Length; counter++)
                        {
                            tmpReturnValue[counter] = (byte)pMsgCharArray[counter];
                        }
                        break;
                }
                return tmpReturnValue;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        public static char[] GetMsgCharArray(string pMsgString)
        {
            try
            {
                // A null string throws NullReferenceException, which is rethrown.
                return pMsgString.ToCharArray();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        public static char[] GetMsgCharArray(byte[] pMsgByteArray)
        {
            try
            {
                return GetMsgCharArray(pMsgByteArray, E_SPMessageStringMode.Normal);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        public static char[] GetMsgCharArray(byte[] pMsgByteArray, E_SPMessageStringMode pStringMode)
        {
            try
            {
                char[] tmpReturnValue;
                switch (pStringMode)
                {
                    case E_SPMessageStringMode.Normal:
                        tmpReturnValue = new char[pMsgByteArray.Length];
                        for (int counter = 0; counter < pMsgByteArray.Length; counter++)
                        {
                            tmpReturnValue[counter] = (char)pMsgByteArray[counter];
                        }
                        break;
                    case E_SPMessageStringMode.HexView:
                        // Yields two hex digit chars per byte, not one char per byte.
                        tmpReturnValue = GetMsgCharArray(GetMsgString(pMsgByteArray, pStringMode));
                        break;
                    default:
                        tmpReturnValue = new char[pMsgByteArray.Length];
                        for (int counter = 0; counter < pMsgByteArray.Length; counter++)
                        {
                            tmpReturnValue[counter] = (char)pMsgByteArray[counter];
                        }
                        break;
                }
                return tmpReturnValue;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion // Public Static Methods

        #endregion // Methods
    }
}
