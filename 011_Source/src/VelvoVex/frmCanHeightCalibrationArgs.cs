using System;

namespace VelvoVex
{
    /// <summary>Argomenti del dialogo frmCanHeightCalibration: il dispenser da calibrare.</summary>
    public class frmCanHeightCalibrationArgs
    {
        public VDispenser Drv;

        /// <summary>
        /// Leaves Drv null until a caller sets it.
        /// </summary>
        public frmCanHeightCalibrationArgs() : base() { }
        public frmCanHeightCalibrationArgs(VDispenser pDrv)
        {
            this.Drv = pDrv;
        }
    }
}
