using System;
using VelvoVex;
using HERO_MPUSBDrv;

namespace TelbeLia
{
    /// <summary>
    /// Boost times for 16 pumps. Each is written to AEC as a double word and to SAET as a two-byte
    /// value.
    /// </summary>
    public class AECWritePumpsBoostTimeArgs : ISaetAecWriteableArea
    {
        #region Fields
        
        /// <summary>
        /// Unlike the other write args, the board index starts at 0 here, not -1.
        /// </summary>
        private int _BoardIndex;
        /// <summary>
        /// The array must keep 16 entries: ModBusNOfWords (32) and SAETNOfBytes (32) both assume
        /// that length.
        /// </summary>
        private int[] _PumpBoostTime = new int[16];

        #endregion
        #region Properties

        /// <summary>
        /// Gets the value of the property PumpBoostTime.<br/>
        /// Sets the value of the property PumpBoostTime.
        /// </summary>
        /// <value>Gets or sets the PumpBoostTime value.</value>
        /// <remarks>
        /// The indexes represents the following items:<br/>
        /// 0 = Boost time pump 1<br/>
        /// 1 = Boost time pump 2<br/>
        /// 2 = Boost time pump 3<br/>
        /// 3 = Boost time pump 4<br/>
        /// 4 = Boost time pump 5<br/>
        /// 5 = Boost time pump 6<br/>
        /// 6 = Boost time pump 7<br/>
        /// 7 = Boost time pump 8<br/>
        /// 8 = Boost time pump 9<br/>
        /// 9 = Boost time pump 10<br/>
        /// 10 = Boost time pump 11<br/>
        /// 11 = Boost time pump 12<br/>
        /// 12 = Boost time pump 13<br/>
        /// 13 = Boost time pump 14<br/>
        /// 14 = Boost time pump 15<br/>
        /// 15 = Boost time pump 16
        /// </remarks>
        public int[] PumpBoostTime
        {
            get { return _PumpBoostTime; }
            // The setter stores the caller's array by reference. Its length decides how many
            // values both composers emit, so it must stay 16.
            set { _PumpBoostTime = value; }
        }

        /// <summary>
        /// Gets or sets the value of root board index.
        /// </summary>
        public int BoardIndex
        {
            get { return _BoardIndex; }
            set { _BoardIndex = value; }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Gets the pump boost time for the specified pump.
        /// </summary>
        /// <returns>Returns the pump boost time.</returns>
        public int GetPumpBoostTime(int pPumpNumber)
        {
            try
            {
                // Pump numbers are 1-based, so pump 1 is index 0. A number outside 1..16 throws
                // from the array index.
                return _PumpBoostTime[pPumpNumber - 1];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Sets the specified pump boost time for one pump.
        /// </summary>
        /// <param name="pPumpNumber">Pump number of one of the components.</param>
        public void SetPumpBoostTime(int pPumpNumber, int pPumpBoostTime)
        {
            try
            {
                // Uses the same 1-based pump-to-index mapping as GetPumpBoostTime.
                _PumpBoostTime[pPumpNumber - 1] = pPumpBoostTime;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion
        #region ISaetAecWriteableArea Members

        /// <summary>
        /// Composes the args to a MemoryWordList.
        /// </summary>
        /// <returns>Returns the MemoryWordList.</returns>
        public MemoryWordList ToAECMemoryWordList()
        {
            try
            {
                MemoryWordList lResult = new MemoryWordList();

                for (int i = 0; i < _PumpBoostTime.Length; i++)
                {
                    // One double word per pump, so 16 pumps give the 32 words declared in
                    // ModBusNOfWords.
                    lResult.AddDoubleWord(_PumpBoostTime[i]);
                }

                return lResult;


            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        
        /// <summary>
        /// Composes the args to a MPUSBWriteAreaArgs.
        /// </summary>
        /// <returns>Returns the MPUSBWriteAreaArgs</returns>
        public MPUSBWriteAreaArgs ToMPUSBWriteAreaArgs()
        {
            try
            {
                MPUSBWriteAreaArgs lResult = new MPUSBWriteAreaArgs(SAETAddress, SAETNOfBytes);

                for (int i = 0; i < _PumpBoostTime.Length; i++)
                {
                    // Two bytes per pump at offset i*2. Pump 16 starts at byte 30 and ends at byte
                    // 32, which equals SAETNOfBytes.
                    lResult.SetIntInSubByteArray(_PumpBoostTime[i], (i * 2), 2);
                }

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
            get
            {
                return AECModBusAddressConversion.GetModBusStartingAddress(ModBusAECVStartingAddress);
            }
        }

        /// <summary>
        /// Gets a value representing the amount of words written when a ModBus command is sent.
        /// </summary>
        public int ModBusNOfWords
        {
            get { return 32; }
        }

        /// <summary>
        /// Gets a value representing the real word address of the byte area where the data is placed.
        /// </summary>
        public int ModBusAECVStartingAddress
        {
            get { return 120; }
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
                // The copy is built by hand instead of with MemberwiseClone, so the clone gets its
                // own array rather than sharing this one.
                AECWritePumpsBoostTimeArgs lClone = new AECWritePumpsBoostTimeArgs();

                // The clone's array has 16 entries, so this loop needs the source array to have no
                // more than 16.
                for (int i = 0; i < _PumpBoostTime.Length; i++)
                {
                   lClone.PumpBoostTime[i] = _PumpBoostTime[i];
                }

                lClone.BoardIndex = _BoardIndex;

                return lClone;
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
            get { return true; }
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
            get { return 94; }
        }

        /// <summary>
        /// Gets a value representing the number of bytes of the area where the data is written in SAET.
        /// </summary>
        public int SAETNOfBytes
        {
            get { return 32; }
        }

        #endregion
        #region Constructors

        /// <summary>
        ///  Initializes a new instance of the class AECWritePumpsBoostTimeArgs.
        /// </summary>
        public AECWritePumpsBoostTimeArgs()
        {
        }
        #endregion
    }
}
