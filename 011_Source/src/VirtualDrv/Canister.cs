/*
 * Models one dispenser canister, identified by a one-based circuit number in an owning
 * CanisterList, and groups its settings, runtime level data and colorant association, each created
 * with the canister as owner. When the settings mark it as a linked secondary, the LocalData and
 * Association properties forward reads and writes to the canister at LinkedCanisterIndex in the
 * same list, so linked canisters share level and colorant while settings stay separate. Load and
 * Save handle the three parts in a fixed order and stop at the first failure, always on the
 * canister's own parts. GetXmlPath and GetXmlFullFileName turn the list's DataPath and the circuit
 * into the per-part file names the parts persist to.
 */
using System;
using SelbeBex;

namespace VelvoVex
{
    /// <summary>
    /// Classe per la gestione di ogni singolo Canister del Dispenser
    /// </summary>
    [Serializable]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.Guid("1D811AE8-E51A-6911-911E-E72A2114F938")]
    public class Canister        // v.1.1.0.0
         : ComCanisterInterface  // v.1.1.0.0
        , ICloneable
    {
        /// <summary>
        /// Creates a canister with no owning list and circuit 0; CanisterList.Add later sets the
        /// owner and, because the circuit is not positive, numbers it Count + 1.
        /// </summary>
        public Canister()
            : this(null, 0)
        {

        }

        /// <summary>
        /// Leaves the circuit at 0 so that CanisterList.Add can assign the next one-based number
        /// when the canister is added.
        /// </summary>
        public Canister(CanisterList pParent)
            : this(pParent, 0)
        {
        }

        public Canister(CanisterList pParent, int pCircuit)
        {
            _Parent = pParent;
            _Circuit = pCircuit;
            
            // Each part receives this canister as its owner, which is how it later reaches the
            // settings, the colorant association and the file paths built by GetXmlFullFileName.
            _Settings = new CanisterSettings(this);
            _LocalData = new CanisterLocalData(this);
            _Association = new CanisterAssociation(this);
        }

        private CanisterList _Parent;

        /// <summary>
        /// Kept out of XML serialization, so the back-reference to the owning list is not written;
        /// a deserialized canister has no owner until CanisterList.Add or SetItem assigns one.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public CanisterList Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        private int _Circuit;
        /// <summary>
        /// One-based position of the canister in its list: GetXmlFullFileName puts it in the file
        /// names and GetLinkedSecondaryIndexes compares Circuit - 1 with zero-based link indexes.
        /// </summary>
        public int Circuit
        {
            get { return _Circuit; }
            set { _Circuit = value; }
        }

        CanisterSettings _Settings;
        public CanisterSettings Settings
        {
            get
            {
                return _Settings;
            }
            set
            {
                _Settings = value;
            }
        }

        CanisterLocalData _LocalData;
        //v.4.1.0.0 prj 006 prj 132
        public CanisterLocalData LocalData
        {
            get
            {
                // A linked secondary reads the local data of the canister at the zero-based
                // LinkedCanisterIndex, so both report and change the same level; if there is no
                // owner or the index is beyond the list, the canister's own data is used. If the
                // target is itself a linked secondary, the lookup continues along the chain.
                if (_Settings != null && _Settings.IsLinkedSecondaryCanister)
                {
                    if (_Parent != null && _Parent.Count > _Settings.LinkedCanisterIndex) // Verifica esistenza secondaria
                    {
                        return _Parent[_Settings.LinkedCanisterIndex].LocalData;
                    }
                }
                return _LocalData;
            }
            set
            {
                if (_Settings != null && _Settings.IsLinkedSecondaryCanister)
                {
                    // Assigning to a linked secondary replaces the data of the canister it is
                    // linked to, not this canister's own field.
                    if (_Parent != null && _Parent.Count > _Settings.LinkedCanisterIndex) // Verifica esistenza secondaria
                    {
                        _Parent[_Settings.LinkedCanisterIndex].LocalData = value;
                        return;
                    }
                }
                _LocalData = value;
            }
        }

        CanisterAssociation _Association;
        public CanisterAssociation Association
        {
            get
            {
                // Same forwarding as LocalData: a linked secondary shows the colorant association
                // of the canister it is linked to, which is what
                // CanisterList.GetAssociatedCanisters and CanisterLocalData read.
                if (_Settings != null && _Settings.IsLinkedSecondaryCanister)
                {
                    if (_Parent != null && _Parent.Count > _Settings.LinkedCanisterIndex) // Verifica esistenza secondaria
                    {
                        return _Parent[_Settings.LinkedCanisterIndex].Association;
                    }
                }
                return _Association;
            }
            set
            {
                if (_Settings != null && _Settings.IsLinkedSecondaryCanister)
                {
                    if (_Parent != null && _Parent.Count > _Settings.LinkedCanisterIndex) // Verifica esistenza secondaria
                    {
                        _Parent[_Settings.LinkedCanisterIndex].Association = value;
                        return;
                    }
                }
                _Association = value;
            }
        }

        #region Parametri Generali

        /// <summary>
        /// Name, tag and barcode live in the settings object and are not forwarded for linked
        /// secondaries; with no settings object the access throws.
        /// </summary>
        public string CanisterName
        {
            get
            {
                try
                {
                    return _Settings.CanisterName;
                }
                catch (Exception eee)
                {
                    throw eee;
                }
            }
            set
            {
                try
                {
                    _Settings.CanisterName = value;
                }
                catch (Exception eee)
                {
                    throw eee;
                }
            }
        }

        public string CanisterTag
        {
            get
            {
                try
                {
                    return _Settings.CanisterTag;
                }
                catch (Exception eee)
                {
                    throw eee;
                }
            }
            set
            {
                try
                {
                    _Settings.CanisterTag = value;
                }
                catch (Exception eee)
                {
                    throw eee;
                }
            }
        }

        public string CanisterBarcode
        {
            get
            {
                try
                {
                    return _Settings.CanisterBarcode;
                }
                catch (Exception eee)
                {
                    throw eee;
                }
            }
            set
            {
                try
                {
                    _Settings.CanisterBarcode = value;
                }
                catch (Exception eee)
                {
                    throw eee;
                }
            }
        }

        /// <summary>
        /// Collects, in ascending order, the zero-based list indexes of every canister linked to
        /// this one, directly or through a chain. Example: if this is circuit 3, every other
        /// canister whose LinkedCanisterIndex is 2 is added, and the recursion then adds the
        /// canisters linked to that one. Requires an owning list, otherwise the loop throws.
        /// </summary>
        public System.Collections.Generic.List<int> GetLinkedSecondaryIndexes()
        {
            try
            {
                System.Collections.Generic.List<int> vReturn = new System.Collections.Generic.List<int>();                
                for (int vCanister = 0; vCanister < _Parent.Count; vCanister++)
                {
                    Canister vTempCanister = _Parent[vCanister];
                    // The circuit test skips this canister itself; the link test compares the
                    // zero-based link index with this canister's one-based circuit minus one.
                    if (vTempCanister.Circuit != this.Circuit && vTempCanister.Settings.LinkedCanisterIndex == this.Circuit - 1)
                    {
                        vReturn.Add(vCanister);
                        vReturn.AddRange(vTempCanister.GetLinkedSecondaryIndexes());
                    }
                }
                vReturn.Sort();
                return vReturn;
            }
            catch (Exception eee) { throw eee; }
        }

        /// <summary>
        /// Excluded from XML; reports false instead of throwing when the settings cannot be read.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool IsSharedCanisterClient
        {
            get
            {
                try
                {
                    return Settings.IsSharedCanisterClient;
                }
                catch 
                {
                    return false;
                }
            }
        }

        #endregion

        public bool Load()
        {
            return Load(true, true, true);
        }
        /// <summary>
        /// Loads settings, local data and association in that order, each only if its flag is set;
        /// the first part that returns false stops the later ones, and any exception yields false.
        /// The canister's own parts are used, not the ones LocalData and Association forward to.
        /// </summary>
        public bool Load(bool pSettings, bool pLocalData, bool pAssociation)
        {
            bool vResult = true;
            try
            {
                if (vResult)
                {
                    if (pSettings)
                        vResult = _Settings.Load();
                }
                if (vResult)
                {
                    if (pLocalData)
                        vResult = _LocalData.Load();
                }
                if (vResult)
                {
                    if (pAssociation)
                        vResult = _Association.Load();
                }
            }
            catch
            {
                vResult = false;
            }
            return vResult;
        }

        public bool Save()
        {
            return Save(true, true, true);
        }
        /// <summary>
        /// Saves in the same order and with the same stop-at-first-failure rule as Load.
        /// </summary>
        public bool Save(bool pSettings, bool pLocalData, bool pAssociation)
        {
            bool vResult = true;
            try
            {
                if (vResult)
                {
                    if (pSettings)
                        vResult = _Settings.Save();
                }
                if (vResult)
                {
                    if (pLocalData)
                        vResult = _LocalData.Save();
                }
                if (vResult)
                {
                    if (pAssociation)
                        vResult = _Association.Save();
                }
            }
            catch
            {

                vResult = false;
            }
            return vResult;
        }

        /// <summary>
        /// Returns the folder for a data type under the list's DataPath, or an empty string when
        /// there is no owner or DataPath is empty, in which case CanisterLocalData.Save writes
        /// nothing. Settings and association files share the Settings folder; local data goes to
        /// Local.
        /// </summary>
        public string GetXmlPath(E_CanisterDataType pDataType)
        {
            try
            {
                string vXmlPath = "";

                if (_Parent != null && _Parent.DataPath != "")
                {
                    vXmlPath = _Parent.DataPath + System.IO.Path.DirectorySeparatorChar;
                    switch (pDataType)
                    {
                        case E_CanisterDataType.CanisterSettings:
                            vXmlPath += "Settings";
                            break;
                        case E_CanisterDataType.CanisterLocalData:
                            vXmlPath += "Local";
                            break;
                        case E_CanisterDataType.CanisterAssociation:
                            vXmlPath += "Settings";
                            break;
                    }
                }
                return vXmlPath;
            }
            catch (Exception eee) { throw eee; }
        }

        /// <summary>
        /// Builds the file name from a one-letter code and the circuit. Example: circuit 5 and
        /// local data give DataPath/Local/L5.xml; with an empty folder only the bare name L5.xml is
        /// returned.
        /// </summary>
        public string GetXmlFullFileName(E_CanisterDataType pDataType)
        {
            try
            {
                string vFileCode = "";
                switch (pDataType)
                {
                    case E_CanisterDataType.CanisterSettings:
                        vFileCode = "S";
                        break;
                    case E_CanisterDataType.CanisterLocalData:
                        vFileCode = "L";
                        break;
                    case E_CanisterDataType.CanisterAssociation:
                        vFileCode = "A";
                        break;
                }

                return System.IO.Path.Combine(GetXmlPath(pDataType), vFileCode + _Circuit.ToString() + ".xml");
            }
            catch (Exception eee) { throw eee; }
        }

        #region ICloneable Members

        /// <summary>
        /// The copy gets its own part objects from each part's Clone, while the owning list
        /// reference and the circuit are copied as they are.
        /// </summary>
        public object Clone()
        {
            try
            {
                Canister vTemp = (Canister)this.MemberwiseClone();
                vTemp.Settings = (CanisterSettings)_Settings.Clone();
                vTemp._LocalData = (CanisterLocalData)_LocalData.Clone();
                vTemp._Association = (CanisterAssociation)_Association.Clone();
                return vTemp;
            }
            catch (Exception eee) { throw eee; }

        }

        #endregion

    }
 
}
