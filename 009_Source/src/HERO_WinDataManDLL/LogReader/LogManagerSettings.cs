using System;
using SelbeBex;
using SelbeBex.BaseClasses;

namespace EvsaBex
{
    /// <summary>
    /// Class to store the settings for the Log Manager
    /// </summary>
    public class LogManagerSettings : BaseSerializableClass
    {
        #region Constructor
        /// <summary>
        /// Creates an instance of this class
        /// </summary>
        public LogManagerSettings() : base() {}
        #endregion

        #region Member Variables

        /// <summary>
        /// Web address of the root of the log files
        /// </summary>
        private string _WebRootAddress = "";

        /// <summary>
        /// User Name to logIn into the web Server
        /// </summary>
        private string _WebUserName = "";

        /// <summary>
        /// Password to logIn into the web Server
        /// </summary>
        private string _WebPassword = "";

        /// <summary>
        /// Local Folder Name of Logs folder name
        /// </summary>
        private string _LocalRootPath = "";

        /// <summary>
        /// Index to the selected value of the combo with the different preload periods
        /// </summary>
        private int _PreloadPeriodIndex;

        /// <summary>
        /// Index to the selected value of the combo with the different reminder periods
        /// </summary>
        private int _ReminderPeriodIndex;

        /// <summary>
        /// Index to the selected value of the combo with the days of the week for the reminder
        /// </summary>
        private int _ReminderDayOfTheWeekIndex;

        /// <summary>
        /// Boolean value indicate if the reminder must be deactivated
        /// </summary>
        private bool _ReminderDeactivated;

        /// <summary>
        /// Last time that the user decided to be reminded (or not) for the exporting of files
        /// </summary>
        private DateTime _LastReminder = DateTime.MinValue;

        /// <summary>
        /// Last time that the user exported the database (or not) 
        /// </summary>
        private DateTime _LastSuccesfulExport = DateTime.MinValue;

        /// <summary>
        /// Boolean value indicate if the reminder must happen the next day
        /// </summary>
        private bool _RemindTomorrow;

        /// <summary>
        /// Path where the files are exported
        /// </summary>
        private string _ExportPath = "";
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the web address of the root of the log files
        /// </summary>
        public string WebRootAddress
        {
            get { return _WebRootAddress; }
            set { _WebRootAddress = value; }
        }

        /// <summary>
        /// Gets or sets the user name to logIn into the web Server
        /// </summary>
        public string WebUserName
        {
            get { return _WebUserName; }
            set { _WebUserName = value; }
        }

        /// <summary>
        /// Gets or sets the password to logIn into the web Server
        /// </summary>
        public string WebPassword
        {
            // The password is serialized with the other settings and passed as-is to
            // WebFileManager.
            get { return _WebPassword; }
            set { _WebPassword = value; }
        }

        /// <summary>
        /// Gets or sets the local folder of the logs
        /// </summary>
        public string LocalRootPath
        {
            get { return _LocalRootPath; }
            set { _LocalRootPath = value; }
        }

        /// <summary>
        /// Index to the selected value of the combo with the different preload periods
        /// </summary>
        public int PreloadPeriodIndex
        {
            // This is a position in a combo's item list, so its meaning depends on the order of
            // those items. The default 0 selects the first item.
            get { return _PreloadPeriodIndex; }
            set { _PreloadPeriodIndex = value; }
        }

        /// <summary>
        /// Index to the selected value of the combo with the different reminder periods
        /// </summary>
        public int ReminderPeriodIndex
        {
            // Like PreloadPeriodIndex, this is a combo position. It is stored without range
            // checks.
            get { return _ReminderPeriodIndex; }
            set { _ReminderPeriodIndex = value; }
        }

        /// <summary>
        /// Index to the selected value of the combo with the days of the week for the reminder
        /// </summary>
        public int ReminderDayOfTheWeekIndex
        {
            // A combo position, not a DayOfWeek value. Its day depends on the combo's item order.
            get { return _ReminderDayOfTheWeekIndex; }
            set { _ReminderDayOfTheWeekIndex = value; }
        }

