/*
 * Values start at 4, so 0 to 3 have no name here. Values 4 to 14 name sensors, reset, stop,
 * unlocking and elevator commands, and the last five members are aliases of earlier ones.
 */
namespace TelbeLia
{
    public enum E_AECSettingsControlWord
    {
        CanSensorEnabled = 4,
        CupSensorEnabled = 5,
        ValidateReceivedData = 6,
        AlarmReset = 7,
        DispenserInStop = 8,
        UnlockingPumpsEnabled = 9,
        CupOpenCmd = 10,
        ElevatorUpCmd = 11,
        ElevatorDownCmd = 12,
        ElevatorEncoderEnabled = 13,
        ElevatorGoToCmd = 14,

        ElevatorUp = ElevatorUpCmd,
        ElevatorDown = ElevatorDownCmd,
        ElevatorEncoderEnable = ElevatorEncoderEnabled,
        DispenserInStopped = DispenserInStop,
        UnlockPumpsAfterCompletation = UnlockingPumpsEnabled
    }
}
