/*
 * Shared canister request kinds, with CurrentLevel as the only one, and their handler delegate.
 */
namespace VelvoVex
{
    public enum E_SharedCanisterRequestType
    {
        CurrentLevel
    }
    public delegate void SharedCanisterRequestEventHandler(object sender, SharedCanisterRequestEventArgs e);
}
