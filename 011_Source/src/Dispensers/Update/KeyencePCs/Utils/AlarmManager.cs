using System;
using System.Collections;
using System.Collections.Generic;

namespace VelvoVex
{

    #region GESTIONE ALLARMI

    /// <summary>
    /// Classe base da cui ereditano l'oggetto di gestione degli allarmi per
    /// PLC e PC. Gestisce gli stati di allarme sia da parte della periferica
    /// che dagli eventi da parte del programma confrontando gli attuali allarmi
    /// con nuove impostazioni
    /// </summary>
    [Serializable()]
	public class AlarmManagerBaseClass
    {

        #region STATUS ALLARMI E FLAGS

        /// <summary>
        /// Array con lo stato degli allarmi rilevati
        /// </summary>
        protected E_AlarmStatus[] _AlarmStatus = new E_AlarmStatus[] { };
        
        /// <summary>
        /// Array con lo stato dei flags di allarme
        /// </summary>
        protected bool[] _AlarmFlags = new bool[] { };

        #endregion

        #region COSTRUTTORI

        /// <summary>
        /// Costruttore della classe standard da cui viene richiamato un
        /// costruttore con un numero di flags pari a 0 (valore di default)
        /// </summary>
        public AlarmManagerBaseClass()
            : this(0)
        {
        }

        #endregion

        #region PROPRIETA' OGGETTO

        /// <summary>
        /// Variabile interna che riporta il numero di flags da gestire all'
        /// interno dell'istanza dell'oggetto
        /// </summary>
        private int _FlagsCount = -1;

        /// <summary>
        /// Lista degli oggetti da mostrare all'interno di un eventuale griglia
        /// di dettaglio degli allarmi, dichiarato come privato e poi creato
        /// anche un accessor pubblico e di sola lettura
        /// </summary>
        private List<AlarmGridItem> _GridItems = new List<AlarmGridItem>();

        #endregion

        #region COSTRUTTORI PARAMETRIZZATI

