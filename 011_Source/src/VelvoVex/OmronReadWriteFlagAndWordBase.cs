/*
 * Represents a PLC area that is both read and written as up to 64 bit flags packed into one long,
 * FlagsWord. FromReadAreaResult loads FlagsWord from a read reply, and the flag members expose and
 * change its low FlagCount bits. GetWriteAreaArgs turns FlagsWord back into NOfWords words for a
 * write. Area type, address and word count still come from the throwing base properties, so a
 * subclass must override them.
 */
using System;

namespace VelvoVex
{
    [Serializable]
    public class OmronReadWriteFlagAndWordBase : OmronBaseReadableArea, IFlagAndWordBase, IOmronWriteableArea, IOmronGetAddress
    {
        /// <summary>
        /// OnInitialize is virtual, so a subclass override runs here, before that subclass's own
        /// constructor body.
        /// </summary>
        public OmronReadWriteFlagAndWordBase()
        {
            OnInitialize();
        }

        #region IFlagAndWordBase Members

        protected Type _FlagEnumerationType;

        [System.Xml.Serialization.XmlIgnore]
        public Type FlagEnumerationType
        {
            get { return _FlagEnumerationType; }
            set
            {
                try
                {
                    // The type is stored before its values are read, so a null or non-enum type
                    // throws but stays assigned. FlagCount becomes the largest value plus one, not
                    // the member count: values 0, 1 and 5 give 6. Unlike SetFlagCount, there is no
                    // 64 cap here.
                    _FlagEnumerationType = value;

                    int[] idxFlags = (int[])(Enum.GetValues(_FlagEnumerationType));
                    _FlagCount = 0;
                    for (int i = 0; i < idxFlags.Length; i++)
                    {
                        if ((idxFlags[i] + 1) > _FlagCount)
                        {
                            _FlagCount = idxFlags[i] + 1;
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }
        /// <summary>
        /// Starts at 16 flags, and OnInitialize sets it to 16 again.
        /// </summary>
        protected int _FlagCount = 16;

        [System.Xml.Serialization.XmlIgnore]
        public int FlagCount
        {
            get { return _FlagCount; }
        }

        protected long _FlagsWord;

        public long FlagsWord
        {
            get { return _FlagsWord; }
            set { _FlagsWord = value; }
        }


        [System.Xml.Serialization.XmlIgnore]
        public bool[] Flag
        {
            get
            {
                try
                {
                    return Conversion.LongToBoolBitArray(_FlagsWord, _FlagCount);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            set
            {
                try
                {
                    // Rebuilds the whole packed word from the array, and the array's length is not
                    // checked against FlagCount here.
                    _FlagsWord = Conversion.BoolBitArrayToLong(value);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Tests bit pIndex with a mask of 2 to the power pIndex, and an index outside 0 to
        /// FlagCount - 1 returns false instead of throwing. Example: FlagsWord 5 (binary 101) with
        /// index 2 gives mask 4, and 5 &amp; 4 = 4, so the result is true.
        /// </summary>
        public bool GetFlag(int pIndex)
        {
            try
            {
                if (pIndex >= 0 && pIndex < _FlagCount)
                {
                    return ((_FlagsWord & (long)(Math.Pow(2, pIndex))) == 0) ? false : true;
                }
                return false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Unpacks all flags, changes one and repacks them, so unlike GetFlag an index beyond the
        /// unpacked array throws.
        /// </summary>
        public void SetFlag(int pIndex, bool pValue)
        {
            try
            {
                bool[] aFlags = this.Flag;
                aFlags[pIndex] = pValue;
                this.Flag = aFlags;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Values outside 1 to 64 are ignored without any error.
        /// </summary>
        public void SetFlagCount(int pFlagCount)
        {
            if (pFlagCount > 0 && pFlagCount <= 64)
            {
                _FlagCount = pFlagCount;
            }
        }
        #endregion

        public override bool FromReadAreaResult(OmronReadAreaResult pReadAreaResult)
        {
            bool bRes = false;
            try
            {
                bRes = base.FromReadAreaResult(pReadAreaResult);
                if (bRes && pReadAreaResult.eResult == E_MessageResult.Ok)
                {
                    // When the reply's value fits in a long it is used directly. Otherwise the
                    // words are summed with word i weighted by 0x10000 to the power i, so words 1
                    // and 2 give 1 + 2 × 65536 = 131073.
                    if (pReadAreaResult.WordList.UnsignedNumericValue >= Int64.MinValue && pReadAreaResult.WordList.UnsignedNumericValue <= Int64.MaxValue)
                    {
                        this.FlagsWord = (long)pReadAreaResult.WordList.UnsignedNumericValue;
                    }
                    else
                    {
                        long iVal = 0;
                        for (int i = 0; i < pReadAreaResult.WordList.Count; i++)
                        {
                            iVal += pReadAreaResult.WordList[i].NumericValue * (long)(Math.Pow(0x10000, i));
                        }
                        this.FlagsWord = iVal;
                    }
                }
            }
            catch
            {
                bRes = false;
            }
            return bRes;
        }

        protected virtual void OnInitialize()
        {
            _FlagCount = 16;
        }

        #region IOmronWriteableArea Members

        public virtual OmronWriteAreaArgs GetWriteAreaArgs()
        {
            try
            {
                MemoryWordList objWordList = new MemoryWordList();
                // Packs _FlagsWord into NOfWords words, so the NOfWords override must be in place
                // before a write is built.
                objWordList.SetUnsignedNumericValue(this._FlagsWord, this.NOfWords);

                OmronWriteAreaArgs pRes = new OmronWriteAreaArgs(this.PLCAreaType, this.StartingAddress, objWordList);
                return pRes;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion
    }
}
