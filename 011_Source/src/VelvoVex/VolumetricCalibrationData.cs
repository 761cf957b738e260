/*
 * Stores the volumetric calibration of one circuit, persists it as XML in C<circuit>.cal under the
 * parent list's CalibrationPath, and runs calibration sequences that update the Factor of entries
 * in VolumetricThresholds. Each calibration needs _Parent.Parent to be a VDispenser that reports
 * ready. It then performs test dispenses through SingleVolumetricDispensing and reads the detected
 * volume back from SingleVolumetricDispensingArgs. CalibrateVolumetricThr measures two points per
 * threshold and calls the recursive FindLinearity to add points when a result is out of tolerance.
 * The thresholds list is not part of the XML, and events hand weighing, taring and can changes to
 * subscribers.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace VelvoVex
{
    [Serializable]
    public partial class VolumetricCalibrationData : IVolumetricCalibrationData
    {
        /// <summary>
        /// Forms the calibration file name in GetXmlFullFileName and is written as an XML
        /// attribute.
        /// </summary>
        protected int _Circuit = 0;

        #region Other calibration parameters
        protected double _GravimetricVolumetricSecurityPerc = 10.0f;
        protected double _GravimetricAutoCalibrationThrG = 10.0f;
        protected DispensingTolerance _GravimetricAutocalibrationTolerance = new DispensingTolerance(0.2, true, 0.2, true, 5.0f);
        protected double _VolumetricMinML = 0.077;
        /// <summary>
        /// Not serialized. OnInizialize creates a fresh empty list whose parent is this object, and
        /// Load keeps this instance's list instead of taking the deserialized one.
        /// </summary>
        protected IVolumetricThresholdDataList _VolumetricThresholds = null;
        protected int _VolumetricMinSteps = 0;
        protected DispensingTolerance _AdviseTolerance = new DispensingTolerance();
        protected DispensingTolerance _MaximumTolerance = new DispensingTolerance();
        /// <summary>
        /// Only this field initializer creates the object, because OnInizialize does not reset it.
        /// ValidateData recreates it when it is null.
        /// </summary>
        protected SharedComponentDispensingRules _SharedComponentRules = new SharedComponentDispensingRules();
        #endregion

        protected IVolumetricCalibrationDataList _Parent = null;

        /// <summary>
        /// Capacity of the collection can and the amount already dispensed into it. ControlPail
        /// compares their sum with the next dispense, and ResetCalibrationDispensed zeroes both.
        /// </summary>
        protected double _CanCapacityML = 0.0f;
        protected double _DispensedML = 0.0f;

        public VolumetricCalibrationData()
        {
            // The parameterless constructor is what XmlSerializer uses to create the temporary
            // instance in Load.
            OnInizialize();
        }

        public VolumetricCalibrationData(IVolumetricCalibrationDataList pParent, int pCircuit)
        {
            // OnInizialize clears _Parent and _Circuit, so both must be assigned after the call.
            // Swapping the order would lose both arguments.
            OnInizialize();
            _Parent = pParent;
            _Circuit = pCircuit;
        }

        /// <summary>
        /// Because this is virtual and called from the constructors, an override runs before any
        /// derived constructor body. Rebuilds every data field except _SharedComponentRules,
        /// including a new, empty thresholds list.
        /// </summary>
        protected virtual void OnInizialize()
        {
            _Circuit = 0;

            _GravimetricVolumetricSecurityPerc = 10.0f;
            _GravimetricAutoCalibrationThrG = 10.0f;
            _GravimetricAutocalibrationTolerance = new DispensingTolerance(0.2, true, 0.2, true, 5.0f);
            _VolumetricMinML = 0.077;
            _VolumetricThresholds = new VolumetricThresholdDataList(this);
            _VolumetricMinSteps = 0;
            _AdviseTolerance = new DispensingTolerance();
            _MaximumTolerance = new DispensingTolerance();

            _Parent = null;
            _CanCapacityML = 0.0f;
            _DispensedML = 0.0f;
        }

         #region IVolumetricCalibrationData Members

        [XmlAttribute]
        public virtual int Circuit
        {
            get{ return _Circuit; }
            set{ _Circuit = value;}
        }

        public virtual DispensingTolerance MaximumTolerance
        {
            get { return _MaximumTolerance; }
            set { _MaximumTolerance = value; }
        }

        public virtual DispensingTolerance AdviseTolerance
        {
            get { return _AdviseTolerance; }
            set { _AdviseTolerance = value; }
        }

        public virtual double VolumetricMinML
        {
            get { return _VolumetricMinML; }
            set { _VolumetricMinML = value; }
        }

        /// <summary>
        /// XmlIgnore keeps the thresholds out of the .cal file, so Save does not write them and
        /// Load does not read them.
        /// </summary>
        [XmlIgnore]
        public virtual IVolumetricThresholdDataList VolumetricThresholds
        {
            get { return _VolumetricThresholds; }
            set { _VolumetricThresholds = value; }
        }

        public virtual double GravimetricVolumetricSecurityPerc
        {
            get { return _GravimetricVolumetricSecurityPerc; }
            set { _GravimetricVolumetricSecurityPerc = value; }
        }

        public virtual double GravimetricAutoCalibrationThrG
        {
            get { return _GravimetricAutoCalibrationThrG; }
            set { _GravimetricAutoCalibrationThrG = value; }
        }

        public virtual DispensingTolerance GravimetricAutocalibrationTolerance
        {
            get { return _GravimetricAutocalibrationTolerance; }
            set { _GravimetricAutocalibrationTolerance = value; }
        }

        public virtual int VolumetricMinSteps
        {
            get { return _VolumetricMinSteps; }
            set { _VolumetricMinSteps = value; }
        }

        /// <summary>
        /// Written as an attribute, but Load does not copy it back from the file, because
        /// CloneInfoFrom skips it; the same holds for DispensedML.
        /// </summary>
        [XmlAttribute]
        public virtual double CanCapacityML
        {
            get { return _CanCapacityML; }
            set { _CanCapacityML = value; }
        }

        [XmlAttribute]
        public virtual double DispensedML
        {
            get { return _DispensedML; }
            set { _DispensedML = value; }
        }

        public virtual SharedComponentDispensingRules SharedComponentRules
        {
            get { return _SharedComponentRules; }
            set { _SharedComponentRules = value; }
        }

        public virtual double MaxSpeed
        {
            get { throw new NotSupportedException(); }
        }

        public virtual double DefaultVolumetricCalibration
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// A missing file counts as success and leaves the current values. Read or parse errors are
        /// swallowed by the inner catch with a false result, yet ValidateData still runs. Only an
        /// exception from ValidateData reaches the outer catch.
        /// </summary>
        public virtual bool Load()
        {
            bool toReturn = false;

            try
            {
                try
                {
                    if (System.IO.File.Exists(this.GetXmlFullFileName()))
                    {
                        //Deserialize an existing Calibration File.
                        XmlSerializer serializer = new XmlSerializer(typeof(VolumetricCalibrationData));
                        TextReader reader = new StreamReader(this.GetXmlFullFileName());
                        VolumetricCalibrationData dummy = (VolumetricCalibrationData)serializer.Deserialize(reader);
                        reader.Close();
                        // CloneInfoFrom would otherwise replace the list with the temporary
                        // instance's freshly built empty list, whose Parent is that instance.
                        // Saving and restoring the reference keeps this object's thresholds and
                        // their parent link.
                        IVolumetricThresholdDataList currentThresholds = _VolumetricThresholds;
                        // Tolerances and shared rules are taken over by reference from the
                        // temporary object. Circuit, CanCapacityML, DispensedML and
                        // VolumetricMinSteps keep their in-memory values.
                        this.CloneInfoFrom(dummy);
                        _VolumetricThresholds = currentThresholds;
                        dummy = null;
                        toReturn = true;
                    }
                    else
                    {
                        toReturn = true;
                    }
                }
                catch
                {
                }

                this.ValidateData();
            }
            catch
            {
                toReturn = false;
            }

            return toReturn;
        }

        /// <summary>
        /// Needs a parent with a non-empty CalibrationPath. The directory is created on demand and
        /// the file is overwritten with the public read/write properties, without the ignored
        /// thresholds list. Any exception gives false.
        /// </summary>
        public virtual bool Save()
        {
            bool toReturn = false;

            try
            {
                if (_Parent != null && _Parent.CalibrationPath != "")
                {
                    if (!Directory.Exists(_Parent.CalibrationPath))
                    {
                        Directory.CreateDirectory(_Parent.CalibrationPath);
                    }
                    XmlSerializer serializer = new XmlSerializer(typeof(VolumetricCalibrationData));
                    TextWriter textWriter = new StreamWriter(this.GetXmlFullFileName());
                    serializer.Serialize(textWriter, this);
                    textWriter.Close();
                    toReturn = true;
                }
            }
            catch
            {
                toReturn = false;
            }

            return toReturn;
        }

        public virtual IVolumetricCalibrationDataList GetParent()
        {
            return _Parent;
        }

        public virtual void SetParent(IVolumetricCalibrationDataList pParent)
        {
            _Parent = pParent;
        }

        /// <summary>
        /// Example: CalibrationPath "cal" and circuit 3 give "cal", the separator, then "C3.cal".
        /// With no parent the result is just "C3.cal", relative to the working directory. An empty
        /// CalibrationPath still adds the separator, so the result is the separator followed by
        /// "C3.cal".
        /// </summary>
        public virtual string GetXmlFullFileName()
        {
            try
            {
                string retValue = "";
                if (_Parent != null)
                {
                    retValue = _Parent.CalibrationPath + System.IO.Path.DirectorySeparatorChar;
                }
                retValue = retValue + "C" + _Circuit.ToString() + ".cal";
                return retValue;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Assigns references rather than copies, so afterwards both objects share the tolerance
        /// objects, the thresholds list and the shared-component rules. Changing any of these
        /// through one object affects the other. Circuit, parent, can values and VolumetricMinSteps
        /// are not copied. A null source raises NullReferenceException, which is rethrown.
        /// </summary>
        public virtual void CloneInfoFrom(IVolumetricCalibrationData pSource)
        {
            try
            {
                _GravimetricVolumetricSecurityPerc = pSource.GravimetricVolumetricSecurityPerc;
                _GravimetricAutoCalibrationThrG = pSource.GravimetricAutoCalibrationThrG;
                _GravimetricAutocalibrationTolerance = pSource.GravimetricAutocalibrationTolerance;
                _VolumetricMinML = pSource.VolumetricMinML;
                _VolumetricThresholds = pSource.VolumetricThresholds;
                _MaximumTolerance = pSource.MaximumTolerance;
                _AdviseTolerance = pSource.AdviseTolerance;
                _SharedComponentRules = pSource.SharedComponentRules;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        #region IData Members

        /// <summary>
        /// A negative security percentage or auto-calibration threshold is reset, while zero is
        /// kept; VolumetricMinML must be above zero. The list's ValidateData may remove entries or
        /// refill defaults, so threshold positions can change after this call. A null tolerance or
        /// null list throws, and the exception is rethrown.
        /// </summary>
        public virtual void ValidateData()
        {
            try
            {
                if (this._GravimetricVolumetricSecurityPerc < 0)
                {
                    this._GravimetricVolumetricSecurityPerc = 10.0f;
                }

                if (this._GravimetricAutoCalibrationThrG < 0)
                {
                    this._GravimetricAutoCalibrationThrG = 10.0f;
                }
                this._GravimetricAutocalibrationTolerance.ValidateData();
                
                if (this._VolumetricMinML <= 0)
                {
                    this._VolumetricMinML = 0.078;
                }

                this._VolumetricThresholds.ValidateData();    

                
                _MaximumTolerance.ValidateData();
                _AdviseTolerance.ValidateData();

                if (_SharedComponentRules == null)
                {
                    _SharedComponentRules = new SharedComponentDispensingRules();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        #endregion

        #endregion

        #region events management

        public event CalibrationCanEventHandler CalibrationCan;
        public event CalibrationStartEventHandler CalibrationStart;
        public event CalibrationStopEventHandler CalibrationStop;
        public event SteadyWeightRequestEventHandler SteadyWeightRequest;
        public event SteadyWeightRequestEventHandler TareScaleRequest;

        /// <summary>
        /// Handlers may change CapacityML and DispensedML in the args. Unless a handler sets
        /// UndoCalibration, DispensedML is then forced to zero, which marks the can as emptied, and
        /// ControlPail copies both values back. With no handler, the args are left untouched.
        /// </summary>
        public void OnCalibrationCan(CalibrationCanEventArgs e)
        {
            if (CalibrationCan != null)
            {
                CalibrationCan(this, e);
                if (e.UndoCalibration == false)
                {
                    e.DispensedML = 0;
                }
            }
        }

        public void OnCalibrationStart(CalibrationStartEventArgs e)
        {
            if (CalibrationStart != null)
            {
                CalibrationStart(this, e);
            }
        }

        public void OnCalibrationStop(CalibrationStopEventArgs e)
        {
            if (CalibrationStop != null)
            {
                CalibrationStop(this, e);
            }
        }

        /// <summary>
        /// The result is set to a failed, non-timed-out state before the handlers run, so a handler
        /// that does not fill it in leaves a failure. With no subscriber, the result reports
        /// failure with IsInTimeOut set. e.eventResult must not be null.
        /// </summary>
        protected virtual void OnSteadyWeightRequest(SteadyWeightRequestEventArgs e)
        {
            try
            {
                if (SteadyWeightRequest != null)
                {
                    e.eventResult.Succesful = false;
                    e.eventResult.IsInTimeOut = false;
                    e.eventResult.Weight = 0.0f;
                    e.eventResult.SteadyTime = 0;
                    SteadyWeightRequest(this, e);
                }
                else
                {
                    e.eventResult.Weight = 0.0f;
                    e.eventResult.Succesful = false;
                    e.eventResult.IsInTimeOut = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Same contract as OnSteadyWeightRequest, but raises TareScaleRequest, which uses the same
        /// handler and argument types.
        /// </summary>
        protected virtual void OnTareScaleRequest(SteadyWeightRequestEventArgs e)
        {
            try
            {
                if (TareScaleRequest != null)
                {
                    e.eventResult.Succesful = false;
                    e.eventResult.IsInTimeOut = false;
                    e.eventResult.Weight = 0.0f;
                    e.eventResult.SteadyTime = 0;
                    TareScaleRequest(this, e);
                }
                else
                {
                    e.eventResult.Weight = 0.0f;
                    e.eventResult.Succesful = false;
                    e.eventResult.IsInTimeOut = true;
                }
            }
            catch (Exception e1)
            {
                throw e1;
            }
        }

        #endregion

        #region calibration operations

        public virtual void PrepareToCalibrate()
        {
        }

        public virtual void EndOfCalibration()
        {
        }

        /// <summary>
        /// With capacity at zero, the next ControlPail call that has a CalibrationCan subscriber
        /// always raises the event, because no non-negative amount is below zero.
        /// </summary>
        public virtual void ResetCalibrationDispensed()
        {
            _DispensedML = 0.0f;
            _CanCapacityML = 0.0f;
        }

        /// <summary>
        /// Dispenses FastCalibrationML with the threshold that covers it and scales that factor by
        /// detected over expected volume. Example: factor 1.0, 50 mL expected and 48 mL detected
        /// give 0.96, and SetGlobalFactor then multiplies every other threshold by 0.96. Returns
        /// false if the parent chain is missing, the dispenser is not ready, the dispense fails or
        /// detects 10 mL or less, or anything throws.
        /// </summary>
        public virtual bool CalibrateFastVolumetric(double pSW)
        {
            bool toReturn = false;
            try
            {
                // GlobalThreshold sorts the list, and it returns a new threshold that is not in
                // the list when the list is empty.
                IVolumetricThresholdData theSelectedThreshold = _VolumetricThresholds.GlobalThreshold;
                if (_Parent != null && _Parent.Parent != null)
                {
                    // A parent that is not a VDispenser throws InvalidCastException, which the
                    // catch turns into false.
                    VDispenser theDispenser = (VDispenser)_Parent.Parent;

                    if (theDispenser.IsReadyToDispense(true))
                    {
                        theDispenser._AbortSent = false;
                        double speed = theSelectedThreshold.SpeedPerc * MaxSpeed / 100.0f;

                        SingleVolumetricDispensingArgs args = new SingleVolumetricDispensingArgs(theSelectedThreshold);
                        args.ExpML = _VolumetricThresholds.FastCalibrationML;
                        args.Steps = theSelectedThreshold.CalculateSteps(args.ExpML);
                        args.SW = pSW;
                        // Passes pAllowMoreTime as false, unlike the one-argument overload that
                        // the other calibrations use.
                        if (SingleVolumetricDispensing(args, false) && args.DetML > 10f)
                        {
                            double newFactor = theSelectedThreshold.Factor * args.DetML / args.ExpML;
                            if (newFactor > 0)
                            {
                                this._VolumetricThresholds.SetGlobalFactor(newFactor);
                                toReturn = true;
                            }
                        }
                    }
                }
            }
            catch
            {
                toReturn = false;
            }
            return toReturn;
        }

        public virtual bool CalibrateDrop(double pSW)
        {
            return false;
        }

        /// <summary>
        /// Looks the threshold up by position. An invalid index throws and is rethrown, unlike
        /// failures inside the calibration itself, which return false.
        /// </summary>
        public virtual bool CalibrateVolumetricThr(int pIndex, double pSW, bool pUseAsGlobalFactor)
        {
            try
            {
                return CalibrateVolumetricThr(this._VolumetricThresholds[pIndex], pSW, pUseAsGlobalFactor);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Calibrates only the chosen threshold and leaves the other factors alone.
        /// </summary>
        public virtual bool CalibrateVolumetricThr(int pIndex, double pSW)
        {
            try
            {
                return CalibrateVolumetricThr(pIndex, pSW, false);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public virtual bool CalibrateVolumetricThr(IVolumetricThresholdData pData, double pSW)
        {
            try
            {
                return CalibrateVolumetricThr(pData, pSW, false);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Two-point calibration of one threshold. It dispenses the threshold's own ML, derives
        /// Factor from the detected volume, then dispenses the lower bound of the threshold's range
        /// and records both points. Points and HasPoints are cleared before the first dispense, so
        /// a run that fails leaves the threshold without points and possibly with a new Factor.
        /// Success is reported directly only when a threshold above the first gets its second
        /// dispense in tolerance without recalculated steps. In every other case FindLinearity adds
        /// intermediate points.
        /// </summary>
        public virtual bool CalibrateVolumetricThr(IVolumetricThresholdData pData, double pSW, bool pUseAsGlobalFactor)
        {
            bool toReturn = false;

            try
            {
                double minML = 0.0f;

                if (pData.Factor <= 0)
                {
                    pData.Factor = 1.0f;
                }
                double oldFactor = pData.Factor;


                if (pSW <= 0)
                {
                    pSW = 1.0f;
                }

                // The lower bound is VolumetricMinML for the first threshold, or for one not in
                // the list (IndexOf returns -1). Otherwise it is the ML of the previous entry,
                // which relies on the list being sorted by ML, as GetIndexFromML leaves it.
                int selectedThr = this._VolumetricThresholds.IndexOf(pData);
                if (selectedThr <= 0)
                {
                    minML = this._VolumetricMinML;
                }
                else
                {
                    minML = this._VolumetricThresholds[selectedThr - 1].ML;
                }

                if (_Parent != null && _Parent.Parent != null)
                {
                    VDispenser theDispenser = (VDispenser)_Parent.Parent;

                    if (theDispenser.IsReadyToDispense(true))
                    {
                        theDispenser._AbortSent = false;
                        double speed = pData.SpeedPerc * MaxSpeed / 100.0f;

                        SingleVolumetricDispensingArgs args = new SingleVolumetricDispensingArgs(pData);
                        args.ExpML = pData.ML;
                        args.Steps = pData.CalculateSteps(args.ExpML);
                        args.SW = pSW;
                        pData.HasPoints = false;
                        pData.Points.Clear();

                        int steps1 = args.Steps;
                        double ml1 = 0.0f;

                        if (SingleVolumetricDispensing(args))
                        {
                            //First point
                            ml1 = args.DetML;
                            if (ml1 > 0 && steps1 > 0)
                            {
                                // Example: with DefaultVolumetricCalibration at 1000, 2000 steps
                                // and 9.8 mL detected, Factor is round(9800) / 2000 = 4.9. A zero
                                // detected volume or zero steps falls back to a factor of 1.
                                pData.Factor = Math.Round(args.DetML * DefaultVolumetricCalibration, 0) / args.Steps;
                            }
                            else
                            {
                                pData.Factor = 1.0f;
                            }

                            //Second Point
                            steps1 = args.Steps;
                            // Just above, steps1 takes args.Steps as the first dispense left it.
                            // The second dispense targets the lower bound with the new factor;
                            // continuing the example, 1 mL gives round(1 × 1000 / 4.9) = 204
                            // steps.
                            args.ExpML = minML;
                            args.Steps = (int)Math.Round(args.ExpML * DefaultVolumetricCalibration / pData.Factor, 0);
                            if (SingleVolumetricDispensing(args))
                            {
                                pData.HasPoints = true;
                                // Each point is stored as detected ML and steps, and sorting puts
                                // the smaller volume at index 0, which is the order FindLinearity
                                // expects.
                                pData.Points.Add(new VolumetricCalibrationPoint(ml1, (double)steps1));
                                pData.Points.Add(new VolumetricCalibrationPoint(args.DetML, (double)args.Steps));
                                pData.Points.OrderByML(E_SortingMode.Ascendent);

                                if (args.DetInTolerance && !args.RecalculatedSteps && selectedThr > 0)
                                {
                                    toReturn = true;
                                }
                                else
                                {
                                    // The first threshold always takes this path, because its
                                    // selectedThr is not above zero. The search starts between
                                    // points 0 and 1. It stops once a third of a segment is no
                                    // larger than the greater of VolumetricMinML and one fifth of
                                    // the lower bound.
                                    toReturn = FindLinearity(pData, pSW, 1, 0, Math.Max(_VolumetricMinML, minML / 5.0f), 0);
                                }
                            }
                        }
                    }
                }

                //La calibracion ha sido correcta, y asi se termina la operacion
                if (toReturn)
                {
                    if (pData.HasPoints)
                    {
                        //Change the steps to the new gradiant for later comparison
                        for (int i = 0; i < pData.Points.Count; i++)
                        {
                            // Only after success is each point's Steps multiplied by the final
                            // Factor.
                            pData.Points[i].Steps = pData.Points[i].Steps * pData.Factor;
                        }
                    }

                    if (pUseAsGlobalFactor)
                    {
                        // The ratio is taken against the factor at entry, after a non-positive
                        // factor was replaced by 1. For example, old 1.0 and new 1.05 multiply
                        // every other threshold's factor by 1.05.
                        double ratio = pData.Factor / oldFactor;

                        for (int i = 0; i < VolumetricThresholds.Count; i++)
                        {
                            if (i != selectedThr)
                            {
                                VolumetricThresholds[i].Factor = VolumetricThresholds[i].Factor * ratio;
                            }
                        }
                    }
                }
            }
            catch
            {
                toReturn = false;
            }
            return toReturn;
        }

        /// <summary>
        /// Recursively checks the segment between Points[pIndexDown] and Points[pIndexUp], which
        /// must be sorted ascending by ML. It dispenses one third of the way up the segment and
        /// adds that point. An in-tolerance result ends the branch; otherwise the parts below and
        /// above the new point are both checked at pLevel + 1. Dispensing happens only at levels 0
        /// to 3, and deeper calls return false.
        /// </summary>
        protected bool FindLinearity(IVolumetricThresholdData pData, double pSW, int pIndexUp, int pIndexDown, double pMinML, int pLevel)
        {
            bool toReturn = false;

            try
            {
                double step = (pData.Points[pIndexUp].ML - pData.Points[pIndexDown].ML) / 3;
                double expML = pData.Points[pIndexDown].ML + step;
                // Checked before the level limit, so a short enough segment counts as linear at
                // any depth.
                if (step <= pMinML)
                {
                    toReturn = true;
                }
                else if (pLevel > 3)
                {
                    toReturn = false;
                }
                else
                {
                    SingleVolumetricDispensingArgs args = new SingleVolumetricDispensingArgs(pData);
                    args.ExpML = expML;
                    args.Steps = (int)Math.Round(pData.CalculateSteps(args.ExpML) * pData.Factor, 0);
                    args.SW = pSW;

                    if (SingleVolumetricDispensing(args))
                    {
                        pData.Points.Add(new VolumetricCalibrationPoint(args.DetML, (double)args.Steps));
                        pData.Points.OrderByML(E_SortingMode.Ascendent);

                        if (args.DetInTolerance && !args.RecalculatedSteps)
                        {
                            int selThr = -1;
                            try
                            {
                                selThr = VolumetricThresholds.IndexOf(pData);
                            }
                            catch
                            {
                                selThr = -1;
                            }


                            // For the first threshold, the range near the minimum is also sampled.
                            // Dispenses start at pMinML and rise by pMinML while below 4 × pMinML,
                            // and any failed dispense gives false. For example, pMinML of 0.1
                            // dispenses about 0.1, 0.2 and 0.3 mL. Any other threshold, or one
                            // that IndexOf cannot find, succeeds at once.
                            if (selThr == 0)
                            {
                                toReturn = true;

                                double mlQuantity = pMinML;

                                SingleVolumetricDispensingArgs minArg;

                                while (toReturn && mlQuantity < 4.0f * pMinML)
                                {

                                    minArg = new SingleVolumetricDispensingArgs(pData);
                                    minArg.ExpML = mlQuantity;
                                    minArg.Steps = (int)Math.Round(pData.CalculateSteps(minArg.ExpML) * pData.Factor, 0);
                                    minArg.SW = pSW;

                                    if (SingleVolumetricDispensing(minArg))
                                    {
                                        pData.Points.Add(new VolumetricCalibrationPoint(minArg.DetML, (double)minArg.Steps));
                                        pData.Points.OrderByML(E_SortingMode.Ascendent);
                                        mlQuantity += pMinML;
                                    }
                                    else
                                    {
                                        toReturn = false;
                                    }
                                }
                            }
                            else
                            {
                                toReturn = true;
                            }
                        }
                        else
                        {
                            // Example: down 0 at 1 mL and up 1 at 10 mL give a third of 3 and a
                            // dispense at 4 mL. If the detected volume falls between the ends, it
                            // sorts to index 1, so the first recursive call covers 1 to 4 mL.
                            // Adding one, plus the points that call added, moves both indices past
                            // them, so the second call covers the new point to 10 mL.
                            int nptsOLD = pData.Points.Count;

                            bool lowerOk = FindLinearity(pData, pSW, pIndexUp, pIndexDown, pMinML, pLevel + 1);
                            pData.Points.OrderByML(E_SortingMode.Ascendent);

                            pIndexUp++;
                            pIndexDown++;

                            //We add the number of new points
                            pIndexDown += pData.Points.Count - nptsOLD;
                            pIndexUp += pData.Points.Count - nptsOLD;

                            // Both halves are always tried, and the result is true only if both
                            // succeed.
                            toReturn = FindLinearity(pData, pSW, pIndexUp, pIndexDown, pMinML, pLevel + 1) && lowerOk;
                        }
                    }
                }
            }
            catch
            {
                toReturn = false;
            }

            return toReturn;
        }

        /// <summary>
        /// Chequea si cabe lo que tiene que ir al estanque
        /// </summary>
        /// <param name="pML">Cantidad a introducir en el estanque en mililitros</param>
        protected bool ControlPail(double pML)
        {
            // With no CalibrationCan subscriber nothing is tracked, and any amount fits. Otherwise
            // the sum must stay strictly below capacity: capacity 500, 470 dispensed and 30 mL
            // pending sum to 500, which does not fit and raises the event. The event repeats until
            // the values a handler returns make room, or until UndoCalibration is set, which gives
            // false. The pending amount is not added to _DispensedML here.
            try
            {
                bool toReturn = false;

                if (this.CalibrationCan == null)
                {
                    toReturn = true;
                }
                else
                {
                    if (this._DispensedML + pML < this._CanCapacityML)
                    {
                        //Si cabe en el balde y no supera la capacidad en mililitros, ok
                        toReturn = true;
                    }
                    else
                    {
                        //Espera que el operador cambie el bote o 
                        //cambie la capacidad del mismo
                        CalibrationCanEventArgs args = new CalibrationCanEventArgs();
                        while (this._DispensedML + pML >= this._CanCapacityML && args.UndoCalibration == false)
                        {
                            args.CapacityML = this._CanCapacityML;
                            args.DispensedML = this._DispensedML;
                            this.OnCalibrationCan(args);

                            this._CanCapacityML = args.CapacityML;
                            this._DispensedML = args.DispensedML;
                        }
                        if (args.UndoCalibration == false)
                        {
                            toReturn = true;
                        }
                    }
                }
                return toReturn;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        #region single dispense

        /// <summary>
        /// Forwards with pAllowMoreTime set to true. In this class, every calibration step except
        /// CalibrateFastVolumetric uses this overload.
        /// </summary>
        public virtual bool SingleVolumetricDispensing(SingleVolumetricDispensingArgs pData)
        {
            return this.SingleVolumetricDispensing(pData, true);
        }

        /// <summary>
        /// The calibration methods treat false as a failed dispense and stop. After true, they read
        /// DetML, DetInTolerance and RecalculatedSteps from pData.
        /// </summary>
        public virtual bool SingleVolumetricDispensing(SingleVolumetricDispensingArgs pData, bool pAllowMoreTime)
        {
            bool toReturn = false;

            return toReturn;
        }

        #endregion

        #endregion

    }
}
