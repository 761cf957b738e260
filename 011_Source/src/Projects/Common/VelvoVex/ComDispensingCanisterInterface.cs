/*
 * Declares the COM view of one canister's share of a formula component. The requested amounts in
 * ml, grams and a generic quantity are settable. The dispensed counterparts, the circuit and the
 * owning DispensingCanisterList are read-only.
 */
namespace VelvoVex
{
    using System.Runtime.InteropServices;

    [GuidAttribute("D444976A-43C3-A2D5-BC4B-E474AC69CD3F")]
    public interface ComDispensingCanisterInterface
    {
        double ReqMl
        {
            get;
            set;
        }

        double ReqG
        {
            get;
            set;
        }

        double ReqQty
        {
            get;
            set;
        }

        double DispMl
        {
            get;
        }

        double DispG
        {
            get;
        }

        double DispQty
        {
            get;
        }

        int Circuit
        {
            get;
        }

        DispensingCanisterList Parent
        {
            get;
        }
    }
}
