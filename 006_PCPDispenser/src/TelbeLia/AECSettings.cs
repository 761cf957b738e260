using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using VelvoVex;
using ZalbeTro;

namespace TelbeLia
{
    /// <summary>
    /// Defines settings for AEC Driver.
    /// </summary>
    [Serializable()]
    public class AECSettings : AECSupportClass
    {
        /// <summary>
        /// These initial values also act as defaults for XML that lacks an element. XmlSerializer
        /// leaves fields it does not find in the file untouched.
        /// </summary>
        private int _StartStopSpeed = 75;
        private int _AccelerationRamp = 1000;
        private int _DecelerationRamp = 750;
        private int _DefaultBoostTime = 2000;
        private bool _ElevatorEnabled;
        private bool _CanSensorEnabled = true;
        private bool _CupSensorEnabled = true;
        private bool _ValidateReceivedData;
        private bool _AlarmReset;
        private bool _DispenserInStop;
        private bool _UnlockingPumpsEnabled;
        private bool _CupOpenCmd;
        private bool _ElevatorUpCmd;
        private bool _ElevatorDownCmd;
        private bool _ScaleEnable;
        private SerialScalePluginSelector _ScalePlugin;
        private E_SortingMode _FormulationSortingMode = E_SortingMode.Type;
        private E_ElevatorMovementMode _ElevatorMovementMode;
        private E_PCPAvailableDispensingType _DispensingType;
        private E_PCPCombinedDispenseType _CombinedDispensingType;
        private bool _IgnoreGravimetric;
        private E_PCPDispensingTypeOrder _DispensingTypeOrder;
        private int _KeepCombinedMinutes = 120;
        private bool _AllowMultiBoardSimultaneous = true;
        private int _MaxMultiBoardSimultaneousCircuits = 6;
        private double _ElevatorMmDelayOnCanSensor = 3d;
        private bool _ElevatorEncoderEnable;
        private int _ElevatorEncoderTimeOut = 500;
        private bool _ElevatorGoToCmd;

        /// <summary>
        /// The args objects hold the values themselves and are passed to the board driver as they
        /// are. The Write methods only set their BoardIndex before sending.
        /// </summary>
        private AECWriteTimeOutArgs _TimeOut = new AECWriteTimeOutArgs();
        private AECWriteMaxSimultaneousArgs _MaxSimultaneous = new AECWriteMaxSimultaneousArgs();
        private AECWriteElevatorCanSensorDelayArgs _ElevatorCanSensorDelay =
            new AECWriteElevatorCanSensorDelayArgs();
        private List<int> _PumpBoostTime = new List<int>();
        private AECWriteAutoUnlockPumpMaskArgs _AutoUnlockPumpMask =
            new AECWriteAutoUnlockPumpMaskArgs();

        /// <summary>
        /// Create and initialize a AECSettings instance
        /// </summary>
        /// <param name="pParent"></param>
        public AECSettings(AECDispenser pParent)
        {
            try
            {
                // _Parent has to be assigned before the next two steps, because
                // ArrangePumpBoostTimeList and ScalePluginPath both dereference it.
                _Parent = pParent;
                ArrangePumpBoostTimeList();
                _ScalePlugin = new SerialScalePluginSelector();
                _ScalePlugin.PluginPath = ScalePluginPath;
            }
            catch (Exception lEx)
            {
                throw lEx;
            }
        }
        /// <summary>
        /// Add by Serialization
        /// </summary>
        public AECSettings()
        {
        }
        /// <summary>
        /// Gets a string that indicate where serialized XML file are saved.
        /// </summary>
        public string GetXmlFullFileName
        {
            get
            {
                // _Parent must not be null. An instance created by the parameterless constructor
                // throws here.
                return Path.Combine(_Parent.DataPath, "Settings", "AECSettings.xml");
            }
        }
        /// <summary>
        /// Get or Set the sorting mode for all formulations.
        /// </summary>
        public E_SortingMode FormulationSortingMode
        {
            get
            {
                // The parent's value takes priority. Each read overwrites the local field with it,
                // and the local field is used only when there is no parent.
                if (_Parent != null)
                    _FormulationSortingMode = _Parent.FormulationSortingMode;
                return _FormulationSortingMode;
            }
            set
            {
                _FormulationSortingMode = value;
                if (_Parent != null)
                    _Parent.FormulationSortingMode = value;
            }
        }
        /// <summary>
        /// Not persisted and not copied by CloneInfoFrom, so it must be set again after every load
        /// or new instance.
        /// </summary>
        private bool _ForceElevatorEnabled;
        /// <summary>
        /// Set or get true to force elevator enabled bit independently by the software setting.
        /// </summary>
        [XmlIgnore]
        public bool ForceElevatorEnabled
        {
            get { return _ForceElevatorEnabled; }
            set { _ForceElevatorEnabled = value; }
        }
        /// <summary>
        /// Get or Set true to enabled the elevator [default is false].
        /// </summary>
        public bool ElevatorEnabled
        {
            // The value returned here is not simply the stored one. Without a parent it is always
            // false. ForceElevatorEnabled makes it true whatever else is set. Otherwise the stored
            // value is used only when the can sensor or the elevator encoder is enabled and the
            // board is SAET_ARC1216V or SAET_EUR16V. Any other combination reads as false while
            // the stored choice is kept.
            get
            {
                bool lElevatorEnabled = false;
                if (_Parent != null)
                {
                    if (_ForceElevatorEnabled)
                    {
                        lElevatorEnabled = true;
                    }
                    else if (CanSensorEnabled || ElevatorEncoderEnable)
                    {
                        //Elevator is only supported for PCP Dispenser board prototype and ENS prototypes boards.
                        if (_Parent.BoardVersion.BoardType == E_SaetAecBoardType.SAET_ARC1216V ||
                            _Parent.BoardVersion.BoardType == E_SaetAecBoardType.SAET_EUR16V)
                        {
                            lElevatorEnabled = _ElevatorEnabled;
                        }
                    }
                }
                return lElevatorEnabled;
            }
            set { _ElevatorEnabled = value; }
        }
        /// <summary>
        /// Set or get if a scale is connected or no..
        /// </summary>
        public bool ScaleEnable
        {
            get { return _ScaleEnable; }
            set { _ScaleEnable = value; }
        }
        /// <summary>
        /// Set or get the scale selector plugins.
        /// </summary>
        public SerialScalePluginSelector ScalePlugin
        {
            get { return _ScalePlugin; }
            set { _ScalePlugin = value; }
        }
        /// <summary>
        /// Get the sclae selector plugin path.
        /// </summary>
        [XmlIgnore]
        public string ScalePluginPath
        {
            get
            {
                // Only a null DataPath is tolerated. A null _Parent still throws, which is why the
                // property is XmlIgnore.
                return Path.Combine(_Parent.DataPath ?? "", "Settings", "Scales");
            }
        }
        /// <summary>
        /// Set or get the elevator movement mode.
        /// </summary>
        public E_ElevatorMovementMode ElevatorMovementMode
        {
            get { return _ElevatorMovementMode; }
            set { _ElevatorMovementMode = value; }
        }
        /// <summary>
        /// Set or get a value that indicate if dispensing setting mode could dispense single, combined or mixed products.
        /// </summary>
        public E_PCPAvailableDispensingType DispensingType
        {
            get { return _DispensingType; }
            set { _DispensingType = value; }
        }
        /// <summary>
        /// Get or Set the number of minutes to keep the combined settings.
        /// </summary>
        public int KeepCombinedMinutes
        {
            get { return _KeepCombinedMinutes; }
            set { _KeepCombinedMinutes = value; }
        }
        /// <summary>
        /// Set or get the combined dispensing type.
        /// </summary>
        public E_PCPCombinedDispenseType CombinedDispensingType
        {
            get { return _CombinedDispensingType; }
            set { _CombinedDispensingType = value; }
        }
        /// <summary>
        /// Set or get true to indicate that gravimetrical is not used.
        /// </summary>
        public bool IgnoreGravimetric
        {
            get { return _IgnoreGravimetric; }
            set { _IgnoreGravimetric = value; }
        }
        /// <summary>
        /// Set or get the dispensint type order.
        /// </summary>
        public E_PCPDispensingTypeOrder DispensingTypeOrder
        {
            get { return _DispensingTypeOrder; }
            set { _DispensingTypeOrder = value; }
        }
        /// <summary>
        /// Set or get true to allow multi-board simultaneous.
        /// </summary>
        public bool AllowMultiBoardSimultaneous
        {
            // The flag reads as true only when more than one circuit is allowed. A maximum of 0 or
            // 1 reports false even if the stored flag is true.
            get { return _AllowMultiBoardSimultaneous && _MaxMultiBoardSimultaneousCircuits > 1; }
            set { _AllowMultiBoardSimultaneous = value; }
        }
        /// <summary>
        /// Set or get the maximum number of circuits when multi-board simultaneous is allowed.
        /// </summary>
        public int MaxMultiBoardSimultaneousCircuits
        {
            get { return _MaxMultiBoardSimultaneousCircuits; }
            set { _MaxMultiBoardSimultaneousCircuits = value; }
        }
        /// <summary>
        /// Set or get true to indicate that can sensor is enabled.
        /// </summary>
        public bool CanSensorEnabled
        {
            get { return _CanSensorEnabled; }
            set { _CanSensorEnabled = value; }
        }
        /// <summary>
        /// Set or get true to indicate that cup sensor is enabled.
        /// </summary>
        public bool CupSensorEnabled
        {
            get { return _CupSensorEnabled; }
            set { _CupSensorEnabled = value; }
        }

