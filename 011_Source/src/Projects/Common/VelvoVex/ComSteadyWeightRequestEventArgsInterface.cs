/*
 * Declares the COM view of a steady-weight request, pairing a GetSteadyWeightArgs input with a
 * GetSteadyWeightResult, both exposed as read-only references.
 */
namespace VelvoVex
{
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using System.Runtime.InteropServices;

    [GuidAttribute("DAA49769-61C9-4BC9-BC4B-9474F4C3C69F")]
    public interface ComSteadyWeightRequestEventArgsInterface
    {
        GetSteadyWeightArgs eventArgs
        {
            get;
        }

        GetSteadyWeightResult eventResult
        {
            get;
        }
    }
}
