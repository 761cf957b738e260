using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;
using System.IO.Ports;
using System.IO;

using VelvoVex;
using ZalbeTro;

namespace TelbeLia
{
    /// <summary>
    /// Implements VDispenser for the board family reached through AECBoardCmdDrv; every board read
    /// and write goes through _Drv, and most members use the helper objects built in
    /// OnInitializeClass without null checks, so that method has to run before connecting or
    /// dispensing.
    /// </summary>
    [Serializable()]
    public class AECDispenser : VDispenser
    {
        #region " - Private object declaration - "

        /// <summary>
        /// Board command driver; SPDrv holds one serial driver per board, its Count sizes the
        /// per-board slot list and the start-dispensing reset loop, and the BoardIndex values in
        /// dispense data index into it.
        /// </summary>
        private AECBoardCmdDrv _Drv = new AECBoardCmdDrv();

        /// <summary>
        /// Version reply read at connect time. BoardType picks the place-confirmation type, the
        /// cup-opening wait, gravimetric and encoder support and the way partial quantities are
        /// computed; a failed version read, and demo mode, leave a freshly constructed instance
        /// here.
        /// </summary>
        private AECGetVersionResult _BoardVersion = new AECGetVersionResult();

        /// <summary>
        /// Last status read from the board. RefreshStatus replaces it and mirrors it into
        /// base._Status; IsInAlarm(false), the elevator handlers and the scale callbacks decide on
        /// this cached value without reading the board again.
        /// </summary>
        private AECGetStatusResult _Status = new AECGetStatusResult();

        /// <summary>
        /// Per-board slots, indexed by BoardIndex, holding the dispense data now running on that
        /// board or null. RefreshActualVolumetricQty reads them to turn board counters into
        /// quantities, so they are reset after every dispensing step and set to null when
        /// DispenseFormula ends.
        /// </summary>
        private List<AECWriteVolumetricDispenseDataArgs> _ActualVolumetricDosing;

        /// <summary>
        /// Settings object created in OnInitializeClass and filled by Load at connect time; it also
        /// carries the control-word flags for the sensors, the elevator, the scale and the alarm
        /// reset.
        /// </summary>
        private AECSettings _Settings = null;

        /// <summary>
        /// Cup and elevator command flags; control words are written from these flags, and
        /// RefreshStatus clears the elevator flags once the board reports the move finished.
        /// </summary>
        private AECManualCommands _ManualCommands = null;

        /// <summary>
        /// Agitation settings; its control word is set from the dispenser mode and written on
        /// connect, on every mode change and whenever the board asks for reinitialisation.
        /// </summary>
        private AECAgitation _Agitation;

        /// <summary>
        /// Scale driver obtained lazily from the settings plugin by InitializeScale, which also
        /// attaches the weight and status handlers further down; null until a scale is first
        /// needed.
        /// </summary>
        private IVSerialScale _ScaleDrv = null;

        /// <summary>
        /// Milliseconds waited in OnDispenserModeChanging when leaving ReadyToUse with the cup
        /// sensor enabled, before the manual commands, including the cup-open command, are
        /// disabled.
        /// </summary>
        private int _ClosingCupWaitingTime = 250;

        /// <summary>
        /// Set by the scale status handler just before it aborts, so GravimetricDispenseComp can
        /// report ScaleError instead of a user abort; cleared by CheckForStartScale and at the end
        /// of each dispensing routine.
        /// </summary>
        private bool _ScaleCommunicationError = false;

        /// <summary>
        /// Store of combined dispenses that ended in tolerance. Entries feed the volumetric phase
        /// through GetFormulaCombinedDispensingList and the multi-canister optimisation; items
        /// older than KeepCombinedMinutes are dropped on each mode change.
        /// </summary>
        private PCPCombinedDispenseDataList _CombinedOK = new PCPCombinedDispenseDataList();

        /// <summary>
        /// Exists only inside DispenseVolumetricDispensingList when multi-board simultaneous
        /// dispensing is allowed and more than one board is open; it is reset and set back to null
        /// at the end of that method, even after an exception.
        /// </summary>
        private PCPMaxSimultaneousManager _MaxSimultenousManager = null;

        /// <summary>
        /// Elevator position in millimetres, where -1 means unknown. Written by
        /// RefreshElevatorPosition and forced to 0 by the property getter in demo mode.
        /// </summary>
        private double _ElevatorCurrentPositionMm = -1;

        /// <summary>
        /// Receives the alarm flag on every status refresh and rechecks canister status after
        /// dispensing, after an alarm restore and on a demo connect.
        /// </summary>
        private PCPAlarmManager _AlarmManager = new PCPAlarmManager();

        /// <summary>
        /// True by default. When false, OpenConnection accepts the ports right after a good version
        /// read without loading or writing any settings, and the two-board autodetect tries only
        /// pairs of negative port numbers.
        /// </summary>
        private bool _IsNotOpeningConnectionToReadLicenseData = true;

        #endregion
        #region " - Properties override - "

        /// <summary>
        /// Reads the type from the loaded settings; when _Settings is null, or the cast throws, the
        /// base default is returned instead. The setter goes to the base property, while this
        /// getter reads the settings value whenever _Settings exists.
        /// </summary>
        public override E_DispensingType DefaultDispensingType
        {
            get
            {
                try
                {
                    if (_Settings != null)
                        return (E_DispensingType)_Settings.DispensingType;
                    else
                    return _DefaultDispensingType;
                }
                catch
                {
                    return _DefaultDispensingType;
                }// end of try
            }// end of get
            set
            {
                base.DefaultDispensingType = value;
            }// end of set
        }// end of DefaultDispensingType

        /// <summary>
        /// Before a can is placed, boards whose type orders above SMSW01_2 may still be opening the
        /// cup, so this waits until the cup sensor is active or the CupOpening flag clears. The
        /// wait also ends when a status read fails or after about five seconds; any exception is
        /// swallowed so placing the can goes on regardless.
        /// </summary>
        protected override void OnBeforePlaceCan(PlaceCanEventArgs e)
        {
            try
            {
                base.OnBeforePlaceCan(e);
                if (!e.Handled)
                {
                    // Enum comparison on the underlying values: the result depends on the order in
                    // which E_SaetAecBoardType declares its members.
                    if (_BoardVersion.BoardType > E_SaetAecBoardType.SMSW01_2)
                    {
                        bool Flag = true;
                        DateTime CupOpeningStartTime = DateTime.Now;
                        while (Flag)
                        {
                            // Each pass sleeps 150 ms before reading; a pass that still sees the
                            // cup opening sleeps another 250 ms.
                            Thread.Sleep(150);
                            if (RefreshStatus())
                            {
                                if (_Status.CupSensor == true ||
                                    _Status.GetStatusWordFlag(E_AECStatusWordFlags.CupOpening) == false)
                                {
                                    Flag = false;
                                }
                                else
                                {
                                    Thread.Sleep(250);
                                    // Timeout measured from the start of the loop; at about 400 ms
                                    // per pass it ends after roughly thirteen passes that still
                                    // see the cup opening.
                                    if ((DateTime.Now - CupOpeningStartTime).TotalMilliseconds > 5000)
                                        Flag = false;
                                }// end of if
                            }
                            else
                                Flag = false;
                        }// end of while
                    }// end of if
                }// end of if
            }
            catch { }
        }

        /// <summary>
        /// Reports whether the connected board dispenses simultaneously; falls back to true if
        /// reading the version object throws.
        /// </summary>
        public override bool AdviseIfNotOptimizedMultiCanister
        {
            get
            {
                try
                {
                    return _BoardVersion.IsSimultaneous;
                }
                catch
                {
                    return true;
                }// end of try
            }// end of get
        }// end of AdviseIfNotOptimizedMultiCanister

        /// <summary>
        /// Closes the board ports, then the scale, marks the dispenser NotConnected and logs the
        /// port diagnostics. An exception from ScaleDisconnect propagates before the mode is
        /// changed and before the log is written.
        /// </summary>
        public override void CloseConnection()
        {
            _Drv.CloseConnection();
            ScaleDisconnect();
            _Mode = E_DispenserMode.NotConnected;

            LogObjectOnFile(CommunicationDiagnostic);
        }// end of CloseConnection

        /// <summary>
        /// Diagnostics come from the serial driver layer of _Drv, the same object that
        /// CloseConnection logs.
        /// </summary>
        public override SPDiagnostic CommunicationDiagnostic
        {
            get
            {
                return _Drv.SPDrv.MSGDiagnostic;
            }
        }// end of CommunicationDiagnostic get

        /// <summary>
        /// Demo mode lives in the board driver; OpenConnection passes it in again, and the connect
        /// path, the firmware check and the capability properties branch on it.
        /// </summary>
        public override bool DemoMode
        {
            get
            {
                return _Drv.DemoMode;
            }// end of DemoMode get
            set
            {
                _Drv.DemoMode = value;
            }// end of DemoMode set
        }// end of DemoMode property

        /// <summary>
        /// Pass-through to the base implementation in both directions.
        /// </summary>
        public override string DiagnosticLogPath
        {
            get
            {
                return base.DiagnosticLogPath;
            }
            set
            {
                base.DiagnosticLogPath = value;
            }// end of set
        }// end of DiagnosticsLogPath

        /// <summary>
        /// Dispenses a whole formula: prepares and sorts it, checks mode and readiness, runs the
        /// volumetric and gravimetric phases in the configured order, then refreshes status, clears
        /// the per-run state and books the dispensed millilitres on each canister. The report
        /// always comes back; its eResult carries failures, and any exception inside the main block
        /// becomes UnExpectedException.
        /// </summary>
        public override DispensingFormulaReport DispenseFormula(DispensingFormula pFormula)
        {
            // Dispensing type and tolerances are applied to the caller's formula before it is
            // cloned, so the clone and the report see the same values; combined flags are reset so
            // earlier combined matches do not carry over.
            ManageDispensingType(pFormula);
            ManageTolerances(pFormula);
            pFormula.ResetCombinedFlags();

            // The report is built before sorting, so its items follow the original component
            // order; later code addresses it through OriginalIndex or by the index of
            // _ActualFormula.
            DispensingFormulaReport r = new DispensingFormulaReport(pFormula);
            // Clears any abort from a previous run; Abort sets it again and the dispensing loops
            // read it after each wait for standby.
            _AbortSent = false;
            // Outside the try block: a null _Settings throws to the caller here instead of
            // becoming a report result.
            _Settings.DispenserInStop = false;

            try
            {
                // An empty formula returns DispenseSuccess without any board access.
                if (pFormula.Count > 0)
                {
                    pFormula.ResetDispensedQty();
                    // The clone keeps the original order and is the object progress is written to:
                    // RefreshActualVolumetricQty, the gravimetric routines and the scale weight
                    // handler all update _ActualFormula, while pFormula is sorted for dispensing.
                    _ActualFormula = (DispensingFormula)pFormula.Clone();
                    // Sizes the per-board slots from the open serial drivers before anything runs.
                    InitializeActualVolumetricDosingList();

                    // Both objects get their original indexes before sorting, so every sorted
                    // component can still find its clone and its report item through
                    // OriginalIndex.
                    pFormula.SetOrginalIndexes();
                    _ActualFormula.SetOrginalIndexes();
                    // Purge formulas keep the given order; all others are sorted by requested
                    // quantity using the configured sorting mode.
                    if (!pFormula.IsPurgeFormula)
                        pFormula.SortByReqQty(_FormulaSortingMode);

                    // QUESTE VERIFICHE INIZIALI DI NECESSITA' DEI DISPENSATORI, VERRANNO SPOSTATE IN UN SEGUITO UPDATE STATUS DEVICE
                    switch (_Mode)
                    {
                        case E_DispenserMode.ReadyToUse:

                            // Refreshes the status first; any alarm, missing can or missing cup
                            // turns the result into DispenserInAlarm.
                            if (IsReadyToDispense(true))
                            {
                                // Volumetric, gravimetric and combined formulas share one path:
                                // each phase picks its own components, so a phase with nothing to
                                // do reports success and the other phase still runs.
                                switch (pFormula.DispensingType)
                                {
                                    case E_DispensingType.Volumetric:

                                    case E_DispensingType.Gravimetric:

                                    case E_DispensingType.Combined:

                                        // Stored combined data matching this formula, computed
                                        // once before either phase and consumed by
                                        // VolumetricDispense.
                                        List<AECWriteVolumetricDispenseDataArgs> c1 = GetFormulaCombinedDispensingList(pFormula);
                                        switch (_Settings.DispensingTypeOrder)
                                        {
                                            // Gravimetric phase first; the volumetric phase runs
                                            // only if it succeeded, after SetPreviousDispQty
                                            // records the quantities so far as the baseline that
                                            // later partial calculations add to.
                                            case E_PCPDispensingTypeOrder.GravimetricFirst:
                                                GravimetricDispense(pFormula, r);
                                                if (r.eResult == E_DispenseResult.DispenseSuccess)
                                                {
                                                    _ActualFormula.SetPreviousDispQty();
                                                    VolumetricDispense(pFormula, r, c1);
                                                }
                                                break;

                                            // VolumetricFirst and any other order value dispense
                                            // volumetrically first, then gravimetrically, with the
                                            // same success gate and baseline step between them.
                                            case E_PCPDispensingTypeOrder.VolumetricFirst:
                                            default:
                                                VolumetricDispense(pFormula, r, c1);
                                                if (r.eResult == E_DispenseResult.DispenseSuccess)
                                                {
                                                    _ActualFormula.SetPreviousDispQty();
                                                    GravimetricDispense(pFormula, r);
                                                }
                                                break;
                                        }// end of switch
                                        break;

                                    // Radiometric formulas are not dispensed by this board and are
                                    // reported as ScaleNotEnabled.
                                    case E_DispensingType.IRRadiometric:
                                        r.eResult = E_DispenseResult.ScaleNotEnabled;
                                        break;
                                }
                            }
                            else
                                r.eResult = E_DispenseResult.DispenserInAlarm;
                            break;

                        // Without an open connection the request is refused as a command error;
                        // standby and any other mode mean the dispenser was not put in ReadyToUse.
                        case E_DispenserMode.NotConnected:
                            r.eResult = E_DispenseResult.CommandError;
                            break;

                        case E_DispenserMode.ConnectedInStandBy:
                            r.eResult = E_DispenseResult.DispenserNotInitialized;
                            break;

                        default:
                            r.eResult = E_DispenseResult.DispenserNotInitialized;
                            break;
                    }// end of switch E_DispenserMode
                }// end of if
                else
                    r.eResult = E_DispenseResult.DispenseSuccess;
            }
            catch
            {
                // Exceptions are not rethrown; the report carries UnExpectedException and the
                // cleanup below still runs.
                r.eResult = E_DispenseResult.UnExpectedException;
            }// end of try
            // The report keeps the status seen at the end of dispensing; the refresh that follows
            // updates the cached status and notifies listeners.
            r.LastStatus = _Status;
            RefreshStatus();
            OnStatusRefreshed();
            // Clearing both fields stops later status refreshes from recomputing partial
            // quantities for a finished formula.
            _ActualVolumetricDosing = null;
            _ActualFormula = null;

            // Books dispensed millilitres on each canister's local data. Single-canister items
            // with a negative requested volume book 0; multi-canister items book each canister's
            // own amount; a failing canister lookup is skipped without affecting the others.
            if (_ManageCanisters)
            {
                for (int i = 0; i < r.Count; i++)
                {
                    if (!r[i].IsMultiCanister)
                    {
                        try
                        {
                            Canister c = _Canisters.GetItemFromCircuit(r[i].Circuit);
                            if (r[i].ReqMl >= 0)
                                c.LocalData.HaveDispensed(r[i].DispMl);
                            else
                                c.LocalData.HaveDispensed(0);
                        }
                        catch { }// end of try
                    }
                    else
                    {

                        try
                        {
                            for (int k = 0; k < r[i].CanisterList.Count; k++)
                            {
                                try
                                {
                                    Canister c = _Canisters.GetItemFromCircuit(r[i].CanisterList[k].Circuit);
                                    c.LocalData.HaveDispensed(r[i].CanisterList[k].DispMl);
                                }
                                catch { }// end of try
                            }// end of for k
                        }
                        catch { }// end of try;	
                    }// end of if
                }// end of for

                // Canister status is rechecked after the local levels change.
                _AlarmManager.ManageCanisterStatus(this);
            }// end of if

            return r;
        }// end of DispenseFormula

        /// <summary>
        /// True only when the status read succeeded and at least one alarm bit is set; a failed
        /// read reports no alarm. Passing false decides on the cached status without reading the
        /// board.
        /// </summary>
        public override bool IsInAlarm(bool pRefreshStatus)
        {
            try
            {
                bool Flag = false;
                if (pRefreshStatus) RefreshStatus();
                if (_Status.eResult == E_MessageResult.MessageResultOk)
                    Flag = (_Status.AlarmFlags > 0);

                return Flag;
            }
            catch (Exception e)
            {
                throw e;
            }// end of try
        }// end of IsInAlarm

        /// <summary>
        /// Ready only in ReadyToUse mode, with a good status in StandBy, no alarm, and the can and
        /// cup sensors active when each is enabled in settings. Any failed condition leaves false;
        /// the status is read at most once.
        /// </summary>
        public override bool IsReadyToDispense(bool pRefreshStatus)
        {
            try
            {
                bool FlagOk = false;

                if (_Mode == E_DispenserMode.ReadyToUse)
                {
                    if (pRefreshStatus) RefreshStatus();

                    if (_Status.eResult == E_MessageResult.MessageResultOk)
                    {
                        if (_Status.StatusEnum == E_AECStatus.StandBy)
                        {
                            // The alarm check uses the status just read; the second check at the
                            // end repeats it on the same cached value.
                            FlagOk = !IsInAlarm(false);
                            if (FlagOk)
                                if (_Settings.CanSensorEnabled)
                                    FlagOk = _Status.CanSensor;

                            if (FlagOk)
                                if (_Settings.CupSensorEnabled)
                                    FlagOk = _Status.CupSensor;

                            if (FlagOk)
                                FlagOk = !IsInAlarm(false);
                        }// end of if2
                    }// end of if1
                }// end of if

                return FlagOk;
            }
            catch (Exception e)
            {
                throw e;
            }// end of try
        }// end of IsReadyToDispense

