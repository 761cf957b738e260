using System;
using VelvoVex;
using HERO_MPUSBDrv;

namespace TelbeLia
{
    /// <summary>
    /// Acceleration ramp, deceleration ramp and start/stop speed, written to SAET only as 12 bytes
    /// at byte 6.
    /// </summary>
    public class SAETWriteRampsStartStopSpeedArgs : ISaetAecWriteableArea
    {
        #region Fields

        int _DecelerationRamp = 750;
        int _StartStopSpeed = 75;
        int _AccelerationRamp = 1000;
        /// <summary>
        /// The board index is -1 until a caller assigns one.
        /// </summary>
        int _BoardIndex = -1;

        #endregion
        #region Properties

        /// <summary>
        /// Gets or sets the value of DecelerationRamp.
        /// </summary>
        public int DecelerationRamp
        {
            get { return _DecelerationRamp; }
            set { _DecelerationRamp = value; }
        }

        /// <summary>
        /// Gets or sets the value of StartStopSpeed.
        /// </summary>
        public int StartStopSpeed
        {
            get { return _StartStopSpeed; }
            set 
            { 
                _StartStopSpeed = value;
                // Clamped to 0..AECDefault.MaxSpeed. The two ramps have no such bound.
                if (_StartStopSpeed < 0)
                {
                    _StartStopSpeed = 0;
                }
                if (_StartStopSpeed > AECDefault.MaxSpeed)
                {
                    _StartStopSpeed = AECDefault.MaxSpeed;
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of AccelerationRamp.
        /// </summary>
        public int AccelerationRamp
        {
            get { return _AccelerationRamp; }
            set { _AccelerationRamp = value; }
        }

        /// <summary>
        /// Gets or sets the value of root board index.
        /// </summary>
        public int BoardIndex
        {
            get { return _BoardIndex; }
            set { _BoardIndex = value; }
        }

        /// <summary>
        /// Gets the value of StartStopSpeed as a percentage value.
        /// </summary>
        public double StartStopSpeedPerc
        {
            // Converts the speed to a percentage of MaxSpeed. If MaxSpeed were 1000, a speed of 75
            // would read as 7.5.
            get { return _StartStopSpeed * 100 / (double)AECDefault.MaxSpeed; }
            // The setter truncates toward zero and then applies the StartStopSpeed clamp. If
            // MaxSpeed were 1000, 7.59% would give 75, and 150% would give MaxSpeed.
            set { StartStopSpeed = (int)(AECDefault.MaxSpeed * value / (double)100); }
        }

        #endregion
        #region ISaetAecWriteableArea Members

        /// <summary>
        /// Composes the args to a MemoryWordList.
        /// </summary>
        /// <returns>Returns the MemoryWordList.</returns>
        public MemoryWordList ToAECMemoryWordList()
        {
            // AECAvailable is false, so the AEC members throw NotImplementedException.
            throw new NotImplementedException();
        }
        
        public MPUSBWriteAreaArgs ToMPUSBWriteAreaArgs()
        {
            try
            {
                MPUSBWriteAreaArgs lResult = new MPUSBWriteAreaArgs(SAETAddress, SAETNOfBytes);

                // The byte order differs from the field order: acceleration at 0, deceleration at
                // 4, start/stop speed at 8, each 4 bytes, for 12 bytes in total.
                lResult.SetIntInSubByteArray(_AccelerationRamp, 0, 4);
                lResult.SetIntInSubByteArray(_DecelerationRamp, 4, 4);
                lResult.SetIntInSubByteArray(_StartStopSpeed, 8, 4);
                
                return lResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Gets a value representing the id of the word area the ModBus command instructs to write in.
        /// </summary>
        public int ModBusStartingAddress
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Gets a value representing the amount of words written when a ModBus command is sent.
        /// </summary>
        public int ModBusNOfWords
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Gets a value representing the real word address of the byte area where the data is placed.
        /// </summary>
        public int ModBusAECVStartingAddress
        {
            get { throw new NotImplementedException(); }
        }

        #endregion
        #region ICloneable Members

        /// <summary>
        /// Returns a copy of this object.
        /// </summary>
        /// <returns>Return an object copy.</returns>
        public object Clone()
        {
            try
            {
                // A shallow copy is a full copy here because every field is an int.
                return this.MemberwiseClone();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Gets a value indicationg if this data is also available in AEC.
        /// </summary>
        public bool AECAvailable
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicationg if this data is also available in SAET.
        /// </summary>
        public bool SAETAvailable
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value representing the real byte address of the byte area where the data is placed.
        /// </summary>
        public int SAETAddress
        {
            get { return 6; }
        }

        /// <summary>
        /// Gets a value representing the number of bytes of the area where the data is written in SAET.
        /// </summary>
        public int SAETNOfBytes
        {
            get { return 12; }
        }

        #endregion
    }
}
