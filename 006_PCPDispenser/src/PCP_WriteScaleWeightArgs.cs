using System;
using System.ComponentModel;
using HERO_MPUSBDrv;

namespace TelbeLia
{
    /// <summary>
    /// Scale weight, written to SAET only as 4 bytes at byte 424, with the steady flag packed into
    /// the top bit.
    /// </summary>
    public class PCPWriteScaleWeightArgs : PCPBaseWriteJustSaetArgs
    {
        #region Fields

        int _DeviceWeight;
        bool _IsWeightSteady;
  
        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the class PCPWriteScaleWeightArgs.
        /// </summary>
        public PCPWriteScaleWeightArgs()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the class PCPWriteScaleWeightArgs.
        /// </summary>
        public PCPWriteScaleWeightArgs(int pBoardIndex)
            : base(pBoardIndex)
        {
        }

        /// <summary>
        /// Initializes a new instance of the class PCPWriteScaleWeightArgs.
        /// </summary>
        public PCPWriteScaleWeightArgs(int pDeviceWeight, bool pIsWeightSteady)
            : this(0, pDeviceWeight, pIsWeightSteady)
        {
        }

        /// <summary>
        /// Initializes a new instance of the class PCPWriteScaleWeightArgs.
        /// </summary>
        public PCPWriteScaleWeightArgs(int pBoardIndex, int pDeviceWeight, bool pIsWeightSteady)
            :base(pBoardIndex)
        {
            _DeviceWeight = pDeviceWeight;
            _IsWeightSteady = pIsWeightSteady;
        }

        #endregion
        #region Properties
        /// <summary>
        /// Gets or sets the device weight in grams
        /// </summary>
        [Category("Command properties")]
        public int DeviceWeight
        {
            get { return _DeviceWeight; }
            set { _DeviceWeight = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating if the weight is steady in the current motor movement.
        /// </summary>
        [Category("Command properties")]
        public bool IsWeightSteady
        {
            get { return _IsWeightSteady; }
            set { _IsWeightSteady = value; }
        }

        #endregion 
        #region Methods
        /// <summary>
        /// Get value representing the weight value in grams that must be send to device.
        /// </summary>
        /// <returns></returns>
        public uint GetProcessedWeightToSend()
        {
            try
            {
                uint pDeviceWeight = 0;
                // A negative weight is sent as 0, whatever the steady flag is.
                if (_DeviceWeight >= 0)
                {
                    if (_IsWeightSteady)
                    {
                        // Steady sets bit 31, so 1500 (0x5DC) is sent as 0x800005DC.
                        pDeviceWeight = (uint)(_DeviceWeight | 0x80000000);
                    }
                    else
                    {
                        // Not steady clears bit 31. That bit is already clear for a non-negative
                        // int, so 1500 is sent as 0x000005DC.
                        pDeviceWeight = (uint)(_DeviceWeight & 0x7FFFFFFF);
                    }
                }
                else
                {
                    pDeviceWeight = 0;
                }

                return pDeviceWeight;
            }
            catch (Exception ex)
            {
                throw ex;
            }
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

                // Written as an unsigned value so that bit 31 carries the steady flag.
                lResult.SetUIntInSubByteArray(GetProcessedWeightToSend(), 0, 4);                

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
            get { return 424; }
        }

        public override int SAETNOfBytes
        {
            get { return 4; }
        }
        #endregion
    }
}
