/*
 * Declares a two-state Starting or Terminated dispensing enum and a handler delegate that receives
 * StartingTerminatedDispensingEventArgs.
 */
using SelbeBex;

namespace VelvoVex
{
    #region Enums
    public enum E_StartingTerminatedDispensing
    {
        Starting,
        Terminated
    }
    #endregion
    #region Delegates
    public delegate void StartingTerminatedDispensingEventHandler(object sender, StartingTerminatedDispensingEventArgs e);
    #endregion
}
