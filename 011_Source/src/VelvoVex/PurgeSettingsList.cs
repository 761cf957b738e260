/*
 * Holds one purge-settings item per canister and uses them to load, save and size the set, report
 * which canisters are in alarm, and build volumetric purge formulas. Those formulas go to the
 * parent dispenser either through its control-and-dispense call or through a direct dispense.
 * Items added through the typed Add and Insert overloads get their Parent set to this list, and
 * those overloads reject anything that is not a PurgeSettings. Canister indexes are zero-based
 * internally, while GetItemFromCircuit and PurgeCanisterList take one-based numbers. The purge
 * methods report failure by returning false rather than throwing.
 */
using System;
using System.Collections.Generic;
using SelbeBex;

namespace VelvoVex
{
    /// <summary>
    /// Summary description for PurgeSettingsList.
    /// </summary>
    [Serializable()]
    public class PurgeSettingsList : List<IPurgeSettings>, IPurgeSettingsList
    {
        /// <summary>
        /// The dispenser that supplies DataPath, Canisters, ManageCanisters and the dispense calls.
        /// It is null after the parameterless constructor, so PurgeSettingsPath and
        /// GetDispensingFormula throw until it is set, and the purge methods return false.
        /// </summary>
        protected VDispenser _Parent;

        #region Constructors
        /// <summary>
        /// Chains to the parent constructor with null, so the list starts empty and has no parent.
        /// </summary>
        public PurgeSettingsList()
            : this(null)
        {
        }
        public PurgeSettingsList(VDispenser pParent)
        {
            _Parent = pParent;
        }
        public PurgeSettingsList(VDispenser pParent, int pNumberOfCircuits)
        {
            try
            {
                _Parent = pParent;
                // Passes false so nothing is saved before the resize; InitPurgeSettings ends by
                // loading every item, and its boolean result is ignored here.
                this.InitPurgeSettings(pNumberOfCircuits, false);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region Methods
        public virtual VDispenser Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }
        public virtual string PurgeSettingsPath
        {
            get
            {
                try
                {
                    // Settings live in a "Settings" subfolder of the parent's DataPath; a null
                    // parent makes this throw.
                    return System.IO.Path.Combine(_Parent.DataPath, "Settings");
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }
        /// <summary>
        /// Load all PurgeSettings items.
        /// </summary>
        public virtual bool LoadAll()
        {
            bool retVal = false;
            try
            {
                // Starts true, and any item whose Load fails turns it false while the loop
                // continues, so the remaining items still load. An exception stops the loop and
                // yields false; an empty list yields true.
                retVal = true;
                for (int i = 0; i < this.Count; i++)
                {
                    if (!base[i].Load())
                        retVal = false;
                }
            }
            catch
            {
                retVal = false;
            }
            return retVal;
        }
        /// <summary>
        /// Save all PurgeSettings items.
        /// </summary>
        public virtual bool SaveAll()
        {
            bool retVal = false;
            try
            {
                // Same pattern as LoadAll: one failed Save makes the result false without stopping
                // the other saves.
                retVal = true;
                for (int i = 0; i < this.Count; i++)
                {
                    if (!base[i].Save())
                        retVal = false;
                }
            }
            catch
            {
                retVal = false;
            }
            return retVal;
        }
        public virtual bool LoadAll(int pNumberOfCanisters)
        {
            try
            {
                // Returns true only when both the resize (which loads internally) and this further
                // LoadAll succeed.
                bool retVal = this.InitPurgeSettings(pNumberOfCanisters);
                if (retVal)
                    retVal = this.LoadAll();
                return retVal;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Updates the current list to make it contain a number of canisters
        /// equals to the one specified in the pNumberOfCanisters parameter.
        /// </summary>
        /// <remarks>It returns a boolean value indicating the success of the method</remarks>
        public virtual bool InitPurgeSettings(int pNumberOfCanisters)
        {
            // The one-argument form saves existing items before resizing.
            return this.InitPurgeSettings(pNumberOfCanisters, true);
        }
        public virtual bool InitPurgeSettings(int pNumberOfCanisters, bool pSave)
        {
            bool retVal = false;
            try
            {
                // Saving first persists items that a shrink is about to drop; the SaveAll result
                // is ignored. For example, with Count 12 and 10 requested, all 12 are saved,
                // indexes 11 and 10 are removed, and the remaining 10 are loaded.
                if (pSave && this.Count > 0)
                    this.SaveAll();
                if (this.Count < pNumberOfCanisters)
                {
                    // Growing from 8 to 12 appends four default PurgeSettings at indexes 8 to 11,
                    // each parented through Add().
                    for (int i = this.Count; i < pNumberOfCanisters; i++)
                        this.Add();
                }
                else
                {
                    // Removes from the end backwards so lower indexes stay valid. A request of
                    // zero empties the list; a negative request reaches RemoveAt(-1), which
                    // throws, so the method returns false after removing every item.
                    for (int i = this.Count - 1; i >= pNumberOfCanisters; i--)
                        this.RemoveAt(i);
                }
                // The resize result is the load result, so it is true only when every remaining
                // item loads.
                retVal = LoadAll();
            }
            catch
            {
                retVal = false;
            }
            return retVal;
        }
        /// <summary>
        /// Returns one item of the collection given his associated circuit
        /// </summary>
        /// <remarks>The method uses the circuit number in order to locate the requested PurgeSettings</remarks>
        /// <param name="pCircuit">Circuit ID related to the requested item.</param>
        public virtual IPurgeSettings GetItemFromCircuit(int pCircuit)
        {
            try
            {
                // Circuits are one-based: circuit 1 is index 0. Circuit 0 or a circuit above Count
                // throws ArgumentOutOfRangeException.
                return this[pCircuit - 1];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public virtual List<int> GetInAlarmList()
        {
            try
            {
                // Collects zero-based indexes of items whose IsInAlarm is true.
                List<int> Items = new List<int>();
                for (int i = 0; i < this.Count; i++)
                {
                    bool add = true;
                    // When the parent and its canisters are known, canisters marked as not
                    // associated are skipped; without a parent every in-alarm item is listed.
                    // Canisters is read at the same position, so it needs at least as many entries
                    // as this list.
                    if (_Parent != null && _Parent.Canisters != null)
                        add = !_Parent.Canisters[i].Association.IsNotAssociated;
                    if (add && this[i].IsInAlarm())
                        Items.Add(i);
                }
                return Items;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region List methods Overrides

        public virtual new void Add()
        {
            // Goes through the typed Add so the new item's Parent is set.
            this.Add(new PurgeSettings());
        }
        /// <summary>
        /// Hides the List indexer and casts every item to PurgeSettings, so any other
        /// IPurgeSettings type stored here throws InvalidCastException on read. The setter stores
        /// the value without setting its Parent.
        /// </summary>
        public new virtual PurgeSettings this[int index]
        {
            get
            {
                try
                {
                    return ((PurgeSettings)base[index]);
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
        public new virtual void Add(PurgeSettings item)
        {
            try
            {
                // Parent is set before storing so the item can reach this list, and through it the
                // dispenser.
                item.Parent = this;
                base.Add(item);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public new virtual void Add(IPurgeSettings item)
        {
            try
            {
                // Other IPurgeSettings implementations are rejected with InvalidCastException,
                // which keeps the cast in the indexer valid for items added this way.
                if (item is PurgeSettings)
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
        public new virtual void Insert(int index, PurgeSettings item)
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
        public new virtual void Insert(int index, IPurgeSettings item)
        {
            try
            {
                if (item is PurgeSettings)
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
        #endregion

        #region Dispensing functions
        public virtual DispensingFormula GetDispensingFormula(bool pOnlyInAlarm)
        {
            try
            {
                // Builds one volumetric formula flagged as a purge and appends each eligible
                // item's own formula lines in list order.
                DispensingFormula formula = new DispensingFormula(E_DispensingType.Volumetric);
                formula.IsPurgeFormula = true;
                for (int i = 0; i < this.Count; i++)
                {
                    bool canister = true;
                    // Reads _Parent without a null check, unlike GetInAlarmList. When
                    // ManageCanisters is false, association is ignored and every canister is
                    // eligible.
                    if (_Parent.ManageCanisters)
                        canister = !_Parent.Canisters[i].Association.IsNotAssociated;
                    if (canister)
                    {
                        // Example: with three associated canisters of which only index 1 is in
                        // alarm, true adds only item 1's lines and false adds all three.
                        if (pOnlyInAlarm)
                            canister = this[i].IsInAlarm();
                        else
                            canister = true;
                    }
                    if (canister)
                        formula.AddRange(this[i].GetDispensingFormula());
                }
                // The hook runs after assembly, so a subclass can change the formula in place
                // before it is returned; the base version does nothing.
                this.OnOptimizingPurgingFormula(formula);
                return formula;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public bool PurgeAll(bool pOnlyInAlarm)
        {
            return this.PurgeAll(pOnlyInAlarm, true);
        }
        public bool PurgeAll(bool pOnlyInAlarm, bool pControlFormula)
        {
            bool retVal = false;
            try
            {
                DispensingFormulaReport info;
                // The control path wraps the formula in ControlAndDispenseFormulaArgs. An empty
                // formula counts as Ok without contacting the dispenser, so nothing to purge
                // returns true.
                if (pControlFormula)
                {
                    ControlAndDispenseFormulaArgs cdArgs = new ControlAndDispenseFormulaArgs(GetDispensingFormula(pOnlyInAlarm), 1);
                    if (cdArgs.Formula.Count > 0)
                    {
                        ControlAndDispenseFormulaResult cdInfo = _Parent.ControlAndDispenseFormula(cdArgs);
                        // An empty result list is treated as InterruptedByUser, which makes the
                        // purge return false.
                        if (cdInfo.Count > 0)
                            info = cdInfo[0];
                        else
                        {
                            info = new DispensingFormulaReport(cdArgs.Formula);
                            info.eResult = E_DispenseResult.InterruptedByUser;
                        }
                    }
                    else
                    {
                        info = new DispensingFormulaReport(cdArgs.Formula);
                        info.eResult = E_DispenseResult.Ok;
                    }
                }
                else
                {
                    // The direct path sends the formula without first checking whether it is
                    // empty.
                    info = _Parent.DispenseFormula(GetDispensingFormula(pOnlyInAlarm));
                }
                retVal = (info.eResult == E_DispenseResult.Ok);
            }
            catch
            {
                // Any exception, including a missing parent or a canister list shorter than this
                // list, is reported as false.
                retVal = false;
            }
            return retVal;
        }
        public bool PurgeColorant(string pColorantCode)
        {
            return PurgeColorant(pColorantCode, true);
        }
        public bool PurgeColorant(string pColorantCode, bool pControlFormula)
        {
            bool retVal = false;
            try
            {
                // The parent's canisters resolve the code to indexes that are used directly as
                // zero-based positions in this list.
                List<int> pList = _Parent.Canisters.GetAssociatedCanisters(pColorantCode);
                retVal = this.PurgeCanisterIndexList(pList, pControlFormula);
            }
            catch
            {
                retVal = false;
            }
            return retVal;
        }
        public bool PurgeColorant(int pColorantID)
        {
            return PurgeColorant(pColorantID, true);
        }
        public bool PurgeColorant(int pColorantID, bool pControlFormula)
        {
            bool retVal = false;
            try
            {
                List<int> pList = _Parent.Canisters.GetAssociatedCanisters(pColorantID);
                retVal = this.PurgeCanisterIndexList(pList, pControlFormula);
            }
            catch
            {
                retVal = false;
            }

            return retVal;
        }
        public bool PurgeColorant(string pColorantCodeDescription, bool pSearchByCode, bool pSearchByDescription)
        {
            return PurgeColorant(pColorantCodeDescription, pSearchByCode, pSearchByDescription, true);
        }
        public bool PurgeColorant(string pColorantCodeDescription, bool pSearchByCode, bool pSearchByDescription, bool pControlFormula)
        {
            bool retVal = false;
            try
            {
                List<int> pList = _Parent.Canisters.GetAssociatedCanisters(pColorantCodeDescription, pSearchByCode, pSearchByDescription);
                retVal = this.PurgeCanisterIndexList(pList, pControlFormula);
            }
            catch
            {
                retVal = false;
            }
            return retVal;
        }
        public bool PurgeCanisterList(List<int> pCanisters)
        {
            return PurgeCanisterList(pCanisters, true);
        }
        public bool PurgeCanisterList(List<int> pCanisters, bool pControlFormula)
        {
            bool retVal = false;
            try
            {
                // Converts one-based canister numbers to list indexes, so [1, 4] becomes [0, 3]. A
                // canister number of 0 becomes -1, which makes the indexer throw and the method
                // return false.
                List<int> correctedList = new List<int>();
                for (int i = 0; i < pCanisters.Count; i++)
                    correctedList.Add(pCanisters[i] - 1);
                retVal = this.PurgeCanisterIndexList(correctedList, pControlFormula);
            }
            catch
            {
                retVal = false;
            }
            return retVal;
        }
        public bool PurgeColorantList(List<int> pColorantIDs)
        {
            return PurgeColorantList(pColorantIDs, true);
        }
        public bool PurgeColorantList(List<int> pColorantIDs, bool pControlFormula)
        {
            bool retVal = false;
            try
            {
                List<int> correctedList = new List<int>();
                // Index lists for all colorants are concatenated without removing duplicates, so a
                // canister matched by two colorants contributes its formula twice. Null or empty
                // lookups are skipped.
                for (int i = 0; i < pColorantIDs.Count; i++)
                {
                    List<int> addList = _Parent.Canisters.GetAssociatedCanisters(pColorantIDs[i]);
                    if (addList != null && addList.Count > 0)
                        correctedList.AddRange(addList);
                }
                retVal = this.PurgeCanisterIndexList(correctedList, pControlFormula);
            }
            catch
            {
                retVal = false;
            }
            return retVal;
        }
        public bool PurgeColorantList(List<string> pColorantCodes, bool pSearchByCode, bool pSearchByDescription)
        {
            return PurgeColorantList(pColorantCodes, pSearchByCode, pSearchByDescription, true);
        }
        public bool PurgeColorantList(List<string> pColorantCodes, bool pSearchByCode, bool pSearchByDescription, bool pControlFormula)
        {
            bool retVal = false;
            try
            {
                List<int> correctedList = new List<int>();
                for (int i = 0; i < pColorantCodes.Count; i++)
                {
                    // Same as the ID version, with each code matched by code, by description, or
                    // both, according to the flags.
                    List<int> addList = _Parent.Canisters.GetAssociatedCanisters(pColorantCodes[i], pSearchByCode, pSearchByDescription);
                    if (addList != null && addList.Count > 0)
                        correctedList.AddRange(addList);
                }
                retVal = this.PurgeCanisterIndexList(correctedList, pControlFormula);
            }
            catch
            {
                retVal = false;
            }
            return retVal;
        }
        /// <summary>
        /// Unlike GetDispensingFormula, this ignores association and alarm state and purges exactly
        /// the listed indexes.
        /// </summary>
        private bool PurgeCanisterIndexList(List<int> pList, bool pControlFormula)
        {
            bool retVal = false;
            try
            {
                // A null list, an empty list, and a formula that is empty after optimization all
                // return false, whereas PurgeAll treats an empty formula as success.
                if (pList != null)
                {
                    if (pList.Count > 0)
                    {
                        DispensingFormulaReport info;
                        DispensingFormula formula = new DispensingFormula(E_DispensingType.Volumetric);
                        formula.IsPurgeFormula = true;
                        for (int i = 0; i < pList.Count; i++)
                            formula.AddRange(this[pList[i]].GetDispensingFormula());
                        // The hook runs before the empty check, so a subclass that removes every
                        // line cancels the purge and makes it return false.
                        this.OnOptimizingPurgingFormula(formula);

                        if (formula.Count > 0)
                        {
                            if (pControlFormula)
                            {
                                ControlAndDispenseFormulaArgs cdArgs = new ControlAndDispenseFormulaArgs(formula, 1);
                                ControlAndDispenseFormulaResult cdInfo = _Parent.ControlAndDispenseFormula(cdArgs);
                                // As in PurgeAll, an empty control-and-dispense result is recorded
                                // as InterruptedByUser and gives false.
                                if (cdInfo.Count > 0)
                                    info = cdInfo[0];
                                else
                                {
                                    info = new DispensingFormulaReport(cdArgs.Formula);
                                    info.eResult = E_DispenseResult.InterruptedByUser;
                                }
                            }
                            else
                            {
                                info = _Parent.DispenseFormula(formula);
                            }
                            retVal = (info.eResult == E_DispenseResult.Ok);
                        }
                        else
                        {
                            retVal = false;
                        }
                    }
                    else
                    {
                        retVal = false;
                    }
                }
            }
            catch
            {
                retVal = false;
            }
            return retVal;
        }
        /// <summary>
        /// Extension point called with the assembled purge formula before it is returned or sent;
        /// the base version leaves the formula unchanged.
        /// </summary>
        protected virtual void OnOptimizingPurgingFormula(DispensingFormula pPurgeFormula)
        {
        }
        #endregion
    }
}
