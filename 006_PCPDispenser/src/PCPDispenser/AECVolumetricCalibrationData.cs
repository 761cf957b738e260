/*
 * Builds volumetric dispensing data. Each AECGetVolumetricCalibrationResult pairs one formula
 * component with parallel lists of threshold data, motor steps and board indices, one entry per
 * calibration. AECVolumetricCalibrationList turns many such results into
 * AECWriteVolumetricDispenseDataArgs batches, one board per batch. The steps, expected-ml and
 * speed lists are worked out each time they are read, using the component's fixed steps, requested
 * ml or fixed speed where the component asks for them. AddCalibration appends to the three stored
 * lists together, which keeps index l aligned across them, and GetDispensingList reads every list
 * by that same index.
 */
using System;
using VelvoVex;
using System.Collections.Generic;

namespace TelbeLia
{

    [Serializable()]
    public class AECGetVolumetricCalibrationResult
    {
        public AECGetVolumetricCalibrationResult() : this(new DispensingFormulaComp())
        {
        }

        public AECGetVolumetricCalibrationResult(int pCircuit) : this(new DispensingFormulaComp(pCircuit))
        {

        }

        public AECGetVolumetricCalibrationResult(int pCircuit, double pReqMl) : this(new DispensingFormulaComp(pCircuit, pReqMl, false))
        {
        }

        /// <summary>
        /// Every other constructor ends here, so each instance holds a DispensingFormulaComp built
        /// from the given circuit and ml, or a default one.
        /// </summary>
        public AECGetVolumetricCalibrationResult(DispensingFormulaComp pFormulaComp)
        {
            InitClass();
            _FormulaComp = pFormulaComp;
        }

        private void InitClass()
        {
            FormulaComp.DispensingType = E_DispensingType.Volumetric;
        }

        private DispensingFormulaComp _FormulaComp = new DispensingFormulaComp();

        public DispensingFormulaComp FormulaComp
        {
            get { return _FormulaComp; }
            set { _FormulaComp = value; }
        }


        /// <summary>
        /// These lists run in parallel by calibration entry. AddCalibration does not fill the
        /// expected-ml list; only its setter does.
        /// </summary>
        private List<AECVolumetricThresholdData> _ThresholdDataList =
        new List<AECVolumetricThresholdData>();
        private List<int> _StepsList = new List<int>();
        private List<double> _ExpectedMlList = new List<double>();

        private List<int> _BoardIndexList = new List<int>();


