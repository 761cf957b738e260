/*
 * Values 0 to 3 are select positions, 4 is pump movement and 5 is pump direction.
 */
namespace TelbeLia
{
    public enum E_AECManualPumpControlWord
    {
        Sel0 = 0,
        Sel1 = 1,
        Sel2 = 2,
        Sel3 = 3,

        PumpMovement = 4,
        PumpDirection = 5
    }
}
