/*
 * Pairs a control-and-dispense request with the result list produced for it, so a single event
 * argument hands both to subscribers of the delegate declared alongside. The parameterless
 * constructor leaves both references null. The other constructor stores the given objects as they
 * are, without copying them.
 */
using System;

namespace VelvoVex
{
    public delegate void AsyncControlAndDispenseFormulaResultEventHendler(object sender, AsyncControlAndDispenseFormulaResultEventArgs e);
    [Serializable]
    public class AsyncControlAndDispenseFormulaResultEventArgs
    {
        private ControlAndDispenseFormulaArgs _AsyncFormula;
        private ControlAndDispenseFormulaResult _AsyncFormulaReport;

        public AsyncControlAndDispenseFormulaResultEventArgs() { }
        public AsyncControlAndDispenseFormulaResultEventArgs(ControlAndDispenseFormulaArgs pAsyncFormula, ControlAndDispenseFormulaResult pAsyncFormulaReport)
        {
            _AsyncFormula = pAsyncFormula;
            _AsyncFormulaReport = pAsyncFormulaReport;
        }

        public ControlAndDispenseFormulaArgs AsyncFormula
        {
            get { return _AsyncFormula; }
            set { _AsyncFormula = value; }
        }
        public ControlAndDispenseFormulaResult AsyncFormulaReport
        {
            get { return _AsyncFormulaReport; }
            set { _AsyncFormulaReport = value; }
        }
    }
}
