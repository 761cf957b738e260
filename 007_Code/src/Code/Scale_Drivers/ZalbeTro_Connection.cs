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
        #region Proprietà Pubbliche
        /// <summary>
        /// Codice della bilancia
        /// </summary>
        public virtual string ScaleCode
        {
            get { return ""; }
        }

        /// <summary>
        /// Informazioni della Bilancia
        /// </summary>
        public virtual string ScaleInfo
        {
            get { return ""; }
        }

        /// <summary>
        /// Modalità con cui mettere la bilancia in determinati stati
        /// </summary>
        public E_ScaleMode ScaleMode
        {
            get { return _ScaleMode; }
            set { _ScaleMode = value; }
        }

        /// <summary>
        /// Stato della Bilancia
        /// </summary>
        public E_ScaleStatus ScaleStatus
        {
            get { return _ScaleStatus; }
            set
            {
                try
                {
                    // The event fires only on an actual change. SetCurrentSteadyVariables runs on
                    // every assignment, even of the same value.
                    if (_ScaleStatus != value)
                    {
                        _ScaleStatus = value;
                        this.OnScaleStatusChanged();
                    }

                    SetCurrentSteadyVariables();
                }
                catch (Exception myEx)
                {
                    throw myEx;
                }
            }
        }

        /// <summary>
        /// Tolleranza sul Valore di Riporto della Tara
        /// </summary>
        public Weight TareTolerance
        {
            get { return _TareTolerance; }
            set { _TareTolerance = value; }
        }

        /// <summary>
        /// Tempo Massimo ammesso per inviare il comando Tara alla Bilancia
        /// </summary>
        public int TareTimeOut
        {
            get { return _TareTimeOut; }
            set { _TareTimeOut = value; }
        }

        /// <summary>
        /// Tempo tra un invio del comando Tara e il successivo
        /// </summary>
        public int TareReSendInterval
        {
            get { return _TareReSendInterval; }
            set { _TareReSendInterval = value; }
        }

        /// <summary>
        /// Tempo da attendere dopo aver inviato il Comando di Tara, prima di effettuare la sequenza di controlli
        /// </summary>
        public int TareWaitingTimeAfterSent
        {
            get { return _TareWaitingTimeAfterSent; }
            set { _TareWaitingTimeAfterSent = value; }
        }

        /// <summary>
        /// Comando da inviare alla bilancia per effettuare la Tara
        /// </summary>
        public string TareCommand
        {
            get { return _TareCommand; }
            set { _TareCommand = value; }
        }


        /// <summary>
        /// Peso Corrente della Bilancia
        /// </summary>
        public SteadyWeight CurrentWeight
        {
            get { return _CurrentWeight; }
        }

        /// <summary>
        /// Tolleranza Predefinita per verificare se una serie di numeri ricevuta è stabile
        /// </summary>
        public Weight DefaultSteadyTolerance
        {
            get { return _DefaultSteadyTolerance; }
            // Applies at once unless a GetSteadyWeight wait is in progress.
            set { _DefaultSteadyTolerance = value; SetCurrentSteadyVariables(); }
        }

        /// <summary>
        /// Tempo Minimo Predefinito per verificare se una serie di numeri ricevuta è stabile
        /// </summary>
        public int DefaultSteadyMinTime
        {
            get { return _DefaultSteadyMinTime; }
            set { _DefaultSteadyMinTime = value; SetCurrentSteadyVariables();  }
        }

        /// <summary>
        /// Numeri Minimi da Raggiungere Predefiniti per verificare se una serie di numeri ricevuta è stabile
        /// </summary>
        public int DefaultSteadyMinCount
        {
            get { return _DefaultSteadyMinCount; }
            set { _DefaultSteadyMinCount = value; SetCurrentSteadyVariables();  }
        }
        
        /// <summary>
        /// Se il numero è superiore, e lo stato stabile è fornito dalla bilancia, stop
        /// </summary>
        public Weight SteadyInformationFromScaleNecessaryThreshold
        {
            get { return _SteadyInformationFromScaleNecessaryThreshold; }
            set { _SteadyInformationFromScaleNecessaryThreshold = value; }
        }

        /// <summary>
        /// Se lo stato stabile viene forntio dalla bilance, va sempre bene indipendentemente da come vanno i pesi benche siano fluttuanti
        /// </summary>
        public Boolean SteadyInformationFromScaleAlwaysEnough
        {
            get { return _SteadyInformationFromScaleAlwaysEnough; }
            set { _SteadyInformationFromScaleAlwaysEnough = value; }
        }


        /// <summary>
        /// Consecutive scale-flagged steady readings. Reset by unflagged or bad readings, tare
        /// start and the communication timeout.
        /// </summary>
        public int SteadyInformationFromScaleCounter
        {
            get { return _SteadyInformationFromScaleCounter; }
            set { _SteadyInformationFromScaleCounter = value; }
        }

        /// <summary>
        /// IsFromScaleSteady needs the counter to reach this value, 6 by default.
        /// </summary>
        public int SteadyInformationFromScaleMinCount
        {
            get { return _SteadyInformationFromScaleMinCount; }
            set { _SteadyInformationFromScaleMinCount = value; }
        }


        /// <summary>
        /// Massimo Tempo di attesa per ottenere un peso stabile
        /// </summary>
        public int SteadyTimeOut
        {
            get { return _SteadyTimeOut; }
            set { _SteadyTimeOut = value; }
        }

        /// <summary>
        /// Tolleranza di verifica se una serie di numeri ricevuta è stabile corrente
        /// </summary>
        public Weight CurrentSteadyTolerance
        {
            get { return _CurrentSteadyTolerance; }
        }

        /// <summary>
        /// Tempo Minimo Predefinito per verificare se una serie di numeri ricevuta è stabile corrente
        /// </summary>
        public int CurrentSteadyMinTime
        {
            get { return _CurrentSteadyMinTime; }
        }

        /// <summary>
        /// Numeri Minimi da Raggiungere per verificare se una serie di numeri ricevuta è stabile corrente
        /// </summary>
        public int CurrentSteadyMinCount
        {
            get { return _CurrentSteadyMinCount; }
        }


        /// <summary>
        /// Tempo di Attesa Preliminare asincrono per il raggiungimento di un peso stabile
        /// </summary>
        public int DefaultGetSteadyWeightInitialWaiting
        {
            get { return _DefaultGetSteadyWeightInitialWaiting; }
            set { _DefaultGetSteadyWeightInitialWaiting = value; }
        }

        /// <summary>
        /// Unità di misura della Bilancia
        /// </summary>
        public Unit ScaleUnit
        {
            get { return _ScaleUnit; }
            set { _ScaleUnit = value; }
        }

        /// <summary>
        /// Unità di misura predefinita dal PC
        /// </summary>
        public Unit PCUnit
        {
            get { return _PCUnit; }
            set { _PCUnit = value; }
        }

        /// <summary>
        /// Unità di misura predefinita della Cella
        /// </summary>
        public Unit DeviceUnit
        {
            get { return _DeviceUnit; }
            set { _DeviceUnit = value; }
        }

       
        /// <summary>
        /// Massimi Digits mostrati da ScaleUnit (rimane per retrocompatibilità)
        /// </summary>
        public int ScaleDigits
        {
            // Autodetection overwrites this on every reading while enabled, and Connect sets it to
            // 0.
            get { return _ScaleUnit.MaxDigitsShown; }
            set { _ScaleUnit.MaxDigitsShown = value; }
        }

        /// <summary>
        /// Impostazione automatica dell'unità di misura della bilancia. Si impostano Min e Max Digits
        /// </summary>
        public bool AutodetectScaleDigits
        {
            get { return _AutodetectScaleDigits; }
            set { _AutodetectScaleDigits = value; }
        }

        /// <summary>
        ///  Tempo in ms per concludere la comunicazione  nella Connect()  
        /// </summary>
        public int CommunicationTimeOut
        {
            // Sets the timer interval, so it changes when Elapsed fires. It also extends Connect's
            // wait when larger than ConnectionTimeOut.
            get { return (int)_CommunicationTimeOutTimer.Interval; }
            set { _CommunicationTimeOutTimer.Interval = value; }
        }

        /// <summary>
        ///  Tempo in ms comunicazione durante Connect
        /// </summary>
        public int ConnectionTimeOut
        {
            get { return _ConnectionTimeOut; }
            set { _ConnectionTimeOut = value; }
        }

        /// <summary>
        /// Abilita o meno la gestione della Tara Virtuale
        /// </summary>
        public bool VirtualTareManagementEnabled
        {
            get { return _VirtualTareManagementEnabled; }
            set { _VirtualTareManagementEnabled = value; }
        }

        /// <summary>
        /// Massimo numero di errori consentito nella lettura della bilancia
        /// </summary>
        public int MaxAllowedDataErrors
        {
            get { return _MaxAllowedDataErrors; }
            set { _MaxAllowedDataErrors = value; }
        }

        /// <summary>
        /// Numero minimo di lettura OK per considerare valida la connessione
        /// </summary>
        public int ConnectionMinDataOkCount
        {
            get { return _ConnectionMinDataOkCount; }
            set { _ConnectionMinDataOkCount = value; }
        }


        /// <summary>
        /// Contatore Errori di connessione
        /// </summary>
        public int DataErrorsCounter
        {
            get { return _DataErrorsCounter; }
            set { _DataErrorsCounter = value; }
        }
        /// <summary>
        /// Contatore Connessioni OK
        /// </summary>
        public int DataOkCounter
        {
            get { return _DataOkCounter; }
            set { _DataOkCounter = value; }
        }
        /// <summary>
        /// Portata Corrente in unità Bilancia al minuto
        /// </summary>
        public double CurrentScaleUnitPerMinuteFlowRate
        {
            get { return _CurrentScaleUnitPerMinuteFlowRate; }
        }
        /// <summary>
        /// Portata Corrente in unità pc al minuto
        /// </summary>
        public double CurrentPCUnitPerMinuteFlowRate
        {
            get
            {
                try
                {
                    return Weight.ConvertWeight(_CurrentScaleUnitPerMinuteFlowRate, _ScaleUnit, _PCUnit);
                }
                catch (Exception myEx)
                {
                    throw myEx;
                }
            }
        }
        /// <summary>
        /// Portata Corrente in unità cella al minuto
        /// </summary>
        public double CurrentDeviceUnitPerMinuteFlowRate
        {
            get
            {
                try
                {
                    return Weight.ConvertWeight(_CurrentScaleUnitPerMinuteFlowRate, _ScaleUnit, _DeviceUnit);
                }
                catch (Exception myEx)
                {
                    throw myEx;
                }
            }
        }
        /// <summary>
        /// Portata Corrente in kilogrammi al minuto
        /// </summary>
        public double KgPerMinuteFlowRate
        {
            get
            {
                try
                {
                    return Weight.ConvertWeight(_CurrentScaleUnitPerMinuteFlowRate, _ScaleUnit, new Unit(0, "", "Kg", 1000, 0, 3, true, true));
                }
                catch (Exception myEx)
                {
                    throw myEx;
                }
            }
        }

        /// <summary>
        /// Modalità Tara
        /// </summary>
        public E_TareMode TareMode
        {
            get { return _TareMode; }
            set { _TareMode = value; }
        }

        /// <summary>
        /// Peso tara corrente
        /// </summary>
        public SteadyWeight CurrentTareWeight
        {
            get { return _CurrentTareWeight; }
        }


        /// <summary>
        /// Peso Totale Corrente (riporto tara più peso corrente)
        /// </summary>
        public Weight CurrentTotalWeight
        {
            get
            {
                try
                {
                    Weight myWeight = new Weight(this);
                    // In Virtual mode _CurrentWeight is net, so tare plus current gives the gross
                    // weight: tare 100 plus 30 is 130.
                    myWeight.ScaleWeight = _CurrentTareWeight.ScaleWeight + _CurrentWeight.ScaleWeight;
                    return myWeight;
                }
                catch (Exception myEx)
                {
                    throw myEx;
                }
            }
        }

        /// <summary>
        /// Indica se la portata viene rilevata correntemente
        /// </summary>
        public Boolean IsDetectingSteadyFlowRate
        {
            get { return _IsDetectingSteadyFlowRate; }
        }

        /// <summary>
        /// Portate rilevate in corso di rilevazione
        /// </summary>
        public DetectedFlowRates DetectedSteadyFlowRate
        {
            get { return _DetectedSteadyFlowRate; }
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

        #endregion

        #region Metodi Pubblici
        /// <summary>
        /// Connette la bilancia
        /// </summary>
        /// <returns></returns>
        public virtual Boolean Connect()
        {
            Boolean myReturn = false;
            try
            {

                // From here the timer handler or data errors can move the status away from
                // Connecting, which ends the wait loop below.
                ScaleStatus = E_ScaleStatus.Connecting;

                // A fresh list and weight drop the previous session's history and readings.
                _ReceivedWeights = new List<Weight>();
                _CurrentWeight = new SteadyWeight(this);
                _CurrentWeight.ReceivedDateTime = DateTime.MinValue;

                // Must follow the new _CurrentWeight, which ResetCurrentTareWeight writes to.
                ResetCurrentTareWeight();


                _DataOkCounter = 0;
                _DataErrorsCounter = 0;
                _SteadyInformationFromScaleCounter = 0;

                if (_AutodetectScaleDigits)
                {
                    // Max 0 and Min 1 let the first reading's decimal count set both limits.
                    _ScaleUnit.MaxDigitsShown = 0;
                    _ScaleUnit.MinDigitsShown = 1;
                }


                
                // If the scale stays silent, Elapsed moves the status to CommunicationTimeOut and
                // the loop stops.
                _CommunicationTimeOutTimer.Start();

                DateTime myDateTime = DateTime.Now;

                // Waits for the longer of _ConnectionTimeOut and the timer interval. Defaults 5000
                // and 1000 give up to 5000 ms, less if the status leaves Connecting.
                while ((ScaleStatus == E_ScaleStatus.Connecting) && ((DateTime.Now - myDateTime).TotalMilliseconds <= _ConnectionTimeOut || (DateTime.Now - myDateTime).TotalMilliseconds <= _CommunicationTimeOutTimer.Interval))
                {
                    // Enough good readings, 4 by default, mark the connection as usable.
                    if (_DataOkCounter >= _ConnectionMinDataOkCount)
                    {
                        ScaleStatus = E_ScaleStatus.StandBy;
                    }
                    else
                    {
                        Thread.Sleep(50);
                    }
                }

                // Any status but StandBy, including a timeout, data error or still Connecting,
                // counts as failure and disconnects.
                myReturn = (ScaleStatus == E_ScaleStatus.StandBy);
                if (myReturn)
                {
                    _ScaleMode = E_ScaleMode.Connected;
                }
                else
                {
                    this.Disconnect();
                }
            }
            catch (Exception myEx)
            {
                throw myEx;
            }
            return myReturn;
        }

        /// <summary>
        /// Disconnette la bilancia
        /// </summary>
        /// <returns></returns>
        public virtual Boolean Disconnect()
        {
            try
            {

                // Stopped first so no further timeouts fire. Unknown is then ignored by both the
                // receive path and the timer handler.
                _CommunicationTimeOutTimer.Stop();

                _ScaleMode = E_ScaleMode.Disconnected;
                ScaleStatus = E_ScaleStatus.Unknown;
                return true;
            }
            catch (Exception myEx)
            {
                throw myEx;
            }
        }

        /// <summary>
        /// tara la bilancia
        /// </summary>
        /// <returns></returns>
        public virtual E_TareResult Tare() 
        {
         

            E_TareResult wMyReturn = E_TareResult.Failed;

            try
            {

                OnBeforeTareScale();

                // Steady flags from before the tare must not count toward the new reading.
                _SteadyInformationFromScaleCounter = 0;

                DateTime myStartDateTime = DateTime.Now;

                // Set before sending. While TareInProgress, readings, data errors and timeouts all
                // leave the status unchanged.
                ScaleStatus = E_ScaleStatus.TareInProgress;

                // First send adds the current weight to the tare carry. If it fails, the result
                // stays Failed.
                if (ManageSendTareToScale(true))
                {
                    DateTime myReSendTareDateTime = DateTime.Now;

                    Boolean myZero = false;

                    // Waits at least the steady window so readings after the tare fill it.
                    // Defaults give max(50, 2000) = 2000 ms.
                    Thread.Sleep(Math.Max(_TareWaitingTimeAfterSent, _CurrentSteadyMinTime));

                    Boolean myContinue = true;

                    while (myContinue)
                    {
                        //Case Zero peso
                        myZero = (Math.Abs(_CurrentWeight.ScaleWeight) <= Math.Abs(_TareTolerance.ScaleWeight));

                        // Success needs a steady weight within ±|tolerance| of zero. With 0.01, a
                        // reading of -0.008 counts as zero.
                        if (_CurrentWeight.IsSteady)
                        {
                            if (myZero)
                            {

                                wMyReturn = E_TareResult.Ok;
                                myContinue = false;
                            }

                        }

                        if (myContinue)
                        {
                            // Ends as Failed after _TareTimeOut (30000 ms by default) from the
                            // start, or once anything else changes the status.
                            if (((DateTime.Now - myStartDateTime).TotalMilliseconds >= _TareTimeOut) || (_ScaleStatus != E_ScaleStatus.TareInProgress))
                            {
                                myContinue = false;
                            }

                            if (myContinue)
                            {
                                // Resends only while not at zero and at least _TareReSendInterval
                                // (2000 ms by default) after the last send.
                                if ((!myZero) && (DateTime.Now - myReSendTareDateTime).TotalMilliseconds >= _TareReSendInterval)
                                {
                                    // A failed resend ends the loop with Failed.
                                    myContinue = ManageSendTareToScale(false);
                                    Thread.Sleep(_TareWaitingTimeAfterSent);
                                    myReSendTareDateTime = DateTime.Now;
                                }
                                else
                                {
                                    Thread.Sleep(50);
                                }
                            }
                        }
                    }
                }


                // A status set by someone else during the tare is kept.
                if (_ScaleStatus == E_ScaleStatus.TareInProgress)
                {
                    ScaleStatus = E_ScaleStatus.StandBy;
                }

                
                // Called with Ok or Failed, including when the first send failed.
                OnAfterTareScale(wMyReturn);
            }
            catch (Exception myEx)
            {
                throw myEx;
            }
            return wMyReturn;
        }


        /// <summary>
        /// Ritorna il peso stabile della bilancia con predefiniti
        /// </summary>
        /// <returns></returns>
        public SteadyWeight GetSteadyWeight()
        {
            try
            {
                // Every overload ends in the Weight, int, int, int version.
                return GetSteadyWeight(_DefaultSteadyTolerance, _DefaultSteadyMinTime, _DefaultSteadyMinCount, _DefaultGetSteadyWeightInitialWaiting);
            }
            catch (Exception myEx)
            {
                throw myEx;
            }
        }

        /// <summary>
        /// Ritorna il peso stabile della bilancia
        /// </summary>
        /// <param name="pSteadyTolerance"></param>
        /// <returns></returns>
        public SteadyWeight GetSteadyWeight(Double pSteadyTolerance)
        {
            try
            {
                return GetSteadyWeight(new Weight(this, pSteadyTolerance), _DefaultSteadyMinTime, _DefaultSteadyMinCount, _DefaultGetSteadyWeightInitialWaiting);
            }
            catch (Exception myEx)
            {
                throw myEx;
            }
        }


        /// <summary>
        /// Ritorna il peso stabile della bilancia
        /// </summary>
        /// <param name="pSteadyTolerance"></param>
        /// <returns></returns>
        public SteadyWeight GetSteadyWeight(Weight pSteadyTolerance)
        {
            try
            {
                return GetSteadyWeight(pSteadyTolerance, _DefaultSteadyMinTime, _DefaultSteadyMinCount, _DefaultGetSteadyWeightInitialWaiting);
            }
            catch (Exception myEx)
            {
                throw myEx;
            }
        }

        /// <summary>
        /// Ritorna il peso stabile della bilancia
        /// </summary>
        /// <param name="pSteadyTolerance"></param>
        /// <param name="pSteadyMinTime"></param>
        /// <param name="pSteadyMinCount"></param>
        /// <returns></returns>
        public virtual SteadyWeight GetSteadyWeight(Double pSteadyTolerance, int pSteadyMinTime, int pSteadyMinCount)
        {
            try
            {
                return GetSteadyWeight(new Weight(this, pSteadyTolerance), pSteadyMinTime, pSteadyMinCount, _DefaultGetSteadyWeightInitialWaiting);
            }
            catch (Exception myEx)
            {
                throw myEx;
            }
        }

        /// <summary>
        /// Ritorna il peso stabile della bilancia
        /// </summary>
        /// <param name="pSteadyTolerance"></param>
        /// <param name="pSteadyMinTime"></param>
        /// <param name="pSteadyMinCount"></param>
        /// <param name="pSteadyWeightInitialWaiting"></param>
        /// <returns></returns>
        public virtual SteadyWeight GetSteadyWeight(Double pSteadyTolerance, int pSteadyMinTime, int pSteadyMinCount, int pSteadyWeightInitialWaiting)
        {
            try
            {
                return GetSteadyWeight(new Weight(this, pSteadyTolerance), pSteadyMinTime, pSteadyMinCount, pSteadyWeightInitialWaiting);
            }
            catch (Exception myEx)
            {
                throw myEx;
            }
        }

        /// <summary>
        /// Ritorna il peso stabile della bilancia
        /// </summary>
        /// <param name="pSteadyTolerance"></param>
        /// <param name="pSteadyMinTime"></param>
        /// <param name="pSteadyMinCount"></param>
        /// <returns></returns>
        public virtual SteadyWeight GetSteadyWeight(Weight pSteadyTolerance, int pSteadyMinTime, int pSteadyMinCount)
        {
            try
            {
                return GetSteadyWeight(pSteadyTolerance, pSteadyMinTime, pSteadyMinCount, _DefaultGetSteadyWeightInitialWaiting);
            }
            catch (Exception myEx)
            {
                throw myEx;
            }
        }

        /// <summary>
        /// Ritorna il peso stabile della bilancia
        /// </summary>
        /// <param name="pSteadyTolerance"></param>
        /// <param name="pSteadyMinTime"></param>
        /// <param name="pSteadyMinCount"></param>
        /// <param name="pSteadyWeightInitialWaiting"></param>
        /// <returns></returns>
        public virtual SteadyWeight GetSteadyWeight(Weight pSteadyTolerance, int pSteadyMinTime, int pSteadyMinCount, int pSteadyWeightInitialWaiting)
        {
            try
            {
                SteadyWeight myReturn = new SteadyWeight(this, 0);
                myReturn.IsSteady = false;
                // Set before the status change. The ScaleStatus setter keeps them only when the
                // status is WaitingForSteadyWeight. During a tare no status is set, so they last
                // until the next status assignment.
                _CurrentSteadyMinCount = pSteadyMinCount;
                _CurrentSteadyMinTime = pSteadyMinTime;
                _CurrentSteadyTolerance = pSteadyTolerance;


                if (_ScaleStatus != E_ScaleStatus.TareInProgress)
                {
                    ScaleStatus = E_ScaleStatus.WaitingForSteadyWeight;
                }
                // Lets readings arrive under the new parameters before polling. The default is
                // 1000 ms.
                Thread.Sleep(pSteadyWeightInitialWaiting);
                DateTime myStartDateTime = DateTime.Now;
                // _SteadyTimeOut counts from after the initial wait. If the status leaves waiting
                // or tare during that wait, the loop never runs and a zero weight with IsSteady
                // false is returned.
                while (((_ScaleStatus == E_ScaleStatus.WaitingForSteadyWeight) || (_ScaleStatus == E_ScaleStatus.TareInProgress)) && (!myReturn.IsSteady) && ((DateTime.Now - myStartDateTime).TotalMilliseconds <= _SteadyTimeOut))
                {
                    // The clone is a snapshot, so later readings do not alter the returned value.
                    myReturn = (SteadyWeight)_CurrentWeight.Clone();
                    if (!myReturn.IsSteady)
                    {
                        Thread.Sleep(50);
                    }
                }

                // Setting StandBy also restores the default steady parameters through the setter.
                if (_ScaleStatus == E_ScaleStatus.WaitingForSteadyWeight)
                {
                    ScaleStatus = E_ScaleStatus.StandBy;
                }
                return myReturn;
            }
            catch (Exception myEx)
            {
                throw myEx;
            }
        }

        /// <summary>
        /// Ritorna Vero se da bilancia, quando il suo livello di stabile è a positivo
        /// </summary>
        /// <returns></returns>
        public virtual Boolean IsFromScaleSteady()
        {
            try
            {
                // True after the default 6 consecutive scale-flagged readings.
                return (_SteadyInformationFromScaleCounter >= _SteadyInformationFromScaleMinCount);
            }
            catch (Exception myEx)
            {
                throw myEx;
            }
        }

        /// <summary>
        /// Ritorna Vero se il peso corrente è stabile
        /// </summary>
        /// <returns></returns>
        public virtual Boolean IsSteady()
        {
            try
            {
                return _CurrentWeight.IsSteady;
            }
            catch (Exception myEx)
            {
                throw myEx;
            }
        }

        /// <summary>
        /// ritorna il flusso in ltr/min date le densità
        /// </summary>
        /// <param name="pSw"></param>
        /// <returns></returns>
        public Double GetLtPerMinuteFlowRate(Double pSw)
        {
            // Kg per minute divided by pSw. 1.2 kg/min with pSw 1.2 gives 1. A pSw of 0 gives
            // Infinity or NaN, not an exception.
            return KgPerMinuteFlowRate / (pSw);
        }

        /// <summary>
        /// Azzera Riporto Tara
        /// </summary>
        public void ResetCurrentTareWeight()
        {
            try
            {
                // _CurrentWeight must already exist. CreateVariables and Connect both create it
                // before calling this.
                _CurrentTareWeight = new SteadyWeight(this);
                _CurrentTareWeight.ScaleWeight = 0;
                _CurrentWeight.IsSteady = true;
            }
            catch (Exception myEx)
            {
                throw myEx;
            }
        }

        /// <summary>
        /// Inizia a rilevare la Portata (default)
        /// </summary>
        /// <param name="pSw"></param>
        public void StartDetectSteadyFlowRate(Double pSw)
        {
            try
            {
                StartDetectSteadyFlowRate(_FlowRateLtPerMinutesToleranceAbs, _FlowRateLtPerMinutesTolerancePerc, _FlowRateSteadyMinTime, pSw);
            }
            catch (Exception myEx)
            {
                throw myEx;
            }
        }

        /// <summary>
        /// Inizia a rilevare la Portata
        /// </summary>
        /// <param name="pFlowRateLtPerMinutesToleranceAbs"></param>
        /// <param name="pFlowRateLtPerMinutesTolerancePerc"></param>
        /// <param name="pFlowRateSteadyMinTime"></param>
        public void StartDetectSteadyFlowRate(Double pFlowRateLtPerMinutesToleranceAbs, Double pFlowRateLtPerMinutesTolerancePerc, Double pFlowRateSteadyMinTime, Double pSw)
        {
            try
            {
                // Ignored while disconnected.
                if (_ScaleMode != E_ScaleMode.Disconnected)
                {
                    _IsDetectingSteadyFlowRate = true;
                    // A new detector replaces any earlier one and its results.
                    _DetectedSteadyFlowRate = new DetectedFlowRates(this, pFlowRateLtPerMinutesToleranceAbs, pFlowRateLtPerMinutesTolerancePerc, pFlowRateSteadyMinTime, pSw);
                }
            }
            catch (Exception myEx)
            {
                throw myEx;
            }
        }

        /// <summary>
        /// Effettua lo stop del rilevamneto della Portata. Ritorna se la portata è stata rilevata o meno
        /// </summary>
        /// <returns></returns>
        public Boolean StopDetectSteadyFlowRate()
        {
            try
            {
                Boolean myReturn = false;

                // Returns false when detection was not running. Otherwise it records the stop time
                // and reports the detector's result.
                if (_IsDetectingSteadyFlowRate == true)
                {
                    _IsDetectingSteadyFlowRate = false;
                    _DetectedSteadyFlowRate.StopDateTime = DateTime.Now;
                    myReturn = _DetectedSteadyFlowRate.IsSteadyFlowRateDetected;
                }

                return myReturn;
            }
            catch (Exception myEx)
            {
                throw myEx;
            }
        }

        #endregion

        
        /// <summary>
        /// Evento ricevuto quando arriva un dato dalla bilancia
        /// </summary>
        public event WeightReceivedEventHandler WeightReceived;

        /// <summary>
        /// Serve per Raisare per ultimo il Peso Ricevuto
        /// </summary>
        protected Boolean _RaisingWeight;

        /// <summary>
        /// Esegue la Raise dell'Evento WeightReceived
        /// </summary>
        /// <param name="pArgs"></param>
        protected virtual void OnWeightReceived(WeightReceivedArgs pArgs)
        {
            try
            {
                if (WeightReceived != null)
                {
                    // Guards against a nested raise: while a handler is running, a reading
                    // processed on the same call path does not raise the event again.
                    if (!_RaisingWeight)
                    {
                        _RaisingWeight = true;
                        try
                        {
                            WeightReceived(this, pArgs);
                        }
                        finally
                        {
                            // Cleared even if a handler throws, so later readings can raise again.
                            _RaisingWeight = false;
                        }
                    }
                    else
                    {
                        _RaisingWeight = true;
                    }
                }
            }
            catch (Exception myEx)
            {
                throw myEx;
            }
        }


        /// <summary>
        /// Evento ricevuto quando lo statue di connessione della bilancia viene modificata
        /// </summary>
        public event ScaleStatusChangedEventHandler ScaleStatusChanged;


        /// <summary>
        /// Richiama OnScaleStatusChanged con lo stato attuale
        /// </summary>
        protected virtual void OnScaleStatusChanged()
        {
            try
            {
                OnScaleStatusChanged(new ScaleStatusChangedArgs(_ScaleStatus));
            }
            catch (Exception myEx)
            {
                throw myEx;
            }
        }

        /// <summary>
        /// Lancia l'evento ScaleStatusChanged con i parametri specificati
        /// E' virtual per Overriding semplice su classi Stub Provider
        /// </summary>
        /// <param name="pArgs"></param>
        protected virtual void OnScaleStatusChanged(ScaleStatusChangedArgs pArgs)
        {
            try
            {
                if (ScaleStatusChanged != null)
                {
                    ScaleStatusChanged(this, pArgs);
                }
            }
            catch (Exception myEx)
            {
                throw myEx;
            }
        }


        /// <summary>
        /// Runs whenever a full interval passes without a reading restarting the timer. With
        /// AutoReset's default of true it repeats each interval.
        /// </summary>
        private void _CommunicationTimeOutTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // Cleared in every state, so the scale's steady flag must be seen afresh after a
                // silence.
                _SteadyInformationFromScaleCounter = 0;
                // Disconnected and taring states are left alone. Otherwise the silence is reported
                // and history cleared, so steadiness must be rebuilt when readings resume.
                if ((_ScaleStatus != E_ScaleStatus.Unknown) && (_ScaleStatus != E_ScaleStatus.TareInProgress))
                {
                    ScaleStatus = E_ScaleStatus.CommunicationTimeOut;
                    this.ResetReceived();
                }
            }
            catch (Exception myEx)
            {
                throw myEx;
            }
        }

    }
}
