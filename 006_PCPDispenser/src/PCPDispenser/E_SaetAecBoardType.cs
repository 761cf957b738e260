/*
 * Names six board kinds from 0 to 5, and SMSW01_2 is 0, the default value.
 */
namespace TelbeLia
{
    public enum E_SaetAecBoardType
    {
        SMSW01_2 = 0,
        SMSW03 = 1,
        MSM01 = 2,
        SAET_ARC1216V = 3,
        SAET_EUR16V = 4,
        SAET_PCPPumpDriver = 5

    }
}
