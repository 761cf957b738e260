/*
 * Packages an elevator go-to-position step value into a write request for SAET address 553: set
 * Steps, then ToMPUSBWriteAreaArgs places it in a two-byte area.
 */
using System;

using HERO_MPUSBDrv;

namespace TelbeLia
{
    public class PCPWriteElevatorGoToPositionValueArgs : PCPBaseWriteJustSaetArgs
    {

        private Int32 _Steps;


        /// <summary>
        /// The parameterless constructor targets board index 0.
        /// </summary>
        public PCPWriteElevatorGoToPositionValueArgs()
            : base(0)
        {
        }

        public PCPWriteElevatorGoToPositionValueArgs(Int32 pBoardIndex)
            : base(pBoardIndex)
        {

        }

  
        public Int32 Steps
        {
            get { return _Steps; }
            set { _Steps = value; }
        }

        public override MPUSBWriteAreaArgs ToMPUSBWriteAreaArgs()
        {

            try
            {
                MPUSBWriteAreaArgs lMPUSBWriteAreaArgs = new MPUSBWriteAreaArgs(SAETAddress, SAETNOfBytes);

                // Steps fills bytes 0–1, which is the whole area; the length is a literal 2 that
                // matches SAETNOfBytes.
                lMPUSBWriteAreaArgs.SetIntInSubByteArray(_Steps, 0, 2);

                return lMPUSBWriteAreaArgs;
            }
            catch (Exception lEx)
            {

                throw lEx;
            }
        }

        public override Int32 SAETAddress
        {
            get { return 553; }
        }

        public override Int32 SAETNOfBytes
        {
            get { return 2; }
        }
    }
}
