/*
 * Names eight state values from 0 to 7, and StandBy is 0, the default.
 */
namespace TelbeLia
{
    public enum E_AECStatus
    {
        StandBy = 0,
        CupClosing = 1,
        CupOpening = 2,
        ElevatorMovingUp = 3,
        ElevatorMovingDown = 4,
        VolumetricDispensing = 5,
        Alarm = 6,
        GravimetricDispensing = 7
    }
}
