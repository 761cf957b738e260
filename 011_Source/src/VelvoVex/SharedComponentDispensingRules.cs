/*
 * Carries four shared-component settings, three volumes in mL and a flag, as plain read/write
 * properties without validation. VolumetricCalibrationData holds one instance as
 * SharedComponentRules. DispenseAllHereThrMl starts at Double.MaxValue, while the others start at
 * zero or false.
 */
using System;

namespace VelvoVex
{
    [Serializable]
    public class SharedComponentDispensingRules : ICloneable
    {
        #region fields

        private double _DispenseAllHereThrMl = Double.MaxValue;
        private double _DispenseAllOnNextDispenserThrMl;
        private double _MinSharedQtyMl;
        private bool _ManageSharedInfo;

        #endregion

        #region C'tors

        public SharedComponentDispensingRules()
        { }

        #endregion

        #region properties

        public double DispenseAllHereThrMl
		{
			get { return _DispenseAllHereThrMl; }
			set { _DispenseAllHereThrMl = value; }
		}

        public double DispenseAllOnNextDispenserThrMl
		{
			get { return _DispenseAllOnNextDispenserThrMl; }
			set { _DispenseAllOnNextDispenserThrMl = value; }
		}

        public double MinSharedQtyMl
		{
			get { return _MinSharedQtyMl; }
			set { _MinSharedQtyMl = value; }
		}

        public bool ManageSharedInfo
		{
			get { return _ManageSharedInfo; }
			set { _ManageSharedInfo = value; }
		}

        #endregion

        #region ICloneable Members

        /// <summary>
        /// MemberwiseClone makes a shallow copy. Every field is a value type, so the clone shares
        /// no state with the original.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }
}