        /// <summary>
        /// Set or get true to enabled valid received data report.
        /// </summary>
        [XmlIgnore]
        public bool ValidateReceivedData
        {
            get { return _ValidateReceivedData; }
            set { _ValidateReceivedData = value; }
        }
        /// <summary>
        /// Set or get true to try to reset active alarm.
        /// </summary>
        [XmlIgnore]
        public bool AlarmReset
        {
            get { return _AlarmReset; }
            set { _AlarmReset = value; }
        }
        /// <summary>
        /// Set or get true to indicate to the board that the stopped dispenser process is running.
        /// </summary>
        [XmlIgnore]
        public bool DispenserInStop
        {
            get { return _DispenserInStop; }
            set { _DispenserInStop = value; }
        }

        /// <summary>
        /// Set or get true to allowed all pumps to keep unlocked after dispensing is complete.
        /// </summary>
        public bool UnlockingPumpsEnabled
        {
            get { return _UnlockingPumpsEnabled; }
            set { _UnlockingPumpsEnabled = value; }
        }

        /// <summary>
        /// Set or get true to set the lifter operation = UP	
        /// If Cup sensor is disabled then this command set the dispenser operation = Pouring
        /// </summary>
        [XmlIgnore]
        public bool CupOpenCmd
        {
            get { return _CupOpenCmd; }
            set { _CupOpenCmd = value; }
        }
        /// <summary>
        /// Set or get true to set the elevator operation = UP
        /// </summary>
        [XmlIgnore]
        public bool ElevatorUpCmd
        {
            get { return _ElevatorUpCmd; }
            set
            {
                _ElevatorUpCmd = value;
                // The Up, Down and GoTo commands are mutually exclusive when set to true, and the
                // last one set wins. Setting one to false leaves the others as they are.
                if (_ElevatorUpCmd)
                {
                    _ElevatorDownCmd = false;
                    _ElevatorGoToCmd = false;
                }
            }
        }
        /// <summary>
        /// Set or get true to set the elevator operation = DOWN	
        /// </summary>
        [XmlIgnore]
        public bool ElevatorDownCmd
        {
            get { return _ElevatorDownCmd; }
            set
            {
                _ElevatorDownCmd = value;
                if (_ElevatorDownCmd)
                {
                    _ElevatorUpCmd = false;
                    _ElevatorGoToCmd = false;
                }
            }
        }
        /// <summary>
        /// Set or get true to indicate that elevator has an Encoder only.
        /// </summary>
        public bool ElevatorEncoderEnable
        {
            get { return _ElevatorEncoderEnable; }
            set { _ElevatorEncoderEnable = value; }
        }

