/*
 * Treats a list of MemoryWord objects as one multi-word value, with index 0 as the least
 * significant word. The getters render the list in several forms: a hex string with the most
 * significant word first, a PLC string with index 0 first, a decimal sum, a flat bit array, a
 * little-endian byte array, and a ModBus byte array whose bytes are reversed in groups of four.
 * The Set methods clear or trim the list and rebuild it from one of those forms, and most of them
 * report failure by returning false rather than throwing. For even-length input of 16-bit words,
 * the byte getters and setters round-trip, as do the ModBus pair.
 */
namespace VelvoVex
{
	using System;
	using System.Collections.Generic;

    [Serializable]
    public class MemoryWordList : List<MemoryWord>
    {
        #region Properties
        /// <summary>
        /// Concatenates the word hex strings from index 0 upward, the reverse of HexStringValue.
        /// SetPLCCommunicationString splits in the same order.
        /// </summary>
        public string PLCCommunicationString
        {
            get
            {
                try
                {
                    string tmpReturnValue = "";
                    for (int tmpCounter = 0; tmpCounter < this.Count; tmpCounter++)
                    {
                        tmpReturnValue += this[tmpCounter].HexStringValue;
                    }
                    return tmpReturnValue;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Walks from the last word down so that the most significant word leads, as in a written
        /// number. Words [0x0001, 0x0002] give the string of 0x0002 followed by that of 0x0001.
        /// </summary>
        public string HexStringValue
        {
            get
            {
                try
                {
                    string tmpReturnValue = "";
                    for (int tmpCounter = this.Count - 1; tmpCounter >= 0; tmpCounter--)
                    {
                        tmpReturnValue += this[tmpCounter].HexStringValue;
                    }
                    return tmpReturnValue;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// True only when the list has at most 8 words and every word has a valid value. The loop
        /// stops at the first invalid word, and an empty list gives true.
        /// </summary>
        public bool NumericValueAvailable
        {
            get
            {
                try
                {
                    bool tmpReturnValue = true;
                    if (this.Count <= 8)
                    {
                        for (int tmpCounter = 0; tmpCounter < this.Count && tmpReturnValue != false; tmpCounter++)
                        {
                            tmpReturnValue = this[tmpCounter].NumericValueAvailable;
                        }
                    }
                    else
                    {
                        tmpReturnValue = false;
                    }
                    return tmpReturnValue;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        public decimal UnsignedNumericValue
        {
            get
            {
                try
                {
                    decimal tmpReturnValue = 0;
                    for (int tmpCounter = 0; tmpCounter < this.Count; tmpCounter++)
                    {
                        // Word i is weighted by 65536 to the power i, so words [1, 2] give 1 + 2 ×
                        // 65536 = 131073.
                        tmpReturnValue += this[tmpCounter].UnsignedNumericValue * (decimal)Math.Pow(0x10000, (double)tmpCounter);
                    }
                    return tmpReturnValue;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        public bool[] BitArrayValue
        {
            get
            {
                try
                {
                    // Each word gets a fixed 16-bit slot, with word i covering bits 16i to 16i+15.
                    // A word with an empty bit array leaves its slot false.
                    bool[] tmpReturnValue = new bool[16 * this.Count];
                    for (int tmpListCounter = 0; tmpListCounter < this.Count; tmpListCounter++)
                    {
                        for (int tmpBitCounter = 0; tmpBitCounter < this[tmpListCounter].BitArray.Length; tmpBitCounter++)
                        {
                            tmpReturnValue[16 * tmpListCounter + tmpBitCounter] = this[tmpListCounter].BitArray[tmpBitCounter];
                        }
                    }
                    return tmpReturnValue;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        public int DoubleWordCount
        {
            get
            {
                try
                {
                    int intReturnValue = 0;
                    // Takes half the count, rounding .5 to even: 4 words give 2, 3 give 2, 5 give
                    // 2 and 1 gives 0.
                    intReturnValue = (int)Math.Round((double)this.Count / 2, 0, MidpointRounding.ToEven);
                    return intReturnValue;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        public byte[] ByteArray
        {
            get
            {
                try
                {
                    // Writes two bytes per word, low byte first and word 0 first, so [0x1234,
                    // 0x5678] becomes {0x34, 0x12, 0x78, 0x56}.
                    byte[] tmpReturnValue = new byte[this.Count * 2];
                    int tmpCounter = 0;
                    for (int counter = 0; counter < this.Count; counter++)
                    {
                        tmpReturnValue[tmpCounter] = this[counter].GetLSB();
                        tmpCounter++;
                        tmpReturnValue[tmpCounter] = this[counter].GetMSB();
                        tmpCounter++;
                    }
                    return tmpReturnValue;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        public byte[] ModBusByteArray
        {
            get
            {
                try
                {
                    // Continuing that example, reversing each group of four gives {0x56, 0x78,
                    // 0x12, 0x34}: the high word first, with its high byte first.
                    return this.ReverseByteArray(this.ByteArray);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }
        #endregion
        #region Public Methods
        public void AddDoubleWord(int pNumericValue)
        {
            try
            {
                // The int is reinterpreted as uint, so -1 appends the two words 0xFFFF and 0xFFFF.
                this.AddDoubleWord((uint)pNumericValue);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void AddDoubleWord(uint pUnsignedNumericValue)
        {
            try
            {
                // On a fresh list SetUnsignedNumericValue uses its minimum of 2 words, so exactly
                // one double word is appended, low word first.
                MemoryWordList tmpDoubleWord = new MemoryWordList();
                tmpDoubleWord.SetUnsignedNumericValue((decimal)pUnsignedNumericValue);
                this.AddRange(tmpDoubleWord);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void AddDoubleWord(string pHexStringValue)
        {
            try
            {
                MemoryWordList tmpDoubleWord = new MemoryWordList();
                // Splits the hex string into exactly two words; the boolean result is not checked.
                tmpDoubleWord.SetHexStringValue(pHexStringValue, 2);
                this.AddRange(tmpDoubleWord);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public MemoryWordList GetDoubleWord(int pIndex)
        {
            try
            {
                MemoryWordList tmpReturnValue = new MemoryWordList();
                // Takes words 2·pIndex and 2·pIndex+1, or fewer past the end. The returned list
                // holds the same MemoryWord objects, so changing them also changes this list.
                for (int counter = (pIndex * 2); (counter <= (pIndex * 2 + 1) && counter < this.Count); counter++)
                {
                    tmpReturnValue.Add(this[counter]);
                }
                return tmpReturnValue;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public MemoryWordList GetSubMemoryWordList(int pIndex, int pLenght)
        {
            try
            {
                MemoryWordList tmpReturnValue = new MemoryWordList();
                // Copies references for the range, cut off at the end of the list.
                for (int counter = pIndex; counter < (pIndex + pLenght) && counter < this.Count; counter++)
                {
                    tmpReturnValue.Add(this[counter]);
                }
                return tmpReturnValue;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public bool SetByteArray(byte[] pByteArray)
        {
            bool tmpReturnValue = false;
            try
            {
                // Integer division runs before the rounding, so an odd byte count drops a byte: 5
                // bytes give 2 words, and the first byte is never read.
                int tmpNOfWords = (int)Math.Round((double)(pByteArray.Length / 2), 0, MidpointRounding.ToEven);
                this.Clear();
                // Reads bytes from the end in pairs, high byte first, and puts each finished word
                // at the front. Word 0 therefore comes from bytes 0 and 1, so {0x34, 0x12, 0x78,
                // 0x56} gives [0x1234, 0x5678].
                int tmpDataByteCounter = pByteArray.Length - 1;
                for (int counter = 0; counter < tmpNOfWords; counter++)
                {
                    int tmpWordValue = 0;
                    if (tmpDataByteCounter >= 0)
                    {
                        tmpWordValue += pByteArray[tmpDataByteCounter] * 0x100;
                        tmpDataByteCounter--;
                        if (tmpDataByteCounter >= 0)
                        {
                            tmpWordValue += pByteArray[tmpDataByteCounter];
                            tmpDataByteCounter--;
                        }
                    }

                    if (this.Count == 0)
                    {
                        this.Add(new MemoryWord(tmpWordValue));
                    }
                    else
                    {
                        this.Insert(0, new MemoryWord(tmpWordValue));
                    }
                }
                tmpReturnValue = true;
            }
            catch
            {
                tmpReturnValue = false;
            }
            return tmpReturnValue;
        }

        public bool SetModBusByteArray(byte[] pModBusByteArray)
        {
            bool tmpReturnValue = false;
            try
            {
                // Undoes the group-of-four reversal that ModBusByteArray applies, then decodes the
                // bytes as a plain byte array.
                byte[] tmpByteArray = this.ReverseByteArray(pModBusByteArray);
                tmpReturnValue = this.SetByteArray(tmpByteArray);
            }
            catch
            {
                tmpReturnValue = false;
            }
            return tmpReturnValue;
        }

        public bool SetUnsignedNumericValue(decimal pUnsignedNumericValue)
        {
            // Keeps the current word count, but never fewer than 2.
            return this.SetUnsignedNumericValue(pUnsignedNumericValue, Math.Max(2, this.Count));
        }

        public bool SetUnsignedNumericValue(decimal pUnsignedNumericValue, int pNOfWords)
        {
            bool tmpReturnValue = false;
            try
            {
                // Drops words beyond pNOfWords from the end so that an old high part does not
                // linger.
                for (int counter = this.Count - 1; counter > pNOfWords - 1; counter--)
                {
                    this.RemoveAt(counter);
                }


                for (int counter = 0; counter < pNOfWords; counter++)
                {
                    // Word i is bits 16i to 16i+15 of the value taken as a long. For example,
                    // 131073 (0x20001) over 2 words gives word 0 = 1 and word 1 = 2. A value
                    // outside the long range makes the cast throw, and the method returns false.
                    long tmpWordMultiplier = (long)Math.Pow(0x10000, counter);
                    long tmpMask = (long)0xFFFF * tmpWordMultiplier;
                    int tmpWord = (int)(((long)pUnsignedNumericValue & tmpMask) / tmpWordMultiplier);
                    tmpWord &= 0xFFFF;
                    if (counter < this.Count)
                    {
                        // Existing words are updated in place, so MemoryWord objects shared
                        // through GetDoubleWord or GetSubMemoryWordList see the new value.
                        this[counter].NumericValue = tmpWord;
                    }
                    else
                    {
                        this.Add(new MemoryWord(tmpWord));
                    }
                }
                tmpReturnValue = true;
            }
            catch
            {
                tmpReturnValue = false;
            }
            return tmpReturnValue;
        }

        /// <summary>
        /// In hex form the rightmost four characters become word 0. A word count of 0 derives the
        /// count from the string length.
        /// </summary>
        public bool SetHexStringValue(string pHexStringValue, int pNOfWords)
        {
            bool tmpReturnValue = false;
            try
            {
                SetString(pHexStringValue, pNOfWords, true);
                tmpReturnValue = true;
            }
            catch
            {
                tmpReturnValue = false;
            }
            return tmpReturnValue;
        }

        /// <summary>
        /// In PLC form the leftmost four characters become word 0.
        /// </summary>
        public bool SetPLCCommunicationString(string pPLCCommunicationString, int pNOfWords)
        {
            bool tmpReturnValue = false;
            try
            {
                SetString(pPLCCommunicationString, pNOfWords, false);
                tmpReturnValue = true;
            }
            catch
            {
                tmpReturnValue = false;
            }
            return tmpReturnValue;
        }

        public bool SetHexStringValue(string pHexStringValue)
        {
            return SetHexStringValue(pHexStringValue, 0);
        }

        public bool SetPLCCommunicationString(string pPLCCommunicationString)
        {
            return SetPLCCommunicationString(pPLCCommunicationString, 0);
        }

        public bool SetBitArrayValue(bool[] pBitArray, int pNOfWords)
        {
            bool tmpReturnValue = false;
            try
            {
                if (pNOfWords == 0)
                {
                    // A word count of 0 means one word per started block of 16 bits. So 20 bits
                    // give 2 words, the second holding bits 16 to 19 followed by twelve false
                    // bits. A larger explicit count pads with all-false words, and a smaller one
                    // drops the extra bits.
                    pNOfWords = (int)Math.Floor((double)(pBitArray.Length / 16));
                    if (pBitArray.Length % 16 != 0)
                    {
                        pNOfWords++;
                    }
                }

                // With a word count of 0, a null array fails before this Clear and leaves the list
                // unchanged.
                this.Clear();

                for (int counter = 0; counter < pNOfWords; counter++)
                {
                    bool[] tmpBitArray = new bool[16];
                    for (int i = 0; i < 16; i++)
                    {
                        if (counter * 16 + i < pBitArray.Length)
                        {
                            tmpBitArray[i] = pBitArray[counter * 16 + i];
                        }
                        else
                        {
                            tmpBitArray[i] = false;
                        }
                    }
                    this.Add(new MemoryWord(tmpBitArray));
                }
                tmpReturnValue = true;
            }
            catch
            {
                tmpReturnValue = false;
            }
            return tmpReturnValue;
        }

        public bool SetBitArrayValue(bool[] pBitArray)
        {
            return this.SetBitArrayValue(pBitArray, 0);
        }
        #endregion
        #region Private Methods
        public override string ToString()
        {
            return this.HexStringValue;
        }

        private void SetString(string pHexStringValue, int pNOfWords, bool pReverseForHex)
        {
            if (pNOfWords == 0)
            {
                // A word count of 0 means one word per started block of four characters. So
                // "12345" gives 2 words, and the string is resized to at least 8 characters before
                // it is split.
                pNOfWords = (int)Math.Floor((double)(pHexStringValue.Length / 4));
                if (pHexStringValue.Length % 4 != 0)
                {
                    pNOfWords++;
                }
            }

            pHexStringValue = MemoryWord.ResizeHexString(pHexStringValue, 4 * pNOfWords);

            this.Clear();
            for (int counter = 0; counter < pNOfWords; counter++)
            {
                string tmpWordString;
                if (pReverseForHex)
                {
                    // Counts from the end of the string, so when there are more characters than
                    // words the rightmost words are kept.
                    tmpWordString = pHexStringValue.Substring(pHexStringValue.Length - (4 * (counter + 1)), 4);
                }
                else
                {
                    // Counts from the start, so when there are more characters than words the
                    // leftmost words are kept.
                    tmpWordString = pHexStringValue.Substring((4 * counter), 4);
                }
                this.Add(new MemoryWord(tmpWordString));
            }
        }

        /// <summary>
        /// Reverses the bytes inside each group of four, and a last group of two is reversed on its
        /// own. Eight bytes b0..b7 become b3 b2 b1 b0 b7 b6 b5 b4, and six bytes become b3 b2 b1 b0
        /// b5 b4.
        /// </summary>
        private byte[] ReverseByteArray(byte[] pByteArray)
        {

            try
            {
                byte[] tmpReturnValue = new byte[pByteArray.Length];
                int tmpCounter = 1;
                for (int counter = 0; counter < pByteArray.Length; counter++)
                {
                    int tmpMultiplier = tmpCounter * 4;
                    int tmpOffset = 4;
                    if (tmpMultiplier > pByteArray.Length)
                    {
                        // Past the end, the group shrinks to the bytes that remain and the offset
                        // is recomputed for it.
                        tmpOffset = tmpMultiplier - pByteArray.Length;
                        tmpMultiplier = pByteArray.Length;
                    }
                    tmpReturnValue[counter] = pByteArray[tmpMultiplier - ((counter) % tmpOffset) - 1];
                    if ((counter + 1) % 4 == 0)
                    {
                        tmpCounter++;
                    }
                }
                return tmpReturnValue;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }
}