        /// <summary>
        /// Called by the base class when the mode changes. It finishes the previous mode (cup close
        /// wait, start flags cleared on every board, manual commands disabled, agitation word set
        /// for the new mode), applies the new mode's commands and writes the three control words.
        /// The new mode is returned only if all three writes succeed; otherwise Fail is returned.
        /// </summary>
        protected override E_DispenserMode OnDispenserModeChanging(E_DispenserMode pNewMode)
        {
            try
            {
                E_DispenserMode pRetValue = _Mode;
                // Old combined records are pruned on every mode change, using the minutes kept in
                // settings.
                _CombinedOK.RemoveOldItems(_Settings.KeepCombinedMinutes);

                #region " - End of previus command operations - "

                // ATTENDE LA CHIUSURA DEL CUP SE ATTIVO
                if ((_Mode == E_DispenserMode.ReadyToUse) && _Settings.CupSensorEnabled)
                    Thread.Sleep(_ClosingCupWaitingTime);

                // RESETTA IL FLAG DI START DISPENSING
                AECCmdResult pr1 = new AECCmdResult();
                // One start-dispensing reset per open board, by board index; these results are
                // overwritten below and do not influence the returned mode.
                for (int i = 0; i < _Drv.SPDrv.Count; i++)
                    pr1 = _Drv.WriteStartDispensing(new AECWriteStartDispensingArgs(false, i));

                // RESETTA I COMANDI MANUALI
                _ManualCommands.SetAllDisabled();

                // SETTA LA CONTROL WORD IN BASE AL MODE
                _Agitation.SetControlWordFor(pNewMode);
                #endregion
                #region " - Nes mode operations - "

                bool r = true;
                switch (pNewMode)
                {
                    // Only ReadyToUse adds a command, opening the cup when the cup sensor is
                    // enabled; the other modes keep every manual command disabled.
                    case E_DispenserMode.ReadyToUse:
                        if (_Settings.CupSensorEnabled)
                            _ManualCommands.CupOpenCmd = true;
                        break;

                    case E_DispenserMode.ConnectedInStandBy:
                        break;

                    case E_DispenserMode.CheckUp:
                        break;

                    case E_DispenserMode.Fail:
                        break;
                }// end of switch
                // Each failed write sets r to false, but all three writes are still attempted.
                pr1 = _ManualCommands.WriteManualPumpControlWord(true);
                if (pr1.eResult != E_MessageResult.MessageResultOk) r = false;

                pr1 = _ManualCommands.WriteSettingsControlWord();
                if (pr1.eResult != E_MessageResult.MessageResultOk) r = false;

                pr1 = _Agitation.WriteAgitationControlWord();
                if (pr1.eResult != E_MessageResult.MessageResultOk) r = false;

                // Example: the settings word fails and the other two succeed, so Fail is returned
                // instead of pNewMode.
                if (r) pRetValue = pNewMode;
                else pRetValue = E_DispenserMode.Fail;
                #endregion
                return pRetValue;
            }
            catch (Exception e)
            {
                throw e;
            }// end of try
        }// end of OnDispenserModeChanging

        /// <summary>
        /// Builds the helper objects that wrap this dispenser (purge, can height, settings, manual
        /// commands, agitation, calibration) and takes the default port from the application
        /// settings. The rest of the class dereferences these objects, so they must exist before
        /// any connection.
        /// </summary>
        protected override void OnInitializeClass()
        {
            try
            {
                base.OnInitializeClass();
                base._ComPortNumber = TelbeLia.Properties.Settings.Default.DefaultComPort;
                _PurgeSettings = new AECPurgeSettingsList(this);
                _CanHeightManagementSettings = new VCanHeightManagementSettings(this);
                _Settings = new AECSettings(this);
                _ManualCommands = new AECManualCommands(this);
                _Agitation = new AECAgitation(this);
                _Calibration = new AECCalibrationDataList(this);
            }
            catch (Exception e)
            {
                throw e;
            }// end of try
        }// end of OnInitializeClass

        /// <summary>
        /// Returns the position in millimetres, reading the encoder first when asked. A failed
        /// read, a disabled encoder (the property then yields -1) or an exception all give -1; with
        /// pRefreshFromDevice false the cached value is returned.
        /// </summary>
        public override double GetCurrentElevatorPositionMm(bool pRefreshFromDevice)
        {
            double pRetValue = -1;
            try
            {
                bool flag = true;
                if (pRefreshFromDevice) flag = RefreshElevatorPosition();
                if (flag)
                    pRetValue = ElevatorCurrentPositionMm;
                else
                    pRetValue = -1;

            }
            catch
            {
                pRetValue = -1;
            }// end of try

            return pRetValue;
        }

        /// <summary>
        /// Single-port form; the list overload does the work and its result is returned unchanged.
        /// </summary>
        public override bool OpenConnection(int pPortNumber, bool pDemoMode)
        {
            try
            {
                List<int> p = new List<int>();
                p.Add(pPortNumber);
                return OpenConnection(p, pDemoMode);
            }
            catch (Exception e)
            {
                throw e;
            }// end of try
        }// end of OpenConnection old method

        /// <summary>
        /// Opens the given ports and brings the board to ConnectedInStandBy. On hardware it orders
        /// the boards, reads the version, loads settings and agitation, writes manual commands and
        /// settings, loads calibration and canisters, then writes settings and agitation again; a
        /// failure on that path closes the ports and returns false. Demo mode loads the same data
        /// without checking results and succeeds. Exceptions return false.
        /// </summary>
        public bool OpenConnection(List<int> pPortNumbers, bool pDemoMode)
        {
            try
            {
                bool pRetValue = false;
                // If the ports cannot be opened the mode becomes NotConnected and false is
                // returned.
                if (_Drv.OpenConnection(pPortNumbers, pDemoMode))
                {
                    #region " - Get board version and initialize it "

                    bool FlagOk = false;
                    if (!_Drv.DemoMode)
                    {
                        // Board order must be resolved before the version read; if it fails FlagOk
                        // stays false and the ports are closed below.
                        if (_Drv.FindRightBoardIndexOrder())
                        {
                            _BoardVersion = _Drv.GetVersion();
                            if (_BoardVersion.eResult == E_MessageResult.MessageResultOk)
                            {
                                // SMSW01_2 boards ask the user to confirm the cup installation;
                                // every other type confirms the can before dispensing.
                                // OnConfirmRequest raises the elevator after either confirmation.
                                if (_BoardVersion.BoardType == E_SaetAecBoardType.SMSW01_2)
                                {
                                    _ConfirmPlaceType = E_ConfirmRequestType.ConfirmCupInstallationType;
                                }
                                else
                                {
                                    _ConfirmPlaceType = E_ConfirmRequestType.ConfirmCanStartDispensing;
                                }// end of if


                                // The full initialisation runs only when not opening just to read
                                // license data; in that case a good version read is enough to
                                // accept the ports.
                                if (_IsNotOpeningConnectionToReadLicenseData)
                                {
                                    // Short-circuit: agitation is not loaded if settings fail to
                                    // load, and either failure leaves FlagOk false.
                                    if (_Settings.Load() && _Agitation.Load())
                                    {

                                        // Manual commands are disabled and agitation is set for
                                        // standby first, so the words written next do not start
                                        // anything on the board.
                                        _ManualCommands.SetAllDisabled();
                                        _Agitation.SetControlWordFor(E_DispenserMode.ConnectedInStandBy);
                                        // Manual commands are written before settings, and
                                        // settings are skipped if the manual write fails.
                                        if (_ManualCommands.WriteAll().eResult == E_MessageResult.MessageResultOk &&
                                            _Settings.WriteAll().eResult == E_MessageResult.MessageResultOk)
                                        {
                                            // Calibration and canisters load only after the board
                                            // accepted the first writes.
                                            _Mode = E_DispenserMode.ConnectedInStandBy;
                                            _Calibration = new AECCalibrationDataList(this);
                                            _Calibration.LoadAll();

                                            if (_Canisters == null) _Canisters = new CanisterList(this);
                                            _Canisters.InitCanisters();
                                            // The pump boost list is arranged after the canisters
                                            // are initialised, and the settings are written again
                                            // so the board receives the arranged list.
                                            _Settings.ArrangePumpBoostTimeList();

                                            if (_Settings.WriteAll().eResult == E_MessageResult.MessageResultOk &&
                                                _Agitation.WriteAll().eResult == E_MessageResult.MessageResultOk)
                                            {
                                                FlagOk = true;
                                            }// end if
                                        }// end of if							
                                    }// end of if
                                }// end of if
                                else
                                {
                                    FlagOk = true;
                                }
                            }
                            else
                            {
                                // A failed version read leaves a blank version object, so the
                                // capability checks answer false for this board.
                                _BoardVersion = new AECGetVersionResult();
                            }// end of if
                        }// end of if
                        if (FlagOk)
                        {
                            // Only the first port is kept as the dispenser's port number.
                            base._ComPortNumber = pPortNumbers[0];
                            pRetValue = true;
                        }
                        else
                        {
                            try
                            {
                                // Closes the ports opened above; a failure while closing is
                                // ignored so false is still returned.
                                _Drv.CloseConnection();
                            }
                            catch { }// end of try;

                            pRetValue = false;
                        }// end of if
                    }// end of if
                    else
                    {
                        // Demo path: loads settings, agitation, calibration and canisters without
                        // checking results, clears the version object and reports success.
                        FlagOk = true;
                        _Settings.Load();
                        _Agitation.Load();
                        _Calibration = new AECCalibrationDataList(this);
                        _Calibration.LoadAll();
                        if (_Canisters == null) _Canisters = new CanisterList(this);
                        _Canisters.InitCanisters();
                        _Settings.ArrangePumpBoostTimeList();
                        base._ComPortNumber = pPortNumbers[0];
                        _BoardVersion = new AECGetVersionResult();
                        _Mode = E_DispenserMode.ConnectedInStandBy;
                        // FlagOk is always true on this path, so canister status is always
                        // rechecked in demo mode.
                        if (FlagOk) _AlarmManager.ManageCanisterStatus(this);
                        pRetValue = FlagOk;
                    }// end of if
                    #endregion
                }
                else
                    _Mode = E_DispenserMode.NotConnected;
                return pRetValue;
            }
            catch
            {
                return false;
            }// end of try
        }// end of OpenConnection

        /// <summary>
        /// Autodetect for one or two boards. The saved default port is tried first; more than 16
        /// canisters adds the saved second port, for example 20 canisters gives two ports. Ports
        /// found by the scan that differ from the saved ones are stored back in the application
        /// settings for the next start.
        /// </summary>
        public bool OpenConnectionWithAutodetect(bool pDemoMode, int pNumberOfCanister)
        {
            try
            {
                List<int> portNumbers = new List<int>();
                portNumbers.Add(ComPortNumber);
                if (pNumberOfCanister > 16)
                    portNumbers.Add(TelbeLia.Properties.Settings.Default.DefaultComPort2);

                bool pRetValue;
                pRetValue = OpenConnectionWithAutodetect(portNumbers, pDemoMode);
                // Compares the requested port with the one the driver actually opened; a different
                // one means the scan found the board elsewhere.
                if (pRetValue && portNumbers[0] != _Drv.SPDrv[0].PortNumber)
                {
                    TelbeLia.Properties.Settings.Default.DefaultComPort = _Drv.SPDrv[0].PortNumber;
                    TelbeLia.Properties.Settings.Default.Save();
                }// end of if

                // Same check for the second board; done only when two ports were requested.
                if (pRetValue && portNumbers.Count > 1 && portNumbers[1] != _Drv.SPDrv[1].PortNumber)
                {
                    TelbeLia.Properties.Settings.Default.DefaultComPort2 = _Drv.SPDrv[1].PortNumber;
                    TelbeLia.Properties.Settings.Default.Save();
                }// end of if
                return pRetValue;
            }
            catch (Exception e)
            {
                throw e;
            }// end of try
        }

        /// <summary>
        /// Reads the canister count from the canister file, creating the canister list first if
        /// needed, and uses it to choose between one and two ports.
        /// </summary>
        public override bool OpenConnectionWithAutodetect(bool pDemoMode)
        {
            try
            {
                if (_Canisters == null) _Canisters = new CanisterList(this);
                int c = _Canisters.GetNumberOfCanistersFromFile();
                return OpenConnectionWithAutodetect(pDemoMode, c);
            }
            catch (Exception e)
            {
                throw e;
            }// end of try
        }// end of OPenConnectionWithAutodetect

        /// <summary>
        /// Single-port form of the list overload below.
        /// </summary>
        public override bool OpenConnectionWithAutodetect(int pPortNumber, bool pDemoMode)
        {
            List<int> p = new List<int>();
            p.Add(pPortNumber);
            return OpenConnectionWithAutodetect(p, pDemoMode);
        }// end of OpenConnectionWithAutodetect old method

        /// <summary>
        /// Tries the given ports first, then scans. With one port it tries every other available
        /// port in turn; with two it builds port pairs and tries them in order. The first
        /// successful OpenConnection stops the search; every attempt's exception is swallowed and
        /// the result is false when nothing opens.
        /// </summary>
        public bool OpenConnectionWithAutodetect(List<int> pPortNumbers, bool pDemoMode)
        {
            bool pRetValue = false;
            try
            {
                try
                {
                    pRetValue = OpenConnection(pPortNumbers, pDemoMode);
                }
                catch { }// end of try
                if (!pRetValue && !pRetValue)
                {
                    #region " - Find the correct log-out port using Find.Ports() function"
                    // The scan returns port numbers that may be negative or positive; the code
                    // treats the two signs as separate groups and never pairs across them.
                    int[] ports = _Drv.GetAvailablePortNumbers(true);
                    if (pPortNumbers.Count == 1)
                    {
                        // The requested port is skipped because it already failed above; the loop
                        // stops at the first port that opens.
                        for (int i = 0; i < ports.Length && !pRetValue; i++)
                        {
                            try
                            {
                                int pPort = ports[i];
                                if (pPort != pPortNumbers[0])
                                {
                                    try
                                    {
                                        pRetValue = OpenConnection(pPort, pDemoMode);
                                    }
                                    catch { }// end of try
                                }
                            }
                            catch { }// end of try

                        }// end of for
                    }
                    else
                    {
                        // Zero falls in neither group and is never tried.
                        List<int> NegativePortNumbers = new List<int>();
                        List<int> PositivePortNumbers = new List<int>();
                        int i;
                        for (i = 0; i < ports.Length; i++)
                        {
                            if (ports[i] < 0) NegativePortNumbers.Add(ports[i]);
                            if (ports[i] > 0) PositivePortNumbers.Add(ports[i]);
                        }//end of for
                        List<List<int>> PossiblePortCouples = new List<List<int>>();
                        // Every pair i<j in the negative group is tried unless both of its ports
                        // are the two already tried. Example: tried {-3,-4} with available -3, -4,
                        // -5 gives pairs (-3,-5) and (-4,-5); (-3,-4) is left out.
                        if (NegativePortNumbers.Count >= 2)
                        {
                            for (i = 0; i < NegativePortNumbers.Count - 1; i++)
                            {
                                for (int j = i + 1; j < NegativePortNumbers.Count; j++)
                                {
                                    bool IsDifferent = false;
                                    if (NegativePortNumbers[i] != pPortNumbers[0] && NegativePortNumbers[i] != pPortNumbers[1])
                                        IsDifferent = true;
                                    else if (NegativePortNumbers[j] != pPortNumbers[0] && NegativePortNumbers[j] != pPortNumbers[1])
                                        IsDifferent = true;

                                    if (IsDifferent)
                                        PossiblePortCouples.Add(new List<int>(new int[] { NegativePortNumbers[i], NegativePortNumbers[j] }));
                                }// end of for
                            }// end of for
                        }// end of if

                        // Positive pairs are built the same way, but only when not opening to read
                        // license data, and they are tried after all negative pairs.
                        if (_IsNotOpeningConnectionToReadLicenseData)
                        {
                            if (PositivePortNumbers.Count >= 2)
                            {
                                for (i = 0; i < PositivePortNumbers.Count - 1; i++)
                                {
                                    for (int j = i + 1; j < PositivePortNumbers.Count; j++)
                                    {
                                        bool IsDifferent = false;
                                        if (PositivePortNumbers[i] != pPortNumbers[0] && PositivePortNumbers[i] != pPortNumbers[1])
                                            IsDifferent = true;
                                        else if (PositivePortNumbers[j] != pPortNumbers[0] && PositivePortNumbers[j] != pPortNumbers[1])
                                            IsDifferent = true;

                                        if (IsDifferent)
                                            PossiblePortCouples.Add(new List<int>(new int[] { PositivePortNumbers[i], PositivePortNumbers[j] }));
                                    }// end of for
                                }// end of for
                            }// end of if
                        }// end of if

                        // Pairs are tried in the order built; the first one that opens ends the
                        // loop.
                        for (i = 0; i < PossiblePortCouples.Count && !pRetValue; i++)
                        {
                            try
                            {
                                List<int> p = PossiblePortCouples[i];
                                try
                                {
                                    pRetValue = OpenConnection(p, pDemoMode);
                                }
                                catch { }// end of try
                            }
                            catch { }// end of try
                        }// end of for
                    }// end of if
                    #endregion
                }// end of if
            }
            catch
            {
                pRetValue = false;
            }// end of try
            return pRetValue;
        }// end of OpenConnectionWithAutodetect

        /// <summary>
        /// Reads the status and keeps the rest of the dispenser in step with it: rewrites settings
        /// when the board lost them, updates partial quantities during volumetric dispensing,
        /// refreshes the elevator position, clears elevator commands whose move finished and passes
        /// alarms on. Returns whether the last status read succeeded; when not connected nothing is
        /// read and false is returned.
        /// </summary>
        public override bool RefreshStatus()
        {

            try
            {
                bool FlagOk = false;
                if (_Mode != E_DispenserMode.NotConnected)
                {
                    _Status = _Drv.GetStatus();
                    base._Status = _Status;
                    FlagOk = (_Status.eResult == E_MessageResult.MessageResultOk);
                    // A board that needs initialisation, or whose sensor-enabled flags differ from
                    // settings, gets settings, agitation and manual commands written again,
                    // followed by a second status read whose result replaces the first.
                    if (_Status.GetStatusWordFlag(E_AECStatusWordFlags.InitializzationNeeded) ||
                        _Status.GetStatusWordFlag(E_AECStatusWordFlags.CanSensorEnabled) != _Settings.CanSensorEnabled ||
                        _Status.GetStatusWordFlag(E_AECStatusWordFlags.CupSensorEnabled) != _Settings.CupSensorEnabled)
                    {
                        // Counts how many times the board had to be reinitialised.
                        _BoardInitializationCounter++;
                        _Settings.WriteAll();
                        Thread.Sleep(250);
                        _Agitation.WriteAll();
                        // In CheckUp the manual commands are disabled before rewriting; in
                        // ReadyToUse the current flags are written back; other modes do not
                        // rewrite them.
                        if (_Mode == E_DispenserMode.CheckUp) _ManualCommands.SetAllDisabled();
                        if (_Mode == E_DispenserMode.CheckUp || _Mode == E_DispenserMode.ReadyToUse)
                            _ManualCommands.WriteAll();

                        _Status = _Drv.GetStatus();
                        base._Status = _Status;
                        FlagOk = (_Status.eResult == E_MessageResult.MessageResultOk);
                    }// end of if

                    // During volumetric dispensing every refresh, including those made by
                    // WaitForStandBy, recomputes the partial quantities on _ActualFormula.
                    if (_Status.StatusEnum == E_AECStatus.VolumetricDispensing &&
                        _ActualFormula != null)
                    {
                        RefreshActualVolumetricQty();
                    }// end of if

                    // The read result is ignored; on failure the cached position stays.
                    if (_Settings.ElevatorEnabled && _Settings.ElevatorEncoderEnable)
                        RefreshElevatorPosition();

                    // Elevator command flags stay set while the move runs and are cleared here
                    // once the board reports it finished.
                    if (_ManualCommands.ElevatorUpCmd ||
                        _ManualCommands.ElevatorDownCmd ||
                        _ManualCommands.ElevatorGoToCmd)
                    {
                        // When AutoSendCmd is false, the control word is written explicitly after
                        // clearing a flag.
                        bool pSettingsCmdSent = _ManualCommands.AutoSendCmd;
                        if (_ManualCommands.ElevatorDownCmd &&
                            _Status.GetStatusWordFlag(E_AECStatusWordFlags.ElevatorDownSensor))
                        {
                            _ManualCommands.ElevatorDownCmd = false;
                            if (!pSettingsCmdSent) _ManualCommands.WriteSettingsControlWord();
                        }// end of if

                        if (_ManualCommands.ElevatorUpCmd &&
                            _Status.GetStatusWordFlag(E_AECStatusWordFlags.ElevatorUpSensor))
                        {
                            _ManualCommands.ElevatorUpCmd = false;
                            if (!pSettingsCmdSent) _ManualCommands.WriteSettingsControlWord();
                        }// end of if

                        // An upward move is also ended by the can sensor, after sleeping
                        // ElevatorCanSensorDelay milliseconds before the flag is cleared.
                        if (_Settings.CanSensorEnabled && _ManualCommands.ElevatorUpCmd &&
                            _Status.CanSensor)
                        {
                            Thread.Sleep(_Settings.ElevatorCanSensorDelay);
                            _ManualCommands.ElevatorUpCmd = false;
                            if (!pSettingsCmdSent) _ManualCommands.WriteSettingsControlWord();
                        }// end of if

                        // A go-to move counts as finished when the board reports neither direction
                        // moving.
                        if (_ManualCommands.ElevatorGoToCmd &&
                            !_Status.GetStatusWordFlag(E_AECStatusWordFlags.ElevatorMovingDown) &&
                            !_Status.GetStatusWordFlag(E_AECStatusWordFlags.ElevatorMovingUp))
                        {
                            _ManualCommands.ElevatorGoToCmd = false;
                            if (!pSettingsCmdSent) _ManualCommands.WriteSettingsControlWord();
                        }// end of if

                    }// end of if

                    // Alarm flags are passed on even when the status read failed.
                    _AlarmManager.ManageAlarmStatus(_Status.AlarmFlag);
                }// end of if

                return FlagOk;
            }
            catch (Exception e)
            {
                throw e;
            }// end of try
        }// end of RefreshStatus