        /// <summary>
        /// Set or get true to set the elevator operation = GO TO
        /// </summary>
        [XmlIgnore]
        public bool ElevatorGoToCmd
        {
            get { return _ElevatorGoToCmd; }
            set
            {
                _ElevatorGoToCmd = value;
                if (_ElevatorGoToCmd)
                {
                    _ElevatorUpCmd = false;
                    _ElevatorDownCmd = false;
                }
            }
        }
        /// <summary>
        /// Set or get the start/stop speed.
        /// </summary>
        public int StartStopSpeed
        {
            get { return _StartStopSpeed; }
            set { _StartStopSpeed = value; }
        }
        /// <summary>
        /// Set or get the Accelleration Ramp
        /// </summary>
        public int AccelerationRamp
        {
            get { return _AccelerationRamp; }
            set { _AccelerationRamp = value; }
        }
        /// <summary>
        /// Set or get the start and stop speed as a percentage of max speed of the pump.
        /// </summary>
        [XmlIgnore]
        public double StartStopSpeedPerc
        {
            get { return _StartStopSpeed * 100.0 / AECDefault.MaxSpeed; }
            // The percentage is relative to AECDefault.MaxSpeed, and the cast truncates toward
            // zero. For example, with a MaxSpeed of 1000, a speed of 75 reads as 7.5, and setting
            // 7.59 stores 75.
            set { _StartStopSpeed = (int)(AECDefault.MaxSpeed * value / 100); }
        }
        /// <summary>
        /// Set or get the Dccelerate Ramp [steps/100msec/sec] 0  65535
        /// </summary>
        public int DecelerationRamp
        {
            get { return _DecelerationRamp; }
            set { _DecelerationRamp = value; }
        }
        /// <summary>
        /// Set or get the Default boost time for the pump.
        /// </summary>
        public int DefaultBoostTime
        {
            get { return _DefaultBoostTime; }
            set { _DefaultBoostTime = value; }
        }
        /// <summary>
        /// Set or get the Cup Timeout that is the wait time to insert the cup inside the lifter.
        /// </summary>
        public int CupTimeOut
        {
            get { return _TimeOut.CupTimeOut; }
            set { _TimeOut.CupTimeOut = value; }
        }
        /// <summary>
        /// Set or get the Elevator Timeout that is the wait time to move the elevator.
        /// </summary>
        public int ElevatorTimeOut
        {
            get { return _TimeOut.ElevatorTimeOut; }
            set { _TimeOut.ElevatorTimeOut = value; }
        }
        /// <summary>
        /// Set or get the maximum number of pumps that dispense at the same time.
        /// </summary>
        public int MaxSimultaneous
        {
            get { return _MaxSimultaneous.MaxSimultaneous; }
            set { _MaxSimultaneous.MaxSimultaneous = value; }
        }
        /// <summary>
        /// Set or get the ElevatorCanSensorDelayperature in hundreds of a second of the delay 
        /// </summary>
        public int ElevatorCanSensorDelay
        {
            get
            {
                return _ElevatorCanSensorDelay.ElevatorCanSensorDelay;
            }
            set
            {
                _ElevatorCanSensorDelay.ElevatorCanSensorDelay = value;
            }
        }
        /// <summary>
        /// Get or set a pumps boost time list.
        /// </summary>
        public int[] PumpBoostTime
        {
            get
            {
                // Reading this property can change the stored list. When the parent's canister
                // count differs from the list length, the list is trimmed or padded first, so the
                // XML written by Save always matches the current canister count.
                if (_Parent != null && _Parent.Canisters != null &&
                    _Parent.Canisters.Count != _PumpBoostTime.Count)
                {
                    ArrangePumpBoostTimeList();
                }
                // Callers get a copy of the list. Changing the returned array has no effect on
                // these settings.
                return _PumpBoostTime.ToArray();
            }
            set
            {
                // The incoming array replaces the list as it is, with no check against the
                // canister count. A null value makes AddRange throw.
                _PumpBoostTime = new List<int>();
                _PumpBoostTime.AddRange(value);
            }
        }
        /// <summary>
        /// Get the PumpBoostTimeList count.
        /// </summary>
        [XmlIgnore]
        public int PumpBoostTimeCount
        {
            get
            {
                return _PumpBoostTime.Count;
            }
        }
        /// <summary>
        /// Get a Pump Boost Time from the list
        /// </summary>
        /// <param name="pPumpNumber">The pump number.</param>
        /// <returns>The pump boost time</returns>
        public int GetPumpBoostTime(int pPumpNumber)
        {
            try
            {
                // Pump numbers start at 1. Pump 1 reads index 0, and pump 0 or a number above the
                // canister count throws. Each call also copies the whole list and may resize it.
                return PumpBoostTime[pPumpNumber - 1];
            }
            catch (Exception lEx)
            {
                throw lEx;
            }
        }
        /// <summary>
        /// Set a Pump Boost value in the list.
        /// </summary>
        /// <param name="pPumpNumber">The pump number.</param>
        /// <param name="pPumpBoostTime">The pump boost time.</param>
        public void SetGetPumpBoostTime(int pPumpNumber, int pPumpBoostTime)
        {
            try
            {
                // The getter returns a copy, so the changed array has to be assigned back through
                // the setter. Writing only into the local array would be lost.
                int[] lPumpBoostTime = PumpBoostTime;
                lPumpBoostTime[pPumpNumber - 1] = pPumpBoostTime;
                PumpBoostTime = lPumpBoostTime;
            }
            catch (Exception lEx)
            {
                throw lEx;
            }
        }
        /// <summary>
        /// Get or set a Flag that indicate the pumps to unlock after finish dispensing
        /// </summary>
        public int AutoUnlockPumpMask
        {
            get
            {
                return _AutoUnlockPumpMask.AutoUnlockPumpMask;
            }
            set
            {
                _AutoUnlockPumpMask.AutoUnlockPumpMask = value;
            }
        }
        /// <summary>
        /// Set or get the elevator mm delay when it activates can sensor.
        /// </summary>
        public double ElevatorMmDelayOnCanSensor
        {
            get { return _ElevatorMmDelayOnCanSensor; }
            set { _ElevatorMmDelayOnCanSensor = value; }
        }
        /// <summary>
        /// Get or Set the Encoder Time out of the elevator.
        /// </summary>
        public int ElevatorEncoderTimeOut
        {
            get { return _ElevatorEncoderTimeOut; }
            set { _ElevatorEncoderTimeOut = value; }
        }
        /// <summary>
        /// Set or get the encoder factor in a can height measure mm/step.
        /// </summary>
        [XmlIgnore]
        public double ElevatorEncoderFactor
        {
            get
            {
                try
                {
                    // This value lives in the parent's can-height settings and is saved with them,
                    // so it is XmlIgnore here. The parent and its CanHeightManagementSettings must
                    // not be null.
                    return _Parent.CanHeightManagementSettings.ElevatorEncoderFactor;
                }
                catch (Exception lEx)
                {
                    throw lEx;
                }
            }
            set
            {
                try
                {
                    _Parent.CanHeightManagementSettings.ElevatorEncoderFactor = value;
                }
                catch (Exception lEx)
                {
                    throw lEx;
                }
            }
        }
        /// <summary>
        /// Set or get the elevator max height mesured in mm.
        /// </summary>
        [XmlIgnore]
        public double ElevatorMaxHeightMm
        {
            get
            {
                try
                {
                    // Stored in the parent's can-height settings like the encoder factor, and
                    // under the same non-null requirement.
                    return _Parent.CanHeightManagementSettings.ElevatorMaxHeightMm;
                }
                catch (Exception lEx)
                {
                    throw lEx;
                }
            }
            set
            {
                try
                {
                    _Parent.CanHeightManagementSettings.ElevatorMaxHeightMm = value;
                }
                catch (Exception lEx)
                {
                    throw lEx;
                }
            }
        }
        /// <summary>
        /// Convert step to mm.
        /// </summary>
        /// <param name="pSteps">Setps to convert.</param>
        /// <returns>Return a value in mm of a step.</returns>
        public double ElevatorStepsToMm(int pSteps)
        {
            try
            {
                // These conversions are delegated to the can-height settings and need the same
                // non-null parent.
                return _Parent.CanHeightManagementSettings.ElevatorStepsToMm(pSteps);
            }
            catch (Exception lEx)
            {
                throw lEx;
            }
        }
        /// <summary>
        /// Convert a mm to step values.
        /// </summary>
        /// <param name="pMm">The mm values to convert into steps</param>
        /// <param name="pUseDirectionOffset">Indicates to use or not use the offset for up or down movement.</param>
        /// <returns>Return a steps value of mm.</returns>
        public int ElevatorMmToSteps(double pMm, bool pUseDirectionOffset)
        {
            try
            {
                return _Parent.CanHeightManagementSettings.ElevatorMmToSteps(pMm, pUseDirectionOffset);
            }
            catch (Exception lEx)
            {
                throw lEx;
            }
        }
        /// <summary>
        /// Convert a mm to step values.
        /// </summary>
        /// <param name="pMm">The mm values to convert into steps</param>
        /// <returns>Return a steps value of mm.</returns>
        public int ElevatorMmToSteps(double pMm)
        {
            try
            {
                return _Parent.CanHeightManagementSettings.ElevatorMmToSteps(pMm);
            }
            catch (Exception lEx)
            {
                throw lEx;
            }
        }

