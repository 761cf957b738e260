/*
 * Holds a dispenser's agitation settings: a control word and on/off times for internal agitation,
 * plus a list of external canisters, each tied to a board, an auxiliary output from 1 to 8, its
 * own timing and the circuits linked to it. Settings round-trip through an XML file under the
 * parent's data path: Load deserializes into a temporary instance and CloneInfoFrom takes over its
 * objects by reference. WriteAll sends everything through the parent's board driver in a fixed
 * order (control word, times, external canister groups, EEPROM save) and stops at the first result
 * other than Nessuno_Errore. Before external settings are sent, ValidateExtCanisters sorts the
 * canister list and sets each entry's IsValidated flag, and only flagged entries are written.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using VelvoVex;

namespace TelbeLia
{
    /// <summary>
    /// Class with info for board about external canisters.
    /// </summary>
    [Serializable]
    public class PCPExtCanisters
    {
        /// <summary>
        /// Inner variables
        /// </summary>
        private int _BoardIndex;
        private string _DisplayName = "";
        /// <summary>
        /// Defaults to 1, the lowest output that ValidateExtCanisters and
        /// GetManualExtOutputsForManualCommands accept (range 1 to 8).
        /// </summary>
        private byte _AuxOutput = 1;
        /// <summary>
        /// 60000 ms is one minute on.
        /// </summary>
        private int _TimeOnMSec = 60000;
        /// <summary>
        /// 7200000 ms is two hours off.
        /// </summary>
        private int _TimeOffMSec = 7200000;

        /// <summary>
        /// Variables for pumps that when dispensing will set the relate canister.
        /// </summary>
        private List<int> _AssociatedCircuits = new List<int>();
        /// <summary>
        /// Starts true, so a canister counts as valid until ValidateExtCanisters checks it; that
        /// method resets it to true before each check.
        /// </summary>
        private bool _IsValidated = true;

        /// <summary>
        /// For serialization
        /// </summary>
        public PCPExtCanisters()
        { }
        
        /// <summary>
        /// Board index of canister
        /// </summary>
        public int BoardIndex
        {
            get { return _BoardIndex; }
            set { _BoardIndex = value; }
        }

        /// <summary>
        /// Output in dispenser
        /// </summary>
        public byte AuxOutput
        {
            get { return _AuxOutput; }
            set { _AuxOutput = value; }
        }

        /// <summary>
        /// Time On in Millesconds
        /// </summary>
        public int TimeOnMSec
        {
            get { return _TimeOnMSec; }
            set { _TimeOnMSec = value; }
        }

        /// <summary>
        /// Time Off in Millesconds
        /// </summary>
        public int TimeOffMSec
        {
            get { return _TimeOffMSec; }
            set { _TimeOffMSec = value; }
        }

        /// <summary>
        /// List with para COMP associated to this canister
        /// </summary>
        public List<int> AssociatedCircuits
        {
            get { return _AssociatedCircuits; }
            // Accepts null; AssociatedCircuitsString and HasAssociatedCircuits treat null like an
            // empty list.
            set { _AssociatedCircuits = value; }
        }

        /// <summary>
        /// For xml serialization
        /// </summary>
        [XmlIgnore]
        public string AssociatedCircuitsString
        {
            // Joins the circuit numbers with ';' and no trailing separator, e.g. [3, 12, 7] gives
            // "3;12;7"; a null or empty list gives "". The property is XmlIgnore, so the XML holds
            // the AssociatedCircuits list itself.
            get
            {
                string retVal = "";
                try
                {
                    if (_AssociatedCircuits == null)
                    {
                        return retVal;
                    }
                    for (int i = 0; i < _AssociatedCircuits.Count; i++)
                    {
                        // An int's ToString is never empty, so only the first number goes in
                        // without a leading separator.
                        if (retVal != "")
                        {
                            retVal += ";";
                        }
                        retVal += _AssociatedCircuits[i].ToString();
                    }

                }
                catch
                {
                    retVal = "";
                }
                return retVal;
            }
            set
            {
                try
                {
                    string tmp = value;
                    // Empty pieces are dropped, so "3;;12;" yields two pieces; a null value throws
                    // here and is rethrown, leaving the old list in place because the replacement
                    // happens on the next line.
                    string[] pieces = tmp.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    // Replaces the list instead of appending, so the setter overwrites whatever
                    // circuits were there.
                    _AssociatedCircuits = new List<int>();
                    for (int i = 0; i < pieces.Length; i++)
                    {
                        try
                        {
                            // A piece that does not parse or overflows Int32 is skipped silently,
                            // e.g. "4;x;5" gives [4, 5].
                            _AssociatedCircuits.Add(Convert.ToInt32(pieces[i].Trim()));
                        }
                        catch
                        {
                        }
                    }

                }
                catch (Exception e)
                { throw e; }
            }
        }

        /// <summary>
        /// Returns True if has associated circuits
        /// </summary>
        [XmlIgnore]
        public bool HasAssociatedCircuits
        {
            get
            {
                // Null and empty lists both count as having no circuits.
                return !(_AssociatedCircuits == null || _AssociatedCircuits.Count <= 0);
            }
        }

        /// <summary>
        /// Flag for validation purpose
        /// </summary>
        public bool IsValidated
        {
            get { return _IsValidated; }
            set { _IsValidated = value; }
        }
        
        /// <summary>
        /// Display name, use when send status event
        /// </summary>
        public string DisplayName
        {
            get { return _DisplayName; }
            set { _DisplayName = value; }
        }

        /// <summary>
        /// Returns the control word for agitation to use for a manual external canister on/off command.
        /// </summary>
        /// <param name="pIsOn">True for on, false for off</param>
        /// <returns>Null in case of error</returns>
        public PCPWriteExtOutputsControlWordArgs GetControlWordForManualCommands(bool pIsOn)
        {
            // The control word carries this canister's board index; manual is set to the requested
            // state while both automatic flags are cleared, so the word selects manual operation
            // only. If a setter throws, the catch returns null.
            PCPWriteExtOutputsControlWordArgs retVal = new PCPWriteExtOutputsControlWordArgs(_BoardIndex);
            try
            {
                retVal.ManualEnabled = pIsOn;
                retVal.AutomaticEnabled = false;
                retVal.IsInAutomaticMode = false;
            }
            catch
            {
                retVal = null;
            }
            return retVal;
        }

        /// <summary>
        /// Returns the arguments to use with the manual command for external outputs for this 
        /// external output. NOTE: only the outputs are setted, so that setted output will
        /// be ON and all other will be off. If you want to add more outputs you have
        /// to pass for each external output the related PCPWriteManualExtOutputArgs.
        /// </summary>
        /// <returns></returns>
        public PCPWriteManualExtOutputArgs GetManualExtOutputsForManualCommands()
        {
            PCPWriteManualExtOutputArgs retVal = new PCPWriteManualExtOutputArgs(_BoardIndex);
            try
            {
                // Outputs 0 and 9 to 255 are rejected by returning null, so callers must check for
                // null; a valid result names only this one output.
                if (_AuxOutput > 0 && _AuxOutput <= 8)
                {
                    retVal.ManualExtOutput = _AuxOutput;
                }
                else
                {
                    retVal = null;
                }
            }
            catch
            {
                retVal = null;
            }
            return retVal;
        }

        /// <summary>
        /// Static function to compare 2 obj
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static int CompareForSorting(PCPExtCanisters x, PCPExtCanisters y)
        {            
            try
            {
                // Sorts by BoardIndex, then AuxOutput, e.g. (1,3) before (1,5) before (2,1).
                // ValidateExtCanisters relies on this to place entries with the same board and
                // output next to each other. A null argument throws NullReferenceException, which
                // is rethrown.
                int retVal = x.BoardIndex.CompareTo(y.BoardIndex);
                if (retVal == 0)
                {
                    retVal = x.AuxOutput.CompareTo(y.AuxOutput);
                }
                return retVal;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

    }


    /// <summary>
    /// Class with dispenser info about agitation
    /// </summary>
    [Serializable]
    public class AECAgitation : AECSupportClass
    {
        #region Private Vars

        /// <summary>
        /// Private variables
        /// </summary>
        private AECWriteAgitationControlWordArgs _AgitationControlWord = new AECWriteAgitationControlWordArgs();
        /// <summary>
        /// Internal agitation on/off times; TimeOnMSec and TimeOffMSec below read and write this
        /// object directly.
        /// </summary>
        private AECWriteAgitationTimeArgs _AgitationTime = new AECWriteAgitationTimeArgs();

        /// <summary>
        /// For external canisters
        /// </summary>
        private List<PCPExtCanisters> _ExtCanisters = new List<PCPExtCanisters>();
        /// <summary>
        /// Milliseconds; WriteExtCanistersSettings sends this before any per-board group data.
        /// </summary>
        int _ExtCanistersMinTimeOff = 1000;

        #endregion

        #region Constructors

        /// <summary>
        /// Public default constructor
        /// </summary>
        public AECAgitation()
            : base()
        { }

        /// <summary>
        /// Public constructor
        /// </summary>
        public AECAgitation(AECDispenser pParent)
            : base()
        {
            try
            {
                // A parent is needed by GetXmlFullFileName, Save and every Write method; this
                // constructor is the one that sets it, and the parameterless one is what
                // XmlSerializer calls.
                _Parent = pParent;
            }
            catch (Exception e) { throw e; }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// This is used only for internal agitation.
        /// Because for internal agitation as a dependency from is in automatic mode when
        /// send commands for dispensing we have to know if it's in automatic mode. 
        /// </summary>
        public bool IsInAutomaticMode
        {
            // The control word object is XmlIgnore, so its flags are saved only through
            // pass-through properties like this one; AutomaticEnabled is also saved, ManualEnabled
            // is not.
            get { return _AgitationControlWord.IsInAutomaticMode; }
            set { _AgitationControlWord.IsInAutomaticMode = value; }
        }

        /// <summary>
        /// Returns True or False for agitation is on
        /// </summary>
        [XmlIgnore]
        public bool ManualEnabled
        {
            // XmlIgnore, so after Load this flag holds whatever a freshly constructed control word
            // has, not the value in effect at Save.
            get { return _AgitationControlWord.ManualEnabled; }
            set { _AgitationControlWord.ManualEnabled = value; }
        }
        /// <summary>
        /// Returns True or False for agitation is on
        /// </summary>
        public bool AutomaticEnabled
        {
            get { return _AgitationControlWord.AutomaticEnabled; }
            set { _AgitationControlWord.AutomaticEnabled = value; }
        }

        /// <summary>
        /// Returns time to keep off
        /// </summary>
        public int TimeOffMSec
        {
            // Saved to XML through this property, since AgitationTime itself is XmlIgnore.
            get { return _AgitationTime.TimeOffMSec; }
            set { _AgitationTime.TimeOffMSec = value; }
        }

        /// <summary>
        /// Returns time to keep on
        /// </summary>
        public int TimeOnMSec
        {
            get { return _AgitationTime.TimeOnMSec; }
            set { _AgitationTime.TimeOnMSec = value; }
        }

        /// <summary>
        /// Returns the full name of agitation settings file
        /// </summary>
        public string GetXmlFullFileName
        {
            // Dereferences _Parent, so with no parent this throws; Load catches that and returns
            // false, and Save checks Parent first.
            get { return Path.Combine(_Parent.DataPath, "Settings", "AECAgitation.xml"); }
        }

        /// <summary>
        /// List with external canisters for agitation
        /// </summary>
        public List<PCPExtCanisters> ExtCanisters
        {
            get { return _ExtCanisters; }
            set { _ExtCanisters = value; }
        }

        /// <summary>
        /// In millesconds, it is the minimum time during which the external agitation group is off among 2 pump masks toggles 
        /// </summary>
        public int ExtCanistersMinTimeOff
        {
            get { return _ExtCanistersMinTimeOff; }
            set { _ExtCanistersMinTimeOff = value; }
        }

        /// <summary>
        /// Returns True in case the list for one group has been setted.
        /// </summary>
        [XmlIgnore]
        public bool HasExternalCanisters
        {
            // Null and empty lists both count as no external canisters.
            get { return !(_ExtCanisters == null || _ExtCanisters.Count <= 0); }
        }

        /// <summary>
        /// Settings container
        /// </summary>
        [XmlIgnore]
        public AECWriteAgitationControlWordArgs AgitationControlWord
        {
            // Replacing this object also changes what IsInAutomaticMode, ManualEnabled and
            // AutomaticEnabled read and write.
            get { return _AgitationControlWord; }
            set { _AgitationControlWord = value; }
        }

        /// <summary>
        /// Settings container
        /// </summary>
        [XmlIgnore]
        public AECWriteAgitationTimeArgs AgitationTime
        {
            get { return _AgitationTime; }
            set { _AgitationTime = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Method to set control word
        /// </summary>
        public void SetControlWordFor(E_DispenserMode pMode)
        {
            try
            {
                // Only changes the control word in memory; WriteAgitationControlWord must be
                // called to send it. Inactive and Maintenance clear all three flags; Manual, Off
                // and Purge enable automatic agitation and automatic mode; any other mode leaves
                // the word as it was.
                switch (pMode)
                {
                    case E_DispenserMode.Inactive:
                        _AgitationControlWord.AutomaticEnabled = false;
                        _AgitationControlWord.ManualEnabled = false;
                        _AgitationControlWord.IsInAutomaticMode = false;
                        break;
                    case E_DispenserMode.Maintenance:
                        _AgitationControlWord.AutomaticEnabled = false;
                        _AgitationControlWord.ManualEnabled = false;
                        _AgitationControlWord.IsInAutomaticMode = false;
                        break;
                    case E_DispenserMode.Manual:
                    case E_DispenserMode.Off:
                    case E_DispenserMode.Purge:
                        _AgitationControlWord.AutomaticEnabled = true;
                        _AgitationControlWord.ManualEnabled = false;
                        _AgitationControlWord.IsInAutomaticMode = true;
                        break;

                    default: break;
                }
            }
            catch (Exception e) { throw e; }
        }
        
        /// <summary>
        /// Method to load from a file
        /// </summary>
        public bool Load()
        {
            bool retVal = false; ;
            try
            {
                // A missing file is treated as success and the current settings stay as they are.
                if (File.Exists(this.GetXmlFullFileName))
                {
                    System.Xml.Serialization.XmlSerializer deserializer = new System.Xml.Serialization.XmlSerializer(typeof(AECAgitation));
                    TextReader textReader = new StreamReader(this.GetXmlFullFileName);
                    // XmlSerializer builds the temporary instance through the parameterless
                    // constructor, so it has no parent; only its settings objects are taken over
                    // below, and this instance keeps its own parent.
                    AECAgitation tmp = (AECAgitation)deserializer.Deserialize(textReader);
                    textReader.Close();
                    // A deserialization error jumps to the catch before this line, so the current
                    // settings remain unchanged and Load returns false.
                    this.CloneInfoFrom(tmp);
                    tmp = null;
                    retVal = true;
                }
                else
                {
                    retVal = true; // non crea un eccezione
                }
            }
            catch
            {
            }
            return retVal;

        }

        /// <summary>
        /// Method to save to a file
        /// </summary>
        public bool Save()
        {
            bool retVal = false; ;
            try
            {
                // Without a parent nothing is written and false is returned.
                if (this.Parent != null && this.GetXmlFullFileName != "")
                {
                    if (!Directory.Exists(Path.Combine(this.Parent.DataPath, "Settings")))
                    {
                        // Creates the Settings folder under the parent's data path on the first
                        // save.
                        Directory.CreateDirectory(Path.Combine(this.Parent.DataPath, "Settings"));
                    }

                    System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(AECAgitation));
                    TextWriter textWriter = new StreamWriter(this.GetXmlFullFileName);
                    // Overwrites any existing file with the current state, including the external
                    // canister list whether or not its entries are validated.
                    serializer.Serialize(textWriter, this);
                    textWriter.Close();
                    retVal = true;
                }
            }
            catch
            {
            }
            return retVal;

        }
        
        /// <summary>
        /// Public method to clone source to this
        /// </summary>
        /// <param name="pSource"></param>
        public void CloneInfoFrom(AECAgitation pSource)
        {
            try
            {
                // Assigns references, not copies: afterwards this instance and pSource share the
                // control word, time and canister list objects, so a change through either is seen
                // by both. A null pSource throws and is rethrown; the parent is not copied.
                _AgitationControlWord = pSource.AgitationControlWord;
                _AgitationTime = pSource.AgitationTime;
                _ExtCanisters = pSource.ExtCanisters;
                _ExtCanistersMinTimeOff = pSource._ExtCanistersMinTimeOff;
            }
            catch (Exception e)
            { throw e; }

        }
        
        /// <summary>
        /// Write the agitation control word
        /// </summary>
        /// <returns></returns>
        public AECCmdResult WriteAgitationControlWord(int pBoardIndex)
        {
            // A non-negative board index also writes the external outputs control word, e.g. board
            // 2 writes both words while -1 writes only the agitation word.
            return WriteAgitationControlWord(pBoardIndex, pBoardIndex>=0);
        }


        public AECCmdResult WriteAgitationControlWord(int pBoardIndex, bool pWriteExtAlso)
        {
            AECCmdResult res = new AECCmdResult();
            if (Parent != null)
            {
                try
                {
                    // The board index is stored on the shared control word object, so it stays set
                    // for later writes and for the external control word built below.
                    _AgitationControlWord.BoardIndex = pBoardIndex;
                    // Every write goes through the parent's board driver; its result object
                    // becomes this method's result.
                    res = Parent.BoardCmdDrv.WriteAgitationControlWord(_AgitationControlWord);
                    if (res.eResult == E_MessageResult.Nessuno_Errore)
                    {
                        // The external outputs control word is sent only after the agitation word
                        // succeeded and only when the parent supports external outputs; it is
                        // built from the same control word, and its result replaces the earlier
                        // one.
                        if (pWriteExtAlso&& _Parent.IsExtOutputsSupported)
                        {
                            PCPWriteExtOutputsControlWordArgs pCPWriteExtOutputsControlWordArgs = new PCPWriteExtOutputsControlWordArgs(_AgitationControlWord);
                            res = Parent.BoardCmdDrv.WriteExtOutputsControlWord(pCPWriteExtOutputsControlWordArgs);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are turned into a PC_Exception result carrying the exception, so
                    // callers inspect the result rather than catching.
                    res.eResult = E_MessageResult.PC_Exception;
                    res.RunTimeException = ex;
                }
            }
            else
            {
                // ObjVuoto marks that there is no parent to send through.
                res.eResult = E_MessageResult.ObjVuoto;
            }

            return res;
        }

        /// <summary>
        /// Write the agitation time
        /// </summary>
        /// <returns></returns>
        public AECCmdResult WriteAgitationTime(int pBoardIndex)
        {
            AECCmdResult res = new AECCmdResult();
            if (Parent != null)
            {
                try
                {
                    // Stored on the shared time object before the driver call, as the control word
                    // write does.
                    _AgitationTime.BoardIndex = pBoardIndex;
                    res = Parent.BoardCmdDrv.WriteAgitationTime(_AgitationTime);
                }
                catch (Exception ex)
                {
                    res.eResult = E_MessageResult.PC_Exception;
                    res.RunTimeException = ex;
                }
            }
            else
            {
                res.eResult = E_MessageResult.ObjVuoto;
            }
            return res;
        }
        /// <summary>
        /// Write the agitation control word
        /// </summary>
        /// <returns></returns>
        public AECCmdResult WriteAgitationControlWord()
        {
            // Goes through (true) and then (-1, true), so the external outputs control word is
            // also written, with board index -1.
            return WriteAgitationControlWord(true);
        }
        /// <summary>
        /// Write the agitation control word
        /// </summary>
        /// <returns></returns>
        public AECCmdResult WriteAgitationControlWord(bool pWriteExtAlso)
        {
            // Board index -1 is passed; the external write depends only on pWriteExtAlso here.
            return WriteAgitationControlWord(-1, pWriteExtAlso);
        }

        /// <summary>
        /// Write the agitation time
        /// </summary>
        /// <returns></returns>
        public AECCmdResult WriteAgitationTime()
        {
            // Board index -1, matching the parameterless control word overload.
            return WriteAgitationTime(-1);
        }

        /// <summary>
        /// Save all data on eeprom
        /// </summary>
        /// <returns></returns>
        public AECCmdResult SaveOnEEProm()
        {
            AECCmdResult res = new AECCmdResult();
            if (Parent != null)
            {
                try
                {
                    // Sent as a separate command after the data writes; WriteAll calls it last so
                    // the EEPROM save happens only when every earlier write succeeded.
                    res = Parent.BoardCmdDrv.SaveDataOnEEProm();
                }
                catch (Exception ex)
                {
                    res.eResult = E_MessageResult.PC_Exception;
                    res.RunTimeException = ex;
                }
            }
            else
            {
                res.eResult = E_MessageResult.ObjVuoto;
            }

            return res;
        }

        /// <summary>
        /// Write everything
        /// </summary>
        /// <returns></returns>
        public AECCmdResult WriteAll()
        {
            AECCmdResult res = new AECCmdResult();
            if (Parent != null)
            {
                try
                {
                    // Each step runs only if the previous one returned Nessuno_Errore, so the
                    // result is either the first failure or the EEPROM save result. This overload
                    // also writes the external outputs control word when supported.
                    res = this.WriteAgitationControlWord();
                    if (res.eResult == E_MessageResult.Nessuno_Errore)
                    {
                        res = this.WriteAgitationTime();
                    }
                    if (res.eResult == E_MessageResult.Nessuno_Errore)
                    {
                        res = this.WriteExtCanistersSettings();
                    }
                    if (res.eResult == E_MessageResult.Nessuno_Errore)
                    {
                        res = this.SaveOnEEProm();
                    }
                }
                catch (Exception ex)
                {
                    res.eResult = E_MessageResult.PC_Exception;
                    res.RunTimeException = ex;
                }
            }
            else
            {
                res.eResult = E_MessageResult.ObjVuoto;
            }
            return res;

        }

        /// <summary>
        /// Write ext canisters settings
        /// </summary>
        /// <returns></returns>
        public AECCmdResult WriteExtCanistersSettings()
        {
            AECCmdResult res = new AECCmdResult();
            if (this.Parent != null)
            {
                try
                {
                    if (_Parent.IsExtOutputsSupported)
                    {
                        // One slot per entry in the driver's SPDrv list, indexed by board number;
                        // each board gets a freshly constructed entry even when no canister
                        // targets it, and that entry is sent as well.
                        PCPWriteExternalAgitationGroupsTimeArgs[] groupsToSend = new PCPWriteExternalAgitationGroupsTimeArgs[_Parent.BoardCmdDrv.SPDrv.Count];
                        PCPWritePumpExternalOutputAssociationArgs[] pumpPerOutsToSend = new PCPWritePumpExternalOutputAssociationArgs[_Parent.BoardCmdDrv.SPDrv.Count];
                        for (int i = 0; i < groupsToSend.Length; i++)
                        {
                            groupsToSend[i] = new PCPWriteExternalAgitationGroupsTimeArgs(i);
                            pumpPerOutsToSend[i] = new PCPWritePumpExternalOutputAssociationArgs(i);
                        }
                        if (this.HasExternalCanisters)
                        {
                            //Validate
                            this.ValidateExtCanisters();
                            foreach (PCPExtCanisters extCanisters in _ExtCanisters)
                            {
                                if (extCanisters.IsValidated)
                                {
                                    // Validation keeps BoardIndex within the arrays and AuxOutput
                                    // within 1 to 8, so AuxOutput - 1 is the group slot, e.g.
                                    // output 3 fills Group[2].
                                    groupsToSend[extCanisters.BoardIndex].Group[extCanisters.AuxOutput - 1].TimeOff = extCanisters.TimeOffMSec;
                                    groupsToSend[extCanisters.BoardIndex].Group[extCanisters.AuxOutput - 1].TimeOn = extCanisters.TimeOnMSec;
                                    for (int k = 0; k < extCanisters.AssociatedCircuits.Count; k++)
                                    {
                                        // Each linked circuit is mapped to this canister's output
                                        // on the canister's board.
                                        pumpPerOutsToSend[extCanisters.BoardIndex].SetAssociationByCircuit(extCanisters.AssociatedCircuits[k], extCanisters.AuxOutput);
                                    }
                                }
                            }
                        }
                        // Minimum off time goes first; then each board gets its group times
                        // followed by its pump association, stopping at the first failure. With
                        // two boards that is up to five commands: min off, times 0, association 0,
                        // times 1, association 1.
                        res = _Parent.BoardCmdDrv.WriteExtGroupsMinTimeOff(_ExtCanistersMinTimeOff);
                        for (int i = 0; i < groupsToSend.Length && res.eResult == E_MessageResult.Nessuno_Errore; i++)
                        {
                            res = _Parent.BoardCmdDrv.WriteExternalAgitationGroupsTime(groupsToSend[i]);
                            if (res.eResult == E_MessageResult.Nessuno_Errore)
                            {
                                res = _Parent.BoardCmdDrv.WritePumpExternalGroupAssociation(pumpPerOutsToSend[i]);
                            }
                        }
                    }
                    else
                    {
                        // Boards without external outputs count as success, so WriteAll still goes
                        // on to the EEPROM save.
                        res.eResult = E_MessageResult.Nessuno_Errore;
                    }
                }
                catch (Exception ex)
                {
                    res.eResult = E_MessageResult.PC_Exception;
                    res.RunTimeException = ex;
                }
            }
            else
            {
                res.eResult = E_MessageResult.ObjVuoto;
            }
            return res;
        }

        /// <summary>
        /// Function to validate list with ext canisters.
        /// </summary>
        public bool ValidateExtCanisters()
        {
            bool retVal = false;
            try
            {
                if (this.HasExternalCanisters)
                {
                    // Records every circuit already claimed by a canister; Dictionary.Add throws
                    // on a repeated key, and the catch below uses that to flag a second canister
                    // naming the same circuit.
                    Dictionary<int, int> icompActive = new Dictionary<int, int>();
                    if (_Parent != null)
                    {
                        // Sort list in order to have yet sorted 
                        _ExtCanisters.Sort(new Comparison<PCPExtCanisters>(PCPExtCanisters.CompareForSorting));
                        // Once a parent is present the result stays true whatever flags are set;
                        // false comes only from a missing parent with canisters present, or from
                        // an exception.
                        retVal = true;
                        for (int i = 0; i < _ExtCanisters.Count; i++)
                        {
                            // Reset first, so a canister flagged invalid in an earlier call can
                            // become valid again.
                            _ExtCanisters[i].IsValidated = true;
                            // The board index must name an entry in the driver's SPDrv list.
                            if (_ExtCanisters[i].BoardIndex < 0 || _ExtCanisters[i].BoardIndex >= _Parent.BoardCmdDrv.SPDrv.Count)
                            {
                                _ExtCanisters[i].IsValidated = false;
                            }
                            // Only outputs 1 to 8 are accepted, matching the Group[AuxOutput - 1]
                            // slots used when writing.
                            if (_ExtCanisters[i].AuxOutput <= 0 || _ExtCanisters[i].AuxOutput > 8)
                            {
                                _ExtCanisters[i].IsValidated = false;
                            }
                            if (_ExtCanisters[i].IsValidated)
                            {
                                if (_ExtCanisters[i].HasAssociatedCircuits)
                                {
                                    for (int k = 0; k < _ExtCanisters[i].AssociatedCircuits.Count; k++)
                                    {
                                        // Circuit numbers must run from 1 to the parent's canister
                                        // count; 0, negative or larger numbers flag the canister.
                                        if (_ExtCanisters[i].AssociatedCircuits[k] > 0 && _ExtCanisters[i].AssociatedCircuits[k] <= _Parent.Canisters.Count)
                                        {
                                            AECBoardIndexCircuits actComp = new AECBoardIndexCircuits(_ExtCanisters[i].AssociatedCircuits[k]);
                                            // The board that AECBoardIndexCircuits reports for
                                            // this circuit must be the canister's own board.
                                            if (actComp.BoardIndex == _ExtCanisters[i].BoardIndex)
                                            {
                                                try
                                                {
                                                    icompActive.Add(_ExtCanisters[i].AssociatedCircuits[k], _ExtCanisters[i].AssociatedCircuits[k]);
                                                }
                                                catch
                                                {
                                                    //raise by add
                                                    _ExtCanisters[i].IsValidated = false;
                                                    // Stops checking this canister's remaining circuits;
                                                    // circuits it added before this point stay claimed
                                                    // in icompActive, so any later canister naming them
                                                    // is flagged too.
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                _ExtCanisters[i].IsValidated = false;
                                            }
                                        }
                                        else
                                        {
                                            // After a failure the loop goes on, so later circuits
                                            // of an already flagged canister can still be added to
                                            // icompActive.
                                            _ExtCanisters[i].IsValidated = false;
                                        }
                                    }
                                }

                            }
                            if (i > 0)
                            {
                                // Sorting puts entries with the same board and output next to each
                                // other, so the first keeps its flag and each repeat is flagged,
                                // e.g. (0,2), (0,2), (0,3) flags only the second entry.
                                if (_ExtCanisters[i].BoardIndex == _ExtCanisters[i - 1].BoardIndex && _ExtCanisters[i].AuxOutput == _ExtCanisters[i - 1].AuxOutput)
                                {
                                    _ExtCanisters[i].IsValidated = false;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // With no canisters there is nothing to check, which counts as success.
                    retVal = true;
                }
            }
            catch
            {
                // Any exception gives false; flags already set in this call stay as they are.
                retVal = false;
            }
            return retVal;

        }

        /// <summary>
        /// Function to remove from ext canisters list the not validated (without calling the ValidateExtCanisters function).
        /// </summary>
        public void RemoveNotValidatedExtCanisters()
        {
            try
            {
                RemoveNotValidatedExtCanisters(false);
            }
            catch (Exception e) { throw e; }
        }

        /// <summary>
        /// Function to remove from ext canisters list the not validated
        /// </summary>
        public void RemoveNotValidatedExtCanisters(bool pValidate)
        {
            try
            {
                if (_ExtCanisters != null)
                {
                    if (pValidate)
                    {
                        // Validation also sorts the list, so the remaining entries keep board and
                        // output order.
                        ValidateExtCanisters();
                    }
                    // Walks backwards so RemoveAt does not shift entries that have not been
                    // checked yet.
                    for (int i = _ExtCanisters.Count - 1; i >= 0; i--)
                    {
                        if (!_ExtCanisters[i].IsValidated)
                        {
                            _ExtCanisters.RemoveAt(i);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        #endregion
    }
}
