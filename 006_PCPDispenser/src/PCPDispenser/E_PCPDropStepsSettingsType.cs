/*
 * Chooses drops (0) or steps (1), and drops is the default.
 */
namespace TelbeLia
{
    public enum E_PCPDropStepsSettingsType
    {
        Drop = 0,
        Steps = 1
    }
}
