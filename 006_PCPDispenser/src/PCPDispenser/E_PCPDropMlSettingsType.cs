/*
 * Chooses drops (0) or millilitres (1), and drops is the default.
 */
namespace TelbeLia
{
    public enum E_PCPDropMlSettingsType
    {
        Drop = 0,
        ML = 1
    }
}
