/*
 * Declares the COM contract for a steady-weight reading outcome: the Weight, success and timeout
 * flags, an int SteadyTime and the LastStatus, all settable.
 */
namespace VelvoVex
{
    using System.Runtime.InteropServices;

    [GuidAttribute("DAA4976A-13B8-4BC5-BC4B-9474A2C3C83F")]
    public interface ComGetSteadyWeightResultInterface
    {
        double Weight
        {
            get;
            set;
        }

        bool Succesful
        {
            get;
            set;
        }

        int SteadyTime
        {
            get;
            set;
        }

        bool IsInTimeOut
        {
            get;
            set;
        }

        IGetStatusResult LastStatus
        {
            get;
            set;
        }
    }
}
