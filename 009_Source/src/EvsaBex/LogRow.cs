using System;
using SelbeBex.Statics;

namespace EvsaBex
{
    #region LogRowBase

    /// <summary>
    /// Questa classe rappresenta come una linea di log viene presentata
    /// su file.
    /// Contiene la struttura di base di una linea di log, inclusa la sequenza
    /// trasformata da stringa per i singoli campi.
    /// </summary>
    public class LogRowBase : ICloneable
    {
        #region Constructors and Destructors

        /// <summary>
        /// Costruttore vuoto.
        /// </summary>
        public LogRowBase()
        {

        }

        /// <summary>
        /// Costruttore che popola la linea di log a partire dalla linea presa dal
        /// file.
        /// </summary>
        /// <param name="pOnFileRow"></param>
        public LogRowBase(String pOnFileRow)
        {
            // Errors are swallowed, so a bad line leaves whatever parsing reached after ResetAll,
            // instead of failing construction.
            try
            {
                LoadLogRow(pOnFileRow);
            }
            catch
            {
            }
            
        }

        #endregion

        #region Members

        /// <summary>
        /// Data e ora del log
        /// </summary>
        protected DateTime _Date = DateTime.MinValue;

        /// <summary>
        /// Familia di informazioni del log
        /// </summary>
        protected E_TWLogFamily _Family = E_TWLogFamily.Unknown;

        /// <summary>
        /// Tipo di informazioni sul log
        /// </summary>
        protected E_TWLogType _Type = E_TWLogType.Unknown;

        /// <summary>
        /// Indica se essendo modalita' dimostrativa deve
        /// i dati non devono essere memorizzati su DB.
        /// </summary>
        protected bool _DemoMode = false;

        /// <summary>
        /// Permette la gestione di una data.
        /// </summary>
        protected double _OADate = -1;

        /// <summary>
        /// Contiene la formattazione della linea
        /// di log per la scrittura su file.
        /// </summary>
        protected String _OnFileRow = String.Empty;

        /// <summary>
        /// Indica la data per la scrittura su file di log.
        /// </summary>
        protected String _OnFileDate = String.Empty;

        /// <summary>
        /// Indica l'ora per la scrittura su file di log.
        /// </summary>
        protected String _OnFileTime = String.Empty;

        /// <summary>
        /// Indica la famiglia di informzioni per la scrittura su file di log.
        /// </summary>
        protected String _OnFileFamily = String.Empty;

        /// <summary>
        /// Indica il tipo di informazioni per la scrittura su file di log.
        /// </summary>
        protected String _OnFileType = String.Empty;

        /// <summary>
        /// Indica le informazioni per la scrittura su file di log.
        /// </summary>
        protected String _OnFileInformation = String.Empty;

        /// <summary>
        /// Indica informazioni aggiuntive per la scrittura su file di log.
        /// </summary>
        protected String _OnFileAddition = String.Empty;

        /// <summary>
        /// Indica la data in versione numerica per la scrittura su file di log.
        /// </summary>
        protected String _OnFileOADate = String.Empty;

        #endregion

        #region Properties

        /// <summary>
        /// Dati per il riconoscimento del log
        /// Data del log.
        /// </summary>
        public DateTime Date
        {
            get { return _Date; }
            set { _Date = value; }
        }

        /// <summary>
        /// Dati per il riconoscimento del log
        /// Famiglia del log.
        /// </summary>
        public E_TWLogFamily Family
        {
            get { return _Family; }
            set { _Family = value; }
        }

        /// <summary>
        /// Dati per il riconoscimento del log
        /// Tipo di log.
        /// </summary>
        public E_TWLogType Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        /// <summary>
        /// Dati per il riconoscimento del log
        /// Indica se modalita' demo.
        /// </summary>
        public bool DemoMode
        {
            get { return _DemoMode; }
            set { _DemoMode = value; }
        }

        /// <summary>
        /// Ritorna la data come double.
        /// </summary>
        public double OADate
        {
            get { return _OADate; }
            set { _OADate = value; }
        }

        /// <summary>
        /// Ritorna la linea di log per la scrittura su file.
        /// </summary>
        public String OnFileRow
        {
            get { return _OnFileRow; }
            set { _OnFileRow = value; }
        }

        /// <summary>
        /// Ritorna la data per la scrittura su file.
        /// </summary>
        public String OnFileDate
        {
            get { return _OnFileDate; }
            set { _OnFileDate = value; }
        }

