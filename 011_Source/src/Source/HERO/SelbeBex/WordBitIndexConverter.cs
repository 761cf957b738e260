/*
 * Converts between a flat bit index over a word list and a word index plus bit position, at 16
 * bits per word, so 37 maps to word 2, bit 5. The three fields are written together only by the
 * two LoadFromValue overloads, which every setter goes through, so they stay consistent.
 */
namespace VelvoVex
{
	using System;

    [Serializable]
    public class WordBitIndexConverter
    {
        private int _WordIndex;
        private int _BitIndex;
        private int _WordListBitIndex;


        public WordBitIndexConverter()
        { }

        public WordBitIndexConverter(int pWordListBitIndex)
        {
            try
            {
                this.WordListBitIndex = pWordListBitIndex;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public WordBitIndexConverter(int pWordIndex, int pBitIndex)
        {
            try
            {
                // The word field is set first because the BitIndex setter reads it back when it
                // recomputes the flat index.
                this._WordIndex = pWordIndex;
                this.BitIndex = pBitIndex;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public int WordIndex
        {
            get
            {
                return this._WordIndex;
            }
            set
            {
                try
                {
                    this.LoadFromValue(value, this._BitIndex);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        public int BitIndex
        {
            get
            {
                return this._BitIndex;
            }
            set
            {
                try
                {
                    this.LoadFromValue(this._WordIndex, value);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        public int WordListBitIndex
        {
            get
            {
                return this._WordListBitIndex;
            }
            set
            {
                try
                {
                    this.LoadFromValue(value);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        public void LoadFromValue(int pWordListBitIndex)
        {
            try
            {
                this._WordListBitIndex = pWordListBitIndex;
                // Mask and shift equal the remainder and quotient by 16 for non-negative input.
                // For negative input the arithmetic shift floors, so -1 gives word -1, bit 15.
                this._BitIndex = pWordListBitIndex & 0xF;
                this._WordIndex = pWordListBitIndex >> 4;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void LoadFromValue(int pWordIndex, int pBitIndex)
        {
            try
            {
                this._WordIndex = pWordIndex;
                this._BitIndex = pBitIndex;
                this._WordListBitIndex = 16 * pWordIndex + pBitIndex;
                // A bit position above 15 is normalized through the flat index: word 1, bit 20
                // gives 36, which is word 2, bit 4. Negative bit positions are kept as given.
                if (pBitIndex > 15)
                {
                    this.LoadFromValue(this._WordListBitIndex);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
