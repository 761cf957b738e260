/*
 * Combines volumetric dispenses of several formula components into batched board commands.
 * PCPCombinedDispenseDataList stores prepared dispense data and finds the entry that matches a
 * formula component: by circuit for single-canister components, or by colorant code and canister
 * circuits for multi-canister ones. GetFormulaCombinedDispensingList collects the step data of
 * each matched volumetric component and sorts it by board and formula index. It then packs that
 * data phase by phase into AECWriteVolumetricDispenseDataArgs of at most ten components on one
 * board each. RemoveOldItems drops entries whose last use is older than a time limit.
 */
using System;
using System.Collections.Generic;
using VelvoVex;

namespace TelbeLia
{
    [Serializable]
    public class PCPCombinedDispenseDataList : List<PCPCombinedDispenseData>
    {
        /// <summary>
        /// Returns the first index of a single-canister entry on the given circuit whose requested
        /// millilitres and grams are exactly equal, using plain double comparison, so 10.0 and
        /// 10.0000001 differ. Returns -1 when nothing matches or on any exception.
        /// </summary>
        public int FindDispensedQuantity(int pCircuit, double pReqMl, double pReqG)
        {
            int Result = -1;
            try
            {
                for (int i = 0; i < this.Count && Result < 0; i++)
                {
                    if (this[i].FormulaComp.IsMultiCanister == false &&
                        pCircuit == this[i].FormulaComp.Circuit &&
                        pReqG == this[i].FormulaComp.ReqG &&
                        pReqMl == this[i].FormulaComp.ReqMl)
                    {
                        Result = i;
                    }
                }
            }
            catch
            {
                Result = -1;
            }
            return Result;
        }