        /// <summary>
        /// Costruttore dell'oggetto che recupera un eventuale numero di flags
        /// da rappresentare
        /// </summary>
        /// <param name="pFlagCount">Numero di flags gestiti dall'allarme</param>
        public AlarmManagerBaseClass(int pFlagCount)
        { 
            // SetFlagCount is virtual and called here, so an override in a derived class runs
            // before that class's constructor body.
            try
            {
                //  Setta le proprietà necessarie
                this.SetFlagCount(pFlagCount);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region PROPERTIES
        /// <summary>
        /// Accessor per lo stato degli allarmi sulla periferica
        /// </summary>
        public E_AlarmStatus[] AlarmStatus
        {
            get
            {
                return this._AlarmStatus;
            }
            // Taken as is, without resizing to FlagsCount; ManageAlarmStatus and RecognizeAlarms
            // index it directly.
            set
            {
                this._AlarmStatus = value;
            }
        }

        /// <summary>
        /// Accessor per lo stato degli allarmi che sono stati rilevati dal
        /// PLC o dal codice
        /// </summary>
        public bool[] AlarmFlags
        {
            get
            {
                return this._AlarmFlags;
            }
            // Taken as is. A shorter array only limits the loop in ManageAlarmStatus, while
            // RecognizeAlarms indexes it by the AlarmID of PLC grid items.
            set
            {
                this._AlarmFlags = value;
            }
        }

        /// <summary>
        /// Accessor per la variabile _FlagsCount. Cogliendo l'occasione della
        /// dichiarazione per il Get/Set si è fatto in modo che quando venga
        /// settata la variabile (valore o meno) viene richiamato il metodo
        /// SetFlagCount per l'aggiornamento dell'oggetto con le strutture
        /// necessarie con il numero di flags
        /// </summary>
        public int FlagsCount
        {
            get
            {
                return this._FlagsCount;
            }
            // Always goes through SetFlagCount, even for the current value; the arrays are rebuilt
            // only when a length differs.
            set
            {
                //  Setta le proprietà necessarie
                this.SetFlagCount(value);
            }
        }

        /// <summary>
        /// Accessor per la collezione di oggetti di tipo <see cref="AlarmGridItem"/>
        /// che rappresentano la condizioni dei flags e degli allarmi; non è
        /// prevista la modifica dei flags
        /// </summary>
        public List<AlarmGridItem> GridItems
        {
            // Returns the live list; changes made through it raise none of the grid item events.
            get
            {
                return this._GridItems;
            }
        }
        #endregion

        #region METODI GLOBALI

        /// <summary>
        /// Metodo utilizzato per recuperare lo status di uno dei flags
        /// utilizzando il valore dell'enumerativo il flag corrispondente
        /// </summary>
        public virtual E_AlarmStatus GetAlarmStatus(int pIndex)
        {
            try
            {
                // Negative or out-of-range indexes read as Off instead of throwing.
                if (pIndex >= 0 && pIndex < this._AlarmStatus.Length)
                    //  Recupera il valore corrispondente alla definizione degli
                    //  allarmi
                    return this._AlarmStatus[pIndex];
                else
                    //  Non è un valore corretto dell'enumerativo
                    return E_AlarmStatus.Off;
            } 
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Metodo generico per la verifica del singolo flag utilizzato
        /// </summary>
        /// <param name="pIndex"></param>
        /// <returns></returns>
        public virtual bool GetAlarmFlag(int pIndex)
        {
            try
            {
                // Negative or out-of-range indexes read as false instead of throwing.
                if (pIndex >= 0 && pIndex < this.AlarmFlags.Length)
                    //  Recupera il flag corrispondente all'indice dell'
                    //  allarme
                    return this.AlarmFlags[pIndex];
                else
                    return false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Imposta il numero di flags de gestire, utilizzato da quando ci sono
        /// periferiche differenti, il numero di flags può deformarsi per la
        /// gestione degli allarmi
        /// La funzione inizializza gli array di stato e flags e li
        /// mantiene all'interno dei valori corretti
        /// </summary>
        /// <param name="pFlagCount">Numero di Flags da gestire</param>
        public virtual void SetFlagCount(int pFlagCount)
        {
            // Existing values are kept by index; the arrays are cut from the end or padded with
            // false and Off. Example: flags [true, false, true] with count 5 become [true, false,
            // true, false, false], and with count 2 become [true, false]. A negative count empties
            // both arrays and is stored as is.
            try
            {
                //  Memorizza la variabile
                this._FlagsCount = pFlagCount;
                
                //  Verifica se la dimensione del vettore è diversa da quella
                //  del FlagsCount
                if (this._AlarmFlags.Length != this._FlagsCount)
                {
                    //  Trasforma in vettorite
                    ArrayList _TempAlarmFlags = new ArrayList(
                    this._AlarmFlags);
                    // Removes from the end, so the indexes still to visit do not shift.
                    for (int _Index = _TempAlarmFlags.Count - 1; 
                        _Index >= this._FlagsCount; _Index--)
                        _TempAlarmFlags.RemoveAt(_Index);
                    for (int _Index = _TempAlarmFlags.Count; _Index < 
                        this._FlagsCount; _Index++)
                         _TempAlarmFlags.Add(false);

                    //  Setta
                    this._AlarmFlags = (bool[])_TempAlarmFlags.ToArray(
                        typeof(bool));
                }
                
                //  Verifica se la dimensione del vettore è diversa da quella
                //  del FlagsCount
                if (this._AlarmStatus.Length != this._FlagsCount)
                {
                    //  Trasforma in vettorite
                    ArrayList _TempAlarmStatus = new ArrayList(
                    this._AlarmStatus);
                    for (int _Index = _TempAlarmStatus.Count - 1; 
                        _Index >= this._FlagsCount; _Index--)
                        _TempAlarmStatus.RemoveAt(_Index);
                    for (int _Index = _TempAlarmStatus.Count; _Index < 
                        this._FlagsCount; _Index++)
                         _TempAlarmStatus.Add(E_AlarmStatus.Off);

                    //  Setta
                    this._AlarmStatus = (E_AlarmStatus[])_TempAlarmStatus
                        .ToArray(typeof(E_AlarmStatus));
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Metodo utilizzato per la gestione dello stato degli allarmi in base
        /// all'array di flags che, solitamente, è recuperato dalla periferica
        /// </summary>
        /// <param name="pAlarmFlags">Array con i flags di allarme</param>
        /// <returns>Restituirà un esito positivo se serve aggiornare la griglia</returns>
        public virtual bool ManageAlarmStatus(bool[] pAlarmFlags)
        {
            // The caller's array itself becomes _AlarmFlags, not a copy, so later writes to it by
            // the caller change the stored flags. It is not resized to FlagsCount. A null array
            // makes the call throw when Length is read.
            try
            {
                //  Inserisce l'array come il nuovo array dei flags di 
                //  allarme, gli eventuali dati inseriti all'inizio
                //  vengono direttamente memorizzati nello stato di
                //  allarme
                this._AlarmFlags = pAlarmFlags;
                
                //  Gestisce lo status di ogni singolo allarme utilizzando i
                //  flags
                return this.ManageAlarmStatus();
            } 
            catch (Exception ex)
            {
                throw ex;
            }
        }
        
        /// <summary>
        /// Metodo che gestisce lo stato degli allarmi PLC in base al valore
        /// dei flags
        /// </summary>
        /// <returns>
        /// Metodo che restituisce un esito se sono avvenuti dei cambiamenti
        /// degli allarmi per poi richiamare, se necessario, un
        /// riallineamento della griglia degli allarmi
        /// </returns>
        public virtual bool ManageAlarmStatus()
        {
            // Per index, with the flag set: Off or ResettedNotRecognized go to On. With the flag
            // clear: On goes to ResettedNotRecognized and OnRecognized goes to Off. Every other
            // pair is left unchanged. Only the first min(AlarmFlags length, FlagsCount) indexes
            // are looked at; with 10 flags and FlagsCount 8, indexes 0 to 7 are looked at.
            // _AlarmStatus has to hold at least that many entries.
            try
            {
                //  Filtro sui flags uguali
                bool _ReturnValue = false;
                
                //  Il limite è il numero di flags dichiarati e le
                //  definizioni degli allarmi PLC
                for (int _Index = 0; _Index < Math.Min(this.AlarmFlags.Length, 
                    this._FlagsCount); _Index++)
                {
                    //  Verifica se l'allarme deve essere attivo o no
                    if (this.AlarmFlags[_Index])
                    {
                        switch (this._AlarmStatus[_Index])
                        {
                            case E_AlarmStatus.OnRecognized:
                                //  Riconosciuto e per questo non lo si fa' niente
                                break;
                            case E_AlarmStatus.On:
                                //  E' attivo e attivo rimane
                                break;
                            // ChangeAlarmStatus runs first, so the _AlarmStatus[_Index] passed to
                            // ManageNewGridItem already holds the new status On; the fourth
                            // argument carries the old one.
                            case E_AlarmStatus.Off:
                                //  Non è attivo e quindi dovrà essere attivato
                                this.ChangeAlarmStatus(_Index, E_AlarmStatus.On);
                                
                                //  Riporta l'indicazione del cambiamento dello
                                //  stato dell'allarme
                                this.ManageNewGridItem(_Index, 
                                    E_AlarmGridItemType.PLCAlarm,
                                    this._AlarmStatus[_Index], 
                                    E_AlarmStatus.Off);
                                
                                //  Riporta l'indicazione che sono necessari
                                //  aggiornamenti
                                _ReturnValue = true;
                                break;
                            // A flag that comes back before recognition returns to On and appends
                            // a new On grid item; the ResettedNotRecognized item stays in the
                            // grid.
                            case E_AlarmStatus.ResettedNotRecognized:
                                //  C'è stata un'interruzione dell'allarme ma
                                //  non era stato ancora riconosciuto dall'
                                //  operatore per un momento l'allarme era
                                //  stato disattivato, ora torna attivo e
                                //  cambia lo stato
                                this.ChangeAlarmStatus(_Index, E_AlarmStatus.On);                                 
                                
                                //  Riporta l'indicazione del cambiamento dello
                                //  stato dell'allarme
                                this.ManageNewGridItem(_Index, 
                                    E_AlarmGridItemType.PLCAlarm,
                                    this._AlarmStatus[_Index],
                                    E_AlarmStatus.ResettedNotRecognized);
                                
                                //  Riporta l'indicazione che sono necessari
                                //  aggiornamenti
                                _ReturnValue = true;
                                break;
                        }
                    }
                    else
                    { 
                        //  Il flag non è attivo e quindi occorre verificare se
                        //  sono stati memorizzati spunti attivi di allarmi
                        switch (this._AlarmStatus[_Index])
                        {
                            //  Non attivo e resettato mantiene il valore
                            case E_AlarmStatus.Off:
                            // ResettedNotRecognized with the flag clear stays until
                            // RecognizeAlarms sets it Off.
                            case E_AlarmStatus.ResettedNotRecognized:
                                break;
                            
                            // The flag dropped before recognition, so the alarm is kept as
                            // ResettedNotRecognized and a grid item in that status is appended.
                            case E_AlarmStatus.On:
                                //  Non attivo è ancora da riconoscere;
                                this.ChangeAlarmStatus(_Index,
                                    E_AlarmStatus.ResettedNotRecognized);
                                
                                //  Riporta l'indicazione del cambiamento dello
                                //  stato dell'allarme
                                this.ManageNewGridItem(_Index, 
                                    E_AlarmGridItemType.PLCAlarm,
                                    this._AlarmStatus[_Index], 
                                    E_AlarmStatus.On);
                                
                                //  Riporta l'indicazione che sono necessari
                                //  aggiornamenti
                                _ReturnValue = true;
                                break;
                            // Recognized and no longer set: the new status Off makes
                            // ManageNewGridItem remove every PLC grid item with this index on
                            // dispenser 0.
                            case E_AlarmStatus.OnRecognized:
                                //  Non attivo ed è stato riconosciuto.
                                this.ChangeAlarmStatus(_Index,
                                    E_AlarmStatus.Off);
                                
                                //  Riporta l'indicazione del cambiamento dello
                                //  stato dell'allarme
                                this.ManageNewGridItem(_Index, 
                                    E_AlarmGridItemType.PLCAlarm,
                                    this._AlarmStatus[_Index], 
                                    E_AlarmStatus.OnRecognized);
                                
                                //  Riporta l'indicazione che sono necessari
                                //  aggiornamenti
                                _ReturnValue = true;
                                break;
                        }
                    }
                }

                //  Verifica se necessario riallineare lo stato degli
                //  allarmi
                if (_ReturnValue)
                {
                    //  Attiva gli evento di cambiamento di stato dell'allarme e
                    //  di riallineamento della dll per quanto riguarda le
                    //  sue griglie di dettaglio
                    this.OnAlarmStatusListChanged();
                    // Raised once per call after the whole loop, and only when some index changed
                    // status.
                    this.OnGridRefreshNeeded();
                }

                return _ReturnValue;
            } 
            catch (Exception ex)
            {
                throw ex;
            }
        }
        
        /// <summary>
        /// Metodo che gestisce lo stato dei Canisters di un dispenser, se
        /// questo ne prevede la gestione
        /// </summary>
        /// <returns>
        /// Metodo che restituisce un esito se sono avvenuti dei cambiamenti
        /// degli allarmi per poi richiamare, se necessario, un
        /// riallineamento della griglia degli allarmi
        /// </returns>
        public virtual bool ManageCanisterStatus(VDispenser pVDispenser)
        {
            // Returns false and raises no event when the dispenser is null, has no canisters or
            // has ManageCanisters false.
            try
            {
                //  Resituisce lo stato di una eventuale nuova richiesta di
                //  aggiornamento della griglia degli allarmi sulla UI
                bool _ReturnValue = false;

                //  Verifica se il valore dei parametri è stato intialializzato
                //  correttamente
                if (pVDispenser != null && pVDispenser.Canisters != null &&
                    pVDispenser.Canisters.Count > 0 && 
                    pVDispenser.ManageCanisters)
                    //  Gestisce in automatico lo stato dei Canisters
                    _ReturnValue = this.ManageCanisterStatus(pVDispenser.Canisters);

                //  Restituisce il valore
                return _ReturnValue;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Metodo che gestisce gli allarmi di livello dei Canisters passati,
        /// inserendo, modificando o rimuovendo gli elementi della griglia
        /// degli allarmi in base al livello di ogni Canister
        /// </summary>
        /// <returns>
        /// Metodo che restituisce un esito se sono avvenuti dei cambiamenti
        /// degli allarmi per poi richiamare, se necessario, un
        /// riallineamento della griglia degli allarmi
        /// </returns>
        public virtual bool ManageCanisterStatus(CanisterList pCanisters)
        {
            // For each canister, the newest matching grid item holds the last level seen. A call
            // only writes to the grid when the current level differs from that one. An
            // unassociated canister has all its items removed on the first call; with none left,
            // later calls skip it.
            try
            {
                //  Resituisce lo stato di una eventuale nuova richiesta di
                //  aggiornamento della griglia degli allarmi sulla UI
                bool _ReturnValue = false;

                //  Recupera la posizione del dispenser
                int _DispenserIndex = 0;
                // Without a Parent, the items get dispenser index 0, the same value the
                // four-argument ManageNewGridItem uses, so they share keys with dispenser 0.
                if (pCanisters.Parent != null)
                    _DispenserIndex = pCanisters.Parent.ParentListDispenserIndex;

                //  Recupera il traduttore corrente
                HERO_Translater.TranslaterDrv _Translater = null;
                // Without a translator on the parent, a new TranslaterDrv is created on every
                // call.
                if (pCanisters.Parent != null &&
                    pCanisters.Parent.Translater != null)
                    _Translater = pCanisters.Parent.Translater;
                else
                    _Translater = new HERO_Translater.TranslaterDrv();

                //  Impostazione del fatto che sia stato calcolato e messo a
                //  punto per essere rappresentato su una griglia e una
                //  eventuale necessità di rappresentazione
                for (int _Index = 0; _Index < pCanisters.Count; _Index++)
                {
                    //  Recupera il singolo canister
                    Canister _Canister = pCanisters[_Index];

                    //  identifica l'allarme
                    int _CanisterId = -1;
                    // Searches from the end, so the match found is the newest grid item for this
                    // canister. AddToGrid always appends, so the newest item carries the level
                    // last recorded. Items are keyed by the canister's position in pCanisters plus
                    // DispenserIndex, not by Circuit, so a reordered list attaches existing items
                    // to a different canister.
                    for (int _IndexAl = this._GridItems.Count - 1; _IndexAl >= 0 &&
                        _CanisterId < 0; _IndexAl--)
                        if (this._GridItems[_IndexAl].ItemType == 
                            E_AlarmGridItemType.CanisterStatusAlarm &&
                            _Index == this._GridItems[_IndexAl].AlarmID &&
                            this._GridItems[_IndexAl].DispenserIndex ==
                            _DispenserIndex)
                            _CanisterId = _IndexAl;

                    //
                    //  ID UNIVOCO SU DISPENSER
                    //
                    string _AlarmId = "C" + _Canister.Circuit.ToString().PadLeft(2, '0') + "_" + _Canister.LocalData.LevelStatus;
                    // _AlarmId above is built from Circuit padded to two digits and the level
                    // name. For example, Circuit 7 at level Alarm gives "C07_Alarm". PadLeft never
                    // shortens, so Circuit 123 gives "C123_Alarm". _Description is filled only by
                    // the cases that add an item.
                    string _Description = "";

                    //  Controllo sulla posizione da gestire;
                    if (_CanisterId < 0)
                    {
                        //  Verifica se il Canister è settato
                        if (_Canister.Association.IsNotAssociated)
                            continue; 

                        //  Verifica se ci sono allarmi
                        switch (_Canister.LocalData.LevelStatus)
                        {
                            // With no earlier item, Unkown and Ok leave the grid untouched and do
                            // not count as a change.
                            case E_CanisterLevelStatus.Unkown:
                            case E_CanisterLevelStatus.Ok:
                                //  Canister presente; non riporta una condizione che puo' essere
                                //  rilevata in esterno o riga singola o riga mobile
                                break;
                            case E_CanisterLevelStatus.Alarm:
                                //  Inserisce come un nuovo allarme a livello di
                                //  Canister
                                _Description = _Translater.GetString("Canister") +
                                    " " + _Canister.CanisterName + ": " +
                                    _Translater.GetString("under minimum level");
                                this.AddToGrid(new AlarmGridItem(
                                    E_CanisterLevelStatus.Alarm, _Index,
                                    _AlarmId, _Description,
                                    E_AlarmStatus.On, _DispenserIndex));
                                
                                //  Riporta la necessità di aggiornamento 
                                _ReturnValue = true;
                                break;
                            case E_CanisterLevelStatus.Warning:
                                //  Inserisce come un nuovo allarme 
                                _Description = _Translater.GetString("Canister") +
                                    " " + _Canister.CanisterName + ": " +
                                    _Translater.GetString("under warning level");
                                this.AddToGrid(new AlarmGridItem(
                                    E_CanisterLevelStatus.Warning, _Index,
                                    _AlarmId, _Description,
                                    E_AlarmStatus.On, _DispenserIndex));
                                
                                //  Riporta la necessità di aggiornamento 
                                _ReturnValue = true;
                                break;
                        }
                        // Canisters with no earlier item are fully handled above; the code below
                        // needs _CanisterId to point at an existing item.
                        continue; 
                    }

                    //  recupera lo stato passato
                    E_CanisterLevelStatus _CurrentStatus =
                        this._GridItems[_CanisterId].CanisterLevelStatus;

                    //  Verifica se il canister è associato
                    if (!_Canister.Association.IsNotAssociated)
                    {
                        //  Verifica la storia e ripristina se necessario
                        //  il cambiamento
                        if (_CurrentStatus == _Canister.LocalData.LevelStatus)
                            continue;
                        else
                            _ReturnValue = true;

                        // Reached only when the level differs from the one stored in the newest
                        // item. _ReturnValue is already true here, so even the Unkown case below
                        // raises the change and refresh events.
                        switch (_Canister.LocalData.LevelStatus)
                        {
                            case E_CanisterLevelStatus.Unkown:
                                //  Non fa' niente non si possono
                                //  verificare questi momenti
                                break;
                            // The earlier item, for example a Warning, stays in the grid. The new
                            // Alarm item becomes the newest one, and the next call compares
                            // against it.
                            case E_CanisterLevelStatus.Alarm:
                                //  Inserisce come un nuovo allarme a livello di
                                //  Canister
                                _Description = _Translater.GetString("Canister") +
                                    " " + _Canister.CanisterName + ": " +
                                    _Translater.GetString("under minimum level");
                                this.AddToGrid(new AlarmGridItem(
                                    E_CanisterLevelStatus.Alarm, _Index,
                                    _AlarmId, _Description,
                                    E_AlarmStatus.On, _DispenserIndex));
                                break;
                            case E_CanisterLevelStatus.Ok:
                                //  Se lo stato passato è uno stato di allarme e non è
                                //  stato riconosciuto deve essere riportato in stato
                                //  di stato non riconosciuto; se non è riconosciuto
                                //  non sono necessarie operazioni
                                bool _CanisterPrevious = false;
                                // Walks back from the newest matching item and stops only at an
                                // item in Off or ResettedNotRecognized. On and OnRecognized items
                                // do not end the walk, so each one met is handled in turn.
                                for (int _IndexAl = _CanisterId; _IndexAl >= 0 &&
                                    !_CanisterPrevious; _IndexAl--)
                                {
                                    //  Verifica lo stato dell'eventuale 
                                    //  precedente problema
                                    if (this._GridItems[_IndexAl].ItemType ==
                                        E_AlarmGridItemType.CanisterStatusAlarm &&
                                        _Index == this._GridItems[_IndexAl].AlarmID &&
                                        this._GridItems[_IndexAl].DispenserIndex ==
                                        _DispenserIndex)
                                        switch (this._GridItems[_IndexAl].Status)
                                        {
                                            // ManageNewGridItem with Off removes every grid item
                                            // with this canister position and dispenser, not only
                                            // the one at _IndexAl.
                                            case E_AlarmStatus.OnRecognized:
                                                //  E' allarme riconosciuto, viene
                                                //  rimosso dalla griglia
                                                this.ManageNewGridItem(_Index,
                                                    E_AlarmGridItemType.CanisterStatusAlarm,
                                                    E_AlarmStatus.Off, E_AlarmStatus.Off, 
                                                    _DispenserIndex);
                                                break;
                                            // The unrecognized alarm is kept by appending a copy
                                            // with the same level and description in
                                            // ResettedNotRecognized; the On item stays where it
                                            // is.
                                            case E_AlarmStatus.On:
                                                //  E' allarme; scrive indicazione di
                                                //  allarme non riconosciuto
                                                this.AddToGrid(new AlarmGridItem(
                                                    this._GridItems[_IndexAl].CanisterLevelStatus,
                                                    _Index, _AlarmId,
                                                    this._GridItems[_IndexAl].Description,
                                                    E_AlarmStatus.ResettedNotRecognized,
                                                    _DispenserIndex));
                                                break;
                                            // Off or ResettedNotRecognized means the return to Ok
                                            // is already recorded, so nothing is written.
                                            case E_AlarmStatus.Off:
                                            case E_AlarmStatus.ResettedNotRecognized:
                                                //  In ambedue questi casi le azioni
                                                //  sono uguali non devono scrivere o
                                                //  riportare necessità di refresh,
                                                //  quindi bisogna porre che sia
                                                //  stato letto il valore
                                                _CanisterPrevious = true;
                                                break;
                                        }
                                }
                                break;
                            // When the level drops from Alarm to Warning, the Alarm entry is
                            // settled first. An unrecognized one (On) gets a ResettedNotRecognized
                            // copy; a recognized one (OnRecognized) is removed together with all
                            // earlier items for this canister. Any other status of the newest item
                            // leaves the Alarm entries as they are.
                            case E_CanisterLevelStatus.Warning:
                                //  Verifica prima se non è soglia di allarme
                                if (_CurrentStatus == E_CanisterLevelStatus.Alarm)
                                {
                                    //  Riporta la stessa descrizione
                                    _Description = _Translater.GetString("Canister") +
                                            " " + _Canister.CanisterName + ": " +
                                            _Translater.GetString("under minimum level");

                                    //  Verifica se l'allarme era stato
                                    //  riconosciuto o no
                                    if (this._GridItems[_CanisterId].Status ==
                                        E_AlarmStatus.On)
                                        //  Lo riporta allo stato di allarme non
                                        //  riconosciuto
                                        this.AddToGrid(new AlarmGridItem(
                                            E_CanisterLevelStatus.Alarm, _Index,
                                            _AlarmId, _Description,
                                            E_AlarmStatus.ResettedNotRecognized,
                                            _DispenserIndex));
                                    else if (this._GridItems[_CanisterId].Status == 
                                        E_AlarmStatus.OnRecognized)
                                        //  Visualizzato come allarme su quella
                                        //  posizione
                                        this.ManageNewGridItem(_Index,
                                            E_AlarmGridItemType.CanisterStatusAlarm,
                                            E_AlarmStatus.Off, E_AlarmStatus.Off, _DispenserIndex);
                                }
                                
                                // Inserisce come un nuovo allarme a livello di
                                //  Canister
                                _Description = _Translater.GetString("Canister") +
                                    " " + _Canister.CanisterName + ": " +
                                    _Translater.GetString("under warning level");
                                // The Warning item is added in every case and, being appended
                                // last, becomes the newest item for this canister.
                                this.AddToGrid(new AlarmGridItem(
                                    E_CanisterLevelStatus.Warning, _Index, _AlarmId,
                                    _Description, E_AlarmStatus.On, _DispenserIndex));
                                break; 
                        }  
                    }
                    else
                    {
                        //  Verifica se ci sono degli allarmi posti su
                        //  quella posizione e li rimuove
                        this.ManageNewGridItem(_Index, 
                            E_AlarmGridItemType.CanisterStatusAlarm,
                            E_AlarmStatus.Off, E_AlarmStatus.Off, 
                            _DispenserIndex);

                        //  Riporta il valore di quelle necessità
                        _ReturnValue = true;
                    }
                }
                
                //  Verifica se necessario riallineare la lista degli elementi di
                //  griglia in base agli Canisters presenti
                if (_ReturnValue)
                {
                    //  Attiva gli evento di cambiamento di stato dell'allarme e
                    //  di riallineamento della dll per quanto riguarda le
                    //  sue griglie di dettaglio
                    this.OnCanisterStatusListChanged();
                    // Raised once per call after all canisters are processed, and only when at
                    // least one canister changed. CanisterStatusListChanged comes before
                    // GridRefreshNeeded.
                    this.OnGridRefreshNeeded();
                }
                
                //  Resituisce lo stato di una eventuale nuova richiesta di
                //  aggiornamento della griglia degli allarmi sulla UI
                return _ReturnValue;
            } 
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Metodo che attiva il riconoscimento degli allarmi presenti nel 
        /// sistema; sostituisce il fatto che gli allarmi rilevati, ma non 
        /// riconosciuti, vengano riconosciuti dall'applicazione
        /// </summary>
        /// <returns></returns>
        public virtual bool RecognizeAlarms()
        { 
            //  Indica se è stata attiva una modifica di un qualunque allarme, segno
            //  per la necessita di refresh della UI
            bool _ReturnValue = false;

            // Three passes: the status array, then the non-canister grid items, then removal of
            // settled items. On becomes OnRecognized and ResettedNotRecognized becomes Off;
            // OnRecognized and Off are left alone. Any exception ends with false, and the changes
            // and events already made remain.
            try
            {
                _ReturnValue = false;

                //  Analizza tutti gli allarmi registrati nell'oggetto
                for (int _Index = 0; _Index < this._AlarmStatus.Length; _Index++)
                    //  Verifica lo stato di allarme non riconosciuto
                    switch (this._AlarmStatus[_Index])
                    {
                        //  Se è restituito allora viene lasciato indietro
                        case E_AlarmStatus.Off:
                            break;
                        //  Se è attivo cambia lo stato
                        case E_AlarmStatus.On:
                            //  Modifica lo stato
                            this.ChangeAlarmStatus(_Index, 
                                E_AlarmStatus.OnRecognized);
                            
                            //  Memorizza la variazione
                            _ReturnValue = true;
                            break;
                        //  Se non è attivo ed è resettato non riconosciuto 
                        //  allora il valore viene fatto tornare a off il
                        //  ritorno viene fatto tornare a off
                        case E_AlarmStatus.ResettedNotRecognized:
                            //  Modifica lo stato
                            this.ChangeAlarmStatus(_Index, E_AlarmStatus.Off);

                            //  Memorizza la variazione
                            _ReturnValue = true;
                            break;
                    }
                
                //  Verifica la griglia degli allarmi e riporta le intestazioni dei grid
                //  cui non fa' riferimento la funzione di allarme sopra esposta
                for (int _Index = 0; _Index < this._GridItems.Count; _Index++)
                    //  Applica allarmi solo a condizione che non siano
                    //  condizioni di tipo di elemento di stato presenti
                    //  sulla stazione, è rilevata singolarmente
                    if (this._GridItems[_Index].ItemType != 
                        E_AlarmGridItemType.CanisterStatusAlarm)
                        //  Verifica lo stato di allarme non riconosciuto
                        switch (this._GridItems[_Index].Status)
                        {
                            //  Se è restituito allora viene lasciato indietro
                            case E_AlarmStatus.Off:
                                break;
                            //  Se è attivo cambia lo stato
                            case E_AlarmStatus.On:
                                // The status is written directly here, so no Changing or Changed
                                // event is raised for it, unlike with ChangeItemGrid.
                                this._GridItems[_Index].Status =
                                    E_AlarmStatus.OnRecognized;
                                
                                //  Memorizza la variazione
                                _ReturnValue = true;
                                break;
                            //  Se non è attivo ed è resettato non riconosciuto 
                            //  allora il valore viene fatto tornare a off il
                            //  ritorno viene fatto tornare a off
                            case E_AlarmStatus.ResettedNotRecognized:
                                this._GridItems[_Index].Status = E_AlarmStatus.Off;
                                
                                //  Memorizza la variazione
                                _ReturnValue = true;
                                break;
                        }

                //  Verifica se ci sono state delle variazioni
                if (_ReturnValue)
                {
                    //  Rimozione allarmi che tornano a off; scende sull'array degli
                    //  elementi e verifica se sono a off o resettati e li rimuove;
                    //  procede a scendere in modo che non ci siano spostamenti sulla
                    //  lista degli allarmi
                    for (int _Index = this._GridItems.Count - 1; _Index >= 0; _Index--)
                        switch (this._GridItems[_Index].Status)
                        {
                            // RemoveAtFromGrid also marks earlier items with the same key Off.
                            // Since the loop runs from the end, those items are visited afterwards
                            // and removed too. Example: [alarm 3 On, alarm 3
                            // ResettedNotRecognized] becomes [OnRecognized, Off] in the pass
                            // above; then item 1 is removed, item 0 is set Off and removed, and
                            // the grid is left empty.
                            case E_AlarmStatus.Off:
                                //   Rimuove dalla barra di gridItem dove lo
                                //   chiama senza riportare a off nessun riferimento
                                //   visto che è un complementare
                                this.RemoveAtFromGrid(_Index);
                                break;
                            case E_AlarmStatus.On:
                                // A PLC item is kept, as OnRecognized, only while its flag is
                                // still set. The AlarmID of a PLCAlarm item is used as an index
                                // into _AlarmFlags, so it has to be below the flags length.
                                // Canister items in On match neither branch and stay On.
                                if (this._GridItems[_Index].ItemType ==
                                    E_AlarmGridItemType.PLCAlarm &&
                                    this._AlarmFlags[this._GridItems[_Index].AlarmID])
                                    this.ChangeItemGrid(_Index,
                                        E_AlarmStatus.OnRecognized);
                                else if (this._GridItems[_Index].ItemType ==
                                    E_AlarmGridItemType.PLCAlarm)
                                    this.RemoveAtFromGrid(_Index);
                                break;
                            // This also covers canister items, which the pass above did not touch.
                            // Removing one marks earlier items of the same canister Off, and the
                            // loop then removes them.
                            case E_AlarmStatus.ResettedNotRecognized:
                                //   Elimina direttamente la linea di riferimento
                                this.RemoveAtFromGrid(_Index);
                                break; 
                        }
                }

                //  Attiva l'evento di avvenuto riconoscimento degli allarmi
                this.OnAlarmsRecognized();

                // AlarmsRecognized above is raised on every call, even with nothing to recognize;
                // the list and refresh events follow only when something changed.
                if (_ReturnValue)
                {
                    //  Attiva gli eventi raised come conseguenza al cambiamento dello
                    //  stato degli allarmi
                    this.OnAlarmStatusListChanged();
                    this.OnGridRefreshNeeded();
                }
            }
            catch
            {
                //  Se ci sono problemi assicura un'indicazione di insuccesso
                _ReturnValue = false;
            }

            //  Restituisce il valore di utilizzo 
            return _ReturnValue;
        }
        #endregion

        #region METODI DA PERSONALIZZARE PER FIGLI

        /// <summary>
        /// Cambia lo stato dell'allarme indicato e, se cambiato, attiva
        /// l'evento di cambiamento di stato
        /// </summary>
        /// <param name="pEnumIndex"></param>
        /// <param name="pNewStatus"></param>
        protected void ChangeAlarmStatus(int pEnumIndex, E_AlarmStatus pNewStatus)
        {
            // Writes and raises AlarmStatusChanged only when the status really changes; an index
            // outside _AlarmStatus throws.
            try
            {
                //  Verifica se ci sono dei cambiamenti necessari
                if (this._AlarmStatus[pEnumIndex] != pNewStatus)
                {
                    //  Inserisce i valori della struct che tengono il valore previous
                    //  e quello di new per il cambiamento
                    AlarmStatusChangedEventArgs _Event = new AlarmStatusChangedEventArgs(
                        pEnumIndex, this._AlarmStatus[pEnumIndex], pNewStatus);
                    // The event arguments are built before the write, so they carry the previous
                    // status.
                    this._AlarmStatus[pEnumIndex] = pNewStatus;
                    
                    //  Attiva l'eventuale evento raised dell'oggetto
                    this.OnAlarmStatusChanged(_Event);
                }
            } 
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Metodo virtuale da dichiarare sulla classe derivata per poter gestire in maniera facile la
        /// gestione degli elementi della griglia; la classe derivata verrà in automatico upcastata in un
        /// elemento della classe base e quindi si vedrà l'eventuale richiamo di questa funzione; immagino
        /// che non ci siano problemi su questo, visto che poi ManageAlarmStatus rimane public per un
        /// eventuale forced
        /// </summary>
        /// <param name="pAlarmID"></param>
        /// <param name="pType"></param>
        /// <param name="pNewStatus"></param>
        /// <param name="pPreviousStatus"></param>
        protected virtual void ManageNewGridItem(int pAlarmID, 
            E_AlarmGridItemType pType, E_AlarmStatus pNewStatus, 
            E_AlarmStatus pPreviousStatus)
        {
            // Items from this overload always get dispenser index 0.
            try
            {
                //  Trasforma in una forma di chiamata di livello superiore
                this.ManageNewGridItem(pAlarmID, pType, pNewStatus,
                    pPreviousStatus, 0);
            } 
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Metodo virtuale da dichiarare sulla classe derivata per poter gestire in maniera facile la
        /// gestione degli elementi della griglia; la classe derivata verrà in automatico upcastata in un
        /// elemento della classe base e quindi si vedrà l'eventuale richiamo di questa funzione; immagino
        /// che non ci siano problemi su questo, visto che poi ManageAlarmStatus rimane public per un
        /// eventuale forced
        /// </summary>
        /// <param name="pAlarmID"></param>
        /// <param name="pType"></param>
        /// <param name="pNewStatus"></param>
        /// <param name="pPreviousStatus"></param>
        /// <param name="pDispenserIndex">Indice del Dispenser cui riporta l'allarme</param>
        protected virtual void ManageNewGridItem(int pAlarmID, 
            E_AlarmGridItemType pType, E_AlarmStatus pNewStatus, 
            E_AlarmStatus pPreviousStatus, int pDispenserIndex)
        {
            // A new status equal to the previous one does nothing unless it is Off. Off always
            // removes every item with the same AlarmID, type and dispenser, even when none was
            // active; the canister code relies on this when it passes Off twice. Removal walks
            // from the end, so indexes not yet checked do not shift.
            try
            {
                //  Verifica per vedere se c'è un cambiamento di stato oppure se
                //  lo stato nuovo è Off
                if (pNewStatus != pPreviousStatus || pNewStatus == E_AlarmStatus.Off)
                {
                    //  Verifica se lo stato necessario è di off
                    if (pNewStatus == E_AlarmStatus.Off)
                    {
                        //  Effettua una ricerca all'indietro per verificare 
                        //  se ci fosse un allarme da tolgliere asserendo un problema
                        //  se l'accesso all'indice dell'array sorgente
                        //  e i campi necessari della griglia
                        for (int _Index = this._GridItems.Count - 1; _Index >= 0; _Index--)
                            //  Verifica l'allarme trovato
                            if (this._GridItems[_Index].AlarmID == pAlarmID &&
                                this._GridItems[_Index].ItemType == pType &&
                                this._GridItems[_Index].DispenserIndex == pDispenserIndex)
                                this.RemoveAtFromGrid(_Index);
                    }
                    else
                    {
                        //  Di conseguenza inserisce un nuovo allarme
                        AlarmGridItem _NewItem = new AlarmGridItem(pAlarmID, pNewStatus);

                        //  Setta i valori complementari
                        _NewItem.ItemType = pType;
                        _NewItem.DispenserIndex = pDispenserIndex;

                        //  Inserisce nella griglia
                        this.AddToGrid(_NewItem);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region METODI DI GRIGLIA

        /// <summary>
        /// Rimuove da una griglia un allarme e riporta a off i precedenti
        /// allarmi uguali
        /// </summary>
        /// <param name="pIndex"></param>
        protected void RemoveAtFromGrid(int pIndex)
        {
            try
            {
                //  Richiama il metodo standard
                this.RemoveAtFromGrid(pIndex, true);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Rimozione da una lista; vedi metodo superiore
        /// </summary>
        /// <param name="pIndex"></param>
        /// <param name="pSetAtOffPreviousEqualsItems"></param>
        protected void RemoveAtFromGrid(int pIndex, 
            bool pSetAtOffPreviousEqualsItems)
        {
            // The item is read before RemoveAt because the events and the key match below still
            // need it after the list has shifted. With pSetAtOffPreviousEqualsItems, earlier items
            // with the same AlarmID, type and dispenser are set Off directly, with no Changing or
            // Changed event; items after pIndex are not touched.
            try
            {
                //  Recupera l'allarme, perchè potrebbe dover fare 
                //  riferimenti al chiamate successive nella lista
                AlarmGridItem _Item = this._GridItems[pIndex];

                //  Setta l'evento per la cancellazione
                AlarmGridItemEventArgs _Event = new AlarmGridItemEventArgs(_Item,
                    AlarmGridItemEventArgs.E_AlarmGridItemEventType.Removing);
                // Removing is raised while the item is still in the list; handlers cannot stop the
                // removal.
                this.OnAlarmGridItemOperation(_Event);

                //  Rimuove dalla griglia degli allarmi
                this._GridItems.RemoveAt(pIndex);

                //  Verifica se serve impostare a questo livello lo stato off!
                if (pSetAtOffPreviousEqualsItems)
                    //  Si
                    for (int _Index = pIndex - 1; _Index >= 0; _Index--)
                        //  Verifica se è un elemento simile
                        if (this._GridItems[_Index].AlarmID == _Item.AlarmID &&
                            this._GridItems[_Index].ItemType == _Item.ItemType &&
                            this._GridItems[_Index].DispenserIndex ==
                            _Item.DispenserIndex)
                            this._GridItems[_Index].Status = E_AlarmStatus.Off;

                //  Setta l'evento per la cancellazione
                _Event.EventType = AlarmGridItemEventArgs.E_AlarmGridItemEventType.Removed;
                // The same arguments object is reused, so a handler that kept it from Removing
                // sees its EventType turn to Removed.
                this.OnAlarmGridItemOperation(_Event);
            } 
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Rimuove da una griglia l'allarme richiamato
        /// </summary>
        /// <param name="pItem">Elemento da rimuovere dalla lista</param>
        protected void RemoveFromGrid(AlarmGridItem pItem)
        {
            // List.Remove takes the first equal item. If pItem is not in the list, nothing is
            // removed, but both events are still raised.
            try
            {
                //  Setta l'evento per la cancellazione
                AlarmGridItemEventArgs _Event = new AlarmGridItemEventArgs(pItem,
                    AlarmGridItemEventArgs.E_AlarmGridItemEventType.Removing);
                this.OnAlarmGridItemOperation(_Event);
                
                //  Rimuove dalla griglia degli allarmi
                this._GridItems.Remove(pItem);
                
                //  Setta l'evento per la cancellazione
                _Event.EventType = AlarmGridItemEventArgs.E_AlarmGridItemEventType.Removed;
                this.OnAlarmGridItemOperation(_Event);
            } 
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Inserisce un nuovo allarme nella griglia degli allarmi
        /// </summary>
        /// <param name="pItem"></param>
        protected void AddToGrid(AlarmGridItem pItem)
        {
            // Appends at the end; the backward searches for the newest item with a given key
            // depend on that order. Adding is raised before the item is in the list and cannot
            // cancel it.
            try
            {
                //  Setta l'evento per l'inserimento
                AlarmGridItemEventArgs _Event = new AlarmGridItemEventArgs(pItem,
                    AlarmGridItemEventArgs.E_AlarmGridItemEventType.Adding);
                this.OnAlarmGridItemOperation(_Event);
                
                //  Inserisce nella griglia degli allarmi
                this._GridItems.Add(pItem);
                
                //  Setta l'evento per l'inserimento
                _Event.EventType = AlarmGridItemEventArgs.E_AlarmGridItemEventType.Added;
                this.OnAlarmGridItemOperation(_Event);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Cambia lo stato dell'allarme della griglia recuperato tramite l'indice
        /// </summary>
        /// <param name="pIndex"></param>
        /// <param name="pNewStatus"></param>
        protected void ChangeItemGrid(int pIndex, E_AlarmStatus pNewStatus)
        {
            // An index outside the grid throws before any event is raised.
            try
            {
                //  Recupera l'elemento
                AlarmGridItem _Item = this._GridItems[pIndex];
                
                //  Richiama la routine standard della funzione
                this.ChangeItemGrid(_Item, pNewStatus);
            } 
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Cambia lo stato dell'allarme della griglia
        /// </summary>
        /// <param name="pItem">Allarme da modificare nella griglia</param>
        /// <param name="pNewStatus">Nuovo valore dello status</param>
        protected void ChangeItemGrid(AlarmGridItem pItem, 
            E_AlarmStatus pNewStatus)
        {
            // Changing is raised with the old status still set and Changed after the write, both
            // on the same arguments object.
            try
            {
                //  Setta l'evento per la modifica
                AlarmGridItemEventArgs _Event = new AlarmGridItemEventArgs(pItem,
                    AlarmGridItemEventArgs.E_AlarmGridItemEventType.Changing);
                this.OnAlarmGridItemOperation(_Event);
                
                //  Modifica lo stato dell'allarme
                pItem.Status = pNewStatus;
                
                //  Setta l'evento per la modifica
                _Event.EventType = AlarmGridItemEventArgs.E_AlarmGridItemEventType.Changed;
                this.OnAlarmGridItemOperation(_Event);
            } 
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region EVENTI GLOBALI SULLA CLASSE

        /// <summary>
        /// Utilizzata per passare tutti gli "eventi" di PreOperation per
        /// le operazioni di inserimento, rimozione di allarmi nella
        /// griglia degli allarmi utilizzabile poi dalle dll esterne
        /// </summary>
        public event AlarmGridItemEventHandler AlarmGridItemOperation;
        
        /// <summary>
        /// Conseguenza dell'attivazione dell'evento AlarmGridItemOperation
        /// </summary>
        protected virtual void OnAlarmGridItemOperation(AlarmGridItemEventArgs e)
        {
            // The general AlarmGridItemOperation handlers run first, then the specific event for
            // EventType. Any exception is swallowed, so a throwing general handler also skips the
            // specific event. Unknown reaches only the general event.
            try
            {
                //  Controlla l'evento standard gestendone a parte il
                //  refresh
                if ( AlarmGridItemOperation != null )
                    AlarmGridItemOperation(this,e);
                
                //  Gestisce i successivi "eventi" in base alla 
                //  tipologia dell'evento
                switch (e.EventType)
                {
                    case AlarmGridItemEventArgs.E_AlarmGridItemEventType.Adding:
                        this.OnAlarmGridItemAdding(e);
                        break;
                    case AlarmGridItemEventArgs.E_AlarmGridItemEventType.Added:
                        this.OnAlarmGridItemAdded(e);
                        break;
                    case AlarmGridItemEventArgs.E_AlarmGridItemEventType.Changing:
                        this.OnAlarmGridItemChanging(e);
                        break;
                    case AlarmGridItemEventArgs.E_AlarmGridItemEventType.Changed:
                        this.OnAlarmGridItemChanged(e);
                        break;
                    case AlarmGridItemEventArgs.E_AlarmGridItemEventType.Removing:
                        this.OnAlarmGridItemRemoving(e);
                        break;
                    case AlarmGridItemEventArgs.E_AlarmGridItemEventType.Removed:
                        this.OnAlarmGridItemRemoved(e);
                        break;
                }
            } 
            catch 
            {
            }
        }

        /// <summary>
        /// Utilizzata per passare tutti gli "eventi" di PreOperation per
        /// le operazioni di inserimento, rimozione di allarmi nella
        /// griglia degli allarmi utilizzabile poi dalle dll esterne
        /// </summary>
        public event AlarmGridItemEventHandler AlarmGridItemAdding;

        /// <summary>
        /// Riconduce all'evento successivo che viene sollevato dalla libreria
        /// in questione; poi chi viene attivato deve passare un messaggio di
        /// refresh ecc.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnAlarmGridItemAdding(AlarmGridItemEventArgs e)
        {
            // Handler exceptions are swallowed so a failing subscriber cannot break the grid
            // operation; subscribers after it in the invocation list are not called.
            try
            {
                if (AlarmGridItemAdding != null) 
                    AlarmGridItemAdding(this, e);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Utilizzata per passare tutti gli "eventi" di PreOperation per
        /// le operazioni di inserimento, rimozione di allarmi nella
        /// griglia degli allarmi utilizzabile poi dalle dll esterne
        /// </summary>
        public event AlarmGridItemEventHandler AlarmGridItemAdded;

        /// <summary>
        /// Riconduce all'evento successivo che viene sollevato dalla libreria
        /// in questione; poi chi viene attivato deve passare un messaggio di
        /// refresh ecc.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnAlarmGridItemAdded(AlarmGridItemEventArgs e)
        {
            try
            {
                if (AlarmGridItemAdded != null) 
                    AlarmGridItemAdded(this, e);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Utilizzata per passare tutti gli "eventi" di PreOperation per
        /// le operazioni di inserimento, rimozione di allarmi nella
        /// griglia degli allarmi utilizzabile poi dalle dll esterne
        /// </summary>
        public event AlarmGridItemEventHandler AlarmGridItemChanging;

        /// <summary>
        /// Riconduce all'evento successivo che viene sollevato dalla libreria
        /// in questione; poi chi viene attivato deve passare un messaggio di
        /// refresh ecc.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnAlarmGridItemChanging(AlarmGridItemEventArgs e)
        {
            try
            {
                if (AlarmGridItemChanging != null) 
                    AlarmGridItemChanging(this, e);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Utilizzata per passare tutti gli "eventi" di PreOperation per
        /// le operazioni di inserimento, rimozione di allarmi nella
        /// griglia degli allarmi utilizzabile poi dalle dll esterne
        /// </summary>
        public event AlarmGridItemEventHandler AlarmGridItemChanged;

        /// <summary>
        /// Riconduce all'evento successivo che viene sollevato dalla libreria
        /// in questione; poi chi viene attivato deve passare un messaggio di
        /// refresh ecc.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnAlarmGridItemChanged(AlarmGridItemEventArgs e)
        {
            try
            {
                if (AlarmGridItemChanged != null) 
                    AlarmGridItemChanged(this, e);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Utilizzata per passare tutti gli "eventi" di PreOperation per
        /// le operazioni di inserimento, rimozione di allarmi nella
        /// griglia degli allarmi utilizzabile poi dalle dll esterne
        /// </summary>
        public event AlarmGridItemEventHandler AlarmGridItemRemoving;

        /// <summary>
        /// Riconduce all'evento successivo che viene sollevato dalla libreria
        /// in questione; poi chi viene attivato deve passare un messaggio di
        /// refresh ecc.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnAlarmGridItemRemoving(AlarmGridItemEventArgs e)
        {
            try
            {
                if (AlarmGridItemRemoving != null) 
                    AlarmGridItemRemoving(this, e);
            } 
            catch 
            {
            }
        }

        /// <summary>
        /// Utilizzata per passare tutti gli "eventi" di PreOperation per
        /// le operazioni di inserimento, rimozione di allarmi nella
        /// griglia degli allarmi utilizzabile poi dalle dll esterne
        /// </summary>
        public event AlarmGridItemEventHandler AlarmGridItemRemoved;

        /// <summary>
        /// Riconduce all'evento successivo che viene sollevato dalla libreria
        /// in questione; poi chi viene attivato deve passare un messaggio di
        /// refresh ecc.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnAlarmGridItemRemoved(AlarmGridItemEventArgs e)
        {
            try
            {
                if (AlarmGridItemRemoved != null) 
                    AlarmGridItemRemoved(this, e);
            } 
            catch 
            {
            }
        }

        /// <summary>
        /// Metodo che utilizza il flag di segnalazione se l'allarme è attivo o
        /// meno, all'interno del sistema si è deciso che sono attivi gli allarmi
        /// con stato OnRecognized o On; il riconoscimento non vienne riportato a
        /// mano a lato del sistema
        /// </summary>
        /// <param name="pStatus">
        /// Flag che determina lo stato dell'allarme</param>
        /// <returns>
        /// Posizione alta / bassa del flag allarme che porta il PLC
        /// </returns>
        public static bool IsFlagOn(E_AlarmStatus pStatus)
        {
            // On and OnRecognized count as flag high, whether recognized or not; Off and
            // ResettedNotRecognized count as low.
            try
            {
                //  Filtra sul fatto che sia allarme On non importa se sia
                //  riconosciuto e/o non ancora riconosciuto
                return pStatus == E_AlarmStatus.On || 
                    pStatus == E_AlarmStatus.OnRecognized;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        /// <summary>
        /// Eventhandler dell'evento
        /// </summary>
        public event AlarmStatusChangedEventHandler AlarmStatusChanged;
        
        /// <summary>
        /// Richiamo dell'evento standard
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnAlarmStatusChanged(AlarmStatusChangedEventArgs e)
        {
            // The flag change event is raised before AlarmStatusChanged, and only when the
            // previous and new flag in e differ; an exception there also skips AlarmStatusChanged.
            try
            {
                //  Controlla se lo stato del flag dell'allarme è cambiato
                if (e.PreviousFlag != e.NewFlag)
                    this.OnAlarmFlagChanged(e);
                
                if (AlarmStatusChanged != null )
                    AlarmStatusChanged(this,e);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Eventhandler dell'evento
        /// </summary>
        public event AlarmFlagChangedEventHandler AlarmFlagChanged;

        /// <summary>
        /// Batte evento di cambiamento di stato dello stato del flag dell'allarme
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnAlarmFlagChanged(AlarmFlagChangedEventArgs e)
        {
            try
            {
                if (AlarmFlagChanged != null )
                    AlarmFlagChanged(this,e);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Eventhandler del cambiamento dello stato della lista degli
        /// allarmi definiti all'interno dell'oggetto di gestione
        /// </summary>
        public event EventHandler AlarmStatusListChanged;

        /// <summary>
        /// Repository dell'eventuale cambiamento all'interno degli
        /// allarmi gestione
        /// </summary>
        protected virtual void OnAlarmStatusListChanged()
        {
            try
            {
                if (AlarmStatusListChanged != null)
                    AlarmStatusListChanged(this,EventArgs.Empty);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Eventhandler del cambiamento dello stato della lista degli
        /// allarmi definiti all'interno dell'oggetto di gestione
        /// </summary>
        public event EventHandler CanisterStatusListChanged;

        /// <summary>
        /// Repository dell'eventuale variazione degli allarmi dei Canister
        /// </summary>
        protected virtual void OnCanisterStatusListChanged()
        {
            try
            {
                if (CanisterStatusListChanged != null)
                    CanisterStatusListChanged(this, EventArgs.Empty);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Eventhandler dell'attivazione dell'avvenuto riconoscimento degli
        /// allarmi nella lista
        /// </summary>
        public event EventHandler AlarmsRecognized;

        /// <summary>
        /// Repository del riconoscimento degli allarmi standard
        /// </summary>
        protected virtual void OnAlarmsRecognized()
        {
            try
            {
                if (AlarmsRecognized != null)
                    AlarmsRecognized(this,EventArgs.Empty);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Eventhandler che segnala al chiamante che occorre eseguire un 
        /// refresh alla lista degli allarmi visto che sono stati aggiunti 
        /// degli allarmi pendenti alla lista e la griglia potrebbe non essere
        /// aggiornata ma dovrebbe, occorre un refresh della griglia degli
        /// allarmi
        /// </summary>
        public event EventHandler GridRefreshNeeded;

        /// <summary>
        /// Controllo della griglia aperta
        /// </summary>
        protected virtual void OnGridRefreshNeeded()
        {
            try
            {
                if (GridRefreshNeeded != null)
                    GridRefreshNeeded(this,EventArgs.Empty);
            }
            catch 
            {
            }
        }
    }
    
    public delegate void AlarmGridItemEventHandler(object sender, AlarmGridItemEventArgs e);
    /// <summary>
    /// Argomenti degli eventi di operazione sugli elementi della griglia
    /// degli allarmi
    /// </summary>
    [Serializable()]
    public class AlarmGridItemEventArgs : EventArgs
    {
        /// <summary>
        /// Elemento gridItem cui riferisce l'evento di refresh della griglia
        /// </summary>
        public AlarmGridItem Item;
        
        /// <summary>
        /// Tipo di evento che sta accadendo
        /// </summary>
        public E_AlarmGridItemEventType EventType = 
            E_AlarmGridItemEventType.Unknown;

        /// <summary>
        /// Costruttore standard della classe
        /// </summary>
        public AlarmGridItemEventArgs()
        {}

        /// <summary>
        /// Imposta il tipo di evento senza alcun gridItem
        /// </summary>
        /// <param name="pEventType"></param>
        public AlarmGridItemEventArgs(E_AlarmGridItemEventType pEventType) :
            this(null, pEventType)
        {}

        /// <summary>
        /// Inserisce il gridItem passando poi i dati delle variazioni agli eventi
        /// eseguiti dalla maschera di inserimento
        /// </summary>
        /// <param name="pItem"></param>
        /// <param name="pEventType"></param>
        public AlarmGridItemEventArgs(AlarmGridItem pItem, 
            E_AlarmGridItemEventType pEventType)
        {
            // Item is null when built from the event-type-only constructor, so handlers cannot
            // assume it is set.
            this.Item = pItem;
            this.EventType = pEventType;
        }

        /// <summary>
        /// Enumerativo utilizzato per rappresentare i valori degli eventi
        /// più grossolani riconducibili ad ogni tipo di gestione di
        /// allarmi
        /// </summary>
        public enum E_AlarmGridItemEventType : int
        {
            /// <summary>
            /// Each grid operation raises an -ing value before the list changes and the matching
            /// -ed value after. Unknown is the value of a new instance and has no specific event.
            /// </summary>
            Adding = 0,
            Added = 1,
            Changing = 2,
            Changed = 3,
            Removing = 4,
            Removed = 5,
            Unknown = 6
        }
    }

    #endregion
}
