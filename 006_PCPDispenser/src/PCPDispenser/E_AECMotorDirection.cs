/*
 * Names two motor directions, with Forward as 0 and Reverse as 1.
 */
namespace TelbeLia
{
    public enum E_AECMotorDirection
    {
        Forward = 0,
        Reverse = 1
    }
}
