/*
 * Declares the COM view of a status refresh, carrying only a read-only IGetStatusResult.
 */
namespace VelvoVex
{
    using System.Runtime.InteropServices;

    [GuidAttribute("DAA4976A-61C9-4BC5-BC4B-9474A3C3C69F")]
    public interface ComStatusRefreshedEventArgsInterface
    {
        IGetStatusResult Status
        {
            get;
        }
    }
}
