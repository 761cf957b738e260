/*
 * Turns the settings of one dispensing component into a plan of dispensing steps that the
 * dispenser can run one after another, each step listing per-canister circuit, speed, motor steps,
 * suck-back settings and expected millilitres. PCPCombinedDispenseData holds one of two input
 * sets: gravimetric calibration, write arguments and device report, or first-step and second-step
 * volumetric calibration results for a volumetric dispense with weight control. GetVolumetricData
 * picks the path from that, lowers the requested E_PCPCombinedDispenseType to what the data
 * supports, builds Step1 to Step3 from the PCPCombinedCanisterData list, tags each entry through
 * SetFormulaIndexes and then shares DispML across the entries.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using HERO_Translater;
using HERO_UnitText;
using VelvoVex;

namespace TelbeLia
{
    /// <summary>
    ///     Specifies the dispending step type
    /// </summary>
    public enum E_PCPCombinedDispenseType
    {
        /// <summary>
        ///     Only one dispending step
        /// </summary>
        OneStep = 0,
        /// <summary>
        ///     Two dispending steps without drop speed    
        /// </summary>
        TwoStepsWithoutDropSpeed = 1,
        /// <summary>
        ///     Two dispending steps with drop speed      
        /// </summary>
        TwoStepsWithDropSpeed = 2,
        /// <summary>
        ///     Three dispending steps   
        /// </summary>
        ThreeSteps = 3
    }

    /// <summary>
    ///     Data used to do a dispensing step using combined dispensing
    /// </summary>
    [Serializable()]
    public class PCPCombinedDispenseData
    {

        /// <summary>
        ///     Calibration data
        /// </summary>
        public PCPGetGravimetricCalibrationResult CalibrationData;

        /// <summary>
        ///     Device returned data
        /// </summary>
        public PCPGetGravimetricReportResult DeviceReport;

        /// <summary>
        ///     Passed dispending arguments
        /// </summary>
        public PCPWriteGravimetricDispenseDataArgs DispenseDataArgs;

        /// <summary>
        ///     Dispensing formula component
        /// </summary>
        public DispensingFormulaComp FormulaComp;
        
        /// <summary>
        ///     Expected dispensed grams
        /// </summary>
        public Double DispG;

        /// <summary>
        ///     Expected dispensed millilitres
        /// </summary>
        public Double DispML;

        /// <summary>
        ///     Last date time of data creation (for resetting values)
        /// </summary>
        public DateTime LastDateTime;

        /// <summary>
        ///     List of dispensing canisters
        /// </summary>
        public List<PCPCombinedCanisterData> CanisterList = new List<PCPCombinedCanisterData>();

        /// <summary>
        ///     Flag indicating if it is a volumetric with weight control dispense
        /// </summary>
        public Boolean IsVolumetricWithWeightControlDispense = false;

        /// <summary>
        ///     Gravimetric with weight control end step first step data
        /// </summary>
        public AECGetVolumetricCalibrationResult GravimetricWithWeightControlFirstStep = null; 

        /// <summary>
        ///     Gravimetric with weight control end step second step data
        /// </summary>
        public AECGetVolumetricCalibrationResult GravimetricWithWeightControlSecondStep = null; 

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="pCalibrationData"></param>
        /// <param name="pDispenseDataArgs"></param>
        /// <param name="pDeviceReport"></param>
        /// <param name="pFormulaComp"></param>
        /// <param name="pDispG"></param>
        /// <param name="pDispML"></param>
        /// <param name="pCanisterList"></param>
        public PCPCombinedDispenseData(PCPGetGravimetricCalibrationResult pCalibrationData,
                                    PCPWriteGravimetricDispenseDataArgs pDispenseDataArgs,
                                    PCPGetGravimetricReportResult pDeviceReport,
                                    DispensingFormulaComp pFormulaComp,
                                    Double pDispG,
                                    Double pDispML,
                                    List<PCPCombinedCanisterData> pCanisterList)
        {
            // The gravimetric constructor stores the given references as they are. CanisterList
            // becomes the caller's list, so a null list here makes the count checks in
            // GetVolumetricData throw.
            CalibrationData = pCalibrationData;
            DispenseDataArgs = pDispenseDataArgs;
            DeviceReport = pDeviceReport;
            FormulaComp = pFormulaComp;
            DispG = pDispG;
            DispML = pDispML;
            // Local creation time, stamped by each constructor so callers can tell how old the
            // data is.
            LastDateTime = DateTime.Now;
            CanisterList = pCanisterList;
        }

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="pCalibrationData"></param>
        /// <param name="pDispenseDataArgs"></param>
        /// <param name="pDeviceReport"></param>
        /// <param name="pFormulaComp"></param>
        /// <param name="pDispG"></param>
        /// <param name="pDispML"></param>
        public PCPCombinedDispenseData(PCPGetGravimetricCalibrationResult pCalibrationData,
                                    PCPWriteGravimetricDispenseDataArgs pDispenseDataArgs,
                                    PCPGetGravimetricReportResult pDeviceReport,
                                    DispensingFormulaComp pFormulaComp,
                                    Double pDispG,
                                    Double pDispML)
            :this(pCalibrationData,
                  pDispenseDataArgs,
                  pDeviceReport,
                  pFormulaComp,
                  pDispG,
                  pDispML,
                  new List<PCPCombinedCanisterData>())
        { 
        } 

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="pGravimetricWithWeightControlFirstStep">Gravimetric with weight control end step first step data</param>
        /// <param name="pGravimetricWithWeightControlSecondStep">Gravimetric with weight control end step second step data</param>
        /// <param name="pFormulaComp">Dispensing formula component</param>
        /// <param name="pDispG">Dispensed grams</param>
        /// <param name="pDispML">Dispensed millilitres</param>
        public PCPCombinedDispenseData(AECGetVolumetricCalibrationResult pGravimetricWithWeightControlFirstStep,
                                        AECGetVolumetricCalibrationResult pGravimetricWithWeightControlSecondStep,
                                        DispensingFormulaComp pFormulaComp,
                                        Double pDispG,
                                        Double pDispML)
        {
            // The weight-control constructor leaves CalibrationData, DispenseDataArgs and
            // DeviceReport null and keeps the empty CanisterList from the field initializer.
            // Callers must fill CanisterList before GetVolumetricData can produce any step
            // entries.
            GravimetricWithWeightControlFirstStep = pGravimetricWithWeightControlFirstStep;
            GravimetricWithWeightControlSecondStep = pGravimetricWithWeightControlSecondStep;
            // This flag sends GetVolumetricData down the weight-control branch, which reads only
            // the two step results and never touches the null gravimetric fields.
            IsVolumetricWithWeightControlDispense = true;
            FormulaComp = pFormulaComp;
            DispG = pDispG;
            DispML = pDispML;
            LastDateTime = DateTime.Now;
        } 

        /// <summary>
        ///     Creates a volumetric with weight control dispense data using the specified data
        /// </summary>
        /// <param name="pType">Step type</param>
        /// <returns>A new intance of the data</returns>
        internal PCPCombinedVolumetricData GetVolumetricData(E_PCPCombinedDispenseType pType)
        { 
            try
            {
                // A null formula and index -1 make SetFormulaIndexes skip every entry, so the
                // formula indexes of the returned steps keep their defaults.
                return GetVolumetricData(pType, null, -1);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        ///     Creates a volumetric with weight control dispense data using the specified data
        /// </summary>
        /// <param name="pType">Step type</param>
        /// <param name="pFormula">Dispensing formula</param>
        /// <param name="pFormulaIndex">Formula index</param>
        /// <returns>A new intance of the data</returns>
        internal PCPCombinedVolumetricData GetVolumetricData(E_PCPCombinedDispenseType pType,
                                                            DispensingFormula pFormula,
                                                            int pFormulaIndex)
        {
            try
            {
                // Stays null when the canister lists do not match or when weight-control data has
                // no first step, so callers must handle a null plan.
                PCPCombinedVolumetricData retVal = null;

                if (!IsVolumetricWithWeightControlDispense)
                {
                    // Consistency check. A single-canister component needs exactly one canister
                    // entry, and a multi-canister component needs as many entries as its own
                    // canister list. Any other count gives null (see the else branch).
                    if ((((!FormulaComp.IsMultiCanister) && (CanisterList.Count == 1)) ||
                        (FormulaComp.IsMultiCanister && (FormulaComp.CanisterList.Count == CanisterList.Count))))
                    {
                        retVal = new PCPCombinedVolumetricData();
                        // Each case of the switch below sets this to 1, 2 or 3. It stays 0 only if
                        // pType is not one of the enum values.
                        retVal.StepsCount = 0;

                        // A non-zero StartRampWeight means a ramp phase was set and a non-zero
                        // StartDropsWeight means a drop phase was set. The three speeds are the
                        // ones the step entries below use for the ramp start, the stop-ramp phase
                        // and the drop phase.
                        Boolean bIsRamping = DispenseDataArgs.StartRampWeight != 0;
                        int iSpeedWhileRamping = DispenseDataArgs.StartSpeed;
                        Boolean bStopWhileRamping = DispenseDataArgs.StartDropsWeight != 0;
                        int iSpeedWhileDropping = DispenseDataArgs.StopRampSpeed;
                        int iSpeedWhileDispensing = DispenseDataArgs.DropSpeed;

                        // Lowers the request to what the thresholds allow. With neither threshold
                        // every request becomes OneStep. With only a drop threshold,
                        // TwoStepsWithoutDropSpeed becomes OneStep and ThreeSteps becomes
                        // TwoStepsWithDropSpeed. When ramping, the request is kept, so ThreeSteps
                        // is only reached with a ramp threshold.
                        if ((!bIsRamping) && (!bStopWhileRamping))
                        {
                            pType = E_PCPCombinedDispenseType.OneStep;
                        }
                        else if (!bIsRamping)
                        {
                            switch (pType)
                            {
                                case E_PCPCombinedDispenseType.OneStep:
                                    break;
                                case E_PCPCombinedDispenseType.TwoStepsWithoutDropSpeed:
                                    pType = E_PCPCombinedDispenseType.OneStep;
                                    break;
                                case E_PCPCombinedDispenseType.TwoStepsWithDropSpeed:
                                case E_PCPCombinedDispenseType.ThreeSteps:
                                    pType = E_PCPCombinedDispenseType.TwoStepsWithDropSpeed;
                                    break;
                            }
                        }

                        int iCurrentSpeed = 0;

                        // Speed of the first step entry: StartSpeed when ramping, otherwise
                        // StopRampSpeed when only a drop threshold exists, otherwise DropSpeed. A
                        // OneStep plan with a ramp threshold still runs at StartSpeed.
                        if (bIsRamping)
                        {
                            iCurrentSpeed = iSpeedWhileRamping;
                        }
                        else if (bStopWhileRamping)
                        {
                            iCurrentSpeed = iSpeedWhileDropping;
                        }
                        else
                        {
                            iCurrentSpeed = iSpeedWhileDispensing;
                        }

                        switch (pType)
                        {
                            case E_PCPCombinedDispenseType.OneStep:
                                // One entry per canister. The moved steps are TotalSteps less the
                                // calibration suck-back steps, so TotalSteps 1000 with 50
                                // suck-back steps gives 950 steps followed by the 50-step
                                // suck-back.
                                retVal.StepsCount = 1;
                                for (int i = 0; i < CanisterList.Count; i++)
                                {
                                    PCPCombinedVolumetricStepData newStepData = new PCPCombinedVolumetricStepData();
                                    newStepData.Circuit = CanisterList[i].Circuit;
                                    newStepData.Speed = iCurrentSpeed;
                                    newStepData.Steps = CanisterList[i].TotalSteps - CalibrationData.SuckBackData.SuckBackSteps;
                                    newStepData.SuckBackSpeed = CalibrationData.SuckBackData.SuckBackSpeed;
                                    newStepData.SuckBackSteps = CalibrationData.SuckBackData.SuckBackSteps;
                                    newStepData.SuckBackWaitingTime = CalibrationData.SuckBackData.SuckBackWaitingTime;
                                    SetFormulaIndexes(ref newStepData, pFormula, pFormulaIndex, FormulaComp.IsMultiCanister ? i : -1);

                                    retVal.Step1.Add(newStepData);
                                }
                                break;
                            case E_PCPCombinedDispenseType.TwoStepsWithoutDropSpeed:
                            // Two steps are only split for primary canisters. Other canisters get
                            // a single Step1 entry holding their whole amount plus suck-back, so
                            // Step2 can hold fewer entries than Step1.
                            case E_PCPCombinedDispenseType.TwoStepsWithDropSpeed:
                                retVal.StepsCount = 2;
                                for (int i = 0; i < CanisterList.Count; i++)
                                {
                                    PCPCombinedVolumetricStepData newStepData = new PCPCombinedVolumetricStepData();
                                    SetFormulaIndexes(ref newStepData, pFormula, pFormulaIndex, FormulaComp.IsMultiCanister ? i : -1);
                                    newStepData.Circuit = CanisterList[i].Circuit;
                                    newStepData.Speed = iCurrentSpeed;

                                    // The primary canister's tail goes to Step2. When ramping, the
                                    // tail runs from StepsStartRamp at StopRampSpeed; otherwise it
                                    // runs from StepsStartDrops at DropSpeed. Step1 gets the rest
                                    // with no suck-back. For example, TotalSteps 1000 and
                                    // StepsStartRamp 800 give Step2 200 and Step1 800.
                                    if (CanisterList[i].IsPrimary)
                                    {
                                        PCPCombinedVolumetricStepData newStepData2 = new PCPCombinedVolumetricStepData();
                                        newStepData2.Circuit = CanisterList[i].Circuit;
                                        if (bIsRamping)
                                        {
                                            newStepData2.Speed = DispenseDataArgs.StopRampSpeed;
                                            newStepData2.Steps = CanisterList[i].TotalSteps - DeviceReport.StepsStartRamp;
                                        }
                                        else
                                        {
                                            newStepData2.Speed = DispenseDataArgs.DropSpeed;
                                            newStepData2.Steps = CanisterList[i].TotalSteps - DeviceReport.StepsStartDrops;
                                        }
                                        newStepData2.SuckBackSpeed = CalibrationData.SuckBackData.SuckBackSpeed;
                                        newStepData2.SuckBackSteps = CalibrationData.SuckBackData.SuckBackSteps;
                                        newStepData2.SuckBackWaitingTime = CalibrationData.SuckBackData.SuckBackWaitingTime;
                                        SetFormulaIndexes(ref newStepData2, pFormula, pFormulaIndex, FormulaComp.IsMultiCanister ? i : -1);
                                        retVal.Step2.Add(newStepData2);

                                        // Worked out from the unreduced Step2 count on purpose.
                                        // The suck-back reduction later applies only to the last
                                        // step, so Step1 keeps the full head of the dispense.
                                        newStepData.Steps = CanisterList[i].TotalSteps - newStepData2.Steps;
                                        newStepData.SuckBackSpeed = 0;
                                        newStepData.SuckBackSteps = 0;
                                        newStepData.SuckBackWaitingTime = 0;
                                    }
                                    else
                                    {
                                        newStepData.Steps = CanisterList[i].TotalSteps - CalibrationData.SuckBackData.SuckBackSteps;
                                        newStepData.SuckBackSpeed = CalibrationData.SuckBackData.SuckBackSpeed;
                                        newStepData.SuckBackSteps = CalibrationData.SuckBackData.SuckBackSteps;
                                        newStepData.SuckBackWaitingTime = CalibrationData.SuckBackData.SuckBackWaitingTime;
                                    }

                                    retVal.Step1.Add(newStepData);
                                }
                                break;
                            case E_PCPCombinedDispenseType.ThreeSteps:
                                // Reached only with a ramp threshold. Non-primary canisters again
                                // get everything in Step1.
                                retVal.StepsCount = 3;
                                for (int i = 0; i < CanisterList.Count; i++)
                                {
                                    PCPCombinedVolumetricStepData newStepData = new PCPCombinedVolumetricStepData();
                                    newStepData.Circuit = CanisterList[i].Circuit;
                                    newStepData.Speed = iCurrentSpeed;
                                    SetFormulaIndexes(ref newStepData, pFormula, pFormulaIndex, FormulaComp.IsMultiCanister ? i : -1);
                                    
                                    // The primary canister is cut into three parts. Step1 runs up
                                    // to StepsStartRamp, Step2 runs from ramp start to drop start
                                    // at StopRampSpeed, and Step3 runs from drop start to
                                    // TotalSteps at DropSpeed with suck-back. For example, 1000
                                    // total with ramp 700 and drops 900 gives 700, 200 and 100.
                                    if (CanisterList[i].IsPrimary)
                                    {
                                        PCPCombinedVolumetricStepData newStepData1 = new PCPCombinedVolumetricStepData();
                                        newStepData1.Circuit = CanisterList[i].Circuit;
                                        newStepData1.Speed = DispenseDataArgs.StopRampSpeed;
                                        newStepData1.Steps = DeviceReport.StepsStartDrops - DeviceReport.StepsStartRamp;
                                        newStepData1.SuckBackSpeed = 0;
                                        newStepData1.SuckBackSteps = 0;
                                        newStepData1.SuckBackWaitingTime = 0;
                                        SetFormulaIndexes(ref newStepData1, pFormula, pFormulaIndex, FormulaComp.IsMultiCanister ? i : -1);
                                        retVal.Step2.Add(newStepData1);

                                        PCPCombinedVolumetricStepData newStepData2 = new PCPCombinedVolumetricStepData();
                                        newStepData2.Circuit = CanisterList[i].Circuit;
                                        newStepData2.Speed = DispenseDataArgs.DropSpeed;
                                        newStepData2.Steps = CanisterList[i].TotalSteps - DeviceReport.StepsStartDrops;
                                        newStepData2.SuckBackSpeed = CalibrationData.SuckBackData.SuckBackSpeed;
                                        newStepData2.SuckBackSteps = CalibrationData.SuckBackData.SuckBackSteps;
                                        newStepData2.SuckBackWaitingTime = CalibrationData.SuckBackData.SuckBackWaitingTime;
                                        SetFormulaIndexes(ref newStepData2, pFormula, pFormulaIndex, FormulaComp.IsMultiCanister ? i : -1);
                                        retVal.Step3.Add(newStepData2);

                                        // The remainder equals StepsStartRamp when the report's
                                        // values lie inside TotalSteps. It goes negative if the
                                        // report's start positions exceed TotalSteps.
                                        newStepData.Steps = CanisterList[i].TotalSteps - newStepData1.Steps - newStepData2.Steps;
                                        newStepData.SuckBackSpeed = 0;
                                        newStepData.SuckBackSteps = 0;
                                        newStepData.SuckBackWaitingTime = 0;
                                    }
                                    else
                                    {
                                        newStepData.Steps = CanisterList[i].TotalSteps - CalibrationData.SuckBackData.SuckBackSteps;
                                        newStepData.SuckBackSpeed = CalibrationData.SuckBackData.SuckBackSpeed;
                                        newStepData.SuckBackSteps = CalibrationData.SuckBackData.SuckBackSteps;
                                        newStepData.SuckBackWaitingTime = CalibrationData.SuckBackData.SuckBackWaitingTime;
                                    }

                                    retVal.Step1.Add(newStepData);
                                }
                                break;
                        }

                        // Multi-step plans have not yet taken the suck-back into account, so it is
                        // taken from the last step. Only its first entry is reduced, and the
                        // reduction is clamped at 0. The last step list must hold at least one
                        // entry, which means at least one primary canister. In the example above,
                        // Step3 goes from 100 to 50 with 50 suck-back steps.
                        if (pType != E_PCPCombinedDispenseType.OneStep)
                        {
                            retVal.Step[retVal.StepsCount-1][0].Steps = Math.Max(retVal.Step[retVal.StepsCount - 1][0].Steps - CalibrationData.SuckBackData.SuckBackSteps, 0);
                        }
                        
                        // Sums the steps of every entry in every step. The sum is the basis for
                        // sharing DispML in proportion to motor movement.
                        int iTotalSteps = 0;
                        for (int i = 0; i < retVal.StepsCount; i++)
                        {
                            for (int j = 0; j < retVal.Step[i].Count; j++)
                            {
                                iTotalSteps = iTotalSteps + retVal.Step[i][j].Steps;
                            }
                        }

                        retVal.ExpectedMl = DispML;
                        // A zero total skips the split, so each entry keeps its default ExpectedMl
                        // while the plan still carries the full DispML.
                        if (iTotalSteps > 0)
                        {
                            for (int i = 0; i < retVal.StepsCount; i++)
                            {
                                for (int j = 0; j < retVal.Step[i].Count; j++)
                                {
                                    // DispML is a double, so the share is computed in floating
                                    // point. With DispML 10 and entries of 700, 200 and 50 steps
                                    // (950 in total), the entries expect about 7.37, 2.11 and 0.53
                                    // ml.
                                    retVal.Step[i][j].ExpectedMl = DispML * retVal.Step[i][j].Steps / iTotalSteps;
                                }
                            }
                        }
                    }
                    else
                    {
                        retVal = null;
                    }
                }
                else
                {
                    // Without first-step data there is nothing to build, and null is returned.
                    if (GravimetricWithWeightControlFirstStep != null)
                    {
                        retVal = new PCPCombinedVolumetricData();

                        // The weight-control path never has three steps. Any multi-step request
                        // becomes TwoStepsWithoutDropSpeed when second-step data exists and
                        // OneStep otherwise. Values outside the enum also fall back to OneStep.
                        switch (pType)
                        {
                            case E_PCPCombinedDispenseType.TwoStepsWithoutDropSpeed:
                            case E_PCPCombinedDispenseType.TwoStepsWithDropSpeed:
                            case E_PCPCombinedDispenseType.ThreeSteps:
                                if (GravimetricWithWeightControlSecondStep != null)
                                {
                                    pType = E_PCPCombinedDispenseType.TwoStepsWithoutDropSpeed;
                                }
                                else
                                {
                                    pType = E_PCPCombinedDispenseType.OneStep;
                                }
                                break;
                            case E_PCPCombinedDispenseType.OneStep:
                                break;
                            default:
                                pType = E_PCPCombinedDispenseType.OneStep;
                                break;
                        }

                        switch (pType)
                        {
                            case E_PCPCombinedDispenseType.OneStep:
                                // Canister i reads entry i of the first-step SpeedPercList,
                                // StepsList and ThresholdDataList without a bounds check, so those
                                // lists need at least CanisterList.Count entries. The speed is set
                                // as a percentage (SpeedPerc) rather than an absolute Speed.
                                retVal.StepsCount = 1;
                                for (int i = 0; i < CanisterList.Count; i++)
                                {
                                    PCPCombinedVolumetricStepData newStepData = new PCPCombinedVolumetricStepData();
                                    newStepData.Circuit = CanisterList[i].Circuit;
                                    newStepData.SpeedPerc = GravimetricWithWeightControlFirstStep.SpeedPercList[i];
                                    newStepData.Steps = GravimetricWithWeightControlFirstStep.StepsList[i];
                                    // The suck-back settings come from the threshold's
                                    // grandparent, cast to AECCalibrationData, which throws if
                                    // that object has another type. The percentage is scaled by
                                    // AECDefault.MaxSpeed and truncated by the int cast. For
                                    // example, 40 percent of a maximum of 5000 would give 2000.
                                    newStepData.SuckBackSpeed = (int)(((AECCalibrationData)GravimetricWithWeightControlFirstStep.ThresholdDataList[i].Parent.Parent).SuckBackSpeedPerc * AECDefault.MaxSpeed/100d);
                                    newStepData.SuckBackSteps = ((AECCalibrationData)GravimetricWithWeightControlFirstStep.ThresholdDataList[i].Parent.Parent).SuckBackSteps;
                                    newStepData.SuckBackWaitingTime = GravimetricWithWeightControlFirstStep.ThresholdDataList[i].SuckBackWaitingTimeMSec;
                                    // When a single step was requested but second-step data
                                    // exists, that canister's second-step steps are folded into
                                    // its one entry. The second step's Count is checked first, so
                                    // canisters beyond it keep only their first-step steps.
                                    if ((GravimetricWithWeightControlSecondStep != null) && (i < GravimetricWithWeightControlSecondStep.Count))
                                    {
                                        newStepData.Steps += GravimetricWithWeightControlSecondStep.StepsList[i];
                                    }
                                    SetFormulaIndexes(ref newStepData, pFormula, pFormulaIndex, FormulaComp.IsMultiCanister ? i : -1);
                                    retVal.Step1.Add(newStepData);
                                }
                                break;
                            case E_PCPCombinedDispenseType.TwoStepsWithoutDropSpeed:
                                // Every canister gets an entry in both steps, each with its own
                                // speed percentage and suck-back taken from its step's
                                // calibration. The second-step lists are indexed without a bounds
                                // check.
                                retVal.StepsCount = 2;
                                for (int i = 0; i < CanisterList.Count; i++)
                                {
                                    PCPCombinedVolumetricStepData newStepData = new PCPCombinedVolumetricStepData();
                                    newStepData.Circuit = CanisterList[i].Circuit;
                                    newStepData.SpeedPerc = GravimetricWithWeightControlFirstStep.SpeedPercList[i];
                                    newStepData.Steps = GravimetricWithWeightControlFirstStep.StepsList[i];
                                    newStepData.SuckBackSpeed = (int)(((AECCalibrationData)GravimetricWithWeightControlFirstStep.ThresholdDataList[i].Parent.Parent).SuckBackSpeedPerc * AECDefault.MaxSpeed / 100d);
                                    newStepData.SuckBackSteps = ((AECCalibrationData)GravimetricWithWeightControlFirstStep.ThresholdDataList[i].Parent.Parent).SuckBackSteps;
                                    newStepData.SuckBackWaitingTime = GravimetricWithWeightControlFirstStep.ThresholdDataList[i].SuckBackWaitingTimeMSec;
                                    SetFormulaIndexes(ref newStepData, pFormula, pFormulaIndex, FormulaComp.IsMultiCanister ? i : -1);
                                    retVal.Step1.Add(newStepData);
                                }
                                for (int i = 0; i < CanisterList.Count; i++)
                                {
                                    PCPCombinedVolumetricStepData newStepData = new PCPCombinedVolumetricStepData();
                                    newStepData.Circuit = CanisterList[i].Circuit;
                                    newStepData.SpeedPerc = GravimetricWithWeightControlSecondStep.SpeedPercList[i];
                                    newStepData.Steps = GravimetricWithWeightControlSecondStep.StepsList[i];
                                    newStepData.SuckBackSpeed = (int)(((AECCalibrationData)GravimetricWithWeightControlSecondStep.ThresholdDataList[i].Parent.Parent).SuckBackSpeedPerc * AECDefault.MaxSpeed / 100d);
                                    newStepData.SuckBackSteps = ((AECCalibrationData)GravimetricWithWeightControlSecondStep.ThresholdDataList[i].Parent.Parent).SuckBackSteps;
                                    newStepData.SuckBackWaitingTime = GravimetricWithWeightControlSecondStep.ThresholdDataList[i].SuckBackWaitingTimeMSec;
                                    SetFormulaIndexes(ref newStepData, pFormula, pFormulaIndex, FormulaComp.IsMultiCanister ? i : -1);
                                    retVal.Step2.Add(newStepData);
                                }
                                break;
                        }

                        // Unlike the gravimetric path, millilitres are split evenly and not by
                        // steps: DispML divided by the step count and then by that step's entries.
                        // With 10 ml, two steps and two canisters, each entry expects 2.5 ml.
                        // Empty step lists skip the division.
                        retVal.ExpectedMl = DispML;
                        for (int i = 0; i < retVal.StepsCount; i++)
                        {
                            for (int j = 0; j < retVal.Step[i].Count; j++)
                            {
                                retVal.Step[i][j].ExpectedMl = DispML / retVal.StepsCount / retVal.Step[i].Count;
                            }
                        }
                    }
                }
                 
                return retVal;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        
        /// <summary>
        ///     Sets the formula indexes
        /// </summary>
        /// <param name="pData">Step formula data</param>
        /// <param name="pFormula">Dispensing formula</param>
        /// <param name="pFormulaIndex">Formula index</param>
        /// <param name="pMulticanisterIndex">Canister index</param>
        private void SetFormulaIndexes(ref PCPCombinedVolumetricStepData pData,
                                        DispensingFormula pFormula,
                                        int pFormulaIndex,
                                        int pMulticanisterIndex)
        {
            try
            {
                // Writes only for a non-null formula and an index inside its range. In every other
                // case the entry's index fields stay as they were, and any exception is swallowed
                // so that tagging never stops plan building.
                if ((pFormula != null) &&
                    (pFormulaIndex >= 0) &&
                    (pFormulaIndex < pFormula.Count))
                {
                    pData.FormulaIndex = pFormulaIndex;
                    // Records both the position in the formula and that component's original
                    // index, plus the canister position (-1 for a single-canister component).
                    pData.OriginaFormulaIndex = pFormula[pFormulaIndex].OriginalIndex;
                    pData.MultiCanisterIndex = pMulticanisterIndex;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        ///     Sets the formula indexes
        /// </summary>
        /// <param name="pData">Step formula data</param>
        /// <param name="pFormula">Dispensing formula</param>
        /// <param name="pFormulaIndex">Formula index</param>
        private void SetFormulaIndexes(ref PCPCombinedVolumetricStepData pData,
                                        DispensingFormula pFormula,
                                        int pFormulaIndex)
        {
            try
            {
                // Passes -1 to mean no multi-canister position.
                SetFormulaIndexes(ref pData, pFormula, pFormulaIndex, -1);
            }
            catch
            {
            }
        }
    }

    /// <summary>
    ///     Specifies the canister data used by the combined dispensing methods
    /// </summary>
    [Serializable()]
    public class PCPCombinedCanisterData
    {
        /// <summary>
        ///     Circuit number of the canister
        /// </summary>
        public int Circuit;

        /// <summary>
        ///     Flag indicatig if the canister is primary
        /// </summary>
        public Boolean IsPrimary;

        /// <summary>
        ///     Total dispensing steps
        /// </summary>
        public int TotalSteps;

        /// <summary>
        ///     Expected dispensed grams
        /// </summary>
        public Double DispG;

        /// <summary>
        ///     Expected dispensed millilitres
        /// </summary>
        public Double DispML;

        /// <summary>
        ///     Generates a new instance of the class
        /// </summary>
        /// <param name="pCircuit">Ciruit number</param>
        /// <param name="pIsPrimary">Value indicating if it is a primary canister</param>
        /// <param name="pTotalSteps">Expected dispensed steps</param>
        /// <param name="pDispG">Expeected dispensed grams</param>
        /// <param name="pDispML">Expected dispensed millilitres</param>
        public PCPCombinedCanisterData(int pCircuit,
                                        Boolean pIsPrimary,
                                        int pTotalSteps,
                                        Double pDispG,
                                        Double pDispML)
        {
            // GetVolumetricData reads only Circuit, IsPrimary and TotalSteps from this object.
            // IsPrimary decides which canister is split across steps, and the expected millilitres
            // for the plan come from the owning PCPCombinedDispenseData.DispML.
            Circuit = pCircuit;
            IsPrimary = pIsPrimary;
            TotalSteps = pTotalSteps;
            DispG = pDispG;
            DispML = pDispML;
        }
    }
}
