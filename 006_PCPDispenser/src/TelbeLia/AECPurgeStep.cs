/*
 * Extends the base purge step with a safety-drop flag and copies that flag into PurgeAuxArg1 of
 * the dispensing component built by the base step. The shorter constructors fill in an empty name,
 * 1 mL, 0 % speed, one repetition, safety drop on and fixed steps off.
 */
using System;
using VelvoVex;


namespace TelbeLia
{
    [Serializable]
    public class AECPurgeStep : PurgeStep
    {
        public AECPurgeStep() : this(null)
        {
        }

        public AECPurgeStep(AECPurgeStepList pParent) : this(pParent, "", 1.0, 0.0, 1)
        {
        }

        public AECPurgeStep(AECPurgeStepList pParent, string pName, double pMl, double pSpeedPerc, int pTimes) : this(pParent, pName, pMl, pSpeedPerc, pTimes, true)
        {
        }

        public AECPurgeStep(AECPurgeStepList pParent, string pName, double pMl, double pSpeedPerc, int pTimes, bool pDoSafetyDrop) : this(pParent, pName, pMl, pSpeedPerc, pTimes, pDoSafetyDrop, false, 0, 0)
        {
        }

        public AECPurgeStep(IPurgeStepList pParent, string pName, double pMl, double pSpeedPerc, int pTimes, bool pDoSafetyDrop, bool pUseFixedSteps, int pFixedStepsForward, int pFixedStepsReverse) : base(pParent, pName, pMl, pSpeedPerc, pTimes, pUseFixedSteps, pFixedStepsForward, pFixedStepsReverse)
        {
            _DoSafetyDrop = pDoSafetyDrop;
        }


        private bool _DoSafetyDrop = true;

        [System.Xml.Serialization.XmlIgnore()]
        public AECPurgeStepList Parent
        {
            // Casts the stored parent; a parent of any other list type throws
            // InvalidCastException.
            get { return (AECPurgeStepList)_Parent; }
            set { _Parent = value; }
        }
        public bool DoSafetyDrop
        {
            get { return _DoSafetyDrop; }
            set { _DoSafetyDrop = value; }
        }


        /// <summary>
        /// Builds the base component first and then attaches the safety-drop flag to it.
        /// </summary>
        public override DispensingFormulaComp GetDispensingFormulaComp()
        {
            try
            {
                DispensingFormulaComp retVal = base.GetDispensingFormulaComp();

                // Estensioni per AEC.

                retVal.PurgeAuxArg1 = _DoSafetyDrop;


                return retVal;
            }
            catch (Exception err)
            {
                throw err;
            }
        }
    }
}
