/*
 * Derives from EventArgs and exposes a request and its result as public fields; each shorter
 * constructor passes null for whatever it omits.
 */
using System;

namespace VelvoVex
{
    [Serializable()]
    public class ControlAndDispenseFormulaEventArgs : EventArgs
    {
        public ControlAndDispenseFormulaArgs CDFormula = null;
        public ControlAndDispenseFormulaResult CDReport = null;
        public ControlAndDispenseFormulaEventArgs() : this(null, null) { }
        public ControlAndDispenseFormulaEventArgs(ControlAndDispenseFormulaArgs pCDFormula) : this(pCDFormula, null) { }
        public ControlAndDispenseFormulaEventArgs(ControlAndDispenseFormulaArgs pCDFormula, ControlAndDispenseFormulaResult pCDReport)
        {
            CDFormula = pCDFormula;
            CDReport = pCDReport;
        }
    }
}
