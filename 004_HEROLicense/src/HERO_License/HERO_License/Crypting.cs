using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace HERO_License
{
    /// <summary>
    /// Simple encryption and decryption services
    /// </summary>
    public class Crypting : BaseActivatedClass
    {

        #region Private Members
        /// <summary>
        /// Triple DES
        /// </summary>
        private TripleDES _Des;

        /// <summary>
        /// A 24-byte key, the three-key length TripleDES accepts; OnInitialize assigns it, and a
        /// length TripleDES rejects makes every constructor throw.
        /// </summary>
        private byte[] _Keys = new byte[] {
            0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A, 0x0B, 0x0C,
            0x0D, 0x0E, 0x0F, 0x10, 0x11, 0x12, 0x13, 0x14, 0x15, 0x16, 0x17, 0x18
        };
        /// <summary>
        /// The IV must match the 8-byte TripleDES block. Every instance uses this same key and IV,
        /// so identical input always gives identical output, and any instance can decode another's
        /// bytes.
        /// </summary>
        private byte[] _IV = new byte[] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };
        #endregion

        #region Contructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public Crypting()
        {
            try
            {
                this.OnInitialize();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Overload constructor
        /// Trying to activate the class with defined activation Key
        /// </summary>
        /// <param name="pActivationKey"></param>
        public Crypting(byte[] pActivationKey)
        {
            try
            {
                this.OnInitialize();
                // The cipher is set up before activation, so it exists whatever activation does.
                // The bool ActivateClass returns is ignored, and only IsActive gates the services.
                this.ActivateClass(pActivationKey);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion


        #region Services
        /// <summary>
        /// Encode the bytes of the source bytes
        /// </summary>
        /// <param name="pSourceBytes"></param>
        /// <returns></returns>
        public byte[] EncodeBytes(byte[] pSourceBytes)
        {
            int StartIndex = 0;
            if (this.IsActive)
            {

                List<byte> Result = new List<byte>();
                // Holds one block of output: BlockSize is 64 bits, so 8 bytes.
                byte[] OutputBytes = new byte[_Des.BlockSize / 8];

                int SourceLenght = 0, OutputLenght;

                ICryptoTransform Crypt = _Des.CreateEncryptor();

                SourceLenght = pSourceBytes.Length;
                int InputBlockSize = Crypt.InputBlockSize;

                try
                {
                    // If the transform cannot take multiple blocks, nothing is added and an empty
                    // array is returned.
                    if (Crypt.CanTransformMultipleBlocks)
                    {
                        OutputLenght = 0;

                        // The strict '>' always leaves the last block, even a full one, for
                        // TransformFinalBlock, which adds the padding. Example: 20 input bytes run
                        // the loop at offsets 0 and 8, leaving 4 bytes for the final call.
                        while (SourceLenght - StartIndex > InputBlockSize)
                        {
                            OutputLenght = Crypt.TransformBlock(pSourceBytes, StartIndex, InputBlockSize, OutputBytes, 0);
                            for (int Index = 0; Index < OutputLenght; Index++)
                            {
                                Result.Add(OutputBytes[Index]);
                            }
                            // Advancing by the output count relies on one 8-byte block out for
                            // each block in.
                            StartIndex += OutputLenght;
                        }

                        // With the default PKCS7 padding the result is a whole number of blocks,
                        // always longer than the input. An int (4 bytes) gives 8, a double or long
                        // (8 bytes) gives 16, 20 bytes give 24, and empty input gives 8.
                        byte[] FinalBytes = Crypt.TransformFinalBlock(pSourceBytes, StartIndex, SourceLenght - StartIndex);

                        for (int Index = 0; Index < FinalBytes.Length; Index++)
                        {
                            Result.Add(FinalBytes[Index]);
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }

                if (!Crypt.CanReuseTransform)
                {
                    Crypt.Dispose();
                }

                return Result.ToArray();

            }
            else
            {
                // An inactive instance never encodes: the caller gets TypeLoadException, not an
                // empty array.
                throw new TypeLoadException();
            }
        }


        /// <summary>
        /// Decode an array of bytes
        /// </summary>
        /// <param name="pSourceBytes"></param>
        /// <returns></returns>
        public byte[] DecodeBytes(byte[] pSourceBytes)
        {
            int StartIndex = 0;

            if (this.IsActive)
            {

                List<byte> Result = new List<byte>();
                byte[] OutputBytes = new byte[_Des.BlockSize / 8];

                int SourceLenght = 0, OutputLenght;

                ICryptoTransform Crypt = _Des.CreateDecryptor();

                SourceLenght = pSourceBytes.Length;
                int InputBlockSize = Crypt.InputBlockSize;

                try
                {
                    if (Crypt.CanTransformMultipleBlocks)
                    {
                        OutputLenght = 0;

                        // As in EncodeBytes, the last block goes to TransformFinalBlock, which
                        // strips the padding. Input that is not a whole number of blocks, or that
                        // was made with another key, makes it throw CryptographicException.
                        while (SourceLenght - StartIndex > InputBlockSize)
                        {
                            OutputLenght = Crypt.TransformBlock(pSourceBytes, StartIndex, InputBlockSize, OutputBytes, 0);
                            for (int Index = 0; Index < OutputLenght; Index++)
                            {
                                Result.Add(OutputBytes[Index]);
                            }
                            StartIndex += OutputLenght;
                        }

                        byte[] FinalBytes = Crypt.TransformFinalBlock(pSourceBytes, StartIndex, SourceLenght - StartIndex);

                        for (int Index = 0; Index < FinalBytes.Length; Index++)
                        {
                            Result.Add(FinalBytes[Index]);
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }

                if (!Crypt.CanReuseTransform)
                {
                    Crypt.Dispose();
                }

                // Removes up to eight bytes at index 8, that is positions 8 to 15. Output of 8
                // bytes or fewer is unchanged, 12 bytes become 8, and 20 bytes become 12
                // (positions 0-7 and 16-19). The typed decoders read from offset 0 and need at
                // most 8 bytes.
                for (int i = 8; i < 16; i++)
                {
                    if (Result.Count > 8)
                    {
                        Result.RemoveAt(8);
                    }
                }

                return Result.ToArray();

            }
            else
            {
                throw new TypeLoadException();
            }
        }


        /// <summary>
        /// Encode the current DateTime
        /// </summary>
        /// <returns></returns>
        public byte[] EncodeDateTime()
        {
            try
            {
                return EncodeDateTime(DateTime.Now);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }


        /// <summary>
        /// Encode a date time to a byte array
        /// </summary>
        /// <param name="pDateTime"></param>
        /// <returns></returns>
        public byte[] EncodeDateTime(DateTime pDateTime)
        {
            try
            {
                // The OLE Automation date is an 8-byte double, so the result is 16 encrypted
                // bytes. It keeps millisecond resolution and drops the DateTime Kind.
                double MyDouble = pDateTime.ToOADate();
                byte[] MyBytes = EncodeDouble(MyDouble);
                return MyBytes;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Decode a Date Time from a byte array
        /// </summary>
        /// <param name="pByteArray"></param>
        /// <returns></returns>
        public DateTime DecodeDateTime(byte[] pByteArray)
        {
            try
            {
                // FromOADate returns Unspecified kind even when DateTime.Now was encoded. Values
                // outside the OLE Automation date range throw ArgumentException.
                return DateTime.FromOADate(this.DecodeDouble(pByteArray));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Encode a double to an encrypted byte array
        /// </summary>
        /// <param name="pValue"></param>
        /// <returns></returns>
        public byte[] EncodeDouble(double pValue)
        {
            try
            {
                byte[] MyBytes = EncodeBytes(BitConverter.GetBytes(pValue));
                return MyBytes;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Decode a double from an encrypted byte array
        /// </summary>
        /// <param name="pByteArray"></param>
        /// <returns></returns>
        public double DecodeDouble(byte[] pByteArray)
        {
            try
            {
                return BitConverter.ToDouble(DecodeBytes(pByteArray), 0);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Encode an int value to an encrypted byte array
        /// </summary>
        /// <param name="pValue"></param>
        /// <returns></returns>
        public byte[] EncodeInt(int pValue)
        {
            try
            {
                byte[] MyBytes = EncodeBytes(BitConverter.GetBytes(pValue));
                return MyBytes;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Decode an int value from an encrypted byte array
        /// </summary>
        /// <param name="pByteArray"></param>
        /// <returns></returns>
        public int DecodeInt(byte[] pByteArray)
        {
            try
            {
                // ToInt32 reads the first 4 decoded bytes; fewer than 4 throw ArgumentException.
                return BitConverter.ToInt32(DecodeBytes(pByteArray), 0);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Encode a long value to an encrypted byte array
        /// </summary>
        /// <param name="pValue"></param>
        /// <returns></returns>
        public byte[] EncodeLong(long pValue)
        {
            try
            {
                byte[] MyBytes = EncodeBytes(BitConverter.GetBytes(pValue));
                return MyBytes;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Decode an long value from an encrypted byte array
        /// </summary>
        /// <param name="pByteArray"></param>
        /// <returns></returns>
        public long DecodeLong(byte[] pByteArray)
        {
            try
            {
                return BitConverter.ToInt64(DecodeBytes(pByteArray), 0);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Encode a ASCII string to an encrypted byte array
        /// </summary>
        /// <param name="pValue"></param>
        /// <returns></returns>
        public byte[] EncodeASCIIString(string pValue)
        {
            try
            {
                // Characters outside ASCII are encoded as '?', so they do not survive a round
                // trip.
                byte[] MyBytes = EncodeBytes(System.Text.Encoding.ASCII.GetBytes(pValue));
                return MyBytes;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Decode an ASCII string from an encrypted byte array
        /// </summary>
        /// <param name="pByteArray"></param>
        /// <returns></returns>
        public string DecodeASCIIString(byte[] pByteArray)
        {
            try
            {
                // Plain text longer than 8 bytes loses its bytes 8 to 15 in DecodeBytes.
                return System.Text.Encoding.ASCII.GetString(DecodeBytes(pByteArray));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Encode a Unicode string to an encrypted byte array
        /// </summary>
        /// <param name="pValue"></param>
        /// <returns></returns>
        public byte[] EncodeUnicodeString(string pValue)
        {
            try
            {
                // UTF-16 little-endian, 2 bytes per character: "AB" gives 4 bytes, then 8
                // encrypted bytes.
                byte[] MyBytes = EncodeBytes(System.Text.Encoding.Unicode.GetBytes(pValue));
                return MyBytes;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Decode an Unicode value from an encrypted byte array
        /// </summary>
        /// <param name="pByteArray"></param>
        /// <returns></returns>
        public string DecodeUnicodeString(byte[] pByteArray)
        {
            try
            {
                // DecodeBytes drops bytes 8 to 15, which here are characters 5 to 8. A 6-character
                // string comes back as its first 4 characters.
                return System.Text.Encoding.Unicode.GetString(DecodeBytes(pByteArray));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        #endregion


        #region Private Methods
        /// <summary>
        /// Support of class activation
        /// </summary>
        private void OnInitialize()
        {
            try
            {
                // Each instance gets its own TripleDES object with the default CBC mode and PKCS7
                // padding.
                _Des = System.Security.Cryptography.TripleDES.Create();
                _Des.Key = _Keys;
                _Des.IV = _IV;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }
}
