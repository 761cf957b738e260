/*
 * Turns a requested weight into the parameter sets a gravimetric pump dispense and its suck-back
 * need, using the calibration that the dispenser driver holds for the component's circuit.
 * CalculateData first works out the board, the primary pump and any secondary pumps on the same
 * board. It then chooses a high-speed threshold and a low-speed threshold, from which it derives
 * the ramp weights, the drop-phase weights, drop pacing and suck-back values. Last, it disables
 * the phases the weight cannot support, decides whether the weight is large enough to dispense,
 * and has the dispense data validate itself. FormulaComp must hold circuit, grams and ml before
 * CalculateData runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using VelvoVex;

namespace TelbeLia
{
    [Serializable()]
    public class PCPGetGravimetricCalibrationResult
    {
        /// <summary>
        /// Written only by CalculateData: it is reset to false at the start and stays false if
        /// anything throws before the final check.
        /// </summary>
        public bool IsDispensable;

        public DispensingFormulaComp FormulaComp = new DispensingFormulaComp();
        public PCPWriteGravimetricDispenseDataArgs GravimetricDispenseData = new PCPWriteGravimetricDispenseDataArgs();
        public PCPWriteGravimetricSuckBackDataArgs SuckBackData = new PCPWriteGravimetricSuckBackDataArgs();

        public PCPGetGravimetricCalibrationResult() : this(new DispensingFormulaComp())
        { }

        public PCPGetGravimetricCalibrationResult(int pCircuit) : this(new DispensingFormulaComp(pCircuit))
        { }

        /// <summary>
        /// All the convenience constructors chain to the one taking a formula component.
        /// </summary>
        public PCPGetGravimetricCalibrationResult(int pCircuit, double pReqG) : this(new DispensingFormulaComp(pCircuit, pReqG, true))
        { }

        public PCPGetGravimetricCalibrationResult(DispensingFormulaComp pFormulaComp)
        {
            InitClass();
            this.FormulaComp = pFormulaComp;
        }

        private void InitClass()
        {
            this.FormulaComp.DispensingType = E_DispensingType.Gravimetric;
        }

        public void CalculateData(AECDispenser pDrv)
        {
            try
            {
                this.IsDispensable = false;
                // Splits the circuit into its board index, on-board circuit and pump number. The
                // pump number is 1-based, so one is subtracted before it is passed to
                // SetPrimaryPump and SetSecondaryPump.
                AECBoardIndexCircuits arrIndexX = new AECBoardIndexCircuits(this.FormulaComp.Circuit);
                this.GravimetricDispenseData.BoardIndex = arrIndexX.BoardIndex;
                this.SuckBackData.BoardIndex = arrIndexX.BoardIndex;
                List<AECBoardIndexCircuits> arrSecondaryIndex = null;
                int nPumpNumber = 1;
                // Sw multiplies ml-based calibration values into grams and is a divisor for the
                // drop factor further down. A zero or negative value is replaced by 1, so those
                // products stay positive and the division cannot be by zero.
                if (this.FormulaComp.Sw <= 0)
                {
                    this.FormulaComp.Sw = 1;
                }
                // Each other canister whose circuit lies on the same board counts as one more
                // pump. The list is created only when the first such canister is found, so it is
                // non-null exactly when nPumpNumber is above 1.
                if (this.FormulaComp.IsMultiCanister)
                {
                    for (int i = 0; i < this.FormulaComp.CanisterList.Count; i++)
                    {
                        AECBoardIndexCircuits arrSecondaryIndexI = new AECBoardIndexCircuits(this.FormulaComp.CanisterList[i].Circuit);
                        if ((arrSecondaryIndexI.BoardIndex == arrIndexX.BoardIndex) && (arrSecondaryIndexI.Circuit != this.FormulaComp.Circuit))
                        {
                            nPumpNumber += 1;
                            if (arrSecondaryIndex == null)
                            {
                                arrSecondaryIndex = new List<AECBoardIndexCircuits>();
                            }
                            arrSecondaryIndex.Add(arrSecondaryIndexI);
                        }
                    }
                }
                // A fresh instance is built for the board, and every value below is written onto
                // it.
                this.GravimetricDispenseData = new PCPWriteGravimetricDispenseDataArgs(arrIndexX.BoardIndex);
                AECCalibrationData arrCalibrationData = pDrv.Calibration.GetItemFromCircuit(arrIndexX.Circuit);
                // Tolerance precedence: the component's own, then the calibration's, then a
                // default DispensingTolerance.
                if (this.FormulaComp.MaximumTolerance == null)
                {
                    if (arrCalibrationData.MaximumTolerance != null)
                    {
                        this.FormulaComp.MaximumTolerance = arrCalibrationData.MaximumTolerance;
                    }
                    else
                    {
                        this.FormulaComp.MaximumTolerance = new DispensingTolerance();
                    }
                }
                double nTolerance = this.FormulaComp.MaximumTolerance.GetToleranceG(this.FormulaComp.ReqG);
                double nReqGWithTolerance = this.FormulaComp.ReqG;
                // A wide tolerance moves the target used for the drop phase up by half the
                // tolerance. For example, with Physical 0.01 g and tolerance 0.1 g (above 0.04 g),
                // the target becomes ReqG + 0.05 g. TotalWeight still uses ReqG.
                if (nTolerance > (this.FormulaComp.MaximumTolerance.Physical * 4))
                {
                    nReqGWithTolerance += nTolerance / 2;
                }
                this.GravimetricDispenseData.SetPrimaryPump(arrIndexX.PumpNumberOnBoard - 1);
                this.GravimetricDispenseData.TotalWeight = (uint)AECDefault.ConvertGramsToSAETDeviceWeight(this.FormulaComp.ReqG);
                this.GravimetricDispenseData.ToleratedWeigh = (uint)AECDefault.ConvertGramsToSAETDeviceWeight(this.FormulaComp.ReqG - nTolerance);
                bool bHighSpeed = true;
                bool bLowSpeed = true;
                double nHighSpeedDelimiter = 0;
                // Starting from the threshold matching ReqMl, this walks downward to index 1,
                // never reaching index 0. It takes the first threshold whose Tail times
                // SecurityFactor is below ReqG. If nIndex is 0 or less, the loop does not run and
                // high speed stays off.
                int nIndex = arrCalibrationData.VolumetricThresholds.GetIndexFromML(this.FormulaComp.ReqMl);
                bHighSpeed = false;
                AECVolumetricThresholdData arrHSTh = null;
                for (int i = nIndex; i > 0 && !bHighSpeed; i--)
                {
                    arrHSTh = arrCalibrationData.VolumetricThresholds[i];
                    if (this.FormulaComp.ReqG > (arrHSTh.GravimetricCalibrationData.Tail * arrHSTh.GravimetricCalibrationData.SecurityFactor))
                    {
                        nIndex = i;
                        bHighSpeed = true;
                    }
                }
                if (bHighSpeed)
                {
                    nHighSpeedDelimiter = 0;
                    // The high-speed delimiter sums the primary's tail margin with each secondary
                    // pump's margin at the same ml. For example, 2 g plus 1.5 g against ReqG 10 g
                    // gives StartRampWeight 6.5 g, and StopRampWeight equals it unless the ramp
                    // branch below overrides it.
                    nHighSpeedDelimiter += arrHSTh.GravimetricCalibrationData.Tail * arrHSTh.GravimetricCalibrationData.SecurityFactor;
                    this.GravimetricDispenseData.HighSpeedIncreaseMinWeight = AECDefault.ConvertGramsToSAETDeviceWeight(arrHSTh.GravimetricCalibrationData.IncreaseMinML * this.FormulaComp.Sw);
                    this.GravimetricDispenseData.HighSpeedIncreaseTimeOutSec = arrHSTh.GravimetricCalibrationData.IncreaseTimeOutSec;
                    // Speeds are percentages of MaxSpeed, rounded. For example, 40% of a MaxSpeed
                    // of 1000 gives 400.
                    this.GravimetricDispenseData.StartSpeed = (int)Math.Round(AECDefault.MaxSpeed * arrHSTh.SpeedPerc / 100);
                    if (nPumpNumber > 1)
                    {
                        for (int i = 0; i < arrSecondaryIndex.Count; i++)
                        {
                            this.GravimetricDispenseData.SetSecondaryPump(arrSecondaryIndex[i].PumpNumberOnBoard - 1);
                            arrHSTh = pDrv.Calibration.GetItemFromCircuit(arrSecondaryIndex[i].Circuit).VolumetricThresholds.GetThresholdFromML(this.FormulaComp.ReqMl);
                            nHighSpeedDelimiter += arrHSTh.GravimetricCalibrationData.Tail * arrHSTh.GravimetricCalibrationData.SecurityFactor;
                        }
                    }
                    // If the combined margins exceed the requested weight, the high-speed phase is
                    // dropped and the ramp weights are left unset here.
                    if (nHighSpeedDelimiter > this.FormulaComp.ReqG)
                    {
                        bHighSpeed = false;
                    }
                    else
                    {
                        this.GravimetricDispenseData.StartRampWeight = (uint)AECDefault.ConvertGramsToSAETDeviceWeight(this.FormulaComp.ReqG - nHighSpeedDelimiter);
                        this.GravimetricDispenseData.StopRampWeight = this.GravimetricDispenseData.StartRampWeight;
                    }
                }
                else
                {
                    bHighSpeed = false;
                }
                // The low-speed threshold defaults to entry 0. In tolerance-based mode, the
                // entries below nIndex down to 1 are searched for the first whose Tail fits within
                // the tolerance divided by the selector factor.
                AECVolumetricThresholdData arrLSTh = arrCalibrationData.VolumetricThresholds[0];
                if (arrCalibrationData.GravimetricCalibrationData.LowSpeedSelectionMode == E_PCPGravimetricLowSpeedSelectionMode.ToleranceBased)
                {
                    bool bLSTHFind = false;
                    double nTmpTolerance = nTolerance / arrCalibrationData.GravimetricCalibrationData.LowSpeedThresholdSelectorFactor;
                    for (int i = nIndex - 1; i > 0 && !bLSTHFind; i--)
                    {
                        AECVolumetricThresholdData arrLSTHTmp = arrCalibrationData.VolumetricThresholds[i];
                        if (arrLSTHTmp.GravimetricCalibrationData.Tail <= nTmpTolerance)
                        {
                            bLSTHFind = true;
                            arrLSTh = arrLSTHTmp;
                        }
                    }
                }
                double nLowSpeedDelimiter = arrLSTh.GravimetricCalibrationData.Tail * arrLSTh.GravimetricCalibrationData.SecurityFactor;
                // A low-speed margin above ReqG turns off both speed phases, so the dispense falls
                // back to drops only.
                if (nLowSpeedDelimiter > this.FormulaComp.ReqG)
                {
                    bLowSpeed = false;
                    bHighSpeed = false;
                }
                else
                {
                    this.GravimetricDispenseData.StartDropsWeight = (uint)AECDefault.ConvertGramsToSAETDeviceWeight(nReqGWithTolerance - nLowSpeedDelimiter);
                    this.GravimetricDispenseData.LowSpeedIncreaseMinWeight = AECDefault.ConvertGramsToSAETDeviceWeight(arrLSTh.GravimetricCalibrationData.IncreaseMinML * this.FormulaComp.Sw);
                    this.GravimetricDispenseData.LowSpeedIncreaseTimeOutSec = arrLSTh.GravimetricCalibrationData.IncreaseTimeOutSec;
                    this.GravimetricDispenseData.StopRampSpeed = (int)Math.Round(AECDefault.MaxSpeed * arrLSTh.SpeedPerc / 100);
                    if (bHighSpeed && arrHSTh.GravimetricCalibrationData.IsRampEnabled)
                    {
                        // With the ramp enabled, the ramp ends earlier, scaled by pump count. For
                        // example, target 10 g, tail 0.5 g, RampSecurityFactor 2 and 2 pumps give
                        // 10 − 2 = 8 g.
                        this.GravimetricDispenseData.StopRampWeight = (uint)AECDefault.ConvertGramsToSAETDeviceWeight(nReqGWithTolerance - (arrLSTh.GravimetricCalibrationData.Tail * arrLSTh.GravimetricCalibrationData.RampSecurityFactor * nPumpNumber)); 
                    }
                }
                this.GravimetricDispenseData.DropSpeed = (int)Math.Round(AECDefault.MaxSpeed * arrCalibrationData.GravimetricCalibrationData.SpeedPerc / 100);
                // nFactor grows with tolerance measured in drops, and its floor is 1. For example,
                // tolerance 0.2 g, OneDropMl 0.02, Sw 1 and selector 2 give 5. DropStepsMin 10
                // then becomes 50 steps, capped at DropStepsMax, and TimeOffMax 500 becomes 100,
                // floored at TimeOffMin.
                double nFactor = nTolerance / (arrCalibrationData.OneDropMl * this.FormulaComp.Sw) / arrCalibrationData.GravimetricCalibrationData.MinMaxSelectorFactor;
                if (nFactor <= 1)
                {
                    nFactor = 1;
                }
                // Clamped at 0 for when the steady-weight security amount exceeds the target.
                this.GravimetricDispenseData.DropSteadyWeightNeededThreshold = Math.Max(AECDefault.ConvertGramsToSAETDeviceWeight(nReqGWithTolerance - (arrCalibrationData.GravimetricCalibrationData.WaitForSteadyWeightSecurityMl * this.FormulaComp.Sw)), 0);
                this.GravimetricDispenseData.DropMinSteps = (int)(arrCalibrationData.GravimetricCalibrationData.DropStepsMin * nFactor);
                if (this.GravimetricDispenseData.DropMinSteps > (int)arrCalibrationData.GravimetricCalibrationData.DropStepsMax)
                {
                    this.GravimetricDispenseData.DropMinSteps = (int)arrCalibrationData.GravimetricCalibrationData.DropStepsMax;
                }
                this.GravimetricDispenseData.DropWaitingTime = (int)(arrCalibrationData.GravimetricCalibrationData.TimeOffMax / nFactor);
                if (this.GravimetricDispenseData.DropWaitingTime < (int)arrCalibrationData.GravimetricCalibrationData.TimeOffMin)
                {
                    this.GravimetricDispenseData.DropWaitingTime = (int)arrCalibrationData.GravimetricCalibrationData.TimeOffMin;
                }
                this.SuckBackData.SuckBackSpeed = (int)Math.Round(AECDefault.MaxSpeed * arrCalibrationData.SuckBackSpeedPerc / 100);
                this.SuckBackData.SuckBackSteps = arrCalibrationData.SuckBackSteps;
                // The suck-back wait comes from whichever low-speed threshold was chosen, not from
                // the primary calibration record.
                this.SuckBackData.SuckBackWaitingTime = arrLSTh.SuckBackWaitingTimeMSec;
                // With no low-speed phase, everything runs at drop speed: the ramp and phase
                // weights are zeroed and the increase timeouts are set to 1000.
                if (!bLowSpeed)
                {
                    this.GravimetricDispenseData.StartSpeed = this.GravimetricDispenseData.DropSpeed;
                    this.GravimetricDispenseData.HighSpeedIncreaseMinWeight = 0;
                    this.GravimetricDispenseData.HighSpeedIncreaseTimeOutSec = 1000;
                    this.GravimetricDispenseData.StartRampWeight = 0;
                    this.GravimetricDispenseData.StopRampWeight = 0;
                    this.GravimetricDispenseData.StartDropsWeight = 0;
                    this.GravimetricDispenseData.LowSpeedIncreaseMinWeight = 0;
                    this.GravimetricDispenseData.LowSpeedIncreaseTimeOutSec = 1000;
                    this.GravimetricDispenseData.StopRampSpeed = this.GravimetricDispenseData.DropSpeed;
                }
                else if (!bHighSpeed)
                {
                    // With low speed but no high speed, the dispense starts directly at the low
                    // (stop-ramp) speed and the high-speed fields are neutralised.
                    this.GravimetricDispenseData.StartSpeed = this.GravimetricDispenseData.StopRampSpeed;
                    this.GravimetricDispenseData.HighSpeedIncreaseMinWeight = 0;
                    this.GravimetricDispenseData.HighSpeedIncreaseTimeOutSec = 1000;
                    this.GravimetricDispenseData.StartRampWeight = 0;
                    this.GravimetricDispenseData.StopRampWeight = 0;

                }
                // The smallest dispensable weight is half the tolerance. In the scale's high mode
                // it is at least half of one displayed digit: 2 digits give 0.01 g, so 0.005 g.
                // Any exception while reading the scale leaves the half-tolerance value.
                double nMinimumStepsGC = nTolerance / 2;
                if (pDrv.ScaleDrv != null && ((ZalbeTro.IScale)pDrv.ScaleDrv).ScaleMode == ZalbeTro.E_ScaleMode.HighMode)
                {
                    try
                    {
                        double nMinG = Math.Pow(10, -((ZalbeTro.IScale)pDrv.ScaleDrv).ScaleDigits);
                        nMinimumStepsGC = Math.Max(nMinimumStepsGC, nMinG / 2);
                    }
                    catch { }
                }

                // Dispensable only when the requested grams strictly exceed that minimum. The
                // dispense data is validated even when the weight is not dispensable.
                this.IsDispensable = (this.FormulaComp.ReqG > nMinimumStepsGC);
                this.GravimetricDispenseData.ValidateData();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }

}
