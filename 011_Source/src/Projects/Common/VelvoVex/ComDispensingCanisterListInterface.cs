/*
 * Declares the COM contract for the canisters serving one DispensingFormulaComp, with a settable
 * SW value, index-based add, read, replace and remove, plus Clear and Clone.
 */
namespace VelvoVex
{
    using System.Runtime.InteropServices;

    [GuidAttribute("DBBC976A-46C6-A2D6-BC49-A474AC69CD3C")]
    public interface ComDispensingCanisterListInterface
    {
        DispensingFormulaComp Parent
        {
            get;
        }

        double SW
        {
            get;
            set;
        }

        void Add(DispensingCanister item);

        void Clear();

        int Count
        {
            get;
        }

        DispensingCanister GetItem(int pIndex);

        /// <summary>
        /// The index comes after the item here, while GetItem takes it alone.
        /// </summary>
        void SetItem(DispensingCanister pComp, int pIndex);

        void RemoveItem(int pIndex);

        object Clone();
    }
}
