/*
 * The collection of per-circuit purge settings for a VDispenser. It can load all settings,
 * initialise them for a canister count (optionally saving them), save all, look settings up by
 * circuit and list the circuits in alarm. Purge entry points choose what to purge: everything or
 * only circuits in alarm, one colorant by code, id or description, or an explicit list of
 * canisters or colorants. Each purge overload has a twin that also takes pControlFormula.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Collections;
using System.Windows.Forms;
using HERO_UnitText;
using SelbeBex;

namespace VelvoVex
{
    public interface IPurgeSettingsList : IList<IPurgeSettings>
    {
        /// <summary>
        /// Excluded from XML serialization, as is PurgeSettingsPath below.
        /// </summary>
        [XmlIgnore]
        VDispenser Parent { get; set; }
        [XmlIgnore]
        string PurgeSettingsPath { get; }
        bool LoadAll();
        bool LoadAll(int pNumberOfCanisters);
        bool InitPurgeSettings(int pNumberOfCanisters);
        bool InitPurgeSettings(int pNumberOfCanisters, bool pSave);
        bool SaveAll();
        IPurgeSettings GetItemFromCircuit(int pCircuit);
        List<int> GetInAlarmList();
        /// <summary>
        /// Builds one combined formula, either for every circuit or only for those in alarm.
        /// </summary>
        DispensingFormula GetDispensingFormula(bool pOnlyInAlarm);
        bool PurgeAll(bool pOnlyInAlarm);
        bool PurgeAll(bool pOnlyInAlarm, bool pControlFormula);
        bool PurgeColorant(string pColorantCode);
        bool PurgeColorant(string pColorantCode, bool pControlFormula);
        bool PurgeColorant(int pColorantID);
        bool PurgeColorant(int pColorantID, bool pControlFormula);
        /// <summary>
        /// The two flags choose whether the text is matched against the colorant code, the
        /// description, or both.
        /// </summary>
        bool PurgeColorant(string pColorantCodeDescription, bool pSearchByCode, bool pSearchByDescription);
        bool PurgeColorant(string pColorantCodeDescription, bool pSearchByCode, bool pSearchByDescription, bool pControlFormula);
        bool PurgeCanisterList(List<int> pCanisters);
        bool PurgeCanisterList(List<int> pCanisters, bool pControlFormula);
        bool PurgeColorantList(List<int> pColorantIDs);
        bool PurgeColorantList(List<int> pColorantIDs, bool pControlFormula);
        bool PurgeColorantList(List<string> pColorantCodes, bool pSearchByCode, bool pSearchByDescription);
        bool PurgeColorantList(List<string> pColorantCodes, bool pSearchByCode, bool pSearchByDescription, bool pControlFormula);
    }
}
