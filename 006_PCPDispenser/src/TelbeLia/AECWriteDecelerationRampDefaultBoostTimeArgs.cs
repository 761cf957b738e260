/*
 * Holds the deceleration ramp and default boost time for one board and serializes them into a
 * Modbus memory word list starting at AEC address 23. Only the Modbus path works: AECAvailable is
 * true and SAETAvailable is false, while ToMPUSBWriteAreaArgs and the SAET address members throw
 * NotSupportedException. Neither value is range-checked on set, so whatever a caller stores is
 * written unchanged.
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
    /// del DecelerationRampDefaultBoostTime in memoria del DB
    /// </summary>
    public class AECWriteDecelerationRampDefaultBoostTimeArgs : ISaetAecWriteableArea
    {
        /// <summary>
        /// Costruttore base
        /// </summary>
        public AECWriteDecelerationRampDefaultBoostTimeArgs()
        {

        }

        #region Private Variables
        /// <summary>
        /// These defaults are written if no setter runs.
        /// </summary>
        private int _DecelerationRamp = 750;
        private int _DefaultBoostTime = 2000;
        /// <summary>
        /// This field has no initializer, so it starts at 0 here rather than the -1 used by sibling
        /// classes.
        /// </summary>
        private int _BoardIndex;
        #endregion

        /// <summary>
        /// Imposta/Restituisce la rampa di Decelerazione
        /// </summary>
        /// <remarks>Valori ammissibili in step di dieci msec da [10 a 65530]</remarks>
        public int DecelerationRamp
        {
            get { return _DecelerationRamp; }
            set { _DecelerationRamp = value; }
        }

        /// <summary>
        /// Imposta/Restituisce il tempo di Boost di default
        /// </summary>
        /// <remarks>Valori ammissibili in step di dieci msec da [10 a 65530]</remarks>
        public int DefaultBoostTime
        {
            get { return _DefaultBoostTime; }
            set { _DefaultBoostTime = value; }
        }

        /// <summary>
        /// Indice scheda interessata
        /// </summary>
        public int BoardIndex
        {
            get { return _BoardIndex; }
            set { _BoardIndex = value; }
        }

        #region ISaetAecWriteableArea Membri di

        public MemoryWordList ToAECMemoryWordList()
        {
            try
            {
                MemoryWordList _MemoryWordList = new MemoryWordList();
                // Boost time goes first and the ramp second, the reverse of the field and property
                // order. Swapping these two lines would swap the two values in device memory.
                _MemoryWordList.AddDoubleWord(_DefaultBoostTime);
                _MemoryWordList.AddDoubleWord(_DecelerationRamp);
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
                // Four words cover the two double words that ToAECMemoryWordList adds.
                return 4;
            }
        }

        public int ModBusAECVStartingAddress
        {
            get { return 23; }
        }

        #endregion

        #region ICloneable Membri di

        /// <summary>
        /// All three fields are ints, so MemberwiseClone gives an independent copy.
        /// </summary>
        public object Clone()
        {
            try
            {
                //Tipi valore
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
