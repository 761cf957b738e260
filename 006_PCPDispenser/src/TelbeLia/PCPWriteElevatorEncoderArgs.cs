/*
 * Two SAET-only write requests for elevator settings: the encoder time-out and the maximum height
 * in encoder steps. Each request holds one value, and ToMPUSBWriteAreaArgs builds a write area at
 * the fixed SAETAddress, SAETNOfBytes long, with that value in its first two bytes. The board
 * index is handed to the base constructor, and the parameterless constructors target board 0.
 */
using System;
using HERO_MPUSBDrv;

namespace TelbeLia
{
    /// <summary>
    /// Time-out dell'encoder dell'elevatore (ms), solo schede SAET. Indirizzo dopo quelli dell'elevatore
    /// (549 posizione, 551 ritardo sul sensore lattina, 553 posizione da raggiungere).
    /// </summary>
    public class PCPWriteElevatorEncoderTimeOutArgs : PCPBaseWriteJustSaetArgs
    {
        private Int32 _TimeOutMSec;

        public PCPWriteElevatorEncoderTimeOutArgs() : base(0) { }
        public PCPWriteElevatorEncoderTimeOutArgs(Int32 pBoardIndex) : base(pBoardIndex) { }

        public Int32 TimeOutMSec
        {
            get { return _TimeOutMSec; }
            set { _TimeOutMSec = value; }
        }

        public override MPUSBWriteAreaArgs ToMPUSBWriteAreaArgs()
        {
            MPUSBWriteAreaArgs lMPUSBWriteAreaArgs = new MPUSBWriteAreaArgs(SAETAddress, SAETNOfBytes);
            // The value fills bytes 0-1 of the area, which is exactly SAETNOfBytes long.
            lMPUSBWriteAreaArgs.SetIntInSubByteArray(_TimeOutMSec, 0, 2);
            return lMPUSBWriteAreaArgs;
        }

        /// <summary>
        /// Starts two bytes after 553, and the max-height request takes 557, so each two-byte field
        /// follows the previous one without overlap.
        /// </summary>
        public override Int32 SAETAddress { get { return 555; } }
        public override Int32 SAETNOfBytes { get { return 2; } }
    }

    /// <summary>Altezza massima dell'elevatore in passi dell'encoder, solo schede SAET.</summary>
    public class PCPWriteElevatorMaxHeightStepsArgs : PCPBaseWriteJustSaetArgs
    {
        private Int32 _Steps;

        public PCPWriteElevatorMaxHeightStepsArgs() : base(0) { }
        public PCPWriteElevatorMaxHeightStepsArgs(Int32 pBoardIndex) : base(pBoardIndex) { }

        public Int32 Steps
        {
            get { return _Steps; }
            set { _Steps = value; }
        }

        public override MPUSBWriteAreaArgs ToMPUSBWriteAreaArgs()
        {
            MPUSBWriteAreaArgs lMPUSBWriteAreaArgs = new MPUSBWriteAreaArgs(SAETAddress, SAETNOfBytes);
            // Same layout as the time-out: bytes 0-1 of a two-byte area at 557.
            lMPUSBWriteAreaArgs.SetIntInSubByteArray(_Steps, 0, 2);
            return lMPUSBWriteAreaArgs;
        }

        public override Int32 SAETAddress { get { return 557; } }
        public override Int32 SAETNOfBytes { get { return 2; } }
    }
}
