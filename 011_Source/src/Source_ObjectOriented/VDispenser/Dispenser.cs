using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using HERO_Translater;
using SelbeBex;
using System.Runtime.CompilerServices;

namespace VelvoVex
{//_______________________________________________________________________________________________
    #region VDispenser
    /// <summary>
    /// Abstract base for concrete dispenser drivers. The constructor calls the virtual
    /// OnInitializeClass, so an override runs before the derived constructor's body and must not
    /// depend on anything that body sets.
    /// </summary>
    [Serializable()]
    public abstract class VDispenser : IDisposable, IHasConnectionSettings
    {//
        #region Variabili
        protected int _RefreshStatusInterval = 500;
        protected bool _SlaveConnected = false;
        protected DispensingFormula _ActualFormula = null;

        /// <summary>
        /// Set by Abort and read by MoveElevatorToCanHeight, which reports Cancel rather than
        /// Failed while it is true. MoveElevatorUnderCanSensor clears it after its own timed Abort;
        /// otherwise a later can-height move would be reported as cancelled.
        /// </summary>
        public bool _AbortSent = false;
        protected string _DataPath = null;

        /// <summary>
        /// Null until ManageCanisters is set to true or NumberOfCanisters is assigned.
        /// NumberOfCanisters returns 0 while the list is null, but ManageTolerances and
        /// ManageDispensingType read its Count directly.
        /// </summary>
        protected CanisterList _Canisters;

        /// <summary>
        /// Starts in Direct. In Direct mode, ControlAndDispenseFormula, DispenseQueue, the
        /// calibration reload in DataPath and ShowCanHeightCalibration skip their work. The Mode
        /// setter ignores any change to or from Direct, so only code that writes _Mode directly can
        /// leave this value.
        /// </summary>
        protected E_DispenserMode _Mode = E_DispenserMode.Direct;
        protected string _DiagnosticLogPath;
        protected int _LogCont = 0;
        protected E_SortingMode _FormulaSortingMode = E_SortingMode.Descendent;
        /// <summary>
        /// Per-circuit calibration. ManageTolerances reads its tolerances, ManageDispensingType
        /// reads its gravimetric threshold, and DataPath reloads it outside Direct mode.
        /// </summary>
        protected IVolumetricCalibrationDataList _Calibration = new VolumetricCalibrationDataList();
        protected int _BoardInitializationCounter = 0;
        /// <summary>
        /// Last device status, filled in by derived code. The can-height methods read
        /// _Status.CanSensor without a null check, so it must be set before they run; otherwise
        /// their catch blocks turn the NullReferenceException into a failed or incomplete result.
        /// </summary>
        protected IGetStatusResult _Status;
        protected IPurgeSettingsList _PurgeSettings;
        /// <summary>
        /// Owning list, used only to compute ParentListDispenserIndex.
        /// </summary>
        protected VDispenserList _ParentList;
        protected AvailableColorants _Colorants;
        protected E_DispensingType _DefaultDispensingType;
        protected HERO_Translater.TranslaterDrv _Translater = new HERO_Translater.TranslaterDrv();
        protected bool _AllowSocketConnection = false;
        protected bool _AlwaysAutodetectSerialPort = false;
        protected bool _ManageCanisters = true;
        /// <summary>
        /// Request type passed in every ConfirmRequestEventArgs that ControlForDispensing raises
        /// before a pail.
        /// </summary>
        protected E_ConfirmRequestType _ConfirmPlaceType = E_ConfirmRequestType.PlaceCan;
        /// <summary>
        /// Connection parameters. DemoMode, ComPortNumber and _ComPortNumber all read and write
        /// through this object, so replacing it via ConnectionSettings also replaces those values.
        /// </summary>
        protected VConnectionSettings _ConnectionSettings = new VConnectionSettings();
        /// <summary>
        /// When null, unsupported or disabled, ControlForDispensing skips elevator positioning and
        /// CalibrateCanHeight returns false.
        /// </summary>
        protected VCanHeightManagementSettings _CanHeightManagementSettings;
        protected E_LoginType _LoginType = E_LoginType.CustomerAdministrator;
        /// <summary>
        /// Set by ControlForDispensing when the operator chose to ignore the can sensor while the
        /// status showed it inactive; the sensor is then disabled. OnStartingTerminatedDispensing
        /// re-enables it when a dispense ends. The flag is reset at the start of each
        /// ControlForDispensing call, not after the re-enable.
        /// </summary>
        protected bool _NeedToReEnableCanSensorAfterDispensed = false;
        /// <summary>
        /// Queue consumed by DispenseQueue. OnInitializeClass subscribes only to the instance
        /// created here, so a queue assigned later through DispensingQueue has no change handler
        /// wired by this class, and its changes do not wake a waiting loop.
        /// </summary>
        protected DispensingFormulaQueue _DispensingQueue = new DispensingFormulaQueue();
        /// <summary>
        /// Created unsignalled. As an AutoResetEvent, each Set releases one WaitOne and then
        /// resets. DispenseQueue waits on it when the queue is empty and the loop does not end on
        /// its own; queue changes, InterruptQueue and ForceStopWaitingOnQueue set it.
        /// </summary>
        protected System.Threading.AutoResetEvent _WaitingForQueue = new System.Threading.AutoResetEvent(false);
        protected bool _ManagePrintReportPlugin = false;
        /// <summary>
        /// Serialises the file append in LogOnFile across the threads that use this instance, such
        /// as the async worker threads and the caller's thread.
        /// </summary>
        protected object _LockObject = new object();
        /// <summary>
        /// Checked by the DispenseQueue loop between elements. It is set by InterruptQueue or, in
        /// auto-ending mode, by an interrupted or handler-skipped element, and it is cleared each
        /// time a new loop starts.
        /// </summary>
        protected bool _InterruptQueue = false;

        #endregion Variabili

        public VDispenser()
        {
            // Loads the default COM port and wires the queue's change event; an override that does
            // not call the base must repeat both steps.
            OnInitializeClass();
        }

        #region Properties

        public virtual bool AdviseIfNotOptimizedMultiCanister
        {
            get
            {
                return true;
            }
        }

        public virtual CanisterList Canisters
        {//------------------------------------------------------
            get
            {
                return _Canisters;
            }//------------------------------------------------------
            set
            {
                _Canisters = value;
            }
        }//------------------------------------------------------

        public virtual bool ManageCanisters
        {//------------------------------------------------------
            get
            {
                return _ManageCanisters;
            }//------------------------------------------------------
            // Turning management on creates and initialises a canister list only if none exists.
            // Turning it off keeps the current list, so Canisters and NumberOfCanisters still
            // report it.
            set
            {
                _ManageCanisters = value;
                if (_ManageCanisters && _Canisters == null)
                {
                    _Canisters = new CanisterList(this);
                    _Canisters.InitCanisters();
                }

            }
        }//------------------------------------------------------

