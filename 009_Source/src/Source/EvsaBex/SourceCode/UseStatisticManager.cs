/*
 * Totals per-code use (millilitres, grams and use count) in a collection keyed by upper-cased
 * code, and can also split the same totals by customer folder. AddUse updates or creates the item
 * for a code. When customer management is on and the period has a non-empty FolderName, AddUse
 * repeats the add in a child UseStatisticCollection stored under that folder in a
 * CustomerUseStatisticCollection. Children are built with customer management off, so the split
 * never goes deeper than one level. GetFilteredStatistics returns the matching items plus filtered
 * per-customer children, and FindLinkedCustomers attaches a LogCustomer to each child for display.
 */
using System;
using System.Collections.Generic;
using SelbeBex;

namespace EvsaBex
{
    /// <summary>
    /// Keys are item codes upper-cased, so any casing of a code reaches the same item. Adding a
    /// second item whose code differs only in case throws from the base Add.
    /// </summary>
    public class UseStatisticCollection : System.Collections.ObjectModel.KeyedCollection<string, UseStatisticItem>, ICloneable
    {
        /// <summary>
        /// Turns customer management on and leaves the folder name empty; Clone relies on this
        /// constructor and then overwrites the fields.
        /// </summary>
        public UseStatisticCollection()
            : this(true)
        {
        }

        /// <summary>
        /// Identifies a per-customer child; it stays empty on the top-level collection unless it is
        /// set.
        /// </summary>
        private string _CustomerFolderName = "";
        /// <summary>
        /// When true, AddUse also records each use under the period's customer folder.
        /// </summary>
        bool _ManageCustomers = true;
        public UseStatisticCollection(bool pManageCustomers)
        {
            _ManageCustomers = pManageCustomers;
        }

        /// <summary>
        /// Per-customer children are built through this overload, which turns customer management
        /// off so a child never splits further.
        /// </summary>
        public UseStatisticCollection(string pCustomerFolderName)
            : this(pCustomerFolderName, false)
        { 
        }
        public UseStatisticCollection(string pCustomerFolderName, bool pManageCustomers)
        {
            _CustomerFolderName = pCustomerFolderName;
            _ManageCustomers = pManageCustomers;
        }

