/*
 * Packs a temperature report into a 10-byte write at SAET address 539: the lowest and highest
 * temperatures seen, plus the minutes spent below the minimum and above the maximum. The
 * temperatures are stored in degrees and converted to one byte each with
 * AECDefault.ConvertToSAETTemperature, as the threshold class does, while the two minute counters
 * are written as four-byte integers.
 */
using System;
using System.ComponentModel;

using HERO_MPUSBDrv;

namespace TelbeLia
{
    public class PCPWriteTemperatureReportArgs : PCPBaseWriteJustSaetArgs
    {

        /// <summary>
        /// All four start at 0 when the parameterless or board-index constructor is used, so a
        /// report built that way sends zero minutes and the converted form of 0 degrees.
        /// </summary>
        private Int32 _MinTemperatureDetected;
        private Int32 _MaxTemperatureDetected;
        private Int32 _MinutesUnderMin;
        private Int32 _MinutesAboveMax;


        /// <summary>
        /// Usare questo per scrivere alla board 0 (MODELLO ACE8)
        /// </summary>
        public PCPWriteTemperatureReportArgs()
        {
        }

        /// <summary>
        /// Usare questo per scrivere alla board 
        /// </summary>
        public PCPWriteTemperatureReportArgs(Int32 pBoardIndex)
            : base(pBoardIndex)
        {
            
        }

        /// <summary>
        /// Usare questo per scrivere alla board 0 (MODELLO ACE8)
        /// </summary>
        public PCPWriteTemperatureReportArgs(Int32 pMinTemperatureDetected, Int32 pMaxTemperatureDetected)
            : this(0, pMinTemperatureDetected, pMaxTemperatureDetected, 0, 0)
        {
        }

        /// <summary>
        /// Usare questo per scrivere alla board 
        /// </summary>
        public PCPWriteTemperatureReportArgs(Int32 pBoardIndex, Int32 pMinTemperatureDetected, Int32 pMaxTemperatureDetected, Int32 pMinutesUnderMin, Int32 pMinutesAboveMax)
            : base(pBoardIndex)
        {
            // The two-temperature constructor reaches here with board 0 and both minute counters
            // at 0.
            _MinTemperatureDetected = pMinTemperatureDetected;
            _MaxTemperatureDetected = pMaxTemperatureDetected;
            _MinutesUnderMin = pMinutesUnderMin;
            _MinutesAboveMax = pMinutesAboveMax;
        }

        /// <summary>
        /// Temperatura espressa in gradi
        /// </summary>
        [Category("Command properties")]
        public Int32 MinTemperatureDetected
        {
            get
            {
                return _MinTemperatureDetected;
            }
            set
            {
                _MinTemperatureDetected = value;
            }
        }

        /// <summary>
        /// Temperatura espressa in gradi
        /// </summary>
        [Category("Command properties")]
        public Int32 MaxTemperatureDetected
        {
            get
            {
                return _MaxTemperatureDetected;
            }
            set
            {
                _MaxTemperatureDetected = value;
            }
        }

        /// <summary>
        /// Tempo espresso in minuti
        /// </summary>
        [Category("Command properties")]
        public Int32 MinutesUnderMin
        {
            get
            {
                return _MinutesUnderMin;
            }
            set
            {
                _MinutesUnderMin = value;
            }
        }

        /// <summary>
        /// Tempo espresso in minuti
        /// </summary>
        [Category("Command properties")]
        public Int32 MinutesAboveMax
        {
            get
            {
                return _MinutesAboveMax;
            }
            set
            {
                _MinutesAboveMax = value;
            }
        }

        public override MPUSBWriteAreaArgs ToMPUSBWriteAreaArgs()
        {
            try
            {
                // Byte layout: minimum temperature at 0, maximum at 1, minutes under the minimum
                // at 2–5 and minutes above the maximum at 6–9, filling all 10 bytes.
                MPUSBWriteAreaArgs lMPUSBWriteAreaArgs = new MPUSBWriteAreaArgs(SAETAddress, SAETNOfBytes);

                // Temperatures use the same single-byte conversion as the threshold write, so a
                // report value and a threshold of the same degree produce the same byte.
                lMPUSBWriteAreaArgs.ByteArray[0] = AECDefault.ConvertToSAETTemperature(_MinTemperatureDetected);
                lMPUSBWriteAreaArgs.ByteArray[1] = AECDefault.ConvertToSAETTemperature(_MaxTemperatureDetected);
                // Minutes go through the signed packer with four bytes each.
                lMPUSBWriteAreaArgs.SetIntInSubByteArray(_MinutesUnderMin, 2, 4);
                lMPUSBWriteAreaArgs.SetIntInSubByteArray(_MinutesAboveMax, 6, 4);

                return lMPUSBWriteAreaArgs;
            }
            catch (Exception lEx)
            {

                throw lEx;
            }
        }

        public override Int32 SAETAddress
        {
            get { return 539; }
        }

        public override Int32 SAETNOfBytes
        {
            // Two temperature bytes plus two four-byte counters make up the 10 here; adding a
            // field means changing this count and the offsets together.
            get { return 10; }
        }
    }
}
