/*
 * Exposes to COM the dispensed volume and weight, the start arguments they are measured against,
 * and the tolerance check.
 */
namespace VelvoVex
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// GUID
    /// </summary>
    [Guid("DBB4976A-AABB-4BC5-CDCD-9474A332C69F")]
    public interface ComCalibrationStopEventArgsInterface
    {
        #region Properties
        double DispensedML { get; set; }


        double DispensedG { get; set; }


        CalibrationStartEventArgs ReferredCalibration { get; set; }
        #endregion


        #region Methods
        bool IsInTolerance();
        #endregion
    }
}