        /// <summary>
        /// Arrange a list of pump boost time with place holders of empty pumps
        /// </summary>
        public void ArrangePumpBoostTimeList()
        {
            try
            {
                // _Parent must not be null here. The constructor depends on this by setting
                // _Parent first.
                if (_Parent.Canisters != null)
                {
                    int lCountOfCans = _Parent.Canisters.Count;
                    // The list is trimmed from the end and padded with zeros so it has exactly one
                    // entry per canister. For example, with 3 canisters [10,20,30,40,50] becomes
                    // [10,20,30] and [10] becomes [10,0,0]. When the canisters are null the list
                    // is cleared.
                    while (lCountOfCans < _PumpBoostTime.Count)
                    {
                        _PumpBoostTime.RemoveAt(_PumpBoostTime.Count - 1);
                    }
                    while (lCountOfCans > _PumpBoostTime.Count)
                    {
                        _PumpBoostTime.Add(0);
                    }
                }
                else
                {
                    _PumpBoostTime.Clear();
                }
            }
            catch (Exception lEx)
            {
                throw lEx;
            }
        }
        /// <summary>
        /// Load a settings xml file ans deserielize into this object.
        /// </summary>
        /// <returns></returns>
        public bool Load()
        {
            bool lResult = false;
            try
            {
                // Any exception from this point is swallowed. If the read or deserialization
                // fails, lResult stays false. A failure in the can-height step comes after lResult
                // is already true, so Load still reports true in that case.
                try
                {
                    if (File.Exists(GetXmlFullFileName))
                    {
                        XmlSerializer lXmlSerializer = new XmlSerializer(typeof(AECSettings));
                        System.IO.TextReader lTextReader = new StreamReader(GetXmlFullFileName);
                        AECSettings lObject = (AECSettings)lXmlSerializer.Deserialize(lTextReader);
                        lTextReader.Close();
                        CloneInfoFrom(lObject);
                        lObject = null;
                        lResult = true;
                    }
                    else 
                    {
                        // When no file exists the current values are kept as defaults. Only the
                        // scale plugin is ensured and its path refreshed, and the call counts as a
                        // success.
                        if (_ScalePlugin == null)
                            _ScalePlugin = new SerialScalePluginSelector();
                        _ScalePlugin.PluginPath = ScalePluginPath;
                        lResult = true;
                    }
                    // IsSupported is computed from the settings just loaded before the can-height
                    // settings load their own file.
                    if (_Parent != null && _Parent.CanHeightManagementSettings != null)
                    {
                        SetCanHeightIsSupported();
                        _Parent.CanHeightManagementSettings.Load();
                    }
                }
                catch
                {
                }
            }
            catch
            {
                lResult = false;
            }
            return lResult;
        }
        /// <summary>
        /// Serialize and save this object into a xml file.
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            bool lResult = false;
            try
            {
                if (_Parent != null && GetXmlFullFileName != "")
                {
                    // Creates the Settings folder on first save so the StreamWriter can open the
                    // file.
                    if (!Directory.Exists(Path.Combine(_Parent.DataPath, "Settings")))
                    {
                        Directory.CreateDirectory(Path.Combine(_Parent.DataPath, "Settings"));
                    }
                    XmlSerializer lsXmlSerializer = new XmlSerializer(typeof(AECSettings));
                    // The file is overwritten in full. XmlSerializer writes every public
                    // read/write property that is not XmlIgnore, using the getter values.
                    // ElevatorEnabled, AllowMultiBoardSimultaneous and PumpBoostTime are therefore
                    // stored as their effective values.
                    System.IO.TextWriter ltextWriter = new StreamWriter(GetXmlFullFileName);
                    lsXmlSerializer.Serialize(ltextWriter, this);
                    ltextWriter.Close();
                    // The overall result follows the can-height settings save once this file has
                    // been written.
                    if (_Parent != null && _Parent.CanHeightManagementSettings != null)
                    {
                        lResult = _Parent.CanHeightManagementSettings.Save();
                    }
                    else
                    {
                        lResult = true;
                    }
                }
            }
            catch
            {
                lResult = false;
            }
            return lResult;
        }
        /// <summary>
        /// Clone the properties from this object.
        /// </summary>
        /// <param name="pSource"></param>
        public void CloneInfoFrom(AECSettings pSource)
        {
            try
            {
                _CanSensorEnabled = pSource.CanSensorEnabled;
                _CupSensorEnabled = pSource.CupSensorEnabled;
                // This copies the raw field rather than the ElevatorEnabled getter. The source
                // comes from deserialization and has no parent, so its getter would always return
                // false. Reading the field keeps the user's choice across a Load.
                _ElevatorEnabled = pSource._ElevatorEnabled;
                // ValidateReceivedData, AlarmReset, DispenserInStop, CupOpenCmd and the elevator
                // Up/Down commands are XmlIgnore. A deserialized source holds only their initial
                // false values, so Load clears these runtime flags on this instance.
                _ValidateReceivedData = pSource.ValidateReceivedData;
                _AlarmReset = pSource.AlarmReset;
                _DispenserInStop = pSource.DispenserInStop;
                _UnlockingPumpsEnabled = pSource.UnlockingPumpsEnabled;
                _CupOpenCmd = pSource.CupOpenCmd;
                _ElevatorUpCmd = pSource.ElevatorUpCmd;
                _ElevatorDownCmd = pSource.ElevatorDownCmd;
                _StartStopSpeed = pSource._StartStopSpeed;
                _AccelerationRamp = pSource._AccelerationRamp;
                _DefaultBoostTime = pSource._DefaultBoostTime;
                _DecelerationRamp = pSource._DecelerationRamp;
                _TimeOut.ElevatorTimeOut = pSource.ElevatorTimeOut;
                _TimeOut.CupTimeOut = pSource.CupTimeOut;
                _MaxSimultaneous.MaxSimultaneous = pSource.MaxSimultaneous;
                // The can sensor delay args, the boost time list, the auto unlock mask args and
                // the scale plugin are taken by reference. After this call the source and this
                // instance share them, unlike the timeout and max simultaneous values, which are
                // copied into this instance's own args objects.
                _ElevatorCanSensorDelay = pSource._ElevatorCanSensorDelay;
                // The list is adopted with the length it had in the file. It is only resized to
                // the current canister count the next time the PumpBoostTime getter runs.
                _PumpBoostTime = pSource._PumpBoostTime;
                _AutoUnlockPumpMask = pSource._AutoUnlockPumpMask;
                // This assignment goes through the property, so the value is also pushed to the
                // parent. The parentless source returns its own field here.
                FormulationSortingMode = pSource.FormulationSortingMode;
                ScaleEnable = pSource.ScaleEnable;
                _ScalePlugin = pSource._ScalePlugin;
                if (_ScalePlugin == null)
                    _ScalePlugin = new SerialScalePluginSelector();
                // The plugin path is rebuilt from this instance's parent. The deserialized copy
                // has no parent to derive it from.
                _ScalePlugin.PluginPath = ScalePluginPath;
                _ElevatorMovementMode = pSource._ElevatorMovementMode;
                _DispensingType = pSource._DispensingType;
                _KeepCombinedMinutes = pSource._KeepCombinedMinutes;
                _CombinedDispensingType = pSource._CombinedDispensingType;
                _IgnoreGravimetric = pSource._IgnoreGravimetric;
                _DispensingTypeOrder = pSource._DispensingTypeOrder;
                _AllowMultiBoardSimultaneous = pSource._AllowMultiBoardSimultaneous;
                _MaxMultiBoardSimultaneousCircuits = pSource._MaxMultiBoardSimultaneousCircuits;
                _ElevatorMmDelayOnCanSensor = pSource._ElevatorMmDelayOnCanSensor;
                _ElevatorEncoderEnable = pSource._ElevatorEncoderEnable;
                _ElevatorEncoderTimeOut = pSource._ElevatorEncoderTimeOut;
            }
            catch (Exception lEx)
            {
                throw lEx;
            }
        }
        /// <summary>
        /// Write system dispensing state to the board.
        /// </summary>
        /// <param name="pBoardIndex">Board index or multi-boards hiding board [exh: GVSM with 2 Dynamics 8]</param>
        /// <returns>An AECCmdResult</returns>
        public AECCmdResult WriteSettingsControlWord(int pBoardIndex)
        {
            if (pBoardIndex >= 0)
            {
                AECCmdResult lResult = new AECCmdResult();
                if (Parent != null)
                {
                    try
                    {
                        AECWriteSettingsControlWordArgs lAECWriteSettingsControlWordArgs = new AECWriteSettingsControlWordArgs();
                        // Cup and elevator commands and the encoder enable bit go only to board 0.
                        // Every other board index receives false for them. The flags written after
                        // this block are sent to every board.
                        if (pBoardIndex == 0)
                        {
                            lAECWriteSettingsControlWordArgs.SettingsControlWordFlag[(int)E_AECSettingsControlWord.CupOpenCmd] = _CupOpenCmd;
                            lAECWriteSettingsControlWordArgs.SettingsControlWordFlag[(int)E_AECSettingsControlWord.ElevatorDown] = _ElevatorDownCmd;
                            lAECWriteSettingsControlWordArgs.SettingsControlWordFlag[(int)E_AECSettingsControlWord.ElevatorUp] = _ElevatorUpCmd;
                            lAECWriteSettingsControlWordArgs.SettingsControlWordFlag[(int)E_AECSettingsControlWord.ElevatorEncoderEnable] = _ElevatorEncoderEnable;
                            lAECWriteSettingsControlWordArgs.SettingsControlWordFlag[(int)E_AECSettingsControlWord.ElevatorGoToCmd] = _ElevatorGoToCmd;
                        }
                        else
                        {
                            lAECWriteSettingsControlWordArgs.SettingsControlWordFlag[(int)E_AECSettingsControlWord.CupOpenCmd] = false;
                            lAECWriteSettingsControlWordArgs.SettingsControlWordFlag[(int)E_AECSettingsControlWord.ElevatorDown] = false;
                            lAECWriteSettingsControlWordArgs.SettingsControlWordFlag[(int)E_AECSettingsControlWord.ElevatorUp] = false;
                            lAECWriteSettingsControlWordArgs.SettingsControlWordFlag[(int)E_AECSettingsControlWord.ElevatorEncoderEnable] = false;
                            lAECWriteSettingsControlWordArgs.SettingsControlWordFlag[(int)E_AECSettingsControlWord.ElevatorGoToCmd] = false;
                        }
                        lAECWriteSettingsControlWordArgs.SettingsControlWordFlag[(int)E_AECSettingsControlWord.AlarmReset] = _AlarmReset;
                        lAECWriteSettingsControlWordArgs.SettingsControlWordFlag[(int)E_AECSettingsControlWord.CupSensorEnabled] = _CupSensorEnabled;
                        lAECWriteSettingsControlWordArgs.SettingsControlWordFlag[(int)E_AECSettingsControlWord.DispenserInStopped] = _DispenserInStop;
                        lAECWriteSettingsControlWordArgs.SettingsControlWordFlag[(int)E_AECSettingsControlWord.UnlockPumpsAfterCompletation] = _UnlockingPumpsEnabled;
                        lAECWriteSettingsControlWordArgs.SettingsControlWordFlag[(int)E_AECSettingsControlWord.ValidateReceivedData] = _ValidateReceivedData;
                        lAECWriteSettingsControlWordArgs.SetFlag(E_AECSettingsControlWord.CanSensorEnabled, _CanSensorEnabled);
                        lAECWriteSettingsControlWordArgs.BoardIndex = pBoardIndex;
                        lResult = Parent.BoardCmdDrv.WriteSettingsControlWord(lAECWriteSettingsControlWordArgs);
                    }
                    catch (Exception ex)
                    {
                        lResult.eResult = E_MessageResult.FailForRunTimeError;
                        lResult.RunTimeException = ex;
                    }
                }
                else
                {
                    lResult.eResult = E_MessageResult.NoDriver;
                }
                return lResult;
            }
            // A negative board index means all boards. The overload without parameters calls back
            // into this method once for each index from 0 to SPDrv.Count - 1.
            return WriteSettingsControlWord();
        }
        /// <summary>
        /// Write the boost time to all pumps of a system.
        /// </summary>
        /// <param name="pBoardIndex">Specify all only or a single board.</param>
        /// <returns>An AECCmdResult.</returns>
        public AECCmdResult WritePumpsBoostTime(int pBoardIndex)
        {
            AECCmdResult lResult = new AECCmdResult();
            if (Parent != null)
            {
                // Boost times are written only for MSM01 boards. Every other board type reports
                // Success without sending anything.
                if (Parent.BoardVersion.BoardType == E_SaetAecBoardType.MSM01)
                {
                    try
                    {
                        AECWritePumpsBoostTimeArgs lAECWritePumpsBoostTimeArgs = new AECWritePumpsBoostTimeArgs();
                        int lPumpNumber = 1;
                        // Board k takes list entries 16k through 16k+15 and sends them as pump
                        // numbers 1 to 16. For example, board 1 sends entries 16..31 as pumps
                        // 1..16. Entries past the end of the list are not set in the args.
                        // pBoardIndex is expected to be 0 or more.
                        for (int lIndexPump = 16 * pBoardIndex; lIndexPump < (16 * pBoardIndex) + 16; lIndexPump++)
                        {
                            if (lIndexPump < _PumpBoostTime.Count)
                            {
                                lAECWritePumpsBoostTimeArgs.SetPumpBoostTime(lPumpNumber, _PumpBoostTime[lIndexPump]);
                            }
                            lPumpNumber++;
                        }
                        lAECWritePumpsBoostTimeArgs.BoardIndex = pBoardIndex;
                        lResult = Parent.BoardCmdDrv.WritePumpsBoostTime(lAECWritePumpsBoostTimeArgs);
                    }
                    catch (Exception ex)
                    {
                        lResult.eResult = E_MessageResult.FailForRunTimeError;
                        lResult.RunTimeException = ex;
                    }
                }
                else
                {
                    lResult.eResult = E_MessageResult.Success;
                }
            }
            else
            {
                lResult.eResult = E_MessageResult.NoDriver;
            }
            return lResult;
        }
        /// <summary>
        /// Write the auto unlock pump mask to the board.
        /// </summary>
        /// <returns>An AECCmdResult.</returns>
        AECCmdResult WriteAECAutoUnlockPumpMask(int pBoardIndex)
        {
            AECCmdResult lResult = new AECCmdResult();
            if (Parent != null)
            {
                try
                {
                    // BoardIndex is written onto the stored args object itself, so it keeps the
                    // last index used after the call.
                    _AutoUnlockPumpMask.BoardIndex = pBoardIndex;
                    lResult = Parent.BoardCmdDrv.WriteAECAutoUnlockPumpMask(_AutoUnlockPumpMask);
                }
                catch (Exception ex)
                {
                    lResult.eResult = E_MessageResult.FailForRunTimeError;
                    lResult.RunTimeException = ex;
                }
            }
            else
            {
                lResult.eResult = E_MessageResult.NoDriver;
            }
            return lResult;
        }

