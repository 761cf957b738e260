/*
 * Holds one raw byte for the manual external output and writes it unchanged to SAET address 533 as
 * a one-byte area.
 */
using System;
using System.ComponentModel;

using HERO_MPUSBDrv;

namespace TelbeLia
{
    public class PCPWriteManualExtOutputArgs : PCPBaseWriteJustSaetArgs
    {
       
        private Byte _ManualExtOutput;


        public PCPWriteManualExtOutputArgs()
        {
        }

        public PCPWriteManualExtOutputArgs(Int32 pBoardIndex)
            : base(pBoardIndex)
        {
            
        }

        /// <summary>
        /// With an int argument such as 5, C# picks the Int32 board-index constructor, not this
        /// one; cast the argument to byte to select this overload, which targets board 0.
        /// </summary>
        public PCPWriteManualExtOutputArgs(byte pManualExtOutput)
            : this(0, pManualExtOutput)
        {
        }

        public PCPWriteManualExtOutputArgs(Int32 pBoardIndex, Byte pManualExtOutput)
            : base(pBoardIndex)
        {
            _ManualExtOutput = pManualExtOutput;
        }

        [Category("Command properties")]
        public Byte ManualExtOutput
        {
            get { return _ManualExtOutput; }
            set { _ManualExtOutput = value; }
        }

        /// <summary>
        /// Only clears the stored byte; a new ToMPUSBWriteAreaArgs call is needed for the zero to
        /// appear in a write area.
        /// </summary>
        public void Reset()
        {
            _ManualExtOutput = 0;
        }

        public override MPUSBWriteAreaArgs ToMPUSBWriteAreaArgs()
        {
            try
            {
                MPUSBWriteAreaArgs lMPUSBWriteAreaArgs = new MPUSBWriteAreaArgs(SAETAddress, SAETNOfBytes);

                lMPUSBWriteAreaArgs.ByteArray[0] = _ManualExtOutput;

                return lMPUSBWriteAreaArgs;
            }
            catch (Exception lEx)
            {

                throw lEx;
            }
        }

        public override Int32 SAETAddress
        {
            get { return 533; }
        }

        public override Int32 SAETNOfBytes
        {
            get { return 1; }
        }
    }
}
