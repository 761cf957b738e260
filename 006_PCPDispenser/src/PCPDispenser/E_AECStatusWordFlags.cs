/*
 * Names positions 0 to 31 of a 32-position status word in blocks of four, and each member has a
 * distinct value. CanSensorEnabled (4), CupSensorEnabled (5) and DispenserInStop (8) share their
 * values with the members of the same names in E_AECSettingsControlWord. The four timeout alarms
 * are not together: they sit at 12, 13, 22 and 23.
 */
namespace TelbeLia
{
    public enum E_AECStatusWordFlags
    {
        //STATUS WORD
        AutomaticDosing = 0,
        Agitating = 1,
        CanSensor = 2,
        CupSensor = 3,
        
        CanSensorEnabled = 4,
        CupSensorEnabled = 5,
        PumpMoving = 6,
        CupCanSensorAlarm = 7,
        
        DispenserInStop = 8,
        Available9 = 9,
        AutomaticAgitationEnabled = 10,
        Presence24Vdc = 11,
        
        TimeOutOpeningCupAlarm = 12,
        TimeOutElevatorUpAlarm = 13,
        ElevatorUpSensor = 14,
        ElevatorDownSensor = 15,
        
        CupOpenedSensor = 16,
        CupClosedSensor = 17,
        ElevatorMovingUp = 18,
        ElevatorMovingDown = 19,
        
        CupOpening = 20,
        CupClosing = 21,
        TimeOutClosingCupAlarm = 22,
        TimeOutElevatorDownAlarm = 23,
        
        InitializzationNeeded = 24,
        Available25 = 25,
        GravimetricDosing =26,
        AutomaticExternalGroupOn =27,

        ExternalGroupOn = 28,
        GravimetricDispensingAlarm = 29,
        TemperatureSensorDetected = 30,
        AnomalyDuringGravimetricDispense = 31
    }
}
