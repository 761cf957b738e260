/*
 * Declares the COM view of a start or end of dispensing: the formula, PailN out of TotalPails, and
 * an E_StartingTerminatedDispensing Operation, all read-only.
 */
namespace VelvoVex
{
    using System.Runtime.InteropServices;

    [GuidAttribute("DBBC976A-6979-4CC9-BC4B-94BCF1C3D69F")]
    public interface ComStartingTerminatedDispensingEventArgsInterface
    {
        DispensingFormula Formula
        {
            get;
        }

        int PailN
        {
            get;
        }

        int TotalPails
        {
            get;
        }

        E_StartingTerminatedDispensing Operation
        {
            get;
        }
    }
}
