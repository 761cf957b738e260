using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using SelbeBex;

namespace VelvoVex
{
    /// <summary>
    /// Classe per la gestione della lista di Canister
    /// </summary>
    [Serializable]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.Guid("9BACAACC-E51A-6943-944E-E72A2214F938")]
    public class CanisterList          // v.1.1.0.0
        : List<Canister>               // v.1.1.0.0
        , ComCanisterListInterface     // v.1.1.0.0
    {
        public CanisterList()
            : this(null)
        {

        }
        /// <summary>
        /// pParent may be null; DataPath then falls back to a fixed default folder.
        /// </summary>
        public CanisterList(VDispenser pParent)
        {
            _Parent = pParent;
        }


        /// <summary>
        /// Hides List.Add instead of overriding it. Calls made through a List&lt;Canister&gt; or
        /// IList reference skip this logic. A canister with Circuit &lt;= 0 gets its 1-based
        /// position: with 3 items present, it becomes circuit 4. An explicit circuit is kept even
        /// if it does not match the position. Null items are still added.
        /// </summary>
        public new void Add(Canister item)
        {
            if (item != null)
            {
                item.Parent = this;
                if (item.Circuit <= 0)
                    item.Circuit = base.Count + 1;
            }
            base.Add(item);
        }

        /// <summary>
        /// Restituisce il numer odi elementi attualmente presenti nella lista
        /// v.1.1.0.0
        /// </summary>
        public int Count
        {
            get
            {
                return base.Count;
            }
        }

        /// <summary>
        /// Restituisce l'elemento all'indice specificato
        /// v.1.1.0.0
        /// </summary>
        /// <param name="pIndex"></param>
        /// <returns></returns>
        public Canister GetItem(int pIndex)
        {
            return this[pIndex];
        }

        /// <summary>
        /// Sostituisce se esiste l'elemento all'indice specificato
        /// v.1.1.0.0
        /// </summary>
        /// <param name="pComp"></param>
        /// <param name="pIndex"></param>
        public void SetItem(Canister pComp, int pIndex)
        {
            // Sets the back-reference before storing. Circuit is not renumbered. A null pComp
            // throws.
            pComp.Parent = this;
            this[pIndex] = pComp;
        }

        /// <summary>
        /// restituisce il path del file di Dati
        /// </summary>
        /// <returns></returns>        
        [XmlAttribute]
        public string DataPath
        {
            // Without a dispenser parent, a fixed default folder is returned. Data is then still
            // saved and loaded, but not in the dispenser's own data folder.
            get
            {
                if (_Parent != null)
                {
                    return _Parent.DataPath;
                }
                else
                    return @"C:\HERO_SW\Data\Driver\Newton_Teo";
            }
        }

        /// <summary>
        /// Left out of binary serialization; the Parent property is also left out of XML.
        /// </summary>
        [NonSerialized]
        private VDispenser _Parent;  //v.1.2.0.1

        /// <summary>
        /// Proprietà di accesso all'oggetto padre
        /// </summary>
        [XmlIgnore]
        public VDispenser Parent
        {
            get
            {
                return _Parent;
            }
        }

        public void SetParent(VDispenser pParent)
        {
            _Parent = pParent;
        }

        /// <summary>
        /// Restituisce la lista di tutti i canister dell'idispenser a cui è associato il Colorante cercato tramite codice o tramite descrizione
        /// v.1.1.0.0
        /// </summary>
        /// <param name="pColorantCodeDescription"></param>
        /// <param name="pSearchByCode"></param>
        /// <param name="pSearchByDescription"></param>
        /// <returns></returns>
        public List<int> GetAssociatedCanisters(string pColorantCodeDescription, bool pSearchByCode, bool pSearchByDescription)
        {
            // Extension codes are not searched by this overload.
            try
            {
                return GetAssociatedCanisters(pColorantCodeDescription, pSearchByCode, pSearchByDescription, false);
            }
            catch (Exception eee) { throw eee; }
        }

        /// <summary>
        /// Restutuisce la lista di tutti i canister dell'idispenser a cui è associato il Colorante cercato tramite codice o tramite descrizione
        /// v.1.1.0.0
        /// </summary>
        /// <param name="pColorantCodeDescription"></param>
        /// <param name="pSearchByCode"></param>
        /// <param name="pSearchByDescription"></param>
        /// <returns></returns>
        public List<int> GetAssociatedCanisters(string pColorantCodeDescription, bool pSearchByCode, bool pSearchByDescription, bool pSearchByExtCodes)
        {
            // Returns zero-based indexes in ascending order, each canister at most once. The input
            // is trimmed. An empty or blank input returns an empty list; a null input throws. All
            // comparisons are ordinal and case-insensitive. Association is read through the
            // redirecting property, so linked secondaries match their linked canister's colorant.
            try
            {
                List<int> vLBInt = new List<int>();
                pColorantCodeDescription = pColorantCodeDescription.Trim();
                if (pColorantCodeDescription != "")
                {
                    for (int vCanister = 0; vCanister < this.Count ; vCanister++)
                    {
                        bool vFound = false;
                        string vTemp1 = this[vCanister].Association.ColorantCode;
                        string vTemp2 = this[vCanister].Association.ColorantDescription;
                        if (!vFound)
                        {
                            // Rule 1: the whole input equals the canister's colorant code.
                            if (pSearchByCode && vTemp1 != "")
                            {
                                if (pColorantCodeDescription.Equals(vTemp1, StringComparison.OrdinalIgnoreCase))
                                {
                                    vLBInt.Add(vCanister);
                                    vFound = true;
                                }
                            }
                        }
                        if (!vFound)
                        {
                            // Rule 2: the whole input equals the canister's colorant description.
                            if (pSearchByDescription && vTemp2 != "")
                            {
                                if (pColorantCodeDescription.Equals(vTemp2, StringComparison.OrdinalIgnoreCase))
                                {
                                    vLBInt.Add(vCanister);
                                    vFound = true;
                                }
                            }
                        }
                        if (!vFound)
                        {
                            // Rule 3 applies only when searching by both code and description. The
                            // input must contain both values. Example: code "W1", description
                            // "White" and input "W1 White" match here even though neither exact
                            // rule matched.
                            if (pSearchByCode)
                            {
                                if (pSearchByDescription && vTemp1 != "" && vTemp2 != "")
                                {
                                    if (pColorantCodeDescription.IndexOf(vTemp1, StringComparison.OrdinalIgnoreCase) >= 0 && pColorantCodeDescription.IndexOf(vTemp2, StringComparison.OrdinalIgnoreCase) >= 0)
                                    {
                                        vLBInt.Add(vCanister);
                                        vFound = true;
                                    }
                                }
                            }
                        }

                        if (!vFound)
                        {
                            // Rule 4 runs only for canisters that have a colorant code. Extension
                            // codes must equal the input exactly and are not trimmed here. A
                            // failure while reading them skips only this canister.
                            if (pSearchByExtCodes && vTemp1 != "")
                            {
                                try
                                {
                                    string[] vTempExtCodesArray = this[vCanister].Association.ExtCodesArray;
                                    if (vTempExtCodesArray != null)
                                    {
                                        for (int vExtCode = 0; vExtCode < vTempExtCodesArray.Length && !vFound; vExtCode++)
                                        {
                                            if (pColorantCodeDescription.Equals(vTempExtCodesArray[vExtCode], StringComparison.OrdinalIgnoreCase))
                                            {
                                                vLBInt.Add(vCanister);
                                                vFound = true;
                                            }
                                        }
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                }
                return vLBInt;
            }
            catch (Exception eee) { throw eee; }
        }

        /// <summary>
        /// Restituisce il codice di un colorante dato il codice esterno associato v.1.2.0.3
        /// </summary>
        /// <param name="pExtCode"></param>
        /// <returns></returns>
        public string GetCodeFromExtCode(string pExtCode)
        {
            // First tries pExtCode as a plain colorant code. If any canister matches, it returns
            // the first match's stored code, in its stored casing. Otherwise it scans extension
            // codes, trimmed, in list order, and the first hit wins. Returns an empty string if
            // nothing matches. A null pExtCode throws.
            try
            {
                string vCode = "";
                List<int> colorantsIndex = GetAssociatedCanisters(pExtCode);
                if (colorantsIndex.Count == 0)
                {
                    int i = 0;
                    while (i < this.Count && vCode == "")
                    {
                        if (this[i].Association.ExtCodes != null && this[i].Association.ExtCodes != "")
                        {
                            try
                            {
                                string[] vs = this[i].Association.ExtCodesArray;
                                if (vs != null)
                                {
                                    for (int k = 0; k < vs.Length && vCode == ""; k++)
                                    {
                                        if (pExtCode.Equals(vs[k].Trim(), StringComparison.OrdinalIgnoreCase))
                                            vCode = this[i].Association.ColorantCode;
                                    }
                                }
                            }
                            catch { }
                        }
                        i++;
                    }
                }
                else
                    vCode = this[colorantsIndex[0]].Association.ColorantCode;

                return vCode;
            }
            catch (Exception eee) { throw eee; }
        }

        #region GetDatiDaColorante

        /// <summary>
        /// Restituisce la lista di tutti i canister dell'idispenser a cui è associato il Colorante tramite codice
        /// v.1.1.0.0
        /// </summary>
        /// <param name="pColorantCode"></param>
        /// <returns></returns>
        public List<int> GetAssociatedCanisters(string pColorantCode)
        {
            try
            {
                return GetAssociatedCanisters(pColorantCode, true, false);
            }
            catch (Exception eee) { throw eee; }
        }

        /// <summary>
        /// Restituisce la lista di tutti i canister dell'idispenser a cui è associato il Colorante tramite ID
        /// v.1.1.0.0
        /// </summary>
        /// <param name="pColorantID"></param>
        /// <returns></returns>
        public List<int> GetAssociatedCanisters(int pColorantID)
        {
            // IDs are compared exactly. Linked secondaries report their linked canister's ID.
            try
            {
                List<int> vLBInt = new List<int>();
                for (int vCanister = 0; vCanister < this.Count; vCanister++)
                {
                    if (pColorantID == this[vCanister].Association.ColorantID)
                        vLBInt.Add(vCanister);
                }
                return vLBInt;
            }
            catch (Exception eee) { throw eee; }
        }
        #endregion

        #region GetDatiDaColoranteArray
        /// <summary>
        /// Restituisce l'array di tutti i canister dell'idispenser a cui è associato il Colorante cercato tramite codice o tramite descrizione
        /// v.1.1.0.0
        /// </summary>
        /// <param name="pColorantCodeDescription"></param>
        /// <param name="pSearchByCode"></param>
        /// <param name="pSearchByDescription"></param>
        /// <returns></returns>
        public int[] GetAssociatedCanistersArray(string pColorantCodeDescription, bool pSearchByCode, bool pSearchByDescription)
        {
            try
            {
                return GetAssociatedCanisters(pColorantCodeDescription, pSearchByCode, pSearchByDescription).ToArray();
            }
            catch (Exception eee) { throw eee; }
        }

        /// <summary>
        /// Restituisce l'array di tutti i canister dell'idispenser a cui è associato il Colorante tramite ID
        /// v.1.1.0.0
        /// </summary>
        /// <param name="pColorantID"></param>
        /// <returns></returns>
        public int[] GetAssociatedCanistersArray(int pColorantID)
        {
            try
            {
                return GetAssociatedCanisters(pColorantID).ToArray();
            }
            catch (Exception eee) { throw eee; }
        }

        /// <summary>
        /// Restituisce la lista di tutti i canister dell'idispenser a cui è associato il Colorante tramite codice
        /// v.1.1.0.0
        /// </summary>
        /// <param name="pColorantCode"></param>
        /// <returns></returns>
        public int[] GetAssociatedCanistersArray(string pColorantCode)
        {
            try
            {
                return GetAssociatedCanisters(pColorantCode).ToArray();
            }
            catch (Exception eee) { throw eee; }
        }
        #endregion

        #region Inizializzazione

        /// <summary>
        /// Inizializza la lista di Canister
        /// v.1.1.0.0
        /// </summary>
        /// <returns></returns>
        public bool InitCanisters()
        {
            return InitCanisters(false);
        }
        /// <summary>
        /// Inizializza la lista di Canister
        /// v.1.1.0.0
        /// </summary>
        /// <param name="pSave"></param>
        /// <returns></returns>
        public bool InitCanisters(bool pSave)
        {
            // The canister count comes from the count file, defaulting to 16. Any failure,
            // including an unreadable count file, returns false.
            bool vResult = false;
            try
            {
                int vNumberCanister = GetNumberOfCanistersFromFile();

                vResult = InitCanisters(vNumberCanister, pSave);
            }
            catch
            {
                vResult = false;
            }
            return vResult;
        }

        /// <summary>
        /// Inizializza la lista di canister
        /// v.1.1.0.0
        /// </summary>
        /// <param name="pNumberOfCanisters"></param>
        /// <returns></returns>
        public bool InitCanisters(int pNumberOfCanisters)
        {
            return InitCanisters(pNumberOfCanisters, true);
        }
        /// <summary>
        /// Inizializza la lista di canister
        /// v.1.1.0.0
        /// </summary>
        /// <param name="pNumberOfCanister"></param>
        /// <param name="pSave"></param>
        /// <returns></returns>
        public bool InitCanisters(int pNumberOfCanister, bool pSave)
        {
            // With pSave, current data is saved before resizing. LoadAll below reloads every
            // canister from disk and would otherwise overwrite unsaved in-memory values. SaveAll
            // here writes the old count to the count file; the new count is only written by a
            // later SaveAll. The result reflects LoadAll only, and purge settings errors are
            // ignored.
            bool vResult = false;
            try
            {
                if (pSave && this.Count > 0)// v.4.1.0.3
                    SaveAll();

                if (this.Count < pNumberOfCanister)
                {
                    for (int i = this.Count; i < pNumberOfCanister; i++)
                    {
                        this.Add(new Canister());
                    }
                }
                else
                {
                    // Removes from the end so the remaining canisters keep their indexes and
                    // circuit numbers.
                    for (int i = this.Count - 1; i >= pNumberOfCanister; i--)
                    {
                        this.RemoveAt(i);
                    }
                }

                vResult = LoadAll();
                try
                {
                    if (_Parent != null && _Parent.PurgeSettings != null)
                    {
                        _Parent.PurgeSettings.InitPurgeSettings(pNumberOfCanister, pSave);
                    }
                }
                catch
                {
                }
            }
            catch
            {
                vResult = false;
            }

            return vResult;
        }

        /// <summary>
        /// Restituisce il numero di canister da file 
        /// </summary>
        /// <returns></returns>
        public int GetNumberOfCanistersFromFile()
        {
            // The count file holds one XML-serialized int. A missing file, or a stored value of
            // zero or less, gives 16. A file that cannot be parsed throws.
            try
            {
                int vNumberCanister = 0;
                if (System.IO.File.Exists(System.IO.Path.Combine(DataPath, "Settings", "Settings.xml")))
                {
                    System.Xml.Serialization.XmlSerializer sr = new System.Xml.Serialization.XmlSerializer(typeof(int));
                    System.IO.TextReader tr = new System.IO.StreamReader(System.IO.Path.Combine(DataPath, "Settings", "Settings.xml"));
                    vNumberCanister = (int)sr.Deserialize(tr);
                    tr.Close();
                }
                if (vNumberCanister <= 0)
                    vNumberCanister = 16;

                return vNumberCanister;
            }
            catch (Exception eee) { throw eee; }
        }

        /// <summary>
        /// Esegue il caricamento di tutti i parametri dalla memoria di massa
        /// </summary>
        /// <returns></returns>
        public bool LoadAll()
        {
            return LoadAll(true, true, true);
        }
        /// <summary>
        /// Keeps loading after a failure and returns false if any canister failed.
        /// </summary>
        public bool LoadAll(bool pSettings, bool pLocalData, bool pAssociation)
        {
            bool vResult = false;
            try
            {
                vResult = true;
                for (int i = 0; i < this.Count; i++)
                {
                    if (!this[i].Load(pSettings, pLocalData, pAssociation))
                        vResult = false;
                }
            }
            catch
            {
                vResult = false;
            }
            return vResult;
        }

        /// <summary>
        /// Esegue il salvataggio di tutti i parametri dalla memoria di massa
        /// </summary>
        /// <returns></returns>
        public bool SaveAll()
        {
            return SaveAll(true, true, true);
        }
        /// <summary>
        /// The count file is written only when pSettings is set. If writing it throws, no canister
        /// is saved and false is returned. Canister saves continue after individual failures.
        /// </summary>
        public bool SaveAll(bool pSettings, bool pLocalData, bool pAssociation)
        {
            bool vResult = false;
            try
            {
                vResult = true;
                if (pSettings)
                {
                    if (!System.IO.Directory.Exists(System.IO.Path.Combine(DataPath, "Settings")))
                    {
                        System.IO.Directory.CreateDirectory(System.IO.Path.Combine(DataPath, "Settings"));
                    }
                    System.Xml.Serialization.XmlSerializer sr = new System.Xml.Serialization.XmlSerializer(typeof(int));
                    System.IO.TextWriter tw = new System.IO.StreamWriter(System.IO.Path.Combine(DataPath, "Settings", "Settings.xml"));
                    sr.Serialize(tw, this.Count);
                    tw.Close();
                }

                for (int i = 0; i < this.Count; i++)
                {
                    if (!this[i].Save(pSettings, pLocalData, pAssociation))
                        vResult = false;

                }
            }
            catch
            {
                vResult = false;
            }
            return vResult;
        }
        #endregion

        /// <summary>
        /// Circuits are 1-based and are assumed to match list order: circuit 1 is index 0. An
        /// out-of-range circuit throws ArgumentOutOfRangeException.
        /// </summary>
        public Canister GetItemFromCircuit(int pCircuit)
        {
            try
            {
                return this[pCircuit - 1];
            }
            catch (Exception eee) { throw eee; }
        }

    }
}
