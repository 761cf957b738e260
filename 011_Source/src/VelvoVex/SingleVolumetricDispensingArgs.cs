/*
 * Bundles the input and the result of one test dispense: callers set ThrData, ExpML, Steps and SW,
 * and after SingleVolumetricDispensing they read DetML, DetInTolerance and RecalculatedSteps.
 */
using System;

namespace VelvoVex
{
    [Serializable]
    public class SingleVolumetricDispensingArgs
    {
        public IVolumetricThresholdData ThrData;
        public int OriginalSteps;
        public int Steps;
        public double ExpML;
        public double DetML;
        public double DetG;
        public bool DetInTolerance;
        public bool RecalculatedSteps;
        /// <summary>
        /// Defaults to 1, the same value CalibrateVolumetricThr substitutes for a non-positive SW.
        /// </summary>
        public double SW = 1.0f;

        public SingleVolumetricDispensingArgs(IVolumetricThresholdData pThrData)
        {
            ThrData = pThrData;
        }
    }
}
