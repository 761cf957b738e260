/*
 * Declares the COM contract for a dispensing formula as an indexed list of DispensingFormulaComp
 * items. AddItemValues overloads build components either from a colorant code or from a circuit
 * with pSw and optional speed or tolerance values. ControlFormula takes a VDispenser and returns a
 * ControlFormulaResult. SortByReqQty takes an E_SortingMode, and SetOrginalIndexes sits beside it.
 */
namespace VelvoVex
{
    using System.Runtime.InteropServices;

    [GuidAttribute("DAA4976A-43C3-A2D5-BC4B-E47A5929C83F")]
    public interface ComDispensingFormulaInterface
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

        ControlFormulaResult ControlFormula(VDispenser pDrv);

        void Clear();

        int Count
        {
            get;
        }

        DispensingFormulaComp GetItem(int pIndex);

        void SetItem(DispensingFormulaComp pComp, int pIndex);

        void AddItem(DispensingFormulaComp pComp);

        void RemoveItem(int pIndex);

        void AddItemValues(string pColorantCode, double pReqQty, bool pReqByWeight);

        void AddItemValues(int pCircuit, double pReqQty, bool pReqByWeight, double pSw, bool pUseFixedSpeed, double pFixedSpeed);

        void AddItemValues(int pCircuit, double pReqQty, bool pReqByWeight, double pSw);

        void AddItemValues(int pCircuit, double pReqQty, bool pReqByWeight, double pSw, DispensingTolerance pAdviseTolerance, DispensingTolerance pMaximumTolerance);

        void SetOrginalIndexes();

        bool SortByReqQty(E_SortingMode pSortingMode);

        object Clone();

        /// <summary>
        /// Typed counterpart to Clone, returning DispensingFormula where Clone returns object.
        /// </summary>
        DispensingFormula MemberwiseClone();
    }
}
