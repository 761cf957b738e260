/*
 * Declares the COM contract for steady-weight reading settings: a double Tolerance plus four int
 * timings. The names of the first three end in MSec, while InitialWait carries no unit in its
 * name.
 */
namespace VelvoVex
{
    using System.Runtime.InteropServices;

    [GuidAttribute("D114976A-61C9-4269-BC4B-9474F4C3C69F")]
    public interface ComGetSteadyWeightArgsInterface
    {
        double Tolerance
        {
            get;
            set;
        }

        int MinSteadyMSec
        {
            get;
            set;
        }

        int ReadEachMSec
        {
            get;
            set;
        }

        int TimeOutMSec
        {
            get;
            set;
        }

        int InitialWait
        {
            get;
            set;
        }
    }
}