        /// <summary>
        /// Upper-casing here, in IndexOf and in the indexer keeps lookups case-insensitive; for
        /// example "ab1" and "AB1" both map to the key "AB1".
        /// </summary>
        protected override string GetKeyForItem(UseStatisticItem item)
        {
            return item.Code.ToUpper();
        }
        /// <summary>
        /// The keyed lookup throws for a missing code, and the catch turns that, or any other
        /// exception such as a null code, into -1.
        /// </summary>
        public int IndexOf(string pCode)
        {
            try
            {
                UseStatisticItem aItem = this[pCode.ToUpper()];
                return this.IndexOf(aItem);
            }
            catch { return -1; }
        }
        /// <summary>
        /// Because IndexOf swallows its own errors, an unknown or null code gives false here rather
        /// than an exception.
        /// </summary>
        public bool ExistKey(string pCode)
        {
            try
            {
                return (this.IndexOf(pCode) >= 0);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Hides the base indexer so callers can use any casing. The setter only replaces an
        /// existing entry at its position; for an unknown code it throws KeyNotFoundException
        /// instead of adding an item.
        /// </summary>
        public new UseStatisticItem this[string pCode]
        {
            get { return base[pCode.ToUpper()]; }
            set
            {
                try
                {
                    int aIndex = this.IndexOf(pCode);
                    if (aIndex >= 0)
                    {
                        base[aIndex] = value;
                    }
                    else
                        throw new KeyNotFoundException();
                }
                catch (Exception exc)
                {
                    throw exc;
                }
            }
        }

        /// <summary>
        /// Prefers the linked customer's name, falls back to the folder name, and returns "Unknown
        /// customer" when the chosen text is empty.
        /// </summary>
        public string CustomerViewString
        {
            get
            {
                try
                {
                    string aResult = "";
                    if (_LinkedCustomer != null)
                    {
                        aResult = _LinkedCustomer.CustomerName;
                    }
                    else
                    {
                        aResult = _CustomerFolderName;
                    }
                    if (aResult == "") aResult = "Unknown customer";
                    return aResult;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }
        public bool ManageCustomers
        {
            get { return _ManageCustomers; }
            set { _ManageCustomers = value; }
        }

        /// <summary>
        /// Set on per-customer children by FindLinkedCustomers; Clone shares this reference rather
        /// than copying it.
        /// </summary>
        private LogCustomer _LinkedCustomer;
        public LogCustomer LinkedCustomer
        {
            get { return _LinkedCustomer; }
            set { _LinkedCustomer = value; }
        }

        /// <summary>
        /// Stays null until AddUse first records a use that has a customer folder, and always stays
        /// null when customer management is off.
        /// </summary>
        private CustomerUseStatisticCollection _CustomersUse;
        public CustomerUseStatisticCollection CustomersUse
        {
            get { return _CustomersUse; }
            set { _CustomersUse = value; }
        }

        public string CustomerFolderName
        {
            get { return _CustomerFolderName; }
            set { _CustomerFolderName = value; }
        }

        /// <summary>
        /// This total and the two below are recomputed on every read by walking all items; an empty
        /// collection gives 0.
        /// </summary>
        public double TotMl
        {
            get
            {
                try
                {
                    double aTotMl = 0;
                    foreach (UseStatisticItem item in this)
                    {
                        aTotMl += item.QtyMl;
                    }
                    return aTotMl;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }
        public double TotG
        {
            get
            {
                try
                {
                    double aTotG = 0;
                    foreach (UseStatisticItem item in this)
                    {
                        aTotG += item.QtyG;
                    }
                    return aTotG;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }
        public int TotUses
        {
            get
            {
                try
                {
                    int aTotUses = 0;
                    foreach (UseStatisticItem item in this)
                    {
                        aTotUses += item.UseCount;
                    }
                    return aTotUses;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// The overloads chain: this one records a single use, the next one treats quantities as
        /// per use, and the last one does the work.
        /// </summary>
        public void AddUse(string pCode, double pMl, double pG, LogPeriod pFile)
        {
            try
            {
                AddUse(pCode, pMl, pG, 1, pFile);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public void AddUse(string pCode, double pMl, double pG, int pUses, LogPeriod pFile)
        {
            try
            {
                AddUse(pCode, pMl, pG, pUses, pFile, true);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public void AddUse(string pCode, double pMl, double pG, int pUses, LogPeriod pFile, bool pQuantityPerOneUse)
        {
            try
            {
                // An empty code is ignored completely, so nothing is counted either here or under
                // the customer.
                if (pCode != "")
                {
                    UseStatisticItem aItem = null;
                    // For a new code the indexer throws, and the catch creates the item from these
                    // quantities instead of updating an existing one.
                    try
                    {
                        aItem = this[pCode];
                        aItem.AddUse(pMl, pG, pUses, pQuantityPerOneUse);
                    }
                    catch
                    {
                        aItem = new UseStatisticItem(pCode, pMl, pG, pUses, pQuantityPerOneUse);
                        this.Add(aItem);
                    }
                    // Example: AddUse("AB1", 10, 12, p) with p.FolderName "shopA" updates the
                    // top-level item AB1 and also the item AB1 in the child keyed "SHOPA".
                    if (_ManageCustomers && pFile != null)
                    {
                        string aCustomerFolderName = pFile.FolderName;
                        if (aCustomerFolderName != "")
                        {
                            // The split collection is created lazily on the first use that has a
                            // customer folder.
                            if (_CustomersUse == null) _CustomersUse = new CustomerUseStatisticCollection();
                            if (!_CustomersUse.ExistKey(aCustomerFolderName))
                            {
                                // The folder-name constructor turns customer management off in the
                                // new child.
                                _CustomersUse.Add(new UseStatisticCollection(aCustomerFolderName));
                            }
                            // The null period and the child's disabled flag stop recursion after
                            // one level. pUses and pQuantityPerOneUse are forwarded so the child
                            // totals add up the same way as the parent's.
                            _CustomersUse[aCustomerFolderName].AddUse(pCode, pMl, pG, pUses, null, pQuantityPerOneUse);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The constructor copies the folder name, linked customer and management flag into the
        /// result. Matching items are added as the same objects, not copies, so changing a filtered
        /// item also changes this collection.
        /// </summary>
        public FilteredUseStatisticCollection GetFilteredStatistics(string pFilter, E_FilterType pType)
        {
            try
            {
                FilteredUseStatisticCollection aResult = new FilteredUseStatisticCollection(pFilter, pType, this);
                foreach (UseStatisticItem item in this)
                {
                    if (this.IsFilterMatched(item.Code, pFilter, pType))
                    {
                        aResult.Add(item);
                    }
                }
                // Each customer child is filtered recursively, and customers with no matching code
                // are removed. If none are left, CustomersUse is set to null rather than left
                // empty.
                if (_CustomersUse != null)
                {
                    aResult.CustomersUse = new CustomerUseStatisticCollection();
                    foreach (UseStatisticCollection aCustomerUse in _CustomersUse)
                    {
                        aResult.CustomersUse.Add(aCustomerUse.GetFilteredStatistics(pFilter, pType));
                    }
                    aResult.CustomersUse.RemoveEmptyItems();
                    if (aResult.CustomersUse.Count == 0) aResult.CustomersUse = null;
                }
                return aResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Looks up each child's folder name through GetFromLocalFolderName and stores the result
        /// as its linked customer; without a customer split it does nothing.
        /// </summary>
        public void FindLinkedCustomers(LogCustomerList pCustomers)
        {
            try
            {
                if (_CustomersUse != null)
                {
                    foreach (UseStatisticCollection item in _CustomersUse)
                    {
                        item.LinkedCustomer = pCustomers.GetFromLocalFolderName(item.CustomerFolderName);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// All three modes ignore case. For example, code "AB12" with filter "ab" matches StartWith
        /// and ContainWord but not FullWord. An unlisted type, or an exception such as one from a
        /// null code, gives false.
        /// </summary>
        private bool IsFilterMatched(string pCode, string pFilter, E_FilterType pType)
        {
            bool aResult = false;
            try
            {
                switch (pType)
                {
                    case E_FilterType.FullWord: aResult = pCode.Equals(pFilter, StringComparison.OrdinalIgnoreCase); break;
                    case E_FilterType.StartWith: aResult = (pCode.StartsWith(pFilter, StringComparison.OrdinalIgnoreCase)); break;
                    case E_FilterType.ContainWord: aResult = (pCode.ToUpper().Contains(pFilter.ToUpper())); break;
                }
            }
            catch { aResult = false; }
            return aResult;
        }
        /// <summary>
        /// Clones items and the per-customer children but shares the linked customer. The result is
        /// always a plain UseStatisticCollection, so cloning a filtered collection drops its filter
        /// and type.
        /// </summary>
        public object Clone()
        {
            UseStatisticCollection aClone;
            try
            {
                aClone = new UseStatisticCollection();
                foreach (UseStatisticItem item in this)
                {
                    aClone.Add((UseStatisticItem)item.Clone());
                }
                aClone._CustomerFolderName = _CustomerFolderName;
                aClone._LinkedCustomer = _LinkedCustomer;
                aClone._ManageCustomers = _ManageCustomers;
                if (_CustomersUse != null)
                {
                    aClone._CustomersUse = (CustomerUseStatisticCollection)_CustomersUse.Clone();
                }
                return aClone;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Chooses the match rule used in IsFilterMatched.
        /// </summary>
        public enum E_FilterType
        {
            FullWord,
            StartWith,
            ContainWord
        }
    }

    /// <summary>
    /// Keeps the filter text and mode that produced it alongside the matching items.
    /// </summary>
    public class FilteredUseStatisticCollection : UseStatisticCollection
    { 
        UseStatisticCollection.E_FilterType _Type;
        string _Filter = "";
        public FilteredUseStatisticCollection()
        { 
        }
        public FilteredUseStatisticCollection(string pFilter, UseStatisticCollection.E_FilterType pType)
            : this(pFilter, pType, null)
        { 
        }
        /// <summary>
        /// Without a source collection, the base parameterless constructor leaves customer
        /// management on and the folder name empty.
        /// </summary>
        public FilteredUseStatisticCollection(string pFilter, UseStatisticCollection.E_FilterType pType, UseStatisticCollection pBaseClass)
        {
            _Filter = pFilter;
            _Type = pType;
            if (pBaseClass != null)
            {
                this.CustomerFolderName = pBaseClass.CustomerFolderName;
                this.LinkedCustomer = pBaseClass.LinkedCustomer;
                this.ManageCustomers = pBaseClass.ManageCustomers;
            }
        }

        public string Filter
        {
            get { return _Filter; }
            set { _Filter = value; }
        }
        public UseStatisticCollection.E_FilterType Type
        {
            get { return _Type; }
            set { _Type = value; }
        }
    }
    /// <summary>
    /// Holds per-customer children keyed by upper-cased CustomerFolderName, with the same
    /// case-insensitive IndexOf, ExistKey and indexer rules as UseStatisticCollection.
    /// </summary>
    public class CustomerUseStatisticCollection : System.Collections.ObjectModel.KeyedCollection<string, UseStatisticCollection>, ICloneable
    {
        /// <summary>
        /// The key is read when a child is added, so changing CustomerFolderName afterwards does
        /// not re-key the child.
        /// </summary>
        protected override string GetKeyForItem(UseStatisticCollection item)
        {
            return item.CustomerFolderName.ToUpper();
        }
        public int IndexOf(string pCustomerFoderName)
        {
            try
            {
                UseStatisticCollection aItem = this[pCustomerFoderName.ToUpper()];
                return this.IndexOf(aItem);
            }
            catch { return -1; }
        }
        public bool ExistKey(string pCustomerFoderName)
        {
            try
            {
                return (this.IndexOf(pCustomerFoderName) >= 0);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        public new UseStatisticCollection this[string pCustomerFoderName]
        {
            get { return base[pCustomerFoderName.ToUpper()]; }
            set
            {
                try
                {
                    int aIndex = this.IndexOf(pCustomerFoderName);
                    if (aIndex >= 0)
                    {
                        base[aIndex] = value;
                    }
                    else
                        throw new KeyNotFoundException();
                }
                catch (Exception exc)
                {
                    throw exc;
                }
            }
        }
        /// <summary>
        /// Walks backwards so that RemoveAt does not shift the indices still to be visited. A child
        /// counts as empty when it holds no items, whatever its own customer split holds.
        /// </summary>
        public void RemoveEmptyItems()
        {
            try
            {
                for(int i = Count - 1; i >= 0; i--)
                {
                    if (base[i].Count == 0) RemoveAt(i);
                }
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Deep-copies each child through UseStatisticCollection.Clone.
        /// </summary>
        public object Clone()
        {
            CustomerUseStatisticCollection aClone;
            try
            {
                aClone = new CustomerUseStatisticCollection();
                foreach (UseStatisticCollection item in this)
                {
                    aClone.Add((UseStatisticCollection)item.Clone());
                }
                return aClone;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
