/*
 * Holds a manual pump speed for one board and writes it either as one double word in a Modbus
 * memory word list at AEC address 1 or as a four-byte SAET area at 0x81. Callers may set the speed
 * as an absolute value or as a percentage of AECDefault.MaxSpeed. Both routes pass through the
 * ManualSpeed clamp, so once a setter has run, both serializations see a value in 0..MaxSpeed.
 */
using System;
using System.Windows.Forms;
using HERO_MPUSBDrv;
using VelvoVex;
using SelbeBex;

namespace TelbeLia
{
    /// <summary>
    /// Argomenti per il comando di scrittura 
    /// del Manual speed in memoria del DB
    /// </summary>
    public class AECWriteManualPumpSpeedArgs : ISaetAecWriteableArea
    {
        /// <summary>
        /// The speed starts at 0 and the board index at -1 until assigned.
        /// </summary>
        private int _ManualSpeed;
        private int _BoardIndex = -1;

        /// <summary>
        /// Costruttore
        /// </summary>
        public AECWriteManualPumpSpeedArgs()
        {

        }

        /// <summary>
        /// Imposta/Restituisce la velocità manuale
        /// </summary>
        /// <remarks>Valori ammissibili in step da uno in uno da [1 a 32000]</remarks>
        public int ManualSpeed
        {
            get { return _ManualSpeed; }
            set
            {
                // Stores first and then clamps into 0..AECDefault.MaxSpeed: -5 is kept as 0, and
                // any value above MaxSpeed is kept as MaxSpeed.
                _ManualSpeed = value;
                if (_ManualSpeed < 0)
                    _ManualSpeed = 0;
                if (_ManualSpeed > AECDefault.MaxSpeed)
                    _ManualSpeed = AECDefault.MaxSpeed;
            }
        }

        /// <summary>
        /// Indice della scheda interessata
        /// </summary>
        public int BoardIndex
        {
            get { return _BoardIndex; }
            set { _BoardIndex = value; }
        }

        /// <summary>
        /// Imposta/Restituisce la percentuale della velocità manuale
        /// </summary>
        public double ManualSpeedPerc
        {
            // Multiplying by 100.0 makes the division floating point, so a speed of half of
            // MaxSpeed reads back as 50.
            get { return _ManualSpeed * 100.0 / AECDefault.MaxSpeed; }
            // The product is a double, and the int cast truncates it toward zero before the clamp.
            // A percentage that does not land on a whole speed is rounded down, so reading it back
            // can give slightly less than what was set.
            set { ManualSpeed = (int)(AECDefault.MaxSpeed * value / 100); }
        }

        #region ISaetAecWriteableArea Membri di

        public MemoryWordList ToAECMemoryWordList()
        {
            try
            {
                MemoryWordList _MemoryWordList = new MemoryWordList();
                _MemoryWordList.AddDoubleWord(_ManualSpeed);
                return _MemoryWordList;
            }
            catch (Exception ex) { throw ex; }
        }

        public MPUSBWriteAreaArgs ToMPUSBWriteAreaArgs()
        {
            try
            {
                MPUSBWriteAreaArgs _MPUSBWriteAreaArgs =
					new MPUSBWriteAreaArgs(SAETAddress, SAETNOfBytes);
				// Writes the speed across all four bytes of the area, as sized by SAETNOfBytes.
				_MPUSBWriteAreaArgs.SetIntInSubByteArray(_ManualSpeed, 0, SAETNOfBytes);
                return _MPUSBWriteAreaArgs;
            }
            catch (Exception ex) { throw ex; }
        }
        #endregion

        #region IGetAECAddress Membri di

        public int ModBusStartingAddress
        {
            get
            {
                return AECModBusAddressConversion.GetModBusStartingAddress(ModBusAECVStartingAddress);
            }
        }

        public int ModBusNOfWords
        {
            get
            {
                return 2;
            }
        }

        public int ModBusAECVStartingAddress
        {
            get { return 1; }
        }

        #endregion

        #region ICloneable Membri di

        /// <summary>
        /// Both fields are ints, so the shallow copy shares nothing with the original.
        /// </summary>
        public object Clone()
        {
            try
            {
                //Tutti tipi valore
                return this.MemberwiseClone();
            }
            catch (Exception ex) { throw ex; }
        }

        #endregion

        #region ISaetAecWriteableArea Membri di

        public bool AECAvailable
        {
            get { return true; }
        }

        #endregion

        #region IGetSAETAddress Membri di

        public bool SAETAvailable
        {
            get { return true; }
        }

        public int SAETAddress
        {
            get { return 0x81; }
        }

        public int SAETNOfBytes
        {
            get { return 4; }
        }

        #endregion
    }
}