        /// <summary>
        /// Clears a board alarm: refreshes status, notifies listeners, clears the stop flag, and if
        /// an alarm is set writes the alarm reset bit and waits for standby. With no alarm it
        /// returns true at once. A failed first refresh or any exception returns false; canister
        /// status is rechecked after a successful refresh.
        /// </summary>
        public override bool RestoreAlarm()
        {
            bool RetValue = false;
            try
            {
                if (RefreshStatus())
                {
                    OnStatusRefreshed();
                    _Settings.DispenserInStop = false;
                    if (IsInAlarm(false))
                    {
                        _Settings.AlarmReset = true;
                        AECCmdResult pr1 = _Settings.WriteSettingsControlWord();
                        if (pr1.eResult == E_MessageResult.MessageResultOk)
                        {
                            RetValue = WaitForStandBy();
                        }
                    }
                    else
                    {
                        RetValue = true;
                    }
                    _AlarmManager.ManageCanisterStatus(this);
                }
            }
            catch
            {
                RetValue = false;
            }

            return RetValue;
        }

        /// <summary>
        /// Polls the status until the board reports StandBy (true) or Alarm, or a read fails
        /// (false). There is no timeout: any other status keeps the loop going. Listeners are
        /// notified on the first pass and then at most once per _RefreshStatusInterval; between
        /// passes window messages are processed and the thread sleeps half that interval. Example
        /// with 500 ms: 100 ms plus 250 ms per pass after the first.
        /// </summary>
        public override bool WaitForStandBy()
        {
            try
            {
                bool pRetValue = false;
                bool pContinue = true;
                bool FlagFirst = true;
                DateTime WaitingStartTime = DateTime.Now;

                pContinue = true;
                while (pContinue)
                {
                    // The first read comes after only 15 ms so a board that is already idle ends
                    // the wait quickly.
                    if (FlagFirst)
                        Thread.Sleep(15);
                    else
                        Thread.Sleep(100);

                    if (RefreshStatus())
                    {
                        // Aggiorna i componenti grafici dell'applicazione !
                        if (_RefreshStatusInterval > 0)
                        {
                            if (WaitingStartTime.AddMilliseconds(_RefreshStatusInterval) <
                                DateTime.Now || FlagFirst)
                            {
                                OnStatusRefreshed();
                                WaitingStartTime = DateTime.Now;
                            } // end of if
                        } // end of if

                        // StandBy is checked before Alarm, and each one ends the loop.
                        if (_Status.StatusEnum == E_AECStatus.StandBy)
                        {
                            pContinue = false;
                            pRetValue = true;
                        }// end of if

                        if (_Status.StatusEnum == E_AECStatus.Alarm)
                        {
                            pContinue = false;
                        }// end of if

                    }
                    else
                    {
                        pContinue = false;
                    }// end of if
                    FlagFirst = false;

                    // SE ANCORA IN ATTESA DI CONCLUSIONE
                    if (pContinue)
                    {
                        // Window messages are processed here, so UI handlers, for example one
                        // calling Abort, can run on this thread during the wait.
                        System.Windows.Forms.Application.DoEvents();
                        Thread.Sleep(_RefreshStatusInterval / 2);
                    }// end of if

                }// end of while

                return pRetValue;
            }
            catch (Exception e)
            {
                throw e;
            }// end of try
        }// end of WaitForStandBy

        /// <summary>
        /// After a formula ends, with the elevator enabled and not at the down sensor in the cached
        /// status, the movement mode decides where it goes. AlwaysDown lowers it;
        /// AlwaysUpWhenPailNumberOk keeps it under the can sensor while more pails follow in
        /// single-can dispensing and lowers it otherwise. Other modes do nothing; exceptions are
        /// swallowed.
        /// </summary>
        protected override void OnControlAndDispenseFormulaTerminated(ControlAndDispenseFormulaEventArgs e)
        {
            try
            {
                base.OnControlAndDispenseFormulaTerminated(e);
                if (_Settings.ElevatorEnabled &&
                    !_Status.GetStatusWordFlag(E_AECStatusWordFlags.ElevatorDownSensor))
                {
                    switch (_Settings.ElevatorMovementMode)
                    {
                        case E_ElevatorMovementMode.AlwaysDown:
                            MoveElevator(E_SMSPLiftArg.GoDown, true);
                            break;

                        case E_ElevatorMovementMode.AlwaysUpWhenPailNumberOk:
                            bool DownFlag = true;
                            // Without a formula, or when it is not single-can dispensing, the
                            // elevator goes down. Example: pail 2 of 3 keeps it up under the can
                            // sensor; pail 3 of 3 lowers it.
                            if (e.CDFormula != null)
                                if (e.CDFormula.SingleCanDispensing)
                                    DownFlag = e.CDFormula.CurrentPail >= e.CDFormula.TotalPails;

                            if (DownFlag)
                                MoveElevator(E_SMSPLiftArg.GoDown, true);
                            else
                                MoveElevatorUnderCanSensor(true);

                            break;
                    }// end of switch
                }// end of if
            }
            catch { }// end of try

        }// end of OnControlAndDispenseFormulaTerminated

        /// <summary>
        /// On StartingDispense with the elevator enabled, AlwaysDown lowers it;
        /// AlwaysUpWhenPailNumberOk lowers it for the last pail or an unsuccessful start and
        /// otherwise places it under the can sensor. Other operations and modes do nothing;
        /// exceptions are rethrown.
        /// </summary>
        protected override void OnStartingTerminatedDispensing(StartingTerminatedDispensingEventArgs e)
        {
            try
            {
                base.OnStartingTerminatedDispensing(e);
                if (e.Operation == E_StartingTerminatedDispensing.StartingDispense &&
                    _Settings.ElevatorEnabled)
                {
                    switch (_Settings.ElevatorMovementMode)
                    {
                        case E_ElevatorMovementMode.AlwaysDown:
                            MoveElevator(E_SMSPLiftArg.GoDown, true);
                            break;

                        case E_ElevatorMovementMode.AlwaysUpWhenPailNumberOk:
                            if (e.PailN >= e.TotalPails || !e.Successful)
                                MoveElevator(E_SMSPLiftArg.GoDown, true);
                            else
                                MoveElevatorUnderCanSensor(true);

                            break;
                    }// end of switch
                }// end of if
            }
            catch (Exception ex)
            {
                throw ex;
            }// end of try
        }// end of OnStartingTerminatedDispensing

        /// <summary>
        /// When the user confirms cup installation or can start, and can height management is
        /// absent or disabled, the elevator is raised and waited for, with a 250 ms pause after a
        /// successful move. A rejected confirmation or a disabled elevator moves nothing.
        /// </summary>
        protected override void OnConfirmRequest(ConfirmRequestEventArgs e)
        {
            try
            {
                base.OnConfirmRequest(e);
                if (e.ConfirmRequestType == E_ConfirmRequestType.ConfirmCupInstallationType ||
                    e.ConfirmRequestType == E_ConfirmRequestType.ConfirmCanStartDispensing)
                {
                    if (e.ConfirmResult == true && _Settings.ElevatorEnabled)
                    {
                        if (_CanHeightManagementSettings == null ||
                            !_CanHeightManagementSettings.Enabled)
                        {
                            if (MoveElevator(E_SMSPLiftArg.GoUp, true))
                                Thread.Sleep(250);
                        }// end of if
                    }// end of if
                }// end of if
            }
            catch (Exception ex)
            {
                throw ex;
            }// end of try
        }// end of OnConfirmRequest

        /// <summary>
        /// For combined formulas on a dispenser of this type, looks for a stored combined record
        /// that FindDispensedQuantity matches on colorant code, requested millilitres and requested
        /// grams, and that was dispensed from several canisters all still available and able to
        /// dispense their share. The first match sets the favourite circuit and copies its canister
        /// list into the component, returning true; any failure or no match returns false.
        /// </summary>
        public override bool DispenserMultiCanisterCustomOptimization(VDispenser pDrv, DispensingFormula pFormula, int pIndex, ref int pFavoriteCircuit, List<int> pAvailableCanisters)
        {
            bool RetValue = false;
            try
            {

                if (pDrv is AECDispenser)
                {
                    AECDispenser pMSM = (AECDispenser)pDrv;
                    if (pFormula.DispensingType == E_DispensingType.Combined)
                    {
                        try
                        {
                            // Indexes into the combined store of pDrv, which may be another
                            // dispenser than this one.
                            List<int> _Index = pMSM.CombinedOk.FindDispensedQuantity(pFormula[pIndex].ColorantCode, pFormula[pIndex].ReqMl, pFormula[pIndex].ReqG);
                            for (int j = 0; j < _Index.Count && !RetValue; j++)
                            {
                                // A record from a single canister is never usable here: the flag
                                // only becomes true for multi-canister records.
                                bool _IsUseful = false;
                                PCPCombinedDispenseData _Combined = pMSM.CombinedOk[_Index[j]];
                                if (_Combined.FormulaComp.IsMultiCanister)
                                {
                                    _IsUseful = true;
                                    // Each recorded canister must match an available canister by
                                    // circuit that can still dispense the recorded millilitres;
                                    // the loop stops at the first recorded canister without such a
                                    // match.
                                    for (int k = 0; k < _Combined.FormulaComp.CanisterList.Count && _IsUseful != false; k++)
                                    {
                                        _IsUseful = false;
                                        for (int l = 0; l < pAvailableCanisters.Count && !_IsUseful; l++)
                                            if (_Combined.FormulaComp.CanisterList[k].Circuit == pMSM.Canisters[pAvailableCanisters[l]].Circuit &&
                                                pMSM.Canisters[pAvailableCanisters[l]].LocalData.CanDispense(_Combined.FormulaComp.CanisterList[k].DispMl))
                                                _IsUseful = true;
                                    }// end of for k
                                }// end of if

                                if (_IsUseful)
                                {
                                    pFavoriteCircuit = _Combined.FormulaComp.Circuit;
                                    pFormula[pIndex].Circuit = _Combined.FormulaComp.Circuit;

                                    // The component's canister list, created if missing, is
                                    // replaced with the recorded circuits and their requested
                                    // millilitres.
                                    if (pFormula[pIndex].CanisterList == null) pFormula[pIndex].CanisterList = new DispensingCanisterList();
                                    pFormula[pIndex].CanisterList.Clear();
                                    for (int k = 0; k < _Combined.FormulaComp.CanisterList.Count; k++)
                                    {
                                        DispensingCanister c = _Combined.FormulaComp.CanisterList[k];
                                        pFormula[pIndex].CanisterList.Add(new DispensingCanister(pFormula[pIndex].CanisterList, c.Circuit, c.ReqMl));
                                    }// end of for k
                                    RetValue = true;
                                }// end of if
                            }// end of for j
                        }
                        catch { RetValue = false; }// end of try
                    }// end of if E_DispensingType.Combined
                }// end of if
            }
            catch
            {
                RetValue = false;
            }// end of try
            return RetValue;
        }// end of DispenserMultiCanisterCustomOptimization

        /// <summary>
        /// Switches the can sensor flag in settings, writes the settings word and refreshes status
        /// after 10 ms; that refresh rewrites all settings if the board's CanSensorEnabled flag
        /// still differs from the new value. Exceptions are swallowed.
        /// </summary>
        protected override void TemporaryCanSensorEnableSet(bool pEnable)
        {
            try
            {
                _Settings.CanSensorEnabled = pEnable;
                _Settings.WriteSettingsControlWord();
                Thread.Sleep(10);
                RefreshStatus();
            }
            catch { }// end of try
        }// end of TemporaryCanSensorEnableSet

        #endregion
        #region " - Properties and methods - "

        // CONTIENE LE IMPOSTAZIONI PER IL PURGE LIQUIDS
        /// <summary>
        /// Contain the purge liquids informations for each comproment arm
        /// </summary>
        public AECPurgeSettingsList PurgeSettings
        {
            // The base field holds the object; the getter casts it to this dispenser's purge
            // settings type.
            get { return (AECPurgeSettingsList)_PurgeSettings; }
            set { _PurgeSettings = value; }
        }// end of PurgeSettings property

        // CONTIENE I VALORI DI CALIBRAZIONE DI OGNU POSTAZIONE
        public AECCalibrationDataList Calibration
        {
            // Same casting pattern as PurgeSettings, over the base calibration field.
            get { return (AECCalibrationDataList)_Calibration; }
            set { _Calibration = value; }
        }// end of Calibration property

        /// <summary>
        /// Sets _AbortSent first, so a dispensing loop waiting in WaitForStandBy treats the stop as
        /// a user abort, then sends the abort and cancels any elevator command. Returns true only
        /// when the abort command itself succeeded; the elevator write does not affect the result.
        /// </summary>
        public override bool Abort()
        {
            AECCmdResult pRetValue = new AECCmdResult();
            try
            {
                _AbortSent = true;
                AECStartDispensingCommands c = new AECStartDispensingCommands(this);
                pRetValue = c.AbortDispense();

                if (_ManualCommands.ElevatorUpCmd ||
                    _ManualCommands.ElevatorDownCmd ||
                    _ManualCommands.ElevatorGoToCmd)
                {
                    _ManualCommands.ElevatorDownCmd = false;
                    _ManualCommands.ElevatorUpCmd = false;
                    _ManualCommands.ElevatorGoToCmd = false;
                    _ManualCommands.WriteSettingsControlWord();
                }// end of if

            }
            catch (Exception e)
            {
                pRetValue.eResult = E_MessageResult.RunTimeException;
                pRetValue.RunTimeException = e;
            }// end of try
            return pRetValue.eResult == E_MessageResult.MessageResultOk;
        }// end of Abort

        public AECAgitation Agitation
        {
            get
            {
                return _Agitation;
            }// end of Agitation get
            set
            {
                _Agitation = value;
            }// end of Agitation set
        }// end of Agitation property

        public AECCmdResult ResetFreeRunningCounter()
        {
            try
            {
                // Board-level counter command passed straight to the driver; exceptions are
                // rethrown.
                return _Drv.ResetFreeRunningCounter();
            }
            catch (Exception e)
            {
                throw e;
            }// end of try
        }// end of ResetFreeRunningCounter

        public AECGetStatusResult Status
        {
            get { return _Status; }
            set { _Status = value; }
        }// end of Status property
        public AECGetFreeRunningCounterResult GetFreeRunningCounter()
        {
            try
            {
                // Reads the counter of board index 0 only.
                return _Drv.GetFreeRunningCounter(0);
            }
            catch (Exception e)
            {
                throw e;
            }// end of try
        }// end of GetFreeRunningCounter

        public AECGetVersionResult BoardVersion
        {
            get { return _BoardVersion; }
            set { _BoardVersion = value; }
        }// end of BoardVersion property

        public AECSettings Settings
        {
            get { return _Settings; }
            set { _Settings = value; }
        }// end of Settings property
        public AECManualCommands ManualCommands
        {
            get { return _ManualCommands; }
            set { _ManualCommands = value; }
        }// end of ManualCommands property

        public AECBoardCmdDrv BoardCmdDrv
        {
            get { return _Drv; }
            set { _Drv = value; }
        }// end of BoardCmdDrv property

        /// <summary>
        /// False when not connected and true in demo mode. On hardware, SMSW01_2, SMSW03 and MSM01
        /// answer false, ARC1216V needs version 2 or later, EUR16V needs a hardware version above
        /// 10, and any type not listed stays false.
        /// </summary>
        public bool IsGravimetricSupported
        {
            get
            {
                try
                {
                    bool Flag = false;
                    if (_Drv.IsConnected)
                    {
                        if (_Drv.DemoMode)
                        {
                            Flag = true;
                        }
                        else
                        {
                            switch (_BoardVersion.BoardType)
                            {
                                case E_SaetAecBoardType.SMSW01_2:
                                    Flag = false;
                                    break;

                                case E_SaetAecBoardType.SMSW03:
                                    Flag = false;
                                    break;

                                case E_SaetAecBoardType.MSM01:
                                    Flag = false;
                                    break;

                                case E_SaetAecBoardType.SAET_ARC1216V:
                                    Flag = _BoardVersion.GetVersion() >= 2;
                                    break;

                                case E_SaetAecBoardType.SAET_EUR16V:

                                    Flag = _BoardVersion.GetHardwareVersion() > 10;
                                    break;
                            }// end of switch
                        }// end of if
                    }// end of if
                    return Flag;
                }
                catch (Exception e)
                {
                    throw e;
                }// end of try
            }// end of get
        }// end of IsGravimetricSupported

        public bool IsExtOutputsSupported
        {
            get
            {
                try
                {
                    // External outputs follow the same board rules as gravimetric support.
                    return IsGravimetricSupported;
                }
                catch (Exception e)
                {
                    throw e;
                }// end of try
            }// end of get
        }// end of IsExtOutputsSupported

        /// <summary>
        /// Like gravimetric support but based on the primary board: ARC1216V needs primary version
        /// 2 or later, and EUR16V also needs primary hardware version 10.001 or later; other types
        /// are false, demo mode is true.
        /// </summary>
        public bool IsElevatorEncoderSupported
        {
            get
            {
                try
                {
                    bool Flag = false;
                    if (_Drv.IsConnected)
                    {
                        if (_Drv.DemoMode)
                        {
                            Flag = true;
                        }
                        else
                        {
                            switch (_BoardVersion.BoardType)
                            {
                                case E_SaetAecBoardType.SMSW01_2:
                                    Flag = false;
                                    break;

                                case E_SaetAecBoardType.SMSW03:
                                    Flag = false;
                                    break;
                                case E_SaetAecBoardType.MSM01:
                                    Flag = false;
                                    break;

                                case E_SaetAecBoardType.SAET_ARC1216V:
                                    Flag = _BoardVersion.GetPrimaryBoardVersion() >= 2;
                                    break;

                                case E_SaetAecBoardType.SAET_EUR16V:
                                    Flag = _BoardVersion.GetPrimaryBoardVersion() >= 2 &&
                                        _BoardVersion.GetPrimaryHardwareVersion() >= 10.001;
                                    break;
                            }// end of switch
                        }// end of if
                    }
                    return Flag;
                }
                catch (Exception e)
                {
                    throw e;
                }// end of try
            }// end of get
        }// end of IsElevatorEncoderSupported

        /// <summary>
        /// Assigning here replaces the driver without attaching the weight and status handlers;
        /// InitializeScale is the path that attaches them.
        /// </summary>
        public IVSerialScale ScaleDrv
        {
            get
            {
                return _ScaleDrv;
            }// end of Scaledrv get
            set
            {
                _ScaleDrv = value;
            }// end of Scaledrv set
        }// end of Scaledrv property

