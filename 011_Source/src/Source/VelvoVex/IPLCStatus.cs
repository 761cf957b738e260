/*
 * Status result contract with integer status and alarm flags, per-alarm booleans, two sensor
 * booleans and text descriptions of status and alarms.
 */
namespace VelvoVex
{
    public interface IGetStatusResult
    {
        string StatusDescription();
        string AlarmDescription();
        int Status { get; }
        int AlarmFlags { get; }
        bool[] AlarmFlag { get; }
        bool CanSensor { get; }
        bool CupSensor { get; }
    }

}
