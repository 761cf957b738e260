/*
 * Carries a minimum off time for external groups and packs it into a two-byte write at SAET
 * address 509. The value is read only when ToMPUSBWriteAreaArgs runs, so later property changes
 * reach the next conversion.
 */
using System;
using System.ComponentModel;

using HERO_MPUSBDrv;

namespace TelbeLia
{
    public class PCPWriteExtGroupsMinTimeOffArgs : PCPBaseWriteJustSaetArgs
    {

        private int _MinTimeOff;

        /// <summary>
        /// This constructor and the value-only one both pass board index -1 to the base; only the
        /// two-argument form takes a board index.
        /// </summary>
        public PCPWriteExtGroupsMinTimeOffArgs()
            : base(-1)
        {
        }

        public PCPWriteExtGroupsMinTimeOffArgs(int pMinTimeOff)
            : this(-1, pMinTimeOff)
        {
        }
        
        public PCPWriteExtGroupsMinTimeOffArgs(int pBoardIndex, int pMinTimeOff)
            : base(pBoardIndex)
        {
            _MinTimeOff = pMinTimeOff;
        }

        [Category("Command properties")]
        public int MinTimeOff
        {
            get
            {
                return _MinTimeOff;
            }
            set
            {
                _MinTimeOff = value;
            }
        }

        public override MPUSBWriteAreaArgs ToMPUSBWriteAreaArgs()
        {
            try
            {
                MPUSBWriteAreaArgs lMPUSBWriteAreaArgs = new MPUSBWriteAreaArgs(SAETAddress, SAETNOfBytes);

                // The length comes from SAETNOfBytes, so that override also decides how many bytes
                // of _MinTimeOff are written.
                lMPUSBWriteAreaArgs.SetIntInSubByteArray(_MinTimeOff, 0, SAETNOfBytes);

                return lMPUSBWriteAreaArgs;
            }
            catch (Exception lEx)
            {

                throw lEx;
            }
        }

        public override int SAETAddress
        {
            get { return 509; }
        }

        public override int SAETNOfBytes
        {
            get { return 2; }
        }
    }
}
