/*
 * Names two area indices: 0 covers control words and steps, and 1 covers suck-back information.
 */
namespace TelbeLia
{
    public enum E_SAETVolumetricDispenseWordAreaIndex
    {
        ControlWordsAndSteps = 0,
        SuckBackInfo = 1

    }
}
