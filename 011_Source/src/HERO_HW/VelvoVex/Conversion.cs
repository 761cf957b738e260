using System;

namespace VelvoVex
{
    /// <summary>
    /// Various conversion methods
    /// </summary>
    public static class Conversion
    {
        /// <summary>
        /// Transform an integer in an array of Bytes
        /// </summary>
        public static Byte[] IntToByteArray(int pInt)
        {
            // Two bytes by default, so values outside 0 to 65535 lose their upper bytes.
            return IntToByteArray(pInt, 2);
        }

        /// <summary>
        /// Transform an integer in an array of Bytes
        /// </summary>
        public static Byte[] IntToByteArray(int pInt, int pLenght)
        {
            try
            {
                long lByteBase;
                Byte[] lRet = new Byte[pLenght];

                for (int i = 0; i < pLenght; i++)
                {
                    lByteBase = (long)System.Math.Pow(256, i);
                    // Byte i of the value goes to position pLenght-i-1, so the result is most
                    // significant first and anything above pLenght bytes is dropped. For example,
                    // 300 with length 2 gives {0x01,0x2C}. A negative pInt is sign-extended when
                    // promoted to long, so -150 gives {0xFF,0x6A}.
                    lRet[pLenght - i - 1] = (Byte)((pInt & (255 * lByteBase)) / lByteBase);
                }
                return lRet;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Transform an array of Bytes in an Integer
        /// </summary>
        public static int ByteArrayToInt(Byte[] pByteArray)
        {
            try
            {
                int lRet = 0;
                long lByteBase;
                int i;

                for (i = 0; i < pByteArray.Length; i++)
                {
                    lByteBase = (long)System.Math.Pow(256, i);
                    // Bytes are read most significant first, and the sum wraps in the default
                    // unchecked context. As a result only a four-byte array can come back
                    // negative: {0xFF,0xFF,0xFF,0xFF} gives -1, while {0xFF,0xFF} gives 65535. In
                    // arrays of up to eight bytes, bytes before the last four add nothing, because
                    // a weight of 2^32 or more casts to zero.
                    lRet += (int)(pByteArray[pByteArray.Length - i - 1] * lByteBase);
                }

                return lRet;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Transform a portion of  an array of Bytes in an Integer
        /// </summary>
        public static int ByteArrayToInt(Byte[] pByteArray, int pStart, int pLenght)
        {
            try
            {
                Byte[] lTempByteArray = new Byte[pLenght];

                for (int i = 0; i < pLenght; i++)
                {
                    // A slice reaching outside pByteArray throws IndexOutOfRangeException; a zero
                    // length gives 0.
                    lTempByteArray[i] = pByteArray[pStart + i];
                }
                return ByteArrayToInt(lTempByteArray);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Transform a portion of  an array of Bytes LSB first in an Integer
        /// </summary>
        public static int ByteArrayToIntLSBFirst(Byte[] pByteArray, int pStart, int pLenght)
        {
            try
            {
                Byte[] lTempByteArray = new Byte[pLenght];

                for (int i = 0; i < pLenght; i++)
                {
                    // Reverses the slice so its first byte becomes least significant: {0x34,0x12}
                    // reads as 0x1234.
                    lTempByteArray[i] = pByteArray[pStart + pLenght - 1 - i];
                }
                return ByteArrayToInt(lTempByteArray);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Transform a float or a double in an Array of Bytes, 2 decimal digits are maintained
        /// </summary>
        public static Byte[] DoubleToByteArray(double pFloat)
        {
            return DoubleToByteArray(pFloat, 2, 2);
        }

        /// <summary>
        /// Transform a float or a double in an Array of Bytes, 2 decimal digits are maintained
        /// </summary>
        public static Byte[] DoubleToByteArray(double pFloat, int pLenght, int pDigits)
        {
            try
            {
                Int32 lFloat32;

                // Rounding is always to two decimals, whatever pDigits is, and a midpoint goes to
                // the even digit, so 0.125 becomes 0.12. The decimal cast throws OverflowException
                // for NaN, infinities and values outside decimal range.
                pFloat = (double)System.Math.Round((decimal)pFloat, 2);
                // The cast truncates toward zero; 1.5 with pDigits 2 becomes 150, stored as
                // {0x00,0x96}.
                lFloat32 = (Int32)(pFloat * System.Math.Pow(10, pDigits));
                return IntToByteArray(lFloat32, pLenght);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Transform an Array of Bytes in a double with the given number of decimal digits
        /// </summary>
        public static double ByteArrayToDouble(Byte[] pByteArray, int pDigits)
        {
            try
            {
                Int32 lNumerator = ByteArrayToInt(pByteArray);
                // Arrays shorter than four bytes are read unsigned, so negatives written with the
                // default two-byte length do not survive. -1.5 is written as {0xFF,0x6A} and reads
                // back as 653.86.
                return ((double)lNumerator / System.Math.Pow(10, pDigits));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Transform an Array of Bytes in a double, 2 decimal digits are maintained
        /// </summary>
        public static double ByteArrayToDouble(Byte[] pByteArray)
        {
            return ByteArrayToDouble(pByteArray, 2);
        }

        /// <summary>
        /// Transform a portion of  an array of Bytes in an float or a double, 2 decimal digits are maintained
        /// </summary>
        public static double ByteArrayToDouble(Byte[] pByteArray, int pStart, int pLenght)
        {
            return ByteArrayToDouble(pByteArray, pStart, pLenght, 2);
        }

        /// <summary>
        /// Transform a portion of  an array of Bytes in an float or a double with the given number of decimal digits
        /// </summary>
        public static double ByteArrayToDouble(Byte[] pByteArray, int pStart, int pLenght, int pDigits)
        {
            try
            {
                Int32 lNumerator = ByteArrayToInt(pByteArray, pStart, pLenght);
                return ((double)lNumerator / System.Math.Pow(10, pDigits));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Transforms a Boolean bit array in an array of Bytes
        /// </summary>
        public static byte[] BoolBitArrayToByteArray(bool[] pBitArray)
        {
            try
            {
                int lBitByteLenght = 0;

                // Integer division already floors; the next step rounds up, so 10 bits need 2
                // bytes and an empty array gives an empty result.
                lBitByteLenght = (int)System.Math.Floor((decimal)(pBitArray.Length / 8));
                if (lBitByteLenght < pBitArray.Length / 8.0)
                {
                    lBitByteLenght++;
                }
                return BoolBitArrayToByteArray(pBitArray, lBitByteLenght);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Transforms a Boolean bit array in an array of Bytes
        /// </summary>
        public static byte[] BoolBitArrayToByteArray(bool[] pBitArray, int pLenght)
        {
            try
            {
                int lInteger = 0;

                // Element 0 is the least significant bit, while the bytes come out most
                // significant first. Ten bits with only element 9 set give {0x02,0x00}.
                lInteger = BoolBitArrayToInt(pBitArray);
                return IntToByteArray(lInteger, pLenght);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Transforms a Boolean bit array in an Integer
        /// </summary>
        public static int BoolBitArrayToInt(bool[] pBitArray)
        {
            try
            {
                int lInteger = 0;
                for (int i = 0; i < pBitArray.Length; i++)
                {
                    if (pBitArray[i])
                    {
                        // Element i adds 2^i, so {true,false,true} gives 5.
                        lInteger += (int)System.Math.Pow(2, i);
                    }
                }
                return lInteger;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Transforms a Boolean bit array in a Long
        /// </summary>
        public static long BoolBitArrayToLong(bool[] pBitArray)
        {
            try
            {
                long lLong = 0;
                for (int i = 0; i < pBitArray.Length; i++)
                {
                    if (pBitArray[i])
                    {
                        lLong += (long)System.Math.Pow(2, i);
                    }
                }
                return lLong;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Transforms a Boolean bit array in a Byte
        /// </summary>
        public static byte BoolBitArrayToByte(bool[] pBitArray)
        {
            try
            {
                // The cast keeps only the low eight bits, so elements beyond index 7 are dropped.
                return (Byte)BoolBitArrayToInt(pBitArray);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Transforms an integer in a bool bit array
        /// </summary>
        public static bool[] IntToBoolBitArray(Int32 pInt, int pBits)
        {
            try
            {
                bool[] lBitArray = new bool[pBits];

                for (int i = 0; i < pBits; i++)
                {
                    // Element i is bit i of pInt, least significant first; bits at or above pBits
                    // are ignored.
                    lBitArray[i] = !((pInt & (int)System.Math.Pow(2, i)) == 0);
                }
                return lBitArray;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Transforms a long in a bool bit array
        /// </summary>
        public static bool[] LongToBoolBitArray(Int64 pLong, int pBits)
        {
            try
            {
                bool[] pBitArray = new bool[pBits];

                for (int i = 0; i < pBits; i++)
                {
                    pBitArray[i] = !((pLong & (long)System.Math.Pow(2, i)) == 0);
                }
                return pBitArray;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Transforms a byte in a bool bit array
        /// </summary>
        public static bool[] ByteToBoolBitArray(Byte pByte)
        {
            try
            {
                return Conversion.IntToBoolBitArray(pByte, 8);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Transforms a an HexBCD string in an uint
        /// </summary>
        public static UInt32 HexBCDStringToUint(string pHexBCDString)
        {
            try
            {
                // Digits are read as decimal, so "1234" gives 1234 and any A to F digit throws
                // FormatException.
                return UInt32.Parse(pHexBCDString);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Transforms an uint in an HexBCD string
        /// </summary>
        public static string UintToHexBCDString(UInt32 pUInt, int pNOfWords)
        {
            try
            {
                string lStringValue = "";

                lStringValue = pUInt.ToString();
                // Left-pads with zeros to four characters per word and never truncates: 1234 with
                // 2 words gives "00001234".
                lStringValue = ResizeHexString(lStringValue, pNOfWords * 4);

                return lStringValue;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Infers an integer value from an hexadecimal string
        /// </summary>
        public static GetIntFromHexStringResult GetIntFromHexString(string pHexStringValue, bool pAllowEmptyString, bool pLSBFirst)
        {
            GetIntFromHexStringResult lRet = new GetIntFromHexStringResult();

            try
            {
                // Only the empty string takes this branch; null fails on Length below and ends in
                // the catch.
                if (pHexStringValue == "")
                {
                    lRet.Success = pAllowEmptyString;
                    lRet.Result = 0;
                }
                else
                {
                    //Possibile segno negativo
                    if (pHexStringValue.Length > 4)
                    {
                        lRet.IsCut = true;
                        // Keeps the last four characters, the lowest 16 bits, so Result is always
                        // 0 to 65535 and never negative.
                        pHexStringValue = pHexStringValue.Substring(pHexStringValue.Length - 4, 4);
                    }
                    pHexStringValue = ResizeHexString(pHexStringValue);

                    string lByte1;
                    string lByte2;

                    //Byte 1
                    if (!pLSBFirst)
                    {
                        lByte1 = pHexStringValue.Substring(0, 2);
                        lByte2 = pHexStringValue.Substring(2, 2);
                    }
                    else
                    {
                        // With pLSBFirst the first pair is the low byte, so "3412" gives 0x1234
                        // (4660).
                        lByte2 = pHexStringValue.Substring(0, 2);
                        lByte1 = pHexStringValue.Substring(2, 2);
                    }

                    //Byte 2
                    lRet.Result =
                        256 * int.Parse(lByte1, System.Globalization.NumberStyles.HexNumber)
                               + int.Parse(lByte2, System.Globalization.NumberStyles.HexNumber);
                    lRet.Success = true;
                }
            }
            catch
            {
                // Any failure, such as non-hex characters or null, replaces the result with a new
                // one, discarding IsCut and Result set earlier.
                lRet = new GetIntFromHexStringResult();
            }

            return lRet;
        }

        /// <summary>
        /// Resize an hex string
        /// </summary>
        public static string ResizeHexString(string pHexStringValue, int pMinSize)
        {
            // Left-pads with '0' up to pMinSize; longer strings come back unchanged, never cut.
            for (int i = pHexStringValue.Length; i < pMinSize; i++)
                pHexStringValue = "0" + pHexStringValue;

            return pHexStringValue;
        }

        /// <summary>
        /// Resize an hex string
        /// </summary>
        public static string ResizeHexString(string pHexStringValue)
        {
            return ResizeHexString(pHexStringValue, 4);
        }

        /// <summary>
        /// Infers an integer value from an hexadecimal string
        /// </summary>
        public static GetIntFromHexStringResult GetIntFromHexString(string pHexStringValue, bool pAllowEmptyString)
        {
            return GetIntFromHexString(pHexStringValue, pAllowEmptyString, false);
        }

        /// <summary>
        /// Infers an integer value from an hexadecimal string
        /// </summary>
        public static GetIntFromHexStringResult GetIntFromHexString(string pHexStringValue)
        {
            return GetIntFromHexString(pHexStringValue, false, false);
        }

        /// <summary>
        /// Infers an hexadecimal string from an integer value
        /// </summary>
        public static string GetHexStringFromInt(int pNumericValue)
        {
            string lRet = "";

            try
            {
                lRet = GetHexStringFromInt(pNumericValue, 4);
            }
            catch
            {
                // Any failure yields an empty string rather than an exception.
                lRet = "";
            }

            return lRet;
        }

        /// <summary>
        /// Infers an hexadecimal string from an integer value
        /// </summary>
        public static string GetHexStringFromInt(int pNumericValue, int pMinSize)
        {
            string lRet = "";

            try
            {
                // "{1:X}" formats the second argument, here the same value, as uppercase hex
                // without a prefix. Negative values give all eight digits in two's complement, so
                // -1 gives "FFFFFFFF".
                lRet = String.Format("{1:X}", pNumericValue, pNumericValue);
                lRet = MemoryWord.ResizeHexString(lRet, pMinSize);
            }
            catch
            {
                lRet = "";
            }

            return lRet;
        }

        /// <summary>
        /// Infers a PLC communication string from a string
        /// </summary>
        public static string StringToPLCCommunicationString(string pString, int pNOfWords)
        {
            try
            {
                string lStringValue = "";
                Byte lByteValue;

                for (int i = 0; i < pString.Length; i++)
                {
                    // The cast keeps only the low eight bits of each UTF-16 unit, so characters
                    // above U+00FF do not round-trip.
                    lByteValue = (Byte)pString[i];
                    lStringValue += String.Format("{1:X2}", lByteValue, lByteValue);
                }

                // Two hex digits per character, left-padded to four per word and never truncated:
                // "AB" with 2 words gives "00004142".
                return ResizeHexString(lStringValue, pNOfWords * 4);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Infers a string from PLC communication string
        /// </summary>
        public static string PLCCommunicationStringToString(string pPLCCommunicatonString)
        {
            try
            {
                string lString = "";
                string lTempString;
                Byte lByte;

                for (int i = 0; i < pPLCCommunicatonString.Length; i = i + 2)
                {
                    // An odd-length input throws ArgumentOutOfRangeException on the last pair.
                    lTempString = pPLCCommunicatonString.Substring(i, 2);
                    // Every "00" pair is skipped wherever it occurs and decoding carries on after
                    // it, which also drops left padding: "00004142" gives "AB".
                    if (lTempString != "00") //Questo carattere mi delimitata la fine
                    {
                        lByte = Byte.Parse(lTempString, System.Globalization.NumberStyles.HexNumber);
                        // Each byte maps to the character with the same code, U+0000 to U+00FF.
                        lString = lString + ((char)lByte).ToString();
                    }
                }
                return lString; 
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
