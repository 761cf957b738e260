/*
 * Declares the COM contract for one canister, identified by Circuit and held in a CanisterList,
 * grouping three data parts (Settings, LocalData, Association) with load, save and XML path
 * lookups. The three parts match the three E_CanisterDataType values that GetXmlPath and
 * GetXmlFullFileName take.
 */
namespace VelvoVex
{
    using System.Runtime.InteropServices;

    [GuidAttribute("DAA4976A-13BC-4BC5-BC4B-2008A2C3C83F")]
    public interface ComCanisterInterface
    {
        CanisterList Parent
        {
            get;
            set;
        }

        int Circuit
        {
            get;
            set;
        }

        CanisterSettings Settings
        {
            get;
            set;
        }

        CanisterLocalData LocalData
        {
            get;
            set;
        }

        CanisterAssociation Association
        {
            get;
            set;
        }

        bool Load();

        /// <summary>
        /// The three flags line up with the Settings, LocalData and Association parts, in that
        /// order.
        /// </summary>
        bool Load(bool pSettings, bool pLocalData, bool pAssociation);

        bool Save();

        bool Save(bool pSettings, bool pLocalData, bool pAssociation);

        string GetXmlPath(E_CanisterDataType pDataType);

        string GetXmlFullFileName(E_CanisterDataType pDataType);

        object Clone();
    }
}
