/*
 * Names three dispensing kinds: volumetric is 0, gravimetric 1 and combined 2.
 */
namespace TelbeLia
{
    public enum E_PCPAvailableDispensingType
    {
        Volumetric = 0,
        Gravimetric = 1,
        Combined = 2
    }
}
