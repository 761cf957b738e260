using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

using SelbeBex;
using SelbeBex.BaseClasses;

namespace EvsaBex
{
    /// <summary>
    /// Class to store the customer list
    /// </summary>
    public class LogCustomerList : BaseSerializableClass
    {
        #region Member Variables
        /// <summary>
        /// Customer List contained in this customer list
        /// </summary>
        private List<LogCustomer> _Items = new List<LogCustomer>();

        /// <summary>
        /// Date and time of the last synchronization performed in the list
        /// </summary>
        private DateTime _LastSync = DateTime.MinValue;

        /// <summary>
        /// Synchronization Time Interval that defines automatic updating repeat time
        /// </summary>
        private TimeSpan _SyncTimeInterval = TimeSpan.FromDays(1);

        /// <summary>
        /// Name of the folder in the hard disk to store the information
        /// </summary>
        private string _LocalRootPath = "";

        /// <summary>
        /// Stores the Synchronization information of the whole customer list
        /// </summary>
        private LogCustomerListSynchronizing _Synchronizing;
        #endregion

        #region Constructors
        /// <summary>
        /// Creates an instance of this class.
        /// </summary>
        public LogCustomerList() : base() { }

        /// <summary>
        /// Creates an instance of this class.
        /// </summary>
        /// <param name="pLocalRootPath">The relative folder name where the information
        /// should be downloaded.</param>
        public LogCustomerList(string pLocalRootPath) : base()
        {
            // LocalRootPath is not serialized, so a list read back from XML keeps the empty
            // default until a path is given here or through the property.
            _LocalRootPath = pLocalRootPath;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Stores the Synchronization information of the whole customer list.
        /// </summary>
        [XmlIgnore]
        public LogCustomerListSynchronizing Synchronizing
        {
            // Null until the first SynchronizeAll call. Each call replaces it with a new instance.
            get { return _Synchronizing; }
        }

        /// <summary>
        /// Gets or sets the Local Root Path of the Customer List.
        /// </summary>
        /// <remarks>
        /// The Value is not assigned/changed by deserialization.
        /// </remarks>
        [XmlIgnore]
        public string LocalRootPath
        {
            get { return _LocalRootPath; }
            set { _LocalRootPath = value; }
        }

        /// <summary>
        /// Gets or sets the Customer Items of the list
        /// </summary>
        public List<LogCustomer> Items
        {
            get { return _Items; }
            set { _Items = value; }
        }

        /// <summary>
        /// Date and time of the last synchronization performed in the list
        /// </summary>
        public DateTime LastSync
        {
            get { return _LastSync; }
            set { _LastSync = value; }
        }

        /// <summary>
        /// Synchronization Time Interval that defines automatic updating repeat time.
        /// </summary>
        [XmlIgnore]
        public TimeSpan SyncTimeInterval
        {
            get { return _SyncTimeInterval; }
            set { _SyncTimeInterval = value; }
        }

        /// <summary>
        /// Gets or sets Synchronization Time Interval that defines automatic updating repeat time
        /// in the total number of minutes.
        /// </summary>
        public double SyncTimeIntervalMinutes
        {
            // This is the serialized form of SyncTimeInterval, which is XmlIgnore. The default of
            // one day reads as 1440.
            get
            {
                try
                {
                    return _SyncTimeInterval.TotalMinutes;
                }
                catch (Exception pException)
                {
                    throw pException;
                }
            }
            set
            {
                try
                {
                    // TimeSpan.FromMinutes throws for NaN and for values outside the TimeSpan
                    // range. The previous interval is kept in that case.
                    _SyncTimeInterval = TimeSpan.FromMinutes(value);
                }
                catch (Exception pException)
                {
                    throw pException;
                }
            }
        }

        /// <summary>
        /// Gets if the list need to be syncronized
        /// </summary>
        [XmlIgnore]
        public bool NeedToSync
        {
            get
            {
                try
                {
                    // A null or empty list never needs syncing, whatever LastSync holds.
                    if (_Items != null && _Items.Count > 0)
                    {
                        // NeedToSync only reads the stored interval and LastSync. Nothing here
                        // starts a sync.
                        return Common.IsIntervalExpired(_SyncTimeInterval, _LastSync);
                    }
                    else
                    {
                        return false;
                    }
                }
                catch (Exception pException)
                {
                    throw pException;
                }
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Adds a new customer to the list
        /// </summary>
        /// <param name="pCustomer">LogCustomer to add</param>
        public void AddCustomer(LogCustomer pCustomer)
        {
            try
            {
                pCustomer.Parent = this;
                this._Items.Add(pCustomer);
            }
            catch (Exception pException)
            {
                throw pException;
            }
        }

        /// <summary>
        /// Abort the Synchronization process 
        /// </summary>
        public void AbortSync()
        {
            try
            {
                // Ok, NotComplete and Failed are the final states of a run, so aborting a finished
                // run changes nothing. Any other status counts as running.
                if (_Synchronizing != null &&
                    _Synchronizing.Status != E_SyncCustomerListStatus.Ok &&
                    _Synchronizing.Status != E_SyncCustomerListStatus.NotComplete &&
                    _Synchronizing.Status != E_SyncCustomerListStatus.Failed)
                {
                    // SynchronizeAll checks this flag only between customers.
                    _Synchronizing.Aborted = true;
                    // The customer being synchronized is told to abort as well, so the abort can
                    // take effect inside it rather than at the next customer. The index is
                    // bounds-checked because Items may have changed since it was set.
                    if (_Synchronizing.Status == E_SyncCustomerListStatus.SynchronizingCustomers &&
                        _Synchronizing.CurrentCustomerIndex >= 0 && _Synchronizing.CurrentCustomerIndex < _Items.Count)
                    {
                        _Items[_Synchronizing.CurrentCustomerIndex].AbortSync();
                    }
                }
            }
            catch (Exception pException)
            {
                throw pException;
            }
        }

        /// <summary>
        /// Synchronizes all the customer information from the Web sever stored in the supplied
        /// WebFileManager to the local hard disk
        /// </summary>
        /// <param name="pRootWebFileManager">Root File Manager</param>
        /// <returns>True if the operation was completed successfully</returns>
        public bool SynchronizeAll(WebFileManager pRootWebFileManager)
        {
            bool myReturn = false;

            try
            {
                // A new state object per run, so an Aborted flag from an earlier run does not
                // carry over.
                _Synchronizing = new LogCustomerListSynchronizing(this);
                _Synchronizing.Status = E_SyncCustomerListStatus.Started;
                OnSynchronizingChanged();

                // Aborted can only be true here if a handler of the Started event called
                // AbortSync.
                if (!_Synchronizing.Aborted)
                {
                    _Synchronizing.Status = E_SyncCustomerListStatus.SynchronizingCustomers;
                    // Adding or removing items during the run makes the enumerator throw. The
                    // catch below then reports the run as Failed.
                    foreach (LogCustomer item in _Items)
                    {
                        if (_Synchronizing.Aborted)
                        {
                            myReturn = false;
                            break;
                        }
                        // IndexOf returns the first match, so a customer added twice reports the
                        // earlier index on both passes.
                        _Synchronizing.CurrentCustomerIndex = _Items.IndexOf(item);
                        OnSynchronizingChanged();

                        // The handler is attached only while this customer runs, so its progress
                        // is relayed as list events.
                        item.SynchronizingChanged += new LogCustomerSynchronizingChangedEventHendler(myItem_SynchronizingChanged);

                        // The result only becomes true once a customer is reached. An empty list
                        // therefore ends as NotComplete, and LastSync is not advanced.
                        myReturn = true;

                        // One failing customer stops the whole run. The remaining customers are
                        // not attempted.
                        if (!item.Synchronize(pRootWebFileManager, _LocalRootPath))
                        {
                            myReturn = false;
                            break;
                        }
                        try
                        {
                            item.SynchronizingChanged -= new LogCustomerSynchronizingChangedEventHendler(myItem_SynchronizingChanged);
                        }
                        catch
                        { }
                    }
                }

                // LastSync advances only after every customer succeeded, so NeedToSync keeps
                // reporting true after an aborted or partial run.
                if (myReturn)
                {
                    _LastSync = DateTime.Now;
                    _Synchronizing.Status = E_SyncCustomerListStatus.Ok;
                    OnSynchronizingChanged();
                }
                else
                {
                    _Synchronizing.Status = E_SyncCustomerListStatus.NotComplete;
                    OnSynchronizingChanged();
                }
            }
            catch (Exception)
            {
                myReturn = false;
                // Failed means an exception was thrown. NotComplete means an abort or a customer
                // returning false.
                _Synchronizing.Status = E_SyncCustomerListStatus.Failed;
                OnSynchronizingChanged();
            }

            return myReturn;
        }

        /// <summary>
        /// Synchronizes all the customer information from the Web sever stored in the supplied WebFileManager to the local hard disk
        /// </summary>
        /// <param name="pWebAddress">Web server.</param>
        /// <param name="pUserName">A User Name.</param>
        /// <param name="pPassword">A Password.</param>
        /// <returns>True if the operation was completed successfully</returns>
        public bool SynchronizeAll(string pWebAddress, string pUserName, string pPassword)
        {
            bool myReturn = false;

            try
            {
                // Exceptions from building the WebFileManager are turned into a false result
                // rather than propagated.
                myReturn = SynchronizeAll(new WebFileManager(pWebAddress, pUserName, pPassword));
            }
            catch (Exception)
            {
                myReturn = false;
            }

            return myReturn;
        }

        /// <summary>
        /// Creates the list on the local folders
        /// </summary>
        /// <returns>True if the operation was completed successfully, false otherwise</returns>
        public bool CreateLocalPaths()
        {
            try
            {
                bool myReturn = false;

                // An empty root path creates nothing and returns false. A valid path with no
                // customers returns true.
                if (_LocalRootPath != "")
                {
                    myReturn = true;
                    if (!Directory.Exists(_LocalRootPath))
                    {
                        Directory.CreateDirectory(_LocalRootPath);
                    }

                    foreach (LogCustomer myCustomer in _Items)
                    {
                        // A folder that cannot be created does not stop the others. It only makes
                        // the result false.
                        try
                        {
                            if (!Directory.Exists(Path.Combine(_LocalRootPath, myCustomer.LocalFolderName)))
                            {
                                Directory.CreateDirectory(Path.Combine(_LocalRootPath, myCustomer.LocalFolderName));
                            }
                        }
                        catch
                        {
                            myReturn = false;
                        }
                    }
                }

                return myReturn;
            }
            catch (Exception pException)
            {
                throw pException;
            }
        }

        /// <summary>
        /// Resets the LocalRootPath
        /// </summary>
        /// <remarks>
        /// The ResetLocalRootPath deletes all the folders and recreates the folders according
        /// with the deserialized information of this class.
        /// </remarks>
        /// <returns>True if the operation was completed successfully, false otherwise</returns>
        public bool ResetLocalRootPath()
        {
            try
            {
                bool myReturn = false;

                if (_LocalRootPath != "")
                {
                    if (Directory.Exists(_LocalRootPath))
                    {
                        // The delete is recursive, so everything under the root is removed. Only
                        // the empty folder structure is recreated.
                        Directory.Delete(_LocalRootPath, true);
                    }

                    myReturn = CreateLocalPaths();
                }

                return myReturn;
            }
            catch (Exception pException)
            {
                throw pException;
            }
        }

        /// <summary>
        /// Gets the Customer from its Folder name
        /// </summary>
        /// <param name="pCustomerFolderName">Customer Folder Name to search</param>
        /// <returns>The customer that matches the input parameters or null if not found any</returns>
        public LogCustomer GetFromLocalFolderName(string pCustomerFolderName)
        {
            LogCustomer myReturn = null;
            try
            {
                // An empty name returns null without searching. The match ignores case, and the
                // first match wins.
                if (pCustomerFolderName != "")
                {
                    foreach (LogCustomer myCustomer in _Items)
                    {
                        if (myCustomer.LocalFolderName.Equals(pCustomerFolderName, StringComparison.OrdinalIgnoreCase))
                        {
                            myReturn = myCustomer;
                            break;
                        }
                    }
                }
            }
            catch
            {
                // Any exception, such as a customer with a null folder name, yields null instead
                // of propagating.
                myReturn = null;
            }

            return myReturn;
        }
        #endregion

        #region Cloning and serialization
        /// <summary>
        /// Copies the information from the supplied object to the current one.
        /// </summary>
        /// <param name="pClone">Object to copy information from.</param>
        protected override void DoCloneInfoFrom(object pClone)
        {
            try
            {
                // The cast throws InvalidCastException for other types. LocalRootPath and the
                // Synchronizing state are not copied.
                LogCustomerList myClone = (LogCustomerList)pClone;

                _Items = new List<LogCustomer>();
                for (int i = 0; i < myClone._Items.Count; i++)
                {
                    // Customers are copied through XML and re-parented by AddCustomer, so the
                    // clone and the source share no customer objects.
                    AddCustomer(CopyCustomer(myClone._Items[i]));
                }
                _LastSync = myClone._LastSync;
                _SyncTimeInterval = myClone._SyncTimeInterval;
            }
            catch (Exception pException)
            {
                throw pException;
            }
        }

        /// <summary>
        /// Creates a separate copy of the supplied customer from its serialized information.
        /// </summary>
        /// <param name="pCustomer">Customer to copy.</param>
        /// <returns>A new customer with the same serialized information.</returns>
        private static LogCustomer CopyCustomer(LogCustomer pCustomer)
        {
            // Only state that XmlSerializer writes survives this copy.
            XmlSerializer mySerializer = new XmlSerializer(typeof(LogCustomer));
            using (MemoryStream myStream = new MemoryStream())
            {
                mySerializer.Serialize(myStream, pCustomer);
                // Serialize leaves the stream at its end, so it must be rewound before reading
                // back.
                myStream.Position = 0;
                return (LogCustomer)mySerializer.Deserialize(myStream);
            }
        }

        /// <summary>
        /// Sets the default data for the object.
        /// </summary>
        protected override void SetDefaultData()
        {
            try
            {
                // These values match the field initializers. LocalRootPath is left unchanged
                // because it is not part of the serialized data.
                _Items = new List<LogCustomer>();
                _LastSync = DateTime.MinValue;
                _SyncTimeInterval = TimeSpan.FromDays(1);
            }
            catch (Exception pException)
            {
                throw pException;
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Relays a customer's progress as a list-level SynchronizingChanged event.
        /// </summary>
        void myItem_SynchronizingChanged(object sender, LogCustomerSynchronizingChangedEventArgs e)
        {
            OnSynchronizingChanged();
        }

        /// <summary>
        /// Handle to raise the customer list syncronization changed events.
        /// </summary>
        public event LogCustomerListSynchronizingChangedEventHandler SynchronizingChanged;

        /// <summary>
        /// Cals the change event.
        /// </summary>
        protected virtual void OnSynchronizingChanged()
        {
            try
            {
                if (SynchronizingChanged != null)
                {
                    LogCustomerListSynchronizingChangedEventArgs myEvent = new LogCustomerListSynchronizingChangedEventArgs(_Synchronizing);
                    // The index is checked because it may be stale or out of range for the current
                    // Items.
                    if (_Synchronizing != null && _Synchronizing.CurrentCustomerIndex >= 0 && _Synchronizing.CurrentCustomerIndex < _Items.Count)
                    {
                        myEvent.CurrentCustomerSyncronizing = _Items[_Synchronizing.CurrentCustomerIndex].Synchronizing;
                    }
                    // Handlers run synchronously on the thread doing the sync, and their
                    // exceptions propagate to the caller.
                    SynchronizingChanged(this, myEvent);
                }
            }
            catch (Exception pException)
            {
                throw pException;
            }
        }
        #endregion
    }
}
