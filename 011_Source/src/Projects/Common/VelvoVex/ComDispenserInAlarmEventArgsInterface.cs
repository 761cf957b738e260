/*
 * Declares the COM view of a dispenser-in-alarm event, whose only member is a settable
 * TryToRestore flag.
 */
namespace VelvoVex
{
    using System.Runtime.InteropServices;

    [GuidAttribute("DBB5896A-6579-4C59-BC4B-95BBF1C356AF")]
    public interface ComDispenserInAlarmEventArgsInterface
    {
        bool TryToRestore
        {
            get;
            set;
        }
    }
}