        /// <summary>
        /// Boolean value indicate if the reminder must be deactivated
        /// </summary>
        public bool ReminderDeactivated
        {
            get { return _ReminderDeactivated; }
            set { _ReminderDeactivated = value; }
        }

        /// <summary>
        /// Last time that the user decided to be reminded (or not) for the exporting of files
        /// </summary>
        public DateTime LastReminder
        {
            // DateTime.MinValue means no reminder decision has been recorded yet.
            get { return _LastReminder; }
            set { _LastReminder = value; }
        }

        /// <summary>
        /// Last time that the user exported the database (or not) 
        /// </summary>
        public DateTime LastSuccesfulExport
        {
            // DateTime.MinValue means no export has been recorded yet.
            get { return _LastSuccesfulExport; }
            set { _LastSuccesfulExport = value; }
        }

        /// <summary>
        /// Boolean value indicate if the reminder must happen the next day
        /// </summary>
        public bool RemindTomorrow
        {
            get { return _RemindTomorrow; }
            set { _RemindTomorrow = value; }
        }

        /// <summary>
        /// Gets or sets the path where the files are exported
        /// </summary>
        public string ExportPath
        {
            get { return _ExportPath; }
            set { _ExportPath = value; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Gets an instance of the WebFileManager from the data comming from the settings
        /// </summary>
        /// <returns>WebFileManager with the setting information</returns>
        public WebFileManager GetWebFileManager()
        {
            try
            {            
                // A new manager is built on every call, so changed credentials take effect on the
                // next call.
                return new WebFileManager(_WebRootAddress, _WebUserName, _WebPassword);
            }
            catch (Exception pException)
            {
                throw pException;
            }
        }
        #endregion

        #region Cloning, Serialization and DeSerialization Methods

        /// <summary>
        /// Copy the information from the supplied object to the current one.
        /// </summary>
        /// <param name="pClone">Object to copy information from.</param>
        protected override void DoCloneInfoFrom(object pClone)
        {
            try
            {
                // The cast throws InvalidCastException if the object is not a LogManagerSettings.
                LogManagerSettings myClone = (LogManagerSettings)pClone;

                // Every field is copied. A new field must also be added here and in
                // SetDefaultData, or clones and resets will not carry it.
                _WebRootAddress = myClone._WebRootAddress;
                _WebUserName = myClone._WebUserName;
                _WebPassword = myClone._WebPassword;
                _LocalRootPath = myClone._LocalRootPath;
                _PreloadPeriodIndex = myClone._PreloadPeriodIndex;
                _ReminderPeriodIndex = myClone._ReminderPeriodIndex;
                _ReminderDayOfTheWeekIndex = myClone._ReminderDayOfTheWeekIndex;
                _ReminderDeactivated = myClone._ReminderDeactivated;
                _LastReminder = myClone._LastReminder;
                _LastSuccesfulExport = myClone._LastSuccesfulExport;
                _RemindTomorrow = myClone._RemindTomorrow;
                _ExportPath = myClone._ExportPath;
            }
            catch (Exception pException)
            {
                throw pException;
            }
        }

        /// <summary>
        /// Sets the default data for the object.
        /// </summary>
        protected override void SetDefaultData()
        {
            try
            {
                // These values mirror the field initializers, so a reset equals a freshly
                // constructed instance.
                _WebRootAddress = "";
                _WebUserName = "";
                _WebPassword = "";
                _LocalRootPath = "";
                _PreloadPeriodIndex = 0;
                _ReminderPeriodIndex = 0;
                _ReminderDayOfTheWeekIndex = 0;
                _ReminderDeactivated = false;
                _LastReminder = DateTime.MinValue;
                _LastSuccesfulExport = DateTime.MinValue;
                _RemindTomorrow = false;
                _ExportPath = "";
            }
            catch (Exception pException)
            {
                throw pException;
            }
        }
        #endregion
    }
}