        /// <summary>
        /// Write the elevator can sensor delay to the board.
        /// </summary>
        /// <param name="pBoardIndex">Only single board support</param>
        /// <returns>And AECCmdResult.</returns>
        public AECCmdResult WriteElevatorCanSensorDelay(int pBoardIndex)
        {
            AECCmdResult lResult = new AECCmdResult();
            if (Parent != null)
            {
                try
                {
                    _ElevatorCanSensorDelay.BoardIndex = pBoardIndex;
                    lResult = Parent.BoardCmdDrv.WriteElevatorCanSensorDelay(_ElevatorCanSensorDelay);
                }
                catch (Exception ex)
                {
                    lResult.eResult = E_MessageResult.FailForRunTimeError;
                    lResult.RunTimeException = ex;
                }
            }
            else
            {
                lResult.eResult = E_MessageResult.NoDriver;
            }
            return lResult;
        }
        /// <summary>
        /// Write the maximum simultaneous pumps dispense at the same time.
        /// </summary>
        /// <param name="pBoardIndex">Negative value indicate multi-boards.</param>
        /// <returns>And AECCmdResult.</returns>
        public AECCmdResult WriteMaxSimultaneous(int pBoardIndex)
        {
            AECCmdResult lResult = new AECCmdResult();
            if (Parent != null)
            {
                try
                {
                    // A negative pBoardIndex addresses all boards. The value stays stored on the
                    // shared args object.
                    _MaxSimultaneous.BoardIndex = pBoardIndex;
                    lResult = Parent.BoardCmdDrv.WriteMaxSimultaneous(_MaxSimultaneous);
                }
                catch (Exception ex)
                {
                    lResult.eResult = E_MessageResult.FailForRunTimeError;
                    lResult.RunTimeException = ex;
                }
            }
            else
            {
                lResult.eResult = E_MessageResult.NoDriver;
            }
            return lResult;
        }
        /// <summary>
        /// Write time out to the board.
        /// </summary>
        /// <param name="pBoardIndex">Array index of the board.</param>
        /// <returns>An AECCmdResult.</returns>
        public AECCmdResult WriteTimeOut(int pBoardIndex)
        {
            AECCmdResult lResult = new AECCmdResult();
            if (Parent != null)
            {
                try
                {
                    // The same args object that holds CupTimeOut and ElevatorTimeOut is sent, so
                    // the values set through those properties are what the board receives.
                    _TimeOut.BoardIndex = pBoardIndex;
                    lResult = Parent.BoardCmdDrv.WriteTimeOut(_TimeOut);
                }
                catch (Exception ex)
                {
                    lResult.eResult = E_MessageResult.FailForRunTimeError;
                    lResult.RunTimeException = ex;
                }
            }
            else
            {
                lResult.eResult = E_MessageResult.NoDriver;
            }
            return lResult;
        }
        /// <summary>
        /// Write the Dccelerate Ramp to board and default boost time.
        /// </summary>
        /// <returns>And AECCmdResult.</returns>
        AECCmdResult WriteAECDecelerationRampDefaultBoostTime(int pBoardIndex)
        {
            AECCmdResult lResult = new AECCmdResult();
            if (Parent != null)
            {
                try
                {
                    AECWriteDecelerationRampDefaultBoostTimeArgs lAECWritePumpsSettingsArgs =
                        new AECWriteDecelerationRampDefaultBoostTimeArgs();
                    lAECWritePumpsSettingsArgs.BoardIndex = pBoardIndex;
                    lAECWritePumpsSettingsArgs.DecelerationRamp = _DecelerationRamp;
                    lAECWritePumpsSettingsArgs.DefaultBoostTime = _DefaultBoostTime;
                    lResult = Parent.BoardCmdDrv.WriteAECDecelerationRampDefaultBoostTime(lAECWritePumpsSettingsArgs);
                }
                catch (Exception ex)
                {
                    lResult.eResult = E_MessageResult.FailForRunTimeError;
                    lResult.RunTimeException = ex;
                }
            }
            else
            {
                lResult.eResult = E_MessageResult.NoDriver;
            }
            return lResult;
        }

