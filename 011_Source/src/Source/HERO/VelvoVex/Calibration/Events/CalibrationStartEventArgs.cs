/*
 * Declares the calibration-start handler delegate and a COM-visible argument type. Its
 * CalibrationType decides whether CalibrationStopEventArgs.IsInTolerance checks millilitre or gram
 * bounds.
 */
namespace VelvoVex
{
    using System;

    public delegate void CalibrationStartEventHandler(object sender, CalibrationStartEventArgs e);


    public partial class CalibrationStartEventArgs : EventArgs, ComCalibrationStartEventArgsInterface
    {
        #region Members
        private E_DispensingType _CalibrationType;
        #endregion

        #region Properties
        public E_DispensingType CalibrationType
        {
            get
            {
                return _CalibrationType;
            }
            set
            {
                _CalibrationType = value;
            }
        }
        #endregion
    }
}
