/*
 * Names the values 0 to 3, and Maintainment shares value 3 with UnlockPumpUtilityEnabled.
 */
namespace TelbeLia
{
    public enum E_AECAgitationControlWord
    {
        IsInAutomaticMode = 0,
        ManualEnabled = 1,
        AutomaticEnabled = 2,
        UnlockPumpUtilityEnabled = 3,
        Maintainment = UnlockPumpUtilityEnabled
    }
}