        /// <summary>
        /// Ritorna l'ora per la scrittura su file.
        /// </summary>
        public String OnFileTime
        {
            get { return _OnFileTime; }
            set { _OnFileTime = value; }
        }

        /// <summary>
        /// Ritorna la famiglia per la scrittura su file.
        /// </summary>
        public String OnFileFamily
        {
            get { return _OnFileFamily; }
            set { _OnFileFamily = value; }
        }

        /// <summary>
        /// Ritorna il tipo per la scrittura su file.
        /// </summary>
        public String OnFileType
        {
            get { return _OnFileType; }
            set { _OnFileType = value; }
        }

        /// <summary>
        /// Ritorna le informazioni per la scrittura su file.
        /// </summary>
        public String OnFileInformation
        {
            get { return _OnFileInformation; }
            set { _OnFileInformation = value; }
        }

        /// <summary>
        /// Ritorna le informazioni aggiuntive per la scrittura su file.
        /// </summary>
        public String OnFileAddition
        {
            get { return _OnFileAddition; }
            set { _OnFileAddition = value; }
        }

        /// <summary>
        /// Ritorna la data in formato numerico per la scrittura su file.
        /// </summary>
        public String OnFileOADate
        {
            get { return _OnFileOADate; }
            set { _OnFileOADate = value; }
        }