        /// <summary>
        /// Write the Accelleration Ramp and start stop speed to the board.
        /// </summary>
        /// <returns>And AECCmdResult.</returns>
        AECCmdResult WriteAECAccelerationRampStartStopSpeed(int pBoardIndex)
        {
            AECCmdResult lResult = new AECCmdResult();
            if (Parent != null)
            {
                try
                {
                    AECWriteAccelerationRampStartStopSpeedArgs lAECWritePumpsSettingsArgs =
                        new AECWriteAccelerationRampStartStopSpeedArgs();
                    lAECWritePumpsSettingsArgs.BoardIndex = pBoardIndex;
                    lAECWritePumpsSettingsArgs.AccelerationRamp = _AccelerationRamp;
                    lAECWritePumpsSettingsArgs.StartStopSpeed = _StartStopSpeed;
                    lResult = Parent.BoardCmdDrv.WriteAECAccelerationRampStartStopSpeed(lAECWritePumpsSettingsArgs);
                }
                catch (Exception ex)
                {
                    lResult.eResult = E_MessageResult.FailForRunTimeError;
                    lResult.RunTimeException = ex;
                }
            }
            else
            {
                lResult.eResult = E_MessageResult.NoDriver;
            }
            return lResult;
        }
        /// <summary>
        /// Write ramps and startstop speed to the board.
        /// </summary>
        /// <param name="pBoardIndex">Array index of the board.</param>
        /// <returns>And AECCmdResult.</returns>
        AECCmdResult WriteSAETRampsStartStopSpeed(int pBoardIndex)
        {
            AECCmdResult lResult = new AECCmdResult();
            if (Parent != null)
            {
                try
                {
                    SAETWriteRampsStartStopSpeedArgs lSAETWritePumpsSettingsArgs =
                        new SAETWriteRampsStartStopSpeedArgs();
                    lSAETWritePumpsSettingsArgs.BoardIndex = pBoardIndex;
                    lSAETWritePumpsSettingsArgs.AccelerationRamp = _AccelerationRamp;
                    lSAETWritePumpsSettingsArgs.StartStopSpeed = _StartStopSpeed;
                    lSAETWritePumpsSettingsArgs.DecelerationRamp = _DecelerationRamp;
                    lResult = Parent.BoardCmdDrv.WriteSAETRampsStartStopSpeed(lSAETWritePumpsSettingsArgs);
                }
                catch (Exception ex)
                {
                    lResult.eResult = E_MessageResult.FailForRunTimeError;
                    lResult.RunTimeException = ex;
                }
            }
            else
            {
                lResult.eResult = E_MessageResult.NoDriver;
            }
            return lResult;
        }
        /// <summary>
        /// Write default boost time to the board.
        /// </summary>
        /// <param name="pBoardIndex">Array index of the board.</param>
        /// <returns>An AECCmdResult.</returns>
        AECCmdResult WriteSAETDefaultBoostTime(int pBoardIndex)
        {
            AECCmdResult lResult = new AECCmdResult();
            if (Parent != null)
            {
                try
                {
                    SAETWriteDefaultBoostTimeArgs lSAETWritePumpsSettingsArgs =
                        new SAETWriteDefaultBoostTimeArgs();
                    lSAETWritePumpsSettingsArgs.BoardIndex = pBoardIndex;
                    lSAETWritePumpsSettingsArgs.DefaultBoostTime = _DefaultBoostTime;
                    lResult = Parent.BoardCmdDrv.WriteSAETDefaultBoostTime(lSAETWritePumpsSettingsArgs);
                }
                catch (Exception ex)
                {
                    lResult.eResult = E_MessageResult.FailForRunTimeError;
                    lResult.RunTimeException = ex;
                }
            }
            else
            {
                lResult.eResult = E_MessageResult.NoDriver;
            }
            return lResult;
        }
        /// <summary>
        /// Write system dispensing state to the board.
        /// </summary>
        /// <returns>An AECCmdResult</returns>
        public AECCmdResult WriteSettingsControlWord()
        {
            AECCmdResult lResult = new AECCmdResult();
            if (Parent != null)
            {
                try
                {
                    lResult.eResult = E_MessageResult.Success;
                    // The loop stops at the first board that does not return Success. With no
                    // boards the result stays Success and nothing is sent.
                    for (int lIndexBoard = 0; lIndexBoard < _Parent.BoardCmdDrv.SPDrv.Count && lResult.eResult == E_MessageResult.Success; lIndexBoard++)
                    {
                        lResult = WriteSettingsControlWord(lIndexBoard);
                    }
                    // AlarmReset is sent once and then cleared, even when a board write failed or
                    // no board exists. Later control word writes therefore send false unless it is
                    // set again.
                    _AlarmReset = false;
                    // This runs after the writes so IsSupported follows the elevator and encoder
                    // flags that were just sent.
                    SetCanHeightIsSupported();
                }
                catch (Exception ex)
                {
                    lResult.eResult = E_MessageResult.FailForRunTimeError;
                    lResult.RunTimeException = ex;
                }
            }
            else
            {
                lResult.eResult = E_MessageResult.NoDriver;
            }
            return lResult;
        }

