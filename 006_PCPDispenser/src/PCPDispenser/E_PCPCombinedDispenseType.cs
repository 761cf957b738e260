/*
 * Names four step schemes, from one step (0) up to three steps (3).
 */
namespace TelbeLia
{
    public enum E_PCPCombinedDispenseType
    {
        OneStep = 0,
        TwoStepsWithoutDropSpeed = 1,
        TwoStepsWithDropSpeed = 2,
        ThreeSteps = 3,
    }
}
