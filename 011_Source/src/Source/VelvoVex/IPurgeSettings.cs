/*
 * Purge settings for one circuit, held as a sortable, cloneable list of named purge step lists.
 * The same object acts as the comparer for those step lists. Step lists can be looked up by name
 * or by the last dispense time, given either as a DateTime or as a double. The settings load and
 * save themselves as XML and can turn the current or an indexed step list into a dispensing
 * formula or run a purge directly.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using HERO_UnitText;
using SelbeBex;
using System.Collections;

namespace VelvoVex
{
    public interface IPurgeSettings : IList<IPurgeStepList>, IComparer<IPurgeStepList>, ICloneable
    {
        /// <summary>
        /// XmlIgnore keeps this back-reference to the owning IPurgeSettingsList out of XML output,
        /// which avoids a cycle, because that list contains this object.
        /// </summary>
        [XmlIgnore]
        IPurgeSettingsList Parent { get; set; }
        [XmlIgnore]
        int Circuit { get; }
        IPurgeStepList GetItemFromName(string pName);
        bool ExistName(string pName);
        int GetIndexFromDateTime(DateTime pLastDispenseDateTime);
        int GetIndexFromOADateTime(double pLastDispenseOADateTime);
        int GetActualIndex();
        /// <summary>
        /// The flag chooses the result when the settings are not in alarm.
        /// </summary>
        int GetActualIndex(bool pReturnFirstIfNotInAlarm);
        IPurgeStepList GetItemFromDateTime(DateTime pLastDispenseDateTime);
        IPurgeStepList GetItemFromDateOATime(double pLastDispenseOADateTime);
        IPurgeStepList GetActualItem();
        bool IsInAlarm(DateTime pLastDispenseDateTime);
        bool IsInAlarm(double pLastDispenseOADateTime);
        bool IsInAlarm();
        void Sort();
        bool Load();
        bool Save();
        string GetXmlFullFileName();
        void CloneInfoFrom(IPurgeSettings pSource);
        void ValidateData();
        DispensingFormula GetDispensingFormula();
        DispensingFormula GetDispensingFormula(int Index);
        bool Purge();
        bool Purge(int Index);
        bool Purge(bool pControlFormula);
        bool Purge(bool pControlFormula, int pIndex);
    }
}
