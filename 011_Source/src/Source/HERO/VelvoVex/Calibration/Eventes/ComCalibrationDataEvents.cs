/*
 * Defines a late-bound (IDispatch) COM interface with a fixed GUID that lists the calibration
 * event callbacks COM clients implement.
 */
namespace VelvoVex
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("6BD21146-DF8C-22A6-8F33-687FAA26F441")]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ComCalibrationDataEvents
    {
        // events
        void CalibrationCan(object sender, CalibrationCanEventArgs e);


        void CalibrationStart(object sender, CalibrationStartEventArgs e);


        void CalibrationStop(object sender, CalibrationStopEventArgs e);


        void SteadyWeightRequest(object sender, SteadyWeightRequestEventArgs e);


        /// <summary>
        /// Uses the same argument type as SteadyWeightRequest.
        /// </summary>
        void TareScaleRequest(object sender, SteadyWeightRequestEventArgs e);
    }
}