        private void SetCanHeightIsSupported()
        {
            try
            {
                if (_Parent != null && _Parent.CanHeightManagementSettings != null)
                {
                    // Can-height management counts as supported only with the elevator effectively
                    // enabled, the encoder enabled and a defined movement mode. Any exception is
                    // ignored and the previous value is kept.
                    _Parent.CanHeightManagementSettings.IsSupported =
                        ElevatorEnabled && ElevatorEncoderEnable &&
                        ElevatorMovementMode != E_ElevatorMovementMode.NotDefined;
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Write the boost times of pumps to all boards.
        /// </summary>
        /// <returns>An AECCmdResult.</returns>
        public AECCmdResult WritePumpsBoostTime()
        {
            AECCmdResult lResult = new AECCmdResult();
            if (Parent != null)
            {
                try
                {
                    lResult.eResult = E_MessageResult.Success;
                    // Same rule as above: the loop stops at the first failing board, and with no
                    // boards the result is Success.
                    for (int lIndexBoard = 0; lIndexBoard < _Parent.BoardCmdDrv.SPDrv.Count && lResult.eResult == E_MessageResult.Success; lIndexBoard++)
                    {
                        lResult = WritePumpsBoostTime(lIndexBoard);
                    }
                }
                catch (Exception ex)
                {
                    lResult.eResult = E_MessageResult.FailForRunTimeError;
                    lResult.RunTimeException = ex;
                }
            }
            else
            {
                lResult.eResult = E_MessageResult.NoDriver;
            }
            return lResult;
        }
        /// <summary>
        /// Write the auto unlock pump mask to the board.
        /// </summary>
        /// <returns>An AECCmdResult.</returns>
        AECCmdResult WriteAECAutoUnlockPumpMask()
        {
            // -1 is passed so the write applies to all boards, the same convention as
            // WriteMaxSimultaneous.
            return WriteAECAutoUnlockPumpMask(-1);
        }
        /// <summary>
        /// Write the elevator can sensor delay to the board.
        /// </summary>
        /// <returns>And AECCmdResult.</returns>
        public AECCmdResult WriteElevatorCanSensorDelay()
        {
            // The can sensor delay is only written to board 0.
            return WriteElevatorCanSensorDelay(0);
        }
        /// <summary>
        /// Write the maximum simultaneous pumps dispense at the same time.
        /// </summary>
        /// <returns>And AECCmdResult.</returns>
        public AECCmdResult WriteMaxSimultaneous()
        {
            // -1 is the multi-board index.
            return WriteMaxSimultaneous(-1);
        }
        /// <summary>
        /// Write time out to the board.
        /// </summary>
        /// <returns>An AECCmdResult.</returns>
        public AECCmdResult WriteTimeOut()
        {
            // Timeouts are only written to board 0.
            return WriteTimeOut(0);
        }
        /// <summary>
        /// Write the Dccelerate Ramp to board and default boost time.
        /// </summary>
        /// <returns>And AECCmdResult.</returns>
        AECCmdResult WriteAECDecelerationRampDefaultBoostTime()
        {
            // -1 is passed so the write applies to all boards.
            return WriteAECDecelerationRampDefaultBoostTime(-1);
        }
        /// <summary>
        /// Write the Accelleration Ramp and start stop speed to the board.
        /// </summary>
        /// <returns>And AECCmdResult.</returns>
        AECCmdResult WriteAECAccelerationRampStartStopSpeed()
        {
            return WriteAECAccelerationRampStartStopSpeed(-1);
        }
        /// <summary>
        /// Write ramps and startstop speed to the board.
        /// </summary>
        /// <returns>And AECCmdResult.</returns>
        AECCmdResult WriteSAETRampsStartStopSpeed()
        {
            return WriteSAETRampsStartStopSpeed(-1);
        }
        /// <summary>
        /// Write default boost time to the board.
        /// </summary>
        /// <returns>An AECCmdResult.</returns>
        AECCmdResult WriteSAETDefaultBoostTime()
        {
            return WriteSAETDefaultBoostTime(-1);
        }
        /// <summary>
        /// Write all pump setting to the board.
        /// </summary>
        /// <returns>An AECCmdResult.</returns>
        public AECCmdResult WritePumpsSettings()
        {
            AECCmdResult lResult = new AECCmdResult();
            if (Parent != null)
            {
                try
                {
                    // Board types not listed here send nothing and return the newly built
                    // AECCmdResult as it is. Each case stops at the first step that does not
                    // return Success.
                    switch (_Parent.BoardVersion.BoardType)
                    {
                        case E_SaetAecBoardType.SAET_ARC1216V:
                        case E_SaetAecBoardType.SAET_EUR16V:
                        case E_SaetAecBoardType.SAET_PCPPumpDriver:
                            {
                                // SAET boards take both ramps and the start/stop speed in one
                                // command, then the default boost time.
                                lResult = WriteSAETRampsStartStopSpeed();
                                if (lResult.eResult == E_MessageResult.Success)
                                {
                                    lResult = WriteSAETDefaultBoostTime();
                                }
                            } break;
                        case E_SaetAecBoardType.SMSW01_2:
                        case E_SaetAecBoardType.SMSW03:
                        case E_SaetAecBoardType.MSM01:
                            {
                                // AEC boards pair the deceleration ramp with the default boost
                                // time and the acceleration ramp with the start/stop speed. The
                                // auto unlock mask is sent after both.
                                lResult = WriteAECDecelerationRampDefaultBoostTime();
                                if (lResult.eResult == E_MessageResult.Success)
                                {
                                    lResult = WriteAECAccelerationRampStartStopSpeed();
                                }
                                if (lResult.eResult == E_MessageResult.Success)
                                {
                                    lResult = WriteAECAutoUnlockPumpMask();
                                }
                            } break;
                    }
                }
                catch (Exception ex)
                {
                    lResult.eResult = E_MessageResult.FailForRunTimeError;
                    lResult.RunTimeException = ex;
                }
            }
            else
            {
                lResult.eResult = E_MessageResult.NoDriver;
            }
            return lResult;
        }
        /// <summary>
        /// Write the elevator encoder settings to the board.
        /// </summary>
        /// <returns>An AECCmdResult.</returns>
        public AECCmdResult WriteElevatorEncoderSettings()
        {
            AECCmdResult lResult = new AECCmdResult();
            if (Parent != null)
            {
                try
                {
                    // The timeout is sent first, then the maximum height and the can sensor delay,
                    // both converted from mm to steps without the direction offset. Each write
                    // runs only if the one before it succeeded. This needs
                    // _Parent.CanHeightManagementSettings to be non-null.
                    lResult = Parent.BoardCmdDrv.WriteElevatorEncoderTimeOut(_ElevatorEncoderTimeOut);
                    if (lResult.eResult == E_MessageResult.Success)
                    {
                        lResult = Parent.BoardCmdDrv.WriteElevatorMaxHeightSteps(
                            ElevatorMmToSteps(_Parent.CanHeightManagementSettings.ElevatorMaxHeightMm));
                        if (lResult.eResult == E_MessageResult.Success)
                        {
                            lResult = Parent.BoardCmdDrv.WriteElevatorStepsDelayOnCanSensor(
                                ElevatorMmToSteps(_ElevatorMmDelayOnCanSensor));
                        }
                    }
                }
                catch (Exception ex)
                {
                    lResult.eResult = E_MessageResult.FailForRunTimeError;
                    lResult.RunTimeException = ex;
                }
            }
            else
            {
                lResult.eResult = E_MessageResult.NoDriver;
            }
            return lResult;
        }
        /// <summary>
        /// Write all the settings to the board.
        /// </summary>
        /// <returns>An AECCmdResult.</returns>
        public AECCmdResult WriteAll()
        {
            AECCmdResult lResult = new AECCmdResult();
            if (Parent != null)
            {
                try
                {
                    // The steps run in this order, and each runs only if the previous one returned
                    // Success. The result of the first failing step is returned. The control word
                    // goes first and clears AlarmReset as part of it.
                    lResult = WriteSettingsControlWord();
                    if (lResult.eResult == E_MessageResult.Success)
                    {
                        lResult = WritePumpsSettings();
                    }
                    if (lResult.eResult == E_MessageResult.Success)
                    {
                        lResult = WriteElevatorCanSensorDelay();
                    }
                    if (lResult.eResult == E_MessageResult.Success)
                    {
                        lResult = WriteMaxSimultaneous();
                    }
                    if (lResult.eResult == E_MessageResult.Success)
                    {
                        lResult = WritePumpsBoostTime();
                    }
                    if (lResult.eResult == E_MessageResult.Success)
                    {
                        lResult = WriteTimeOut();
                    }
                    // Encoder settings are written only when the elevator encoder is enabled,
                    // because they depend on the mm-to-step conversion.
                    if (lResult.eResult == E_MessageResult.Success && _ElevatorEncoderEnable)
                    {
                        lResult = WriteElevatorEncoderSettings();
                    }
                }
                catch (Exception ex)
                {
                    lResult.eResult = E_MessageResult.FailForRunTimeError;
                    lResult.RunTimeException = ex;
                }
            }
            else
            {
                lResult.eResult = E_MessageResult.NoDriver;
            }
            return lResult;
        }
    }
}
