/*
 * Holds a circuit's purge configuration as two nested collections: each PurgeSettings is a list of
 * purge cycles (PurgeStepList), and each cycle is an ordered list of steps. Cycles are kept sorted
 * by alert time in minutes. The minutes elapsed since the circuit's canister last moved select the
 * cycle with the largest alert time exceeded, and that cycle decides both the alarm state and what
 * a purge runs. A chosen cycle is expanded into a volumetric purge formula, one component per step
 * repetition, and handed to the grandparent object for dispensing. Settings persist as an XML file
 * named from the circuit's position, plus a text sidecar holding each cycle's name and alert
 * minutes; Load restores both and seeds two default cycles when the result is empty.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using System.IO.Ports;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

using SelbeBex;
using HERO_UnitText;

namespace VelvoVex
{
    #region PurgeStepList
    /// <summary>
    /// One purge cycle: ordered steps plus a name and an alert threshold stored only as whole
    /// minutes. Add and Insert keep each step's Parent pointing back at this list.
    /// </summary>
    [Serializable()]
    public class PurgeStepList : List<IPurgeStep>, IPurgeStepList
    {
        #region Delegates
        #endregion Delegates
        #region Eventos
        #endregion Eventos
        #region Declaration, Instantiation
        protected string _Name;
        protected IPurgeSettings _Parent;
        /// <summary>
        /// Alert threshold in whole minutes. PurgeSettings compares elapsed minutes against it to
        /// pick a cycle, and sorts cycles by it.
        /// </summary>
        protected int _AlertTimeMinutes;

        public PurgeStepList()
            : this(null)
        {
        }
        public PurgeStepList(IPurgeSettings pParent)
            : this(pParent, "", 0)
        {
        }
        /// <summary>
        /// Fractional minutes are truncated by the int cast, so a span of 90.9 minutes is stored as
        /// 90.
        /// </summary>
        public PurgeStepList(IPurgeSettings pParent, string pName, TimeSpan pAlertTime)
            : this(pParent, pName, (int)pAlertTime.TotalMinutes)
        {
        }
        public PurgeStepList(IPurgeSettings pParent, string pName, int pAlertTimeMinutes)
        {
            this._Parent = pParent;
            this._Name = pName;
            this._AlertTimeMinutes = pAlertTimeMinutes;
        }
        #endregion Declaration, Instantiation
        #region Properties
        public virtual string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                this._Name = value;
            }
        }
        [XmlIgnore()]
        public virtual IPurgeSettings Parent
        {
            get
            {
                return this._Parent;
            }
            set
            {
                this._Parent = value;
            }
        }
        /// <summary>
        /// Views the minute count as a TimeSpan: 720 minutes reads back as 12 hours, and setting
        /// 1.5 hours stores 90.
        /// </summary>
        [XmlIgnore()]
        public virtual TimeSpan AlertTime
        {
            get
            {
                return new TimeSpan(0, this._AlertTimeMinutes, 0);
            }
            set
            {
                this._AlertTimeMinutes = (int)value.TotalMinutes;
            }
        }
        public virtual int AlertTimeMinutes
        {
            get
            {
                return this._AlertTimeMinutes;
            }
            set
            {
                this._AlertTimeMinutes = value;
            }
        }

        #endregion Properties
        #region Metodos Estáticos
        #endregion Metodos Estáticos
        #region Methods
        /// <summary>
        /// Returns the first step whose name matches, ignoring case under the current culture; the
        /// loop stops at the first hit. No match throws IndexOutOfRangeException, and a null pName
        /// throws from the Equals call; ExistName relies on both.
        /// </summary>
        public virtual IPurgeStep GetItemFromName(string pName)
        {
            try
            {
                int vResult = -1;
                for (int i = 0; i < this.Count && vResult < 0; i++)
                {
                    if (pName.Equals(base[i].Name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        vResult = i;
                    }
                }
                if (vResult >= 0)
                {
                    return base[vResult];
                }
                else
                {
                    throw new IndexOutOfRangeException();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Turns any exception from GetItemFromName into false, so a missing name and a null name
        /// both report false.
        /// </summary>
        public virtual bool ExistName(string pName)
        {
            bool vResult = false;
            try
            {
                this.GetItemFromName(pName);
                vResult = true;
            }
            catch
            {
                vResult = false;
            }

            return vResult;
        }
        /// <summary>
        /// Total volume of one run of the cycle: each step's Ml times its repetition count. For
        /// example, 0.1 ml × 3 plus 1 ml × 1 gives 1.3.
        /// </summary>
        public virtual double GetTotalMl()
        {
            try
            {
                double vResult = 0;
                for (int i = 0; i < this.Count; i++)
                {
                    vResult += this[i].Ml * this[i].Times;
                }
                return vResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Builds the copy through GetNewOfThis so a derived list clones to its own type, then
        /// clones each step. Add re-points each cloned step's Parent at the copy, while the copy
        /// keeps this list's Parent settings.
        /// </summary>
        public virtual object Clone()
        {
            try
            {
                IPurgeStepList vResult = this.GetNewOfThis(this._Parent, this._Name, this._AlertTimeMinutes);
                for (int i = 0; i < this.Count; i++)
                {
                    vResult.Add((IPurgeStep)this[i].Clone());
                }
                return vResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Factory hook used by Clone; derived lists override it to return their own type.
        /// </summary>
        protected virtual IPurgeStepList GetNewOfThis(IPurgeSettings pParent, string pName, int pAlertTimeMinutes)
        {
            return new PurgeStepList(pParent, pName, pAlertTimeMinutes);
        }
        /// <summary>
        /// Hides the List indexer to return the concrete PurgeStep; the cast throws for any other
        /// IPurgeStep. The setter stores the item without setting its Parent.
        /// </summary>
        public new virtual PurgeStep this[int index]
        {
            get
            {
                try
                {
                    return (PurgeStep)base[index];
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            set
            {
                base[index] = value;
            }
        }
        /// <summary>
        /// Sets Parent before adding so GetDispensingFormulaComp can reach the circuit through the
        /// step's parent chain. These overloads hide rather than override the List methods, so
        /// adding through a List&lt;IPurgeStep&gt; reference skips this assignment.
        /// </summary>
        public virtual void Add(PurgeStep item)
        {
            try
            {
                item.Parent = this;
                base.Add(item);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Rejects anything that is not a PurgeStep with InvalidCastException, so the casting
        /// indexer keeps working for every stored item.
        /// </summary>
        public new virtual void Add(IPurgeStep item)
        {
            try
            {
                if (item is PurgeStep)
                {
                    item.Parent = this;
                    base.Add(item);
                }
                else
                {
                    throw new InvalidCastException();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Same parent assignment as Add; List.Insert checks the index bounds.
        /// </summary>
        public virtual void Insert(int index, PurgeStep item)
        {
            try
            {
                item.Parent = this;
                base.Insert(index, item);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public new virtual void Insert(int index, IPurgeStep item)
        {
            try
            {
                if (item is PurgeStep)
                {
                    item.Parent = this;
                    base.Insert(index, item);
                }
                else
                {
                    throw new InvalidCastException();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Expands the cycle into a volumetric purge formula with one component per repetition, in
        /// step order. For Unblock ×3 then Purge ×1 the formula gets four components, and only the
        /// fourth has IsLastPurgeCircuitComp set. An empty cycle, or steps whose Times is 0, yield
        /// no components.
        /// </summary>
        public virtual DispensingFormula GetDispensingFormula()
        {
            try
            {
                DispensingFormula vResult = new DispensingFormula(E_DispensingType.Volumetric);
                vResult.IsPurgeFormula = true;
                for (int i = 0; i < this.Count; i++)
                {
                    for (int j = 0; j < this[i].Times; j++)
                    {
                        DispensingFormulaComp vComp = this[i].GetDispensingFormulaComp();
                        vComp.IsLastPurgeCircuitComp = (i == this.Count - 1 && j == this[i].Times - 1);
                        vResult.Add(vComp);
                    }
                }
                return vResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion Methods
    }
    #endregion PurgeStepList
    #region PurgeSettings
    /// <summary>
    /// Purge cycles of one circuit, sorted ascending by alert minutes whenever they are loaded or
    /// searched. The object's position in its parent list gives both the circuit number and the
    /// file name.
    /// </summary>
    [Serializable()]
    public class PurgeSettings : List<IPurgeStepList>, IPurgeSettings
    {
        #region Delegates
        #endregion Delegates
        #region Eventos
        #endregion Eventos
        #region Declaration, Instantiation
        /// <summary>
        /// Owner list. It supplies PurgeSettingsPath and this object's position, and its own Parent
        /// supplies the canisters and the dispensing calls.
        /// </summary>
        protected IPurgeSettingsList _Parent;

        public PurgeSettings()
            : this(null)
        {
        }
        public PurgeSettings(IPurgeSettingsList pParent)
        {
            this._Parent = pParent;
        }
        #endregion Declaration, Instantiation
        #region Properties
        [XmlIgnore()]
        public virtual IPurgeSettingsList Parent
        {
            get
            {
                return this._Parent;
            }
            set
            {
                this._Parent = value;
            }
        }

        #endregion Properties
        #region Metodos Estáticos
        #endregion Metodos Estáticos
        #region Methods
        /// <summary>
        /// Case-insensitive first match by cycle name. It throws IndexOutOfRangeException when the
        /// name is absent, which ExistName turns into false.
        /// </summary>
        public virtual IPurgeStepList GetItemFromName(string pName)
        {
            try
            {
                int vResult = -1;
                for (int i = 0; i < this.Count && vResult < 0; i++)
                {
                    if (pName.Equals(base[i].Name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        vResult = i;
                    }
                }
                if (vResult >= 0)
                {
                    return base[vResult];
                }
                else
                {
                    throw new IndexOutOfRangeException();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public virtual bool ExistName(string pName)
        {
            bool vResult = false;
            try
            {
                this.GetItemFromName(pName);
                vResult = true;
            }
            catch
            {
                vResult = false;
            }

            return vResult;
        }
        /// <summary>
        /// Retorna el indice del ciclo de purga que coincide con la ultitma fecha de purga mas cercana
        /// en el circuito actual
        /// </summary>
        /// <param name="pLastDispenseDateTime"></param>
        /// <returns></returns>
        public virtual int GetIndexFromDateTime(DateTime pLastDispenseDateTime)
        {
            try
            {
                int vResult = -1;
                if (Count > 0)
                {
                    // Sorting reorders the list in place, so returned indexes are positions in
                    // ascending alert order, and an index obtained before this call may now point
                    // at a different cycle.
                    this.Sort();
                    TimeSpan vTimeDif = DateTime.Now - pLastDispenseDateTime;
                    // Scans from the largest threshold down and stops at the first one strictly
                    // exceeded. With thresholds 720 and 4320, 1000 elapsed minutes gives 0 and
                    // 5000 gives 1; exactly 720 or anything less gives -1.
                    for (int i = Count - 1; i >= 0 && vResult < 0; i--)
                    {
                        if (vTimeDif.TotalMinutes > this[i].AlertTimeMinutes)
                        {
                            vResult = i;
                        }
                    }
                }

                return vResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// An empty list has no first cycle to fall back to, so this[0] throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public virtual IPurgeStepList GetItemFromDateTime(DateTime pLastDispenseDateTime)
        {
            try
            {
                int vIndex = GetIndexFromDateTime(pLastDispenseDateTime);
                if (vIndex < 0)
                {
                    vIndex = 0;
                }

                // Primer indice definido porque no hay canister en alarma.
                return this[vIndex];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Takes an OLE Automation date number. DateTime.FromOADate throws ArgumentException for
        /// values outside its range, and that exception propagates.
        /// </summary>
        public virtual IPurgeStepList GetItemFromDateOATime(double pLastDispenseOADateTime)
        {
            try
            {
                return this.GetItemFromDateTime(DateTime.FromOADate(pLastDispenseOADateTime));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public int GetIndexFromOADateTime(double pLastDispenseOADateTime)
        {
            try
            {
                return this.GetIndexFromDateTime(DateTime.FromOADate(pLastDispenseOADateTime));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// In alarm means some cycle's threshold has been exceeded. Any exception, such as an empty
        /// list or an out-of-range OA value in the other overload, yields false.
        /// </summary>
        public bool IsInAlarm(DateTime pLastDispenseDateTime)
        {
            bool vResult = false;
            try
            {
                vResult = (this.GetIndexFromDateTime(pLastDispenseDateTime) >= 0);
            }
            catch
            {
                vResult = false;
            }
            return vResult;
        }
        public bool IsInAlarm(double pLastDispenseOADateTime)
        {
            bool vResult = false;
            try
            {
                vResult = this.GetIndexFromOADateTime(pLastDispenseOADateTime) >= 0;
            }
            catch
            {
                vResult = false;
            }
            return vResult;
        }
        /// <summary>
        /// Clears first, so on any failure the list stays empty and false is returned; ValidateData
        /// is skipped because it sits in the same try. A missing file counts as success, and
        /// ValidateData then seeds the defaults.
        /// </summary>
        public virtual bool Load()
        {
            bool vResult = false;

            try
            {
                this.Clear();
                if (File.Exists(GetXmlFullFileName()))
                {
                    // XmlSerializer writes only the items of a collection type, not its other
                    // properties, so each cycle's Name and AlertTimeMinutes come back from the
                    // text sidecar read below.
                    System.Xml.Serialization.XmlSerializer vXMLDeSer = new System.Xml.Serialization.XmlSerializer(this.GetType());

                    TextReader reader = new StreamReader(this.GetXmlFullFileName());
                    IPurgeSettings vTmpValue = (IPurgeSettings)vXMLDeSer.Deserialize(reader);
                    reader.Close();

                    // Sidecar lines have the form Name;|Minutes and are matched to cycles by
                    // position, so "Advanced;|4320" gives the name Advanced and 4320 minutes. A
                    // line without the separator gives an empty name and 0, and an unparsable
                    // number leaves 0. Extra lines are ignored, and cycles without a line keep
                    // their deserialized values.
                    if (File.Exists(GetXmlFullFileName() + ".txt"))
                    {
                        StreamReader objectReader = new StreamReader(GetXmlFullFileName() + ".txt");
                        for (int i = 0; !objectReader.EndOfStream && i < vTmpValue.Count; i++)
                        {
                            string vLine = objectReader.ReadLine();
                            int vIndex = vLine.IndexOf(";|");
                            string vName = "";
                            int vMinutes = 0;
                            if (vIndex >= 0)
                            {
                                try
                                {
                                    vName = vLine.Substring(0, vIndex);
                                }
                                catch
                                {
                                }
                                try
                                {
                                    vMinutes = int.Parse(vLine.Substring(vIndex + 2, vLine.Length - (vIndex + 2)));
                                }
                                catch
                                {
                                }
                            }
                            vTmpValue[i].Name = vName;
                            vTmpValue[i].AlertTimeMinutes = vMinutes;
                        }
                        objectReader.Close();
                    }

                    // Copies clones into this list so every cycle's Parent is this object, then
                    // restores ascending alert order.
                    CloneInfoFrom(vTmpValue);
                    Sort();
                    vTmpValue = null;
                    vResult = true;
                }
                else
                {
                    vResult = true;
                }
                ValidateData();
            }
            catch
            {
            }


            return vResult;
        }
        /// <summary>
        /// The path comes from the parent, so with no parent this returns false without writing
        /// anything. The XML and the sidecar are both written in current list order, which is the
        /// order Load uses to pair them back up.
        /// </summary>
        public virtual bool Save()
        {
            bool vResult = false;
            try
            {
                if (this._Parent != null && this.GetXmlFullFileName() != "")
                {
                    if (!Directory.Exists(this._Parent.PurgeSettingsPath))
                    {
                        Directory.CreateDirectory(this._Parent.PurgeSettingsPath);
                    }
                    System.Xml.Serialization.XmlSerializer vXMLSer = new System.Xml.Serialization.XmlSerializer(this.GetType());
                    System.IO.TextWriter writer = new System.IO.StreamWriter(this.GetXmlFullFileName());
                    vXMLSer.Serialize(writer, this);
                    writer.Close();

                    writer = new System.IO.StreamWriter(this.GetXmlFullFileName() + ".txt");
                    for (int i = 0; i < Count; i++)
                    {
                        writer.WriteLine(this[i].Name + ";|" + this[i].AlertTimeMinutes.ToString());
                    }
                    writer.Close();
                    vResult = true;
                }
            }
            catch
            {
                vResult = false;
            }
            return vResult;
        }
        /// <summary>
        /// The name is P plus the 1-based position in the parent list, with extension .pur; the
        /// second entry gives P2.pur. Reordering the parent list therefore changes which file each
        /// settings object reads and writes. A null parent throws NullReferenceException, and an
        /// object not in the list gets P0.pur.
        /// </summary>
        public virtual string GetXmlFullFileName()
        {
            string vResult = "";
            try
            {
                vResult = System.IO.Path.Combine(this._Parent.PurgeSettingsPath, "P" + (this._Parent.IndexOf(this) + 1).ToString() + ".pur");
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return vResult;
        }
        /// <summary>
        /// Replaces the contents with clones of pSource's cycles. The cast requires each clone to
        /// be a PurgeStepList, and Add re-parents it to this object.
        /// </summary>
        public virtual void CloneInfoFrom(IPurgeSettings pSource)
        {
            try
            {
                this.Clear();
                for (int i = 0; i < pSource.Count; i++)
                {
                    this.Add((PurgeStepList)pSource[i].Clone());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Seeds two cycles when empty, already in ascending order. Normal, at 720 minutes, has a
        /// 0.1 ml unblock at speed 0 and a 0.5 ml purge at 50%, each run once (0.6 ml). Advanced,
        /// at 4320 minutes, runs the unblock three times and a 1 ml purge once (1.3 ml).
        /// </summary>
        public virtual void ValidateData()
        {
            try
            {
                if (Count == 0)
                {
                    Add(new PurgeStepList(this, "Normal", new TimeSpan(12, 0, 0)));
                    this[0].Add(new PurgeStep(this[0], "Unblock", 0.100, 0, 1));
                    this[0].Add(new PurgeStep(this[0], "Purge", 0.500, 50, 1));

                    Add(new PurgeStepList(this, "Advanced", new TimeSpan(72, 0, 0)));
                    this[1].Add(new PurgeStep(this[1], "Unblock", 0.100, 0, 3));
                    this[1].Add(new PurgeStep(this[1], "Purge", 1, 50, 1));
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 1-based position in the parent list, or -1 without a parent. PurgeStep uses it to
        /// address its dispensing component.
        /// </summary>
        [XmlIgnore()]
        public virtual int Circuit
        {
            get
            {
                try
                {
                    return (this._Parent != null ? this._Parent.IndexOf(this) + 1 : -1);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Can return -1 when no cycle is in alarm; the parameterless overload clamps that to 0.
        /// </summary>
        public int GetActualIndex(bool pReturnFirstIfNotInAlarm)
        {
            try
            {
                return GetIndexFromDateTime(GetLastDispenseDateTime());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Obtiene el indice del registro de acuerdo a la fecha del ultimo consumo del canister actual o el primero
        /// del circuito independientemente de si esta en alarma o no.
        /// </summary>
        /// <returns></returns>
        public int GetActualIndex()
        {
            try
            {
                int vResult = GetActualIndex(true);
                if (vResult < 0)
                {
                    vResult = 0;
                }

                return vResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Same selection as GetActualIndex, but returns the cycle itself.
        /// </summary>
        public IPurgeStepList GetActualItem()
        {
            try
            {
                return GetItemFromDateTime(GetLastDispenseDateTime());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public bool IsInAlarm()
        {
            try
            {
                return IsInAlarm(GetLastDispenseDateTime());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Reads the last movement of the canister on this circuit through the parent's parent.
        /// Without that chain it uses now, so elapsed time is near zero and no cycle is in alarm. A
        /// zero OA date is replaced by now in the same way.
        /// </summary>
        protected virtual DateTime GetLastDispenseDateTime()
        {
            try
            {
                DateTime vResult = DateTime.Now;
                if (this._Parent != null && this._Parent.Parent != null && this._Parent.Parent.Canisters != null)
                {
                    Canister vCanister = this._Parent.Parent.Canisters.GetItemFromCircuit(this.Circuit);
                    vResult = vCanister.LocalData.LastMovement;
                    if (vResult.ToOADate() == 0)
                    {
                        vResult = DateTime.Now;
                    }
                }
                return vResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Hides List.Sort and orders by Compare, ascending by alert minutes. List.Sort is not
        /// stable, so cycles with equal minutes may swap places.
        /// </summary>
        public new void Sort()
        {
            try
            {
                this.Sort(this.Compare);
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }
        public virtual int Compare(IPurgeStepList x, IPurgeStepList y)
        {
            return x.AlertTimeMinutes.CompareTo(y.AlertTimeMinutes);
        }
        /// <summary>
        /// Creates the copy through GetNewOfThis with the same parent, then adds a clone of each
        /// cycle.
        /// </summary>
        public virtual object Clone()
        {
            try
            {
                IPurgeSettings vResult = this.GetNewOfThis(this._Parent);
                for (int i = 0; i < this.Count; i++)
                {
                    vResult.Add((IPurgeStepList)this[i].Clone());
                }
                return vResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        protected virtual IPurgeSettings GetNewOfThis(IPurgeSettingsList pParent)
        {
            return new PurgeSettings(pParent);
        }
        /// <summary>
        /// Casts to PurgeStepList; the setter stores the item without setting its Parent.
        /// </summary>
        public new virtual PurgeStepList this[int index]
        {
            get
            {
                try
                {
                    return (PurgeStepList)base[index];
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            set
            {
                base[index] = value;
            }
        }
        /// <summary>
        /// Sets Parent before adding so the cycle's steps can reach Circuit. As in PurgeStepList,
        /// adding through a List&lt;IPurgeStepList&gt; reference bypasses this assignment.
        /// </summary>
        public virtual void Add(PurgeStepList item)
        {
            try
            {
                item.Parent = this;
                base.Add(item);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Only PurgeStepList instances are accepted, so the casting indexer keeps working for
        /// every stored item.
        /// </summary>
        public new virtual void Add(IPurgeStepList item)
        {
            try
            {
                if (item is PurgeStepList)
                {
                    item.Parent = this;
                    base.Add(item);
                }
                else
                {
                    throw new InvalidCastException();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public virtual void Insert(int index, PurgeStepList item)
        {
            try
            {
                item.Parent = this;
                base.Insert(index, item);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public new virtual void Insert(int index, IPurgeStepList item)
        {
            try
            {
                if (item is PurgeStepList)
                {
                    item.Parent = this;
                    base.Insert(index, item);
                }
                else
                {
                    throw new InvalidCastException();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Uses the current cycle, falling back to index 0 when none is in alarm.
        /// </summary>
        public virtual DispensingFormula GetDispensingFormula()
        {
            try
            {
                return GetDispensingFormula(GetActualIndex());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// An out-of-range Index throws from the indexer.
        /// </summary>
        public virtual DispensingFormula GetDispensingFormula(int Index)
        {
            try
            {
                return this[Index].GetDispensingFormula();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Defaults to the controlled path and the current cycle.
        /// </summary>
        public bool Purge()
        {
            return Purge(true);
        }
        public bool Purge(int Index)
        {
            return Purge(true, Index);
        }
        public bool Purge(bool pControlFormula)
        {
            bool vResult = false;
            try
            {
                vResult = Purge(pControlFormula, GetActualIndex());
            }
            catch
            {
                vResult = false;
            }
            return vResult;
        }
        /// <summary>
        /// With pControlFormula, the formula goes through ControlAndDispenseFormula with a count of
        /// 1 and the first report is taken; an empty result is treated as an interruption by the
        /// user. Otherwise the formula is dispensed directly. Only an Ok result returns true, and
        /// any exception, such as a missing parent chain, returns false.
        /// </summary>
        public bool Purge(bool pControlFormula, int pIndex)
        {
            bool vResult = false;
            try
            {
                DispensingFormulaReport vReport;
                if (pControlFormula)
                {
                    ControlAndDispenseFormulaArgs vArgs = new ControlAndDispenseFormulaArgs(GetDispensingFormula(pIndex), 1);
                    ControlAndDispenseFormulaResult vDispenseResult = this._Parent.Parent.ControlAndDispenseFormula(vArgs);
                    if (vDispenseResult.Count > 0)
                    {
                        vReport = vDispenseResult[0];
                    }
                    else
                    {
                        vReport = new DispensingFormulaReport(vArgs.Formula);
                        vReport.eResult = E_DispenseResult.InterruptedByUser;
                    }
                }
                else
                {
                    vReport = this._Parent.Parent.DispenseFormula(GetDispensingFormula(pIndex));
                }
                vResult = (vReport.eResult == E_DispenseResult.Ok);
            }
            catch
            {
                vResult = false;
            }
            return vResult;
        }
        #endregion Methods
    }
    #endregion PurgeSettings
}
