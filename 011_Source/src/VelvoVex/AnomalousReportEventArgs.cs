/*
 * Carries one dispensing formula component to handlers of an anomaly report. Handlers pass two
 * decisions back by setting writable flags that the raiser can read after the call. The type does
 * not derive from EventArgs; the delegate takes it directly as its second parameter.
 */
using System;

namespace VelvoVex
{
    public delegate void AnomalousReportEventHandler(object sender, AnomalousReportEventArgs e);
    [Serializable()]
    public class AnomalousReportEventArgs
    {
        private DispensingFormulaComp _FormulaComp = null;
        private bool _InterruptFormula = false;
        /// <summary>
        /// Starts true, unlike InterruptFormula, so a handler must clear it explicitly to turn it
        /// off.
        /// </summary>
        private bool _ValidateForCanister = true;
        #region Constructors
        public AnomalousReportEventArgs() : base() { }
        public AnomalousReportEventArgs(DispensingFormulaComp pFormulaComp)
            : base() { _FormulaComp = pFormulaComp; }
        #endregion Constructors

        public DispensingFormulaComp FormulaComp
        {
            get { return _FormulaComp; }
            set { _FormulaComp = value; }
        }
        public bool InterruptFormula
        {
            get { return _InterruptFormula; }
            set { _InterruptFormula = value; }
        }
        public bool ValidateForCanister
        {
            get { return _ValidateForCanister; }
            set { _ValidateForCanister = value; }
        }
    }
}
