/*
 * Sends one start-dispense byte to SAET address 492: 1 when StartDispense is true, 0 otherwise.
 */
using System;
using System.ComponentModel;

using HERO_MPUSBDrv;

namespace TelbeLia
{
    public class PCPWriteGravimetricStartDispenseArgs : PCPBaseWriteJustSaetArgs
    {
        /// <summary>
        /// Defaults to true, so the parameterless and board-index constructors build a start
        /// request; without setting the property, only the Boolean constructors can produce a 0
        /// byte.
        /// </summary>
        private Boolean _StartDispense = true;

        public PCPWriteGravimetricStartDispenseArgs()
        {
        }

        public PCPWriteGravimetricStartDispenseArgs(Int32 pBoardIndex)
            : base(pBoardIndex)
        {

        }

        /// <summary>
        /// The parameter named pEnableCycle fills StartDispense, and this overload targets board
        /// index 0.
        /// </summary>
        public PCPWriteGravimetricStartDispenseArgs(Boolean pEnableCycle)
            : this(0, pEnableCycle)
        {
        }

        public PCPWriteGravimetricStartDispenseArgs(Int32 pBoardIndex, Boolean pEnableCycle)
            : base(pBoardIndex)
        {
            _StartDispense = pEnableCycle;
        }

        [Category("Command properties")]
        public Boolean StartDispense
        {
            get { return _StartDispense; }
            set { _StartDispense = value; }
        }

        public override MPUSBWriteAreaArgs ToMPUSBWriteAreaArgs()
        {
            try
            {
                MPUSBWriteAreaArgs lMPUSBWriteAreaArgs = new MPUSBWriteAreaArgs(SAETAddress, SAETNOfBytes);

                // Any true value maps to exactly 1, so the byte is always 0 or 1.
                if (_StartDispense)
                    lMPUSBWriteAreaArgs.ByteArray[0] = 1;
                else
                    lMPUSBWriteAreaArgs.ByteArray[0] = 0;

                return lMPUSBWriteAreaArgs;
            }
            catch (Exception lEx)
            {

                throw lEx;
            }
        }

        public override Int32 SAETAddress
        {
            get { return 492; }
        }

        public override Int32 SAETNOfBytes
        {
            get { return 1; }
        }
    }
}
