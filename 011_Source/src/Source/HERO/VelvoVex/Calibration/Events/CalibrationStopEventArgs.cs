/*
 * Declares the calibration-stop handler delegate and its argument type, which links back to the
 * start arguments and checks the dispensed amount against their bounds.
 */
using System;

namespace VelvoVex
{
    public delegate void CalibrationStopEventHandler(object sender, CalibrationStopEventArgs e);


    public partial class CalibrationStopEventArgs : EventArgs, ComCalibrationStopEventArgsInterface
    {
        #region Members
        private CalibrationStartEventArgs _ReferredCalibration;
        #endregion
        #region Constructors
        #endregion
        #region Properties
        public CalibrationStartEventArgs ReferredCalibration
        {
            get
            {
                return _ReferredCalibration;
            }
            set
            {
                _ReferredCalibration = value;
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Bounds are strict: with MinML 10 and MaxML 20, dispensing 15 ml passes but 10 or 20
        /// fails. Only Volumetric and Gravimetric are checked, so any other type returns false, and
        /// a null ReferredCalibration throws.
        /// </summary>
        public bool IsInTolerance()
        {
            bool returnValue = false;
            switch (this._ReferredCalibration.CalibrationType)
            {
                case E_DispensingType.Volumetric:
                    returnValue = (this._ReferredCalibration.MinML < _DispensedML &&
                        this._ReferredCalibration.MaxML > _DispensedML);
                    break;
                case E_DispensingType.Gravimetric:
                    returnValue = (this._ReferredCalibration.MinG < _DispensedG &&
                        this._ReferredCalibration.MaxG > _DispensedG);
                    break;
            }
            return returnValue;
        }
        #endregion
    }
}
