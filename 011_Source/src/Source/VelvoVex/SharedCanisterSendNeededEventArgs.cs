/*
 * A single CurrentLevelChanged send-needed kind and its event handler delegate.
 */
namespace VelvoVex
{
    public enum E_SharedCanisterSendNeededType
    {
        CurrentLevelChanged
    }
    public delegate void SharedCanisterSendNeededEventHandler(object sender, SharedCanisterSendNeededEventArgs e);
}
