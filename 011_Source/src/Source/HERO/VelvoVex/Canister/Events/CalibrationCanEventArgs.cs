/*
 * Declares the handler delegate and argument type for a calibration can event, exposed to COM
 * through ComCalibrationCanEventArgsInterface.
 */
namespace VelvoVex
{
    using System;

    public delegate void CalibrationCanEventHandler(object sender, CalibrationCanEventArgs e);


    public partial class CalibrationCanEventArgs : EventArgs, ComCalibrationCanEventArgsInterface
    {
        #region Properties
        public double CapacityML
        {
            get
            {
                return _CapacityML;
            }
            set
            {
                _CapacityML = value;
            }
        }

        public double DispensedML
        {
            get
            {
                return _DispensedML;
            }
            set
            {
                _DispensedML = value;
            }
        }

        /// <summary>
        /// Writable like the other properties, so a handler can set it on the shared arguments
        /// object.
        /// </summary>
        public bool UndoCalibration
        {
            get
            {
                return _bUndoCalibration;
            }
            set
            {
                _bUndoCalibration = value;
            }
        }
        #endregion
    }
}