        /// <summary>
        /// Stored in settings; a null _Settings throws from both accessors.
        /// </summary>
        public int KeepCombinedMinutes
        {
            get
            {
                return _Settings.KeepCombinedMinutes;
            }
            set
            {
                _Settings.KeepCombinedMinutes = value;
            }
        }

        public PCPCombinedDispenseDataList CombinedOk
        {
            get { return _CombinedOK; }
            set { _CombinedOK = value; }
        }// end of CombinedOk property

        /// <summary>
        /// Returns -1 whenever the encoder is disabled, whatever the stored value. With the encoder
        /// enabled in demo mode the stored value is set to 0 on read, so demo positions always
        /// count as initialised.
        /// </summary>
        public double ElevatorCurrentPositionMm
        {
            get
            {
                try
                {
                    if (_Settings.ElevatorEncoderEnable)
                    {
                        if (DemoMode)
                            _ElevatorCurrentPositionMm = 0;

                        return _ElevatorCurrentPositionMm;
                    }
                    else
                    {
                        return -1;
                    }// end of if
                }
                catch (Exception e)
                {
                    throw e;
                }// end of try
            }// end of get
            set
            {
                _ElevatorCurrentPositionMm = value;
            }// end of set
        }// end of ElevatorCurrentPositionMm property

        public bool IsElevatorCurrentPositionInitializated
        {
            get
            {
                // A position of 0 mm or more counts as known; -1 marks unknown.
                return ElevatorCurrentPositionMm >= 0;
            }
        }// end of IsElevatorCurrentPositionInitializated property

        public PCPAlarmManager AlarmManager
        {
            get { return _AlarmManager; }
            set { _AlarmManager = value; }
        }// end of AlarmManager property

        public bool IsNotOpeningConnectionToReadLicenseData
        {
            get { return _IsNotOpeningConnectionToReadLicenseData; }
            set { _IsNotOpeningConnectionToReadLicenseData = value; }
        }// end of IsNotOpeningConnectionToReadLicenseData property

        /// <summary>
        /// Reads the elevator step count from the board and converts it to millimetres with the
        /// settings' conversion. On a failed read or an exception the previous value stays and
        /// false is returned.
        /// </summary>
        public bool RefreshElevatorPosition()
        {
            bool pRetValue = false;
            try
            {
                PCPGetCurrentElevatorPositionResult r = BoardCmdDrv.GetCurrentElevatorPosition();
                if (r.eResult == E_MessageResult.MessageResultOk)
                {
                    _ElevatorCurrentPositionMm = _Settings.ElevatorStepsToMm(r.Steps);
                    pRetValue = true;
                }// end of if
            }
            catch
            {
                pRetValue = false;
            }// end of try

            return pRetValue;
        }// end of RefreshElevatorPosition

        public override bool MoveElevator(E_SMSPLiftArg pMovementType)
        {
            try
            {
                // Waits for the move to finish by default.
                return MoveElevator(pMovementType, true);
            }
            catch (Exception e)
            {
                throw e;
            }// end of try
        }// end of MoveElevator

        /// <summary>
        /// Sets the down or up command flag, clearing the other, writes the control word and sleeps
        /// 250 ms, then optionally waits for standby. A disabled elevator returns true without
        /// doing anything; a failed write returns false. Movement values other than GoDown and GoUp
        /// write the current flags unchanged.
        /// </summary>
        public override bool MoveElevator(E_SMSPLiftArg pMovementType, bool pWaitUntilComplete)
        {
            try
            {
                bool FlagOk = false;

                if (_Settings.ElevatorEnabled)
                {
                    switch (pMovementType)
                    {
                        case E_SMSPLiftArg.GoDown:
                            _ManualCommands.ElevatorDownCmd = true;
                            _ManualCommands.ElevatorUpCmd = false;
                            break;

                        case E_SMSPLiftArg.GoUp:
                            _ManualCommands.ElevatorDownCmd = false;
                            _ManualCommands.ElevatorUpCmd = true;
                            break;
                    }// end of switch

                    AECCmdResult r = _ManualCommands.WriteSettingsControlWord();
                    // The pause runs even when the write failed.
                    Thread.Sleep(250);
                    if (r.eResult == E_MessageResult.MessageResultOk)
                    {
                        if (pWaitUntilComplete)
                            FlagOk = WaitForStandBy();
                        else
                            FlagOk = true;
                    }// end of if
                }
                else
                {
                    FlagOk = true;
                }// end of if
                return FlagOk;
            }
            catch (Exception e)
            {
                throw e;
            }// end of try
        }// end of MoveElevator

        /// <summary>
        /// Moves to an absolute height using the encoder: writes the target in millimetres, sets
        /// the go-to flag and writes the control word unless AutoSendCmd is true, then sleeps 250
        /// ms and optionally waits. Without an enabled elevator and encoder it returns true and
        /// does nothing; the returned value does not depend on the write results.
        /// </summary>
        public override bool MoveElevatorAt(double pMm, bool pWaitUntilComplete)
        {
            try
            {
                bool FlagOk = false;

                if (_Settings.ElevatorEnabled && _Settings.ElevatorEncoderEnable)
                {
                    _ManualCommands.WriteElevatorGoToPositionValue(pMm);
                    _ManualCommands.ElevatorGoToCmd = true;

                    if (!_ManualCommands.AutoSendCmd)
                        _ManualCommands.WriteSettingsControlWord();

                    Thread.Sleep(250);
                    if (pWaitUntilComplete)
                        FlagOk = WaitForStandBy();
                    else
                        FlagOk = true;
                }
                else
                {
                    FlagOk = true;
                }// end of if
                return FlagOk;
            }
            catch (Exception e)
            {
                throw e;
            }// end of try
        }// end of MoveElevatorAt

        public AECGetVolumetricCalibrationResult GetVolumetricCalibration(DispensingFormulaComp pFormulaComp)
        {
            try
            {
                // Allows multi-canister splitting by default.
                return GetVolumetricCalibration(pFormulaComp, true);
            }
            catch (Exception e)
            {
                throw e;
            }// end of try
        }// end of GetVolumetricCalibration old method

        /// <summary>
        /// A single-canister component, or any component when splitting is not allowed, uses its
        /// own circuit and requested millilitres; otherwise each canister contributes its own
        /// calibration using its own requested millilitres.
        /// </summary>
        public AECGetVolumetricCalibrationResult GetVolumetricCalibration(DispensingFormulaComp pFormulaComp, bool pAllowMulticanister)
        {
            try
            {
                AECGetVolumetricCalibrationResult pRetValue = new AECGetVolumetricCalibrationResult(pFormulaComp);
                if (!pFormulaComp.IsMultiCanister || !pAllowMulticanister)
                {
                    pRetValue.AddCalibration(GetVolumetricCalibration(pFormulaComp.Circuit, pFormulaComp.ReqMl));
                }
                else
                {
                    for (int i = 0; i < pFormulaComp.CanisterList.Count; i++)
                    {
                        pRetValue.AddCalibration(GetVolumetricCalibration(pFormulaComp.CanisterList[i].Circuit, pFormulaComp.CanisterList[i].ReqMl));
                    }// end of for
                }// end of if

                return pRetValue;
            }
            catch (Exception e)
            {
                throw e;
            }// end of try			
        }// end of GetVolumetricCalibration new method

        /// <summary>
        /// Picks the volumetric threshold of the circuit's calibration that covers the requested
        /// millilitres, converts those millilitres to pump steps with it, and records the board
        /// index derived from the circuit number.
        /// </summary>
        public AECGetVolumetricCalibrationResult GetVolumetricCalibration(int pCircuit, double pReqMl)
        {
            try
            {

                AECGetVolumetricCalibrationResult pRetValue = new AECGetVolumetricCalibrationResult(pCircuit, pReqMl);
                AECVolumetricThresholdData Thr = (AECVolumetricThresholdData)_Calibration.GetItemFromCircuit(pCircuit).VolumetricThresholds.GetThresholdFromML(pReqMl);
                pRetValue.AddCalibration(Thr, Thr.CalculateSteps(pReqMl), new AECBoardIndexCircuits(pCircuit).BoardIndex);
                return pRetValue;
            }
            catch (Exception e)
            {
                throw e;
            }// end of try
        }// end of GetVolumetricCalibration

        public PCPGetGravimetricCalibrationResult GetGravimetricCalibration(DispensingFormulaComp pFormulaComp)
        {
            try
            {

                PCPGetGravimetricCalibrationResult pRetValue = new PCPGetGravimetricCalibrationResult(pFormulaComp);
                // The result object computes its own data from this dispenser through
                // CalculateData.
                pRetValue.CalculateData(this);
                return pRetValue;
            }
            catch (Exception e)
            {
                throw e;
            }// end of try			
        }// end of GetGravimetricCalibration

        /// <summary>
        /// Checks a folder of hex files against the connected firmware. Nothing is checked without
        /// a path, without a connection or in demo mode. With more than one child board each board
        /// is checked and the overall result is the lowest enum value among them, starting from
        /// CurrentVersionOk; one child board is checked as index 0, no children as the main version
        /// (-1). Exceptions give CheckFailed.
        /// </summary>
        public CheckForSAETUpdateFirmwareResult CheckForFirmwareUpdate(string pHexPath)
        {
            CheckForSAETUpdateFirmwareResult RetValue = new CheckForSAETUpdateFirmwareResult();

            try
            {
                if (pHexPath != "" && Mode != E_DispenserMode.NotConnected && !_Drv.DemoMode)
                {
                    if (_BoardVersion.HasChilds)
                    {
                        if (_BoardVersion.Boards.Count > 1)
                        {
                            RetValue.Boards = new List<CheckForSAETUpdateFirmwareResult>();
                            RetValue.CurrentVersion = _BoardVersion;
                            RetValue.Result = E_CheckForUpdateFirmwareResult.CurrentVersionOk;
                            for (int i = 0; i < _BoardVersion.Boards.Count; i++)
                            {
                                RetValue.Boards.Add(CheckForFirmwareUpdate(pHexPath, i));
                                // Relies on the numeric order of E_CheckForUpdateFirmwareResult: a
                                // lower value is taken as the more important result.
                                if ((int)RetValue.Boards[i].Result < (int)RetValue.Result)
                                    RetValue.Result = RetValue.Boards[i].Result;
                            }// end of for
                        }
                        else
                        {
                            RetValue = CheckForFirmwareUpdate(pHexPath, 0);
                        }// end of if
                    }
                    else
                    {
                        RetValue = CheckForFirmwareUpdate(pHexPath, -1);
                    }// end of if
                }// end of if
            }
            catch
            {
                RetValue.Result = E_CheckForUpdateFirmwareResult.CheckFailed;
            }// end of try

            return RetValue;
        }// end of CheckForFirmwareUpdate

        /// <summary>
        /// Checks one board, or the main version for index -1. Only boards with a good version
        /// reply that communicate over SAET_MPUSB are checked. A hardware version number of at
        /// least 1 and below 10 looks for sequential files, at least 10 and below 19 for
        /// simultaneous files; other numbers find no files and leave the result as constructed.
        /// </summary>
        private CheckForSAETUpdateFirmwareResult CheckForFirmwareUpdate(string pHexPath, int pBoardIndex)
        {
            CheckForSAETUpdateFirmwareResult RetValue = new CheckForSAETUpdateFirmwareResult();

            try
            {
                if (pHexPath != "" && Mode != E_DispenserMode.NotConnected && !_Drv.DemoMode)
                {
                    AECGetVersionResult BoardVersion = null;
                    if (pBoardIndex < 0)
                    {
                        BoardVersion = _BoardVersion;
                    }
                    else
                    {
                        BoardVersion = _BoardVersion.Boards[pBoardIndex];
                    }// end of if

                    if (BoardVersion.eResult == E_MessageResult.MessageResultOk &&
                        BoardVersion.CommunicationType == E_SaetAecCommunicationType.SAET_MPUSB)
                    {
                        RetValue.CurrentVersion = BoardVersion;
                        string pPathOfSelectedData = "";
                        double VersionDataOfSelectedData = 0;

                        // BOARD VERSIONE FINO ALLA 9

                        // SEQUENTIAL DISPENSING
                        string[] _FilesList = null;
                        if (BoardVersion.HardwareVersionNumber >= 1 &&
                            BoardVersion.HardwareVersionNumber < 10)
                            _FilesList = System.IO.Directory.GetFiles(pHexPath, "sequential V*.hex");

                        // SIMULTANEOUS DISPENSING
                        if (BoardVersion.HardwareVersionNumber >= 10 &&
                            BoardVersion.HardwareVersionNumber < 19)
                            _FilesList = System.IO.Directory.GetFiles(pHexPath, "simultaneous V*.hex");


                        System.IO.FileInfo f;
                        if (_FilesList != null && _FilesList.Length > 0)
                        {
                            for (int i = 0; i < _FilesList.Length; i++)
                            {
                                f = new System.IO.FileInfo(_FilesList[i]);

                                // The version text sits between " V" and ".hex", both found
                                // without regard to case.
                                int p1 = f.Name.IndexOf(" V", StringComparison.OrdinalIgnoreCase);
                                int p2 = f.Name.IndexOf(".hex", StringComparison.OrdinalIgnoreCase);
                                // A cloned number format with "." as decimal separator makes the
                                // parse independent of the current culture.
                                NumberFormatInfo provider = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
                                provider.NumberDecimalSeparator = ".";


                                if (p1 >= 0 && p2 > p1)
                                {
                                    // The release part after the dot is left-padded to three
                                    // digits so it reads as thousandths. Example: "sequential
                                    // V2.5.hex" gives 2.005 and "V2.15" gives 2.015, so release 15
                                    // ranks above release 5.
                                    string _HexNameVersion = f.Name.Substring(p1 + 2, p2 - (p1 + 2));
                                    int p3 = _HexNameVersion.IndexOf(".");
                                    if (p3 >= 0)
                                        _HexNameVersion = _HexNameVersion.Substring(0, p3) + "." +
                                            _HexNameVersion.Substring(p3 + 1, _HexNameVersion.Length - (p3 + 1)).PadLeft(3, '0');

                                    p3 = _HexNameVersion.IndexOf(".");
                                    // Needs at least one digit before the dot and one after it;
                                    // names without a dot are skipped.
                                    if (p3 >= 1 && p3 < _HexNameVersion.Length - 1)
                                    {
                                        double _VersionHexData = 0;
                                        double _HardwareVersionHexData = 0;
                                        try
                                        {
                                            _VersionHexData = double.Parse(_HexNameVersion, provider);
                                            // A file whose hardware version is not compatible with
                                            // the board, or whose version does not parse, gets
                                            // version 0 and can never be chosen.
                                            _HardwareVersionHexData = AECDefault.GetHardwareVersion(_VersionHexData, BoardVersion.GetHardwareVersion());
                                            if (!AECDefault.IsCompatibleHardwareVersion(_HardwareVersionHexData, BoardVersion.GetHardwareVersion()))
                                            {
                                                _VersionHexData = 0;
                                                _HardwareVersionHexData = 0;
                                            }// end of if
                                        }
                                        catch
                                        {
                                            _VersionHexData = 0;
                                            _HardwareVersionHexData = 0;
                                        }
                                        // Keeps the highest compatible version seen. Major and
                                        // release are stored as bytes; a part above 255 makes
                                        // byte.Parse throw and the whole check reports
                                        // CheckFailed.
                                        if (_VersionHexData > VersionDataOfSelectedData)
                                        {
                                            VersionDataOfSelectedData = _VersionHexData;
                                            RetValue.HexFileVersion.VersionNumber = byte.Parse(_HexNameVersion.Substring(0, p3));
                                            RetValue.HexFileVersion.VersionRelease = byte.Parse(_HexNameVersion.Substring(p3 + 1, _HexNameVersion.Length - (p3 + 1)));
                                            pPathOfSelectedData = f.FullName;
                                        }// end of if
                                    }// end of if
                                }// end of if
                            }// end of for

                            if (pPathOfSelectedData != "" && VersionDataOfSelectedData > 0)
                            {
                                // An update is required only when the file version is strictly
                                // higher than the board's; an equal version reports
                                // CurrentVersionOk.
                                if (VersionDataOfSelectedData > BoardVersion.GetVersion())
                                {
                                    RetValue.Result = E_CheckForUpdateFirmwareResult.UpdateRequired;
                                    RetValue.LatestFirmwareHexFileName = pPathOfSelectedData;
                                }
                                else
                                {
                                    RetValue.Result = E_CheckForUpdateFirmwareResult.CurrentVersionOk;
                                }// end of if
                            }// end of if							
                        }// end of if
                    }// end of if
                }// end of if
            }
            catch
            {
                RetValue.Result = E_CheckForUpdateFirmwareResult.CheckFailed;
            }// end of try

            return RetValue;
        }// end of CheckForFirmwareUpdate

        /// <summary>
        /// With several boards, flashes each board marked UpdateRequired in order and stops at the
        /// first failure; boards not needing an update leave the result true. A single board is
        /// flashed through index -1. Exceptions give false.
        /// </summary>
        public bool UpdateBoardFirmware(CheckForSAETUpdateFirmwareResult pArgs)
        {
            bool RetValue = false;
            try
            {
                if (pArgs.HasMoreThenOneBoard)
                {
                    RetValue = true;
                    for (int i = 0; i < pArgs.Boards.Count && RetValue != false; i++)
                    {
                        if (pArgs.Boards[i].Result == E_CheckForUpdateFirmwareResult.UpdateRequired)
                        {
                            RetValue = UpdateBoardFirmware(i, pArgs);
                        }// end of if
                    }// end of for

                }
                else
                {
                    RetValue = UpdateBoardFirmware(-1, pArgs);
                }// end of if
            }
            catch
            {
                RetValue = false;
            }// end of try

            return RetValue;
        }// end of UpdateBoardFirmware

        /// <summary>
        /// Index -1 uses the top-level result and serial driver 0. Only drivers of type
        /// SAETMasterDrv can be flashed; otherwise, or when no update is required or no file is
        /// set, false is returned. After a failed flash the UpdateFirmwareFailed handler may set
        /// Retry to try again; Retry starts false, so without a handler there is one attempt.
        /// </summary>
        public bool UpdateBoardFirmware(int pBoard, CheckForSAETUpdateFirmwareResult pArgs)
        {
            bool RetValue = false;
            try
            {
                CheckForSAETUpdateFirmwareResult p = null;
                if (pBoard < 0)
                {
                    p = pArgs;
                    pBoard = 0;
                }
                else
                {
                    p = pArgs.Boards[pBoard];
                }// end of if

                if (p.Result == E_CheckForUpdateFirmwareResult.UpdateRequired &&
                    p.LatestFirmwareHexFileName != "" &&
                    _Drv.SPDrv[pBoard] is SAETMasterDrv)
                {
                    SAETMasterDrv m = (SAETMasterDrv)_Drv.SPDrv[pBoard];
                    bool FlagDoMore = true;
                    while (FlagDoMore)
                    {
                        RetValue = m.UpdateFirmware(p.LatestFirmwareHexFileName);
                        if (RetValue)
                        {
                            FlagDoMore = false;
                        }
                        else
                        {
                            SAETUpdateFirmwareFailedEventArgs e = new SAETUpdateFirmwareFailedEventArgs(p, pBoard);
                            e.Retry = false;
                            OnUpdateFirmwareFailed(e);
                            FlagDoMore = e.Retry;
                        }// end of if
                    }// end of while					
                }// end of if
            }
            catch
            {
                RetValue = false;
            }// end of try

            return RetValue;
        }// end of UpdateBoardFirmware

