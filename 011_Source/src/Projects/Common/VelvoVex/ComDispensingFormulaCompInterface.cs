/*
 * Declares the COM contract for one component of a dispensing formula. Each requested amount
 * exists in ml, grams and a generic quantity, each with a settable signed twin, and IsNegativeQty
 * is read-only beside them. Two DispensingTolerance objects are turned into gram values by
 * GetToleranceG and GetAdviceToleranceG. The component names its colorant by code and ID and its
 * Circuit, and it exposes a DispensingCanisterList and a read-only IsMultiCanister flag.
 */
namespace VelvoVex
{
    using System.Runtime.InteropServices;

    [GuidAttribute("DAA4976A-43C3-A2D5-BC4B-E47AB569C83F")]
    public interface ComDispensingFormulaCompInterface
    {
        bool IsNegativeQty
        {
            get;
        }

        E_DispensingType DispensingType
        {
            get;
            set;
        }

        double ReqMl
        {
            get;
            set;
        }

        /// <summary>
        /// Signed twin of ReqMl; ReqG and ReqQty have the same pairing.
        /// </summary>
        double SignedReqMl
        {
            get;
            set;
        }

        double ReqG
        {
            get;
            set;
        }

        double SignedReqG
        {
            get;
            set;
        }

        double ReqQty
        {
            get;
            set;
        }

        double SignedReqQty
        {
            get;
            set;
        }

        double Sw
        {
            get;
            set;
        }

        bool ReqByWeight
        {
            get;
            set;
        }

        DispensingTolerance MaximumTolerance
        {
            get;
            set;
        }

        DispensingTolerance AdviseTolerance
        {
            get;
            set;
        }

        /// <summary>
        /// Settable position index, which shares its name with DispensingFormula.SetOrginalIndexes.
        /// </summary>
        int OriginalIndex
        {
            get;
            set;
        }

        double DispMl
        {
            get;
        }

        double DispG
        {
            get;
        }

        double DispQty
        {
            get;
        }

        int Circuit
        {
            get;
            set;
        }

        /// <summary>
        /// UseFixedSpeed and FixedSpeed come as a pair, matching the formula's AddItemValues
        /// overload that takes both.
        /// </summary>
        bool UseFixedSpeed
        {
            get;
            set;
        }

        double FixedSpeed
        {
            get;
            set;
        }

        string ColorantCode
        {
            get;
            set;
        }

        int ColorantID
        {
            get;
            set;
        }

        bool IsMultiCanister
        {
            get;
        }

        DispensingCanisterList CanisterList
        {
            get;
        }

        double GetToleranceG();

        double GetAdviceToleranceG();

        object Clone();
    }
}
