/*
 * Names three firmware check outcomes, and CheckFailed is 0, so it is the default value.
 */
namespace TelbeLia
{
    public enum E_CheckForUpdateFirmwareResult
    {
        CheckFailed = 0,
        UpdateRequired = 1,
        CurrentVersionOk = 2
    }
}