        /// <summary>
        /// Raised after each failed flash attempt, carrying the board check result and index;
        /// setting Retry in the arguments repeats the attempt.
        /// </summary>
        public event SAETUpdateFirmwareFailedEventHendler UpdateFirmwareFailed;

        // fireeventhandler
        protected virtual void OnUpdateFirmwareFailed(SAETUpdateFirmwareFailedEventArgs e)
        {
            // With no handler attached the arguments keep Retry false.
            if (UpdateFirmwareFailed != null)
                UpdateFirmwareFailed(this, e);
        }// end of OnUpdateFirmwareFailed

        /// <summary>
        /// One null slot per open serial driver, so the slots can be indexed by BoardIndex.
        /// </summary>
        private void InitializeActualVolumetricDosingList()
        {
            try
            {
                _ActualVolumetricDosing = new List<AECWriteVolumetricDispenseDataArgs>();
                for (int i = 0; i < _Drv.SPDrv.Count; i++)
                    _ActualVolumetricDosing.Add(null);
            }
            catch (Exception e)
            {
                throw e;
            }// end of try

        }// end of InitializeActualVolumetricDosingList

        private void VolumetricDispense(DispensingFormula pFormula, DispensingFormulaReport pReturn)
        {
            // Volumetric phase without stored combined data.
            VolumetricDispense(pFormula, pReturn, null);
        }// end of VolumetricDispense old method

        /// <summary>
        /// Builds the volumetric dispensing list and runs it. Stored combined entries go before the
        /// normal volumetric items when gravimetric runs first, and after them when volumetric runs
        /// first. Components dispensed externally are marked done in _ActualFormula; the rest are
        /// those not already covered by combined data that are volumetric, or of unknown type in a
        /// volumetric formula. The scale is tared unless this is a purge formula.
        /// </summary>
        private void VolumetricDispense(DispensingFormula pFormula, DispensingFormulaReport pReturn, List<AECWriteVolumetricDispenseDataArgs> pCombinedDispensingList)
        {
            try
            {
                AECVolumetricCalibrationList VolCal = new AECVolumetricCalibrationList();
                List<AECWriteVolumetricDispenseDataArgs> List1 = new List<AECWriteVolumetricDispenseDataArgs>();

                if (pCombinedDispensingList != null && pCombinedDispensingList.Count > 0 &&
                    _Settings.DispensingTypeOrder == E_PCPDispensingTypeOrder.GravimetricFirst)
                    List1.AddRange(pCombinedDispensingList);

                // The per-component loop, including the handling of external components, runs only
                // if the formula has at least one volumetric component.
                if (pFormula.GetDispensingTypeComponentsCount(E_DispensingType.Volumetric) > 0)
                {
                    for (int i = 0; i < pFormula.Count; i++)
                    {
                        if (!pFormula[i].DispenseExternally)
                        {
                            if (!pFormula[i].iCombinedDispensed &&
                                (pFormula[i].DispensingType == E_DispensingType.Volumetric ||
                                (pFormula[i].DispensingType == E_DispensingType.Unknow && pFormula.DispensingType == E_DispensingType.Volumetric)))
                            {
                                AECGetVolumetricCalibrationResult pRes = GetVolumetricCalibration(pFormula[i]);
                                VolCal.Add(pRes);
                            }// end of if
                        }
                        else
                        {
                            // External components count as fully dispensed: DispQty on the clone
                            // is set to the requested quantity.
                            _ActualFormula[pFormula[i].OriginalIndex].DispQty = pFormula[i].ReqQty;
                        } // end of if
                    }// end of for

                    // The calibration list turns all calibrations into per-board dispense
                    // arguments in the configured sorting mode.
                    if (VolCal != null && VolCal.Count > 0)
                        List1.AddRange(VolCal.GetDispensingList(_FormulaSortingMode));
                }// end of if

                if (pCombinedDispensingList != null && pCombinedDispensingList.Count > 0 &&
                    _Settings.DispensingTypeOrder == E_PCPDispensingTypeOrder.VolumetricFirst)
                    List1.AddRange(pCombinedDispensingList);
                
                DispenseVolumetricDispensingList(pFormula, pReturn, List1, !pFormula.IsPurgeFormula);
            }
            catch
            {
                pReturn.eResult = E_DispenseResult.UnExpectedException;
            }// end of try

            _ScaleCommunicationError = false;
        }// end of VolumetricDispense new method	

        /// <summary>
        /// Runs a list of volumetric dispense arguments step by step and returns the steady scale
        /// weight in grams when the scale is running, else 0. Each step writes data to the boards,
        /// starts them, waits for standby, computes the quantities and ends the dispense; the first
        /// error stops the remaining steps. The report's result and per-component quantities are
        /// set from the outcome.
        /// </summary>
        private double DispenseVolumetricDispensingList(DispensingFormula pFormula, DispensingFormulaReport pReturn, List<AECWriteVolumetricDispenseDataArgs> pDispensingList, bool pDoTare)
        {
            double pRetValue = 0;
            try
            {
                AECCmdResult buff = null;
                bool FlagError = false;

                InitializeActualVolumetricDosingList();

                if (pDispensingList.Count > 0)
                {
                    // RAGGRUPPA GLI ELEMENTI DEL DISPENSING LIST IN BASE AL BOARD DI APPARTENENZA
                    bool FlagAllowMultiBoardSimultaneous = _Settings.AllowMultiBoardSimultaneous;
                    List<List<AECWriteVolumetricDispenseDataArgs>> DispList;
                    DispList = new List<List<AECWriteVolumetricDispenseDataArgs>>();
                    int i;
					int j;

                    // With multi-board simultaneous dispensing the items are bucketed by board and
                    // one item per board runs in each step; otherwise the whole list is one bucket
                    // and items run one per step. Example with two boards and items a (board 0), b
                    // (board 1), c (board 0): step 0 runs a and b together, step 1 runs c alone.
                    if (FlagAllowMultiBoardSimultaneous && _Drv.SPDrv.Count > 1)
                    {
                        _MaxSimultenousManager = new PCPMaxSimultaneousManager(this);
                        for (i = 0; i < _Drv.SPDrv.Count; i++)
                            DispList.Add(new List<AECWriteVolumetricDispenseDataArgs>());

                        for (j = 0; j < pDispensingList.Count; j++)
                            DispList[pDispensingList[j].BoardIndex].Add(pDispensingList[j]);
                    }
                    else
                    {
                        DispList.Add(pDispensingList);
                    }// end of if

                    // The number of steps is the length of the longest bucket.
                    int DispListMaxCount = 0;
                    for (i = 0; i < DispList.Count; i++)
                        if (DispListMaxCount < DispList[i].Count)
                            DispListMaxCount = DispList[i].Count;

                    bool IsScaleConnectedAndRunning = false;
                    // The scale is used only when enabled and not purging. A failed tare disables
                    // the weight read at the end but does not stop dispensing.
                    if (_Settings.ScaleEnable && !pFormula.IsPurgeFormula)
                    {
                        IsScaleConnectedAndRunning = CheckForStartScale();
                        if (IsScaleConnectedAndRunning)
                        {
                            if (pDoTare)
                            {
                                if (_ScaleDrv.Tare() != E_TareResult.success)
                                    IsScaleConnectedAndRunning = false;
                            }// end of if
                        }// end of if
                    }// end of if

                    for (int k = 0; k < DispListMaxCount && !FlagError; k++)
                    {
                        // Quantities reached so far become the baseline before each step, so the
                        // partial calculation of this step adds to them.
                        _ActualFormula.SetPreviousDispQty();
                        List<AECStartDispensingCommands> lStart = new List<AECStartDispensingCommands>();
                        // One start command per bucket that still has an item at this step, bound
                        // to that item's board.
                        for (int l = 0; l < DispList.Count; l++)
                            if (k < DispList[l].Count)
                                lStart.Add(new AECStartDispensingCommands(this, DispList[l][k].BoardIndex));

                        // INVIA IL COMANDO DEL DISPNSING A TUTTE LE BOARDS AL PROSSIMO STEP
                        for (int l = 0; l < DispList.Count && !FlagError; l++)
                            if (k < DispList[l].Count)
                            {
                                // The first failed write stops the remaining writes and the step.
                                buff = _Drv.WriteVolumetricDispenseData(DispList[l][k]);
                                FlagError = (buff.eResult != E_MessageResult.MessageResultOk);
                            }// end of if             

                        // AVVIA IL DISPENSING DI TUTTE LE BOARDS CHE HANNO ANCORA STEPS DA DISPENSARE
                        if (!FlagError)
                        {
                            // Running items are recorded per board; boards whose bucket is already
                            // exhausted get their slot cleared through the board index of their
                            // first item.
                            for (i = 0; i < DispList.Count && !FlagError; i++)
                                if (k < DispList[i].Count)
                                    _ActualVolumetricDosing[DispList[i][k].BoardIndex] = DispList[i][k];
                                else if (DispList[i].Count > 0)
                                    _ActualVolumetricDosing[DispList[i][0].BoardIndex] = null;


                            if (_MaxSimultenousManager != null)
                                _MaxSimultenousManager.PrepareBeforeToStart(_ActualVolumetricDosing);

                            // Cleared here and refilled by each refresh with the components whose
                            // pumps are running.
                            _ActualFormula.NowDispensing.Clear();
                            for (j = 0; j < lStart.Count && !FlagError; j++)
                            {
                                buff = lStart[j].StartDispense();
                                FlagError = (buff.eResult != E_MessageResult.MessageResultOk);
                            }// end of for

                            // Polls without sleeping for up to 200 ms until the board leaves
                            // StandBy, so the wait below does not end on a StandBy reported before
                            // the start took effect. A failed read also ends this loop.
                            DateTime PreviousIterationTime = DateTime.Now;
                            bool FlagWhile = true;
                            while (FlagWhile)
                            {
                                if (RefreshStatus())
                                {
                                    if (_Status.StatusEnum != E_AECStatus.StandBy)
                                        FlagWhile = false;
                                    else if ((DateTime.Now - PreviousIterationTime).TotalMilliseconds > 200)
                                        FlagWhile = false;
                                }
                                else
                                {
                                    FlagWhile = false;
                                }
                            }

                            if (!FlagError)
                            {
                                // ATTENDE CHE IL DISPENSING SIA COMPLETATO
                                FlagError = !WaitForStandBy();
                                // After an abort the step counts as failed, and the thread sleeps
                                // the longest suck-back waiting time plus 50 ms per suck-back step
                                // among the running items. Example: 300 ms and 20 steps gives 1300
                                // ms. The two maxima are taken separately and can come from
                                // different components.
                                if (_AbortSent)
                                {
                                    FlagError = true;
                                    if (_ActualVolumetricDosing != null)
                                    {
                                        int MaxWaitingTime = 0;
                                        int MaxSteps = 0;
                                        for (i = 0; i < DispList.Count; i++)
                                            if (k < DispList[i].Count)
                                                if (_ActualVolumetricDosing[DispList[i][k].BoardIndex] != null)
                                                    for (j = 0; j < _ActualVolumetricDosing[DispList[i][k].BoardIndex].SuckBackWaitingTime.Length; j++)
                                                    {
                                                        MaxWaitingTime = Math.Max(MaxWaitingTime, _ActualVolumetricDosing[DispList[i][k].BoardIndex].SuckBackWaitingTime[j]);
                                                        MaxSteps = Math.Max(MaxSteps, _ActualVolumetricDosing[DispList[i][k].BoardIndex].SuckBackSteps[j]);
                                                    }// end of for

                                        Thread.Sleep(MaxWaitingTime + MaxSteps * 50);
                                    }// end of if
                                }// end of if

                                // With an error the quantities are estimated from the board
                                // counters; without one every item of the step is booked as fully
                                // dispensed.
                                RefreshActualVolumetricQty(FlagError);
                            }// end of if

                            // SE C'E' UN ERRORE METTE IN STATO DI ALLARME LA BOARD
                            for (int l = 0; l < lStart.Count; l++)
                            {
                                // For an error not caused by Abort, an abort for all boards is
                                // sent once per started board; every started board gets
                                // EndOfDispense in any case.
                                if (FlagError && !_AbortSent)
                                {
                                    AECStartDispensingCommands lAbort = new AECStartDispensingCommands(this);
                                    lAbort.AbortDispense();
                                }// end of if 
                                lStart[l].EndOfDispense();
                            }// end of for


                            _ActualFormula.NowDispensing.Clear();

                            // RESETTA LA DOSAGGIO SUCESSIVO PER BLOCCARE EVENTUALI AGGIORNAMENTI DI STATUS WORD CON
                            // IL VECCHIO DISPENSING FATTO SE C'E' UN ERRORE
                            InitializeActualVolumetricDosingList();

                        }// end of if
                    }// end of for

                    if (IsScaleConnectedAndRunning)
                    {
                        // One steady reading after all steps. It is added to the report total only
                        // when this call tared the scale; callers that skip the tare use the
                        // returned weight instead.
                        SteadyWeight pWeight = _ScaleDrv.GetSteadyWeight();
                        if (pWeight.IsSteady)
                        {
                            if (pDoTare)
                                pReturn.TotalDispG += pWeight.PCWeight;

                            pRetValue = pWeight.PCWeight;
                            pReturn.IsTotalFromScale = true;
                        }// end of if
                    }// end of if

                    // RESTITUISCE LO STATO FINALE SE C'E' STATO ERRORE O MENO	
                    if (FlagError)
                    {
                        // The last command result decides the report result. An OK result means
                        // the error came from the wait, giving user abort or dispense failure;
                        // communication and send errors map to their own results.
                        switch (buff.eResult)
                        {
                            case E_MessageResult.MessageResultOk:
                                if (_AbortSent)
                                    pReturn.eResult = E_DispenseResult.DispenseTerminatedByUser;
                                else
                                    pReturn.eResult = E_DispenseResult.DispenseFail;
                                break;

                            case E_MessageResult.UnSoliciteMessage:
                            case E_MessageResult.UnKnowMessage:
                            case E_MessageResult.BadReturnedValue:
                                pReturn.eResult = E_DispenseResult.CommunicationError;
                                break;

                            case E_MessageResult.BadSendedValue:
                            case E_MessageResult.MessageNotSent:
                                pReturn.eResult = E_DispenseResult.CommandError;
                                break;

                            case E_MessageResult.RunTimeException:
                                pReturn.eResult = E_DispenseResult.UnExpectedException;
                                break;
                        }// end of switch
                    }
                    else
                    {
                        pReturn.eResult = E_DispenseResult.DispenseSuccess;
                    }// end of if

                    // Report and _ActualFormula share the original order, so quantities are copied
                    // by the same index; multi-canister items copy each canister.
                    for (i = 0; i < _ActualFormula.Count; i++)
                    {
                        if (!pReturn[i].IsMultiCanister)
                        {
                            pReturn[i].DispQty = _ActualFormula[i].DispQty;
                        }
                        else
                        {
                            for (j = 0; j < _ActualFormula[i].CanisterList.Count; j++)
                                pReturn[i].CanisterList[j].DispQty = _ActualFormula[i].CanisterList[j].DispQty;
                        }// end of if
                    }// end of for

                }
                else
                {
                    // An empty list counts as success.
                    pReturn.eResult = E_DispenseResult.DispenseSuccess;
                }// end of if
            }
            catch
            {
                pReturn.eResult = E_DispenseResult.UnExpectedException;
            }// end of try

            try
            {
                // Runs after success, error or exception, so the manager never outlives the call.
                if (_MaxSimultenousManager != null)
                {
                    _MaxSimultenousManager.Reset();
                    _MaxSimultenousManager = null;
                }// end of if
            }
            catch { }// end of try

            _ScaleCommunicationError = false;

            return pRetValue;
        }// end of DispenseVolumetricDispensingList

        private List<AECWriteVolumetricDispenseDataArgs> GetFormulaCombinedDispensingList(DispensingFormula pFormula)
        {
            try
            {
                List<AECWriteVolumetricDispenseDataArgs> pRetValue = null;
                // Asks the combined store for records matching this formula, according to the
                // configured combined dispensing type.
                pRetValue = _CombinedOK.GetFormulaCombinedDispensingList(pFormula, _Settings.CombinedDispensingType);
                return pRetValue;
            }
            catch (Exception e)
            {
                throw e;
            }// end of try
        }

        private void RefreshActualVolumetricQty()
        {
            // Partial calculation is the default, used by RefreshStatus during volumetric
            // dispensing.
            RefreshActualVolumetricQty(true);
        }// end of RefreshActualVolumetricQty old method

