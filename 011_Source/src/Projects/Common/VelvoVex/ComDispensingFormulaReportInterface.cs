/*
 * Declares the COM contract for a dispensing formula report. It repeats the formula list members
 * but leaves out the colorant-code AddItemValues overload, ControlFormula and MemberwiseClone. It
 * adds GetFromFormula, which takes a DispensingFormula, a read-only LastStatus and a read-only
 * E_DispenseResult outcome.
 */
using System.Runtime.InteropServices;

namespace VelvoVex
{
    [GuidAttribute("D143976A-43C3-A2D5-BA4B-E47A5922C83F")]
    public interface ComDispensingFormulaReportInterface
    {
        int[] NowDispensingArray
        {
            get;
        }

        E_DispensingType DispensingType
        {
            get;
            set;
        }

        void ResetDispensedQty();

        void Clear();

        int Count
        {
            get;
        }

        DispensingFormulaComp GetItem(int pIndex);

        void SetItem(DispensingFormulaComp pComp, int pIndex);

        void AddItem(DispensingFormulaComp pComp);

        void RemoveItem(int pIndex);

        void AddItemValues(int pCircuit, double pReqQty, bool pReqByWeight, double pSw, bool pUseFixedSpeed, double pFixedSpeed);

        void AddItemValues(int pCircuit, double pReqQty, bool pReqByWeight, double pSw);

        void AddItemValues(int pCircuit, double pReqQty, bool pReqByWeight, double pSw, DispensingTolerance pAdviseTolerance, DispensingTolerance pMaximumTolerance);

        void SetOrginalIndexes();

        bool SortByReqQty(E_SortingMode pSortingMode);

        object Clone();

        bool GetFromFormula(DispensingFormula pFormula);

        IGetStatusResult LastStatus
        {
            get;
        }

        /// <summary>
        /// E_DispenseResult has aliases, so DispenseSuccess equals Ok. RunTimeError is
        /// ushort.MaxValue, 65535, and the members after it count up from there, so DispenseFail is
        /// 65536.
        /// </summary>
        E_DispenseResult eResult
        {
            get;
        }
    }
}
