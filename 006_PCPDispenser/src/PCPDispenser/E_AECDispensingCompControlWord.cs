/*
 * Values 0 to 3 are select positions, 4 to 15 are twelve speed positions and 16 is pump direction.
 * The SAET layout orders these differently.
 */
namespace TelbeLia
{
    public enum E_AECDispensingCompControlWord
    {
        Sel0 = 0,
        Sel1 = 1,
        Sel2 = 2,
        Sel3 = 3,

        Speed0 = 4,
        Speed1 = 5,
        Speed2 = 6,
        Speed3 = 7,
        Speed4 = 8,
        Speed5 = 9,
        Speed6 = 10,
        Speed7 = 11,
        Speed8 = 12,
        Speed9 = 13,
        Speed10 = 14,
        Speed11 = 15,

        PumpDirection = 16,
    }
}
