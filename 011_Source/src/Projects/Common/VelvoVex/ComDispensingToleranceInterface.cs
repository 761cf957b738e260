/*
 * Declares the COM contract for a dispensing tolerance given as a percent, a physical amount and
 * an absolute amount, the last two each with a by-weight flag. GetToleranceG takes a requested
 * gram amount and returns a double.
 */
namespace VelvoVex
{
    using System.Runtime.InteropServices;
    using System.Xml.Serialization;
    using System.Xml.Schema;

    [GuidAttribute("DAA4976A-43C3-A2D5-BC4B-E474F4C3C83F")]
    public interface ComDispensingToleranceInterface
    {
        double Percent
        {
            get;
            set;
        }

        bool PhysicalByWeight
        {
            get;
            set;
        }

        double Physical
        {
            get;
            set;
        }

        bool AbsoluteByWeight
        {
            get;
            set;
        }

        double Absolute
        {
            get;
            set;
        }

        double GetToleranceG(double pReqG);

        /// <summary>
        /// Adds a pOneConditionEnough flag to the one-argument overload.
        /// </summary>
        double GetToleranceG(double pReqG, bool pOneConditionEnough);

        object Clone();
    }
}
