/*
 * Numbers seven alarm conditions from 0 to 6. Each member of the second group is an alias equal to
 * one timeout or alarm member, so it adds no new value.
 */
namespace TelbeLia
{
    public enum E_AECAlarmFlags
    {
        CupCanSensor = 0,
        DispenserInStop = 1,
        TimeOutOpeningCup = 2,
        TimeOutElevatorUp = 3,
        TimeOutClosingCup = 4,
        TimeOutElevatorDown = 5,
        GravimetricDispensingAlarm = 6,

        Stopped = DispenserInStop,
        OpeningCup = TimeOutOpeningCup,
        ElevatorUp = TimeOutElevatorUp,
        ClosingCup = TimeOutClosingCup,
        ElevatorDown = TimeOutElevatorDown,
        GravimetricDispensing = GravimetricDispensingAlarm
    }
}
