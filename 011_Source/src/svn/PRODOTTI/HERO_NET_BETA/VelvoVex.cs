/*
 * Holds the quantities a dispensing run works with and the rules that link them: a canister's
 * capacity, level, minimum and pump rate; tolerance limits; a formula component's requested and
 * dispensed amounts; and per-dispenser shares of a component. Requested amounts are kept in both
 * millilitres and grams, linked by the Sw factor, and the sign is stored once in a separate flag.
 * When a component spans several canisters, dispensed totals are summed from the canisters on
 * read, and the first canister takes the remainder on write. Every tolerance check goes through
 * DispensingTolerance.GetToleranceG, and the ValidateData methods replace non-positive settings
 * with defaults.
 */
using System;
using System.Collections.Generic;
using HERO_UnitText;
using SelbeBex;
using System.Windows.Forms;
using HERO_Translater;

namespace VelvoVex
{
    #region CanisterExternalData

    /// <summary>
    /// Controlled Outside Information Of A Canister
    /// </summary>
    [Serializable]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None),
     System.Runtime.InteropServices.Guid("AD662AE8-E51A-69C7-922E-E7217894F938")]
    public class CanisterExternalData : ComCanisterExternalDataInterface, ICloneable
    {
        #region Members
        /// <summary>
        /// Zero or less means not set, and ValidateData then derives the group from the circuit
        /// reached through Parent.
        /// </summary>
        private int _AgitationGroup = 0;
        /// <summary>
        /// Capacity and level are in millilitres, the unit of PumpMlPerSec, because TimeToFull
        /// divides their difference by that rate.
        /// </summary>
        private double _InternalCapacity = 8000;
        private double _InternalCurrentLevel = 0;
        /// <summary>
        /// The minimum is stored only as a percentage of capacity; the absolute minimum is always
        /// computed from it, so it follows any change of capacity.
        /// </summary>
        private double _InternalMinimumLevelPerc = 10;
        private double _PumpMlPerSec = 250;
        /// <summary>
        /// The OLE automation zero date stands for no fill recorded; ValidateData pulls a time
        /// later than now back to the current time.
        /// </summary>
        private DateTime _LastFill = DateTime.FromOADate(0);
        /// <summary>
        /// The Parent property is XmlIgnore, so after XML loading this stays null until it is
        /// assigned again, and ValidateData then skips deriving the agitation group.
        /// </summary>
        CanisterSettings _Parent;
        #endregion

        #region Constructors
        /// <summary>
        /// Leaves Parent null, so agitation group derivation is skipped until a parent is assigned.
        /// </summary>
        public CanisterExternalData()
        {
        }

        /// <summary>
        /// Links the canister to its settings so that ValidateData can reach the circuit number
        /// through Parent.Parent.
        /// </summary>
        public CanisterExternalData(CanisterSettings pParent)
        {
            _Parent = pParent;
        }
        #endregion

        #region Property
        /// <summary>
        /// Get Set InternalCapacity
        /// </summary>
        public double InternalCapacity
        {
            get { return _InternalCapacity; }
            set { _InternalCapacity = value; }
        }

        /// <summary>
        /// Get Set AgitationGroup
        /// </summary>
        public int AgitationGroup
        {
            get { return _AgitationGroup; }
            set { _AgitationGroup = value; }
        }

        /// <summary>
        /// Get Set InternalCurrentLevel
        /// </summary>
        public double InternalCurrentLevel
        {
            get { return _InternalCurrentLevel; }
            set
            {
                // The level is clamped into 0..capacity. With capacity 8000, setting 9000 stores
                // 8000 and setting -5 stores 0. A later change of capacity does not re-clamp a
                // level that was already stored.
                _InternalCurrentLevel = value;

                if (_InternalCurrentLevel > _InternalCapacity)
                {
                    _InternalCurrentLevel = _InternalCapacity;
                }

                if (_InternalCurrentLevel < 0)
                {
                    _InternalCurrentLevel = 0;
                }
            }
        }

        /// <summary>
        /// Get Set InternalCurrentLevelPerc
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public double InternalCurrentLevelPerc
        {
            get
            {
                // Returns the level as a percentage of capacity: 2000 of 8000 gives 25.
                return ((_InternalCurrentLevel * 100) / _InternalCapacity);
            }

            set
            {
                try
                {
                    // Writes the field directly from a percentage, so the 0..capacity clamp of
                    // InternalCurrentLevel is not applied here. With capacity 8000, setting 25
                    // stores 2000.
                    _InternalCurrentLevel = ((value * _InternalCapacity) / 100);
                }
                catch
                {
                }
            }
        } 

        /// <summary>
        /// Get Set InternalMinimumLevelPerc
        /// </summary>
        public double InternalMinimumLevelPerc
        {
            get { return _InternalMinimumLevelPerc; }
            set
            {
                _InternalMinimumLevelPerc = value;
            }
        }

        /// <summary>
        /// Get Set InternalMinimumLevel
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public double InternalMinimumLevel
        {
            get
            {
                // Converts the stored percentage to an absolute level: 10 percent of 8000 gives
                // 800.
                return (_InternalCapacity * _InternalMinimumLevelPerc / 100);
            }

            set
            {
                try
                {
                    // Stores the value back as a percentage of the current capacity: setting 400
                    // with capacity 8000 keeps 5 percent.
                    _InternalMinimumLevelPerc = (value * 100 / _InternalCapacity);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Get Set PumpMlPerSec
        /// </summary>
        public double PumpMlPerSec
        {
            get { return _PumpMlPerSec; }
            set { _PumpMlPerSec = value; }
        }

        /// <summary>
        /// Get Set PumpLtPerMin
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public double PumpLtPerMin
        {
            // 250 ml per second is 250 * 60 / 1000 = 15 litres per minute, and the setter reverses
            // the conversion, so 15 stores 250 again.
            get { return _PumpMlPerSec * 60 / 1000; }
            set { _PumpMlPerSec = value * 1000 / 60; }
        }

        /// <summary>
        /// Get Set Parent
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public CanisterSettings Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        /// <summary>
        /// Get LevelStatus
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public E_CanisterLevelStatus LevelStatus
        {
            get
            {
                // At or below the minimum the status is Alarm. With capacity 8000 and a 10 percent
                // minimum, the limit is 800, so a level of 800 is Alarm and 801 is Ok. Unkown is
                // kept only if the try block throws.
                E_CanisterLevelStatus e = E_CanisterLevelStatus.Unkown;
                try
                {
                    if (_InternalCurrentLevel <= InternalMinimumLevel)
                    {
                        e = E_CanisterLevelStatus.Alarm;
                    }
                    else
                    {
                        e = E_CanisterLevelStatus.Ok;
                    }
                }
                catch
                {
                    e = E_CanisterLevelStatus.Unkown;
                }
                return e;
            }
        }
        #endregion

        #region Methodes
        /// <summary>
        /// Return true if this canister has sufficient material or false if not.
        /// </summary>
        public bool CanDispense()
        {
            // With a zero quantity the result is true only while the level is strictly above the
            // minimum.
            return CanDispense(0);
        }
       
        /// <summary>
        /// Return true if this canister has sufficient material for dispense pML or false if not.
        /// </summary>
        /// <param name="pML" type="double">Qty to dispense in ML</param>
        public bool CanDispense(double pML)
        {
            bool e = false;
            try
            {
                // The level left after dispensing must stay strictly above the minimum. Level
                // 2000, minimum 800 and pML 1200 leave exactly 800, so the result is false; pML
                // 1199 gives true.
                if (this.LevelStatus != E_CanisterLevelStatus.Unkown &&
                    (this._InternalCurrentLevel) - pML > this.InternalMinimumLevel)
                {
                    e = true;
                }
            }
            catch
            {
                e = false;
            }
            return e;
        }

        /// <summary>
        /// Calcs the time to fill the canister for pulses dispensers
        /// </summary>
        public TimeSpan TimeToFull()
        {
            try
            {
                TimeSpan e = new TimeSpan(0, 0, 0);
                // Fill time is the missing volume divided by the pump rate: (8000 - 2000) / 250 =
                // 24 seconds. A full canister gives a zero span.
                double dmlToFill = _InternalCapacity - _InternalCurrentLevel;
                if (dmlToFill > 0)
                {
                    double dseconds = dmlToFill / _PumpMlPerSec;
                    e = TimeSpan.FromSeconds(dseconds);
                }

                return e;
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        /// <summary>
        /// Calcs the Seconds to fill the canister for pulses dispensers
        /// </summary>
        public Int32 SecondsToFull()
        {
            try
            {
                // The cast truncates fractional seconds toward zero, so 24.9 seconds gives 24.
                return (Int32)TimeToFull().TotalSeconds;
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        /// <summary>
        /// Calcs the Milliseconds to fill the canister for pulses dispensers
        /// </summary>
        public Int32 MillisecondsToFull()
        {
            try
            {
                // Uses the same span as SecondsToFull at millisecond resolution, also truncated by
                // the cast.
                return (Int32)TimeToFull().TotalMilliseconds;
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        /// <summary>
        /// Validates the data contained in this canister
        /// </summary>
        /// <returns>Returns true if the data has been successfully validated false otherwise</returns>
        public bool ValidateData()
        {
            // Repairs settings in place instead of rejecting them, and returns false only if an
            // exception is raised along the way.
            bool e = false;
            try
            {
                if (_InternalCapacity <= 0)
                {
                    _InternalCapacity = 8000;
                }

                // Min level 10% limit
                if (_InternalMinimumLevelPerc <= 0)
                {
                    _InternalMinimumLevelPerc = 10;
                }

                // Nominal rate 250 ml/s
                if (_PumpMlPerSec <= 0)
                {
                    _PumpMlPerSec = 250;
                }

                // The group is derived only when it is unset and the whole parent chain exists. It
                // is the circuit divided by 8, floored and held at 3 at most: circuit 17 gives 2
                // and circuit 40 gives 3.
                if (_AgitationGroup <= 0 && _Parent != null && _Parent.Parent != null)
                {
                    _AgitationGroup = (int)Math.Floor((double)(_Parent.Parent.Circuit / 8));
                    if (_AgitationGroup >= 3)
                    {
                        _AgitationGroup = 3;
                    }
                }

                // A last-fill time later than the clock is pulled back to the current time.
                if (_LastFill > DateTime.Now)
                {
                    _LastFill = DateTime.Now;
                }

                e = true;
            }
            catch
            {
                e = false;
            }
            return e;
        }
        #endregion

        #region ICloneable Members
        public object Clone()
        {
            // Makes a shallow copy, so the clone shares the same Parent reference as the original.
            return MemberwiseClone();
        }

        #endregion
    }

    /// <summary>
    /// Collection of currently Available Colorants
    /// </summary>
    [Serializable]
    public class AvailableColorants : List<CanisterAssociation>
    {
        /// <summary>
        /// Sort by Code
        /// </summary>
        public void SortByCode()
        {
            try
            {
                // The order comes from CanisterAssociation.ByCodeComparison. List.Sort is
                // unstable, so entries that compare as equal may change places.
                this.Sort(CanisterAssociation.ByCodeComparison);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }
    }

    #endregion

    #region DispensingTolerance

    /// <summary>
    /// Combines three limits in GetToleranceG: a percentage of the requested quantity, an absolute
    /// limit and a physical floor. Absolute and physical start at zero until a constructor or
    /// ValidateData sets them.
    /// </summary>
    [Serializable]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None),
    System.Runtime.InteropServices.Guid("1D53A3E8-E51A-69C7-944E-E72A2123F938")]
    public class DispensingTolerance : ComDispensingToleranceInterface, ICloneable
    {
        #region Members
        /// <summary>
        /// With both of these at zero, the All mode returns zero: the smaller of the percentage
        /// part and 0 is 0, and the floor of 0 leaves it there.
        /// </summary>
        private Double _Physical = 0;
        private Double _Absolute = 0;
        private Double _Percent = 0.5;
        private bool _PhysicalByWeight = true;
        private bool _AbsoluteByWeight = true;
        #endregion

        #region Constructors
        public DispensingTolerance()
        {
        }

        /// <summary>
        /// Assigns through the properties, so a percent outside 0..100 is dropped and the default
        /// of 0.5 remains.
        /// </summary>
        public DispensingTolerance(Double pAbsolute, bool pAbsoluteByWeight, Double pPhysical, bool pPhysicalByWeight, Double pPercent)
        {
            this.Absolute = pAbsolute;
            this.AbsoluteByWeight = pAbsoluteByWeight;
            this.Physical = pPhysical;
            this.PhysicalByWeight = pPhysicalByWeight;
            this.Percent = pPercent;
        }
        #endregion

        #region Property
        public Double Percent
        {
            get { return _Percent; }
            set
            {
                // Out-of-range values are ignored without an error. Zero is accepted here, but
                // ValidateData later treats zero as invalid and replaces it.
                if (value >= 0 && value <= 100)
                {
                    _Percent = value;
                }
            }
        }

        public bool PhysicalByWeight
        {
            get { return _PhysicalByWeight; }
            set { _PhysicalByWeight = value; }
        }

        public double Physical
        {
            get { return _Physical; }
            set { _Physical = value; }
        }

        public bool AbsoluteByWeight
        {
            get { return _AbsoluteByWeight; }
            set { _AbsoluteByWeight = value; }
        }

        public double Absolute
        {
            get { return _Absolute; }
            set { _Absolute = value; }
        }
        #endregion

        #region Methode
        public Double GetToleranceG(Double pReqG)
        {
            try
            {                
                // Uses the All mode by default.
                return this.GetToleranceG(pReqG, E_ToleranceCalculationType.All);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public Double GetToleranceG(Double pReqG, bool pOneConditionEnough)
        {
            try
            {
                // true selects OneConditionEnough and false selects All.
                if (pOneConditionEnough)
                {
                    return this.GetToleranceG(pReqG, E_ToleranceCalculationType.OneConditionEnough);
                }
                return this.GetToleranceG(pReqG, E_ToleranceCalculationType.All);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public Double GetToleranceG(Double pReqG, E_ToleranceCalculationType pType)
        {
            try
            {
                double tol = 0;

                // Percentage part of the tolerance: 200 g at 0.5 percent gives 1.0.
                double percTol = (pReqG * this._Percent / 100);

                switch (pType)
                {
                    // With 200 g, percent 0.5, absolute 0.5 and physical 0.15: the smaller of 1.0
                    // and 0.5 is 0.5, and the physical floor leaves 0.5.
                    case E_ToleranceCalculationType.All:
                        tol = Math.Min(percTol, this.Absolute);
                        tol = Math.Max(tol, this.Physical);
                        break;

                    // With the same inputs the largest of 1.0, 0.5 and 0.15 is taken, giving 1.0,
                    // the widest of the limits.
                    case E_ToleranceCalculationType.OneConditionEnough:
                        tol = Math.Max(percTol, this.Absolute);
                        tol = Math.Max(tol, this.Physical);
                        break;

                    // With the same inputs, 1.0 against the floor of 0.15 gives 1.0.
                    case E_ToleranceCalculationType.OnlyPercent:
                        tol = Math.Max(percTol, this.Physical);
                        break;

                    // With the same inputs, 0.5 against the floor of 0.15 gives 0.5.
                    case E_ToleranceCalculationType.OnlyAbsolute:
                        tol = Math.Max(this.Absolute, this.Physical);
                        break;

                    // Returns the physical value alone, 0.15 here. Any type value not listed
                    // leaves tol at zero.
                    case E_ToleranceCalculationType.OnlyPhysical:
                        tol = this.Physical;
                        break;
                }
                return tol;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// A percent outside (0, 100] and a non-positive physical or absolute value take the
        /// caller's defaults, and supplying a default also sets the matching ByWeight flag to true.
        /// The defaults are stored without any range check.
        /// </summary>
        public void ValidateData(double pPercentDefault, double pAbsoluteDefault, double pPhysicalDefault)
        {
            if (this._Percent <= 0 || this._Percent > 100)
            {
                this._Percent = pPercentDefault;
            }

            if (this._Physical <= 0)
            {
                this._PhysicalByWeight = true;
                this._Physical = pPhysicalDefault;
            }

            if (this._Absolute <= 0)
            {
                this._AbsoluteByWeight = true;
                this._Absolute = pAbsoluteDefault;
            }
        }

        /// <summary>
        /// Validate Data
        /// </summary>
        public void ValidateData()
        {
            // Applies the same rules as the overload that takes defaults, but with fixed values;
            // values that are already positive and in range are kept.
            try
            {
                // Default 0.5%
                if (this._Percent <= 0 || this._Percent > 100)
                {
                    this._Percent = 0.5;
                }

                // Default 0.15GR
                if (this._Physical <= 0)
                {
                    this._PhysicalByWeight = true;
                    this._Physical = 0.15;
                }

                // Default 0.5GR
                if (this._Absolute <= 0)
                {
                    this._AbsoluteByWeight = true;
                    this._Absolute = 0.5;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region ICloneable Members
        public object Clone()
        {
            // Makes a shallow copy, but every field is a double or a bool, so the clone shares
            // nothing with the original.
            return this.MemberwiseClone();
        }

        #endregion
    }

    #endregion

    #region DispensingFormulaComp

    /// <summary>
    /// Formula component circuits and Qty.
    /// </summary>
    [Serializable]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None),
    System.Runtime.InteropServices.Guid("1D56A3E8-E51A-69C1-944E-E72A21276C38")]
    public class DispensingFormulaComp : ComDispensingFormulaCompInterface, ICloneable
    {
        #region Members
        /// <summary>
        /// _ReqMl and _ReqG hold only magnitudes, because their setters apply Math.Abs; the sign is
        /// kept in _IsNegativeQty.
        /// </summary>
        private double _ReqMl = 0;
        private double _ReqG = 0;
        /// <summary>
        /// Decides which unit ReqQty, DispQty and PreviousDispQty read and write. Changing it
        /// converts nothing.
        /// </summary>
        private bool _ReqByWeight = false;
        /// <summary>
        /// Used by GetToleranceG and IsInTolerance; the advise tolerance below is read only by
        /// GetAdviceToleranceG.
        /// </summary>
        private DispensingTolerance _MaximumTolerance;
        private DispensingTolerance _AdviseTolerance;
        private int _OriginalIndex;
        private double _DispMl = 0;
        private double _DispG = 0;
        /// <summary>
        /// Factor from millilitres to grams, as in ReqG = ReqMl * Sw. It defaults to 1, which makes
        /// the two units equal.
        /// </summary>
        private double _Sw = 1;
        private bool _UseFixedSpeed = false;
        private double _FixedSpeed = 100;
        private string _ColorantCode = "";
        private bool _IsNegativeQty = false;
        private bool _IsPurgeComp = false;
        private bool _IsLastPurgeCircuitComp = false;
        private bool _PurgeAuxArg1;
        private bool _PurgeAuxArg2;
        private bool _PurgeAuxArg3;
        private int _ColorantID = 0;
        private int _Circuit = 0;
        /// <summary>
        /// Created in the constructor with this component as its owner; it holds the per-canister
        /// quantities read and written by the Disp and PreviousDisp members.
        /// </summary>
        private DispensingCanisterList _CanisterList;
        /// <summary>
        /// Primary sort key in all three comparers below.
        /// </summary>
        private int _ReferredOrderBookMark = 0;
        /// <summary>
        /// Starts as an empty list, so IsInTolerance sees a non-null list unless null is assigned.
        /// </summary>
        private List<DispensingFormulaDispensersReferement> _DispensersReferement = new List<DispensingFormulaDispensersReferement>();
        private   E_DispensingType _DispensingType = E_DispensingType.NotSet;
        private bool _DispenseExternally = false;
        private int _ParentFormulaIndex = -1;
        /// <summary>
        /// Bar code of colorant scanned.
        /// </summary>
        private string _BarCode = "";
        private bool _UseFixedSteps = false;
        private int _FixedStepsForward = 0;
        private int _FixedStepsReverse = 0;
        /// <summary>
        /// Quantity already dispensed with the previous dispensation or in a formula nested from base one.
        /// </summary>
        private double _PreviousDispMl = 0;
        /// <summary>
        /// Quantity already dispensed with the previous dispensation or in a formula nested from base one.
        /// </summary>
        private double _PreviousDispG = 0; 
        /// <summary>
        /// Set to true for colorant affected by a combined circuits dispesning operation
        /// </summary>
        public bool iCombinedDispensed;
        #endregion

        #region Constructors
        /// <summary>
        /// Builds a component with circuit 0, a zero quantity in millilitres, Sw 1 and no
        /// tolerances.
        /// </summary>
        public DispensingFormulaComp()
            : this(0, 0, false, 1, null, null)
        {
        }

        public DispensingFormulaComp(int pCircuit)
            : this(pCircuit, "", 0, false, 1, null, null)
        {
        }

        public DispensingFormulaComp(string pColorantCode)
            : this(0, pColorantCode, 0, false, 1, null, null)
        {
        }

        public DispensingFormulaComp(int pCircuit, double pReqQty, bool pReqByWeight)
            : this(pCircuit, "", pReqQty, pReqByWeight, 1, null, null)
        {
        }

        public DispensingFormulaComp(string pColorantCode, double pReqQty, bool pReqByWeight)
            : this(0, pColorantCode, pReqQty, pReqByWeight, 1, null, null)
        {
        }

        public DispensingFormulaComp(int pCircuit, double pReqQty, bool pReqByWeight, DispensingTolerance pMaximumTolerance, DispensingTolerance pAdviseTolerance)
            : this(pCircuit, "", pReqQty, pReqByWeight, 1, pMaximumTolerance, pAdviseTolerance)
        {
        }

        public DispensingFormulaComp(int pCircuit, double pReqQty, bool pReqByWeight, double pSw, DispensingTolerance pMaximumTolerance, DispensingTolerance pAdviseTolerance)
            : this(pCircuit, "", pReqQty, pReqByWeight, pSw, pMaximumTolerance, pAdviseTolerance)
        {
        }

        /// <summary>
        /// Sw and ReqByWeight are set before ReqQty because its setter picks the unit from
        /// _ReqByWeight and converts with _Sw. In the reverse order the quantity would be stored in
        /// millilitres and converted with the default Sw of 1.
        /// </summary>
        public DispensingFormulaComp(int pCircuit, string pColorantCode, double pReqQty, bool pReqByWeight, double pSw, DispensingTolerance pMaximumTolerance, DispensingTolerance pAdviseTolerance)
        {
            this._Circuit = pCircuit;
            this._ColorantCode = pColorantCode;
            this._Sw = pSw;
            this._ReqByWeight = pReqByWeight;
            this.ReqQty = pReqQty;
            this._MaximumTolerance = pMaximumTolerance;
            this._AdviseTolerance = pAdviseTolerance;

            // The canister list is created last, with this instance as its owner.
            _CanisterList = new DispensingCanisterList(this);
        }
        #endregion

        #region Property
        public E_DispensingType DispensingType
        {
            get { return _DispensingType; }
            set { _DispensingType = value; }
        }

        public double ReqMl
        {
            get { return _ReqMl; }
            set
            {
                // The sign goes to the flag and the magnitude to both units: -10 ml with Sw 1.5
                // stores 10 ml, 15 g and IsNegativeQty true. Grams are rounded to four decimals.
                _IsNegativeQty = (value < 0);

                _ReqMl = Math.Abs(value);
                if (_Sw > 0)
                {
                    _ReqG = Math.Round(_ReqMl * _Sw, 4);
                }
                else
                {
                    // A non-positive Sw, which can reach here through the constructor, maps
                    // millilitres to grams one to one.
                    _ReqG = _ReqMl;
                }
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public double SignedReqMl
        {
            get
            {
                // Rebuilds the signed value from the shared flag. The setter goes through ReqMl,
                // so the flag is updated from the sign of the value given.
                return this._IsNegativeQty ? -_ReqMl : _ReqMl;
            }
            set { this.ReqMl = value; }
        }

        public double ReqG
        {
            get { return _ReqG; }
            set
            {
                // Mirrors ReqMl: 15 g with Sw 1.5 stores 10 ml, rounded to four decimals, and the
                // sign goes to the flag.
                _IsNegativeQty = (value < 0);

                _ReqG = Math.Abs(value);
                if (_Sw > 0)
                {
                    _ReqMl = Math.Round(_ReqG / _Sw, 4);
                }
                else
                {
                    _ReqMl = _ReqG;
                }
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public double SignedReqG
        {
            get
            {
                return this._IsNegativeQty ? -_ReqG : _ReqG;
            }
            set { this.ReqG = value; }
        }

        /// <summary>
        /// Gets the Requested qty.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public double ReqQty
        {
            get
            {
                // Returns the magnitude in the requested unit; SignedReqQty adds the sign back.
                return _ReqByWeight ? _ReqG : _ReqMl;
            }
            set
            {
                if (_ReqByWeight)
                {
                    this.ReqG = value;
                }
                else
                {
                    this.ReqMl = value;
                }
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public double SignedReqQty
        {
            get
            {
                // Applies the shared negative flag to whichever unit ReqQty returns.
                return this._IsNegativeQty ? -this.ReqQty : this.ReqQty;
            }
            set { this.ReqQty = value; }
        }

        /// <summary>
        /// Excluded from XML, so a component loaded that way keeps the initial Sw of 1 until it is
        /// set again.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public double Sw
        {
            get { return _Sw; }
            set
            {
                // Only positive values are accepted. The requested quantity is then re-applied in
                // its own unit with its sign, so that unit keeps its value and only the other unit
                // is recomputed. For example, by weight, 15 g at Sw 1.5 (10 ml) becomes 12.5 ml
                // when Sw is set to 1.2.
                if (value > 0)
                {
                    _Sw = value;
                    if (_ReqByWeight)
                    {
                        if (!_IsNegativeQty)
                        {
                            this.ReqG = _ReqG;
                        }
                        else
                        {
                            this.ReqG = -_ReqG;
                        }
                    }
                    else
                    {
                        if (!_IsNegativeQty)
                        {
                            this.ReqMl = _ReqMl;
                        }
                        else
                        {
                            this.ReqMl = -_ReqMl;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get Set ReqByWeight
        /// </summary>
        public bool ReqByWeight
        {
            get { return _ReqByWeight; }
            set { _ReqByWeight = value; }
        }  

        /// <summary>
        /// Get Set MaximumTolerance
        /// </summary>
        public DispensingTolerance MaximumTolerance
        {
            get { return _MaximumTolerance; }
            set { _MaximumTolerance = value; }
        }

        /// <summary>
        /// Get Set AdviseTolerance
        /// </summary>
        public DispensingTolerance AdviseTolerance
        {
            get { return _AdviseTolerance; }
            set { _AdviseTolerance = value; }
        }

        /// <summary>
        /// Get Set OriginalIndex
        /// </summary>
        public int OriginalIndex
        {
            get { return _OriginalIndex; }
            set { _OriginalIndex = value; }
        }

        /// <summary>
        /// Dispensed Qty Ml from pulser device
        /// </summary>
        public double DispMl
        {
            get 
            {
                // With more than one canister, the total is summed from the canisters and cached
                // in _DispMl. This read does not refresh _DispG.
                if (this.IsMultiCanister)
                {
                    _DispMl = 0;
                    for (int i = 0; i < _CanisterList.Count; i++)
                    {
                        _DispMl += _CanisterList[i].DispMl;
                    }
                }
                return _DispMl;
            }
            set 
            {
                _DispMl = value;
                // Grams follow millilitres by Sw, without the four-decimal rounding used for
                // requested quantities.
                if (_Sw > 0)
                {
                    _DispG = _DispMl * _Sw;
                }
                else
                {
                    _DispG = _DispMl;
                }

                if (this.IsMultiCanister)
                {
                    try
                    {
                        // Canister 0 takes whatever the other canisters do not account for. A
                        // total of 30 with the others at 8 and 12 gives canister 0 a value of 10;
                        // if the others reach or exceed the total, it gets 0. Any exception here
                        // is swallowed, and the component's own fields stay set.
                        double otherCanistersQty = 0;
                        for (int i = 1; i < _CanisterList.Count; i++)
                        {
                            otherCanistersQty += _CanisterList[i].DispMl;
                        }
                        if (otherCanistersQty < _DispMl)
                        {
                            _CanisterList[0].DispMl = _DispMl - otherCanistersQty;
                        }
                        else
                        {
                            _CanisterList[0].DispMl = 0;
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Dispensed Qty G from Scale device
        /// </summary>
        public double DispG
        {
            get 
            {
                if (this.IsMultiCanister)
                {
                    // With more than one canister, grams are summed from the canisters and cached
                    // in _DispG. This read does not refresh _DispMl.
                    _DispG = 0;
                    for (int i = 0; i < _CanisterList.Count; i++)
                    {
                        _DispG += _CanisterList[i].DispG;
                    }
                }
                return _DispG;
            }
            set 
            {
                _DispG = value;
                if (_Sw > 0)
                {
                    _DispMl = _DispG / _Sw;
                }
                else
                {
                    _DispMl = _DispG;
                }

                if (this.IsMultiCanister)
                {
                    try
                    {
                        // Applies the same remainder rule as DispMl, in grams: canister 0 receives
                        // the total minus the other canisters, or 0 if they already cover it.
                        double otherCanistersQty = 0;
                        for (int i = 1; i < _CanisterList.Count; i++)
                        {
                            otherCanistersQty += _CanisterList[i].DispG;
                        }
                        if (otherCanistersQty < _DispG)
                        {
                            _CanisterList[0].DispG = _DispG - otherCanistersQty;
                        }
                        else
                        {
                            _CanisterList[0].DispG = 0;
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }
        /// <summary>
        /// Gets or Sets the Dispensed quantity based on required quantity unit.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public double DispQty
        {
            get
            {
                // Reads in the requested unit, so a component requested by weight returns DispG.
                if (this.ReqByWeight)
                {
                    return this.DispG;
                }
                else
                {
                    return this.DispMl;
                }
            }
            set
            {
                if (this.ReqByWeight)
                {
                    this.DispG = value;
                }
                else
                {
                    this.DispMl = value;
                }
            }
        }

        /// <summary>
        /// Gets the Qty already dispensed with the previous dispensation or in a formula nested from base one in Ml.
        /// </summary>
        public double PreviousDispMl
        {
            get
            {
                // With more than one canister, the previous quantity is summed from the canisters,
                // as DispMl does.
                if (this.IsMultiCanister)
                {
                    _PreviousDispMl = 0;
                    for (int i = 0; i < _CanisterList.Count; i++)
                    {
                        _PreviousDispMl += _CanisterList[i].PreviousDispMl;
                    }
                }
                return _PreviousDispMl;
            }
            set
            {
                _PreviousDispMl = value;
                if (_Sw > 0)
                {
                    _PreviousDispG = _PreviousDispMl * _Sw;
                }
                else
                {
                    _PreviousDispG = _PreviousDispMl;
                }

                if (this.IsMultiCanister)
                {
                    try
                    {
                        // Canister 0 is given the previous total minus the other canisters'
                        // previous quantities, or 0 if they already cover it.
                        double otherCanistersQty = 0;
                        for (int i = 1; i < _CanisterList.Count; i++)
                        {
                            otherCanistersQty += _CanisterList[i].PreviousDispMl;
                        }
                        if (otherCanistersQty < _PreviousDispMl)
                        {
                            _CanisterList[0].PreviousDispMl = _PreviousDispMl - otherCanistersQty;
                        }
                        else
                        {
                            _CanisterList[0].PreviousDispMl = 0;
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Gets the Qty already dispensed with the previous dispensation or in a formula nested from base one in Gr.
        /// </summary>
        public double PreviousDispG
        {
            get
            {
                if (this.IsMultiCanister)
                {
                    _PreviousDispG = 0;
                    for (int i = 0; i < _CanisterList.Count; i++)
                    {
                        _PreviousDispG += _CanisterList[i].PreviousDispG;
                    }
                }
                return _PreviousDispG;
            }
            set
            {
                _PreviousDispG = value;
                if (_Sw > 0)
                {
                    _PreviousDispMl = _PreviousDispG / _Sw;
                }
                else
                {
                    _PreviousDispMl = _PreviousDispG;
                }

                if (this.IsMultiCanister)
                {
                    try
                    {
                        // Applies the same remainder rule in grams, reading and writing each
                        // canister's PreviousDispG.
                        double otherCanistersQty = 0;
                        for (int i = 1; i < _CanisterList.Count; i++)
                        {
                            otherCanistersQty += _CanisterList[i].PreviousDispG;
                        }
                        if (otherCanistersQty < _PreviousDispG)
                        {
                            _CanisterList[0].PreviousDispG = _PreviousDispG - otherCanistersQty;
                        }
                        else
                        {
                            _CanisterList[0].PreviousDispG = 0;
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Gets or Sets the Previous Dispensed quantity based on required quantity unit.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public double PreviousDispQty
        {
            get
            {
                // Follows ReqByWeight, as DispQty does.
                if (this.ReqByWeight)
                {
                    return this.PreviousDispG;
                }
                else
                {
                    return this.PreviousDispMl;
                }
            }
            set
            {
                if (this.ReqByWeight)
                {
                    this.PreviousDispG = value;
                }
                else
                {
                    this.PreviousDispMl = value;
                }
            }
        }

        /// <summary>
        /// Circuit number to use.
        /// </summary>
        public int Circuit
        {
            get { return _Circuit; }
            set { _Circuit = value; }
        }

        /// <summary>
        /// Set true if this component must be dispensed with the fixed speed setted by user
        /// </summary>
        public bool UseFixedSpeed
        {
            get { return _UseFixedSpeed; }
            set { _UseFixedSpeed = value; }
        }

        /// <summary>
        /// Speed to use in the motor when using UseFixedSpeed
        /// </summary>
        public double FixedSpeed
        {
            get { return _FixedSpeed; }
            set { _FixedSpeed = value; }
        }

        /// <summary>
        /// Colorant Code
        /// </summary>
        public string ColorantCode
        {
            get { return _ColorantCode; }
            set { _ColorantCode = value; }
        }

        /// <summary>
        /// Colorant ID
        /// </summary>
        public int ColorantID
        {
            get { return _ColorantID; }
            set { _ColorantID = value; }
        }

        /// <summary>
        /// True if this component have more then one canister associated.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool IsMultiCanister
        {
            get
            {
                // True only with more than one canister. A null list or a single canister makes
                // the Disp and PreviousDisp members use the component's own fields.
                bool e = false;
                try
                {
                    if (_CanisterList != null && _CanisterList.Count > 1)
                    {
                        e = true;
                    }
                }
                catch
                {
                    e = false;
                }
                return e;
            }
        }

        /// <summary>
        /// Returns the list of Canisters used in this formula
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public DispensingCanisterList CanisterList
        {
            get { return _CanisterList; }
            set { _CanisterList = value; }
        }

        /// <summary>
        /// Is True if the qty is a negative qty (used in mixer base colorants subtract)
        /// </summary>
        public bool IsNegativeQty
        {
            get { return _IsNegativeQty; }
            // Setting the flag alone flips the sign reported by the Signed properties and keeps
            // the stored magnitudes unchanged.
            set { _IsNegativeQty = value; }
        }

        public bool IsPurgeComp
        {
            get { return _IsPurgeComp; }
            set { _IsPurgeComp = value; }
        }

        public bool IsLastPurgeCircuitComp
        {
            get { return _IsLastPurgeCircuitComp; }
            set { _IsLastPurgeCircuitComp = value; }
        }

        public bool PurgeAuxArg1
        {
            get { return _PurgeAuxArg1; }
            set { _PurgeAuxArg1 = value; }
        }

        public bool PurgeAuxArg2
        {
            get { return _PurgeAuxArg2; }
            set { _PurgeAuxArg2 = value; }
        }

        public bool PurgeAuxArg3
        {
            get { return _PurgeAuxArg3; }
            set { _PurgeAuxArg3 = value; }
        }

        /// <summary>
        /// Get Set ReferredOrderBookMark
        /// </summary>
        public int ReferredOrderBookMark
        {
            get { return _ReferredOrderBookMark; }
            set { _ReferredOrderBookMark = value; }
        }


        /// <summary>
        /// Get the list of the dispensers referement for this component if multidispenser.
        /// </summary>
        public List<DispensingFormulaDispensersReferement> DispensersReferement
        {
            get { return _DispensersReferement; }
            set { _DispensersReferement = value; }
        }
        /// <summary>
        /// Index of the parent Formula, *-1 for main base tints, this property is used to build the tree for nested formulas if any.
        /// </summary>
        public int ParentFormulaIndex
        {
            get { return _ParentFormulaIndex; }
            set { _ParentFormulaIndex = value; }
        }

        /// <summary>
        /// Get Set DispenseExternally
        /// </summary>
        public bool DispenseExternally
        {
            get { return _DispenseExternally; }
            set { _DispenseExternally = value; }
        }

        /// <summary>
        /// Get Set BarCode
        /// </summary>
        public string BarCode
        {
            get { return _BarCode; }
            set { _BarCode = value; }
        }

        public bool UseFixedSteps
        {
            get { return _UseFixedSteps; }
            set {_UseFixedSteps = value; }
        }

        public int FixedStepsForward
        {
            get { return this._FixedStepsForward; }
            set { this._FixedStepsForward = value; }
        }

        public int FixedStepsReverse
        {
            get { return this._FixedStepsReverse; }
            set { this._FixedStepsReverse = value; }
        }
        #endregion
        #region Methode

        /// <summary>
        /// Calculate and Return the tolerance in grams of this formula component
        /// </summary>
        public Double GetToleranceG()
        {
            try
            {
                // Tolerance for the requested grams, in All mode, whatever ReqByWeight says. A
                // null MaximumTolerance raises an exception, which is rethrown.
                return this._MaximumTolerance.GetToleranceG((Double)this._ReqG);
            }
            catch(Exception ex)
            {
                throw (ex);
            }
        }

        public Double GetAdviceToleranceG()
        {
            try
            {
                // Same as GetToleranceG but uses the advise tolerance, with the same null
                // behaviour.
                return this._AdviseTolerance.GetToleranceG((Double)this._ReqG);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        public Boolean IsInTolerance()
        {
            try
            {
                return this.IsInTolerance(E_ToleranceCalculationType.All);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public Boolean IsInTolerance(E_ToleranceCalculationType pType)
        {
            try
            {
                bool retVal = false;

                // A component-level tolerance takes precedence, and the per-dispenser entries are
                // then not checked.
                if (_MaximumTolerance != null)
                {
                    double tol = this._MaximumTolerance.GetToleranceG(this._ReqG, pType);
                    // ReqG, tol and DispG are each rounded to three decimals before comparing, and
                    // the bounds are inclusive. ReqG 200 with tol 0.5 accepts 199.5 to 200.5, and
                    // DispG 200.5004 rounds to 200.5 and passes. DispG is summed over the
                    // canisters when there is more than one.
                    if ((Math.Round(this._ReqG, 3) - Math.Round(tol, 3)) <= Math.Round(this.DispG, 3) && (Math.Round(this._ReqG, 3) + Math.Round(tol, 3)) >= Math.Round(this.DispG, 3))
                    {
                        retVal = true;
                    }
                }
                else if (_DispensersReferement != null)
                {
                    // Without a component tolerance, every dispenser entry must be in tolerance,
                    // and an empty list gives true. With no tolerance and a null list, the result
                    // is false.
                    retVal = true;
                    for (int i = 0; i < _DispensersReferement.Count; i++)
                    {
                        if (!_DispensersReferement[i].IsInTolerance(pType))
                        {
                            retVal = false;
                        }
                    }
                }
                return retVal;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Sotres actual dispensed quantity in the previous quantity property for progress calc in case of next ord cap maintenance.
        /// </summary>
        /// <remarks>To be used after dispensation
        /// </remarks>
        public void SetPreviousDispensedQty()
        {
            try
            {
                // Reads through the getters, so multi-canister totals are summed first, but writes
                // the fields directly, so the remainder redistribution in the setters does not
                // run.
                this._PreviousDispMl = this.DispMl;
                this._PreviousDispG = this.DispG;
                if (this.IsMultiCanister)
                {
                    // Only the millilitre value is copied per canister.
                    for (int i = 0; i < _CanisterList.Count; i++)
                    {
                        _CanisterList[i].PreviousDispMl = _CanisterList[i].DispMl;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Create a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public object Clone()
        {
            try
            {
                // MemberwiseClone copies references, so the tolerances stay shared with the
                // original, and so does a canister list with one canister or none.
                DispensingFormulaComp newDispensingFormulaComp = (DispensingFormulaComp)this.MemberwiseClone();

                if (this._CanisterList != null && this.IsMultiCanister)
                {
                    // A multi-canister list is cloned and pointed at the copy, so the copy's sums
                    // and remainder writes act on its own canisters and not on the original's.
                    newDispensingFormulaComp.CanisterList = (DispensingCanisterList)this._CanisterList.Clone();
                    newDispensingFormulaComp.CanisterList.Parent = newDispensingFormulaComp;
                }

                // Each dispenser entry is cloned into a new list, so changes to the copy's entries
                // leave the original's entries untouched.
                newDispensingFormulaComp.DispensersReferement = new List<DispensingFormulaDispensersReferement>();
                for (int i = 0; i < this._DispensersReferement.Count; i++)
                {
                    newDispensingFormulaComp.DispensersReferement.Add((DispensingFormulaDispensersReferement)this._DispensersReferement[i].Clone());
                }

                return newDispensingFormulaComp;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region Operator/Comparers

        public static int CompareByReqQtyASC(DispensingFormulaComp x, DispensingFormulaComp y)
        {
            try
            {
                int result = 0;
                // Bookmark comes first, ascending, and ReqQty only breaks ties. ReqQty is read in
                // each component's own unit, so a component requested by weight compares grams
                // against millilitres.
                result = x._ReferredOrderBookMark.CompareTo(y._ReferredOrderBookMark);
                if (result == 0)
                {
                    result = x.ReqQty.CompareTo(y.ReqQty);
                }
                return result;
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        public static int CompareByReqQtyDESC(DispensingFormulaComp x, DispensingFormulaComp y)
        {
            try
            {
                int result = 0;
                result = x._ReferredOrderBookMark.CompareTo(y._ReferredOrderBookMark);
                if (result == 0)
                {
                    // Only the quantity comparison is negated, so bookmarks stay ascending while
                    // larger quantities come first: with equal bookmarks, 20 sorts before 5.
                    result = -x.ReqQty.CompareTo(y.ReqQty);
                }
                return result;
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        public static int CompareByBookmark(DispensingFormulaComp x, DispensingFormulaComp y)
        {
            try
            {
                int result = 0;
                result = x._ReferredOrderBookMark.CompareTo(y._ReferredOrderBookMark);
                if (result == 0)
                {
                    // Ties on bookmark are broken by circuit number, ascending.
                    result = x.Circuit.CompareTo(y.Circuit);
                }
                return result;
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        #endregion
    }

    #endregion

    #region DispensingFormulaDispensersReferement

    /// <summary>
    /// One dispenser's share of a formula component: a requested and a dispensed quantity in a
    /// single unit, an optional maximum tolerance, and two indexes that start at -1 unless a
    /// constructor sets them.
    /// </summary>
    [Serializable]
    public class DispensingFormulaDispensersReferement : ICloneable
    {
        #region Members
        private int _DispenserIndex = -1;
        private int _DispenserFormulaIndex = -1;
        private double _ReqQty = 0;
        private double _DispQty = 0;
        private bool _HasDispensed = false;
        private DispensingTolerance _MaximumTolerance;
        private E_DispensingType _DispensingType = E_DispensingType.NotSet;
        private string _Code = "";
        #endregion

        #region Constructors
        public DispensingFormulaDispensersReferement()
        {
        }

        /// <summary>
        /// Leaves the requested quantity at 0 and no tolerance, so IsInTolerance returns false
        /// until a tolerance is assigned.
        /// </summary>
        public DispensingFormulaDispensersReferement(int pDispenserIndex, int pDispenserFormulaIndex)
            : this(pDispenserIndex, pDispenserFormulaIndex, 0, null)
        {
        }

        /// <summary>
        /// The dispenser formula index stays at -1.
        /// </summary>
        public DispensingFormulaDispensersReferement(int pDispenserIndex, double pReqQty)
            : this(pDispenserIndex, -1, pReqQty, null)
        {
        }

        public DispensingFormulaDispensersReferement(string pCode, int pDispenserIndex, double pReqQty)
            : this(pCode, pDispenserIndex, -1, pReqQty, null)
        {
        }

        public DispensingFormulaDispensersReferement(int pDispenserIndex, double pReqQty, DispensingTolerance pMaximumTolerance)
            : this(pDispenserIndex, -1, pReqQty, pMaximumTolerance)
        {
        }

        public DispensingFormulaDispensersReferement(string pCode, int pDispenserIndex, double pReqQty, DispensingTolerance pMaximumTolerance)
            : this(pCode, pDispenserIndex, -1, pReqQty, pMaximumTolerance)
        {
        }

        public DispensingFormulaDispensersReferement(int pDispenserIndex, int pDispenserFormulaIndex, double pReqQty, DispensingTolerance pMaximumTolerance)
            : this("", pDispenserIndex, pDispenserFormulaIndex, pReqQty, pMaximumTolerance)
        {
        }

        public DispensingFormulaDispensersReferement(string pCode, int pDispenserIndex, int pDispenserFormulaIndex, double pReqQty, DispensingTolerance pMaximumTolerance)
        {
            this._DispenserIndex = pDispenserIndex;
            this._DispenserFormulaIndex = pDispenserFormulaIndex;
            this._ReqQty = pReqQty;
            this._MaximumTolerance = pMaximumTolerance;
            this._Code = pCode;
        }
        #endregion

        #region Property
        public int DispenserIndex
        {
            get { return _DispenserIndex; }
            set { _DispenserIndex = value; }
        }

        public int DispenserFormulaIndex
        {
            get { return _DispenserFormulaIndex; }
            set { _DispenserFormulaIndex = value; }
        }

        public double ReqQty
        {
            get { return _ReqQty; }
            set { _ReqQty = value; }
        }

        public double DispQty
        {
            get { return _DispQty; }
            set { _DispQty = value; }
        }

        public bool HasDispensed
        {
            get { return _HasDispensed; }
            set { _HasDispensed = value; }
        }

        public DispensingTolerance MaximumTolerance
        {
            get { return _MaximumTolerance; }
            set { _MaximumTolerance = value; }
        }

        public string Code
        {
            get { return _Code; }
            set { _Code = value; }
        }

        public E_DispensingType DispensingType
        {
            get { return _DispensingType; }
            set { _DispensingType = value; }
        }

        #endregion

        #region Methode
        public Boolean IsInTolerance()
        {
            try
            {
                return this.IsInTolerance(E_ToleranceCalculationType.All);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public Boolean IsInTolerance(E_ToleranceCalculationType pType)
        {
            try
            {
                bool retVal = false;
                if (_MaximumTolerance != null)
                {
                    // Quantities go to GetToleranceG as they are, in whatever unit ReqQty holds.
                    // With default limits (0.5 percent, 0.5 absolute, 0.15 physical), ReqQty 10 in
                    // All mode gives max(min(0.05, 0.5), 0.15) = 0.15, so DispQty from 9.85 to
                    // 10.15 passes after rounding to three decimals.
                    double tol = Math.Round(this._MaximumTolerance.GetToleranceG(this._ReqQty, pType), 3);
                    if ((Math.Round(this._ReqQty, 3) - tol) <= Math.Round(this._DispQty, 3) && (Math.Round(this._ReqQty, 3) + tol) >= Math.Round(this._DispQty, 3))
                    {
                        retVal = true;
                    }
                }
                // With no tolerance assigned the result is false, unlike the component's list
                // check, where an empty list passes.
                return retVal;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            try
            {
                // Makes a shallow copy, so the MaximumTolerance reference is shared with the
                // original.
                return this.MemberwiseClone();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion
    }

    #endregion
}
