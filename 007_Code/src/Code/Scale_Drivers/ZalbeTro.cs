/*
 * Base scale driver that turns each parsed reading into a current weight with a steady flag and a
 * flow rate, then raises WeightReceived. ProcessNewScaleWeight applies the virtual tare, appends
 * the reading to _ReceivedWeights and calls CheckForSteadyWeight, which trims that list and sets
 * the steady flag and flow rate. The same list is the lock that ProcessNewScaleWeight,
 * ResetReceived and CheckForSteadyWeight share, and the status setter, timeout timer and tare
 * logic all read the counters kept here. Derived drivers override SendTareToScale and the virtual
 * hooks.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System.Timers;

using SelbeBex;
using HERO_UnitText;


namespace ZalbeTro
{  
    /// <summary>
    /// Classe base Bilancia
    /// </summary>

    public abstract partial class VScale : IScale
    {
        protected E_ScaleMode _ScaleMode;
        protected Weight _TareTolerance;
        protected bool _VirtualTareManagementEnabled;
        protected SteadyWeight _CurrentWeight;
        protected Weight _DefaultSteadyTolerance;
        /// <summary>
        /// Set to -1 in CreateVariables. In CheckForSteadyWeight a last reading at or above this
        /// value allows the tolerance test even when the scale has not reported steady, so with -1
        /// any non-negative reading qualifies.
        /// </summary>
        protected Weight _SteadyInformationFromScaleNecessaryThreshold;
        protected bool _SteadyInformationFromScaleAlwaysEnough;
        /// <summary>
        /// Counts consecutive error-free readings flagged steady by the scale. A non-steady
        /// reading, a data error, ResetReceived or a timer timeout sets it back to 0.
        /// </summary>
        protected int _SteadyInformationFromScaleCounter;
        protected Weight _CurrentSteadyTolerance;
        protected Unit _ScaleUnit;
        protected Unit _PCUnit;
        protected Unit _DeviceUnit;
        /// <summary>
        /// The two counters hold consecutive runs: a good reading zeroes the error counter and an
        /// error zeroes the OK counter.
        /// </summary>
        protected int _DataErrorsCounter;
        protected int _DataOkCounter;
        /// <summary>
        /// Scale units per minute, recomputed by CheckForSteadyWeight and zeroed by ResetReceived.
        /// </summary>
        protected double _CurrentScaleUnitPerMinuteFlowRate;
        protected E_TareMode _TareMode;
        /// <summary>
        /// Accumulated tare. In Virtual mode it is subtracted from every raw reading before
        /// storage.
        /// </summary>
        protected SteadyWeight _CurrentTareWeight;
        protected bool _IsDetectingSteadyFlowRate;
        protected DetectedFlowRates _DetectedSteadyFlowRate;
        protected E_ScaleStatus _ScaleStatus = E_ScaleStatus.Unknown;

        /// <summary>
        /// The tare timings below are in milliseconds.
        /// </summary>
        protected int _TareTimeOut = 30000;
        protected int _TareReSendInterval = 2000;
        protected int _TareWaitingTimeAfterSent = 50;
        protected string _TareCommand = "T";

        /// <summary>
        /// Rolling window of recent readings; also the lock object for all window and counter
        /// updates.
        /// </summary>
        protected List<Weight> _ReceivedWeights = new List<Weight>();

        /// <summary>
        /// By default a steady decision needs at least 6 readings and 2000 ms of history.
        /// </summary>
        protected int _DefaultSteadyMinTime = 2000, _DefaultSteadyMinCount = 6;
        protected int _SteadyInformationFromScaleMinCount=6;
        protected int _SteadyTimeOut = 10000;
        protected int _DefaultGetSteadyWeightInitialWaiting = 1000;

        protected int _CurrentSteadyMinTime = 2000, _CurrentSteadyMinCount = 6;

        protected bool _AutodetectScaleDigits = true;

        /// <summary>
        /// Restarted on every reading, so Elapsed fires only after a full interval with no reading
        /// at all.
        /// </summary>
        protected System.Timers.Timer _CommunicationTimeOutTimer = new System.Timers.Timer(1000);

        protected int _ConnectionTimeOut = 5000;
        protected int _MaxAllowedDataErrors = 3;

        protected int _ConnectionMinDataOkCount = 4;

        /// <summary>
        /// Age in ms of the older reading used as the reference for the flow rate.
        /// </summary>
        protected int _FlowRateSampleTime = 1500;

        /// <summary>
        /// These tolerances are only passed on to DetectedFlowRates by StartDetectSteadyFlowRate.
        /// </summary>
        protected double _FlowRateLtPerMinutesToleranceAbs = 0.05;
        protected double _FlowRateLtPerMinutesTolerancePerc = 5;
        protected double _FlowRateSteadyMinTime = 1500;

        /// <summary>
        /// Costruttore
        /// </summary>
        public VScale()
        {
            try
            {
                //CreateVariables deve sempre restare come prima operazione!
                CreateVariables();

                // OnInizialize is virtual, so a derived override runs before the derived
                // constructor body.
                OnInizialize();


            }
            catch (Exception myEx)
            {
                throw myEx;
            }
        }

        protected virtual void OnInizialize()
        {
            try
            {
                // With no SynchronizingObject, Elapsed is raised on a thread-pool thread,
                // concurrently with reading processing.
                _CommunicationTimeOutTimer.Elapsed += new ElapsedEventHandler(_CommunicationTimeOutTimer_Elapsed);
            }
            catch (Exception myEx)
            {
                throw myEx;
            }
        }

        /// <summary>
        /// Azioni da eseguire su tutti i messaggi della bilancia
        /// </summary>
        /// <param name="pArgs"></param>
        protected virtual void ProcessNewScaleWeight(ProcessNewScaleWeightArgs pArgs)
        {
            try
            {
                // A null argument is ignored without touching counters or the timer.
                if (pArgs != null)
                {
                    if (!pArgs.HasDataErrors)
                    {
                        lock (_ReceivedWeights)
                        {
                            _DataErrorsCounter = 0;
                            _DataOkCounter++;
                            // Example: three steady flags in a row give 3; one unsteady reading
                            // drops it to 0.
                            if (pArgs.FromScaleIsSteady)
                            {
                                _SteadyInformationFromScaleCounter++;
                            }
                            else
                            {
                                _SteadyInformationFromScaleCounter = 0;
                            }

                            // Stopped here and started again below, so each good reading restarts
                            // the timeout countdown.
                            _CommunicationTimeOutTimer.Stop();

                            switch (_TareMode)
                            {
                                case E_TareMode.Virtual:
                                    // Example: raw 150.0 with accumulated tare 100.0 becomes 50.0,
                                    // and that net value is stored and reported.
                                    pArgs.ScaleWeight = pArgs.ScaleWeight - _CurrentTareWeight.ScaleWeight;
                                    break;
                                case E_TareMode.Real:
                                    break;
                            }

                            Weight myScaleWeight = new Weight(this, pArgs.ScaleWeight);

                            _ReceivedWeights.Add(myScaleWeight);

                            _CurrentWeight.ScaleWeight = pArgs.ScaleWeight;
                            // Runs after the Add, so the list holds at least one item, which
                            // CheckForSteadyWeight needs for its Count - 1 index.
                            _CurrentWeight.IsSteady = this.CheckForSteadyWeight();

                            //autodetect Scale Digits
                            if ((_AutodetectScaleDigits) && (pArgs.ScaleNumberInformation != ""))
                            {
                                // Example: "12.345" has its last '.' at index 2 and length 6, so
                                // decimals = 6 - 3 = 3; no dot gives 0.
                                int indexOfComma = pArgs.ScaleNumberInformation.LastIndexOf('.');
                                int decimals = 0;
                                if (indexOfComma >= 0)
                                {
                                    decimals = pArgs.ScaleNumberInformation.Length - (indexOfComma + 1);
                                }
                                // Max tracks the most decimals seen and min the fewest. After
                                // Connect sets max 0 and min 1, "12.34" gives min = max = 2; a
                                // later "5.1" lowers min to 1.
                                if (decimals >= _ScaleUnit.MaxDigitsShown)
                                {

                                    if (_ScaleUnit.MinDigitsShown >= _ScaleUnit.MaxDigitsShown)
                                    {
                                        _ScaleUnit.MinDigitsShown = decimals;
                                    }

                                    _ScaleUnit.MaxDigitsShown = decimals;
                                }
                                if (decimals <= _ScaleUnit.MinDigitsShown)
                                {
                                    _ScaleUnit.MinDigitsShown = decimals;
                                }
                            }

                            _CommunicationTimeOutTimer.Start();

                            // Any other status, including Connecting, DataError and
                            // CommunicationTimeOut, becomes StandBy here. The setter raises the
                            // change event and reapplies the steady defaults.
                            if ((_ScaleStatus != E_ScaleStatus.TareInProgress) && (_ScaleStatus != E_ScaleStatus.WaitingForSteadyWeight) && (_ScaleStatus != E_ScaleStatus.Unknown))
                            {
                                ScaleStatus = E_ScaleStatus.StandBy;
                            }

                            // Raised while the list lock is still held.
                            OnWeightReceived(new WeightReceivedArgs(_CurrentWeight, pArgs.ScaleNumberInformation, pArgs.ScaleCompleteInformation));
                        }

                    }
                    else
                    {
                        // With the default limit of 3, the fourth consecutive error sets DataError
                        // and clears the window, and every further error clears it again.
                        _DataErrorsCounter++;
                        _DataOkCounter = 0;
                        _SteadyInformationFromScaleCounter = 0;
                        if (_DataErrorsCounter > _MaxAllowedDataErrors)
                        {
                            if (_ScaleStatus != E_ScaleStatus.TareInProgress)
                            {
                                ScaleStatus = E_ScaleStatus.DataError;
                            }
                            ResetReceived();
                        }

                        // Errors also restart the timer, so a stream of bad frames does not cause
                        // a communication timeout.
                        _CommunicationTimeOutTimer.Stop();
                        _CommunicationTimeOutTimer.Start();
                    }
                }
            }
            catch (Exception myEx)
            {
                throw myEx;
            }
        }

        /// <summary>
        /// Effettua il Reset della Variabile _ReceivedWeights
        /// </summary>
        protected virtual void ResetReceived()
        {
            try
            {
                // Uses the same lock as reading processing, so a clear cannot interleave with a
                // steady check.
                lock (_ReceivedWeights)
                {
                    _ReceivedWeights.Clear();
                    _CurrentWeight.IsSteady = false;
                    _SteadyInformationFromScaleCounter = 0;

                    _CurrentScaleUnitPerMinuteFlowRate = 0;
                }
            }
            catch (Exception myEx)
            {
                throw myEx;
            }
        }



        /// <summary>
        /// Verifico se le ultime letture ricevute soddisfano la _CurrentMinTime e la Stabilita del Peso
        /// </summary>
        /// <returns></returns>
        protected bool CheckForSteadyWeight()
        {
            try
            {
                // Uses the tolerance currently in force: the defaults, or the value set by
                // GetSteadyWeight.
                return CheckForSteadyWeight(_CurrentSteadyTolerance.ScaleWeight);
            }
            catch (Exception myEx)
            {
                throw myEx;
            }
        }

        /// <summary>
        /// Verifico se le ultime letture ricevute soddisfano la _CurrentMinTime e la Stabilita del Peso e lo Returna
        /// </summary>
        /// <param name="pSteadyToleranceScaleWeight"></param>
        /// <returns></returns>
        protected virtual bool CheckForSteadyWeight(Double pSteadyToleranceScaleWeight)
        {
            try
            {
                Boolean myReturn = false;
                lock (_ReceivedWeights)
                {
                    // Requires a non-empty list; an empty list makes this index out of range.
                    Weight myLastReceivedWeight = _ReceivedWeights[_ReceivedWeights.Count - 1];

                    List<Weight> myWeights = new List<Weight>();

                    Weight myWeightFlowRateSampleTime = null;

                    // Older readings are kept as long as either the steady window or the flow-rate
                    // sample needs them.
                    int myMaxTimeToCompareWeights = Math.Max(_CurrentSteadyMinTime, _FlowRateSampleTime);

                    // Walks from newest to oldest, with ages measured from the last reading, so
                    // RemoveAt(i) does not shift the indices still to visit.
                    for (int i = _ReceivedWeights.Count - 1; i >= 0; i--)
                    {
                        int currentTimeDifference = (int)((TimeSpan)(myLastReceivedWeight.ReceivedDateTime - _ReceivedWeights[i].ReceivedDateTime)).TotalMilliseconds;


                        // The newest reading at least _FlowRateSampleTime old becomes the
                        // flow-rate reference.
                        if ((myWeightFlowRateSampleTime == null) && (currentTimeDifference >= _FlowRateSampleTime))
                        {
                            myWeightFlowRateSampleTime = _ReceivedWeights[i];
                        }

                        // Example with count 6, time 2000 and readings every 500 ms: ages 0 to
                        // 2000 give five readings within time, 2500 is added to reach the count of
                        // six, and 3000 exceeds max(2000, 1500) and is removed.
                        if ((myWeights.Count < _CurrentSteadyMinCount) || ((currentTimeDifference <= _CurrentSteadyMinTime)))
                        {
                            myWeights.Insert(0, _ReceivedWeights[i]);
                        }
                        else if (currentTimeDifference > myMaxTimeToCompareWeights)
                        {
                            _ReceivedWeights.RemoveAt(i);
                        }

                    }
                    // Count > 0 still guards the case where the minimum count is set to 0.
                    if ((myWeights.Count >= _CurrentSteadyMinCount) && (myWeights.Count > 0))
                    {
                        // When AlwaysEnough is set, the scale's own steady flag alone decides and
                        // the spread is never checked.
                        if (IsFromScaleSteady() && _SteadyInformationFromScaleAlwaysEnough)
                        {
                            myReturn = true;
                        }
                        else if(((myLastReceivedWeight.ScaleWeight >= _SteadyInformationFromScaleNecessaryThreshold.ScaleWeight) || (IsFromScaleSteady())))
                        {
                            // Otherwise the spread test runs only when the last reading reaches
                            // the threshold or the scale reports steady; if neither holds, the
                            // result stays false.
                            Double myMinValue = Double.MaxValue, myMaxValue = Double.MinValue;
                            for (int i = 0; i < myWeights.Count; i++)
                            {
                                if (myWeights[i].ScaleWeight < myMinValue)
                                {
                                    myMinValue = myWeights[i].ScaleWeight;
                                }
                                if (myWeights[i].ScaleWeight > myMaxValue)
                                {
                                    myMaxValue = myWeights[i].ScaleWeight;
                                }
                            }
                            // Allows ±tolerance around the midpoint. With tolerance 0.01, readings
                            // from 10.00 to 10.02 have a spread of 0.02 and count as steady.
                            if (myMaxValue - myMinValue <= 2 * pSteadyToleranceScaleWeight)
                            {
                                myReturn = true;
                            }
                        }
                    }

                    if ((myLastReceivedWeight != null) && (myWeightFlowRateSampleTime != null))
                    {
                        // Example: 10.0 to 13.0 over 1500 ms gives 60000 * 3 / 1500 = 120 units
                        // per minute.
                        _CurrentScaleUnitPerMinuteFlowRate = 60000 * (myLastReceivedWeight.ScaleWeight - myWeightFlowRateSampleTime.ScaleWeight) / ((TimeSpan)(myLastReceivedWeight.ReceivedDateTime - myWeightFlowRateSampleTime.ReceivedDateTime)).TotalMilliseconds;

                        if (_IsDetectingSteadyFlowRate)
                        {
                            // While detection is active, every computed rate is appended.
                            _DetectedSteadyFlowRate.Add(_CurrentScaleUnitPerMinuteFlowRate);
                        }
                    }
                }
                return myReturn;
            }
            catch (Exception myEx)
            {
                throw myEx;
            }
        }

        /// <summary>
        /// Gestisce l'invio della Tara a seconda di _TareMode
        /// Se è la prima volta che viene lanciato, aggiorna il riporto Tara
        /// </summary>
        /// <returns></returns>
        protected virtual bool ManageSendTareToScale(bool pIsFirst)
        {
            Boolean myReturn = false;
            try
            {
                // Real mode adds the current weight to the tare only on the first call, so resends
                // do not count it twice. Virtual mode adds it on every call; readings are already
                // net, so a tare of 100 plus a net 5 becomes 105.
                switch (_TareMode)
                {
                    case E_TareMode.Real:
                        if (pIsFirst)
                        {
                            _CurrentTareWeight.ScaleWeight = _CurrentTareWeight.ScaleWeight + _CurrentWeight.ScaleWeight;
                        }
                        myReturn = SendTareToScale();
                        break;
                    case E_TareMode.Virtual:
                        _CurrentTareWeight.ScaleWeight = _CurrentTareWeight.ScaleWeight + _CurrentWeight.ScaleWeight;
                        myReturn = true;
                        break;
                }
            }
            catch
            {
                // Any exception is reported as a failed send, which makes Tare stop retrying.
                myReturn = false;
            }
            return myReturn;
        }

        /// <summary>
        /// Effettua realmente il comando Tara, dipendente dal Driver della Bilancia
        /// </summary>
        /// <returns></returns>
        protected virtual Boolean SendTareToScale()
        {
            // The base driver sends nothing and reports success, so Real mode waits on readings
            // alone.
            return true;
        }

        /// <summary>
        /// Operazioni successive al comando Tara
        /// </summary>
        /// <param name="myReturn"></param>
        protected virtual void OnAfterTareScale(E_TareResult myReturn)
        {
        }

        /// <summary>
        /// Operazioni precedenti al comando Tara
        /// </summary>
        protected virtual void OnBeforeTareScale()
        {
        }

        /// <summary>
        /// Reset delle Variabili più importanti
        /// </summary>
        void CreateVariables()
        {
            try
            {
                _TareTolerance = new Weight(this, 0.01);

                // _CurrentWeight must exist before ResetCurrentTareWeight, which sets its IsSteady
                // flag.
                _CurrentWeight = new SteadyWeight(this, 0);
                _CurrentWeight.ReceivedDateTime = DateTime.MinValue;

                _DefaultSteadyTolerance = new Weight(this, 0.01);
                _SteadyInformationFromScaleNecessaryThreshold = new Weight(this, -1);

                _CurrentSteadyTolerance = new Weight(this, 0.01);

                _ScaleUnit = Weight.GetGramsUnit();
                _PCUnit = Weight.GetGramsUnit();
                _DeviceUnit = Weight.GetGramsUnit();

                ResetCurrentTareWeight();
            }
            catch (Exception myEx)
            {
                throw myEx;
            }
        }


        protected virtual void SetCurrentSteadyVariables()
        {
            try
            {
                // The setter calls this on every status change. Values chosen by GetSteadyWeight
                // survive only while the status stays WaitingForSteadyWeight, and any other status
                // restores the defaults.
                if (_ScaleStatus != E_ScaleStatus.WaitingForSteadyWeight)
                {
                    _CurrentSteadyTolerance = _DefaultSteadyTolerance;
                    _CurrentSteadyMinTime = _DefaultSteadyMinTime;
                    _CurrentSteadyMinCount = _DefaultSteadyMinCount;
                }
            }
            catch (Exception myEx)
            {
                throw myEx;
            }
        }


    }
}
