/*
 * Describes a read-only flag area that packs up to 64 flags into FlagsWord the same way
 * OmronReadWriteFlagAndWordBase does. It builds no write arguments, and a read reply's value is
 * cast straight to long with no word-by-word fallback. Area type, address and word count come from
 * the throwing base properties, so a subclass must override them.
 */
using System;

namespace VelvoVex
{
    [Serializable]
    public class OmronReadableFlagAndWordBase : OmronBaseReadableArea, IFlagAndWordBase
    {
        /// <summary>
        /// The virtual OnInitialize call lets a subclass override run before that subclass's own
        /// constructor body.
        /// </summary>
        public OmronReadableFlagAndWordBase()
        {
            OnInitialize();
        }

        #region IFlagAndWordBase Members

        protected Type _FlagEnumerationType;

        public Type FlagEnumerationType
        {
            get { return _FlagEnumerationType; }
            set
            {
                try
                {
                    // The type is stored before its values are read, so a bad type throws but
                    // stays assigned. FlagCount becomes the largest enum value plus one, so values
                    // 0 to 7 give 8.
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
        protected int _FlagCount = 16;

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
                    _FlagsWord = Conversion.BoolBitArrayToLong(value);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        public bool GetFlag(int pIndex)
        {
            try
            {
                if (pIndex >= 0 && pIndex < _FlagCount)
                {
                    // Returns false for an index outside 0 to FlagCount - 1 and otherwise tests
                    // the bit. For example, FlagsWord 6 (binary 110) with index 0 uses mask 1 and
                    // gives false.
                    return ((_FlagsWord & (long)(Math.Pow(2, pIndex))) == 0) ? false : true;
                }
                return false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void SetFlag(int pIndex, bool pValue)
        {
            try
            {
                // Goes through the Flag property, so the whole word is unpacked and rebuilt, and
                // an index outside the unpacked array throws.
                bool[] aFlags = this.Flag;
                aFlags[pIndex] = pValue;
                this.Flag = aFlags;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void SetFlagCount(int pFlagCount)
        {
            // Counts outside 1 to 64 are ignored without any error.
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
                    // Runs only after the base copy succeeded and the result is Ok, otherwise the
                    // previous FlagsWord is kept.
                    this.FlagsWord = (long)pReadAreaResult.WordList.UnsignedNumericValue;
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
    }
}
