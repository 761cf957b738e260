/*
 * Declares the COM view of an over-dispense notice: the component and whether it is the last one
 * are read-only, and InterruptFormula is the settable reply.
 */
namespace VelvoVex
{
    using System.Runtime.InteropServices;

    [GuidAttribute("DAA5976A-61C9-4BC9-BC4B-94BAF4C3D69F")]
    public interface ComOverDispensedEventArgsInterface
    {
        DispensingFormulaComp FormulaComp
        {
            get;
        }

        bool IsLastComponent
        {
            get;
        }

        bool InterruptFormula
        {
            get;
            set;
        }
    }
}
