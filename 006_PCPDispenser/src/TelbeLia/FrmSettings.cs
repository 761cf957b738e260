/*
 * Settings dialog for a dispenser driver. The constructor keeps the driver's agitation and
 * settings objects and a display mode. Load copies their values into the controls, hides controls
 * by board type, fills combo boxes from enum names, prepares and then loads the scale controls,
 * trims tabs for the restricted modes, and translates the form. Save copies the controls back and
 * persists both objects; in OnlyScaleConnection mode only the scale fields are copied. The
 * _ScaleLoading flag mutes the scale combo and autodetect handlers while code fills controls.
 * Combo indices are cast straight to enum values, so item order must follow enum value order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;
using VelvoVex;
using HERO_MPUSBDrv;
using SelbeBex;
using HERO_UnitText;
using ZalbeTro;
using System.IO.Ports;
using System.Runtime.InteropServices.ComTypes;

namespace TelbeLia
{
    public partial class FrmSettings : BaseFormGradient
    {
        /// <summary>
        /// Agitation object taken from the driver in the constructor; Load reads
        /// TimeOnMSec/TimeOffMSec from it and Save writes them back and persists it.
        /// </summary>
        private AECAgitation _AECAgitation;
        /// <summary>
        /// Settings object taken from the driver; nearly every control is loaded from and saved to
        /// it, and it also owns the scale plugin used by the scale methods.
        /// </summary>
        private AECSettings _AECSettings;

        /// <summary>
        /// Driver used for scale connect/disconnect, canister count, login type, feature support
        /// flags and the translator.
        /// </summary>
        AECDispenser _Drv;

        /// <summary>
        /// Normal shows every tab. OnlyScaleConnection keeps only the Scale tab, hides the
        /// real-time gravimetric box, locks the dispensing type combos and saves only scale fields.
        /// OnlyPumpSettings keeps only the Pumps tab but saves like Normal.
        /// </summary>
        public enum E_PCPfrmSettingsMode
        { 
            Normal, 
            OnlyScaleConnection,
            OnlyPumpSettings
        }
        E_PCPfrmSettingsMode _Mode;

        /// <summary>
        /// Fallback translator; Load swaps in the driver's translator when its plugin is ready, and
        /// the message boxes read their texts through whichever one is held.
        /// </summary>
        HERO_Translater.TranslaterDrv _Translater = new HERO_Translater.TranslaterDrv();

        /// <summary>
        /// Opens the dialog in Normal mode.
        /// </summary>
        public FrmSettings(AECDispenser pDrv):this(pDrv, E_PCPfrmSettingsMode.Normal)
        {
        }

        /// <summary>
        /// pDrv is dereferenced at once, so a null driver throws here. The fields are set before
        /// InitializeComponent so they are ready when Load runs.
        /// </summary>
        public FrmSettings(AECDispenser pDrv, E_PCPfrmSettingsMode pMode)
        {
            _AECAgitation = pDrv.Agitation;
            _AECSettings = pDrv.Settings;
            _Drv = pDrv;
            _Mode = pMode;

            InitializeComponent();
        }

        private void FrmSettings_Load(object sender, EventArgs e)
        {
            try
            {
                try
                {
                    // Turning TopMost off and on again makes the window re-apply its top-most
                    // state; any failure here is ignored so loading carries on.
                    this.TopMost = false;
                    this.TopMost = true;
                }
                catch { }

                // Unit formats are attached before any Number is assigned below.
                PrepareUnits();

                this.txtAcceleretionRamp.Number = _AECSettings.AccelerationRamp;
                this.txtCupTimeOut.Number = _AECSettings.CupTimeOut;
                this.txtStartStopSpeedPerc.Number = _AECSettings.StartStopSpeedPerc;
                this.txtDecelerationRamp.Number = _AECSettings.DecelerationRamp;
                this.txtMaxSimultaneous.Number = _AECSettings.MaxSimultaneous;
                this.txtElevatorTimeOut.Number = _AECSettings.ElevatorTimeOut;
                this.txtElevatorCanSensorDealy.Number = _AECSettings.ElevatorCanSensorDelay;
                this.txtDefaultBoostTime.Number = _AECSettings.DefaultBoostTime;
                this.utAgTimeOff.Number = _AECAgitation.TimeOffMSec;
                this.utAgTimeOn.Number = _AECAgitation.TimeOnMSec;
                this.checkCanSensor.Checked = _AECSettings.CanSensorEnabled;
                this.checkCupSensor.Checked = _AECSettings.CupSensorEnabled;
                this.checkElevatorEnabled.Checked = _AECSettings.ElevatorEnabled;
                // The count shown is the size of the Canisters collection; Save compares the
                // edited value against this same count to decide whether to rebuild canisters.
                this.txtNumberOfCanisters.Number = _AECSettings.Parent.Canisters.Count;
                // Board type decides visibility. MSM01 turns the elevator off and hides its box.
                // ARC1216V and PCPPumpDriver hide Max Simultaneous. EUR16V keeps everything. All
                // other boards drop the Elevator tab, hide Max Simultaneous and the dedicated pump
                // button, and turn the elevator off.
                switch (_AECAgitation.Parent.BoardVersion.BoardType)
                {
                    case E_SaetAecBoardType.MSM01:
                        // This changes the settings object in memory only; it is persisted only if
                        // the user saves.
                        _AECSettings.ElevatorEnabled = false;
                        checkElevatorEnabled.Checked = false;
                        checkElevatorEnabled.Visible = false;
                        break;
                    case E_SaetAecBoardType.SAET_ARC1216V:
                        this.txtMaxSimultaneous.Visible = false;
                        this.lblMaxSmultaneous.Visible = false;
                        break;
                    case E_SaetAecBoardType.SAET_PCPPumpDriver:
                        this.txtMaxSimultaneous.Visible = false;
                        this.lblMaxSmultaneous.Visible = false;
                        break;
                    case E_SaetAecBoardType.SAET_EUR16V:
                        break;
                    case E_SaetAecBoardType.SMSW01_2:
                    case E_SaetAecBoardType.SMSW03:
                    default:
                        // Index 2 is tpElevator because the designer adds General, Pumps,
                        // Elevator, Scale and no tab has been removed yet; reordering the tabs
                        // would remove a different page.
                        this.tabSettings.TabPages.RemoveAt(2);
                        this.txtMaxSimultaneous.Visible = false;
                        this.lblMaxSmultaneous.Visible = false;
                        btnDedicatedPump.Visible = false;

                        _AECSettings.ElevatorEnabled = false;
                        checkElevatorEnabled.Checked = false;
                        break;
                }

                cboFormulationSortingMode.Items.Clear();
                // Names come in enum value order, so SelectedIndex equals the enum value only
                // while the enum runs 0, 1, 2... A value outside the list throws, the outer catch
                // shows the message, and the rest of Load is skipped.
                cboFormulationSortingMode.Items.AddRange(Enum.GetNames(typeof(E_SortingMode)));
                cboFormulationSortingMode.SelectedIndex = (int)_AECSettings.FormulationSortingMode;

                cboElevatorMovementMode.Items.Clear();
                cboElevatorMovementMode.Items.AddRange(Enum.GetNames(typeof(E_ElevatorMovementMode)));
                cboElevatorMovementMode.SelectedIndex = (int)_AECSettings.ElevatorMovementMode;

                cboCombinedMode.Items.Clear();
                cboCombinedMode.Items.AddRange(Enum.GetNames(typeof(E_PCPCombinedDispenseType)));
                cboCombinedMode.SelectedIndex = (int)_AECSettings.CombinedDispensingType;
                switch (_Mode)
                {
                    case E_PCPfrmSettingsMode.OnlyScaleConnection:
                        this.checkUseRealTimeGravimetric.Visible = false;
                        break;
                    case E_PCPfrmSettingsMode.Normal:
                    default:
                        // Normal and OnlyPumpSettings show the gravimetric box only if the driver
                        // supports it.
                        this.checkUseRealTimeGravimetric.Visible = _Drv.IsGravimetricSupported;
                        break;
                }
                // The box is the inverse of the stored flag: IgnoreGravimetric false shows it
                // checked.
                checkUseRealTimeGravimetric.Checked = !_AECSettings.IgnoreGravimetric;

                // Order matters: this fills the combo items and sets _DrvScaleApp and
                // _AvailableScales, which LoadScaleSettings then selects from.
                PrepareScaleSettingsControls();
                LoadScaleSettings();
                if (_Drv.IsElevatorEncoderSupported)
                {
                    checkElevatorEncoder.Visible   = true;
                    checkElevatorEncoder.Checked   = _AECSettings.ElevatorEncoderEnable;
                    // The encoder group follows the stored enable flag. After this,
                    // checkElevatorEncoder_CheckedChanged keeps the two in step.
                    grElevatorEncoder.Visible      = checkElevatorEncoder.Checked;
                }
                else
                {
                    checkElevatorEncoder.Checked   = false;
                    checkElevatorEncoder.Visible   = false;
                    grElevatorEncoder.Visible      = false;
                }
                // Encoder values are loaded even when the group is hidden, so Save writes them
                // back unchanged.
                utElevatorEncoderDelayAfterCanSensor.Number = _AECSettings.ElevatorMmDelayOnCanSensor;
                utElevatorEncoderMaxHeight.Number           = _AECSettings.ElevatorMaxHeightMm;
                utElevatorEncoderTimeOut.Number             = _AECSettings.ElevatorEncoderTimeOut;
                utElevatorEncoderFactor.Number              = _AECSettings.ElevatorEncoderFactor;
                switch (_Mode)
                {
                    case E_PCPfrmSettingsMode.OnlyScaleConnection:
                        tabSettings.SelectedTab = tpScale;
                        // The loop runs from the last index down because RemoveAt shifts later
                        // pages left. Counting up, removing index 0 would move Pumps to index 0
                        // and the next step would skip it.
                        for(int iTp = tabSettings.TabPages.Count -1; iTp >=0; iTp--)
                        {
                            if(!tabSettings.TabPages[iTp].Equals(tpScale))
                            {
                                tabSettings.TabPages.RemoveAt(iTp);
                            }
                        }

                        break;
                    case E_PCPfrmSettingsMode.OnlyPumpSettings:
                        tabSettings.SelectedTab = tpPumps;
                        for (int iTp = tabSettings.TabPages.Count - 1; iTp >= 0; iTp--)
                        {
                            if (!tabSettings.TabPages[iTp].Equals(tpPumps))
                            {
                                tabSettings.TabPages.RemoveAt(iTp);
                            }
                        }

                        break;
                    default:
                        break;
                }

                // Shown only with more than one canister; this runs after the board switch and
                // overrides the hiding done in its default case.
                btnDedicatedPump.Visible = _Drv.Canisters.Count > 1;

                // The translator is replaced only when the driver, its translator and the plugin
                // are all ready; otherwise the default instance stays.
                if (_Drv != null && _Drv.Translater != null && _Drv.Translater.IsPluginReady)
                {
                    _Translater = _Drv.Translater;
                    _Translater.TranslateForm(this);
                }
            }
            catch (Exception pEx)
            {
                // Any failure shows its message and leaves the form partly filled but open.
                MessageBox.Show(pEx.Message);
            }

        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            try
            {
                // The base call raises FormClosing handlers first, so e.Cancel reflects their
                // answer.
                base.OnFormClosing(e);

                if (!e.Cancel)
                {
                    // The translator reference is dropped only when the close goes ahead.
                    _Translater = null;
                }
            }
            catch { }

        }

        private void PrepareUnits()
        {
            try
            {
                // Each Unit object is shared by the boxes that use it. Time on/off share one, cup,
                // boost, elevator and encoder timeouts share tOutUnit, and both ramps share
                // noUnit1.
                Unit switchOffAg = new Unit(0, "min", "sec", E_UnitShowType.NoSymbol, 1000*60, 60, 0, "min", 0, 2, false, true);
                Unit spdPercUnit = new Unit(0, "perc", "%", E_UnitShowType.NormalUnit, 1, 1, 0, "", 2, 2, false, true);
                Unit tOutUnit = new Unit(0, "sec", "sec", E_UnitShowType.NormalUnit, 1000, 1, 0, "", 0, 1, false, true);
                Unit delayOnCanesorUnit = new Unit(0, "msec", "sec/1000", E_UnitShowType.NormalUnit, 1, 1, 0, "", 0, 1, false, true);
                Unit noUnit = new Unit(0, "", "", E_UnitShowType.NormalUnit, 1, 1, 0, "", 0, 0, false, true);
                Unit noUnit1 = new Unit(0, "", "Step/sec^2", E_UnitShowType.NormalUnit, 1, 1, 0, "", 0, 0, false, true);
                Unit unitMM = new Unit(0, "mm", "mm", 1, 0, 0, false, true);
                // Same as unitMM except for the last constructor flag; only the max height box
                // uses this variant.
                Unit unitMMnoAutoEdit = new Unit(0, "mm", "mm", 1, 0, 0, false, false);

                txtCupTimeOut.SetUnitFormat(tOutUnit);
                txtDefaultBoostTime.SetUnitFormat(tOutUnit);
                txtElevatorCanSensorDealy.SetUnitFormat(delayOnCanesorUnit);
                txtElevatorTimeOut.SetUnitFormat(tOutUnit);
                txtMaxSimultaneous.SetUnitFormat(noUnit);
                txtNumberOfCanisters.SetUnitFormat(noUnit);
                txtStartStopSpeedPerc.SetUnitFormat(spdPercUnit);
                utAgTimeOff.SetUnitFormat(switchOffAg);
                utAgTimeOn.SetUnitFormat(switchOffAg);
                txtAcceleretionRamp.SetUnitFormat(noUnit1);
                txtDecelerationRamp.SetUnitFormat(noUnit1);

                utElevatorEncoderTimeOut.SetUnitFormat(tOutUnit);
                utElevatorEncoderMaxHeight.SetUnitFormat(unitMMnoAutoEdit);
                utElevatorEncoderDelayAfterCanSensor.SetUnitFormat(unitMM);
                utElevatorEncoderFactor.SetUnitFormat(new Unit(0, "stepmm", "steps/mm", 1, 2, 5, false, true));
            }
            catch (Exception pEx)
            {
                MessageBox.Show(pEx.Message);
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // If either object is missing, the click does nothing and the form stays open.
                if (_AECAgitation != null && _AECSettings != null)
                {
                    switch (_Mode)
                    {
                        // Only the scale fields and dispensing type are copied into the settings
                        // object before the form closes.
                        case E_PCPfrmSettingsMode.OnlyScaleConnection:
                            SaveScaleSettings();
                            this.Close();
                            break;
                        // OnlyPumpSettings has no case of its own, so it takes this full save
                        // path.
                        case E_PCPfrmSettingsMode.Normal:
                        default:
                            int OldNumberOfCanisters = _AECSettings.Parent.Canisters.Count;

                            // The (int) cast truncates, so 3.7 becomes 3. Canisters are rebuilt
                            // and saved only when that differs from the current count.
                            if (OldNumberOfCanisters != (int)this.txtNumberOfCanisters.Number)
                            {
                                _AECSettings.Parent.NumberOfCanisters = (int)this.txtNumberOfCanisters.Number;
                                _AECSettings.Parent.Canisters.SaveAll();
                            }
                            // Integer settings take truncated values, so a fractional entry such
                            // as 2.9 is stored as 2.
                            _AECSettings.AccelerationRamp = (int)this.txtAcceleretionRamp.Number;
                            _AECSettings.CupTimeOut = (int)this.txtCupTimeOut.Number;
                            // Kept as a double, unlike the ramps and timeouts.
                            _AECSettings.StartStopSpeedPerc = this.txtStartStopSpeedPerc.Number;
                            _AECSettings.DecelerationRamp = (int)this.txtDecelerationRamp.Number;
                            _AECSettings.MaxSimultaneous = (int)this.txtMaxSimultaneous.Number;
                            _AECSettings.ElevatorTimeOut = (int)this.txtElevatorTimeOut.Number;
                            _AECSettings.ElevatorCanSensorDelay = (int)this.txtElevatorCanSensorDealy.Number;
                            _AECSettings.DefaultBoostTime = (int)this.txtDefaultBoostTime.Number;
                            _AECSettings.CanSensorEnabled = this.checkCanSensor.Checked;
                            _AECSettings.CupSensorEnabled = this.checkCupSensor.Checked;
                            // Written as false on every save; no control feeds this value.
                            _AECSettings.UnlockingPumpsEnabled = false;
                            _AECSettings.ElevatorEnabled = this.checkElevatorEnabled.Checked;
                            _AECAgitation.TimeOffMSec = (int)this.utAgTimeOff.Number;
                            _AECAgitation.TimeOnMSec = (int)this.utAgTimeOn.Number;
                            // Combo indices become enum values directly, matching the index
                            // mapping used in Load.
                            _AECSettings.FormulationSortingMode = (E_SortingMode)cboFormulationSortingMode.SelectedIndex;
                            _AECSettings.ElevatorMovementMode = (E_ElevatorMovementMode)cboElevatorMovementMode.SelectedIndex;
                            _AECSettings.CombinedDispensingType = (E_PCPCombinedDispenseType)cboCombinedMode.SelectedIndex;

                            _AECSettings.IgnoreGravimetric = !checkUseRealTimeGravimetric.Checked;

                            // Copies the value just saved to MaxSimultaneous, so both settings
                            // always hold the same number after a save.
                            _AECSettings.MaxMultiBoardSimultaneousCircuits = _AECSettings.MaxSimultaneous;

                            _AECSettings.ElevatorEncoderEnable       = checkElevatorEncoder.Checked;
                            _AECSettings.ElevatorMmDelayOnCanSensor  = utElevatorEncoderDelayAfterCanSensor.Number;
                            _AECSettings.ElevatorMaxHeightMm         = utElevatorEncoderMaxHeight.Number;
                            _AECSettings.ElevatorEncoderTimeOut      = (int)utElevatorEncoderTimeOut.Number;
                            _AECSettings.ElevatorEncoderFactor       = utElevatorEncoderFactor.Number;

                            // Runs before Save() so the scale fields are part of what gets
                            // persisted.
                            SaveScaleSettings();

                            // The && short-circuits: if the settings fail to save, agitation is
                            // not saved either. Both WriteAll calls run only after both saves
                            // succeed, and on failure the form stays open with a warning.
                            if (_AECSettings.Save() && _AECAgitation.Save())
                            {
                                _AECSettings.WriteAll();
                                _AECAgitation.WriteAll();
                                this.Close();
                            }
                            else 
                            {
                                MessageBox.Show(_Translater.GetString("Unable to save data"), _Translater.GetString("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                            break;
                    }
                }
            }
            catch (Exception pEx)
            {
                MessageBox.Show(pEx.Message);
            }
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnDedicatedPump_Click(object sender, EventArgs e)
        {
            // Opens the per-pump boost time dialog modally on the settings object and disposes it
            // when it closes.
            FrmDedicatedPumpBoostTime frm = new FrmDedicatedPumpBoostTime(_AECSettings, _AECSettings.PumpBoostTime, _AECSettings.PumpBoostTimeCount);
            frm.ShowDialog();
            frm.Dispose();
        }

        private void btnAdvancedCanisters_Click(object sender, EventArgs e)
        {
            try
            {
                // The second argument is true only for SuperUser or Administrator logins.
                frmAdvCanisters frm = new frmAdvCanisters(_Drv, _Drv.LoginType== E_LoginType.SuperUser || _Drv.LoginType == E_LoginType.Administrator);
                frm.ShowDialog();
                frm.Dispose();
                frm = null;
            }
            catch (Exception pEx)
            {
                MessageBox.Show(pEx.Message);
            }
        }

        private void checkElevatorEncoder_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Shows or hides the encoder group as the user ticks the box.
                grElevatorEncoder.Visible = checkElevatorEncoder.Checked;
            }
            catch { }
        }



        /// <summary>
        /// Selected scale from the plugin, or null when no scale is enabled. LoadScaleSettings
        /// reads it to choose the combo item.
        /// </summary>
        private VSerialScale _DrvScaleApp;
        /// <summary>
        /// Scales offered by the plugin; item i here is cboScale item i+1, because item 0 is the
        /// "none" entry.
        /// </summary>
        private List<AvailableScalePlugin> _AvailableScales;
        /// <summary>
        /// True while code fills scale controls, so the SelectedIndexChanged and CheckedChanged
        /// handlers ignore those programmatic changes.
        /// </summary>
        private bool _ScaleLoading = false;
        /// <summary>
        /// Fills the scale controls from the settings after PrepareScaleSettingsControls has filled
        /// the item lists. It returns false if anything throws.
        /// </summary>
        private bool LoadScaleSettings()
        {
            bool bOk = false;
            try
            {
                _ScaleLoading = true;

                if (_DrvScaleApp != null)
                {
                    // Setting Text selects the matching item if one exists. If no scale code
                    // matches, the text shows but SelectedIndex stays -1.
                    this.cboScale.Text = _DrvScaleApp.ScaleCode;
                    this.cboDispensingType.SelectedIndex  = (int)_AECSettings.DispensingType;
                    this.cboDispensingTypeOrder.SelectedIndex = (int)_AECSettings.DispensingTypeOrder;
                    if (_AECSettings.ScalePlugin != null && _AECSettings.ScalePlugin.SerialScaleSettings != null)
                    {
                        SerialScaleSettings sSet = _AECSettings.ScalePlugin.SerialScaleSettings;
                        this.cboScalePort.Text = sSet.PortName;
                        // A stored rate missing from the list, such as 4800, still appears as text
                        // with SelectedIndex -1. cboScale_SelectedIndexChanged treats that as an
                        // empty field.
                        this.cboScaleBaudRate.Text = sSet.BaudRate.ToString();
                        this.cboScaleDataBits.Text = sSet.DataBits.ToString();
                        // Handshake, Parity and StopBits are System.IO.Ports enums numbered from 0
                        // with their names listed in value order, so the value works as the item
                        // index.
                        this.cboScaleHandshake.SelectedIndex = (int)sSet.Handshake;
                        this.cboScaleParity.SelectedIndex = (int)sSet.Parity;
                        this.cboScaleStopBits.SelectedIndex = (int)sSet.StopBits;
                        this.utScaleDigits.Number = sSet.ScaleDigits;
                        this.utScaleSteadyTolerance.Number = sSet.DefaultSteadyTolerance;
                        this.utScaleTareTolerance.Number = sSet.TareTolerance;
                        this.checkScaleAutodetectDigits.Checked = sSet.AutodetectScaleDigits;

                        // Set here directly because the autodetect handler is muted while
                        // _ScaleLoading is true.
                        this.utScaleDigits.Enabled = !this.checkScaleAutodetectDigits.Checked;
                    }

                }
                else
                {
                    // No enabled scale selects the "none" item; the handler ignores this because
                    // loading is in progress.
                    cboScale.SelectedIndex = 0;
                }
                // Runs last so the enable states match the final selection; with "none" it also
                // resets the dispensing type combos to indices 0 and 1.
                ManageScaleEnable();

                bOk = true;
            }
            catch
            {
                bOk = false;
            }
            // Cleared after the try/catch so the flag is reset even when loading fails.
            _ScaleLoading = false;
            return bOk;
        }

        /// <summary>
        /// Copies the scale controls into the settings object. It returns false if anything throws,
        /// leaving any fields already written in place.
        /// </summary>
        private bool SaveScaleSettings()
        {
            bool bOk = false;
            try
            {

                // Dispensing type and order are written whether or not a scale is selected.
                _AECSettings.DispensingType = (E_PCPAvailableDispensingType)this.cboDispensingType.SelectedIndex;
                _AECSettings.DispensingTypeOrder = (E_PCPDispensingTypeOrder)this.cboDispensingTypeOrder.SelectedIndex;
                if (cboScale.SelectedIndex > 0)
                {
                    _AECSettings.ScaleEnable = true;
                    // The index is shifted for the "none" entry: combo index 2 takes
                    // _AvailableScales[1].
                    AvailableScalePlugin sScale = _AvailableScales[cboScale.SelectedIndex - 1];

                    _AECSettings.ScalePlugin.SetSelectedScale(sScale, false);

                    // The driver's current scale connection is closed and dropped after the
                    // selection changes.
                    _Drv.ScaleDisconnect();

                    _Drv.ScaleDrv = null;

                    // Read after SetSelectedScale, and the values below are written into this
                    // object.
                    SerialScaleSettings sSetting = _AECSettings.ScalePlugin.SerialScaleSettings;
                    sSetting.PortName = cboScalePort.Text;

                    try
                    {
                        // Unparsable baud text leaves the previous rate unchanged.
                        sSetting.BaudRate = int.Parse(cboScaleBaudRate.Text);
                    }
                    catch
                    {
                    }
                    // Data bits are updated only when a list item (7 or 8) is selected; typed text
                    // with no selection is skipped.
                    if (cboScaleDataBits.SelectedIndex >= 0)
                    {
                        try
                        {
                            sSetting.DataBits = int.Parse(cboScaleDataBits.Text);
                        }
                        catch
                        {
                        }
                    }
                    if (cboScaleHandshake.SelectedIndex >= 0)
                    {
                        sSetting.Handshake = (Handshake)cboScaleHandshake.SelectedIndex;
                    }
                    if (cboScaleParity.SelectedIndex >= 0)
                    {
                        sSetting.Parity = (Parity)cboScaleParity.SelectedIndex;
                    }
                    if (cboScaleStopBits.SelectedIndex >= 0)
                    {
                        sSetting.StopBits = (StopBits)cboScaleStopBits.SelectedIndex;
                    }
                    sSetting.ScaleDigits = (int)utScaleDigits.Number;

                    sSetting.DefaultSteadyTolerance = utScaleSteadyTolerance.Number;
                    sSetting.TareTolerance = utScaleTareTolerance.Number;

                    sSetting.AutodetectScaleDigits = checkScaleAutodetectDigits.Checked;
                }
                else
                {
                    // Choosing "none" only clears ScaleEnable; the stored serial settings stay as
                    // they were.
                    _AECSettings.ScaleEnable = false;
                }
                bOk = true;
            }
            catch 
            {
                bOk = false;
            }
            return bOk;
        }

        /// <summary>
        /// Fills every scale combo's item list and the unit formats, and picks up the currently
        /// selected scale. It must run before LoadScaleSettings.
        /// </summary>
        private bool PrepareScaleSettingsControls()
        {
            bool bOk = false;
            try
            {
                _ScaleLoading = true;

                _DrvScaleApp = _AECSettings.ScalePlugin.GetSelectedScale();

                // A scale counts as selected only when the plugin returns one and ScaleEnable is
                // set. Otherwise ScaleEnable is forced false in memory and _DrvScaleApp cleared.
                if (_DrvScaleApp == null || !_AECSettings.ScaleEnable)
                {
                    _AECSettings.ScaleEnable = false;
                    _DrvScaleApp = null;
                }
                cboDispensingType.Items.Clear();
                cboDispensingType.Items.AddRange(Enum.GetNames(typeof(E_PCPAvailableDispensingType)));
                cboDispensingTypeOrder.Items.Clear();
                cboDispensingTypeOrder.Items.AddRange(Enum.GetNames(typeof(E_PCPDispensingTypeOrder)));

                cboScale.Items.Clear();
                // Placeholder at index 0; this offset is why the other scale methods subtract 1
                // from SelectedIndex.
                cboScale.Items.Add("-" + _Translater.GetString("none") + "-");

                try
                {
                    // If this throws, _AvailableScales keeps its previous value, which is null on
                    // first use, and the next branch leaves only the "none" entry.
                    _AvailableScales = _AECSettings.ScalePlugin.GetAvailableScales();
                }
                catch{}
                if (_AvailableScales != null && _AvailableScales.Count > 0)
                {
                    for (int i = 0; i < _AvailableScales.Count; i++)
                    {
                        cboScale.Items.Add(_AvailableScales[i].Scale.ScaleCode);
                    }
                }
                else
                {
                    cboScale.SelectedIndex = 0;
                    // With no scales the combo is locked on "none".
                    cboScale.Enabled = false;
                }

                cboScalePort.Items.Clear();
                // Ports are those present on the machine when the form loads.
                cboScalePort.Items.AddRange(SerialPort.GetPortNames());
                cboScaleBaudRate.Items.Clear();
                cboScaleBaudRate.Items.Add("1200");
                cboScaleBaudRate.Items.Add("2400");
                cboScaleBaudRate.Items.Add("9600");
                cboScaleBaudRate.Items.Add("14400");
                cboScaleBaudRate.Items.Add("19200");
                cboScaleBaudRate.Items.Add("38400");
                cboScaleBaudRate.Items.Add("57600");
                cboScaleBaudRate.Items.Add("115200");
                cboScaleParity.Items.Clear();
                cboScaleParity.Items.AddRange(Enum.GetNames(typeof(Parity)));
                cboScaleDataBits.Items.Clear();
                // Only 7 and 8 are offered.
                cboScaleDataBits.Items.Add("7");
                cboScaleDataBits.Items.Add("8");
                cboScaleStopBits.Items.Clear();
                cboScaleStopBits.Items.AddRange(Enum.GetNames(typeof(StopBits)));
                cboScaleHandshake.Items.Clear();
                cboScaleHandshake.Items.AddRange(Enum.GetNames(typeof(Handshake)));
                // Tare and steady tolerance share one gram unit; digits get a unit-less format.
                Unit unitWeight  = new Unit(0, "", "g", 1, 1, 3, false, true);
                utScaleTareTolerance.SetUnitFormat(unitWeight);
                utScaleSteadyTolerance.SetUnitFormat(unitWeight);
                utScaleDigits.SetUnitFormat(new Unit(0, "", "", 1, 0, 0, false, true));

                bOk = true;
            }
            catch
            {
                bOk = false;
            }
            _ScaleLoading = false;
            return bOk;
        }

        private void ManageScaleEnable()
        {
            try
            {
                // With "none" selected the dispensing type is forced to index 0 and the order to
                // index 1, and the scale controls are disabled.
                if (cboScale.SelectedIndex == 0)
                {
                    cboDispensingType.SelectedIndex = 0;
                    cboDispensingTypeOrder.SelectedIndex = 1;
                    cboDispensingTypeOrder.Enabled = false;
                    cboDispensingType.Enabled = false;
                    grScaleSettings.Enabled = false;
                }
                else
                {
                    // With a scale selected, the dispensing type combos are editable only in
                    // Normal mode.
                    cboDispensingType.Enabled= _Mode == E_PCPfrmSettingsMode.Normal;
                    cboDispensingTypeOrder.Enabled = _Mode == E_PCPfrmSettingsMode.Normal;
                    grScaleSettings.Enabled = true;
                }
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        private void cboScale_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Only reacts to user changes, not to filling done during loading.
                if (!_ScaleLoading)
                {
                    ManageScaleEnable();
                    if (cboScale.SelectedIndex > 0)
                    {
                        bool bReplace = false;

                        // Defaults are applied without asking only when all four serial combos
                        // have no selection. Otherwise the user is asked whether to load the
                        // scale's defaults.
                        if (cboScaleBaudRate.SelectedIndex < 0 &&
                            cboScaleDataBits.SelectedIndex < 0 &&
                            cboScaleParity.SelectedIndex < 0 &&
                            cboScaleStopBits.SelectedIndex < 0
                            )
                        {
                            bReplace = true;
                        }
                        else
                        {
                            bReplace = System.Windows.Forms.MessageBox.Show(_Translater.GetString("Load") + " " 
                                                                            + cboScale.Text + " " 
                                                                            + _Translater.GetString("default settings"),
                                                                            _Translater.GetString("Question"), System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes;
                        }
                        // The cast throws if the plugin's scale is not a VSerialScale, and the
                        // outer catch then ends the handler silently.
                        VSerialScale scale = (VSerialScale)_AvailableScales[cboScale.SelectedIndex - 1].Scale;

                        // Whatever the answer, a serial field with no selected item is still
                        // filled from the scale's port defaults.
                        if (bReplace || cboScaleBaudRate.SelectedIndex < 0)
                        {
                            cboScaleBaudRate.Text   = scale.Port.BaudRate.ToString();
                        }
                        if (bReplace || cboScaleDataBits.SelectedIndex < 0)
                        {
                            cboScaleDataBits.Text   = scale.Port.DataBits.ToString();
                        }
                        if (bReplace || cboScaleHandshake.SelectedIndex < 0)
                        {
                            cboScaleHandshake.SelectedIndex = (int)scale.Port.Handshake;
                        }
                        if (bReplace || cboScaleParity.SelectedIndex < 0)
                        {
                            cboScaleParity.SelectedIndex =  (int)scale.Port.Parity;
                        }
                        if (bReplace || cboScaleStopBits.SelectedIndex < 0)
                        {
                            cboScaleStopBits.SelectedIndex = (int)scale.Port.StopBits;
                        }
                        // Digits, tolerances and autodetect change only when the user chose to
                        // replace.
                        if (bReplace)
                        {
                            utScaleDigits.Number   = scale.ScaleDigits;
                        }
                        
                        if (bReplace)
                        {
                            utScaleSteadyTolerance.Number = scale.DefaultSteadyTolerance.ScaleWeight;
                        }
                        if(bReplace)
                        {
                            utScaleTareTolerance.Number = scale.TareTolerance.ScaleWeight;
                        }
                        if (bReplace)
                        {
                            checkScaleAutodetectDigits.Checked = scale.AutodetectScaleDigits;
                        }

                        // A blank port, or text not in the list, focuses the port combo and opens
                        // its list. The first port is picked only when the text is blank.
                        if (cboScalePort.Text.Trim() == "" || cboScalePort.SelectedIndex < 0)
                        {
                            try
                            {
                                this.cboScalePort.Focus();
                                if (cboScalePort.Items.Count > 0 && cboScalePort.Text.Trim() == "")
                                   cboScalePort.SelectedIndex = 0;

                                cboScalePort.DroppedDown = true;
                            }
                            catch { }
                        }
                    }
                }
            }
            catch
            {

            }
        }

        private void checkScaleAutodetectDigits_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Ignored during loading; LoadScaleSettings sets the enabled state itself.
                if(!_ScaleLoading)
                    utScaleDigits.Enabled = !checkScaleAutodetectDigits.Checked;
            }
            catch { }
        }

        /// <summary>
        /// Tests the values on the form without saving them. It disconnects the driver's scale,
        /// copies the controls onto the chosen plugin scale, connects, tares, reports, and
        /// disconnects again.
        /// </summary>
        private void btnTestScale_Click(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                bool bOk = false;
                _Drv.ScaleDisconnect();
                if (cboScale.SelectedIndex > 0)
                {
                    VSerialScale scale = (VSerialScale)_AvailableScales[cboScale.SelectedIndex - 1].Scale;
                    try
                    {
                        // This edits the scale object held in _AvailableScales, so the new values
                        // stay on it in memory after the test.
                        scale.Port.PortName   = cboScalePort.Text;
                        // A parse or cast failure in this block shows one warning and skips the
                        // connection attempt.
                        scale.Port.BaudRate   = int.Parse(cboScaleBaudRate.Text);
                        scale.Port.DataBits   = int.Parse(cboScaleDataBits.Text);
                        scale.Port.Handshake  = (Handshake)cboScaleHandshake.SelectedIndex;
                        scale.Port.Parity     = (Parity)cboScaleParity.SelectedIndex;
                        scale.Port.StopBits   = (StopBits)cboScaleStopBits.SelectedIndex;
                        scale.ScaleDigits   = (int)utScaleDigits.Number;
                        scale.DefaultSteadyTolerance.ScaleWeight = utScaleSteadyTolerance.Number;
                        scale.TareTolerance.ScaleWeight =  utScaleTareTolerance.Number;
                        scale.AutodetectScaleDigits = checkScaleAutodetectDigits.Checked;

                        bOk = true;
                    }
                    catch
                    {
                        System.Windows.Forms.MessageBox.Show(_Translater.GetString("Some settings are not valid"), _Translater.GetString("Warning"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    }
                    if (bOk)
                    {
                        bOk = scale.Connect();

                        if (bOk)
                        {
                            // Success means both the connection and a tare returning Ok.
                            bOk = scale.Tare() == E_TareResult.Ok;

                            if (bOk)
                            {
                                System.Windows.Forms.MessageBox.Show(_Translater.GetString("Connection successful"), _Translater.GetString("Information"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                            }
                            else
                            {
                                System.Windows.Forms.MessageBox.Show(_Translater.GetString("Unable to tare the scale"), _Translater.GetString("Warning"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                            }
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show("Unable to connect the scale", _Translater.GetString("Warning"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        }

                    }
                    // Disconnect runs whether or not the test got as far as connecting.
                    try
                    {
                        scale.Disconnect();
                        scale = null;
                    }
                    catch { }
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show(_Translater.GetString("No scale selected"), _Translater.GetString("Warning"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                }
            }
            catch (Exception pEx)
            {
                System.Windows.Forms.MessageBox.Show(pEx.ToString(), _Translater.GetString("Error"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
            // The wait cursor is reset after the catch, so it is restored on every path.
            this.Cursor = Cursors.Default;
        }

    }
}