        /// <summary>
        /// Indica se il log e' un tipo codificato
        /// </summary>
        public bool HasCodifiedType
        {
            get
            {
                // A type counts only when the family uses coded types and the type parsed.
                // Otherwise CalculateLogRow keeps OnFileType as loaded.
                return Common.HasCodifiedType(_Family) && _Type != E_TWLogType.Unknown;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Carica la linea di log ricevuta dal file.
        /// </summary>
        public void LoadLogRow()
        {
            try
            {
                // ResetAll also runs the subclass hooks, so subclass values are cleared before the
                // new row is read. _OnFileRow is not reset; it is the input.
                ResetAll();

                String[] aSplitLogRow;
                Boolean aSetOADate;

                // Field order is date, time, family, type, information, addition, OA date, the
                // same order CalculateLogRow writes. Missing trailing fields stay empty.
                aSplitLogRow = _OnFileRow.Split('\t');

                if (aSplitLogRow != null)
                {
                    for (int i = 0; i < aSplitLogRow.Length; i++)
                    {
                        // Every field is trimmed, so spaces around the tabs do not matter.
                        aSplitLogRow[i] = aSplitLogRow[i].Trim();
                    }

                    if (aSplitLogRow.Length > 0)
                    {
                        _OnFileDate = aSplitLogRow[0];
                    }

                    if (aSplitLogRow.Length > 1)
                    {
                        _OnFileTime = aSplitLogRow[1];
                    }

                    if (aSplitLogRow.Length > 2)
                    {
                        _OnFileFamily = aSplitLogRow[2];
                    }

                    if (aSplitLogRow.Length > 3)
                    {
                        _OnFileType = aSplitLogRow[3];
                    }

                    if (aSplitLogRow.Length > 4)
                    {
                        _OnFileInformation = aSplitLogRow[4];
                    }

                    if (aSplitLogRow.Length > 5)
                    {
                        _OnFileAddition = aSplitLogRow[5];
                    }

                    if (aSplitLogRow.Length > 6)
                    {
                        _OnFileOADate = aSplitLogRow[6];
                    }

                    aSetOADate = false;

                    // The OA date takes precedence over the text date and time. A comma is turned
                    // into a dot first, so "45000,5" and "45000.5" both give noon of that day.
                    if (_OnFileOADate != String.Empty)
                    {
                        try
                        {
                            _OADate = Double.Parse(_OnFileOADate.Replace(',', '.'), StringConversions.NFI);
                            _Date = DateTime.FromOADate(_OADate);

                            aSetOADate = true;
                        }
                        catch 
                        {
                        }
                    }

                    // Fallback to the text date plus time, parsed with the current culture,
                    // matching the "d" and "T" formats CalculateLogRow writes. If both fail, Date
                    // stays MinValue and OADate stays -1.
                    if (!aSetOADate && _OnFileDate != String.Empty && _OnFileTime != String.Empty)
                    {
                        try
                        {
                            _Date = DateTime.Parse(_OnFileDate).Add(TimeSpan.Parse(_OnFileTime));
                            aSetOADate = true;

                            // OADate is derived from the parsed date so the two stay in step.
                            _OADate = _Date.ToOADate();
                        }
                        catch
                        {

                        }
                    }

                    if (_OnFileFamily != String.Empty)
                    {
                        try
                        {
                            // Case-insensitive; an unknown name gives Unknown.
                            _Family = (E_TWLogFamily)Enum.Parse(typeof(E_TWLogFamily), _OnFileFamily, true);
                        }
                        catch
                        {
                            _Family = E_TWLogFamily.Unknown;
                        }
                    }

                    // Type is parsed only for families with coded types. For the others the text
                    // stays in OnFileType and Type stays Unknown.
                    if (_OnFileType != String.Empty && Common.HasCodifiedType(_Family))
                    {
                        try
                        {
                            _Type = (E_TWLogType)Enum.Parse(typeof(E_TWLogType), _OnFileType, true);
                        }
                        catch
                        {
                            _Type = E_TWLogType.Unknown;
                        }
                    }

                    if (_OnFileAddition != String.Empty)
                    {
                        // Demo mode is flagged when the addition contains Common.DemoModeString.
                        // The marker is then removed, so subclasses parse only their own data.
                        _DemoMode = (_OnFileAddition.ToUpper().Contains(Common.DemoModeString));

                        if (_DemoMode)
                        {
                            _OnFileAddition = _OnFileAddition.Replace(Common.DemoModeString, "");
                        }
                    }

                    // Subclass parsing runs last, after every base field is set.
                    OnProcessingAdditionalInformation();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Carica la linea di log ricevuta dal file.
        /// </summary>
        /// <param name="pLogRow">Linea di log.</param>
        public void LoadLogRow(String pLogRow)
        {
            try
            {
                _OnFileRow = pLogRow;
                LoadLogRow();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Genera la linea di log per il salvataggio su file.
        /// </summary>
        public void CalculateLogRow()
        {
            try
            {
                // Date, time and family are always rewritten from the typed values. Type is
                // rewritten only when HasCodifiedType, so an uncoded type text loaded from file is
                // written back unchanged.
                _OnFileDate = _Date.ToString("d");
                _OnFileTime = _Date.ToString("T");
                _OnFileFamily = _Family.ToString();

                if (HasCodifiedType)
                {
                    _OnFileType = _Type.ToString();
                }

                // Written with the current culture's decimal separator; LoadLogRow accepts either
                // a comma or a dot.
                _OnFileOADate = _Date.ToOADate().ToString();

                try
                {
                    // Subclass errors are ignored, so a row is still produced from the fields
                    // already set.
                    OnCalculatingAdditionalInformation();
                }
                catch
                {
                }

                // The demo marker is appended to the addition field, where LoadLogRow looks for it
                // and strips it.
                String aTempDemoMode = String.Empty;

                if (_DemoMode)
                {
                    aTempDemoMode = Common.DemoModeString;
                }

                // Seven tab-separated fields in the order LoadLogRow reads them. A tab inside any
                // field would shift the later fields on reload.
                _OnFileRow =
                    _OnFileDate + "\t" +
                    _OnFileTime + "\t" +
                    _OnFileFamily + "\t" +
                    _OnFileType + "\t" +
                    _OnFileInformation + "\t" +
                    _OnFileAddition + aTempDemoMode + "\t" +
                    _OnFileOADate;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Resetta tutte le variabili in memoria.
        /// </summary>
        public void ResetAll()
        {
            try
            {
                _Date = DateTime.MinValue;
                _Family = E_TWLogFamily.Unknown;
                _Type = E_TWLogType.Unknown;
                _DemoMode = false;
                
                // -1 means no OA date.
                _OADate = -1;

                _OnFileDate = String.Empty;
                _OnFileTime = String.Empty;
                _OnFileFamily = String.Empty;
                _OnFileType = String.Empty;
                _OnFileInformation = String.Empty;
                _OnFileAddition = String.Empty;                               
                _OnFileOADate = String.Empty;
                
                // Subclasses first reparse the now-empty fields, then OnResettingAll resets their
                // own values.
                OnProcessingAdditionalInformation();

                OnResettingAll();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Popola la linea di log a partire da un istanza di LogRowBase
        /// </summary>
        /// <param name="pLogRowBase">LogRowBase istanziato.</param>
        public void GetFromLogRowBase(LogRowBase pLogRowBase)
        {
            try
            {
                // Copies every base field, including the raw row. The subclass then parses the
                // copied information and addition.
                this._Date = pLogRowBase._Date;
                this._Family = pLogRowBase._Family;
                this._Type = pLogRowBase._Type;
                this._DemoMode = pLogRowBase._DemoMode;
                this._OADate = pLogRowBase._OADate;
                this._OnFileRow = pLogRowBase._OnFileRow;
                this._OnFileDate = pLogRowBase._OnFileDate;
                this._OnFileTime = pLogRowBase._OnFileTime;
                this._OnFileFamily = pLogRowBase._OnFileFamily;
                this._OnFileType = pLogRowBase._OnFileType;
                this._OnFileInformation = pLogRowBase._OnFileInformation;
                this._OnFileAddition = pLogRowBase._OnFileAddition;
                this._OnFileOADate = pLogRowBase._OnFileOADate;

                // This call is how the FromLogRowBase conversions fill the subclass values.
                OnProcessingAdditionalInformation();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Converte LogRowBase alla classe piu' appropriata in base a Family
        /// e alle informazioni aggiuntive che chiariscono il tipo.
        /// </summary>
        /// <returns></returns>
        public LogRowBase ToCastedClass()
        {
            try
            {
                LogRowBase aReturnValue = null;

                // Each family builds its own subclass. The Unknown branch, and any unlisted
                // family, return a shallow copy rather than this instance.
                switch (_Family)
                {
                    case E_TWLogFamily.Main:
                        aReturnValue = LogRowMainFamily.FromLogRowBase(this);
                        break;
                    case E_TWLogFamily.Connection:
                        aReturnValue = LogRowConnectionFamily.FromLogRowBase(this);
                        break;
                    case E_TWLogFamily.Maintenance:
                        aReturnValue = LogRowMaintenanceFamily.FromLogRowBase(this);
                        break;
                    case E_TWLogFamily.Dispenser:
                        aReturnValue = LogRowDispenserFamily.FromLogRowBase(this);
                        break;
                    case E_TWLogFamily.DataChanged:
                        aReturnValue = LogRowDataChangedFamily.FromLogRowBase(this);
                        break;
                    case E_TWLogFamily.Calibration:
                        aReturnValue = LogRowCalibrationFamily.FromLogRowBase(this);
                        break;
                    case E_TWLogFamily.Board:
                        aReturnValue = LogRowBoardFamily.FromLogRowBase(this);
                        break;
                    case E_TWLogFamily.Registration:
                        aReturnValue = LogRowRegistrationFamily.FromLogRowBase(this);
                        break;
                    case E_TWLogFamily.Unknown:
                    default:
                        aReturnValue = (LogRowBase)this.Clone();
                        break;
                }

                return aReturnValue;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Processa le informazioni aggiuntive]
        /// </summary>
        protected virtual void OnProcessingAdditionalInformation()
        {
        }

        /// <summary>
        /// Trasforma i riferimenti di base in informazioni aggiuntive.
        /// </summary>
        protected virtual void OnCalculatingAdditionalInformation()
        {
        }

        /// <summary>
        /// Resetta le informazioni inerenti la classe base.
        /// </summary>
        protected virtual void OnResettingAll()
        {
        }

        /// <summary>
        /// Ritorna come oggetto l'istanza attuale della classe.
        /// </summary>
        /// <returns></returns>
        public virtual object Clone()
        {
            try
            {
                // Shallow copy. The base fields are value types or immutable strings, so changing
                // the copy's base fields leaves the original unchanged.
                return this.MemberwiseClone();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

    }

    /// <summary>
    /// Questa classe Mantiene i dati relativi alla famiglia
    /// di log = Dispenser
    /// </summary>
    public class LogRowDispenserFamily : LogRowBase
    {
        #region Constructors and Destructors

        /// <summary>
        /// Costruttore di base.
        /// </summary>
        public LogRowDispenserFamily()
            : base()
        {
        }

        /// <summary>
        /// Contruttore che popola la linea di log direttamente lato linea di log
        /// del file.
        /// </summary>
        /// <param name="pOnFileRow"></param>
        public LogRowDispenserFamily(String pOnFileRow)
            : base(pOnFileRow)
        {
        }

        /// <summary>
        /// Costruttore che popola la linea di log a partire dalla linea 
        /// di log di base.
        /// </summary>
        /// <param name="pLogRowBase"></param>
        public LogRowDispenserFamily(LogRowBase pLogRowBase)
            : base()
        {
            try
            {
                // The subclass hook runs inside GetFromLogRowBase, after the base fields are
                // copied.
                GetFromLogRowBase(pLogRowBase);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region Public static methods

        /// <summary>
        /// Costruisce l'oggetto castato corretto a partire dalla linea di 
        /// log di base.
        /// </summary>
        /// <param name="pLogRowBase"></param>
        /// <returns></returns>
        public static LogRowDispenserFamily FromLogRowBase(LogRowBase pLogRowBase)
        {
            try
            {
                LogRowDispenserFamily aReturnValue = null;

                // Settings and ManualCommands share the page class, and Dispensing and
                // DispensingAlarm share the event class. Other types keep the plain family class.
                switch (pLogRowBase.Type)
                {
                    case E_TWLogType.Sync:
                        aReturnValue = new LogRowDispenserSync(pLogRowBase);
                        break;
                    case E_TWLogType.Settings:
                    case E_TWLogType.ManualCommands:
                        aReturnValue = new LogRowDispenserPage(pLogRowBase);
                        break;
                    case E_TWLogType.FillUp:
                        aReturnValue = new LogRowDispenserFillUp(pLogRowBase);
                        break;
                    case E_TWLogType.StartFormula:
                        aReturnValue = new LogRowDispenserStartFormula(pLogRowBase);
                        break;
                    case E_TWLogType.Dispensed:
                        aReturnValue = new LogRowDispenserDispensed(pLogRowBase);
                        break;
                    case E_TWLogType.EndFormula:
                        aReturnValue = new LogRowDispenserEndFormula(pLogRowBase);
                        break;
                    case E_TWLogType.Dispensing:
                    case E_TWLogType.DispensingAlarm:
                        aReturnValue = new LogRowDispenserDispensingEvent(pLogRowBase);
                        break;
                    default:
                        aReturnValue = new LogRowDispenserFamily(pLogRowBase);
                        break;
                }

                return aReturnValue;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region Method
        #endregion

    }

    /// <summary>
    /// Questa classe e' utilizzata per popolare le linee
    /// di log della famiglia di log con tipo di log = Sync.
    /// </summary>
    public class LogRowDispenserSync : LogRowDispenserFamily
    {
        #region Constructors and Destructors

        /// <summary>
        /// Costruttore di base.
        /// </summary>
        public LogRowDispenserSync()
            : base()
        {
        }

        /// <summary>
        /// Contruttore che popola la linea di log direttamente lato linea di log
        /// del file.
        /// </summary>
        /// <param name="pOnFileRow"></param>
        public LogRowDispenserSync(String pOnFileRow)
            : base(pOnFileRow)
        {
        }

        /// <summary>
        /// Costruttore che popola la linea di log a partire dalla linea 
        /// di log di base.
        /// </summary>
        /// <param name="pLogRowBase"></param>
        public LogRowDispenserSync(LogRowBase pLogRowBase)
            : base(pLogRowBase)
        {
        }

        #endregion

        #region Members 

        /// <summary>
        /// Holds the enum's zero value until it is parsed or reset.
        /// </summary>
        private E_DispenserSyncResult _SyncResult;
        private TimeSpan _TimeOff = new TimeSpan(0, 0, 0);

        #endregion

        #region Properties

        /// <summary>
        /// Informazione aggiuntiva relativa alla linea di log.
        /// Rappresenta il risultato della 
        /// sincronizzazione.
        /// </summary>
        public E_DispenserSyncResult SyncResult
        {
            get { return _SyncResult; }
            set { _SyncResult = value; }
        }

        /// <summary>
        /// Informazione aggiuntiva relativa alla linea di log.
        /// Rappresenta il valore spento del dosatore.
        /// </summary>
        public TimeSpan TimeOff
        {
            get { return _TimeOff; }
            set { _TimeOff = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Processa le informazioni aggiuntive di base.
        /// </summary>
        protected override void OnProcessingAdditionalInformation()
        {
            try
            {
                base.OnProcessingAdditionalInformation();

                if (_OnFileInformation != String.Empty)
                {
                    try
                    {
                        // Case-sensitive, unlike the page result. A name that does not parse
                        // leaves the previous value.
                        _SyncResult = (E_DispenserSyncResult)Enum.Parse(typeof(E_DispenserSyncResult), _OnFileInformation);
                    }
                    catch
                    {
                    }
                }
                else
                {
                    // An empty information field means Unknown.
                    _SyncResult = E_DispenserSyncResult.Unknown;
                }

                // The addition holds the off time in hours as a decimal, e.g. "1,5" means 1 h 30
                // min. Text that does not parse keeps the previous value.
                if (_OnFileAddition.Trim() != String.Empty)
                {
                    try
                    {
                        _TimeOff = TimeSpan.FromHours(
                            Double.Parse(_OnFileAddition.Trim().Replace(',', '.'), StringConversions.NFI));
                    }
                    catch
                    {

                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Calcola le informazioni aggiuntive.
        /// </summary>
        protected override void OnCalculatingAdditionalInformation()
        {
            try
            {
                base.OnCalculatingAdditionalInformation();

                if (_SyncResult == E_DispenserSyncResult.Unknown)
                {
                    // Unknown is written as empty, which the reader turns back into Unknown.
                    _OnFileInformation = "";
                }
                else
                {
                    _OnFileInformation = _SyncResult.ToString();
                }

                // Written as total hours, e.g. 90 minutes gives 1.5 with the culture's separator.
                // CalculateLogRow appends the demo marker after this.
                _OnFileAddition = _TimeOff.TotalHours.ToString();
            }
            catch (Exception ex)
            {

                throw ex;
            }

        }

        /// <summary>
        /// Resetta le informazioni.
        /// </summary>
        protected override void OnResettingAll()
        {
            base.OnResettingAll();

            _TimeOff = new TimeSpan(0, 0, 0);
            _SyncResult = E_DispenserSyncResult.Unknown;
        }
        #endregion

    }

    /// <summary>
    /// Questa classe e' utilizzata per popolare le linee
    /// di log della famiglia di log con tipo di log = ManualCommands o Settings.
    /// </summary>
    public class LogRowDispenserPage : LogRowDispenserFamily
    {
        #region Constructors and Destructors

        /// <summary>
        /// Costruttore di base.
        /// </summary>
        public LogRowDispenserPage()
            : base()
        {
        }

        /// <summary>
        /// Contruttore che popola la linea di log direttamente lato linea di log
        /// del file.
        /// </summary>
        /// <param name="pOnFileRow"></param>
        public LogRowDispenserPage(String pOnFileRow)
            : base(pOnFileRow)
        {
        }

        /// <summary>
        /// Costruttore che popola la linea di log a partire dalla linea 
        /// di log di base.
        /// </summary>
        /// <param name="pLogRowBase"></param>
        public LogRowDispenserPage(LogRowBase pLogRowBase)
            : base(pLogRowBase)
        {
        }

        #endregion

        #region Members

        private E_DispenserPageResult _Result = E_DispenserPageResult.Unknown;

        #endregion

        #region Properties

        /// <summary>
        /// Intormazione aggiuntiva relativa alla linea di log.
        /// Rappresenta il risultato dell'operazione
        /// nella pagina del dosatore esaminato (manuale o impostazioni)
        /// </summary>
        public E_DispenserPageResult Result
        {
            get { return _Result; }
            set { _Result = value; }
        }

        #endregion

        #region Methods
        
        /// <summary>
        /// Processa le informazioni aggiuntive di base.
        /// </summary>
        protected override void OnProcessingAdditionalInformation()
        {
            try
            {
                base.OnProcessingAdditionalInformation();

                if (_OnFileInformation != String.Empty)
                {
                    try
                    {
                        // Case-insensitive. A name that does not parse, or an empty field, leaves
                        // the previous value; only OnResettingAll clears it.
                        _Result = (E_DispenserPageResult)Enum.Parse(typeof(E_DispenserPageResult), _OnFileInformation, true);
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Calcola le informazioni aggiuntive.
        /// </summary>
        protected override void OnCalculatingAdditionalInformation()
        {
            try
            {
                base.OnCalculatingAdditionalInformation();

                // Unknown is written as empty, matching how the reader leaves an empty field as
                // Unknown after a reset.
                if (_Result != E_DispenserPageResult.Unknown)
                {
                    _OnFileInformation = _Result.ToString();
                }
                else
                {
                    _OnFileInformation = "";
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Resetta le informazioni.
        /// </summary>
        protected override void OnResettingAll()
        {
            base.OnResettingAll();

            _Result = E_DispenserPageResult.Unknown;
        }
        #endregion

    }
    #endregion
}