        /// <summary>
        /// Turns board progress into dispensed quantities on _ActualFormula for each running board
        /// slot. With pCalculatePartialQty true the board's current component and pump steps are
        /// read and components are filled in proportionally; with false every item in the slots is
        /// booked as complete. Nothing happens without an active formula and slots.
        /// </summary>
        private void RefreshActualVolumetricQty(bool pCalculatePartialQty)
        {
            try
            {
                if (_ActualFormula != null && _ActualVolumetricDosing != null)
                {
                    AECGetPumpsStatusWordResult ActualPumpsStatus = _Drv.GetPumpsStatusWord();
                    _ActualFormula.NowDispensing.Clear();

                    for (int k = 0; k < _ActualVolumetricDosing.Count; k++)
                    {
                        if (_ActualVolumetricDosing[k] != null) 
						{
                            // SE IL NUMERO DEL COMPONENT E NON GIA MAGGIORE, PRENDE IL BUFFER PER IL PARCRUM DOSATO
                            if (pCalculatePartialQty)
                            {
                                // The board reports the index of the component it is on; it is
                                // stored on the slot before the board-type branch.
                                AECGetActualDispensingCompResult pComp = _Drv.GetActualDispensingComp(_ActualVolumetricDosing[k].BoardIndex);
                                int pBuffActualComp = pComp.ActualDispensingComp;
                                _ActualVolumetricDosing[k].CurrentComp = pBuffActualComp;

                                // The first group of board types reports per-pump steps; SMSW01_2
                                // and SMSW03 report only the steps of the pump now running. Types
                                // not listed compute nothing here.
                                switch (BoardVersion.BoardType)
                                {
                                    case E_SaetAecBoardType.SAET_PCPPumpDriver:
                                    case E_SaetAecBoardType.SAET_EUR16V:
                                    case E_SaetAecBoardType.SAET_ARC1216V:
                                    case E_SaetAecBoardType.MSM01:
                                        if (pComp.eResult == E_MessageResult.MessageResultOk)
                                        {
                                            AECGetPumpStepsResult pSteps = _Drv.GetPumpSteps(_ActualVolumetricDosing[k].BoardIndex);

                                            // Needs both the pump steps and the pump running
                                            // status; the current index is then capped at the last
                                            // component, so a board past the end still books every
                                            // item.
                                            if (pSteps.eResult == E_MessageResult.MessageResultOk &&
                                                ActualPumpsStatus.eResult == E_MessageResult.MessageResultOk)
                                            {
                                                // SE IL NUMERO DEL COMPONENT E' PIU' GRANDE O 
                                                // PIU' PICCOLO DEL NUMERO DEI COMPONENTI
                                                // IMPOSTA TUTTO PER LA RESTITUZIONE OK
                                                if (pBuffActualComp > _ActualVolumetricDosing[k].NumberOfComponents - 1)
                                                    pBuffActualComp = _ActualVolumetricDosing[k].NumberOfComponents - 1;

                                                // Number of pumps running on this board, stored on
                                                // the slot for the simultaneous manager.
                                                _ActualVolumetricDosing[k].PumpRunningCount = ActualPumpsStatus.GetPumpsRunningCount(_ActualVolumetricDosing[k].BoardIndex);

                                                // Components before the current one are included
                                                // too, because each one's pump status and step count
                                                // are checked individually.
                                                for (int i = 0; i <= pBuffActualComp; i++)
                                                {
                                                    DispensingFormulaComp f = _ActualFormula[_ActualVolumetricDosing[k].OriginaFormulaIndex[i]]; // prendo il componente dalla formula attuale

                                                    // When the same circuit appears again later up to
                                                    // the current index, this entry's expected
                                                    // millilitres move into PreviousDispMl and are
                                                    // zeroed, so the later entry builds on them and
                                                    // later refreshes add nothing more for this one.
                                                    bool FlagIsLaterIndexContainThisCircuit = false;
                                                    // SE LA POMPA ATTUALE SI RIPETE IN UN COMPONENTE SUECCESSIVO,
                                                    // NON SETTA IL DOSATO ATTUALE IN QTA.
                                                    for (int j = i + 1; j <= pBuffActualComp && !FlagIsLaterIndexContainThisCircuit; j++)
                                                        FlagIsLaterIndexContainThisCircuit = (_ActualVolumetricDosing[k].CompControlWord[j].Circuit == _ActualVolumetricDosing[k].CompControlWord[i].Circuit);

                                                    // IN QUESTO CASO DEVO USARE DISPMl PERCHE DISPQTY LO SETTO SEMPRE IN SECONDA
                                                    // FASE DI RISULTATO CON LE QTA ESATTE (PER LE TOLLERANZE)
                                                    if (FlagIsLaterIndexContainThisCircuit)
                                                    {
                                                        f.PreviousDispMl += _ActualVolumetricDosing[k].ExpectedMl[i];
                                                        _ActualVolumetricDosing[k].ExpectedMl[i] = 0;
                                                    }
                                                    else
                                                    {
                                                        // Components whose pump is still running are listed
                                                        // as now dispensing.
                                                        if (ActualPumpsStatus.GetPumpStatus(_ActualVolumetricDosing[k].CompControlWord[i].Circuit))
                                                            _ActualFormula.NowDispensing.Add(_ActualVolumetricDosing[k].OriginaFormulaIndex[i]);

                                                        // Dispensed steps are the absolute pump steps minus
                                                        // the suck-back steps, floored at 0.
                                                        int pPezzatura = Math.Abs(pSteps.PumpSteps(_ActualVolumetricDosing[k].CompControlWord[i].PumpNumberOnBoard))
                                                            - _ActualVolumetricDosing[k].SuckBackSteps[i];
                                                        if (pPezzatura < 0)
                                                            pPezzatura = 0;

                                                        // Below the planned steps the volume is pro-rated
                                                        // and never decreases between refreshes. Example: 10
                                                        // ml over 2000 steps, with the pump at 1100 and 100
                                                        // suck-back steps, gives 1000 steps, so 5 ml over
                                                        // PreviousDispMl unless more was already counted. At
                                                        // or beyond the planned steps the full expected
                                                        // volume is added.
                                                        if (pPezzatura < _ActualVolumetricDosing[k].Steps[i])
                                                        {
                                                            if (!f.IsMultiCanister)
                                                            {
                                                                f.DispMl = f.PreviousDispMl +
                                                                    Math.Max(f.DispMl - f.PreviousDispMl,
                                                                    _ActualVolumetricDosing[k].ExpectedMl[i] * pPezzatura / _ActualVolumetricDosing[k].Steps[i]);
                                                            }
                                                            else
                                                            {
                                                                // Multi-canister components update the canister
                                                                // named by MultiCanisterIndex the same way.
                                                                f.CanisterList[_ActualVolumetricDosing[k].MultiCanisterIndex[i]].DispMl = f.CanisterList[_ActualVolumetricDosing[k].MultiCanisterIndex[i]].PreviousDispMl +
                                                                    Math.Max(f.CanisterList[_ActualVolumetricDosing[k].MultiCanisterIndex[i]].DispMl - f.CanisterList[_ActualVolumetricDosing[k].MultiCanisterIndex[i]].PreviousDispMl,
                                                                    _ActualVolumetricDosing[k].ExpectedMl[i] * pPezzatura / _ActualVolumetricDosing[k].Steps[i]);
                                                            }// end of if
                                                        }
                                                        else
                                                        {
                                                            if (!f.IsMultiCanister)
                                                            {
                                                                f.DispMl = f.PreviousDispMl +
                                                                    _ActualVolumetricDosing[k].ExpectedMl[i];
                                                            }
                                                            else
                                                            {
                                                                f.CanisterList[_ActualVolumetricDosing[k].MultiCanisterIndex[i]].DispMl = f.CanisterList[_ActualVolumetricDosing[k].MultiCanisterIndex[i]].PreviousDispMl +
                                                                    _ActualVolumetricDosing[k].ExpectedMl[i];
                                                            }// end of if
                                                        }// end of if
                                                    }// end of if
                                                }// end of for i
                                            }// end of if
                                        }// end of if

                                        break;

                                    case E_SaetAecBoardType.SMSW01_2:
                                    case E_SaetAecBoardType.SMSW03:
                                        if (pComp.eResult == E_MessageResult.MessageResultOk)
                                        {
                                            AECGetActualDispensingPumpStepsResult pSteps = _Drv.GetActualDispensingPumpSteps(_ActualVolumetricDosing[k].BoardIndex);
                                            // A negative component index or a failed step read
                                            // books nothing; otherwise the index is capped at the
                                            // component count.
                                            if (pSteps.eResult == E_MessageResult.MessageResultOk && pBuffActualComp >= 0)
                                            {
                                                // SE IL NUMERO DEL COMPONENT E' PIU' GRANDE O 
                                                // PIU' PICCOLO DEL NUMERO DEI COMPONENTI
                                                // IMPOSTA TUTTO PER LA RESTITUZIONE OK
                                                if (pBuffActualComp > _ActualVolumetricDosing[k].NumberOfComponents)
                                                    pBuffActualComp = _ActualVolumetricDosing[k].NumberOfComponents;

                                                // Components before the current index are complete;
                                                // when the index equals the component count every
                                                // item is complete and none is partial.
                                                for (int i = 0; i < pBuffActualComp; i++)
                                                {
                                                    DispensingFormulaComp f = _ActualFormula[_ActualVolumetricDosing[k].OriginaFormulaIndex[i]]; // prendo il componente dalla formula attuale
                                                    if (!f.IsMultiCanister)
                                                        f.DispQty = f.ReqQty;
                                                    else
                                                        f.CanisterList[_ActualVolumetricDosing[k].MultiCanisterIndex[i]].DispQty = f.CanisterList[_ActualVolumetricDosing[k].MultiCanisterIndex[i]].ReqQty;
                                                }// end of for

                                                // imposta il dosato
                                                if (pBuffActualComp < _ActualVolumetricDosing[k].NumberOfComponents)
                                                {
                                                    // Progress of the current component: running pump
                                                    // steps minus its suck-back steps, floored at 0.
                                                    // Example: 8 requested over 4000 steps with 2100
                                                    // counted and 100 suck-back gives half, so DispQty
                                                    // becomes at least 4.
                                                    int pBuffPezzatura = pSteps.ActualDispensingPumpSteps - _ActualVolumetricDosing[k].SuckBackSteps[pBuffActualComp];
                                                    if (pBuffPezzatura < 0)
                                                        pBuffPezzatura = 0;

                                                    _ActualFormula.NowDispensing.Add(_ActualVolumetricDosing[k].OriginaFormulaIndex[pBuffActualComp]);

                                                    DispensingFormulaComp d = _ActualFormula[_ActualVolumetricDosing[k].OriginaFormulaIndex[pBuffActualComp]];
                                                    if (pBuffPezzatura < _ActualVolumetricDosing[k].Steps[pBuffActualComp])
                                                    {
                                                        if (!d.IsMultiCanister)
                                                            d.DispQty = Math.Max(d.DispQty,
                                                                d.ReqQty * ((int)pBuffPezzatura / (double)_ActualVolumetricDosing[k].Steps[pBuffActualComp]));
                                                        else
                                                            d.CanisterList[_ActualVolumetricDosing[k].MultiCanisterIndex[pBuffActualComp]].DispQty =
                                                                Math.Max(d.CanisterList[_ActualVolumetricDosing[k].MultiCanisterIndex[pBuffActualComp]].DispQty,
                                                                    d.CanisterList[_ActualVolumetricDosing[k].MultiCanisterIndex[pBuffActualComp]].ReqQty * ((int)pBuffPezzatura / (double)_ActualVolumetricDosing[k].Steps[pBuffActualComp]));
                                                    }
                                                    else
                                                    {
                                                        if (!d.IsMultiCanister)
                                                            d.DispQty = d.ReqQty;
                                                        else
                                                            d.CanisterList[_ActualVolumetricDosing[k].MultiCanisterIndex[pBuffActualComp]].DispQty = d.CanisterList[_ActualVolumetricDosing[k].MultiCanisterIndex[pBuffActualComp]].ReqQty;
                                                    }// end of if
                                                }// end of if									
                                            }// end of if
                                        }// end of if

                                        break;
                                }// end of switch	
                            }
                            else
                            {
                                // Completion path: volumetric components are booked at their
                                // requested quantity; other types, dispensed volumetrically under
                                // weight control, add their expected millilitres to
                                // PreviousDispMl, skipping entries whose circuit appears again
                                // later in the slot.
                                for (int l = 0; l < _ActualVolumetricDosing[k].NumberOfComponents; l++)
                                {
                                    DispensingFormulaComp f = _ActualFormula[_ActualVolumetricDosing[k].OriginaFormulaIndex[l]]; // prendo il componente dalla formula attuale
                                    if (f.DispensingType == E_DispensingType.Volumetric)
                                    {
                                        if (!f.IsMultiCanister)
                                            f.DispQty = f.ReqQty;
                                        else
                                            f.CanisterList[_ActualVolumetricDosing[k].MultiCanisterIndex[l]].DispQty = f.CanisterList[_ActualVolumetricDosing[k].MultiCanisterIndex[l]].ReqQty;
                                    }
                                    else
                                    {
                                        // SE LA POMPA ATTUALE SI RIPETE IN UN COMPONENTE SUECCESSIVO,
                                        // NON SETTA IL DOSATO ATTUALE IN QTA.
                                        bool FlagIsLaterIndexContainThisCircuit = false;
                                        for (int j = l + 1; j < _ActualVolumetricDosing[k].NumberOfComponents && !FlagIsLaterIndexContainThisCircuit; j++)
                                            FlagIsLaterIndexContainThisCircuit = (_ActualVolumetricDosing[k].CompControlWord[j].Circuit == _ActualVolumetricDosing[k].CompControlWord[l].Circuit);

                                        if (!FlagIsLaterIndexContainThisCircuit)
                                        {
                                            if (!f.IsMultiCanister)
                                            {
                                                f.DispMl = f.PreviousDispMl + _ActualVolumetricDosing[k].ExpectedMl[l];
                                            }
                                            else
                                            {
                                                f.CanisterList[_ActualVolumetricDosing[k].MultiCanisterIndex[l]].DispMl = f.CanisterList[_ActualVolumetricDosing[k].MultiCanisterIndex[l]].PreviousDispMl + _ActualVolumetricDosing[k].ExpectedMl[l];
                                            }// end of if
                                        }// end of if
                                    }// end of if
                                }// end of for
                            }
                        }
                    }// end of for

                    // RINFRESCA LE QTA DOSATE ATTUALMENTE
                    if (_MaxSimultenousManager != null)
                        _MaxSimultenousManager.Refresh(_ActualVolumetricDosing);

                }// end of if
            }
            catch (Exception e)
            {
                throw e;
            }// end of try

        }// end of RefreshActualVolumetricQty

        /// <summary>
        /// Runs the gravimetric phase. Without gravimetric components it reports success; it needs
        /// the scale enabled and started, otherwise ScaleNotEnabled or ScaleError. Each gravimetric
        /// component, and each combined component not yet covered by stored data, is dispensed
        /// alone with a tare: through the board's gravimetric mode when supported and not ignored,
        /// else volumetrically under scale control. The first failure or a user interruption stops
        /// the loop.
        /// </summary>
        private void GravimetricDispense(DispensingFormula pFormula, DispensingFormulaReport pReturn)
        {
            try
            {
                bool FlagError = false;

                if (pFormula.GetDispensingTypeComponentsCount(E_DispensingType.Gravimetric) > 0)
                {
                    if (_Settings.ScaleEnable)
                    {
                        if (CheckForStartScale())
                        {
                            pReturn.eResult = E_DispenseResult.DispenseSuccess;
                            for (int i = 0; i < pFormula.Count && !FlagError; i++)
                            {
                                if (!pFormula[i].DispenseExternally)
                                {
                                    if (pFormula[i].DispensingType == E_DispensingType.Gravimetric ||
                                        (pFormula[i].DispensingType == E_DispensingType.Combined && !pFormula[i].iCombinedDispensed))
                                    {
                                        if (IsGravimetricSupported && _Settings.IgnoreGravimetric == false)
                                        {
                                            // The clone component in original order is passed, so
                                            // quantities land where the report and the weight
                                            // handler expect them.
                                            GravimetricDispenseComp(_ActualFormula[pFormula[i].OriginalIndex], pReturn, true);
                                        }
                                        else
                                        {
                                            VolumetricWithWeightControlDispenseComp(pFormula, _ActualFormula[pFormula[i].OriginalIndex], pReturn, true);
                                        }// end of if

                                        if (pReturn.eResult != E_DispenseResult.DispenseSuccess)
                                        {
                                            FlagError = true;
                                        }
                                        else
                                        {
                                            // An out-of-tolerance result raises OverDispensed,
                                            // telling the handler whether this was the last
                                            // component in sorted order; setting InterruptFormula
                                            // ends the phase as terminated by user.
                                            if (!pReturn[pFormula[i].OriginalIndex].IsInTolerance())
                                            {
                                                OverDispensedEventArgs ap = new OverDispensedEventArgs(pReturn[pFormula[i].OriginalIndex], (i >= pFormula.Count - 1));
                                                OnOverDispensed(ap);
                                                if (ap.InterruptFormula)
                                                {
                                                    FlagError = true;
                                                    pReturn.eResult = E_DispenseResult.DispenseTerminatedByUser;
                                                }
                                            }
                                        }
                                    }// end of if
                                }
                                else
                                {
                                    // External components are marked fully dispensed on the clone
                                    // without any board action.
                                    _ActualFormula[pFormula[i].OriginalIndex].DispQty = pFormula[i].ReqQty;
                                }
                            }// end of for
                        }
                        else
                        {
                            pReturn.eResult = E_DispenseResult.ScaleError;
                        }// end of if
                    }
                    else
                    {
                        pReturn.eResult = E_DispenseResult.ScaleNotEnabled;
                    }// end of if
                }
                else
                {
                    pReturn.eResult = E_DispenseResult.DispenseSuccess;
                }// end of if
            }
            catch
            {
                pReturn.eResult = E_DispenseResult.UnExpectedException;
            }// end of try
        }// end of GravimetricDispense