        /// <summary>
        /// Without fixed steps, the getter returns the stored list itself, so edits to it change
        /// this result. With fixed steps, it returns a new list that repeats FixedStepsForward once
        /// per stored entry; for example, three entries and 500 forward steps give [500, 500, 500].
        /// </summary>
        public List<int> StepsList
        {
            get
            {
                try
                {
                    List<int> oResult = new List<int>();

                    if (!this._FormulaComp.UseFixedSteps)
                    {
                        oResult = this._StepsList;
                    }
                    else
                    {
                        for (int i = 0; i < this._StepsList.Count; i++)
                        {
                            oResult.Add(this._FormulaComp.FixedStepsForward);
                        }
                    }

                    return oResult;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            set { this._StepsList = value; }
        }

        /// <summary>
        /// Builds one value per stored step entry. A non-zero stored value wins. A zero or missing
        /// value falls back to the component's ReqMl, or, for a multi-canister component, to
        /// canister i's ReqMl. For example, stored [2.5, 0] with ReqMl 4 gives [2.5, 4]. A
        /// multi-canister index with no matching canister adds nothing, so the result can be
        /// shorter than the steps list.
        /// </summary>
        public List<double> ExpectedMlList
        {

            get
            {
                try
                {
                    List<double> oResult = new List<double>();
                    for (int i = 0; i < this._StepsList.Count; i++)
                    {
                        if (this._ExpectedMlList.Count > i && this._ExpectedMlList[i] != 0)
                        {
                            oResult.Add(this._ExpectedMlList[i]);
                        }
                        else if (!(this._FormulaComp.IsMultiCanister))
                        {
                            oResult.Add(this._FormulaComp.ReqMl);
                        }
                        else if (i < this._FormulaComp.CanisterList.Count)
                        {
                            oResult.Add(this._FormulaComp.CanisterList[i].ReqMl);
                        }

                    }

                    return oResult;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            set { this._ExpectedMlList = value; }
        }

        public List<int> BoardIndexList
        {
            get { return this._BoardIndexList; }
            set { this._BoardIndexList = value; }
        }

        public List<AECVolumetricThresholdData> ThresholdDataList
        {
            get { return this._ThresholdDataList; }
            set { this._ThresholdDataList = value; }
        }

        /// <summary>
        /// Gives one speed per threshold entry: either the entry's own SpeedPerc, or the
        /// component's FixedSpeed repeated when UseFixedSpeed is set.
        /// </summary>
        public List<double> SpeedPercList
        {
            get
            {
                try
                {
                    List<double> oResult = new List<double>();

                    if (!_FormulaComp.UseFixedSpeed)
                    {
                        for (int i = 0; i < _ThresholdDataList.Count; i++)
                        {
                            oResult.Add(this._ThresholdDataList[i].SpeedPerc);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < _ThresholdDataList.Count; i++)
                        {
                            oResult.Add(this._FormulaComp.FixedSpeed);
                        }
                    }

                    return oResult;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// The count comes from the threshold list, which AddCalibration grows together with the
        /// steps and board lists.
        /// </summary>
        public int Count
        {
            get { return this._ThresholdDataList.Count; }
        }

        public void AddCalibration(AECVolumetricThresholdData pThreasholdData, int pSteps, int pBoardIndex)
        {
            try
            {
                this._ThresholdDataList.Add(pThreasholdData);
                this._StepsList.Add(pSteps);

                this._BoardIndexList.Add(pBoardIndex);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Copies each entry of another result. Its steps come through pItem.StepsList, so an item
        /// that uses fixed steps contributes its FixedStepsForward values instead of its stored
        /// steps.
        /// </summary>
        public void AddCalibration(AECGetVolumetricCalibrationResult pItem)
        {
            try
            {
                for (int i = 0; i < pItem.Count; i++)
                {
                    this.AddCalibration(pItem.ThresholdDataList[i], pItem.StepsList[i], pItem.BoardIndexList[i]);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Only the formula component is cloned. The lists are the same list objects as in the
        /// original, so AddCalibration on either copy changes both.
        /// </summary>
        public AECGetVolumetricCalibrationResult Clone()
        {
            try
            {
                AECGetVolumetricCalibrationResult oClone = new AECGetVolumetricCalibrationResult();
                oClone._FormulaComp = (DispensingFormulaComp)this.FormulaComp.Clone();
                oClone._ThresholdDataList = this._ThresholdDataList;
                oClone._StepsList = this._StepsList;
                oClone._BoardIndexList = this._BoardIndexList;
                // The raw stored list is passed, not the derived one, so the clone works out its
                // fallback values from its own cloned component.
                oClone.ExpectedMlList = this._ExpectedMlList;
                return oClone;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Makes the same clone and stamps it with OriginalIndex, which GetDispensingList copies
        /// into OriginaFormulaIndex for each component.
        /// </summary>
        public AECGetVolumetricCalibrationResult Clone(int pOriginalIndex)
        {
            try
            {
                AECGetVolumetricCalibrationResult oClone = this.Clone();
                if (oClone.FormulaComp != null)
                {
                    oClone.FormulaComp.OriginalIndex = pOriginalIndex;
                }
                return oClone;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }

    /// <summary>
    /// Holds calibration results, which GetDispensingList turns into per-board write batches.
    /// </summary>
    [Serializable()]
    public class AECVolumetricCalibrationList : List<AECGetVolumetricCalibrationResult>
    {
        /// <summary>
        /// Returns an empty list when there are no results. Otherwise it returns at least one
        /// batch, even when no result has any entries.
        /// </summary>
        public List<AECWriteVolumetricDispenseDataArgs> GetDispensingList(E_SortingMode pSortingMode)
        {
            try
            {
                List<AECWriteVolumetricDispenseDataArgs> oList =
                new List<AECWriteVolumetricDispenseDataArgs>();
                bool bIsNegativeQty = false;

                if (this.Count > 0)
                {
                    // Collects the distinct board indices across all entries. Each board is then
                    // handled in turn, so no batch mixes boards.
                    Dictionary<int, int> oBoardList =
                    new Dictionary<int, int>();
                    for (int i = 0; i < this.Count; i++)
                    {
                        for (int l = 0; l < this[i].Count; l++)
                        {
                            if (!oBoardList.ContainsKey(this[i].BoardIndexList[l]))
                            {
                                oBoardList.Add(this[i].BoardIndexList[l], this[i].BoardIndexList[l]);
                            }
                        }
                    }

                    // The first batch starts empty on board 0. It is reused by whichever board
                    // comes first, because its board is reassigned while it holds no components.
                    AECWriteVolumetricDispenseDataArgs oResult =
                    new AECWriteVolumetricDispenseDataArgs(0, 0);
                    oList.Add(oResult);

                    foreach (int idx in oBoardList.Values)
                    {
                        for (int i = 0; i < this.Count; i++)
                        {
                            for (int l = 0; l < this[i].Count; l++)
                            {

                                if (this[i].BoardIndexList[l] == idx)
                                {
                                    if (oResult.NumberOfComponents == 0)
                                    {
                                        oResult.BoardIndex = this[i].BoardIndexList[l];
                                    }

                                    // A new batch opens when the current one already holds 10
                                    // components or belongs to another board. For example, 12
                                    // entries on board 0 and 3 on board 1 give batches of 10, 2
                                    // and 3.
                                    if (oResult.NumberOfComponents >= 10 ||
                                    oResult.BoardIndex != this[i].BoardIndexList[l])
                                    {
                                        oResult = new AECWriteVolumetricDispenseDataArgs(this[i].BoardIndexList[l], 0);
                                        oList.Add(oResult);
                                    }

                                    // Gets the calibration that owns this threshold entry, two
                                    // Parent levels up; it supplies the suck-back speed and
                                    // suck-back steps.
                                    AECCalibrationData oCalDisp = (AECCalibrationData)this[i].ThresholdDataList[l].Parent.Parent;

                                    // Negative steps are written as their absolute value and mark
                                    // the component as a negative quantity, which later sets its
                                    // direction to Reverse.
                                    if (this[i].StepsList[l] >= 0)
                                    {
                                        bIsNegativeQty = this[i].FormulaComp.IsNegativeQty;
                                        oResult.Steps[oResult.NumberOfComponents] = this[i].StepsList[l];
                                    }
                                    else
                                    {
                                        bIsNegativeQty = true;
                                        oResult.Steps[oResult.NumberOfComponents] = -this[i].StepsList[l];
                                    }

                                    oResult.ExpectedMl[oResult.NumberOfComponents] = this[i].ExpectedMlList[l];
                                    // Converts the suck-back speed from a percentage of
                                    // AECDefault.MaxSpeed to a whole number; for example, 25 %
                                    // gives a quarter of MaxSpeed, rounded.
                                    oResult.SuckBackSpeed[oResult.NumberOfComponents] =
                                    (int)Math.Round((oCalDisp.SuckBackSpeedPerc * AECDefault.MaxSpeed / 100.0), 0);

                                    // Non-purge components take both suck-back steps and waiting
                                    // time from calibration. Purge components get suck-back steps
                                    // only when PurgeAuxArg1 is set, and a waiting time only on
                                    // the last purge circuit component.
                                    if (!this[i].FormulaComp.IsPurgeComp)
                                    {
                                        oResult.SuckBackSteps[oResult.NumberOfComponents] = oCalDisp.SuckBackSteps;
                                        oResult.SuckBackWaitingTime[oResult.NumberOfComponents] =
                                        this[i].ThresholdDataList[l].SuckBackWaitingTimeMSec;
                                    }
                                    else
                                    {
                                        if (this[i].FormulaComp.PurgeAuxArg1)
                                        {
                                            oResult.SuckBackSteps[oResult.NumberOfComponents] = oCalDisp.SuckBackSteps;
                                        }
                                        else
                                        {
                                            oResult.SuckBackSteps[oResult.NumberOfComponents] = 0;
                                        }

                                        if (this[i].FormulaComp.IsLastPurgeCircuitComp)
                                        {
                                            oResult.SuckBackWaitingTime[oResult.NumberOfComponents] =
                                            this[i].ThresholdDataList[l].SuckBackWaitingTimeMSec;
                                        }
                                        else
                                        {
                                            oResult.SuckBackWaitingTime[oResult.NumberOfComponents] = 0;
                                        }
                                    }

                                    // With fixed steps, the reverse count replaces the suck-back
                                    // steps. For positive quantities it is also taken off the
                                    // forward steps, with a floor of 0: 500 forward and 80 reverse
                                    // give 420, while 500 and 600 give 0.
                                    if (this[i].FormulaComp.UseFixedSteps)
                                    {
                                        oResult.SuckBackSteps[oResult.NumberOfComponents] = this[i].FormulaComp.FixedStepsReverse;
                                        if (!bIsNegativeQty)
                                        {
                                            oResult.Steps[oResult.NumberOfComponents] = Math.Max(0, oResult.Steps[oResult.NumberOfComponents] - oResult.SuckBackSteps[oResult.NumberOfComponents]);
                                        }
                                    }



                                    oResult.CompControlWord[oResult.NumberOfComponents].SpeedPerc =
                                    this[i].SpeedPercList[l];


                                    // Records formula position i, its original index and canister
                                    // l, so each written component can be traced back to its
                                    // source entry.
                                    oResult.FormulaIndex[oResult.NumberOfComponents] = i;
                                    oResult.OriginaFormulaIndex[oResult.NumberOfComponents] = this[i].FormulaComp.OriginalIndex;
                                    oResult.MultiCanisterIndex[oResult.NumberOfComponents] = l;

                                    // The circuit comes from the component itself, or, for a
                                    // multi-canister component, from canister l.
                                    if (!this[i].FormulaComp.IsMultiCanister)
                                    {
                                        oResult.CompControlWord[oResult.NumberOfComponents].Circuit =
                                        this[i].FormulaComp.Circuit;
                                    }
                                    else
                                    {
                                        oResult.CompControlWord[oResult.NumberOfComponents].Circuit =
                                        this[i].FormulaComp.CanisterList[l].Circuit;
                                    }

                                    // The direction is Forward only when neither the component
                                    // flag nor the sign of its steps marks a negative quantity.
                                    if (!this[i].FormulaComp.IsNegativeQty && !bIsNegativeQty)
                                    {
                                        oResult.CompControlWord[oResult.NumberOfComponents].Direction = E_AECMotorDirection.Forward;
                                    }
                                    else
                                    {
                                        oResult.CompControlWord[oResult.NumberOfComponents].Direction = E_AECMotorDirection.Reverse;
                                    }

                                    // Moves the next component to the next array slot, and this
                                    // count is what the 10-component batch limit checks.
                                    oResult.NumberOfComponents++;
                                }
                            }
                        }
                    }
                }
                return oList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
