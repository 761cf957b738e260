/*
 * Gathers the three suck-back settings and packs them into one 10-byte write at SAET address 143:
 * waiting time in bytes 0–3, steps in bytes 4–7 and speed in bytes 8–9.
 */
using System;
using System.ComponentModel;

using HERO_MPUSBDrv;
using SelbeBex;

namespace TelbeLia
{
    public class PCPWriteGravimetricSuckBackDataArgs : PCPBaseWriteJustSaetArgs
    {
        private Int32 _SuckBackWaitingTime;
        private Int32 _SuckBackSteps;
        private Int32 _SuckBackSpeed;

        /// <summary>
        /// Chains to the base's parameterless constructor instead of passing a board index.
        /// </summary>
        public PCPWriteGravimetricSuckBackDataArgs()
        {
        }

        public PCPWriteGravimetricSuckBackDataArgs(Int32 pBoardIndex)
            : base(pBoardIndex)
        {

        }

        [Category("Command properties")]
        public Int32 SuckBackWaitingTime
        {
            get { return _SuckBackWaitingTime; }
            set { _SuckBackWaitingTime = value ; }
        }

        [Category("Command properties")]
        public Int32 SuckBackSteps
        {
            get { return _SuckBackSteps; }
            set { _SuckBackSteps = value; }
        }

        [Category("Command properties")]
        public Int32 SuckBackSpeed
        {
            get { return _SuckBackSpeed; }
            set { _SuckBackSpeed = value; }
        }


        public override MPUSBWriteAreaArgs ToMPUSBWriteAreaArgs()
        {
            try
            {
                MPUSBWriteAreaArgs lMPUSBWriteAreaArgs = new MPUSBWriteAreaArgs(SAETAddress, SAETNOfBytes);


                lMPUSBWriteAreaArgs.SetIntInSubByteArray(_SuckBackWaitingTime, 0, 4);

                // The step count is negated only in the written area, so a SuckBackSteps of 150
                // goes out as -150 while the property keeps the sign the caller gave.
                lMPUSBWriteAreaArgs.SetIntInSubByteArray(-_SuckBackSteps, 4, 4);

                lMPUSBWriteAreaArgs.SetIntInSubByteArray(_SuckBackSpeed, 8, 2);


                return lMPUSBWriteAreaArgs;
            }
            catch (Exception lEx)
            {

                throw lEx;
            }
        }

        public override Int32 SAETAddress
        {
            get { return 143; }
        }

        public override Int32 SAETNOfBytes
        {
            get { return 10; }
        }
    }

 

     
}
