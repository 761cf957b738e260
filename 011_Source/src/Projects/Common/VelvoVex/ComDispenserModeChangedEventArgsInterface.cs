/*
 * Declares the COM view of a dispenser mode change as two read-only modes, before and after;
 * aliased values such as ReadyToUse and Dispense compare equal.
 */
namespace VelvoVex
{
    using System.Runtime.InteropServices;

    [GuidAttribute("DAA4976A-61C9-4BC5-BC4B-9474F4C3C69F")]
    public interface ComDispenserModeChangedEventArgsInterface
    {
        E_DispenserMode PreviousMode
        {
            get;
        }

        E_DispenserMode ActualMode
        {
            get;
        }
    }
}
