/*
 * Declares the COM view of a failed formula check: the check result and the formula are read-only,
 * and Result is settable to Undo, Retry or DispenseAnyway.
 */
namespace VelvoVex
{
    using System.Runtime.InteropServices;

    [GuidAttribute("DBBC976A-6579-4C59-BC4B-95BCF1C3569F")]
    public interface ComDispensigFormulaControlFailedEventArgsInterface
    {
        ControlFormulaResult ControlResult
        {
            get;
        }

        DispensingFormula Formula
        {
            get;
        }

        E_DispensigFormulaControlFailed Result
        {
            get;
            set;
        }
    }
}
