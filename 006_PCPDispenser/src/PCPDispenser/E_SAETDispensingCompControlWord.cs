/*
 * Values 0 to 3 are select positions and 4 is pump direction. Values 5 to 7 have no name, and
 * twelve speed positions follow at 8 to 19, unlike the AEC layout.
 */
namespace TelbeLia
{
    public enum E_SAETDispensingCompControlWord
    {
        Sel0 = 0,
        Sel1 = 1,
        Sel2 = 2,
        Sel3 = 3,

        PumpDirection = 4,

        Speed0 = 8,
        Speed1 = 9,
        Speed2 = 10,
        Speed3 = 11,
        Speed4 = 12,
        Speed5 = 13,
        Speed6 = 14,
        Speed7 = 15,
        Speed8 = 16,
        Speed9 = 17,
        Speed10 = 18,
        Speed11 = 19,

    }
}
