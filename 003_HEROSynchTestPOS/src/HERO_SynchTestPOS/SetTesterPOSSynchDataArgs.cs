/*
 * Builds the payload that writes a TesterPOSSynchData back to a board, in two encodings: Modbus
 * memory words and a SAET byte array. The caller must set Data before calling either converter,
 * because both dereference it. The address members mirror the read class: they place the record at
 * 328 (0x148), with 10 bytes or 5 words, and expose SAET access only.
 */
using System;
using System.Text;
using TelbeLia;
using HERO_MPUSBDrv;
using VelvoVex;


namespace HERO_SynchTestPOS
{
    public class SetTesterPOSSynchDataArgs : SaetAecWriteAreaArgs, ISaetAecWriteableArea
    {
        public SetTesterPOSSynchDataArgs()
            : base()
        {
        }

        public TesterPOSSynchData Data { get; set; }

        public override int StartingAddress
        {
            get
            {
                return 328;
            }
        }


        public override MemoryWordList WordList
        {
            get
            {
                return base.WordList;
            }
        }

        public MemoryWordList ToAECMemoryWordList()
        {
            MemoryWordList WordList = new MemoryWordList();

            // The first word packs the canister count into the low byte and the dispenser type
            // into the high byte. For example, 3 canisters of type 2 give 3 + 2*256 = 515.
            try
            {
                //NdC & Dispenser Type
                WordList.Add(new MemoryWord(Data.CanistersNumber + Data.DispenserType*256));
                //Serial number
                byte[] serialnumber = new byte[8];
                // The eight-byte array is replaced here, so the number of serial bytes comes from
                // the string's length, not from 8.
                serialnumber = System.Text.Encoding.ASCII.GetBytes(Data.SerialNumber);
                byte[] buf = new byte[2];
                for (int n = 0; n < serialnumber.Length; n++)
                {
                    // Bytes go into buf by index parity, and a word is appended after each odd
                    // index. An eight-character serial therefore adds four words, for five words
                    // in total.
                    buf.SetValue(serialnumber.GetValue(n), n % 2);
                    if (n % 2 == 1)
                    {
                        WordList.Add(new MemoryWord(Conversion.ByteArrayToInt(buf)));
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;

            }
            return WordList;
        }

        public MPUSBWriteAreaArgs ToMPUSBWriteAreaArgs()
        {
            MPUSBWriteAreaArgs args = new MPUSBWriteAreaArgs();
            try
            {
                byte[] buf = new byte[2];
                // In an unchecked context the (byte) casts keep only the low 8 bits of values
                // above 255. The serial's ASCII bytes follow directly after these two bytes.
                buf.SetValue((byte)Data.CanistersNumber, 0);
                buf.SetValue((byte)Data.DispenserType, 1);
                args.AddByteArray(buf);
                args.AddByteArray(System.Text.Encoding.ASCII.GetBytes(Data.SerialNumber));
            }
            catch (Exception x)
            {
                throw x;
            }

            return args;
        }

        #region IGetSaetAecAddress Members

        int IGetSAETAddress.SAETAddress
        {
            get { return 328; }
        }

        int IGetSAETAddress.SAETNOfBytes
        {
            get { return 10; }
        }

        bool IGetSaetAecAddress.AECAvailable
        {
            get { return false; }
        }

        bool IGetSaetAecAddress.SAETAvailable
        {
            get { return true; }
        }

        #endregion

        public int ModBusStartingAddress
        {
            get { return 0x148; }
        }

        public int ModBusNOfWords
        {
            get { return 5; }
        }

        public int ModBusAECVStartingAddress
        {
            get { return 0x148; }
        }
    }
}
