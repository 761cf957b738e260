/*
 * Indexes three areas, 0 to 2, while the SAET counterpart has only two.
 */
namespace TelbeLia
{
    public enum E_AECVolumetricDispenseWordAreaIndex
    {
        ControlWords = 0,
        StepsAndWaitingTime = 1,
        SuckBackSpeeds = 2
    }
}
