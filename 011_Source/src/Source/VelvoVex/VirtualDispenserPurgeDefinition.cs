/*
 * Purge step contracts. A step gives an ML amount, a speed percentage, a repeat count and optional
 * fixed forward and reverse step counts, and converts itself into a dispensing formula component.
 * A named, cloneable list of steps adds an alert time, totals its ML and builds a full dispensing
 * formula.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using SelbeBex;
using HERO_UnitText;
using System.Windows.Forms;

namespace VelvoVex
{
    public interface IPurgeStep : ICloneable
    {
        double Ml { get; set; }
        double SpeedPerc { get; set; }
        [XmlIgnore]
        IPurgeStepList Parent { get; set; }
        string Name { get; set; }
        int Times { get; set; }
        bool UseFixedSteps { get; set; }
        int FixedStepsForward { get; set; }
        int FixedStepsReverse { get; set; }
        DispensingFormulaComp GetDispensingFormulaComp();
    }

    public interface IPurgeStepList : IList<IPurgeStep>, ICloneable
    {
        string Name { get; set; }
        [XmlIgnore]
        IPurgeSettings Parent { get; set; }
        [XmlIgnore]
        TimeSpan AlertTime { get; set; }
        int AlertTimeMinutes { get; set; }
        IPurgeStep GetItemFromName(string pName);
        bool ExistName(string pName);
        double GetTotalMl();
        DispensingFormula GetDispensingFormula();
    }
}
