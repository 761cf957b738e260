/*
 * Exposes to COM, under a fixed GUID, the can capacity, dispensed volume and undo flag carried by
 * CalibrationCanEventArgs.
 */
namespace VelvoVex
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// GUID
    /// </summary>
    [Guid("DBA4976A-61C6-4BC5-BA4B-94581332CC68")]
    public interface ComCalibrationCanEventArgsInterface
    {
        #region Properties
        double CapacityML { get; set; }

        double DispensedML { get; set; }

        bool UndoCalibration { get; set; }
        #endregion
    }
}
