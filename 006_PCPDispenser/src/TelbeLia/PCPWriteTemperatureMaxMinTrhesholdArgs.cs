/*
 * Holds minimum and maximum temperature thresholds in °C and writes them as two converted bytes to
 * SAET address 537, with the minimum at byte 0 and the maximum at byte 1. Each value goes through
 * AECDefault.ConvertToSAETTemperature, so the properties stay in °C and only the written bytes use
 * the converted form.
 */
using System;
using System.ComponentModel;

using HERO_MPUSBDrv;

namespace TelbeLia
{
    public class PCPWriteTemperatureMaxMinTrhesholdArgs : PCPBaseWriteJustSaetArgs
    {

        /// <summary>
        /// Defaults of 10 and 35 stay in place for the parameterless and board-index constructors;
        /// only the threshold-taking constructors overwrite them.
        /// </summary>
        private Int32 _MinTemperatureThreshold = 10;
        private Int32 _MaxTemperatureThreshold = 35;


        /// <summary>
        /// Usare questo per scrivere alla board 0 (MODELLO ACE8)
        /// </summary>
        public PCPWriteTemperatureMaxMinTrhesholdArgs()
        {
        }

        /// <summary>
        /// Usare questo per scrivere alla board 
        /// </summary>
        public PCPWriteTemperatureMaxMinTrhesholdArgs(Int32 pBoardIndex)
            : base(pBoardIndex)
        {
            
        }

        /// <summary>
        /// Usare questo per scrivere alla board 0 (MODELLO ACE8)
        /// </summary>
        public PCPWriteTemperatureMaxMinTrhesholdArgs(Int32 pMinTemperatureThreshold, Int32 pMaxTemperatureThreshold)
            : this(0, pMinTemperatureThreshold, pMaxTemperatureThreshold)
        {
        }

        /// <summary>
        /// Usare questo per scrivere alla board 
        /// </summary>
        public PCPWriteTemperatureMaxMinTrhesholdArgs(Int32 pBoardIndex, Int32 pMinTemperatureThreshold, Int32 pMaxTemperatureThreshold)
            : base(pBoardIndex)
        {
            _MinTemperatureThreshold = pMinTemperatureThreshold;
            _MaxTemperatureThreshold = pMaxTemperatureThreshold;
        }

        /// <summary>
        /// Temperatura espressa in °C
        /// </summary>
        [Category("Command properties")]
        public Int32 MinTemperatureThreshold
        {
            get { return _MinTemperatureThreshold; }
            set { _MinTemperatureThreshold = value; }
        }

        /// <summary>
        /// Temperatura espressa in °C
        /// </summary>
        [Category("Command properties")]
        public Int32 MaxTemperatureThreshold
        {
            get { return _MaxTemperatureThreshold; }
            set { _MaxTemperatureThreshold = value; }
        }

        /// <summary>
        /// Conversion happens here, so property changes made after construction are included in
        /// each new area.
        /// </summary>
        public override MPUSBWriteAreaArgs ToMPUSBWriteAreaArgs()
        {
            try
            {
                MPUSBWriteAreaArgs lMPUSBWriteAreaArgs = new MPUSBWriteAreaArgs(SAETAddress, SAETNOfBytes);

                // Each threshold takes exactly one byte, which is why the area length is 2.
                lMPUSBWriteAreaArgs.ByteArray[0] = AECDefault.ConvertToSAETTemperature(_MinTemperatureThreshold);
                lMPUSBWriteAreaArgs.ByteArray[1] = AECDefault.ConvertToSAETTemperature(_MaxTemperatureThreshold);

                return lMPUSBWriteAreaArgs;
            }
            catch (Exception lEx)
            {

                throw lEx;
            }
        }

        /// <summary>
        /// The two bytes at 537–538 sit just below the 539 used by PCPWriteTemperatureReportArgs.
        /// </summary>
        public override Int32 SAETAddress
        {
            get { return 537; }
        }

        public override Int32 SAETNOfBytes
        {
            get { return 2; }
        }
    }
}
