/*
 * Exposes to COM the volume and weight bounds and the calibration type. IsInTolerance uses the ml
 * pair or the g pair according to that type.
 */
namespace VelvoVex
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// GUID
    /// </summary>
    [Guid("DBB5296A-61C9-4BC5-BC4B-9474A552C69F")]
    public interface ComCalibrationStartEventArgsInterface
    {
        #region Properties
        double MinML { get; set; }


        double MaxML { get; set; }


        double MinG { get; set; }


        double MaxG { get; set; }


        E_DispensingType CalibrationType { get; set; }
        #endregion
    }
}
