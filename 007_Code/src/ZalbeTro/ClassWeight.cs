/*
 * Models weights read from a scale and works out flow rates from them. Weight stores a single
 * value in the scale's unit and converts it on request into PC and device units, taking each unit
 * from a parent IScale when one is set, otherwise from its own field, and falling back to grams.
 * SteadyWeight and WeightReceivedArgs add a steadiness flag and the raw reading text for event
 * payloads. DetectedFlowRates wraps each per-minute weight passed to Add in a FlowRate, keeps a
 * history, and rescans it after every addition for a run of readings within tolerance that lasts
 * long enough to count as a steady flow rate.
 */
using System;
using System.Collections.Generic;
using HERO_UnitText;

namespace ZalbeTro
{
    /// <summary>
    /// _ScaleWeight is the only stored magnitude; PCWeight and DeviceWeight are computed from it on
    /// each read, and every weight setter refreshes _ReceivedDateTime.
    /// </summary>
    public class Weight : ICloneable
    {
        private double _ScaleWeight;
        private Unit _ScaleUnit;
        private Unit _PCUnit;
        private Unit _DeviceUnit;
        private IScale _Parent;

        /// <summary>
        /// Starts at construction time; the constructors that set ScaleWeight then overwrite it
        /// with the moment of that assignment.
        /// </summary>
        private DateTime _ReceivedDateTime = DateTime.Now;

        public Weight()
        {
            _ScaleUnit = GetGramsUnit();
            _PCUnit = GetGramsUnit();
            _DeviceUnit = GetGramsUnit();
        }

        /// <summary>
        /// Chains to the two-argument constructor with a weight of 0, so the timestamp still
        /// records construction time.
        /// </summary>
        public Weight(IScale pParent)
            : this(pParent, 0)
        {
        }

        /// <summary>
        /// Chains to this() so that the own unit fields are grams; while pParent is non-null, the
        /// unit getters read the parent's units instead.
        /// </summary>
        public Weight(IScale pParent, double pScaleWeight)
            : this()
        {
            _Parent = pParent;
            ScaleWeight = pScaleWeight;
        }

        public Weight(Unit pScaleUnit, Unit pPCUnit, Unit pDeviceUnit)
            : this(pScaleUnit, pPCUnit, pDeviceUnit, 0)
        {
        }

        /// <summary>
        /// Does not chain to this(), so null units are accepted here; the unit getters then fall
        /// back to a new grams unit on each read.
        /// </summary>
        public Weight(Unit pScaleUnit, Unit pPCUnit, Unit pDeviceUnit, double pScaleWeight)
        {
            _ScaleUnit = pScaleUnit;
            _PCUnit = pPCUnit;
            _DeviceUnit = pDeviceUnit;
            _Parent = null;
            ScaleWeight = pScaleWeight;
        }

