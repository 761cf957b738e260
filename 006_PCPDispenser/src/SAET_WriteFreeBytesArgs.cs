/*
 * Carries a block of raw bytes and copies them into a 32-byte SAET write area starting at byte
 * address 328. As with the base class, only the SAET path is provided; the AEC and ModBus members
 * are inherited.
 */
using System;
using System.ComponentModel;
using HERO_MPUSBDrv;

namespace TelbeLia
{
    public class PCPWriteFreeBytesArgs : PCPBaseWriteJustSaetArgs
    {
        #region Fields
        
        /// <summary>
        /// Sized to match SAETNOfBytes, though the property setter accepts an array of any length.
        /// </summary>
        byte[] _FreeByte = new byte[32];

        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the class PCPWriteFreeBytesArgs.
        /// </summary>
        public PCPWriteFreeBytesArgs()
            : base()
        {
        }


        /// <summary>
        /// Initializes a new instance of the class PCPWriteFreeBytesArgs.
        /// </summary>
        public PCPWriteFreeBytesArgs(int pBoardIndex)
            : base(pBoardIndex)
        {
        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets or sets an array of SAET free bytes.
        /// </summary>
        [Category("Command properties")]
        public byte[] FreeByte
        {
            get { return _FreeByte; }
            set { _FreeByte = value; }
        }
        #endregion
        #region ISaetAecWriteableArea members

        public override MPUSBWriteAreaArgs ToMPUSBWriteAreaArgs()
        {
            try
            {
                MPUSBWriteAreaArgs lResult = new MPUSBWriteAreaArgs(
                    SAETAddress, 
                    SAETNOfBytes);

                // Loops over the source length but copies only indexes that fit the write area, so
                // a longer array is cut to its first 32 bytes and a shorter one fills only the
                // leading bytes.
                for (int i = 0; i < FreeByte.Length; i++)
                {
                    if (i < lResult.ByteArray.Length)
                    {
                        lResult.ByteArray[i] = _FreeByte[i];
                    }
                }

                return lResult;


            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        
        #endregion
        #region ISaet members

        public override int SAETAddress
        {
            get { return 328; }
        }

        public override int SAETNOfBytes
        {
            get { return 32; }
        }
        #endregion
    }
}
