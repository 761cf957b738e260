/*
 * Declares the COM view of a slave connection change as one read-only SlaveConnected flag.
 */
namespace VelvoVex
{
    using System.Runtime.InteropServices;

    [GuidAttribute("DAAABCD1-43C3-4BC5-BC4B-E4746963C83F")]
    public interface ComSlaveConnectionChangedEventArgsInterface
    {
        bool SlaveConnected
        {
            get;
        }
    }
}