        /// <summary>
        /// A parent's unit takes precedence over _ScaleUnit, so the setter has no visible effect
        /// while Parent is set. A null result becomes grams.
        /// </summary>
        public Unit ScaleUnit
        {
            get
            {
                try
                {
                    Unit q = null;
                    if (_Parent != null)
                    {
                        q = _Parent.ScaleUnit;
                    }
                    else
                    {
                        q = _ScaleUnit;
                    }
                    if (q == null)
                    {
                        q = GetGramsUnit();
                    }

                    return q;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            set
            {
                _ScaleUnit = value;
            }
        }

        /// <summary>
        /// Resolved in the same order as ScaleUnit: parent first, then the own field, then grams.
        /// </summary>
        public Unit PCUnit
        {
            get
            {
                try
                {
                    Unit q = null;
                    if (_Parent != null)
                    {
                        q = _Parent.PCUnit;
                    }
                    else
                    {
                        q = _PCUnit;
                    }
                    if (q == null)
                    {
                        q = GetGramsUnit();
                    }

                    return q;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            set
            {
                _PCUnit = value;
            }
        }

        /// <summary>
        /// Resolved in the same order as ScaleUnit; DeviceWeight converts into this unit.
        /// </summary>
        public Unit DeviceUnit
        {
            get
            {
                try
                {
                    Unit q = null;
                    if (_Parent != null)
                    {
                        q = _Parent.DeviceUnit;
                    }
                    else
                    {
                        q = _DeviceUnit;
                    }
                    if (q == null)
                    {
                        q = GetGramsUnit();
                    }

                    return q;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            set
            {
                _DeviceUnit = value;
            }
        }
        public IScale Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        /// <summary>
        /// Assigning the raw value also stamps the current time, which makes ReceivedDateTime the
        /// time of the last change rather than of construction.
        /// </summary>
        public double ScaleWeight
        {
            get { return _ScaleWeight; }
            set
            {
                _ScaleWeight = value;
                _ReceivedDateTime = DateTime.Now;
            }
        }
        /// <summary>
        /// Converts the stored scale value into PCUnit on each read, rounded to
        /// PCUnit.MaxDigitsShown. Because the units come from Parent when it is set, changing the
        /// parent's units changes this result without touching _ScaleWeight.
        /// </summary>
        public double PCWeight
        {
            get
            {

                try
                {
                    return ConvertWeight(_ScaleWeight, ScaleUnit, PCUnit);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            set
            {
                try
                {
                    // Converts back into ScaleUnit and rounds to ScaleUnit.MaxDigitsShown, so
                    // reading PCWeight right after setting it can give a slightly different
                    // number.
                    _ScaleWeight = ConvertWeight(value, PCUnit, ScaleUnit);
                    _ReceivedDateTime = DateTime.Now;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Works like PCWeight but with DeviceUnit as the target unit; the setter likewise rounds
        /// to ScaleUnit.MaxDigitsShown.
        /// </summary>
        public double DeviceWeight
        {
            get
            {
                try
                {
                    return ConvertWeight(_ScaleWeight, ScaleUnit, DeviceUnit);
                }
                catch (Exception ex)
                {

                    throw ex;
                }
            }
            set
            {
                try
                {
                    _ScaleWeight = ConvertWeight(value, DeviceUnit, ScaleUnit);
                    _ReceivedDateTime = DateTime.Now;
                }
                catch (Exception ex)
                {

                    throw ex;
                }
            }
        }
        public DateTime ReceivedDateTime
        {
            get { return _ReceivedDateTime; }
            set { _ReceivedDateTime = value; }
        }
        /// <summary>
        /// Returns a new instance on each call, so no caller can change a grams unit that others
        /// share.
        /// </summary>
        public static Unit GetGramsUnit()
        {
            return new Unit(0, "g", "g", 1.0, 0, 5, true, true);
        }

        /// <summary>
        /// Scales by the ratio Factor/FirstFraction of both units, e.g. 2.5 from a unit with Factor
        /// 1000 and FirstFraction 1 into one with Factor 1 and FirstFraction 1 gives 2.5 * 1000 / 1
        /// = 2500. The result is rounded to the target's MaxDigitsShown with Math.Round's default
        /// to-even midpoint rule. Null units throw.
        /// </summary>
        public static double ConvertWeight(double pWeight, Unit pFromUnit, Unit pToUnit)
        {
            try
            {
                double q = pWeight * (pFromUnit.Factor / pFromUnit.FirstFraction) / (pToUnit.Factor / pToUnit.FirstFraction);
                q = Math.Round(q, pToUnit.MaxDigitsShown);
                return q;
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        #region ICloneable Members

        /// <summary>
        /// MemberwiseClone gives a shallow copy: the clone shares the Unit objects and the Parent
        /// with the original, but keeps its own weight and timestamp.
        /// </summary>
        public virtual object Clone()
        {
            return MemberwiseClone();
        }

        #endregion
    }

    /// <summary>
    /// Adds only the IsSteady flag; every constructor passes straight through to Weight.
    /// </summary>
    public class SteadyWeight : Weight
    {
        private bool _IsSteady;

        public SteadyWeight() : base() { }
        public SteadyWeight(IScale pParent) : base(pParent) { }
        public SteadyWeight(IScale pParent, double pScaleWeight) : base(pParent, pScaleWeight) { }
        public SteadyWeight(Unit pScaleUnit, Unit pPCUnit, Unit pDeviceUnit) : base(pScaleUnit, pPCUnit, pDeviceUnit) { }
        public SteadyWeight(Unit pScaleUnit, Unit pPCUnit, Unit pDeviceUnit, double pScaleWeight) : base(pScaleUnit, pPCUnit, pDeviceUnit, pScaleWeight) { }

        public bool IsSteady
        {
            get { return _IsSteady; }
            set { _IsSteady = value; }
        }



        public override object Clone()
        {
            return this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Event payload for a received reading: a steady weight plus the raw reading text, with both
    /// strings empty unless given.
    /// </summary>
    public class WeightReceivedArgs : SteadyWeight
    {
        private string _ScaleNumberInformation = "";
        private string _ScaleCompleteInformation = "";

        public WeightReceivedArgs() : base() { }
        public WeightReceivedArgs(IScale pParent) : base(pParent) { }
        public WeightReceivedArgs(IScale pParent, double pScaleWeight) : base(pParent, pScaleWeight) { }
        public WeightReceivedArgs(IScale pParent, double pScaleWeight, string pScaleNumberInformation, string pScaleCompleteInformation)
            : base(pParent, pScaleWeight)
        {
            _ScaleNumberInformation = pScaleNumberInformation;
            _ScaleCompleteInformation = pScaleCompleteInformation;
        }

        public WeightReceivedArgs(Unit pScaleUnit, Unit pPCUnit, Unit pDeviceUnit) : base(pScaleUnit, pPCUnit, pDeviceUnit) { }
        public WeightReceivedArgs(Unit pScaleUnit, Unit pPCUnit, Unit pDeviceUnit, double pScaleWeight) : base(pScaleUnit, pPCUnit, pDeviceUnit, pScaleWeight) { }
        public WeightReceivedArgs(SteadyWeight pSteadyWeight)
            : this(pSteadyWeight, "", "")
        {
        }
        /// <summary>
        /// Only Parent, ScaleWeight, IsSteady and ReceivedDateTime are taken from pSteadyWeight;
        /// the own unit fields stay grams. ReceivedDateTime is assigned after ScaleWeight because
        /// the ScaleWeight setter stamps the current time, so reversing the order would lose the
        /// source timestamp.
        /// </summary>
        public WeightReceivedArgs(SteadyWeight pSteadyWeight, string pScaleNumberInformation, string pScaleCompleteInformation)
            : base(pSteadyWeight.Parent)
        {
            ScaleWeight = pSteadyWeight.ScaleWeight;
            IsSteady = pSteadyWeight.IsSteady;
            ReceivedDateTime = pSteadyWeight.ReceivedDateTime;
            _ScaleNumberInformation = pScaleNumberInformation;
            _ScaleCompleteInformation = pScaleCompleteInformation;
        }


        public string ScaleNumberInformation
        {
            get { return _ScaleNumberInformation; }
            set { _ScaleNumberInformation = value; }
        }
        public string ScaleCompleteInformation
        {
            get { return _ScaleCompleteInformation; }
            set { _ScaleCompleteInformation = value; }
        }

    }

    public class ScaleStatusChangedArgs
    {
        /// <summary>
        /// Defaults to CommunicationTimeOut, so args built with the parameterless constructor
        /// report IsInError as true.
        /// </summary>
        private E_ScaleStatus _Status = E_ScaleStatus.CommunicationTimeOut;

        public ScaleStatusChangedArgs() { }
        public ScaleStatusChangedArgs(E_ScaleStatus pErrorCode)
        {
            _Status = pErrorCode;
        }

        public E_ScaleStatus Status
        {
            get { return _Status; }
            set { _Status = value; }
        }
        /// <summary>
        /// True only for CommunicationTimeOut and DataError; every other status counts as not in
        /// error.
        /// </summary>
        public bool IsInError
        {
            get { return _Status == E_ScaleStatus.CommunicationTimeOut || _Status == E_ScaleStatus.DataError; }
        }
    }

    /// <summary>
    /// Plain carrier for a raw reading and its steadiness; HasDataErrors is not set by any
    /// constructor, so it stays false unless assigned.
    /// </summary>
    public class ProcessNewScaleWeightArgs
    {
        private double _ScaleWeight;
        private bool _FromScaleIsSteady;
        private bool _HasDataErrors;
        private string _ScaleNumberInformation = "";
        private string _ScaleCompleteInformation = "";

        public ProcessNewScaleWeightArgs()
        {
        }
        public ProcessNewScaleWeightArgs(double pScaleWeight, bool pIsScaleSteady)
            : this(pScaleWeight, pIsScaleSteady, "", "")
        {
        }
        public ProcessNewScaleWeightArgs(double pScaleWeight, bool pIsScaleSteady, string pScaleNumberInformation, string pScaleCompleteInformation)
        {
            _ScaleWeight = pScaleWeight;
            _FromScaleIsSteady = pIsScaleSteady;
            _ScaleNumberInformation = pScaleNumberInformation;
            _ScaleCompleteInformation = pScaleCompleteInformation;
        }
        public double ScaleWeight
        {
            get { return _ScaleWeight; }
            set { _ScaleWeight = value; }
        }
        public bool FromScaleIsSteady
        {
            get { return _FromScaleIsSteady; }
            set { _FromScaleIsSteady = value; }
        }
        public bool HasDataErrors
        {
            get { return _HasDataErrors; }
            set { _HasDataErrors = value; }
        }
        public string ScaleNumberInformation
        {
            get { return _ScaleNumberInformation; }
            set { _ScaleNumberInformation = value; }
        }
        public string ScaleCompleteInformation
        {
            get { return _ScaleCompleteInformation; }
            set { _ScaleCompleteInformation = value; }
        }
    }

    /// <summary>
    /// A per-minute weight in the scale unit, plus the same rate as kg per minute and as that value
    /// divided by pSw.
    /// </summary>
    public class FlowRate : Weight
    {
        private double _KgPerMinuteFlowRate;
        private double _LtPerMinuteFlowRate;
        public FlowRate(IScale pParent, double pScaleUnitPerMinuteFlowWeight, double pSw)
            : base(pParent, pScaleUnitPerMinuteFlowWeight)
        {
            try
            {
                // Converts into a unit built here with the label "Kg"; with no parent, ScaleUnit
                // is grams.
                _KgPerMinuteFlowRate = Weight.ConvertWeight(ScaleWeight, ScaleUnit, new Unit(0, "", "Kg", 1000, 0, 3, true, true));
                // A zero or negative pSw is replaced by 1, so the litre value then equals the kg
                // value and no division by zero occurs.
                if (pSw <= 0)
                {
                    pSw = 1;
                }
                // For example, 2.0 kg per minute with pSw 0.8 gives 2.0 / 0.8 = 2.5 litres per
                // minute.
                _LtPerMinuteFlowRate = _KgPerMinuteFlowRate / pSw;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public double KgPerMinuteFlowRate
        {
            get
            {
                try
                {
                    return _KgPerMinuteFlowRate;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            // The internal setters let DetectedFlowRates store averaged values directly; nothing
            // recomputes them from ScaleWeight afterwards, so the three values can drift apart.
            internal set { _KgPerMinuteFlowRate = value; }
        }
        public double LtPerMinuteFlowRate
        {
            get
            {
                try
                {
                    return _LtPerMinuteFlowRate;
                }
                catch (Exception ex)
                {

                    throw ex;
                }
            }

            internal set { _LtPerMinuteFlowRate = value; }
        }

        #region ICloneable Members

        public override object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }

    /// <summary>
    /// Keeps the history of FlowRate readings for one parent scale and, after each Add, reports
    /// whether a steady rate was found and whether the newest reading belongs to it.
    /// </summary>
    public class DetectedFlowRates
    {
        private IScale _Parent;
        private bool _IsCurrentlySteady;

        private FlowRate _CurrentFlowRate;
        private bool _IsSteadyFlowRateDetected;
        private FlowRate _SteadyFlowRate;
        private List<FlowRate> _FlowRates = new List<FlowRate>();

        /// <summary>
        /// The default tolerances and minimum time are overwritten by both constructors.
        /// </summary>
        private double _FlowRateLtPerMinutesToleranceAbs = 0.05;
        private double _FlowRateLtPerMinutesTolerancePerc = 5;
        /// <summary>
        /// In milliseconds, compared against the spans between ReceivedDateTime values.
        /// </summary>
        private double _FlowRateSteadyMinTime = 1500; 
        private DateTime _StartDateTime = DateTime.MinValue;
        private DateTime _StopDateTime = DateTime.MinValue;
        private DateTime _SteadyFlowRateStartDateTime = DateTime.MinValue;
        private DateTime _SteadyFlowRateStopDateTime = DateTime.MinValue;
        private double _Sw = 1;

        /// <summary>
        /// Copies the tolerances and minimum steady time from pParent, so pParent must not be null;
        /// StartDateTime is set to the moment of construction.
        /// </summary>
        public DetectedFlowRates(IScale pParent,double pSw)
        {
            _Parent = pParent;
            _FlowRateLtPerMinutesToleranceAbs = _Parent.FlowRateLtPerMinutesToleranceAbs;
            _FlowRateLtPerMinutesTolerancePerc = _Parent.FlowRateLtPerMinutesTolerancePerc;
            _FlowRateSteadyMinTime = _Parent.FlowRateSteadyMinTime;
            _Sw = pSw;
            _StartDateTime = DateTime.Now;
        }
        /// <summary>
        /// Runs the parent-based constructor first, so pParent is still read and must not be null,
        /// and then replaces its values with the explicit ones.
        /// </summary>
        public DetectedFlowRates(IScale pParent, double pFlowRateLtPerMinutesToleranceAbs, double pFlowRateLtPerMinutesTolerancePerc, double pFlowRateSteadyMinTime,double pSw) : this(pParent,pSw)
        {
            _FlowRateLtPerMinutesToleranceAbs = pFlowRateLtPerMinutesToleranceAbs;
            _FlowRateLtPerMinutesTolerancePerc = pFlowRateLtPerMinutesTolerancePerc;
            _FlowRateSteadyMinTime = pFlowRateSteadyMinTime;
            _Sw = pSw;
        }
        public IScale Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }
        public double FlowRateLtPerMinutesToleranceAbs
        {
            get { return _FlowRateLtPerMinutesToleranceAbs; }
            set { _FlowRateLtPerMinutesToleranceAbs = value; }
        }
        public double FlowRateLtPerMinutesTolerancePerc
        {
            get { return _FlowRateLtPerMinutesTolerancePerc; }
            set { _FlowRateLtPerMinutesTolerancePerc = value; }
        }
        public double FlowRateSteadyMinTime
        {
            get { return _FlowRateSteadyMinTime; }
            set { _FlowRateSteadyMinTime = value; }
        }

        public List<FlowRate> FlowRates
        {
            get { return _FlowRates; }
            set { _FlowRates = value; }
        }
        public DateTime StartDateTime
        {
            get { return _StartDateTime; }
            set { _StartDateTime = value; }
        }
        public DateTime StopDateTime
        {
            get { return _StopDateTime; }
            set { _StopDateTime = value; }
        }
        public DateTime SteadyFlowRateStartDateTime
        {
            get { return _SteadyFlowRateStartDateTime; }
            set { _SteadyFlowRateStartDateTime = value; }
        }
        public DateTime SteadyFlowRateStopDateTime
        {
            get { return _SteadyFlowRateStopDateTime; }
            set { _SteadyFlowRateStopDateTime = value; }
        }
        public bool IsCurrentlySteady
        {
            get { return _IsCurrentlySteady; }
            set { _IsCurrentlySteady = value; }
        }
        public FlowRate CurrentFlowRate
        {
            get { return _CurrentFlowRate; }
            set { _CurrentFlowRate = value; }
        }
        public bool IsSteadyFlowRateDetected
        {
            get { return _IsSteadyFlowRateDetected; }
            set { _IsSteadyFlowRateDetected = value; }
        }
        public FlowRate SteadyFlowRate
        {
            get { return _SteadyFlowRate; }
            set { _SteadyFlowRate = value; }
        }
        public double Sw
        {
            get { return _Sw; }
            set { _Sw = value; }
        }
        /// <summary>
        /// Returns a new grams unit on each call, like Weight.GetGramsUnit.
        /// </summary>
        public static Unit GetGramsUnit()
        {
            return new Unit(0, "g", "g", 1.0, 0, 5, true, true);
        }

        /// <summary>
        /// Uses the same formula and rounding as Weight.ConvertWeight.
        /// </summary>
        public static double ConvertWeight(double pWeight, Unit pFromUnit, Unit pToUnit)
        {
            try
            {
                double q = pWeight * (pFromUnit.Factor / pFromUnit.FirstFraction) / (pToUnit.Factor / pToUnit.FirstFraction);
                q = Math.Round(q, pToUnit.MaxDigitsShown);
                return q;
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        /// <summary>
        /// Shallow copy: the clone shares the _FlowRates list and the FlowRate objects, so adding
        /// to one changes the other.
        /// </summary>
        public virtual object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Each reading is stamped when its FlowRate is built, which gives UpdateData its time
        /// order; CurrentFlowRate always becomes the newest reading, steady or not.
        /// </summary>
        public void Add(double pCurrentScaleUnitPerMinuteFlowRate)
        {
            try
            {
                FlowRate q = new FlowRate(_Parent, pCurrentScaleUnitPerMinuteFlowRate,_Sw);
                _CurrentFlowRate = q;
                _FlowRates.Add(q);

                UpdateData();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        private void UpdateData()
        {
            try
            {

                // Needs at least two readings; with one, the steady flags and values keep their
                // previous state.
                if (_FlowRates.Count > 1)
                {
                    FlowRate lLastAdded = _FlowRates[_FlowRates.Count - 1];
                    List<FlowRate> lMaybeSteadyFlowRates = new List<FlowRate>();
                    lMaybeSteadyFlowRates.Add(lLastAdded);
                    // Readings older than max(60000, 2 × minimum time) ms relative to the run's
                    // reference are dropped, e.g. 60000 ms with the default 1500 ms.
                    int lMsMaxFlowRateLost = Math.Max(60000, (int)_FlowRateSteadyMinTime * 2);
                    bool lSteadyFlowRateDetected = false;
                    bool lCurrentSteady = false;

                    // Tolerance is absolute or a percentage of the reference, whichever is larger:
                    // a reference of 2.0 L/min at 5 % gives max(0.05, 0.1) = 0.1, so the range is
                    // 1.9 to 2.1.
                    double lTolerance = Math.Max(_FlowRateLtPerMinutesToleranceAbs, lLastAdded.LtPerMinuteFlowRate * _FlowRateLtPerMinutesTolerancePerc / 100);

                    // Walks from newest to oldest. RemoveAt(i) only shifts later indices, which
                    // have already been visited, so the walk stays correct.
                    for (int i = _FlowRates.Count - 2; i >= 0; i--)
                    {
                        if (_FlowRates[i].LtPerMinuteFlowRate >= lLastAdded.LtPerMinuteFlowRate - lTolerance && _FlowRates[i].LtPerMinuteFlowRate <= lLastAdded.LtPerMinuteFlowRate + lTolerance)
                        {
                            lMaybeSteadyFlowRates.Add(_FlowRates[i]);
                            // Span from the run's reference, its newest member, to the oldest
                            // reading matched so far. For example, readings 2.00, 2.02, 1.98 and
                            // 2.01 at 0, 500, 1000 and 1500 ms reach 1500 ms at the first reading,
                            // which makes the run steady.
                            int lMsTime = (int)(lMaybeSteadyFlowRates[0].ReceivedDateTime - lMaybeSteadyFlowRates[lMaybeSteadyFlowRates.Count - 1].ReceivedDateTime).TotalMilliseconds;
                            if (lMsTime >= _FlowRateSteadyMinTime)
                            {
                                lSteadyFlowRateDetected = true;
                                // Reference equality, since FlowRate does not override Equals
                                // here: the newest reading counts as steady only if no
                                // out-of-tolerance reset moved the reference away from it.
                                lCurrentSteady = lMaybeSteadyFlowRates[0].Equals(_FlowRates[_FlowRates.Count - 1]);
                                // Once the steady run is longer than the cutoff, the old matching
                                // reading is removed from the history but stays in this scan's run
                                // and average.
                                if (lMsTime >= lMsMaxFlowRateLost)
                                {
                                    _FlowRates.RemoveAt(i);
                                }
                            }
                        }
                        else
                        {
                            //è fuori tolleranza
                            if (!lSteadyFlowRateDetected)
                            {
                                // No steady run yet, so the run restarts at this older reading,
                                // with a tolerance recomputed around it.
                                lMaybeSteadyFlowRates.Clear();
                                lMaybeSteadyFlowRates.Add(_FlowRates[i]);
                                lLastAdded = _FlowRates[i];
                                lTolerance = Math.Max(_FlowRateLtPerMinutesToleranceAbs, lLastAdded.LtPerMinuteFlowRate * _FlowRateLtPerMinutesTolerancePerc / 100);
                            }
                            else
                            {
                                // A steady run already exists, so older readings outside its
                                // tolerance are discarded from the history.
                                _FlowRates.RemoveAt(i);
                            }

                        }
                    }
                    _IsCurrentlySteady = lCurrentSteady;

                    // Only a detection writes these fields; IsSteadyFlowRateDetected is never
                    // reset here, and SteadyFlowRate keeps the last detected run.
                    if (lSteadyFlowRateDetected)
                    {
                        _IsSteadyFlowRateDetected = lSteadyFlowRateDetected;
                        // The oldest run member gives the start time and the reference gives the
                        // stop time.
                        _SteadyFlowRateStartDateTime = lMaybeSteadyFlowRates[lMaybeSteadyFlowRates.Count - 1].ReceivedDateTime;
                        _SteadyFlowRateStopDateTime = lMaybeSteadyFlowRates[0].ReceivedDateTime;
                        double lFlowRateAvg = 0;
                        for (int i = 0; i < lMaybeSteadyFlowRates.Count; i++)
                        {
                            lFlowRateAvg += lMaybeSteadyFlowRates[i].LtPerMinuteFlowRate;
                        }
                        // Plain mean in litres per minute, e.g. (2.01 + 1.98 + 2.02 + 2.00) / 4 =
                        // 2.0025.
                        lFlowRateAvg /= lMaybeSteadyFlowRates.Count;
                        // Built with a weight of 0 and then overwritten, so the constructor's kg
                        // and litre values are replaced by the average and its kg equivalent, avg
                        // × Sw.
                        _SteadyFlowRate = new FlowRate(_Parent, 0,_Sw);
                        _SteadyFlowRate.LtPerMinuteFlowRate = lFlowRateAvg;
                        _SteadyFlowRate.KgPerMinuteFlowRate = lFlowRateAvg * _Sw;
                        // Converts the kg rate back into the parent's ScaleUnit, which needs
                        // _Parent non-null; the ScaleWeight setter also stamps the current time,
                        // so ReceivedDateTime shows when the average was computed.
                        _SteadyFlowRate.ScaleWeight = Weight.ConvertWeight(_SteadyFlowRate.KgPerMinuteFlowRate, new Unit(0, "Kg", "Kg", 1000, 0, 3, true, true), _Parent.ScaleUnit);
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
