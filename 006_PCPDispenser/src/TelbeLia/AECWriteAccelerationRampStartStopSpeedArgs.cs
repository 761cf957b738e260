/*
 * Holds the acceleration ramp and start/stop speed for one board and turns them into a Modbus
 * memory word list for writing. Callers set StartStopSpeed directly or through StartStopSpeedPerc,
 * and both routes end in the same clamp. They then call ToAECMemoryWordList, while
 * ModBusStartingAddress and ModBusNOfWords give where to write and how many words. AECAvailable is
 * true and SAETAvailable false, and every SAET member throws NotSupportedException, so only the
 * Modbus path produces output.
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
    /// del AccelerationRampStartStopSpeed in memoria del DB
    /// </summary>
    public class AECWriteAccelerationRampStartStopSpeedArgs : ISaetAecWriteableArea
    {
        /// <summary>
        /// Costruttore base
        /// </summary>
        public AECWriteAccelerationRampStartStopSpeedArgs()
        {

        }

        #region Private Variables
        /// <summary>
        /// Field initializers bypass the StartStopSpeed clamp, so these defaults reach the word
        /// list exactly as written until a setter runs.
        /// </summary>
        private int _StartStopSpeed = 75;
        private int _AccelerationRamp = 1000;
        /// <summary>
        /// -1 is the board index until a caller assigns one; nothing in this class checks or uses
        /// it when serializing.
        /// </summary>
        private int _BoardIndex = -1;
        #endregion

        /// <summary>
        /// Imposta/Restituisce la velocità di Start/Stop
        /// </summary>
        /// <remarks>Valori ammissibili in step da uno in uno da [1 a 32000]</remarks>
        public int StartStopSpeed
        {
            get { return _StartStopSpeed; }
            set
            {
                // Stores first and then clamps into 0..AECDefault.MaxSpeed, so a negative input
                // becomes 0 and anything above MaxSpeed becomes MaxSpeed; AccelerationRamp has no
                // such clamp and stores any int.
                _StartStopSpeed = value;
                if (_StartStopSpeed < 0)
                    _StartStopSpeed = 0;
                if (_StartStopSpeed > AECDefault.MaxSpeed)
                    _StartStopSpeed = AECDefault.MaxSpeed;
            }
        }

        /// <summary>
        /// Imposta/Restituisce la rampa di Accelerazione
        /// </summary>
        /// <remarks>Valori ammissibili in step da uno in uno da [1 a 32000]</remarks>
        public int AccelerationRamp
        {
            get { return _AccelerationRamp; }
            set { _AccelerationRamp = value; }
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
        /// Imposta/Restituisce la percentuale di velocità di Start/Stop
        /// </summary>
        public double StartStopSpeedPerc
        {
            // Using 100.0 makes the division floating point. The setter truncates the scaled value
            // toward zero with the int cast and routes it through StartStopSpeed, so 150 percent
            // ends at MaxSpeed and a negative percent at 0. Reading the percentage back may give
            // slightly less than what was set.
            get { return _StartStopSpeed * 100.0 / AECDefault.MaxSpeed; }
            set { StartStopSpeed = (int)(AECDefault.MaxSpeed * value / 100); }
        }

        #region ISaetAecWriteableArea Membri di

        public MemoryWordList ToAECMemoryWordList()
        {
            try
            {
                MemoryWordList _MemoryWordList = new MemoryWordList();
                // Ramp is added before speed, and this order decides which value lands at the
                // lower address. Together they make the two double words that the count of four in
                // ModBusNOfWords covers.
                _MemoryWordList.AddDoubleWord(_AccelerationRamp);
                _MemoryWordList.AddDoubleWord(_StartStopSpeed);
                return _MemoryWordList;
            }
            catch (Exception ex) { throw ex; }
        }

        public MPUSBWriteAreaArgs ToMPUSBWriteAreaArgs()
        {
            throw new NotSupportedException();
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
                return 4;
            }
        }

        public int ModBusAECVStartingAddress
        {
            get { return 4; }
        }

        #endregion

        #region ICloneable Membri di

        /// <summary>
        /// Every field is an int, so the shallow copy shares no state with the original.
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
            get { return false; }
        }

        public int SAETAddress
        {
            get { throw new NotSupportedException(); }
        }

        public int SAETNOfBytes
        {
            get { throw new NotSupportedException(); }
        }

        #endregion
    }
}
