/*
 * Names two orders, and GravimetricFirst is 0, which makes it the default value.
 */
namespace TelbeLia
{
    public enum E_PCPDispensingTypeOrder
    {
        GravimetricFirst = 0,
        VolumetricFirst = 1
    }
}
