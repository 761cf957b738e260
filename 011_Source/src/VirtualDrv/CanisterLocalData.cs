/*
 * Keeps a canister's fill level, cumulative motor steps and last-movement time, derives gram,
 * percentage, available-quantity and alarm views from the owner's settings and colorant specific
 * weight, and stores the raw values in one XML file per circuit. Dispensing and filling go through
 * the CurrentLevel property, so the capacity and zero limits and the shared-canister sync apply
 * before each save. For a canister that is a shared client, level reads are refreshed from a
 * server through the dispenser's OnSharedCanisterRequest event at throttled intervals, and level
 * changes are accumulated and pushed through OnSharedCanisterSendNeeded until a handler accepts
 * them. Without an owner most derived values fall back to the stored field, to defaults or to an
 * exception.
 */
using System;
using System.Xml.Serialization;
using SelbeBex;

namespace VelvoVex
{
    /// <summary>
    /// Classe per la gestione dei dati locali della singola Canister del Dispenser
    /// </summary>
    [Serializable]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.Guid("1D862AE8-E51A-69C7-944E-AABACAA4F938")]
    public class CanisterLocalData         // v.1.1.0.0
     : ComCanisterLocalDataInterface        // v.1.1.0.0
     , ICloneable
    {
        /// <summary>
        /// The owning canister; settings, association, circuit, file paths and the shared-canister
        /// events are all reached through it.
        /// </summary>
        private Canister _Parent;

        /// <summary>
        /// Used by XmlSerializer in Load; such an instance has no owner, so its CurrentLevel getter
        /// returns the stored field.
        /// </summary>
        public CanisterLocalData()
        {
        }

        public CanisterLocalData(Canister pParent)
        {
            _Parent = pParent;
        }

        [XmlIgnore]
        public Canister Parent
        {
            get
            {
                return _Parent;
            }
            set
            {
                _Parent = value;
            }

        }

        /// <summary>
        /// Stored level in volume units, the value written to and read from the XML file; the
        /// public CurrentLevel can report something else.
        /// </summary>
        private double _CurrentLevel;

        /// <summary>
        /// Net level change not yet accepted by the shared-canister server; excluded from binary
        /// serialization like the two timestamps below.
        /// </summary>
        [NonSerialized]
        private double _SharedCurrentLevelChangedQuantity;

        /// <summary>
        /// Time of the last shared-level request a handler answered; equal to the attempt time when
        /// the last attempt succeeded or none has been made.
        /// </summary>
        [NonSerialized]
        private DateTime _LastSharedCurrentLevelRequestOk = DateTime.MinValue;

        /// <summary>
        /// Time of the last shared-level request attempt, whether answered or not.
        /// </summary>
        [NonSerialized]
        private DateTime _LastSharedCurrentLevelRequestTrial = DateTime.MinValue;

        public double CurrentLevel
        {
            get
            {
                double vResult = 0;
                try
                {
                    // An always-available canister reports double.MaxValue, so every level
                    // comparison against it passes.
                    if (GetSettings().IsAlwaysAvailable)
                        vResult = double.MaxValue;
                    else
                    {
                        if (_Parent != null)
                        {
                            // A shared client returns its cached level, refreshing it from the
                            // server only once the waiting interval has passed.
                            if (_Parent.IsSharedCanisterClient)
                            {
                                bool vRequest = false;
                                // Equal timestamps mean the last request succeeded, or none has
                                // run yet (both MinValue, so the first read requests at once):
                                // wait the success interval from it. Otherwise the last attempt
                                // failed: retry after the failure interval from that attempt.
                                if (_LastSharedCurrentLevelRequestOk.Equals(_LastSharedCurrentLevelRequestTrial))
                                {
                                    TimeSpan rTS = DateTime.Now - _LastSharedCurrentLevelRequestOk;
                                    vRequest = rTS.TotalSeconds >= Utilities.SharedCanisterRequestOkIntervalSeconds;
                                }
                                else
                                    vRequest = (DateTime.Now - _LastSharedCurrentLevelRequestTrial).TotalSeconds >= Utilities.SharedCanisterRequestFailedIntervalSeconds;

                                if (vRequest)
                                {
                                    bool vEventHandled = false;
                                    double vTempCurrentLevel = 0;
                                    try
                                    {
                                        if (_Parent.Parent != null && _Parent.Parent.Parent != null)
                                        {
                                            // The attempt time is stamped before raising the
                                            // event, so an unanswered or throwing request delays
                                            // the next try by the failure interval.
                                            _LastSharedCurrentLevelRequestTrial = DateTime.Now;
                                            SharedCanisterRequestEventArgs se = new SharedCanisterRequestEventArgs(_Parent.Circuit, GetSettings().SharedCanisterNumberOnServer, E_SharedCanisterRequestType.CurrentLevel);
                                            // The dispenser raises the request with the canister's
                                            // circuit, its number on the server and the request
                                            // type; a handler reports success by setting Handled
                                            // and putting the level in RequestResult.
                                            _Parent.Parent.Parent.OnSharedCanisterRequest(_Parent, se);
                                            if (se.Handled)
                                            {
                                                vTempCurrentLevel = se.RequestResult;
                                                vEventHandled = true;
                                            }
                                        }
                                    }
                                    catch { }

                                    // Copying the attempt time into the success time makes the two
                                    // equal again, switching back to the success interval.
                                    if (vEventHandled)
                                    {
                                        _LastSharedCurrentLevelRequestOk = _LastSharedCurrentLevelRequestTrial;
                                        _CurrentLevel = vTempCurrentLevel;
                                    }
                                }
                                // Whether or not a request ran or succeeded, the cached stored
                                // level is what is returned.
                                vResult = _CurrentLevel;
                            }
                            else
                            {
                                // A canister with no colorant association reports 0, while its
                                // stored value is kept.
                                if (_Parent.Association.IsNotAssociated)
                                    vResult = 0;
                                else
                                    vResult = _CurrentLevel;
                            }
                        }
                        else
                            vResult = _CurrentLevel;
                    }

                    return vResult;
                }
                catch
                {
                    // Any failure, such as a missing owner or settings, returns the stored value
                    // unchanged.
                    vResult = _CurrentLevel;
                    return vResult;
                }
            }
            set
            {
                // The difference from the stored level is added to the pending shared quantity.
                // Example: stored 500, assigning 450 adds -50.
                _SharedCurrentLevelChangedQuantity += value - _CurrentLevel;                
                _CurrentLevel = value;

                if (_Parent != null)
                {
                    // Capacity is enforced only when an owner is known; without one the value is
                    // only floored at 0 below.
                    if (_CurrentLevel > GetSettings().Capacity)
                        _CurrentLevel = GetSettings().Capacity;

                    // A shared client pushes the accumulated change; if no handler sets Handled,
                    // the amount stays pending and is sent again together with the next change.
                    // Example: changes of -20 and then -30, with the first unanswered, send -50
                    // the second time.
                    if (_Parent.IsSharedCanisterClient && _SharedCurrentLevelChangedQuantity != 0)
                    {
                        try
                        {
                            if (_Parent.Parent != null && _Parent.Parent.Parent != null)
                            {
                                // The event carries the circuit, the server canister number and
                                // the pending net change, not the new absolute level.
                                SharedCanisterSendNeededEventArgs se = new SharedCanisterSendNeededEventArgs(_Parent.Circuit, GetSettings().SharedCanisterNumberOnServer, E_SharedCanisterSendNeededType.CurrentLevelChanged, _SharedCurrentLevelChangedQuantity);
                                _Parent.Parent.Parent.OnSharedCanisterSendNeeded(_Parent, se);
                                if (se.Handled)
                                {
                                    _SharedCurrentLevelChangedQuantity = 0;
                                }
                            }
                        }
                        catch { }

                    }
                }

                // The floor at 0 applies last and also when there is no owner.
                if (_CurrentLevel < 0)
                    _CurrentLevel = 0;
            }
        }

        /// <summary>
        /// Livello corrente espresso in grammi
        /// </summary>
        [XmlIgnore]
        public double CurrentLevelG
        {
            // Grams are volume times the colorant specific weight from GetSw, which falls back to
            // 1. Example: level 500 with weight 1.2 gives 600 g, and assigning 600 g stores 500.
            get
            {
                try
                {
                    return CurrentLevel * GetSw();
                }
                catch (Exception eee) { throw eee; }
            }
            set
            {
                try
                {
                    CurrentLevel = value / GetSw();
                }
                catch (Exception eee) { throw eee; }
            }
        }

        /// <summary>
        /// Livello corrente espresso in percentuale della capacità
        /// </summary>
        [XmlIgnore]
        public double CurrentLevelPerc
        {
            // Percent of capacity; always-available canisters report 100. A capacity of 0 makes
            // the double division return an infinite or NaN value rather than throw.
            get
            {
                if (GetSettings().IsAlwaysAvailable)
                    return 100;
                return CurrentLevel * 100 / GetSettings().Capacity;
            }
            set
            {
                try
                {
                    // Out-of-range input is clamped, so 150 sets the level to full capacity and -5
                    // empties it.
                    if (value < 0)
                        value = 0;
                    if (value > 100)
                        value = 100;
                    // This range test only rejects NaN, which passes both clamps unchanged, so a
                    // NaN input leaves the level as it was.
                    if (value >= 0 && value <= 100)
                        CurrentLevel = value * GetSettings().Capacity / 100;
                }
                catch (Exception eee) { throw eee; }
            }
        }

        /// <summary>
        /// Quantità disponibile oltre il livello minimo
        /// </summary>
        [XmlIgnore]
        public double AvailableLevel
        {
            // Volume above the minimum level, never negative. Example: level 300 with minimum 50
            // gives 250, level 40 gives 0.
            get
            {
                try
                {
                    double vResult = 0;
                    if (GetSettings().IsAlwaysAvailable)
                        vResult = double.MaxValue;
                    else
                    {
                        vResult = CurrentLevel - GetSettings().MinimumLevel;
                        if (vResult < 0)
                            vResult = 0;
                    }
                    return vResult;
                }
                catch (Exception eee) { throw eee; }
            }
        }

        /// <summary>
        /// The OLE Automation zero value marks a canister that has never moved; the elapsed-time
        /// methods return zero for it.
        /// </summary>
        private DateTime _LastMovement = DateTime.FromOADate(0.0);
        /// <summary>
        /// Data e ora ultimo movimento (uso - riempimento)
        /// </summary>
        public DateTime LastMovement
        {
            get { return _LastMovement; }
            set { _LastMovement = value; }
        }

        /// <summary>
        /// Cumulative motor steps added by HaveDispensed; ValidateData resets negative values to 0.
        /// </summary>
        private int _TotalSteps = 0;
        /// <summary>
        /// Totale Steps utilizzate fino alla messa a 0 del totalizzatore da parte dell'utente
        /// </summary>
        public int TotalSteps
        {
            get { return _TotalSteps; }
            set { _TotalSteps = value; }
        }

        /// <summary>
        /// Stato del livello del canister
        /// </summary>
        [XmlIgnore]
        public E_CanisterLevelStatus LevelStatus       
        {
            get
            {
                E_CanisterLevelStatus vResult = E_CanisterLevelStatus.Unkown;
                try
                {
                    if (GetSettings().IsAlwaysAvailable)
                        vResult = E_CanisterLevelStatus.Ok;
                    else
                    {
                        // The minimum is tested before the advise level, so a level at or below
                        // the minimum is Alarm. Example with minimum 50 and advise 200: 150 is
                        // Warning, 50 is Alarm, 201 is Ok.
                        if (CurrentLevel <= GetSettings().MinimumLevel)
                            vResult = E_CanisterLevelStatus.Alarm;
                        else if (CurrentLevel <= GetSettings().AdviseLevel)
                            vResult = E_CanisterLevelStatus.Warning;
                        else
                            vResult = E_CanisterLevelStatus.Ok;
                    }
                }
                catch
                {
                    // Failures such as a missing owner or settings give Unkown, which CanDispense
                    // treats as not dispensable.
                    vResult = E_CanisterLevelStatus.Unkown;
                }

                return vResult;
            }
        }

        /// <summary>
        /// Registra la dispensazione di volume/steps da parte del dispenser avvenuto a seguito di un'uso reale o di un'operazione di purge
        /// </summary>
        /// <param name="pMl"></param>
        /// <param name="pSteps"></param>
        public void HaveDispensed(double pMl, int pSteps)
        {
            // Goes through the CurrentLevel property, so limits and shared sync apply; it runs
            // outside the try, so an exception here propagates and nothing below runs.
            CurrentLevel -= pMl;

            try
            {
                _TotalSteps += pSteps; _LastMovement = DateTime.Now;
                // For an external canister the dispensed volume is also taken from the external
                // data's own internal level.
                if (_Parent != null && _Parent.Settings != null && _Parent.Settings.IsExternal && _Parent.Settings.ExtData != null)
                {
                    _Parent.Settings.ExtData.InternalCurrentLevel -= pMl;
                }
                // Every dispense is written to file at once; errors in saving or in the
                // bookkeeping above are swallowed.
                Save();
            }
            catch { }
        }
        /// <summary>
        /// Registra la dispensazione di volume/steps da parte del dispenser avvenuto a seguito di un'uso reale o di un'operazione di purge
        /// </summary>
        /// <param name="pMl"></param>
        public void HaveDispensed(double pMl)
        {
            HaveDispensed(pMl, 0);
        }
        public void HaveDispensed()
        {
            // Dispensing nothing still stamps the movement time and saves.
            HaveDispensed(0, 0);
        }

        /// <summary>
        /// Registra il riempimento del canister
        /// </summary>
        /// <param name="pML"></param>
        /// <returns></returns>
        public double FillUp(double pML)
        {
            // Adds through CurrentLevel so the capacity clamp applies; the returned value is read
            // back through the getter and can differ from the stored one, for example 0 for a
            // canister without association.
            CurrentLevel += pML;
            try
            {
                Save();
            }
            catch { }
            return CurrentLevel;
        }
        
        /// <summary>
        /// Registra il riempimento del canister
        /// </summary>
        /// <param name="pG"></param>
        /// <returns></returns>
        public double FillUpG(double pG)
        {
            try
            {
                double vSw = GetSw();
                // Converts grams to volume, fills, and converts the resulting level back. Example:
                // weight 2 and 100 g add 50 to the level, and the new level is returned in grams.
                return FillUp(pG / vSw) * vSw;
            }
            catch (Exception eee) { throw eee; }
        }

        /// <summary>
        /// Imposta il livello corrente a quello di capacità massima
        /// </summary>
        /// <returns></returns>
        public double SetLevelFull()
        {
            try
            {
                // Failures reading the capacity are ignored and the unchanged level is returned.
                CurrentLevel = GetSettings().Capacity;
            }
            catch { }
            return CurrentLevel;
        }

        /// <summary>
        /// Imposta il livello corrente a 0
        /// </summary>
        /// <returns></returns>
        public double SetLevelEmpty()
        {
            // Goes through the property, so a shared client also sends the whole drop as a pending
            // change.
            CurrentLevel = 0;
            return CurrentLevel;
        }

        /// <summary>
        /// Restituisce il numero di minuti trascorsi dall'ultimo movimento
        /// </summary>
        /// <returns></returns>
        public long MinutesFromLastMovement()
        {
            long vTempLastMovementMin = 0;
            try
            {
                // Each elapsed-time method returns 0 for a canister that never moved and on any
                // error, and rounds down. Example: 90 seconds since the last movement give 1
                // minute, 90 seconds and 90000 milliseconds.
                if (_LastMovement == DateTime.FromOADate(0.0))
                    vTempLastMovementMin = 0;
                else
                    vTempLastMovementMin = (long)Math.Floor((DateTime.Now - _LastMovement).TotalMinutes);
            }
            catch { vTempLastMovementMin = 0; }
            return vTempLastMovementMin;

        }

        /// <summary>
        /// Restituisce il numero di millisecondi trascorsi dall'ultimo movimento
        /// </summary>
        /// <returns></returns>
        public long MillisecondsFromLastMovement()
        {
            long vTempLastMovementMS = 0;
            try
            {
                if (_LastMovement == DateTime.FromOADate(0.0))
                    vTempLastMovementMS = 0;
                else
                    vTempLastMovementMS = (long)Math.Floor((DateTime.Now - _LastMovement).TotalMilliseconds);
            }
            catch { vTempLastMovementMS = 0; }
            return vTempLastMovementMS;
        }

        /// <summary>
        /// Restituisce il numero di secondi trascorsi dall'ultimo movimento
        /// </summary>
        /// <returns></returns>
        public long SecondsFromLastMovement()
        {
            long vTempLastMovementSec = 0;
            try
            {
                if (_LastMovement == DateTime.FromOADate(0.0))
                    vTempLastMovementSec = 0;
                else
                    vTempLastMovementSec = (long)Math.Floor((DateTime.Now - _LastMovement).TotalSeconds);
            }
            catch { vTempLastMovementSec = 0; }
            return vTempLastMovementSec;
        }

        /// <summary>
        /// Restituisce il tempo dall'ultimo movimento
        /// v.1.1.0.0
        /// </summary>
        /// <returns></returns>
        public TimeSpan TimeFromLastMovement()
        {
            TimeSpan vTimeSpanLastMovement;
            try
            {
                // An empty TimeSpan stands for a canister that never moved.
                if (_LastMovement == DateTime.FromOADate(0.0))
                    vTimeSpanLastMovement = new TimeSpan();
                else
                    vTimeSpanLastMovement = DateTime.Now - _LastMovement;
            }
            catch { vTimeSpanLastMovement = new TimeSpan(); }
            return vTimeSpanLastMovement;
        }

        public bool CanDispense()
        {
            // With no quantity, true only if the level is strictly above the minimum or the
            // canister is always available.
            return CanDispense(0);
        }
        /// <summary>
        /// Verifica se il canister contiene almeno pML disponibili
        /// </summary>
        /// <param name="pML"></param>
        /// <returns></returns>
        public bool CanDispense(double pML)
        {
            bool vResult = false;
            try
            {
                // Unkown means the settings could not be read, so dispensing is refused.
                if (LevelStatus != E_CanisterLevelStatus.Unkown)
                {
                    // The level left after dispensing must stay strictly above the minimum.
                    // Example: level 100, minimum 50: 49 can be dispensed, 50 cannot.
                    if (GetSettings().IsAlwaysAvailable || CurrentLevel - pML > GetSettings().MinimumLevel)
                        vResult = true;
                }
            }
            catch
            {
                vResult = false;
            }
            return vResult;
        }

        /// <summary>
        /// Esegue il caricamento dei dati dalla memoria di massa
        /// </summary>
        /// <returns></returns>
        public bool Load()
        {
            bool vResult = false;
            try
            {
                // A missing file counts as success and keeps the current values; a read or parse
                // error, or a missing owner, leaves the result false but still reaches
                // ValidateData.
                try
                {
                    // Metodo Hero 1.0
                    if (System.IO.File.Exists(_Parent.GetXmlFullFileName(E_CanisterDataType.CanisterLocalData)))
                    {
                        System.Xml.Serialization.XmlSerializer sr = new System.Xml.Serialization.XmlSerializer(typeof(CanisterLocalData));
                        System.IO.TextReader tr = new System.IO.StreamReader(_Parent.GetXmlFullFileName(E_CanisterDataType.CanisterLocalData));
                        CanisterLocalData vTempInfo = (CanisterLocalData)sr.Deserialize(tr);
                        tr.Close();
                        // Only level, movement time and steps are copied, so this instance keeps
                        // its owner and its shared-sync state.
                        this.CloneInfoFrom(vTempInfo);
                        vTempInfo = null;
                        vResult = true;
                    }
                    else
                        vResult = true;


                }
                catch { }

                ValidateData();
            }
            catch
            {
                vResult = false;
            }
            return vResult;
        }

        /// <summary>
        /// Repairs loaded values: negative level or steps become 0 and a future movement time
        /// becomes now. It writes the fields directly, bypassing the CurrentLevel setter and its
        /// sync.
        /// </summary>
        public bool ValidateData()
        {
            bool vResult = false;
            try
            {
                if (_CurrentLevel < 0)
                    _CurrentLevel = 0;
                if (_LastMovement > DateTime.Now)                
                    _LastMovement = DateTime.Now;
                if (_TotalSteps < 0)
                    _TotalSteps = 0;
                vResult = true;
            }
            catch 
            {
                vResult = false;
            }
            return vResult;
        }

        /// <summary>
        /// Esegue il salvataggio dei dati sulla memoria di massa
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            bool vResult = false;
            try
            {
                // Writes only when there is an owner with a non-empty folder; otherwise it returns
                // false without writing. The folder is created if needed and the file is
                // overwritten.
                if (_Parent != null)
                {
                    string vXmlPath = _Parent.GetXmlPath(E_CanisterDataType.CanisterLocalData);
                    if (vXmlPath != "")  // Veriica esigenza di salvataggio
                    {
                        if (!System.IO.Directory.Exists(vXmlPath))
                        {
                            System.IO.Directory.CreateDirectory(vXmlPath);
                        }
                        System.Xml.Serialization.XmlSerializer sr = new System.Xml.Serialization.XmlSerializer(typeof(CanisterLocalData));
                        System.IO.TextWriter tr = new System.IO.StreamWriter(_Parent.GetXmlFullFileName(E_CanisterDataType.CanisterLocalData));
                        CanisterLocalData vTempInfo = (CanisterLocalData)this.Clone(); vTempInfo.Parent = null; // il livello salvato e' quello memorizzato, non quello calcolato
                        // With the copy's owner cleared, GetSettings throws inside the
                        // CurrentLevel getter and its catch returns the stored field, which is
                        // what gets written.
                        sr.Serialize(tr, vTempInfo);
                        tr.Close();
                        vResult = true;
                    }
                }
            }
            catch 
            {
                vResult = false;
            }

            return vResult;
        }


        /// <summary>
        /// Copia le informazioni dall'oggetto tipo CanisterLocalDataSource (usato anche per il salvataggio su memoria di massa
        /// v.1.1.0.0
        /// </summary>
        /// <param name="pSource"></param>
        public void CloneInfoFrom(CanisterLocalData pSource)
        {
            try
            {
                // Reading CurrentLevel on a deserialized, ownerless source returns its stored
                // field for the same reason.
                _CurrentLevel = pSource.CurrentLevel;
                _LastMovement = pSource.LastMovement;
                _TotalSteps = pSource.TotalSteps;
            }
            catch (Exception eee) { throw eee; }
        }


        /// <summary>
        /// Metodo di accesso rapido interno alle impostazioni
        /// </summary>
        /// <returns></returns>
        private CanisterSettings GetSettings()
        {
            try
            {
                // Throws when there is no owner; CurrentLevel, LevelStatus and CanDispense rely on
                // catching that.
                return _Parent.Settings;
            }
            catch (Exception eee)
            { throw eee; }
        }

        /// <summary>
        /// Metodo di accesso rapido interno al peso specifico del colorante
        /// v.1.1.7.8
        /// </summary>
        /// <returns></returns>
        private double GetSw()
        {
            // Returns 1 when there is no owner or the association weight is zero or negative, so
            // the gram conversions never divide by zero.
            try
            {
                double vResult = 1;
                if (_Parent != null)
                {
                    vResult = _Parent.Association.ColorantSW;
                    if (vResult <= 0)
                        vResult = 1;
                }
                return vResult;
            }
            catch (Exception eee) { throw eee; }
        }

        public double GetLastMovementDateTimeInDouble()
        {
            try
            {
                return _LastMovement.ToOADate();
            }
            catch (Exception eee) { throw eee; }
        }

        /// <summary>
        /// The date part is the OLE Automation value truncated to an integer and the time part the
        /// remaining fraction. Example: 100.25 gives 100 and 0.25, a quarter of a day.
        /// </summary>
        public int GetLastMovementDateInInt()
        {
            try
            {
                return (int)_LastMovement.ToOADate();
            }
            catch (Exception eee) { throw eee; }
        }

        public double GetLastMovementTimeInDouble()
        {
            try
            {
                double vTemp = _LastMovement.ToOADate();
                return (double)(vTemp - GetLastMovementDateInInt());
            }
            catch (Exception eee) { throw eee; }
        }

        public void SetLastMovementDateTimeFromDouble(double pAODateTime)
        {
            try
            {
                _LastMovement = DateTime.FromOADate(pAODateTime);
            }
            catch (Exception eee) { throw eee; }
        }

        /// <summary>
        /// Rebuilds the timestamp from the two parts produced by the getters above; values outside
        /// the OLE Automation range make FromOADate throw.
        /// </summary>
        public void SetLastMovementDateTimeFromIntAndDouble(int pAODate, double pAOTime)
        {
            try
            {
                _LastMovement = DateTime.FromOADate(pAODate + pAOTime);
            }
            catch (Exception eee) { throw eee; }
        }

        #region ICloneable Members

        /// <summary>
        /// Shallow copy: the owner reference, the pending shared quantity and the request
        /// timestamps are copied as they are.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }
}