        /// <summary>
        /// Dispenses one component in the board's gravimetric mode. Tares the scale if asked,
        /// writes dispense and suck-back data, starts the board, waits for standby and reads the
        /// dispensed weight from the board, falling back to a steady scale reading. Multi-canister
        /// weight is split over canisters by weighted steps, and a combined record is stored when
        /// the dispense had no anomaly, ended in tolerance and exceeded the auto-calibration
        /// threshold.
        /// </summary>
        private void GravimetricDispenseComp(DispensingFormulaComp pFormulaComp, DispensingFormulaReport pReturn, bool pDoTare)
        {
            try
            {
                bool FlagError = false;
                AECCmdResult buff = null;
                PCPGetGravimetricCalibrationResult pCal = GetGravimetricCalibration(pFormulaComp);
                PCPCombinedDispenseData pLastParticularData = null;
                bool pAnomalyDuringGravimetricDispense = false;
                // A calibration that is not dispensable ends with success and nothing dispensed.
                if (pCal.IsDispensable)
                {
                    if (CheckForStartScale())
                    {
                        // TARA LA BILANCIA
                        E_TareResult pBuffLastTareResult = E_TareResult.success;

                        if (pDoTare)
                            pBuffLastTareResult = _ScaleDrv.Tare();
                        else
                            pBuffLastTareResult = E_TareResult.success;

                        if (pBuffLastTareResult == E_TareResult.success)
                        {
                            if (_ActualFormula != null)
                            {
                                // Only this component is listed as now dispensing, so the weight
                                // handler writes the live scale weight onto it.
                                _ActualFormula.NowDispensing.Clear();
                                _ActualFormula.NowDispensing.Add(pFormulaComp.OriginalIndex);
                            }// end of if


                            // Suck-back data is written only after the dispense data succeeded; a
                            // suck-back failure is caught by the check before starting.
                            buff = _Drv.WriteGravimetricDispenseData(pCal.GravimetricDispenseData);
                            // SE C'E' UN ERRORE DI COMPILAZIONE DEL PACCHETTO RESETTA LE CONDIZIONI PER FARLO USCIRE
                            if (buff.eResult == E_MessageResult.MessageResultOk)
                                buff = _Drv.WriteGravimetricSuckBackData(pCal.SuckBackData);
                            else
                                FlagError = true;

                            if (!FlagError)
                            {
                                AECStartDispensingCommands lStart = new AECStartDispensingCommands(this, pCal.GravimetricDispenseData.BoardIndex, E_DispensingType.Gravimetric);

                                // AVVIA IL DISPENSING DI TUTTE LE BOARDS CHE HANNO ANCORA STEPS DA DISPENSARE
                                FlagError = (buff.eResult != E_MessageResult.MessageResultOk);

                                if (!FlagError)
                                {
                                    buff = lStart.StartDispense();
                                    FlagError = (buff.eResult != E_MessageResult.MessageResultOk);

                                    // ATTENDE VELOCEMENTE CHE L'OPERAZIONE INIZI
                                    DateTime PreviousIterationTime = DateTime.Now;
                                    bool FlagWhile = true;
                                    while (FlagWhile)
                                    {
                                        if (RefreshStatus())
                                        {
                                            if (_Status.StatusEnum != E_AECStatus.StandBy)
                                                FlagWhile = false;
                                            else if ((DateTime.Now - PreviousIterationTime).TotalMilliseconds > 200)
                                                FlagWhile = false;
                                        }
                                        else
                                        {
                                            FlagWhile = false;
                                        }
                                    }

                                    // ATTENDE CHE IL DISPENSING SIA COMPLETATO
                                    if (!FlagError)
                                    {
                                        FlagError = !WaitForStandBy();

                                        // The anomaly flag comes from the status seen at the end
                                        // of the wait and prevents storing a combined record.
                                        pAnomalyDuringGravimetricDispense = _Status.GetStatusWordFlag(E_AECStatusWordFlags.AnomalyDuringGravimetricDispense);

                                        // After an abort the suck-back waiting time is slept
                                        // before going on, and the weight is then taken from the
                                        // scale instead of the board.
                                        if (_AbortSent)
                                        {
                                            FlagError = true;
                                            System.Threading.Thread.Sleep(pCal.SuckBackData.SuckBackWaitingTime);
                                        }// end of if

                                        bool FlagGetWeightError = true;
                                        AECGetPumpStepsResult pPulses = null;
                                        PCPGetGravimetricReportResult pWeight = null;
                                        // PRENDE IL PESO RESTITUITO DAL DISPENSATORE SE NON CI SIANO STATI UN ERRORE
                                        if (!FlagError)
                                        {
                                            pWeight = _Drv.GetGravimetricReport(pCal.GravimetricDispenseData.BoardIndex);
                                            if (pWeight.eResult == E_MessageResult.MessageResultOk)
                                            {
                                                FlagGetWeightError = false;
                                                // The board's weight total is converted to grams and
                                                // added to the report total; a combined component in
                                                // a combined formula without anomaly gets a record
                                                // prepared, with one entry for the main circuit and
                                                // the board's step total.
                                                pReturn[pFormulaComp.OriginalIndex].DispG = AECDefault.ConvertSAETDeviceWeightToGrams(pWeight.WeightTotal);
                                                pReturn.IsTotalFromScale = true;
                                                pReturn.TotalDispG += pReturn[pFormulaComp.OriginalIndex].DispG;
                                                if (pFormulaComp.DispensingType == E_DispensingType.Combined &&
                                                    !pAnomalyDuringGravimetricDispense &&
                                                    pReturn.DispensingType == E_DispensingType.Combined)
                                                {
                                                    pLastParticularData = new PCPCombinedDispenseData(pCal,
                                                        pCal.GravimetricDispenseData, pWeight, pFormulaComp,
                                                        pReturn[pFormulaComp.OriginalIndex].DispG,
                                                        pReturn[pFormulaComp.OriginalIndex].DispMl);

                                                    pLastParticularData.CanisterList = new List<PCPCombinedCanisterData>();
                                                    pLastParticularData.CanisterList.Add(
                                                        new PCPCombinedCanisterData(pFormulaComp.Circuit,
                                                            true, pWeight.StepsTotal,
                                                            pReturn[pFormulaComp.OriginalIndex].DispG,
                                                            pReturn[pFormulaComp.OriginalIndex].DispMl));
                                                }// end of if
                                            }// end of if
                                        }// end of if

                                        // Board report unavailable or dispense error: a steady
                                        // scale reading is used for this component and for the
                                        // total.
                                        if (FlagGetWeightError)
                                        {
                                            SteadyWeight Weight = _ScaleDrv.GetSteadyWeight();
                                            pReturn[pFormulaComp.OriginalIndex].DispG = Weight.PCWeight;
                                            pReturn.IsTotalFromScale = true;
                                            pReturn.TotalDispG += Weight.PCWeight;
                                        }


                                        // SET THE MULTI CANIST CANS INFO
                                        if (pFormulaComp.IsMultiCanister)
                                        {
                                            // pPulses is always null here, so pump steps are read
                                            // for the board.
                                            if (pPulses == null)
                                                pPulses = _Drv.GetPumpSteps(pCal.GravimetricDispenseData.BoardIndex);

                                            if (pWeight == null)
                                            {
                                                pWeight = _Drv.GetGravimetricReport(pCal.GravimetricDispenseData.BoardIndex);
                                                if (pWeight.eResult != E_MessageResult.MessageResultOk)
                                                    pWeight = null;
                                            }// end of if

                                            double pDispG = pReturn[pFormulaComp.OriginalIndex].DispG;

                                            // Weight is shared in proportion to each canister's
                                            // steps times its calibration factor; the main circuit
                                            // uses the board's step total when the report has one.
                                            // Example: 30 g with weighted steps 600 and 300 gives
                                            // 20 g and 10 g. Record entries are updated or added
                                            // per canister.
                                            if (pPulses.eResult == E_MessageResult.MessageResultOk)
                                            {
                                                List<double> pWeightedSteps = new List<double>();
                                                List<int> pSteps = new List<int>();
                                                double pTotalWeightedSteps = 0;

                                                for (int i = 0; i < pFormulaComp.CanisterList.Count; i++)
                                                {
                                                    double WTG = pPulses.PumpSteps(pFormulaComp.CanisterList[i].Circuit);
                                                    if (pFormulaComp.CanisterList[i].Circuit == pFormulaComp.Circuit &&
                                                        pWeight != null && pWeight.StepsTotal != 0)
                                                        WTG = pWeight.StepsTotal;

                                                    pSteps.Add((int)WTG);

                                                    WTG *= _Calibration.GetItemFromCircuit(pFormulaComp.CanisterList[i].Circuit).VolumetricThresholds.GlobalThreshold.Factor;
                                                    pTotalWeightedSteps += WTG;
                                                    pWeightedSteps.Add(WTG);
                                                }// end of for

                                                if (pTotalWeightedSteps > 0)
                                                {
                                                    for (int i = 0; i < pFormulaComp.CanisterList.Count; i++)
                                                    {
                                                        pFormulaComp.CanisterList[i].DispG = pDispG * pWeightedSteps[i] / pTotalWeightedSteps;
                                                        pReturn[pFormulaComp.OriginalIndex].CanisterList[i].DispG = pFormulaComp.CanisterList[i].DispG;

                                                        if (pLastParticularData != null)
                                                            if (i < pLastParticularData.CanisterList.Count)
                                                            {
                                                                pLastParticularData.CanisterList[i].DispG = pFormulaComp.CanisterList[i].DispG;
                                                                pLastParticularData.CanisterList[i].DispML = pFormulaComp.CanisterList[i].DispMl;
                                                                pLastParticularData.CanisterList[i].Circuit = pFormulaComp.CanisterList[i].Circuit;
                                                            }
                                                            else
                                                            {
                                                                pLastParticularData.CanisterList.Add(new PCPCombinedCanisterData(pFormulaComp.CanisterList[i].Circuit,
                                                                      false, pSteps[i], pFormulaComp.CanisterList[i].DispG,
                                                                      pFormulaComp.CanisterList[i].DispMl));
                                                            }// end of if
                                                    }// end of for
                                                }// end of if
                                            }
                                            else
                                            {
                                                // Without pump steps the weight is split evenly and
                                                // no record is kept.
                                                pLastParticularData = null;
                                                for (int i = 0; i < pFormulaComp.CanisterList.Count; i++)
                                                {
                                                    pFormulaComp.CanisterList[i].DispG = pDispG / pFormulaComp.CanisterList.Count;
                                                    pReturn[pFormulaComp.OriginalIndex].CanisterList[i].DispG = pFormulaComp.CanisterList[i].DispG;
                                                }// end of for
                                            }// end of if
                                        }// end of if

                                        // CARICA I VALORI SE C'E' UN CALIBRAZIONE NUOVA
                                        if (pLastParticularData != null)
                                            if (pFormulaComp.ReqG > _Calibration.GetItemFromCircuit(pFormulaComp.Circuit).GravimetricAutoCalibrationThrG &&
                                                pReturn[pFormulaComp.OriginalIndex].IsInTolerance())
                                                _CombinedOK.Add(pLastParticularData);
                                    }// end of if

                                    // Ends the dispense on the board, then clears the
                                    // now-dispensing list and the volumetric slots.
                                    lStart.EndOfDispense();

                                    _ActualFormula.NowDispensing.Clear();
                                    _ActualVolumetricDosing = null;

                                }// end of if
                            }// end of if


                            // Only a result still at success is overwritten, so earlier errors are
                            // kept.
                            if (FlagError && pReturn.eResult == E_DispenseResult.DispenseSuccess)
                            {
                                if (buff.eResult == E_MessageResult.MessageResultOk)
                                {
                                    if (_AbortSent)
                                    {
                                        // A scale error seen by the status handler turns the abort
                                        // into ScaleError, and the flag is cleared.
                                        if (_ScaleCommunicationError == true)
                                        {
                                            pReturn.eResult = E_DispenseResult.ScaleError;
                                            _ScaleCommunicationError = false;
                                        }
                                        else
                                        {
                                            pReturn.eResult = E_DispenseResult.DispenseTerminatedByUser;
                                        }
                                    }
                                    else
                                    {
                                        pReturn.eResult = E_DispenseResult.DispenseFail;
                                    }// end of if
                                }
                                else
                                {
                                    switch (buff.eResult)
                                    {
                                        case E_MessageResult.UnSoliciteMessage:
                                        case E_MessageResult.UnKnowMessage:
                                        case E_MessageResult.BadReturnedValue:
                                            pReturn.eResult = E_DispenseResult.CommunicationError;
                                            break;

                                        case E_MessageResult.BadSendedValue:
                                        case E_MessageResult.MessageNotSent:
                                            pReturn.eResult = E_DispenseResult.CommandError;
                                            break;

                                        case E_MessageResult.RunTimeException:
                                            pReturn.eResult = E_DispenseResult.UnExpectedException;
                                            break;
                                    }// end of switch
                                }// end of if
                            }// end of if

                            if (_ActualFormula != null)
                                _ActualFormula.NowDispensing.Clear();
                        }
                        else
                        {
                            pReturn.eResult = E_DispenseResult.ScaleTareError;
                        }// end of if
                    }
                    else
                    {
                        pReturn.eResult = E_DispenseResult.ScaleError;
                    }// end of if
                }
                else
                {
                    pReturn.eResult = E_DispenseResult.DispenseSuccess;
                }// end of if
            }
            catch
            {
                pReturn.eResult = E_DispenseResult.UnExpectedException;
            }// end of try

            _ScaleCommunicationError = false;
        }// end of GravimetricDispenseComp

        /// <summary>
        /// Dispenses one component volumetrically while measuring with the scale. A component too
        /// small for the tolerance or the scale resolution is skipped as success. Above the
        /// auto-calibration threshold, half of the target is dispensed first and the measured
        /// weight rescales the steps for the rest. Then small volumetric doses repeat until the
        /// weight is in tolerance or reached, followed by one reverse suck-back move if that loop
        /// dispensed anything.
        /// </summary>
        private void VolumetricWithWeightControlDispenseComp(DispensingFormula pFormula, DispensingFormulaComp pFormulaComp, DispensingFormulaReport pReturn, bool pDoTare)
        {
            try
            {
                AECVolumetricCalibrationList VolCal = new AECVolumetricCalibrationList();
                List<AECWriteVolumetricDispenseDataArgs> List1 = new List<AECWriteVolumetricDispenseDataArgs>();
                List<double> ExpMl = new List<double>();
                AECCalibrationData CanCal = (AECCalibrationData)_Calibration.GetItemFromCircuit(pFormulaComp.Circuit);

                bool FlagOk = false;
                // Grams still to dispense after any earlier dispense of this component.
                double iWeightReqG = pFormulaComp.ReqG - pFormulaComp.PreviousDispG;

                // A missing maximum tolerance is taken from the circuit calibration, or a default
                // tolerance when that has none.
                if (pFormulaComp.MaximumTolerance == null)
                {
                    if (CanCal.MaximumTolerance != null)
                        pFormulaComp.MaximumTolerance = CanCal.MaximumTolerance;
                    else
                        pFormulaComp.MaximumTolerance = new DispensingTolerance();
                }// end of if
                double MaxTol = pFormulaComp.MaximumTolerance.GetToleranceG(pFormulaComp.ReqG);
                // Doses up to half the maximum tolerance are not dispensed. In balance mode the
                // bound is at least half the scale resolution; example: 2 digits gives 0.01 g
                // resolution and a bound of at least 0.005 g.
                double MinSingleDoseNotAllowed = MaxTol / 2;

                // EVITA IL CASO IN CUI SI VOGLIA DOSARE UNA VOLUMETRICA SOTTO LA RISOLUBILITA' DELLA BILANCIA
                if (_ScaleDrv != null && _ScaleDrv.ScaleMode == E_ScaleMode.Balance)
                    try
                    {
                        double res = Math.Pow(10, -_ScaleDrv.ScaleDigits);
                        MinSingleDoseNotAllowed = Math.Max(MinSingleDoseNotAllowed, res / 2);
                    }
                    catch { }// end of try


                // Compares the full requested grams, not the remaining grams.
                FlagOk = (pFormulaComp.ReqG > MinSingleDoseNotAllowed);

                if (FlagOk)
                {
                    if (CheckForStartScale())
                    {
                        // CALCOLO DELLO 0 DELLA BILANCIA AUTOCALIBRATA IN TOLLERANZA VOLUMETRICA
                        double pThresholdOfGravimetricDispenseForAllCanister = _Calibration.GetItemFromCircuit(pFormulaComp.Circuit).GravimetricAutoCalibrationThrG;
                        if (pFormulaComp.IsMultiCanister &&
                            pFormulaComp.DispensingType == E_DispensingType.Gravimetric)
                            for (int i = 0; i < pFormulaComp.CanisterList.Count; i++)
                                // SE C'E' UN CANISTER CHE HA SETTATA LA FLAG USA LO STESSO CALCOLO DEL MULTI - CAN
                                if (pFormulaComp.CanisterList[i].Circuit != pFormulaComp.Circuit)
                                    pThresholdOfGravimetricDispenseForAllCanister += _Calibration.GetItemFromCircuit(pFormulaComp.CanisterList[i].Circuit).GravimetricAutoCalibrationThrG;


                        E_TareResult BuffLastTareResult = E_TareResult.success;
                        if (pDoTare)
                            BuffLastTareResult = _ScaleDrv.Tare();

                        if (BuffLastTareResult == E_TareResult.success)
                        {
                            if (pFormulaComp.ReqG > pThresholdOfGravimetricDispenseForAllCanister)
                            {
                                #region Autocalibrazione con successo - Utilizza autocalibrazione -
                                // Gravimetric components hold back a security margin. Example: 100
                                // g remaining with 5 % gives 95 g; the first stage aims for half,
                                // 47.5 g, split evenly over canisters when multi-canister, and
                                // grams become millilitres by dividing by Sw.
                                double pFirstIterationWeightReqG = iWeightReqG;
                                if (pFormulaComp.DispensingType == E_DispensingType.Gravimetric)
                                    pFirstIterationWeightReqG = iWeightReqG - (iWeightReqG * CanCal.GravimetricVolumetricSecurityPerc / 100);

                                double PairDosingOne = pFirstIterationWeightReqG / 2;
                                double __InitialBalanceWeight = PairDosingOne;

                                if (pFormulaComp.IsMultiCanister)
                                    __InitialBalanceWeight /= pFormulaComp.CanisterList.Count;

                                AECGetVolumetricCalibrationResult pResPCommandInVolumetricWorkingMode = new AECGetVolumetricCalibrationResult(pFormulaComp);
                                ExpMl = new List<double>();

                                if (!pFormulaComp.IsMultiCanister)
                                {
                                    pResPCommandInVolumetricWorkingMode.AddCalibration(GetVolumetricCalibration(pFormulaComp.Circuit,
                                        __InitialBalanceWeight / pFormulaComp.Sw));

                                    ExpMl.Add(__InitialBalanceWeight / pFormulaComp.Sw);
                                }
                                else
                                {
                                    for (int i = 0; i < pFormulaComp.CanisterList.Count; i++)
                                    {
                                        pResPCommandInVolumetricWorkingMode.AddCalibration(GetVolumetricCalibration(pFormulaComp.CanisterList[i].Circuit,
                                            __InitialBalanceWeight / pFormulaComp.Sw));
                                        ExpMl.Add(__InitialBalanceWeight / pFormulaComp.Sw);
                                    }// end of for
                                }// end of if

                                pResPCommandInVolumetricWorkingMode.ExpectedMlList = ExpMl;

                                VolCal = new AECVolumetricCalibrationList();
                                List1 = new List<AECWriteVolumetricDispenseDataArgs>();
                                VolCal.Add(pResPCommandInVolumetricWorkingMode);
                                List1 = VolCal.GetDispensingList(E_SortingMode.SortingOrderByMLs);

                                // ESEGUO IL DOSAGGIO DELLA VOLUMETRICA SENZA RIFERIMENTO DI PASO
                                double pBuffG = DispenseVolumetricDispensingList(pFormula, pReturn, List1, false);
                                if (pBuffG > 0)
                                {
                                    if (!pFormulaComp.IsMultiCanister)
                                        pFormulaComp.DispG = pBuffG;
                                    else
                                    {
                                        for (int i = 0; i < pFormulaComp.CanisterList.Count; i++)
                                            pFormulaComp.CanisterList[i].DispG = pBuffG / pFormulaComp.CanisterList.Count;
                                    }// end of if
                                }
                                else
                                {
                                    pReturn.eResult = E_DispenseResult.ScaleError;
                                }// end of if

                                if (pReturn.eResult == E_DispenseResult.DispenseSuccess &&
                                    pBuffG > 0)
                                {
                                    // The first stage counts only if the measured weight is within
                                    // twice the auto-calibration tolerance of its half target.
                                    double MaxSinglePailTol = 2 * CanCal.GravimetricAutocalibrationTolerance.GetToleranceG(pFirstIterationWeightReqG, true);
                                    if (pBuffG >= (PairDosingOne) - MaxSinglePailTol && pBuffG <= (PairDosingOne) + MaxSinglePailTol)
                                    {
                                        AECGetVolumetricCalibrationResult PPCommandInVolumetricWorkingMode = null;

                                        if (!pFormulaComp.IsInTolerance())
                                        {
                                            PPCommandInVolumetricWorkingMode = new AECGetVolumetricCalibrationResult(pFormulaComp);
                                            PPCommandInVolumetricWorkingMode.AddCalibration(pResPCommandInVolumetricWorkingMode);

                                            // SISTEMA PER IMPOSTARE I COMPLETAMENTI
                                            double pFinalCompletionWeight = pFirstIterationWeightReqG - pBuffG;
                                            ExpMl = new List<double>();
                                            for (int i = 0; i < pResPCommandInVolumetricWorkingMode.Count; i++)
                                            {
                                                // The remaining weight rescales the first-stage
                                                // steps. Example: 1000 steps gave 47 g of a 95 g
                                                // target, so 48 g needs round(48 * 1000 / 47) = 1021
                                                // steps.
                                                PPCommandInVolumetricWorkingMode.StepsList[i] = (int)Math.Round(pFinalCompletionWeight *
                                                    pResPCommandInVolumetricWorkingMode.StepsList[i] / pBuffG, 0);

                                                ExpMl.Add(pFinalCompletionWeight / pResPCommandInVolumetricWorkingMode.Count /
                                                    pFormulaComp.Sw);
                                            }// end of for
                                            PPCommandInVolumetricWorkingMode.ExpectedMlList = ExpMl;

                                            VolCal = new AECVolumetricCalibrationList();
                                            List1 = new List<AECWriteVolumetricDispenseDataArgs>();
                                            VolCal.Add(PPCommandInVolumetricWorkingMode);
                                            List1 = VolCal.GetDispensingList(E_SortingMode.SortingOrderByMLs);

                                            // ESEGUO IL DOSAGGIO DELLA VOLUMETRICA SENZA RIFERIMENTO DI PASO
                                            pBuffG = DispenseVolumetricDispensingList(pFormula, pReturn, List1, false);
                                            if (pBuffG > 0)
                                            {
                                                if (!pFormulaComp.IsMultiCanister)
                                                    pFormulaComp.DispG = pBuffG;
                                                else
                                                {
                                                    for (int i = 0; i < pFormulaComp.CanisterList.Count; i++)
                                                        pFormulaComp.CanisterList[i].DispG = pBuffG / pFormulaComp.CanisterList.Count;
                                                }// end of if
                                            }
                                            else
                                            {
                                                pReturn.eResult = E_DispenseResult.ScaleError;
                                            }// end of if
                                        }// end of if -- WORKING IN VOLUMETRIC CALIBRAION RANGE AND IN TOLERANCE

                                        // A combined component that ended in tolerance is stored
                                        // with both stage calibrations, the second one null when
                                        // no completion was needed, and per-canister weights; the
                                        // boolean argument is true only for the first entry.
                                        if (pFormulaComp.DispensingType == E_DispensingType.Combined &&
                                              pFormulaComp.IsInTolerance())
                                        {
                                            PCPCombinedDispenseData pCombinedData = new PCPCombinedDispenseData(pResPCommandInVolumetricWorkingMode,
                                                PPCommandInVolumetricWorkingMode, pFormulaComp, pFormulaComp.DispG, pFormulaComp.DispMl);

                                            pCombinedData.CanisterList = new List<PCPCombinedCanisterData>();
                                            if (!pFormulaComp.IsMultiCanister)
                                            {
                                                pCombinedData.CanisterList.Add(new PCPCombinedCanisterData(pFormulaComp.Circuit,
                                                    true, 0,
                                                    pFormulaComp.DispG,
                                                    pFormulaComp.DispMl));
                                            }
                                            else
                                            {
                                                for (int i = 0; i < pFormulaComp.CanisterList.Count; i++)
                                                    pCombinedData.CanisterList.Add(new PCPCombinedCanisterData(pFormulaComp.CanisterList[i].Circuit,
                                                        i == 0, 0,
                                                        pFormulaComp.CanisterList[i].DispG,
                                                        pFormulaComp.CanisterList[i].DispMl));
                                            }// end of if

                                            _CombinedOK.Add(pCombinedData);
                                        }// end of if						
                                    }// end of if
                                }// end of if
                                #endregion
                            }// end of if

                            // PROCEDURA WORKING IN MANUAL OPERATION

                            bool FlagFirstLoop = true;
                            // Records whether the top-up loop dispensed anything, which decides
                            // the final suck-back move.
                            bool FlagIsDispensed = false;
                            // Top-up loop: runs while out of tolerance, below the requested grams
                            // and still successful. Each pass aims at the remaining grams minus
                            // the security percentage.
                            while (!pFormulaComp.IsInTolerance() &&
                                pFormulaComp.DispG < pFormulaComp.ReqG &&
                                pReturn.eResult == E_DispenseResult.DispenseSuccess)
                            {
                                // IMPLEMENTAZIONE MULTI-CANS PRE DOSATURA
                                bool IsbLoadingPail = false;
                                double buffWeightReqG = iWeightReqG - pFormulaComp.DispG;
                                buffWeightReqG = buffWeightReqG -
                                    (buffWeightReqG * CanCal.GravimetricVolumetricSecurityPerc / 100);

                                double _Weight = buffWeightReqG;
                                // At or above both multi-canister thresholds the remainder is
                                // shared: the security amount times Sw is held back and the rest
                                // divided over the canisters. Example: 40 with security 5, Sw 1.2
                                // and two canisters gives (40 - 6) / 2 = 17 per canister.
                                if (pFormulaComp.IsMultiCanister &&
                                    _Weight >= _Calibration.MultiCanister.GravimetricThresholdML &&
                                    _Weight >= _Calibration.MultiCanister.GravimetricSecurityML)
                                {
                                    _Weight = (_Weight - _Calibration.MultiCanister.GravimetricSecurityML * pFormulaComp.Sw) /
                                        pFormulaComp.CanisterList.Count;
                                    IsbLoadingPail = true;
                                }// end of if

                                AECGetVolumetricCalibrationResult pRes = new AECGetVolumetricCalibrationResult(pFormulaComp);
                                ExpMl = new List<double>();

                                if (!IsbLoadingPail)
                                {
                                    pRes.AddCalibration(GetVolumetricCalibration(pFormulaComp.Circuit,
                                        _Weight / pFormulaComp.Sw));
                                    ExpMl.Add(_Weight / pFormulaComp.Sw);
                                }
                                else
                                {
                                    for (int i = 0; i < pFormulaComp.CanisterList.Count; i++)
                                    {

                                        pRes.AddCalibration(GetVolumetricCalibration(pFormulaComp.CanisterList[i].Circuit,
                                            _Weight / pFormulaComp.Sw));
                                        ExpMl.Add(_Weight / pFormulaComp.Sw);
                                    }// end of for
                                }// end of if

                                pRes.ExpectedMlList = ExpMl;

                                VolCal = new AECVolumetricCalibrationList();
                                List1 = new List<AECWriteVolumetricDispenseDataArgs>();
                                VolCal.Add(pRes);
                                List1 = VolCal.GetDispensingList(E_SortingMode.SortingOrderByMLs);

                                // SE L'ULTIMO ITEM DOVESSE ESSER MINORE O UGUALE DI UN SOLO STEP TENTO UN RECUPERO
                                if (MaxTol / pFormulaComp.Sw < CanCal.OneDropMl * 1.5 &&
                                    _Weight < CanCal.OneDropMl * 1.5 &&
                                    CanCal.OneDropSteps > 2)
                                {
                                    List1[0].Steps[0] = (int)Math.Round(CanCal.OneDropSteps / 2.0, 0);
                                }// end of if

                                // ATTENDE CHE LA BILANCIA SI SIA STABILIZZATA
                                if (FlagFirstLoop)
                                    List1[0].Steps[0] += List1[0].SuckBackSteps[0];

                                // Only the first pass adds the suck-back steps to the forward
                                // steps; afterwards no suck-back runs between passes and the
                                // post-dispense wait becomes the scale's initial steady waiting
                                // time.
                                List1[0].SuckBackSteps[0] = 0;
                                List1[0].SuckBackWaitingTime[0] = _ScaleDrv.DefaultGetSteadyWeightInitialWaiting;

                                // ESEGUO IL DOSAGGIO DELLA VOLUMETRICA SENZA RIFERIMENTO DI PASO
                                double pBuffG = DispenseVolumetricDispensingList(pFormula, pReturn, List1, false);

                                FlagIsDispensed = true;

                                // Loading a pail shares the weight evenly. Otherwise a single
                                // canister takes the cumulative weight, and in a multi-canister
                                // component the first canister takes the cumulative weight minus
                                // what the others already hold.
                                if (pBuffG > 0)
                                {
                                    if (!IsbLoadingPail)
                                    {
                                        if (!pFormulaComp.IsMultiCanister)
                                            pFormulaComp.DispG = pBuffG;
                                        else
                                        {
                                            double pTotalCompleteDispenseG = 0;
                                            for (int i = 1; i < pFormulaComp.CanisterList.Count; i++)
                                                pTotalCompleteDispenseG += pFormulaComp.CanisterList[i].DispG;

                                            pFormulaComp.CanisterList[0].DispG = pBuffG - pTotalCompleteDispenseG;
                                        }// end of if
                                    }
                                    else
                                    {
                                        for (int i = 0; i < pFormulaComp.CanisterList.Count; i++)
                                            pFormulaComp.CanisterList[i].DispG = pBuffG / pFormulaComp.CanisterList.Count;
                                    }// end of if
                                }
                                else
                                {
                                    pReturn.eResult = E_DispenseResult.ScaleError;
                                }// end of if

                                FlagFirstLoop = false;
                            }// end of while

                            // SE E' SALTATO POSSIBILE OVER G ESEGUE UN AZIONE DI SUCK BACK PER ALLINEARSI
                            if (FlagIsDispensed)
                            {
                                // ESEGUE IL SUCK - BACK
                                VolCal = new AECVolumetricCalibrationList();
                                List1 = new List<AECWriteVolumetricDispenseDataArgs>();

                                // Final reverse move on the main circuit's pump: the calibration's
                                // suck-back steps at its speed percentage of the maximum speed,
                                // for example 50 % of MaxSpeed, with no suck-back of its own.
                                AECBoardIndexCircuits __BxCir = new AECBoardIndexCircuits(pFormulaComp.Circuit);
                                // AGGIUNGE UN COMPONENT CHE CONTIENE LA POMPA DEL SUCK BACK E L'HO METTE IN STATO DI SUCK BACK
                                AECWriteVolumetricDispenseDataArgs SuckBackArg = new AECWriteVolumetricDispenseDataArgs(__BxCir.BoardIndex, 1);
                                SuckBackArg.ExpectedMl[0] = 0;
                                SuckBackArg.FormulaIndex[0] = 0;
                                SuckBackArg.OriginaFormulaIndex[0] = pFormulaComp.OriginalIndex;

                                if (!pFormulaComp.IsMultiCanister)
                                    SuckBackArg.MultiCanisterIndex[0] = -1;
                                else
                                    SuckBackArg.MultiCanisterIndex[0] = 0;

                                SuckBackArg.SuckBackSteps[0] = 0;
                                SuckBackArg.SuckBackWaitingTime[0] = 0;
                                SuckBackArg.SuckBackSpeed[0] = 0;

                                SuckBackArg.Steps[0] = CanCal.SuckBackSteps;
                                SuckBackArg.CompControlWord[0].Speed = (int)Math.Round(CanCal.SuckBackSpeedPerc * (double)AECDefault.MaxSpeed / 100);
                                SuckBackArg.CompControlWord[0].Direction = E_AECMotorDirection.Reverse;
                                SuckBackArg.CompControlWord[0].PumpNumberOnBoard = __BxCir.PumpNumberOnBoard;

                                List1.Add(SuckBackArg);

                                DispenseVolumetricDispensingList(pFormula, pReturn, List1, false);
                            }// end of if

                            // Weights are copied to the report item, and the component's DispG is
                            // added to the report total.
                            if (!pFormulaComp.IsMultiCanister)
                            {
                                pReturn[pFormulaComp.OriginalIndex].DispG = pFormulaComp.DispG;
                            }
                            else
                            {
                                for (int i = 0; i < pFormulaComp.CanisterList.Count; i++)
                                    pReturn[pFormulaComp.OriginalIndex].CanisterList[i].DispG = pFormulaComp.CanisterList[i].DispG;
                            }// end of if

                            pReturn.TotalDispG += pFormulaComp.DispG;
                            pReturn.IsTotalFromScale = true;
                        }
                        else
                        {
                            pReturn.eResult = E_DispenseResult.ScaleTareError;
                        }// end of if
                    }
                    else
                    {
                        pReturn.eResult = E_DispenseResult.ScaleError;
                    }// end of if
                }
                else
                {
                    pReturn.eResult = E_DispenseResult.DispenseSuccess;
                }// end of if
            }
            catch
            {
                pReturn.eResult = E_DispenseResult.UnExpectedException;
            }// end of try

            _ScaleCommunicationError = false;
        }// end of VolumetricWithWeightControlDispenseComp

