/*
 * Names two transports, Modbus as 0 and MPUSB as 1, with Modbus and Saet as aliases for them.
 */
namespace TelbeLia
{
    public enum E_SaetAecCommunicationType
    {
        AEC_ModBus = 0,
        SAET_MPUSB = 1,

        Modbus = AEC_ModBus,
        Saet = SAET_MPUSB

    }
}
