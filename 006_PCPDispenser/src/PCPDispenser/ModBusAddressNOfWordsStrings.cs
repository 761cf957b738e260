/*
 * Builds the header bytes of a Modbus read or write request, high byte first, from a starting
 * address and a word count. The constructor and the StartingAddress and NOfWords setters each call
 * Calculate, which rebuilds every array the properties expose. Setting IsWrite alone does not
 * rebuild anything, so the arrays only reflect a new IsWrite after the address or count is set
 * again. If building throws, Calculate sets Succesful to false and leaves arrays of zeros.
 */
namespace TelbeLia
{
    public class ModBusAddressNOfWordsStrings
    {
        int _StartingAddress;
        int _NOfWords;

        bool _IsWrite;

        public ModBusAddressNOfWordsStrings()
            : this(0, 0, false)
        { }

        /// <summary>
        /// Holds four bytes for a read, and Calculate replaces it with five bytes when IsWrite is
        /// true.
        /// </summary>
        byte[] _CompleteByteArray = new byte[4];
        byte[] _StartingAddressByteArray = new byte[2];
        byte[] _NOfWordsByteArray = new byte[2];

        bool _Succesful;
        
        public ModBusAddressNOfWordsStrings(int pStartingAddress, int pNOfWords, bool pIsWrite)
        {
            _StartingAddress = pStartingAddress;
            _NOfWords = pNOfWords;
            _IsWrite = pIsWrite;
            Calculate();
        }

        public int StartingAddress
        {
            get { return _StartingAddress; }
            set
            {
                _StartingAddress = value;
                this.Calculate();
            }

        }

        public int NOfWords
        {
            get { return _NOfWords; }
            set
            {
                _NOfWords = value;
                this.Calculate();
            }
        }

        public byte[] CompleteByteArray
        {
            get { return _CompleteByteArray; }
        }

        public byte[] StartingAddressByteArray
        {
            get { return _StartingAddressByteArray; }
        }

        public byte[] NOfWordsByteArray
        {
            get { return _NOfWordsByteArray; }
        }

        public bool Succesful
        {
            get { return _Succesful; }
        }

        public bool IsWrite
        {
            get { return _IsWrite; }
            set { _IsWrite = value; }
        }
        
        void Calculate()
        {

            try
            {
                // Starts as true, and only the catch below sets it back to false.
                _Succesful = true;

                 // Calculate allocates fresh arrays on each call, so any array a caller fetched
                 // earlier keeps its old contents.
                 _NOfWordsByteArray = new byte[2];
                _StartingAddressByteArray = new byte[2];

                // The address is encoded as one less than given, so a StartingAddress of 257 goes
                // out as 256 (0x0100), giving bytes 0x01 and 0x00.
                VelvoVex.MemoryWord aStartingAddressWord = new VelvoVex.MemoryWord(_StartingAddress - 1);
                VelvoVex.MemoryWord aNOfWordsWord;

                // Both branches build the count word in the same way. Only the array length
                // differs, because a write has room for a fifth byte.
                if (_IsWrite)
                {
                    aNOfWordsWord = new VelvoVex.MemoryWord(_NOfWords);
                    _CompleteByteArray = new byte[5];
                    
                }
                else
                {
                    aNOfWordsWord = new VelvoVex.MemoryWord(_NOfWords);
                    _CompleteByteArray = new byte[4];
                }


                
                _StartingAddressByteArray[0] = aStartingAddressWord.GetMSB();
                _StartingAddressByteArray[1] = aStartingAddressWord.GetLSB();

                _NOfWordsByteArray[0] = aNOfWordsWord.GetMSB();
                _NOfWordsByteArray[1] = aNOfWordsWord.GetLSB();

                // Layout: bytes 0–1 are the address and bytes 2–3 the word count, both high byte
                // first.
                _CompleteByteArray[0] = _StartingAddressByteArray [0];
                _CompleteByteArray[1] = _StartingAddressByteArray [1];

                _CompleteByteArray[2] = _NOfWordsByteArray[0];
                _CompleteByteArray[3] = _NOfWordsByteArray[1];

                if (_IsWrite)
                {
                    // Byte count of the register data at two bytes per word, so 10 words give 20.
                    // The cast keeps only the low eight bits, so the count is exact only up to 127
                    // words.
                    _CompleteByteArray[4] = (byte)(_NOfWords * 2);
                }
            }
            catch
            {
                // Any exception resets the arrays to zeros, sized as for a read, so callers must
                // check Succesful before they use the bytes.
                _CompleteByteArray = new byte[4];
                _NOfWordsByteArray = new byte[2];
                _StartingAddressByteArray = new byte[2];

                _Succesful = false;
            }

        }

    }
}