        public virtual int NumberOfCanisters
        {//------------------------------------------------------
            get
            {
                if (_Canisters != null)
                {
                    return _Canisters.Count;
                }
                return 0;
            }//------------------------------------------------------
            set
            {
                try
                {

                    // Reinitialises only when the list is missing or the count changes. Assigning
                    // the current count, e.g. 16 when 16 canisters exist, leaves existing canister
                    // data untouched; a different value calls InitCanisters(value) on the existing
                    // list instead of building a new one.
                    if (_Canisters == null || value != _Canisters.Count)
                    {
                        if (_Canisters == null)
                        {
                            _Canisters = new CanisterList(this);
                        }
                        _Canisters.InitCanisters(value);
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }//------------------------------------------------------

        public virtual string DataPath
        {//------------------------------------------------------
            get
            {
                return _DataPath;
            }//------------------------------------------------------
            set
            {
                string str = value;

                // Strips a single trailing '\' or '/', so a path ending in two separators keeps
                // one. Null and empty values are stored as given.
                if (str != null && str.Length > 0)
                {
                    if (str[str.Length - 1] == '\\' || str[str.Length - 1] == '/')
                    {
                        str = str.Substring(0, str.Length - 1);
                    }
                }
                _DataPath = str;

                // Outside Direct mode the calibration list is reloaded with LoadAll right after
                // the new path is stored, so the path must already be usable; in Direct mode
                // nothing is loaded.
                if (Mode != E_DispenserMode.Direct && Calibration != null)
                {
                    Calibration.LoadAll();
                }
            }
        }//------------------------------------------------------

        public virtual IVolumetricCalibrationDataList Calibration
        {
            get { return _Calibration; }
            set { _Calibration = value; }
        }

        public virtual E_DispenserMode Mode
        {//------------------------------------------------------
            get
            {
                return _Mode;
            }//------------------------------------------------------
            set
            {
                // A change is applied only when both the current and the requested mode differ
                // from Direct; a request to enter or leave Direct leaves _Mode unchanged and
                // raises nothing. Going from StandBy to Dispense, for instance, passes the request
                // through OnDispenserModeChanging, stores its return value and raises
                // DispenserModeChanged with the previous and actual values.
                if (_Mode != value)
                {
                    if (_Mode != E_DispenserMode.Direct && value != E_DispenserMode.Direct)
                    {
                        DispenserModeChangedEventArgs e = new DispenserModeChangedEventArgs();
                        e.PreviousMode = _Mode;
                        // The hook may substitute another mode, and whatever it returns is stored.
                        // If that equals the previous mode, OnDispenserModeChanged stays silent.
                        _Mode = OnDispenserModeChanging(value);
                        e.ActualMode = _Mode;
                        OnDispenserModeChanged(e);
                    }
                }
            }
        }//------------------------------------------------------

        public virtual int BoardInitializationCounter
        {//------------------------------------------------------
            get
            {
                return _BoardInitializationCounter;
            }//------------------------------------------------------
            set
            {
                _BoardInitializationCounter = value;
            }
        }//------------------------------------------------------

        public virtual IGetStatusResult Status
        {//------------------------------------------------------
            get
            {
                return _Status;
            }//------------------------------------------------------
            set
            {
                _Status = value;
            }
        }//------------------------------------------------------

        public virtual bool DemoMode
        {//------------------------------------------------------
            get
            {
                // True when either DemoMode or RetryingInDemoMode is set, while the setter writes
                // only DemoMode. Setting false can therefore still read back true if
                // RetryingInDemoMode is on.
                return _ConnectionSettings.DemoMode || _ConnectionSettings.RetryingInDemoMode;
            }//------------------------------------------------------
            set
            {
                _ConnectionSettings.DemoMode = value;
            }
        }//------------------------------------------------------

        #region Frames & Forms

        public virtual object Settings
        {//------------------------------------------------------
            get
            {
                // Form-related objects are not implemented in the base; reading or writing
                // Settings, Agitation or ManualCommands on a driver that does not override them
                // throws.
                throw new NotImplementedException();
            }//------------------------------------------------------
            set
            {
                throw new NotImplementedException();
            }
        }//------------------------------------------------------

        public virtual object Agitation
        {//------------------------------------------------------
            get
            {
                throw new NotImplementedException();
            }//------------------------------------------------------
            set
            {
                throw new NotImplementedException();
            }
        }//------------------------------------------------------

        public virtual object ManualCommands
        {//------------------------------------------------------
            get
            {
                throw new NotImplementedException();
            }//------------------------------------------------------
            set
            {
                throw new NotImplementedException();
            }
        }//------------------------------------------------------

        #endregion Frames & Forms

        public virtual int RefreshStatusInterval
        {//------------------------------------------------------
            get { return _RefreshStatusInterval; }
            set { _RefreshStatusInterval = value; }
        }//------------------------------------------------------

        public virtual DispensingFormula ActualFormula
        {//------------------------------------------------------
            get
            {
                return _ActualFormula;
            }//------------------------------------------------------
            set
            {
                _ActualFormula = value;
            }
        }//------------------------------------------------------

        public virtual E_SortingMode FormulationSortingMode
        {//------------------------------------------------------
            get
            {
                return _FormulaSortingMode;
            }//------------------------------------------------------
            set
            {
                _FormulaSortingMode = value;
            }
        }//------------------------------------------------------

        #region information
        public virtual IGetVersionResult BoardVersion
        {
            get
            {
                // The board version exists only for a derived driver that talks to a board; the
                // base throws on both get and set.
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public virtual int ComPortNumber
        {
            get
            {
                // Read-only view of the port held in the connection settings. It is changed
                // through the protected _ComPortNumber, which OnInitializeClass and derived
                // connection code write.
                return _ComPortNumber;
            }
        }

        public virtual string DiagnosticLogPath
        {//------------------------------------------------------
            get { return _DiagnosticLogPath; }
            set
            {
                // Same single-separator trimming as DataPath. LogObjectOnFile treats a null or
                // empty value as logging switched off.
                string str = value;
                if (str != null && str.Length > 0)
                {
                    if (str[str.Length - 1] == '\\' || str[str.Length - 1] == '/')
                    {
                        str = str.Substring(0, str.Length - 1);
                    }
                }
                _DiagnosticLogPath = str;
            }
        }//------------------------------------------------------

        public virtual IPurgeSettingsList PurgeSettings
        {//------------------------------------------------------
            get { return _PurgeSettings; }
            set { _PurgeSettings = value; }
        }

        public virtual E_ConfirmRequestType ConfirmPlaceCanType
        {
            get { return _ConfirmPlaceType; }
            set { _ConfirmPlaceType = value; }
        }

        public virtual VDispenserList ParentList
        {
            get { return _ParentList; }
            set { _ParentList = value; }
        }

        public virtual int ParentListDispenserIndex
        {
            get
            {
                // Returns -1 when there is no parent list, when the list is empty, or when IndexOf
                // throws; otherwise IndexOf's result is returned directly.
                int index = -1;
                try
                {
                    if (_ParentList != null && _ParentList.Count > 0)
                    {
                        return _ParentList.IndexOf(this);
                    }
                }
                catch { }
                return index;
            }
        }

        #endregion information

        #region Queue Management

        public virtual DispensingFormulaQueue DispensingQueue
        {//------------------------------------------------------
            get
            {
                return _DispensingQueue;
            }//------------------------------------------------------
            set
            {
                // The queue loop reads _DispensingQueue on every pass, so replacing it while
                // DispenseQueue runs changes what the next pass sees.
                _DispensingQueue = value;
            }
        }//------------------------------------------------------

        #endregion Queue Management

        public virtual AvailableColorants Colorants
        {//------------------------------------------------------
            get
            {
                return _Colorants;
            }//------------------------------------------------------
            set
            {
                _Colorants = value;
            }
        }//------------------------------------------------------

        public virtual E_DispensingType DefaultDispensingType
        {//------------------------------------------------------
            get { return _DefaultDispensingType; }
            set { _DefaultDispensingType = value; }
        }//------------------------------------------------------

        #region Translation & PrintReport

        public virtual HERO_Translater.TranslaterDrv Translater
        {
            get { return _Translater; }
            set { _Translater = value; }
        }

        public virtual bool ManagePrintReportPlugin
        {
            get { return _ManagePrintReportPlugin; }
            set { _ManagePrintReportPlugin = value; }
        }

        #endregion Translation & PrintReport

        #region Connection

        public virtual bool AllowSocketConnection
        {//------------------------------------------------------
            get
            {
                // Read-only here. When false, OpenConnectionWithSettings rewrites a saved Socket
                // communication mode to SerialPort and saves it; derived drivers set the field to
                // allow sockets.
                return _AllowSocketConnection;
            }//------------------------------------------------------
        }//------------------------------------------------------

        public virtual bool AlwaysAutodetectSerialPort {
            // When true, serial connections use port autodetection even if the saved settings do
            // not ask for it.
            get { return _AlwaysAutodetectSerialPort; }
        }

        public virtual VConnectionSettings ConnectionSettings
        {
            get
            {
                return _ConnectionSettings;
            }
            set
            {
                _ConnectionSettings = value;
            }
        }

        #endregion Connection

        #region Security

        public virtual E_LoginType LoginType
        {
            get { return _LoginType; }
            set { _LoginType = value; }
        }

        #endregion Security

        #region Shared Canister

        public virtual bool SharedCanisterEventsManaged
        {
            get
            {
                bool result = false;
                try
                {
                    // True when at least one handler is attached to SharedCanisterRequest or
                    // SharedCanisterSendNeeded; the same null checks decide Handled in the two
                    // internal raisers.
                    result = (SharedCanisterRequest != null || SharedCanisterSendNeeded != null);

                }
                catch { }
                return result;
            }
        }

        #endregion Shared Canister

        #region Can Height
        public virtual VCanHeightManagementSettings CanHeightManagementSettings
        {//------------------------------------------------------
            get { return _CanHeightManagementSettings; }
            set { _CanHeightManagementSettings = value; }
        }//------------------------------------------------------

        #endregion Can Height

        #endregion Properties

        #region MethodsVoid

        protected int _ComPortNumber {
            get
            {
                // Protected alias of the connection settings' port number. Because the public
                // ComPortNumber is read-only, derived drivers update the port through this
                // property, e.g. after autodetection finds a different port.
                return _ConnectionSettings.ComPortNumber;
            }
            set
            {
                _ConnectionSettings.ComPortNumber = value;
            }
        }

        #region Connection

        public virtual DialogResult ShowConnectionSettings(frmConnectionSettingsArgs pArgs) {
            try
            {
                // Fills in missing arguments: null becomes a NormalCall request for this driver,
                // and an args object without Drv gets this driver.
                if (pArgs == null)
                {
                    pArgs = new frmConnectionSettingsArgs(this, frmConnectionSettingsArgs.E_ConnectionSettingsFormReason.NormalCall);
                }
                else if (pArgs.Drv == null)
                {
                    pArgs.Drv = this;
                }

                // The form is shown modally and then disposed. The answer comes from pArgs.Result,
                // not from ShowDialog's return value, so the form has to write it there.
                frmConnectionSettings frmConn = new frmConnectionSettings(pArgs);
                frmConn.ShowDialog();
                frmConn.Dispose();
                frmConn = null;
                return pArgs.Result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public virtual DialogResult ShowConnectionSettings() {
            try
            {
                return ShowConnectionSettings(null);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion Connection
        //--------------------------------------------------------
        public virtual bool ChangeMode(E_DispenserMode pNewMode)
        {//------------------------------------------------------
            try
            {
                // Returns whether the mode actually became pNewMode. The Mode setter ignores
                // transitions to or from Direct and OnDispenserModeChanging may substitute a
                // value, so ChangeMode(Direct) from StandBy, for example, returns false.
                Mode = pNewMode;
                return _Mode == pNewMode;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }//------------------------------------------------------

        #region Smart Methods
        //--------------------------------------------------------
        public virtual ControlFormulaResult ControlFormula(DispensingFormula pFormula)
        {//------------------------------------------------------
            try
            {
                // Validation is delegated to Utilities.ControlFormula with this driver;
                // ControlForDispensing loops on the returned eResult.
                return Utilities.ControlFormula(pFormula, this);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }//------------------------------------------------------

        public virtual void ManageTolerances(DispensingFormula pFormula)
        {//------------------------------------------------------
            try
            {
                // Fills each formula item's missing advise and maximum tolerances from the
                // calibration entry for its circuit. Circuits are 1-based, so an item on circuit 0
                // or beyond the canister count is left untouched. Any exception ends the whole
                // loop silently and leaves later items without defaults; with a null Canisters
                // list the first item throws and nothing is filled.
                for (int li_Item = 0; li_Item < pFormula.Count; li_Item++)
                {
                    if (pFormula[li_Item].Circuit>0 && pFormula[li_Item].Circuit<=Canisters.Count)
                    {
                        if (pFormula[li_Item].AdviseTolerance == null)
                        {
                            // Stores the result of Clone() rather than the calibration's own
                            // tolerance instance. Only null tolerances are replaced, so values
                            // already on the item are kept.
                            pFormula[li_Item].AdviseTolerance = (DispensingTolerance)this.Calibration.GetItemFromCircuit(pFormula[li_Item].Circuit).AdviseTolerance.Clone();
                        }
                        if (pFormula[li_Item].MaximumTolerance == null)
                        {
                            pFormula[li_Item].MaximumTolerance = (DispensingTolerance)this.Calibration.GetItemFromCircuit(pFormula[li_Item].Circuit).MaximumTolerance.Clone();
                        }
                    }
                }
            }
            catch { }
        }//------------------------------------------------------

        public virtual IGetFreeRunningCounterResult GetFreeRunningCounter() {
            // Counter operations are device-specific; the base throws for both reading and
            // resetting.
            throw new NotImplementedException();
        }

        public virtual IVCdmResult ResetFreeRunningCounter() {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Dispenses one formula into one or more pails, resuming from pCDFormula.PartialResult
        /// when one is given. For each pail it runs ControlForDispensing and, if that passes,
        /// DispenseFormula on a clone of the formula, appending each report so that result[i]
        /// belongs to pail i+1. The loop stops at the first failed control or unsuccessful
        /// dispense. In Direct mode no pail is processed, the result only receives its padding, and
        /// only the Terminated event is raised.
        /// </summary>
        public virtual ControlAndDispenseFormulaResult ControlAndDispenseFormula(ControlAndDispenseFormulaArgs pCDFormula) {
            try
            {
                ControlAndDispenseFormulaResult result = null;

                // A formula whose type is NotSet takes the driver's default before anything else
                // reads it.
                if (pCDFormula.Formula.DispensingType == E_DispensingType.NotSet)
                {

                    pCDFormula.Formula.DispensingType = DefaultDispensingType;
                }

                // When resuming, the partial result keeps its earlier reports and counters. A
                // fresh result starts at pail 1, except in single-can mode, where the caller's
                // CurrentPail selects which pail to dispense.
                if (pCDFormula.PartialResult != null)
                {
                    result = pCDFormula.PartialResult;
                }
                else
                {
                    result = new ControlAndDispenseFormulaResult(pCDFormula.ID);

                    if (!pCDFormula.SingleCanDispensing)
                    {
                        pCDFormula.CurrentPail = 1;
                    }
                }

                result.SingleCanDispensing = pCDFormula.SingleCanDispensing;

                // Pads with nulls so that the next report lands at index CurrentPail-1. Example: a
                // partial result holding one report with CurrentPail 3 gets one null at index 1,
                // and pail 3's report is then added at index 2.
                for (int li_Item = result.Count; li_Item < pCDFormula.CurrentPail - 1; li_Item++)
                {
                    result.Add(null);
                }

                // Upper bound of the pail loop. Single-can mode uses CurrentPail, so exactly one
                // pass runs (CurrentPail 2 gives li_Pail 1 only). Otherwise the bound is
                // PartialTotalPails when positive, else TotalPails; e.g. TotalPails 5,
                // PartialTotalPails 3 and CurrentPail 1 run pails 1 to 3.
                int li_TotalPail = 0;
                if (pCDFormula.SingleCanDispensing)
                {
                    li_TotalPail = pCDFormula.CurrentPail;
                }
                else if (pCDFormula.PartialTotalPails > 0)
                {
                    li_TotalPail = pCDFormula.PartialTotalPails;
                }
                else
                {
                    li_TotalPail = pCDFormula.TotalPails;
                }

                if (_Mode != E_DispenserMode.Direct)
                {
                    // The formula takes the request's ID before the Started event. originalMode is
                    // saved because ControlForDispensing switches the driver to Dispense mode.
                    pCDFormula.Formula.ID = pCDFormula.ID;
                    bool failed = false;
                    E_DispenserMode originalMode = _Mode;
                    OnControlAndDispenseFormulaStarted(new ControlAndDispenseFormulaEventArgs(pCDFormula, result));

                    for (int li_Pail = pCDFormula.CurrentPail - 1; li_Pail < li_TotalPail && !failed; li_Pail++)
                    {
                        // CurrentPail is updated first because ControlForDispensing passes it into
                        // the PlaceCan and ConfirmRequest args for the pail being placed.
                        pCDFormula.CurrentPail = li_Pail + 1;

                        failed = !ControlForDispensing(pCDFormula);

                        if (!failed)
                        {
                            StartingTerminatedDispensingEventArgs e = new StartingTerminatedDispensingEventArgs(pCDFormula.Formula, E_StartingTerminatedDispensing.Starting, true, li_Pail + 1, pCDFormula.TotalPails);
                            OnStartingTerminatedDispensing(e);

                            // CurrentCan and TotalCans are written on the formula before Clone()
                            // is called, so the object passed to DispenseFormula is built from a
                            // formula that already carries the pail position.
                            pCDFormula.Formula.CurrentCan = pCDFormula.CurrentPail;
                            pCDFormula.Formula.TotalCans = pCDFormula.TotalPails;

                            DispensingFormulaReport dispenseResult = this.DispenseFormula((DispensingFormula)pCDFormula.Formula.Clone());

                            result.Add(dispenseResult);

                            // The Starting args object is reused for the Terminated notification,
                            // now carrying the report and its success flag;
                            // OnStartingTerminatedDispensing re-enables a temporarily disabled can
                            // sensor on this call.
                            e.Operation = E_StartingTerminatedDispensing.Terminated;
                            e.Report = dispenseResult;
                            e.Successful = dispenseResult.eResult == E_DispenseResult.Ok;

                            if (e.Successful)
                            {
                                result.TotalDispensed++;
                            }
                            else
                            {
                                result.Interrupted++;
                            }
                            this.OnStartingTerminatedDispensing(e);

                            // The bound is read again after each pail, so a handler that changes
                            // PartialTotalPails or TotalPails during the run moves the end of the
                            // loop; single-can mode keeps its one-pail bound.
                            if (!pCDFormula.SingleCanDispensing)
                            {
                                if (pCDFormula.PartialTotalPails > 0)
                                {
                                    li_TotalPail = pCDFormula.PartialTotalPails;
                                }
                                else
                                {
                                    li_TotalPail = pCDFormula.TotalPails;
                                }
                            }

                            failed = !e.Successful;
                        }
                    }

                    // Compares the accumulated TotalDispensed with TotalPails, not with the pails
                    // run in this call. In single-can or resumed runs it becomes true only once
                    // the earlier and current successes add up, e.g. 2 resumed plus 1 new out of
                    // 3.
                    result.AllDispensed = (result.TotalDispensed == pCDFormula.TotalPails);

                    // Restores the mode found on entry, undoing the switch to Dispense; ChangeMode
                    // is subject to the Mode setter's rules.
                    if (_Mode != originalMode)
                    {
                        ChangeMode(originalMode);
                    }
                }

                // Raised in Direct mode too, right after the result is padded; Started is raised
                // only outside Direct mode.
                OnControlAndDispenseFormulaTerminated(new ControlAndDispenseFormulaEventArgs(pCDFormula, result));

                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public bool ControlForDispensing(DispensingFormula pFormula)
        {
            try
            {
                // Overload for a bare formula: wraps it in new arguments and turns any exception
                // into false.
                return ControlForDispensing(new ControlAndDispenseFormulaArgs(pFormula), true);
            }
            catch
            {
                return false;
            }
        }

        public bool ControlForDispensing()
        {
            // Runs the same sequence on default-constructed arguments.
            return this.ControlForDispensing(new ControlAndDispenseFormulaArgs(), false);
        }

        public bool ControlForDispensing(ControlAndDispenseFormulaArgs pCDFormula)
        {
            return this.ControlForDispensing(pCDFormula, true);
        }

        /// <summary>
        /// Prepares the machine for one pail and returns true when dispensing may start. The stages
        /// run in order: formula control, with retry or override decided by the
        /// DispensigFormulaControlFailed handler; a switch to Dispense mode and RestoreAlarm;
        /// BeforePlaceCan, where Handled cancels; a confirm loop that asks ConfirmRequest,
        /// optionally positions the elevator for the can height, and waits for IsReadyToDispense
        /// while recovering alarms through DispenserInAlarm; and finally AfterPlaceCan, where
        /// Handled again cancels. Any exception returns false.
        /// </summary>
        public bool ControlForDispensing(ControlAndDispenseFormulaArgs pCDFormula, bool pControlFormula)
        {
            bool repeat = true;
            bool failed = false;
            try
            {
                // Cleared per call, so only a can-sensor override chosen during this call triggers
                // the re-enable after dispensing.
                _NeedToReEnableCanSensorAfterDispensed = false;

                repeat = true;
                // Repeats ControlFormula until it succeeds or the handler's answer ends the loop.
                // With no handler attached, Result keeps the value the args were constructed with,
                // and the default branch treats anything other than Retry or DispenseAnyway as
                // Undo.
                while (repeat && !failed)
                {
                    ControlFormulaResult controlResult = this.ControlFormula(pCDFormula.Formula);
                    if (controlResult.eResult == E_ControlFormulaResult.Successful)
                    {
                        repeat = false;
                        failed = false;
                    }
                    else
                    {
                        DispensigFormulaControlFailedEventArgs EventDispensigFormulaControlFailed = new DispensigFormulaControlFailedEventArgs(pCDFormula.Formula, controlResult);
                        OnDispensigFormulaControlFailed(EventDispensigFormulaControlFailed);

                        switch (EventDispensigFormulaControlFailed.Result)
                        {
                            case E_DispensigFormulaControlFailed.Retry:
                                repeat = true;
                                failed = false;
                                break;
                            case E_DispensigFormulaControlFailed.DispenseAnyway:
                                repeat = false;
                                failed = false;
                                break;
                            case E_DispensigFormulaControlFailed.Undo:
                            default:
                                repeat = false;
                                failed = true;
                                break;
                        }
                    }
                }

                if (!failed)
                {
                    // Switches to Dispense mode before the can is placed;
                    // ControlAndDispenseFormula restores the earlier mode afterwards.
                    if (_Mode != E_DispenserMode.Dispense)
                    {
                        this.ChangeMode(E_DispenserMode.Dispense);
                    }

                    if (!failed)
                    {
                        // RestoreAlarm is called before every can placement and its return value
                        // is not used here; an alarm that remains is dealt with later in the
                        // confirm loop.
                        RestoreAlarm();

                        //Gestione PlaceCanEvent
                        PlaceCanEventArgs e = new PlaceCanEventArgs(pCDFormula.CurrentPail, pCDFormula.TotalPails, pCDFormula.Formula);
                        // A BeforePlaceCan handler that sets Handled cancels this pail. The same
                        // args object is raised again as AfterPlaceCan once the can is confirmed.
                        OnBeforePlaceCan(e);
                        failed = e.Handled;

                        if (!failed)
                        {
                            repeat = true;
                            // Each pass asks for confirmation. A negative answer cancels, while a
                            // confirmed can that is neither ready nor in alarm repeats the whole
                            // pass, including the can-height positioning.
                            while (repeat)
                            {
                                ConfirmRequestEventArgs EventConfirmRequest = new ConfirmRequestEventArgs(_ConfirmPlaceType, false, pCDFormula);
                                this.OnConfirmRequest(EventConfirmRequest);

                                if (EventConfirmRequest.ConfirmResult)
                                {
                                    // Can-height handling applies only to a non-empty formula not
                                    // marked IsAllExternally, with settings present, supported and
                                    // enabled; otherwise control goes straight to the readiness
                                    // check.
                                    if (pCDFormula.Formula.Count > 0
                                        && !pCDFormula.Formula.IsAllExternally
                                        && this._CanHeightManagementSettings != null
                                        && _CanHeightManagementSettings.IsSupported
                                        && _CanHeightManagementSettings.Enabled
                                        )
                                    {
                                        CanHeightItem canHeightItem = null;
                                        DispensingFormulaInformation info = pCDFormula.Formula.Information;
                                        if (info != null)
                                        {
                                            // After this lookup, an info.CanHeight at or below 0
                                            // means no height is known for the can, and
                                            // CanHeightItemNotFound is raised with whatever item
                                            // the lookup returned.
                                            canHeightItem = _CanHeightManagementSettings.SearchCanHeightItemAndManageFormulaInformation(pCDFormula.Formula);
                                            if (info.CanHeight <= 0)
                                            {
                                                CanHeightItemNotFoundEventArgs args = new CanHeightItemNotFoundEventArgs(canHeightItem);
                                                OnCanHeightItemNotFound(args);
                                                // Ignore and any unlisted answer move the elevator
                                                // fully up and continue. NewCanCalibrated copies
                                                // code, capacity and height from args.Item into the
                                                // formula information and stores a new can in the
                                                // settings. CalibrateCanHeight measures now, saving
                                                // but not moving down afterwards. Cancel stops the
                                                // pail.
                                                switch (args.Result)
                                                {
                                                    case E_CanHeightItemNotFoundResult.Ignore:
                                                    default:
                                                        MoveElevator(E_SMSPLiftArg.Up);
                                                        break;
                                                    case E_CanHeightItemNotFoundResult.NewCanCalibrated:
                                                        info.CanCode = args.Item.CanCode;
                                                        info.CanCapacity = args.Item.CanCapacity;
                                                        info.CanHeight = args.Item.CanHeight;
                                                        // A new can is added only if it is not already in
                                                        // the list; the settings are saved in either case.
                                                        if (args.Item.IsNewCan && _CanHeightManagementSettings.Cans.IndexOf(args.Item) < 0)
                                                        {
                                                            _CanHeightManagementSettings.AddCan(args.Item);
                                                        }
                                                        _CanHeightManagementSettings.Save();
                                                        break;
                                                    case E_CanHeightItemNotFoundResult.CalibrateCanHeight:
                                                        failed = !CalibrateCanHeight(canHeightItem, true, false);
                                                        break;
                                                    case E_CanHeightItemNotFoundResult.Cancel:
                                                        failed = true;
                                                        break;
                                                }
                                            }
                                            else
                                            {
                                                // Moves to the expected height and checks the
                                                // reading; the loop repeats only when the
                                                // CanHeightItemCheckFailed handler answers Retry.
                                                bool repeatMove = true;
                                                while (repeatMove)
                                                {
                                                    repeatMove = false;
                                                    MoveElevatorToCanHeightArgs EventMoveElevatorToCanHeight = new MoveElevatorToCanHeightArgs(canHeightItem);
                                                    MoveElevatorToCanHeightResult mResult = MoveElevatorToCanHeight(EventMoveElevatorToCanHeight);
                                                    if (mResult != null)
                                                    {
                                                        switch (mResult.Result)
                                                        {
                                                            case E_MoveElevatorToCanHeightResult.Done:
                                                                // Tolerance in mm for this can height; a detected
                                                                // height is accepted within plus or minus this
                                                                // range. Example: expected 250 with a range of 3
                                                                // accepts 247 to 253. A reading of 254 raises the
                                                                // check-failed event, and so does a missing
                                                                // can-sensor signal even at the right height.
                                                                double rangeMm = _CanHeightManagementSettings.Tolerance.GetToleranceG(mResult.Item.CanHeight);
                                                                bool checkOk = (mResult.DetectedCanHeight >= mResult.Item.CanHeight-rangeMm
                                                                    && mResult.DetectedCanHeight <= mResult.Item.CanHeight + rangeMm);

                                                                if ((!checkOk || !mResult.DetectedCanSensor))
                                                                {
                                                                    CanHeightItemCheckFailedEventArgs _args = new CanHeightItemCheckFailedEventArgs(mResult);
                                                                    OnCanHeightItemCheckFailed(_args);
                                                                    switch (_args.Result)
                                                                    {
                                                                        case E_CanHeighItemCheckFailedResult.Cancel:
                                                                            failed = true;
                                                                            break;
                                                                        case E_CanHeighItemCheckFailedResult.Retry:
                                                                            repeatMove = true;
                                                                            break;
                                                                        case E_CanHeighItemCheckFailedResult.IgnoreCanSensor:
                                                                            // The sensor is disabled only when the status shows
                                                                            // it inactive; the flag makes
                                                                            // OnStartingTerminatedDispensing switch it back on
                                                                            // after dispensing, and the pail then continues.
                                                                            if (!_Status.CanSensor)
                                                                            {
                                                                                this._NeedToReEnableCanSensorAfterDispensed = true;
                                                                                this.TemporaryCanSensorEnableSet(false);
                                                                            }
                                                                            break;
                                                                        case E_CanHeighItemCheckFailedResult.GotoCanSensor:
                                                                            // Moves fully up and continues without a new check.
                                                                            MoveElevator(E_SMSPLiftArg.Up);
                                                                            break;
                                                                        case E_CanHeighItemCheckFailedResult.CalibrateCanHeight:
                                                                            failed = !CalibrateCanHeight(canHeightItem, true, false);
                                                                            break;
                                                                        default:
                                                                            failed = true;
                                                                            break;
                                                                    }
                                                                }
                                                                break;
                                                            // Failed, Cancel, unlisted results and a null result
                                                            // (below) all cancel the pail; no retry is offered
                                                            // for them.
                                                            case E_MoveElevatorToCanHeightResult.Failed:
                                                            default:
                                                                failed = true;
                                                                break;
                                                            case E_MoveElevatorToCanHeightResult.Cancel:
                                                                failed = true;
                                                                break;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        failed = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    
                                    



                                    // Any failure in the can-height stage ends the confirm loop.
                                    if (failed)
                                    {
                                        repeat = false;
                                    }

                                    if (!failed)
                                    {
                                        // Ready ends the loop successfully. Otherwise an alarm is
                                        // offered for recovery, and a not-ready state without an
                                        // alarm simply repeats the confirm pass.
                                        if (IsReadyToDispense(true))
                                        {
                                            repeat = false;
                                            failed = false;
                                        }
                                        else if (IsInAlarm(false))
                                        {//Gestione Allarme
                                            // Keeps raising DispenserInAlarm while the handler
                                            // asks to restore and RestoreAlarm fails. A handler
                                            // that leaves TryToRestore false cancels the pail.
                                            repeat = true;
                                            while (repeat)
                                            {
                                                DispenserInAlarmEventArgs EventDispenserInAlarm = new DispenserInAlarmEventArgs();
                                                this.OnDispenserInAlarm(EventDispenserInAlarm);
                                                if (EventDispenserInAlarm.TryToRestore)
                                                {
                                                    if (this.RestoreAlarm())
                                                    {
                                                        repeat = false;
                                                        failed = false;
                                                    }
                                                    else
                                                    {
                                                        repeat = true;
                                                        failed = false;
                                                    }
                                                }
                                                else
                                                {
                                                    repeat = false;
                                                    failed = true;
                                                }
                                            }
                                            // After a successful restore the confirm pass is
                                            // repeated, so the operator confirms again and
                                            // readiness is checked again.
                                            repeat = !failed;
                                        }
                                        else
                                        {
                                            repeat = true;
                                            failed = false;
                                        }
                                    }
                                }
                                else
                                {
                                    // A refused confirmation cancels the pail.
                                    repeat = false;
                                    failed = true;
                                }
                            }
                            // The args are the same object used for BeforePlaceCan, and Handled is
                            // still false here because a true value would have cancelled earlier;
                            // an AfterPlaceCan handler that sets it true cancels the pail.
                            if (!failed)
                            {
                                //Gestione PlaceCanEvent
                                OnAfterPlaceCan(e);
                                failed = e.Handled;
                            }
                        }
                    }
                }

                return !failed;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Moves the elevator so that a can of pArgs.Item.CanHeight meets the can sensor plus an
        /// offset, then measures. The result is built from the item first and keeps its default
        /// Result if anything later throws, for instance when the settings are null.
        /// </summary>
        public virtual MoveElevatorToCanHeightResult MoveElevatorToCanHeight(MoveElevatorToCanHeightArgs pArgs)
        {
            try
            {
                MoveElevatorToCanHeightResult mResult = new MoveElevatorToCanHeightResult(pArgs.Item);
                try
                {
                    bool checkOk = false;

                    if (this._CanHeightManagementSettings != null
                        && this._CanHeightManagementSettings.IsSupported)
                    {
                        // Target position = sensor height - can height + offset after the sensor.
                        // Example: sensor at 400 mm, can 250 mm and offset 10 mm give a move to
                        // 160 mm. The move is skipped when the settings are missing or
                        // unsupported, which leaves checkOk false.
                        checkOk = MoveElevatorAt(_CanHeightManagementSettings.CanSensorHeightMm - pArgs.Item.CanHeight + _CanHeightManagementSettings.OffsetAfterCanSensorMm, true);
                    }

                    // The detected height is the distance from the current elevator position up to
                    // the sensor height; a sensor at 400 mm with the elevator at 150 mm gives 250
                    // mm.
                    mResult.DetectedCanHeight = (_CanHeightManagementSettings.CanSensorHeightMm - GetCurrentElevatorPositionMm());
                    // In demo mode the detected height is forced to the expected one, so the
                    // tolerance check in ControlForDispensing sees an exact match.
                    if (DemoMode)
                    {
                        mResult.DetectedCanHeight = pArgs.Item.CanHeight;
                    }
                    mResult.DetectedCanSensor = _Status.CanSensor;

                    // Done requires both a successful move and a non-negative reading; otherwise
                    // the result is Cancel if an abort was sent, else Failed.
                    if (checkOk && mResult.DetectedCanHeight >= 0)
                    {
                        mResult.Result = E_MoveElevatorToCanHeightResult.Done;
                    }
                    else if (_AbortSent)
                    {
                        mResult.Result = E_MoveElevatorToCanHeightResult.Cancel;
                    }
                    else
                    {
                        mResult.Result = E_MoveElevatorToCanHeightResult.Failed;
                    }
                }
                catch { }
                return mResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public virtual double GetCurrentElevatorPositionMm()
        {
            try
            {
                return GetCurrentElevatorPositionMm(true);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public virtual double GetCurrentElevatorPositionMm(bool pRefreshFromDevice)
        {
            // The base returns -1, which callers treat as an unknown position:
            // MoveElevatorUnderCanSensor falls back to moving down, and CalibrateCanHeight fails.
            return -1;
        }

        public virtual bool MoveElevator(E_SMSPLiftArg pMovementType)
        {
            try
            {
                return this.MoveElevator(pMovementType, true);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public virtual bool MoveElevator(E_SMSPLiftArg pMovementType, bool pWaitUntilComplete)
        {
            // The base reports every elevator move as failed, here and in MoveElevatorAt; derived
            // drivers supply the motion.
            return false;
        }

        public virtual bool MoveElevatorAt(double pMm, bool pWaitUntilComplete)
        {
            return false;
        }

        /// <summary>
        /// Returns false if RefreshStatus fails. If the can sensor is not active, the elevator is
        /// treated as already clear and true is returned. With the sensor active, the elevator
        /// moves 50 mm lower, or fully Down when that target would be 0 or below.
        /// </summary>
        public virtual bool MoveElevatorUnderCanSensor(bool pWaitUntilComplete)
        {
            bool result = false;
            try
            {
                if (RefreshStatus())
                {
                    if (_Status.CanSensor)
                    {
                        double positionMm = GetCurrentElevatorPositionMm(true);

                        bool checkOk = true;

                        if (positionMm >= 0)
                        {
                            // Position 0 counts as already at the bottom and succeeds without
                            // moving.
                            if (positionMm > 0)
                            {
                                // Example: at 120 mm the target is 70 mm; at 40 mm the target
                                // would be -10, so the elevator is sent fully Down instead.
                                double newPositionMm = positionMm - 50;
                                if (newPositionMm > 0)
                                {
                                    if (MoveElevatorAt(positionMm - 50, pWaitUntilComplete))
                                    {
                                        result = true;
                                    }
                                    else
                                    {
                                        checkOk = false;
                                    }
                                }
                                else
                                {
                                    result = MoveElevator(E_SMSPLiftArg.Down, pWaitUntilComplete);
                                }
                            }
                            else
                            {
                                result = true;
                            }
                        }
                        else
                        {
                            checkOk = false;
                        }

                        // Fallback when the position is unknown or the positioned move failed:
                        // Down is sent without waiting. If the caller asked to wait, the move gets
                        // 3 seconds and is then stopped with Abort, and _AbortSent is cleared so
                        // that the next MoveElevatorToCanHeight does not report Cancel.
                        if (!checkOk && !result)
                        {
                            if (pWaitUntilComplete)
                            {
                                result = MoveElevator(E_SMSPLiftArg.Down, false);
                                if (result)
                                {
                                    Thread.Sleep(3000);
                                    Abort();
                                    _AbortSent = false;
                                    result = true;
                                }
                            }
                            else
                            {
                                result = MoveElevator(E_SMSPLiftArg.Down, false);
                            }
                        }
                    }
                    else
                    {
                        result = true;
                    }

                }
            }
            catch
            {
                result = false;
            }
            return result;
        }

        public virtual bool CalibrateCanHeight(CanHeightItem pItem)
        {
            return CalibrateCanHeight(pItem, true, true);
        }

        public virtual bool CalibrateCanHeight(CanHeightItem pItem, bool pSaveIfSuccessful)
        {
            return CalibrateCanHeight(pItem, pSaveIfSuccessful, true);
        }

        /// <summary>
        /// Measures the can on the elevator as sensor height minus elevator position and returns
        /// true when a positive height was stored in pItem.CanHeight. It runs only with settings
        /// present and Enabled; IsSupported is not checked here. A null pItem is replaced by a new
        /// local item, which the caller does not receive.
        /// </summary>
        public virtual bool CalibrateCanHeight(CanHeightItem pItem, bool pSaveIfSuccessful, bool pMoveDownAfterCalibration)
        {
            bool result = false;

            try
            {
                if (this._CanHeightManagementSettings != null && this._CanHeightManagementSettings.Enabled)
                {
                    if (pItem == null)
                    {
                        pItem = new CanHeightItem();
                    }

                    
                    // Down and then Up both use the waiting overload, with a 200 ms pause between
                    // the two commands.
                    MoveElevator(E_SMSPLiftArg.Down);
                    System.Threading.Thread.Sleep(200);
                    MoveElevator(E_SMSPLiftArg.Up);

                    // The measurement is taken only if the status shows the can sensor active
                    // after the upward move; _Status is not refreshed here, so it holds whatever
                    // the derived MoveElevator left in it.
                    if (_Status.CanSensor)
                    {

                        double positionMm = GetCurrentElevatorPositionMm(true);
                        if (positionMm >= 0)
                        {
                            // Example: a sensor height of 400 mm and an elevator position of 150
                            // mm give a can height of 250 mm; a result of 0 or less is rejected.
                            double height = _CanHeightManagementSettings.CanSensorHeightMm - positionMm;
                            if (height > 0)
                            {
                                pItem.CanHeight = height;
                                result = true;
                                if (pSaveIfSuccessful)
                                {
                                    // Saving needs some identification (code, description or a
                                    // positive capacity); an anonymous measurement updates pItem
                                    // but is not added to the settings list.
                                    if (pItem.CanCode != "" || pItem.CanDescription != "" || pItem.CanCapacity > 0)
                                    {
                                        if (this._CanHeightManagementSettings.Cans.IndexOf(pItem) < 0)
                                        {
                                            _CanHeightManagementSettings.AddCan(pItem);

                                        }
                                        _CanHeightManagementSettings.Save();
                                    }
                                }
                            }
                        }
                    }

                    // The final move down runs even when the measurement failed, and it does not
                    // wait.
                    if (pMoveDownAfterCalibration)
                    {
                        MoveElevator(E_SMSPLiftArg.Down, false);
                    }
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        public void DispenseQueue()
        {
            try
            {
                // Processes queued elements until the queue is empty; AsyncDispenseQueue(true)
                // uses this method as its thread entry.
                DispenseQueue(true);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        protected virtual void GoDispenseQueueMode()
        {
            try
            {
                // Same loop, but it does not end on an empty queue; it waits for new elements
                // until InterruptQueue is called.
                DispenseQueue(false);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Drains the dispensing queue, returning to StandBy between elements. With
        /// pEndAutomatically true the loop ends when the queue is empty; with false it blocks on
        /// _WaitingForQueue while empty and ends only when _InterruptQueue is set. A call made
        /// while IsBusy is already true does no work, yet its finally block still raises
        /// DispensingQueueTerminated and clears _AsyncBusy.
        /// </summary>
        protected virtual void DispenseQueue(bool pEndAutomatically)
        {
            bool started = false;
            try
            {
                if (!_DispensingQueue.IsBusy)
                {
                    this.OnDispensingQueueStarting();
                    _DispensingQueue.IsBusy = true;
                    started = true;
                    // In Direct mode nothing is processed and the elements stay queued.
                    if (_Mode != E_DispenserMode.Direct)
                    {
                        _InterruptQueue = false;
                        E_DispenserMode originalMode = _Mode;
                        // ControlAndDispenseFormula returns to the mode it found, so each element
                        // ends back in StandBy.
                        this.ChangeMode(E_DispenserMode.StandBy);

                        while ((_DispensingQueue.Count > 0 || !pEndAutomatically) && !_InterruptQueue)
                        {
                            if (_DispensingQueue.Count > 0)
                            {
                                DispensingQueueElement element = _DispensingQueue.CurrentQueueElement;

                                DispensingQueueElementStartingEventArgs e = new DispensingQueueElementStartingEventArgs();
                                e.QueueElement = element;

                                this.OnDispensingQueueElementStarting(e);
                                // A DispensingQueueElementStarting handler that sets Handled skips
                                // the element without dequeuing it, leaving it at the head; in
                                // auto-ending mode this also stops the loop.
                                if (!e.Handled)
                                {
                                    ControlAndDispenseFormulaResult result = this.ControlAndDispenseFormula(element.CDFormula);
                                    element.CDReport = result;

                                    DispensingQueueElementTerminatedEventArgs E = new DispensingQueueElementTerminatedEventArgs();
                                    E.QueueElement = element;
                                    E.Result = result;
                                    this.OnDispensingQueueElementTerminated(E);

                                    // An interrupted element stops the queue only in auto-ending
                                    // mode; in waiting mode processing moves on. The element is
                                    // dequeued in both cases, after its report has been stored on
                                    // it.
                                    if (!result.AllDispensed && this._DispensingQueue.CurrentQueueElement.CDReport.Interrupted > 0)
                                    {
                                        _InterruptQueue = pEndAutomatically;
                                    }

                                    _DispensingQueue.Dequeue();
                                }
                                else
                                {
                                    _InterruptQueue = pEndAutomatically;
                                }
                            }
                            else
                            {
                                OnDispensingQueueStartWaiting();

                                // Reset clears any earlier signal before the wait; the thread then
                                // blocks until a queue change, InterruptQueue or
                                // ForceStopWaitingOnQueue sets the event.
                                _WaitingForQueue.Reset();
                                _WaitingForQueue.WaitOne();

                                OnDispensingQueueStopWaiting();
                            }
                        }
                        // Returns to the mode that was active before the queue started.
                        this.ChangeMode(originalMode);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // IsBusy is cleared only by the call that set it, so a rejected concurrent call
                // does not mark a running queue as idle.
                if (started)
                {
                    _DispensingQueue.IsBusy = false;
                }

                try
                {
                    this.OnDispensingQueueTerminated();
                    // Releases the flag taken by AsyncDispenseQueue, whose worker thread runs this
                    // method.
                    if (_AsyncBusy)
                    {
                        _AsyncBusy = false;
                    }
                }
                catch { }
            }
        }

        public virtual void InterruptQueue()
        {
            try
            {
                // Has an effect only while the queue is busy: it sets the flag and wakes a waiting
                // loop. An element already dispensing finishes first, because the flag is read
                // between elements.
                if (_DispensingQueue.IsBusy)
                {
                    _InterruptQueue = true;
                    _WaitingForQueue.Set();
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public virtual void ForceStopWaitingOnQueue()
        {
            try
            {
                // Wakes a waiting queue loop without interrupting it; the loop checks the queue
                // again and waits again if it is still empty.
                _WaitingForQueue.Set();
            }
            catch { }
        }

        #endregion Smart Methods

        #region QUEUE Events

        public virtual event DispensingQueueElementStartingEventHendler DispensingQueueElementStarting;
        public virtual event DispensingQueueElementTerminatedEventHendler DispensingQueueElementTerminated;
        public virtual event EventHandler DispensingQueueStarting;
        public virtual event EventHandler DispensingQueueTerminated;
        public virtual event EventHandler DispensingQueueStartWaiting;
        public virtual event EventHandler DispensingQueueStopWaiting;

        protected virtual void OnDispensingQueueStarting()
        {
            // The queue event raisers swallow handler exceptions, so a failing subscriber does not
            // break the queue loop.
            try
            {
                if (DispensingQueueStarting != null) { this.DispensingQueueStarting(this, EventArgs.Empty); }
            }
            catch { }
        }

        protected virtual void OnDispensingQueueTerminated()
        {
            try
            {
                if (DispensingQueueTerminated != null) { this.DispensingQueueTerminated(this, EventArgs.Empty); }
            }
            catch { }
        }

        protected virtual void OnDispensingQueueStartWaiting()
        {
            try
            {
                if (DispensingQueueStartWaiting != null) { this.DispensingQueueStartWaiting(this, EventArgs.Empty); }
            }
            catch { }
        }

        protected virtual void OnDispensingQueueStopWaiting()
        {
            try
            {
                if (DispensingQueueStopWaiting != null) { this.DispensingQueueStopWaiting(this, EventArgs.Empty); }
            }
            catch { }
        }

        protected virtual void OnDispensingQueueElementStarting(DispensingQueueElementStartingEventArgs pArgs)
        {
            try
            {
                if (DispensingQueueElementStarting != null) { this.DispensingQueueElementStarting(this, pArgs); }
            }
            catch { }
        }

        protected virtual void OnDispensingQueueElementTerminated(DispensingQueueElementTerminatedEventArgs pArgs)
        {
            try
            {
                if (DispensingQueueElementTerminated != null) { this.DispensingQueueElementTerminated(this, pArgs); }
            }
            catch { }
        }

        void _DispensingQueue_GenericChanged(object sender, DispensingQueueElementGenericChangedEventArgs e)
        {
            try
            {
                // Any queue change during a run signals the wait handle, so new elements are
                // picked up by a loop waiting on an empty queue.
                if (this._DispensingQueue.IsBusy)
                {
                    _WaitingForQueue.Set();
                }
            }
            catch { }
        }

        #endregion QUEUE Events

        /// <summary>
        /// Resolves each item's dispensing type. A formula type of NotSet takes
        /// DefaultDispensingType. In a normal formula, an item without a type takes its canister's
        /// default or else the formula's type, and a Combined item whose requested grams are below
        /// the calibration threshold switches to the canister's under-threshold type. A purge
        /// formula overrides every item's type.
        /// </summary>
        public virtual void ManageDispensingType(DispensingFormula pFormula)
        {
            try
            {
                if (pFormula.DispensingType == E_DispensingType.NotSet)
                {
                    pFormula.DispensingType = DefaultDispensingType;
                }

                for (int li_item = 0; li_item < pFormula.Count; li_item++)
                {
                    if (!pFormula.IsPurgeFormula)
                    {
                        if (pFormula[li_item].DispensingType == E_DispensingType.NotSet)
                        {
                            // Only circuits 1 to Canisters.Count are resolved; items on other
                            // circuits keep NotSet and therefore skip the Combined adjustment.
                            if (pFormula[li_item].Circuit > 0 && pFormula[li_item].Circuit <= this._Canisters.Count)
                            {
                                if (_Canisters.GetItemFromCircuit(pFormula[li_item].Circuit).Settings.DefaultDispensingType != E_DispensingType.NotSet)
                                {
                                    pFormula[li_item].DispensingType = this._Canisters.GetItemFromCircuit(pFormula[li_item].Circuit).Settings.DefaultDispensingType;
                                }
                                else
                                {
                                    pFormula[li_item].DispensingType = pFormula.DispensingType;
                                }
                            }
                            // Errors in the Combined adjustment are ignored per item, and that
                            // item stays Combined.
                            try
                            {
                                if (pFormula[li_item].DispensingType == E_DispensingType.Combined)
                                {
                                    int index = pFormula[li_item].Circuit;
                                    if (index > 0 && index <= this._Canisters.Count)
                                    {
                                        Canister can = _Canisters.GetItemFromCircuit(index);
                                        if (can.Settings.CombinedUnderThresholdDispensingType != E_DispensingType.NotSet)
                                        {
                                            // Example: a threshold of 2.0 g with ReqG 1.5 g gives
                                            // the under-threshold type; ReqG 2.0 g stays Combined
                                            // because the comparison is strict.
                                            double threshold = this.Calibration.GetItemFromCircuit(index).GravimetricAutoCalibrationThrG;
                                            if (pFormula[li_item].ReqG < threshold)
                                            {
                                                pFormula[li_item].DispensingType = can.Settings.CombinedUnderThresholdDispensingType;
                                            }
                                        }
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    else
                    {
                        // The formula type was already defaulted above, so Volumetric is used only
                        // when DefaultDispensingType is itself NotSet.
                        if (pFormula.DispensingType == E_DispensingType.NotSet)
                        {
                            pFormula[li_item].DispensingType = E_DispensingType.Volumetric;
                        }
                        else
                        {
                            pFormula[li_item].DispensingType = pFormula.DispensingType;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }//------------------------------------------------------

        
        protected virtual void LogObjectOnFile(object pLogObj)
        {//------------------------------------------------------
            // Turns a log object into a line and passes it to LogOnFile, but only when a
            // diagnostic path is set. Strings are written unchanged, SPDiagnostic is written only
            // when it has sent messages, and any other type yields an empty string that LogOnFile
            // ignores. Errors are swallowed.
            try
            {
                string logString = "";

                if (_DiagnosticLogPath != null && _DiagnosticLogPath != "")
                {
                    if (pLogObj is string)
                    {
                        logString = (string)pLogObj;
                    }
                    else if (pLogObj is SPDiagnostic)
                    {
                        SPDiagnostic diag = (SPDiagnostic)pLogObj;
                        if (diag.SentMSG > 0)
                        {
                            logString = "Diagnostic\t";
                            logString += "SentMSG:" + diag.SentMSG.ToString() + "\t";
                            logString += "ExecutedMSG:" + diag.ExecutedMSG.ToString() + "\t";
                            // Failed messages are sent minus executed: 120 sent and 117 executed
                            // log FailedMSG:3.
                            logString += "FailedMSG:" + (diag.SentMSG - diag.ExecutedMSG).ToString() + "\t";
                            logString += "NotExecutedMSG:" + diag.NotExecutedMSG.ToString() + "\t";
                            logString += "NackErrors:" + diag.NackErrors.ToString() + "\t";
                            logString += "NoAnswerErrors:" + diag.NoAnswerErrors.ToString() + "\t";
                            logString += "OtherErrors:" + diag.OtherErrors.ToString();

                            // The counters are reset after logging, so each line covers the
                            // messages since the previous logged line.
                            diag.Reset();
                        }
                    }

                    LogOnFile(logString);
                }
            }
            catch
            {
            }
        }//------------------------------------------------------

        public virtual void LogOnFile(string pLogString)
        {
            // Appends a tab-separated line to a monthly file in DiagnosticLogPath, creating the
            // folder if needed. Empty strings are skipped and every exception is swallowed,
            // including the one Path.Combine throws when the path is null.
            try
            {
                string strPath = "";
                
                // The file name is year.month without zero padding, so months 3 and 11 of the same
                // year give names ending in .3.log and .11.log.
                strPath = DateTime.Now.Year + "." + DateTime.Now.Month.ToString();
                if (pLogString != "")
                {
                    strPath = Path.Combine(_DiagnosticLogPath, strPath + ".log");
                    if (!Directory.Exists(_DiagnosticLogPath))
                    {
                        Directory.CreateDirectory(_DiagnosticLogPath);
                    }
                    // _LogCont numbers lines per driver instance, starting from 1 with each new
                    // instance.
                    _LogCont++;
                    lock (_LockObject)
                    {
                        string newLogString;
                        using (StreamWriter sw = File.AppendText(strPath))
                        {
                            // The fields are counter, short date, long time, milliseconds and
                            // message; the date and time formats follow the current culture.
                            newLogString = _LogCont.ToString() + "\t" + DateTime.Now.ToShortDateString() + "\t" + DateTime.Now.ToLongTimeString() + "\t" + DateTime.Now.Millisecond.ToString() + "\t" + pLogString;

                            sw.WriteLine(newLogString);
                            sw.Close();
                        }
                    }
                }
            }
            catch
            {
            }
        }

        #region Private Function

        //--------------------------------------------------------
        protected virtual void OnInitializeClass()
        {//------------------------------------------------------
            // Reads the default port from the application settings into the connection settings,
            // and hooks the queue's change event so that a waiting DispenseQueue wakes up.
            _ComPortNumber = Properties.Settings.Default.DefaultComPort;
            _DispensingQueue.ElementGenericChanged += new DispensingQueueElementGenericChangedEventHendler(_DispensingQueue_GenericChanged);
        }//------------------------------------------------------
        /// <summary>
        /// The base does nothing. ControlForDispensing calls it with false and
        /// OnStartingTerminatedDispensing calls it with true, so a derived implementation gets
        /// matched calls.
        /// </summary>
        protected virtual void TemporaryCanSensorEnableSet(bool pEnable)
        {
        }
        protected virtual E_DispenserMode OnDispenserModeChanging(E_DispenserMode pNewMode)
        {//------------------------------------------------------
            // The base accepts the requested mode unchanged.
            return pNewMode;
        }//------------------------------------------------------
        #endregion

        #endregion MethodsVoid

        #region MethodsFunction

        #region Log & Diagnostic
        //--------------------------------------------------------
        public virtual SPDiagnostic CommunicationDiagnostic
        {//------------------------------------------------------
            get
            {
                throw new NotImplementedException();
            }//------------------------------------------------------
        }//------------------------------------------------------
        //--------------------------------------------------------
        public virtual void ShowManualCommands()
        {//------------------------------------------------------
            throw new NotImplementedException();
        }//------------------------------------------------------
        //--------------------------------------------------------
        public virtual void ShowManualCommands(int pCircuits)
        {//------------------------------------------------------
            throw new NotImplementedException();
        }//------------------------------------------------------
        //--------------------------------------------------------
        public virtual void ShowManualCommands(int pCircuits, Form pOwnerForm)
        {//------------------------------------------------------
            throw new NotImplementedException();
        }//------------------------------------------------------
        //--------------------------------------------------------

        public virtual DialogResult ShowCanHeightCalibration()
        {//------------------------------------------------------
            try
            {
                DialogResult dr = DialogResult.Cancel;

                // Shows the can-height calibration dialog only outside Direct mode with supported
                // settings; otherwise it returns Cancel without showing anything.
                if (this.Mode != E_DispenserMode.Direct && _CanHeightManagementSettings != null && _CanHeightManagementSettings.IsSupported)
                {
                    frmCanHeightCalibration frm = new frmCanHeightCalibration(new frmCanHeightCalibrationArgs(this));
                    dr = frm.ShowDialog();
                    frm.Dispose();
                    frm = null;
                }
                return dr;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }//------------------------------------------------------


        #endregion Log & Diagnostic

        public virtual bool Abort()
        {//------------------------------------------------------
            // _AbortSent is set before the device-specific stop, which is what makes
            // MoveElevatorToCanHeight report Cancel; the base then throws, so derived drivers
            // override this method.
            _AbortSent = true;
            throw new NotImplementedException();
        }//------------------------------------------------------
        //--------------------------------------------------------
        public virtual DispensingFormulaReport DispenseFormula(DispensingFormula pFormula)
        {//------------------------------------------------------
            // Device-specific dispensing, called by ControlAndDispenseFormula and
            // AsyncDispenseFormula. The returned report must not be null, and its eResult must be
            // Ok for the pail to count as dispensed.
            throw new NotImplementedException();
        }//------------------------------------------------------
        //--------------------------------------------------------
        public virtual bool WaitForStandBy()
        {//------------------------------------------------------
            throw new NotImplementedException();
        }//------------------------------------------------------
        //--------------------------------------------------------
        public virtual bool IsReadyToDispense(bool pRefreshStatus)
        {//------------------------------------------------------
            // Called with true in the confirm loop. Because the base throws and
            // ControlForDispensing returns false on any exception, a driver must override it for
            // placement to succeed.
            throw new NotImplementedException();
        }//------------------------------------------------------
        //--------------------------------------------------------
        public virtual bool IsInAlarm(bool pRefreshStatus)
        {
            throw new NotImplementedException();
        }//------------------------------------------------------
        //--------------------------------------------------------
        public virtual bool RestoreAlarm()
        {//------------------------------------------------------
            // Called before each can placement and repeatedly during alarm recovery, where true
            // ends the recovery loop.
            throw new NotImplementedException();
        }//------------------------------------------------------
        //--------------------------------------------------------
        public virtual bool RefreshStatus()
        {//------------------------------------------------------
            // Must refresh _Status. MoveElevatorUnderCanSensor returns false when it reports
            // failure.
            throw new NotImplementedException();
        }//------------------------------------------------------
        //--------------------------------------------------------
        public virtual void CloseConnection()
        {//------------------------------------------------------
            // Dispose calls this method and ignores its exceptions.
            throw new NotImplementedException();
        }//------------------------------------------------------

        #region Connection

        //--------------------------------------------------------
        public virtual bool OpenConnectionWithSettings(string pDataPath)
        {//------------------------------------------------------
            bool result = false;
            try
            {
                // DataPath is set first because OpenConnectionWithSettings reads its settings from
                // a Connection folder beneath it; outside Direct mode the setter also reloads
                // calibration.
                DataPath = pDataPath;

                result = OpenConnectionWithSettings();

            }
            catch
            {
                result = false;
            }
            return result;
        }//------------------------------------------------------

        public virtual bool OpenConnectionWithSettings()
        {//------------------------------------------------------
            bool result = false;
            try
            {
                // Loads the connection settings from the Connection folder under DataPath and
                // opens the connection they describe, looping while the ConnectionFailed handling
                // asks for a retry. Any exception, such as a null DataPath reaching Path.Combine,
                // returns false.
                _ConnectionSettings.XmlPath = Path.Combine(this.DataPath, "Connection");
                _ConnectionSettings.Load();

                
                bool repeat = true;
                while (repeat && !result)
                {
                    repeat = false;
                    // A saved socket mode is downgraded to serial and saved when socket
                    // connections are not allowed, so later loads also start as serial.
                    if (_ConnectionSettings.CommunicationMode == E_CommunicationMode.Socket && !_AllowSocketConnection)
                    {
                        _ConnectionSettings.CommunicationMode = E_CommunicationMode.SerialPort;
                        _ConnectionSettings.Save();
                    }

                    switch (_ConnectionSettings.CommunicationMode)
                    {
                        case E_CommunicationMode.Socket:
                            result = OpenConnection(_ConnectionSettings.SocketSettings);
                            break;
                        case E_CommunicationMode.SerialPort:
                        default:
                            // Autodetection runs if either the saved settings or the driver demand
                            // it; demo mode is requested when either demo flag is set.
                            if (_ConnectionSettings.AutodetectSerialPort || _AlwaysAutodetectSerialPort)
                            {
                                int oldPort = _ConnectionSettings.ComPortNumber;
                                result = OpenConnectionWithAutodetect(_ConnectionSettings.ComPortNumber, _ConnectionSettings.DemoMode || _ConnectionSettings.RetryingInDemoMode);
                                // Autodetection can end on another port, which the derived driver
                                // stores in ComPortNumber. If it differs from the saved value,
                                // e.g. 3 saved and 5 found, the settings are saved with the new
                                // port.
                                if (result && oldPort != this.ComPortNumber)
                                {
                                    _ConnectionSettings.ComPortNumber = this.ComPortNumber;
                                    _ConnectionSettings.Save();
                                }

                            }
                            else
                            {
                                result = OpenConnection(_ConnectionSettings.ComPortNumber, _ConnectionSettings.DemoMode || _ConnectionSettings.RetryingInDemoMode);
                            }
                            break;
                    }
                    // Failure raises ConnectionFailed, and e.Retry decides whether the whole
                    // switch runs again; the settings are not reloaded from disk between attempts.
                    if (!result)
                    {
                        ConnectionFailedEventArgs e = new ConnectionFailedEventArgs();
                        OnConnectionFailed(e);
                        repeat = e.Retry;
                    }
                }
            }
            catch
            {
                result = false;
            }
            return result;
        }//------------------------------------------------------

        public virtual bool OpenConnection(VSocketSettings vSocketSettings)
        {//------------------------------------------------------
            throw new NotImplementedException();
        }//------------------------------------------------------

        //--------------------------------------------------------
        public virtual bool OpenConnectionWithAutodetect(int pPortNumber, bool pDemoMode, string pDataPath)
        {//------------------------------------------------------
            try
            {
                this.DataPath = pDataPath;
                return OpenConnectionWithAutodetect(pPortNumber, pDemoMode);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }//------------------------------------------------------

        //--------------------------------------------------------
        public virtual bool OpenConnectionWithAutodetect(int pPortNumber, bool pDemoMode)
        {//------------------------------------------------------
            throw new NotImplementedException();
        }//------------------------------------------------------

        //--------------------------------------------------------
        public virtual bool OpenConnectionWithAutodetect(bool pDemoMode)
        {//------------------------------------------------------
            try
            {
                // Unlike the settings-file path, this variant stores a newly found port in the
                // application's default settings. For example, if 3 is requested and 5 is found,
                // DefaultComPort becomes 5, which OnInitializeClass reads for the next instance.
                int port = this.ComPortNumber;
                bool ret = OpenConnectionWithAutodetect(port, pDemoMode);
                if (ret && port != this.ComPortNumber)
                {
                    Properties.Settings.Default.DefaultComPort = this.ComPortNumber;
                    Properties.Settings.Default.Save();
                }
                return ret;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }//------------------------------------------------------

        //--------------------------------------------------------
        public virtual bool OpenConnectionWithAutodetect(bool pDemoMode, string pDataPath)
        {//------------------------------------------------------
            try
            {
                this.DataPath = pDataPath;
                return OpenConnectionWithAutodetect(pDemoMode);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }//------------------------------------------------------

        //--------------------------------------------------------
        public virtual bool OpenConnection(int pPortNumber, bool pDemoMode, string pDataPath)
        {//------------------------------------------------------
            this.DataPath = pDataPath;
            return OpenConnection(pPortNumber, pDemoMode);
        }//------------------------------------------------------

        //--------------------------------------------------------
        public virtual bool OpenConnection(int pPortNumber, bool pDemoMode)
        {//------------------------------------------------------
            throw new NotImplementedException();
        }//------------------------------------------------------

        #endregion Connection

        //--------------------------------------------------------
        public virtual void ShowAdvancedSettings()
        {//------------------------------------------------------
            try
            {
                this.ShowAdvancedSettings(false);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }//------------------------------------------------------
        //--------------------------------------------------------
        public virtual void ShowAdvancedSettings(bool pAllowEditCode)
        {//------------------------------------------------------
            throw new NotImplementedException();
        }//------------------------------------------------------

        public virtual bool ControlForExtCanisterFull()
        {
            return true;
        }

        public virtual bool DispenserMultiCanisterCustomOptimization(VDispenser pDrv, DispensingFormula pFormula, int pIndex, ref int pFavoriteCircuit, List<int> pAvailableCanisters)
        {
            // Returning false means no custom choice was made, and pFavoriteCircuit is left as it
            // was passed in.
            return false;
        }

        public virtual bool LoadPrintReportPlugin(string pPluginPath, string pInterfaceName)
        {
            return true;
        }

        #region STATIC Driver
        public static string DispenserDriverVersion
        {
            get
            {
                try
                {
                    // Reports Application.ProductVersion, the product version of the running
                    // application.
                    return Application.ProductVersion;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }
        #endregion STATIC Driver

        #endregion MethodsFunction

        #region Eventi
        #region DeclarationEvents

        #region Dispenser
        public virtual event DispenserModeChangedEventHandler DispenserModeChanged;
        public virtual event SlaveConnectionChangedEventHandler SlaveConnectionChanged;
        public virtual event StatusRefreshedEventHandler StatusRefreshed;
        #endregion Dispenser

        #region Scale
        public virtual event SteadyWeightRequestEventHandler SteadyWeightRequest;
        public virtual event SteadyWeightRequestEventHandler TareScaleRequest;
        #endregion Scale

        #region Formula
        public virtual event OverDispensedEventHandler OverDispensed;
        public virtual event ConfirmRequestEventHandler ConfirmRequest;
        public virtual event StartingTerminatedDispensingEventHandler StartingTerminatedDispensing;
        public virtual event DispensigFormulaControlFailedEventHandler DispensigFormulaControlFailed;
        #endregion Formula

        #region Dispenser Status
        public virtual event DispenserInAlarmEventHandler DispenserInAlarm;
        public virtual event ControlAndDispenseFormulaEventHandler ControlAndDispenseFormulaStarted;
        public virtual event ControlAndDispenseFormulaEventHandler ControlAndDispenseFormulaTerminated;
        public virtual event PlaceCanEventHandler BeforePlaceCan;
        public virtual event PlaceCanEventHandler AfterPlaceCan;
        public virtual event AnomalousReportEventHandler AnomalousReport;
        public virtual event ConnectionFailedEventHandler ConnectionFailed;
        #endregion Dispenser Status

        #region Shared Canister
        
        public virtual event SharedCanisterRequestEventHandler SharedCanisterRequest;
        public virtual event SharedCanisterSendNeededEventHandler SharedCanisterSendNeeded;

        #endregion Shared Canister

        #region Can Height
        public virtual event CanHeightItemNotFoundEventHandler CanHeightItemNotFound;
        public virtual event CanHeightItemCheckFailedEventHandler CanHeightItemCheckFailed;
        #endregion Can Height

        #region Manual Commands
        public virtual event EventHandler ShowCanisterNeeded;

        protected virtual bool IsShowCanisterNeededEventHandled()
        {
            // Reports whether anyone subscribes to ShowCanisterNeeded; OnShowCanisterNeeded raises
            // the event only then.
            bool handled=false;
            try
            {
                handled = (ShowCanisterNeeded != null);
            }
            catch
            {
            }
            return handled;
        }

        protected virtual void OnShowCanisterNeeded()
        {
            try
            {
                if (IsShowCanisterNeededEventHandled())
                {
                    ShowCanisterNeeded(this, EventArgs.Empty);
                }
            }
            catch
            {
            }
        }
        #endregion Manual Commands

        #endregion DeclarationEvents
        //----------------------------------------------------
        protected virtual void OnBeforePlaceCan(PlaceCanEventArgs e)
        {//------------------------------------------------------
            try
            {
                if (BeforePlaceCan != null) { this.BeforePlaceCan(this, e); }
            }
            catch { }
        }//------------------------------------------------------
        //----------------------------------------------------
        protected virtual void OnAfterPlaceCan(PlaceCanEventArgs e)
        {//------------------------------------------------------
            try
            {
                if (AfterPlaceCan != null) { this.AfterPlaceCan(this, e); }
            }
            catch { }
        }//------------------------------------------------------

        //----------------------------------------------------
        protected virtual void OnControlAndDispenseFormulaStarted(ControlAndDispenseFormulaEventArgs e)
        {//------------------------------------------------------
            try
            {
                if (ControlAndDispenseFormulaStarted != null) { this.ControlAndDispenseFormulaStarted(this, e); }
            }
            catch { }
        }//------------------------------------------------------
        //----------------------------------------------------
        protected virtual void OnControlAndDispenseFormulaTerminated(ControlAndDispenseFormulaEventArgs e)
        {//------------------------------------------------------
            try
            {
                if (ControlAndDispenseFormulaTerminated != null) { this.ControlAndDispenseFormulaTerminated(this, e); }
            }
            catch { }
        }//------------------------------------------------------
        //--------------------------------------------------------
        protected virtual void OnDispenserModeChanged(DispenserModeChangedEventArgs e)
        {//------------------------------------------------------
            // Suppressed when the mode did not actually change, which happens when
            // OnDispenserModeChanging returns the current mode.
            if (DispenserModeChanged != null && e.ActualMode != e.PreviousMode) { this.DispenserModeChanged(this, e); }
        }//------------------------------------------------------
        //----------------------------------------------------
        protected virtual void OnSlaveConnectionChanged(SlaveConnectionChangedEventArgs e)
        {//------------------------------------------------------
            if (SlaveConnectionChanged != null) { this.SlaveConnectionChanged(this, e); }
        }//------------------------------------------------------

        //--------------------------------------------------------
        protected virtual void OnStatusRefreshed()
        {//------------------------------------------------------
            if (StatusRefreshed != null) { this.StatusRefreshed(this, new StatusRefreshedEventArgs(_Status)); }
        }//------------------------------------------------------
        //--------------------------------------------------------
        protected virtual void OnSteadyWeightRequest(SteadyWeightRequestEventArgs e)
        {//------------------------------------------------------
            // With a subscriber, the result is reset to not successful, not timed out, zero weight
            // and zero steady time before the call, so a handler that sets nothing reports a
            // failure. Without one, the request is answered as timed out with zero weight.
            if (SteadyWeightRequest != null)
            {
                e.eventResult.Succesful = false;
                e.eventResult.IsInTimeOut = false;
                e.eventResult.Weight = 0;
                e.eventResult.SteadyTime = 0;
                this.SteadyWeightRequest(this, e);
            }
            else
            {
                e.eventResult.Weight = 0;
                e.eventResult.Succesful = false;
                e.eventResult.IsInTimeOut = true;
            }
        }//------------------------------------------------------

        protected virtual void OnTareScaleRequest(SteadyWeightRequestEventArgs e)
        {//------------------------------------------------------
            // Tare requests get the same defaults as steady-weight requests.
            if (TareScaleRequest != null)
            {
                e.eventResult.Succesful = false;
                e.eventResult.IsInTimeOut = false;
                e.eventResult.Weight = 0;
                e.eventResult.SteadyTime = 0;
                this.TareScaleRequest(this, e);
            }
            else
            {
                e.eventResult.Weight = 0;
                e.eventResult.Succesful = false;
                e.eventResult.IsInTimeOut = true;
            }
        }//------------------------------------------------------

        //--------------------------------------------------------
        protected virtual void OnOverDispensed(OverDispensedEventArgs e)
        {//------------------------------------------------------
            if (OverDispensed != null)
            {
                this.OverDispensed(this, e);
            }
        }//------------------------------------------------------
        //--------------------------------------------------------
        protected virtual void OnConfirmRequest(ConfirmRequestEventArgs e)
        {//------------------------------------------------------
            if (ConfirmRequest != null) { this.ConfirmRequest(this, e); }
        }//------------------------------------------------------
        //--------------------------------------------------------
        protected virtual void OnStartingTerminatedDispensing(StartingTerminatedDispensingEventArgs e)
        {//------------------------------------------------------
            try
            {


                // On Terminated, the sensor disabled by ControlForDispensing is re-enabled before
                // subscribers run. The flag is not cleared here, so every Terminated notification
                // until the next ControlForDispensing re-enables it again.
                if (e.Operation == E_StartingTerminatedDispensing.Terminated
                    && this._NeedToReEnableCanSensorAfterDispensed)
                {
                    this.TemporaryCanSensorEnableSet(true);
                }

                if (this.StartingTerminatedDispensing != null)
                {
                    this.StartingTerminatedDispensing(this, e);
                }
            }
            catch (Exception ex)
            {
                // Unlike most raisers here, handler exceptions propagate, so a throwing
                // StartingTerminatedDispensing subscriber aborts ControlAndDispenseFormula.
                throw ex;// to trace it
            }
        }//------------------------------------------------------
        //--------------------------------------------------------
        protected virtual void OnDispensigFormulaControlFailed(DispensigFormulaControlFailedEventArgs e)
        {//------------------------------------------------------
            if (DispensigFormulaControlFailed != null) { this.DispensigFormulaControlFailed(this, e); }
        }//------------------------------------------------------
        //--------------------------------------------------------
        protected virtual void OnDispenserInAlarm(DispenserInAlarmEventArgs e)
        {//------------------------------------------------------
            if (DispenserInAlarm != null) { this.DispenserInAlarm(this, e); }
        }//------------------------------------------------------
        //--------------------------------------------------------
        protected virtual void OnAnomalousReport(AnomalousReportEventArgs e)
        {//------------------------------------------------------
            if (AnomalousReport != null) { this.AnomalousReport(this, e); }
        }//------------------------------------------------------
        //--------------------------------------------------------
        protected virtual void OnConnectionFailed(ConnectionFailedEventArgs e)
        {//------------------------------------------------------
            try
            {
                if (ConnectionFailed != null) { this.ConnectionFailed(this, e); }
                // If the handler did not ask for a retry and the args request the window, the
                // connection settings dialog is shown; OK, Retry or Yes turn into a retry, and any
                // other answer keeps the failure.
                if (!e.Retry && e.ShowConnectionSettongsWindows)
                {
                    DialogResult drResult = ShowConnectionSettings(new frmConnectionSettingsArgs(this, frmConnectionSettingsArgs.E_ConnectionSettingsFormReason.ProblemsDuringConnection));

                    switch (drResult)
                    {
                        case DialogResult.OK:
                        case DialogResult.Retry:
                        case DialogResult.Yes:
                            e.Retry = true;
                            break;
                        case DialogResult.Abort:
                        case DialogResult.Cancel:
                        case DialogResult.Ignore:
                        case DialogResult.No:
                        default:
                            e.Retry = false;
                            break;
                    }
                }
            }
            catch { }
        }//------------------------------------------------------
        //--------------------------------------------------------

        internal virtual void OnSharedCanisterRequest(object sender, SharedCanisterRequestEventArgs e)
        {//------------------------------------------------------
            try
            {
                // Handled is set to true before the handler is invoked, so a subscriber can set it
                // back to false to decline; with no subscriber the request is not handled.
                if (this.SharedCanisterRequest != null)
                {
                    e.Handled = true;
                    SharedCanisterRequest(sender, e);
                }
                else
                {
                    e.Handled = false;
                }
            }
            catch { }
        }//------------------------------------------------------

        internal virtual void OnSharedCanisterSendNeeded(object sender, SharedCanisterSendNeededEventArgs e)
        {//------------------------------------------------------
            try
            {
                if (this.SharedCanisterSendNeeded != null)
                {
                    e.Handled = true;
                    SharedCanisterSendNeeded(sender, e);
                }
                else
                {
                    e.Handled = false;
                }
            }
            catch { }
        }//------------------------------------------------------

        //------------------------------------------------------
        protected virtual void OnCanHeightItemNotFound(CanHeightItemNotFoundEventArgs e)
        {//------------------------------------------------------
            if (CanHeightItemNotFound != null) { this.CanHeightItemNotFound(this, e); }
        }//------------------------------------------------------
        //------------------------------------------------------
        protected virtual void OnCanHeightItemCheckFailed(CanHeightItemCheckFailedEventArgs e)
        {//------------------------------------------------------
            if (CanHeightItemCheckFailed != null) { this.CanHeightItemCheckFailed(this, e); }
        }//------------------------------------------------------
        
        //--------------------------------------------------------
        public virtual void Dispose()
        {//------------------------------------------------------
            try
            {
                // Closing errors are ignored, including the NotImplementedException from the base
                // CloseConnection.
                this.CloseConnection();
            }
            catch { }
        }//------------------------------------------------------

        #region Eventi
        public event AsyncControlAndDispenseFormulaResultEventHendler AsyncControlAndDispenseFormulaResult;
        public event AsyncDispenseFormulaResultEventHendler AsyncDispenseFormulaResult;

        protected void OnAsyncControlAndDispenseFormulaResult(AsyncControlAndDispenseFormulaResultEventArgs e)
        {
            try
            {
                if (AsyncControlAndDispenseFormulaResult != null) { this.AsyncControlAndDispenseFormulaResult(this, e); }
            }
            catch { }
        }
        protected void OnAsyncDispenseFormulaResult(AsyncDispenseFormulaResultEventArgs e)
        {
            try
            {
                if (AsyncDispenseFormulaResult != null) { this.AsyncDispenseFormulaResult(this, e); }
            }
            catch { }
        }
        #endregion Eventi

        #region Metodi
        // GESTIONE ASYNC

        bool _AsyncBusy = false;
        /// <summary>
        /// State for the async calls. A single _AsyncBusy flag guards all three entry points, so
        /// only one async formula, dispense or queue run is in progress at a time. Arguments and
        /// results are kept in fields for the worker thread and cleared after the completion event.
        /// </summary>
        ControlAndDispenseFormulaArgs _AsyncControlAndDispenseFormulaArgs = null;
        ControlAndDispenseFormulaResult _AsyncControlAndDispenseFormulaResult = null;
        DispensingFormula _AsyncDispenseFormulaArgs = null;
        DispensingFormulaReport _AsyncDispenseFormulaResult = null;
        /// <summary>
        /// Starts ControlAndDispenseFormula on a new thread and returns true, or returns false
        /// without doing anything while another async operation runs. The result arrives through
        /// AsyncControlAndDispenseFormulaResult, which is raised on the worker thread, so WinForms
        /// handlers must marshal to the UI thread before touching controls.
        /// </summary>
        public bool AsyncControlAndDispenseFormula(ControlAndDispenseFormulaArgs pCDFormula)
        {
            bool result = false;
            try
            {
                if (!_AsyncBusy)
                {
                    _AsyncBusy = true;
                    _AsyncControlAndDispenseFormulaArgs = pCDFormula;
                    Thread asyncThread = new Thread(new ThreadStart(AsyncExecuteControlAndDispenseFormula));
                    asyncThread.Start();
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        public bool AsyncDispenseQueue()
        {
            return AsyncDispenseQueue(true);
        }

        public bool AsyncGoDispenseQueueMode()
        {
            return AsyncDispenseQueue(false);
        }

        /// <summary>
        /// Runs DispenseQueue on a new thread: true selects the auto-ending loop, false the waiting
        /// one. _AsyncBusy is released by DispenseQueue's finally block rather than here.
        /// </summary>
        public bool AsyncDispenseQueue(bool pEndAutomatically)
        {
            bool result = false;
            try
            {
                if (!_AsyncBusy)
                {
                    _AsyncBusy = true;
                    Thread asyncThread = null;
                    if (pEndAutomatically)
                    {
                        asyncThread = new Thread(new ThreadStart(DispenseQueue));
                    }
                    else
                    {
                        asyncThread = new Thread(new ThreadStart(GoDispenseQueueMode));
                    }
                    asyncThread.Start();
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        private void AsyncExecuteControlAndDispenseFormula()
        {
            try
            {
                _AsyncControlAndDispenseFormulaResult = ControlAndDispenseFormula(_AsyncControlAndDispenseFormulaArgs);
            }
            catch
            {
                // An exception is not propagated; instead an empty result, built without a request
                // ID and with zero dispensed and zero interrupted, is reported.
                _AsyncControlAndDispenseFormulaResult = new ControlAndDispenseFormulaResult();
                _AsyncControlAndDispenseFormulaResult.TotalDispensed = 0;
                _AsyncControlAndDispenseFormulaResult.Interrupted = 0;
            }
            OnAsyncControlAndDispenseFormulaResult(new AsyncControlAndDispenseFormulaResultEventArgs(_AsyncControlAndDispenseFormulaArgs, _AsyncControlAndDispenseFormulaResult));

            // The fields are cleared before _AsyncBusy is released, so a call started right
            // afterwards finds them empty and sets its own.
            this._AsyncControlAndDispenseFormulaArgs = null;
            this._AsyncControlAndDispenseFormulaResult = null;

            _AsyncBusy = false;
        }


        /// <summary>
        /// Same pattern for a bare DispenseFormula call, with the report delivered through
        /// AsyncDispenseFormulaResult.
        /// </summary>
        public bool AsyncDispenseFormula(DispensingFormula pFormula)
        {
            bool result = false;
            try
            {
                if (!_AsyncBusy)
                {
                    _AsyncBusy = true;
                    _AsyncDispenseFormulaArgs = pFormula;
                    Thread asyncThread = new Thread(new ThreadStart(AsyncExecuteDispenseFormula));
                    asyncThread.Start();
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        private void AsyncExecuteDispenseFormula()
        {
            try
            {
                _AsyncDispenseFormulaResult = DispenseFormula(_AsyncDispenseFormulaArgs);
            }
            catch
            {
                // An exception becomes a report for the same formula with eResult set to
                // RunTimeError.
                _AsyncDispenseFormulaResult = new DispensingFormulaReport(_AsyncDispenseFormulaArgs);
                _AsyncDispenseFormulaResult.eResult = E_DispenseResult.RunTimeError;
            }
            OnAsyncDispenseFormulaResult(new AsyncDispenseFormulaResultEventArgs(_AsyncDispenseFormulaArgs, _AsyncDispenseFormulaResult));

            this._AsyncDispenseFormulaArgs = null;
            this._AsyncDispenseFormulaResult = null;

            _AsyncBusy = false;
        }
        #endregion Metodi

        #endregion Eventi
    }
    #endregion VDispenser
    //_______________________________________________________________________________________________
}