        /// <summary>
        /// Returns all indexes that match the colorant code and exact quantities. Single-canister
        /// matches, and the first match of any kind, are appended. A later multi-canister match is
        /// inserted by scanning back from the end. For example, with [single a], a multi-canister c
        /// gives [c, a]; a two-canister d added against a three-canister c then gives [c, d, a].
        /// </summary>
        public List<int> FindDispensedQuantity(string pColorantCode, double pReqMl, double pReqG)
        {
            List<int> Result = new List<int>();
            try
            {
                for (int i = 0; i < this.Count; i++)
                {
                    if (pColorantCode == this[i].FormulaComp.ColorantCode &&
                        pReqG == this[i].FormulaComp.ReqG &&
                        pReqMl == this[i].FormulaComp.ReqMl)
                    {
                        if (Result.Count == 0 || this[i].FormulaComp.IsMultiCanister == false)
                        {
                            Result.Add(i);
                        }
                        else
                        {
                            int tNewPosition = -1;
                            int n = this[i].FormulaComp.CanisterList.Count;
                            // Scanning back, each single-canister entry moves the insert point to
                            // just before it. The first multi-canister entry with fewer canisters
                            // than the new one stops the scan, and the new index goes before that
                            // entry. With no insert point found, the index is appended.
                            for (int j = Result.Count - 1; j >= 0 ; j--)
                            {
                                if(this[Result[j]].FormulaComp.IsMultiCanister)
                                {
                                    if(n > this[Result[j]].CanisterList.Count)
                                    {
                                        tNewPosition = j;
                                        break;
                                    }
                                }
                                else
                                {
                                    tNewPosition = j;
                                }
                            }

                            if(tNewPosition >= 0)
                            {
                                Result.Insert(tNewPosition, i);
                            }
                            else
                            {
                                Result.Add(i);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            // On an exception, the indexes gathered so far are returned.
            return Result;
        }

        /// <summary>
        /// A multi-canister component matches only an entry with the same circuit, the same
        /// canister count and the same circuit at each canister position in order. The first such
        /// index, in the order built above, is returned.
        /// </summary>
        public int FindFormulaComp(DispensingFormulaComp pFormulaComp)
        {
            int Result = -1;
            try
            {
                if (pFormulaComp.IsMultiCanister == false)
                {
                    Result = this.FindDispensedQuantity(pFormulaComp.Circuit, pFormulaComp.ReqMl, pFormulaComp.ReqG);
                }
                else
                {
                    List<int> tList = this.FindDispensedQuantity(pFormulaComp.ColorantCode, pFormulaComp.ReqMl, pFormulaComp.ReqG);
                    bool Found = false;
                    for (int i = 0; i < tList.Count && Found == false; i++)
                    {
                        DispensingFormulaComp c = this[tList[i]].FormulaComp;
                        if (c.IsMultiCanister &&
                            pFormulaComp.CanisterList.Count == c.CanisterList.Count &&
                            c.Circuit == pFormulaComp.Circuit)
                        {
                            Found = true;
                            for (int j = 0; j < pFormulaComp.CanisterList.Count && Found != false; j++)
                            {
                                Found = pFormulaComp.CanisterList[j].Circuit == c.CanisterList[j].Circuit;
                            }
                            if (Found)
                            {
                                Result = tList[i];
                            }
                        }
                    }
                }
            }
            catch
            {
                Result = -1;
            }
            return Result;
        }

        /// <summary>
        /// The default age limit is 120 minutes.
        /// </summary>
        public void RemoveOldItems()
        {
            this.RemoveOldItems(120);
        }

        /// <summary>
        /// Walks backwards so that RemoveAt does not shift entries not yet visited. An entry
        /// exactly at the limit stays, because the test is strictly greater.
        /// </summary>
        public void RemoveOldItems(int pMinutes)
        {
            try
            {
                for (int i = this.Count - 1; i >= 0; i--)
                {
                    if ((DateTime.Now - this[i].LastDateTime).TotalMinutes > pMinutes)
                    {
                        this.RemoveAt(i);
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Returns null when no volumetric component has stored data with steps, or on an
        /// exception. Each component that contributes is marked iCombinedDispensed, so the formula
        /// passed in is modified.
        /// </summary>
        public List<AECWriteVolumetricDispenseDataArgs> GetFormulaCombinedDispensingList(DispensingFormula pFormula, E_PCPCombinedDispenseType pType)
        {
            List<AECWriteVolumetricDispenseDataArgs> Result = null;
            try
            {
                List<PCPCombinedVolumetricData> tPCPCombinedVolumetricDataList = new List<PCPCombinedVolumetricData>();
                for (int i = 0; i < pFormula.Count; i++)
                {
                    if (pFormula[i].DispensingType == E_DispensingType.Volumetric)
                    {
                        int tIndex = this.FindFormulaComp(pFormula[i]);
                        if (tIndex >= 0)
                        {
                            // A failure for one component skips only that component, which is then
                            // not marked as combined.
                            try
                            {
                                PCPCombinedVolumetricData tData = this[tIndex].GetVolumetricData(pType, pFormula, i);
                                if (tData != null && tData.StepsCount > 0)
                                {
                                    tPCPCombinedVolumetricDataList.Add(tData);
                                    pFormula[i].iCombinedDispensed = true;
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }

                if (tPCPCombinedVolumetricDataList.Count > 0)
                {
                    Result = new List<AECWriteVolumetricDispenseDataArgs>();
                    // Sorting by board, then by formula index, keeps components of one board next
                    // to each other within each phase so that they can share a command.
                    tPCPCombinedVolumetricDataList.Sort(CombinedVolumetricDataComparison);
                    int tTasks = 0;
                    // Number of phases to emit. A type not listed here gives 0 phases and an
                    // empty, non-null list.
                    switch (pType)
                    {
                        case E_PCPCombinedDispenseType.OneStep:
                            tTasks = 1;
                            break;
                        case E_PCPCombinedDispenseType.TwoStepsWithoutDropSpeed:
                            tTasks = 2;
                            break;
                        case E_PCPCombinedDispenseType.TwoStepsWithDropSpeed:
                            tTasks = 2;
                            break;
                        case E_PCPCombinedDispenseType.ThreeSteps:
                            tTasks = 3;
                            break;
                        default:
                            break;
                    }
                    AECWriteVolumetricDispenseDataArgs tArgs = null;

                    // Phases are the outer loop: every component's phase-1 steps come first, then
                    // phase 2, then phase 3. A component with fewer steps is skipped in the later
                    // phases.
                    for (int Task = 0; Task < tTasks; Task++)
                    {
                        for (int i = 0; i < tPCPCombinedVolumetricDataList.Count; i++)
                        {
                            PCPCombinedVolumetricData tData = tPCPCombinedVolumetricDataList[i];
                            if(Task < tData.StepsCount)
                            {
                                List<PCPCombinedVolumetricStepData> tStepDataList = tData.Step[Task];
                                for(int j = 0; j < tStepDataList.Count; j++)
                                {
                                    PCPCombinedVolumetricStepData tStepData = tStepDataList[j];
                                    
                                    // A new command starts when none exists yet, when the board
                                    // changes, or when ten components are already packed. For
                                    // example, 12 step entries on board 0 give commands of 10 and
                                    // 2, and a following entry on board 1 starts a third.
                                    // Consecutive entries for the same board can share one command
                                    // across a phase boundary.
                                    if (tArgs == null || tArgs.BoardIndex != tStepData.BoardIndex || tArgs.NumberOfComponents >= 10)
                                    {
                                        if (tArgs != null)
                                        {
                                            Result.Add(tArgs);
                                        }
                                        tArgs = new AECWriteVolumetricDispenseDataArgs();
                                    }
                                    // The board index of a command is set by its first component.
                                    if (tArgs.NumberOfComponents == 0)
                                    {
                                        tArgs.BoardIndex = tStepData.BoardIndex;
                                    }
                                    tArgs.CompControlWord[tArgs.NumberOfComponents] = tStepData.CompControlWord;
                                    tArgs.FormulaIndex[tArgs.NumberOfComponents] = tStepData.FormulaIndex;
                                    tArgs.MultiCanisterIndex[tArgs.NumberOfComponents] = tStepData.MultiCanisterIndex;
                                    tArgs.OriginaFormulaIndex[tArgs.NumberOfComponents] = tStepData.OriginaFormulaIndex;
                                    tArgs.Steps[tArgs.NumberOfComponents] = tStepData.Steps;
                                    tArgs.ExpectedMl[tArgs.NumberOfComponents] = tStepData.ExpectedMl;
                                    tArgs.SuckBackSpeed[tArgs.NumberOfComponents] = tStepData.SuckBackSpeed;
                                    tArgs.SuckBackSteps[tArgs.NumberOfComponents] = tStepData.SuckBackSteps;
                                    tArgs.SuckBackWaitingTime[tArgs.NumberOfComponents] = tStepData.SuckBackWaitingTime;

                                    tArgs.NumberOfComponents += 1;
                                }
                            }
                        }
                    }
                    // Adds the last command, which is still open when the loops end.
                    if (tArgs != null && tArgs.NumberOfComponents > 0)
                    {
                        Result.Add(tArgs);
                    }
                }
                
            }
            catch
            {
                Result = null;
            }
            return Result;
        }

        /// <summary>
        /// Orders by the board index of the first phase-1 entry, then by its formula index. If
        /// either side has no phase-1 entry, the exception makes the two compare as equal.
        /// </summary>
        private static int CombinedVolumetricDataComparison(PCPCombinedVolumetricData x, PCPCombinedVolumetricData y)
        {
            int Result = 0;
            try
            {
                Result = x.Step1[0].BoardIndex.CompareTo(y.Step1[0].BoardIndex);
                if (Result == 0)
                {
                    Result = x.Step1[0].FormulaIndex.CompareTo(y.Step1[0].FormulaIndex);
                }
            }
            catch
            {
                Result = 0;
            }
            return Result;
        }
    }

    /// <summary>
    /// Data for one component in one phase. Circuit, BoardIndex, Speed and SpeedPerc read and write
    /// the held control word, whose direction starts as Forward.
    /// </summary>
    class PCPCombinedVolumetricStepData
    {
        public AECVolumetricCompControlWord CompControlWord = new AECVolumetricCompControlWord();
        public int Steps;
        public int SuckBackWaitingTime;
        public int SuckBackSteps;
        public int SuckBackSpeed;
        public int FormulaIndex;
        public int OriginaFormulaIndex;
        public int MultiCanisterIndex;
        public double ExpectedMl;

        public PCPCombinedVolumetricStepData()
        {
            CompControlWord.Direction = E_AECMotorDirection.Forward;
        }
        public int Circuit
        {
            get
            {
                return CompControlWord.Circuit;
            }
            set
            {
                CompControlWord.Circuit = value;
            }
        }
        public int BoardIndex
        {
            get
            {
                return CompControlWord.BoardIndex;
            }
            set
            {
                CompControlWord.BoardIndex = value;
            }
        }
        public int Speed
        {
            get
            {
                return CompControlWord.Speed;
            }
            set
            {
                CompControlWord.Speed = value;
            }
        }
        public double SpeedPerc
        {
            get
            {
                return CompControlWord.SpeedPerc;
            }
            set
            {
                CompControlWord.SpeedPerc = value;
            }
        }
    }

    /// <summary>
    /// All phases of one component; StepsCount says how many of Step1 to Step3 are in use.
    /// </summary>
    class PCPCombinedVolumetricData
    {
        public int StepsCount;
        public double ExpectedMl;
        public List<PCPCombinedVolumetricStepData> Step1 = new List<PCPCombinedVolumetricStepData>();
        public List<PCPCombinedVolumetricStepData> Step2 = new List<PCPCombinedVolumetricStepData>();
        public List<PCPCombinedVolumetricStepData> Step3 = new List<PCPCombinedVolumetricStepData>();

        /// <summary>
        /// Builds a new list on each read holding the first StepsCount phase lists. A count above 3
        /// adds nothing beyond Step3, and 0 gives an empty list.
        /// </summary>
        public List<List<PCPCombinedVolumetricStepData>> Step
        {
            get
            {
                List<List<PCPCombinedVolumetricStepData>> Result;
                try
                {
                    Result = new List<List<PCPCombinedVolumetricStepData>>();
                    for(int i = 0; i < this.StepsCount; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                Result.Add(this.Step1);
                                break;
                            case 1:
                                Result.Add(this.Step2);
                                break;
                            case 2:
                                Result.Add(this.Step3);
                                break;
                            default:
                                break;
                        }
                    }
                }
                catch (Exception tException)
                {
                    throw tException;
                }
                return Result;
            }
        }
    }


}
