/*
 * Bundles a single DispensingFormula with its DispensingFormulaReport so one event argument
 * carries both to subscribers of the delegate declared alongside. Both are stored by reference,
 * and the parameterless constructor leaves them null until the properties are set.
 */
using System;

namespace VelvoVex
{
    public delegate void AsyncDispenseFormulaResultEventHendler(object sender, AsyncDispenseFormulaResultEventArgs e);
    [Serializable]
    public class AsyncDispenseFormulaResultEventArgs
    {
        private DispensingFormula _AsyncFormula;
        private DispensingFormulaReport _AsyncFormulaReport;

        public AsyncDispenseFormulaResultEventArgs() { }
        public AsyncDispenseFormulaResultEventArgs(DispensingFormula pAsyncFormula, DispensingFormulaReport pAsyncFormulaReport)
        {
            _AsyncFormula = pAsyncFormula; 
            _AsyncFormulaReport = pAsyncFormulaReport; 
        }

        public DispensingFormula AsyncFormula
        {
            get { return _AsyncFormula; }
            set { _AsyncFormula = value; }
        }
        public DispensingFormulaReport AsyncFormulaReport
        {
            get { return _AsyncFormulaReport; }
            set { _AsyncFormulaReport = value; }
        }
    }
}