        public override void ShowAdvancedSettings()
        {
            // Opens the service window without code editing.
            ShowAdvancedSettings(false);
        }// end of ShowAdvancedSettings old method

        /// <summary>
        /// Modal service window, shown only while connected; any exception is swallowed.
        /// </summary>
        public override void ShowAdvancedSettings(bool pAllowEditCode)
        {
            try
            {
                if (this.Mode != E_DispenserMode.NotConnected)
                {
                    frmAECServiceWindow pFrm = new frmAECServiceWindow(this, pAllowEditCode);
                    pFrm.ShowDialog();
                    pFrm.Dispose();
                    pFrm = null;
                }// end of if
            }
            catch { }// end of try
        }// end of ShowAdvancedSettings new method


        public override void ShowManualCommands()
        {
            try
            {
                // Uses the number of canisters as the circuit count; a null canister list ends in
                // the swallowed exception.
                ShowManualCommands(_Canisters.Count, null);
            }
            catch { }// end of try
        }// end of ShowManualCommands old method

        public override void ShowManualCommands(int pCircuits)
        {
            try
            {
                ShowManualCommands(pCircuits, null);
            }
            catch
            {

            }// end of try
        }// end of ShowManualCommands

        /// <summary>
        /// Modal manual command window for the given circuit count and owner, shown only while
        /// connected.
        /// </summary>
        public override void ShowManualCommands(int pCircuits, Form pOwnerForm)
        {
            try
            {
                if (this.Mode != E_DispenserMode.NotConnected)
                {
                    frmAECManualCommands pFrm = new frmAECManualCommands(this, pCircuits, pOwnerForm);
                    pFrm.ShowDialog();
                    pFrm.Dispose();
                    pFrm = null;
                }// end of if
            }
            catch { }// end of try
        }// end of ShowManualCommands

        /// <summary>
        /// Modal settings window, shown only while connected; exceptions are swallowed.
        /// </summary>
        public void ShowSettings()
        {
            try
            {
                if (this.Mode != E_DispenserMode.NotConnected)
                {
                    FrmSettings pFrm = new FrmSettings(this);
                    pFrm.ShowDialog();
                    pFrm.Dispose();
                    pFrm = null;
                }// end of if
            }
            catch
            {

            }// end of try
        }

        public void ShowCanisters()
        {
            ShowCanisters(true);
        }// end of ShowCanisters

        /// <summary>
        /// Lets an external handler show the canisters when one is attached; editing rights come
        /// from switching the login type to Supervisor for the duration of the handler, restored
        /// afterwards. Without a handler the built-in window opens. Nothing happens when not
        /// connected.
        /// </summary>
        public void ShowCanisters(bool pAllowEditCode)
        {
            try
            {
                if (this.Mode != E_DispenserMode.NotConnected)
                {
                    if (IsShowCanisterNeededEventHandled())
                    {
                        E_LoginType lLoginType = _LoginType;
                        if (pAllowEditCode)
                            _LoginType = E_LoginType.Supervisor;

                        OnShowCanisterNeeded();
                        _LoginType = lLoginType;
                    }
                    else
                    {
                        frmAECCanisters pFrm = new frmAECCanisters(this, pAllowEditCode);
                        pFrm.ShowDialog();
                        pFrm.Dispose();
                        pFrm = null;
                    }// end of if
                }// end of if
            }
            catch { }// end of try
        }// end of ShowCanisters

        #region " - Scale operations - "

        /// <summary>
        /// Replaces the scale driver with the one selected in the settings plugin. A previous
        /// driver in a known mode is disconnected and its handlers detached; the new one gets both
        /// handlers and a device unit factor of 0.001 with 0 digits shown. Returns false when the
        /// plugin selects no scale.
        /// </summary>
        public bool InitializeScale()
        {
            bool pRetValue = false;
            try
            {
                if (_ScaleDrv != null)
                {
                    if (_ScaleDrv.ScaleMode != E_ScaleMode.Unknow)
                    {
                        _ScaleDrv.Disconnect();
                        try
                        {
                            // Detaching failures are ignored so the replacement still happens.
                            _ScaleDrv.ScaleStatusChanged -= new ScaleStatusChangedEventHandler(_ScaleDrv_ScaleStatusChanged);
                            _ScaleDrv.WeightReceived -= new WeightReceivedEventHandler(_ScaleDrv_WeightReceived);
                        }
                        catch { }// end of try
                    }// end of if
                }// end of if

                _ScaleDrv = _Settings.ScalePlugin.GetSelectedScale();
                if (_ScaleDrv != null)
                {
                    pRetValue = true;
                    _ScaleDrv.ScaleStatusChanged += new ScaleStatusChangedEventHandler(_ScaleDrv_ScaleStatusChanged);
                    _ScaleDrv.WeightReceived += new WeightReceivedEventHandler(_ScaleDrv_WeightReceived);

                    _ScaleDrv.DeviceUnit.Factor = 0.001;
                    _ScaleDrv.DeviceUnit.MinDigitsShown = 0;
                    _ScaleDrv.DeviceUnit.MaxDigitsShown = 0;
                }// end of if

                return pRetValue;
            }
            catch (Exception e)
            {
                throw e;
            }// end of try
        }// end of InitializeScale		

        /// <summary>
        /// Forwards every scale reading to the board while connected and gravimetric is supported.
        /// The write is retried once; a second failure during gravimetric dispensing aborts. On
        /// success during gravimetric dispensing the reading becomes DispG of the components now
        /// dispensing. Exceptions are swallowed.
        /// </summary>
        private void _ScaleDrv_WeightReceived(object sender, WeightReceivedArgs pWeight)
        {
            try
            {
                if (_Drv.IsConnected &&
                    IsGravimetricSupported)
                {
                    // Board index -1 is the default target; it is replaced only with several
                    // boards during gravimetric dispensing.
                    PCPWriteScaleWeightArgs a = new PCPWriteScaleWeightArgs(-1);
                    // The device weight is truncated to an integer.
                    a.DeviceWeight = (int)pWeight.DeviceWeight;
                    a.IsWeightSteady = pWeight.IsSteady;
					
                    // ACCERTA DI SCRIVERE IL PESO SULLA BOARD GIUSTA
                    try
                    {
                        // The first board whose own status shows gravimetric dispensing receives
                        // the weight.
                        if (_Drv.SPDrv.Count > 1 &&
							_Status.StatusEnum == E_AECStatus.GravimetricDispensing)
                        {
                            for (int i = 0; i < _Drv.SPDrv.Count && a.BoardIndex < 0; i++)
                            {
                                if (_Status.Boards[i].StatusEnum == E_AECStatus.GravimetricDispensing)
                                    a.BoardIndex = i;                                
                            }// end of for
                        }// end of if
                    }
                    catch  { }// end of try
					
                    AECCmdResult r = _Drv.WriteScaleWeight(a);
                    if (r.eResult != E_MessageResult.MessageResultOk)
                    {
                        // RIPROVA LA COMUNICAZIONE UNA VOLTA
                        r = _Drv.WriteScaleWeight(a);
                        if (r.eResult != E_MessageResult.MessageResultOk)
                            if (_Status.StatusEnum == E_AECStatus.GravimetricDispensing)
                                Abort();
                    }// end of if

                    // MODIFICA IL DOSATO GRAVIMETRICO NEL CASO IN CUI CI SIA QUALCOSA IN USCITA DALLA FORMULA ATTUALE
                    if (r.eResult == E_MessageResult.MessageResultOk &&
                        _Status.StatusEnum == E_AECStatus.GravimetricDispensing &&
                        _ActualFormula != null &&
                        _ActualFormula.NowDispensing != null &&
                        _ActualFormula.NowDispensing.Count > 0)
                    {
                        for (int i = 0; i < _ActualFormula.NowDispensing.Count; i++)
                            _ActualFormula[_ActualFormula.NowDispensing[i]].DispG = pWeight.PCWeight;
                    }// end of if
                }// end of if
            }
            catch { }// end of try
        }// end of _ScaleDrv_WeightReceived

        /// <summary>
        /// A scale error during gravimetric dispensing sets the error flag before calling Abort, so
        /// the dispensing routine reports ScaleError instead of a user abort.
        /// </summary>
        private void _ScaleDrv_ScaleStatusChanged(object sender, ZalbeTro.ScaleStatusChangedArgs pStatus)
        {
            try
            {
                if (pStatus.IsInError &&
                    _Drv.IsConnected &&
                    _Status.StatusEnum == E_AECStatus.GravimetricDispensing)
                {
                    _ScaleCommunicationError = true;
                    Abort();
                }// end of if
            }
            catch { }// end of try
        }// end of _ScaleDrv_ScaleStatusChanged

        /// <summary>
        /// False without a driver or on any exception.
        /// </summary>
        public bool ScaleConnect()
        {
            try
            {
                bool pRetValue = false;
                if (_ScaleDrv != null)
                    pRetValue = _ScaleDrv.Connect();

                return pRetValue;
            }
            catch
            {
                return false;
            }// end of try
        }// end of ScaleConnect

        public void ScaleDisconnect()
        {
            try
            {
                // A missing driver is not an error; exceptions from Disconnect are rethrown.
                if (_ScaleDrv != null)
                    _ScaleDrv.Disconnect();
            }
            catch (Exception e)
            {
                throw e;
            }// end of try
        }// end of ScaleDisconnect

        /// <summary>
        /// Makes sure a scale is ready: clears the scale error flag, creates the driver when
        /// missing and connects it when its mode is still unknown. When no scale can be created
        /// false is returned before the driver is touched.
        /// </summary>
        public bool CheckForStartScale()
        {
            try
            {
                _ScaleCommunicationError = false;
                bool pRetValue = true;
                if (_ScaleDrv == null)
                {
                    pRetValue = InitializeScale();
                }// end of if

                if (pRetValue && _ScaleDrv.ScaleMode == E_ScaleMode.Unknow)
                    pRetValue = _ScaleDrv.Connect();

                return pRetValue;
            }
            catch
            {
                return false;
            }// end of try
        }// end of CheckForStartScale

        #endregion
        #endregion
    }// end of AECDispenser class
}// end of namespace
