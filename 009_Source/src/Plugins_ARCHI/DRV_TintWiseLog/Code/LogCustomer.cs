/*
 * Describes one log source, named either by customer or by dispenser type and serial number, and
 * mirrors its web folder into a local folder. Synchronize lists the remote folder through
 * WebFileManager and takes the .txt files whose names are exactly 28 characters long. It downloads
 * each one under a temporary name, renames it locally and then deletes it from the server.
 * Progress is reported by updating a LogCustomerSynchronizing object and raising
 * SynchronizingChanged. Empty folder names fall back to GetDefaultFolderName, and the Xml*
 * properties expose the raw fields so XML keeps an empty string for a default. ExportForTintWise
 * writes a LogTintWiseProcessingSettings file that points at this customer's web folder.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Net;
using SelbeBex;
using SelbeBex.Statics;
using SelbeBex.BaseClasses;
using System.Security.Cryptography;
using HERO_License.SoftwareLicenses;
using System.Windows.Forms;

namespace EvsaBex
{
    public class LogCustomer : object
    {
        /// <summary>
        /// Progress record of the latest Synchronize call, read through Synchronizing. It is null
        /// until the first call and is replaced at the start of each call.
        /// </summary>
        LogCustomerSynchronizing _Synchronizing;
        /// <summary>
        /// Raised synchronously by OnSynchronizingChanged while Synchronize moves through its
        /// customer and file statuses; handlers receive the current _Synchronizing.
        /// </summary>
        public event LogCustomerSynchronizingChangedEventHendler SynchronizingChanged;

        string _CustomerName = "";
        string _CustomerInformation = "";

        /// <summary>
        /// An empty value means "use GetDefaultFolderName". WebFolderName and LocalFolderName
        /// resolve that default, while XmlWebFolderName and XmlLocalFolderName pass the raw value
        /// through.
        /// </summary>
        string _WebFolderName = "";
        string _LocalFolderName = "";

        E_TintWisePosSubID _DispenserType = E_TintWisePosSubID.TW_ARCHI;
        string _DispenserSerialNumber = "";

        /// <summary>
        /// DateTime.MinValue means never synchronized. Synchronize moves it only when a run ends
        /// Ok.
        /// </summary>
        DateTime _LastSync = DateTime.MinValue;
        /// <summary>
        /// Defaults to one day. It is serialized as minutes through ProcessTimeIntervalMinutes and
        /// passed into the settings file by the two-argument ExportForTintWise.
        /// </summary>
        TimeSpan _ProcessTimeInterval = TimeSpan.FromDays(1);

        LogCustomerList _Parent;
        

        /// <summary>
        /// Public parameterless constructor, as XmlSerializer requires. Every field keeps its
        /// declared default: dispenser type TW_ARCHI, and empty names and serial.
        /// </summary>
        public LogCustomer()
        {
        }

        /// <summary>
        /// Stores the name exactly as given, without the trimming and default-name check that the
        /// CustomerName setter applies.
        /// </summary>
        public LogCustomer(string pCustomerName)
            :this()
        {
            _CustomerName = pCustomerName;
        }

        /// <summary>
        /// With a non-empty serial, GetDefaultFolderName builds names from type and serial. For
        /// example, type TW_ARCHI with serial 12345 gives TW_ARCHI_12345.
        /// </summary>
        public LogCustomer(E_TintWisePosSubID pDispenserType, string pDispenserSerialNumber)
        {
            _DispenserType = pDispenserType;
            _DispenserSerialNumber = pDispenserSerialNumber;
        }

        /// <summary>
        /// Kept out of XML, so after deserialization it stays null until the owner sets it.
        /// </summary>
        [XmlIgnore()]
        public LogCustomerList Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        [XmlIgnore()]
        public LogCustomerSynchronizing Synchronizing
        {
            get { return _Synchronizing; }
        }
        
        /// <summary>
        /// CustomerInformation is ignored in compare equals
        /// </summary>
        public string CustomerName
        {
            //we change the value for uniformity reasons
            get
            {
                // An empty stored name resolves to the default folder name. With no serial and no
                // stored name, that default is itself an empty string.
                if (_CustomerName == "")
                {
                    return GetDefaultFolderName();
                }
                else
                {
                    return _CustomerName;
                }
            }
            set
            {
                // Trim runs first, so a null value throws. A value equal to the current default,
                // ignoring case, is stored as empty so the name keeps following the dispenser type
                // and serial.
                value = value.Trim();
                //in the case one passes the default folder value we specify
                //an empty string inXml CustomerName to specify the defaults
                if (value.Equals(
                    GetDefaultFolderName(),
                    StringComparison.OrdinalIgnoreCase))
                {
                    _CustomerName = "";
                }
                else
                {
                    _CustomerName = value;
                }
            }
        }

        [XmlIgnore()]
        public string CustomerInformation
        {
            get { return _CustomerInformation; }
            set { _CustomerInformation = value; }
        }

        /// <summary>
        /// for data grid view
        /// </summary>
        public string[] CustomerInformationLines
        {
            // Splits on CRLF and drops empty entries, so blank lines do not round-trip. For
            // example, the setter stores {"a", "", "b"} as "a\r\n\r\nb", but it reads back as
            // {"a", "b"}.
            get
            {
                return _CustomerInformation.Split(
                    new string[] { "\r\n" },
                    StringSplitOptions.RemoveEmptyEntries);
            }
            set
            {
                // The text is rebuilt from scratch on every set; a null array leaves it empty.
                _CustomerInformation = "";
                if (value != null)
                {
                    for (int l = 0; l < value.Length; l++)
                    {
                        // A separator is added only once the text is non-empty, so leading empty
                        // lines vanish: {"", "b"} becomes just "b".
                        if (_CustomerInformation != "")
                        { _CustomerInformation += "\r\n"; }
                        _CustomerInformation += value[l];
                    }
                }
            }
        }

       /// <summary>
       /// Refers only to the type of the log file
       /// </summary>
        public E_TintWisePosSubID DispenserType
        {
            get 
            {
                return _DispenserType;
            }
            set { _DispenserType = value; }
        }

        /// <summary>
        /// Refers only to the log file
        /// </summary>
        public string DispenserSerialNumber
        {
            get 
            {
                return _DispenserSerialNumber;
            }
            set
            {
                // Trimmed before storing, so a null serial throws. The trimmed value alone decides
                // whether GetDefaultFolderName uses the type-and-serial form.
                value = value.Trim();
                _DispenserSerialNumber = value;
            }
        }

        /// <summary>
        /// used only to set the local file name
        /// </summary>
        [XmlIgnore()]
        public string WebFolderName
        {
            get
            { 
                //we change the value for uniformity reasons
                if (_WebFolderName == "")
                {
                    return GetDefaultFolderName();
                }
                else
                {
                    return _WebFolderName;
                }
            }
            set
            {
                // When no serial is set, the default is the stored customer name. Setting the web
                // folder to that name in any case stores empty, so the folder keeps following the
                // customer name.
                value = value.Trim();
                //in the case one passes the default folder value we specify
                //an empty string in Xml CustomerName to specify the defaults
                if (value.Equals(
                    GetDefaultFolderName(), 
                    StringComparison.OrdinalIgnoreCase))
                {
                    _WebFolderName = "";
                }
                else
                {
                    _WebFolderName = value;
                }
            }
        }

        /// <summary>
        /// Raw field for XML, where empty means default. No trimming or default resolution happens,
        /// so loading sets the field exactly as written.
        /// </summary>
        public string XmlWebFolderName
        {
            get
            {
                return _WebFolderName;
            }
            set
            {
                _WebFolderName = value;
            }
        }

        [XmlIgnore()]
        public string LocalFolderName
        {
            get
            {
                //we change the value for uniformity reasons
                if (_LocalFolderName == "")
                {
                    return GetDefaultFolderName();
                }
                else
                {
                    return _LocalFolderName;
                }
            }
            set
            {
                value = value.Trim();
                //in the case one passes the default folder value we specify
                //an empty string in Xml CustomerName to specify the defaults
                if (value.Equals(
                    GetDefaultFolderName(),
                    StringComparison.OrdinalIgnoreCase))
                {
                    _LocalFolderName = "";
                }
                else
                {
                    _LocalFolderName = value;
                }
            }
        }

        /// <summary>
        /// Raw counterpart of LocalFolderName for XML, following the same rule as XmlWebFolderName.
        /// </summary>
        public string XmlLocalFolderName
        {
            get
            {
                return _LocalFolderName;
            }
            set
            {
                _LocalFolderName = value;
            }
        }

        public DateTime LastSync
        {
            get { return _LastSync; }
            set { _LastSync = value; }
        }

        [XmlIgnore()]
        public TimeSpan ProcessTimeInterval
        {
            get
            { return _ProcessTimeInterval; }
            set
            { _ProcessTimeInterval = value; }
        }

        /// <summary>
        /// XML form of the interval, since the TimeSpan property is XmlIgnored. One day reads as
        /// 1440, and setting 90 gives 1 h 30 min. Values beyond TimeSpan's range make FromMinutes
        /// throw, and the exception is rethrown.
        /// </summary>
        public double ProcessTimeIntervalMinutes
        {
            get
            {
                try
                { return _ProcessTimeInterval.TotalMinutes; }
                catch (Exception Ex)
                { throw Ex; }
            }
            set
            {
                try
                { _ProcessTimeInterval = TimeSpan.FromMinutes(value); }
                catch (Exception Ex)
                { throw Ex; }
            }
        }

        /// <summary>
        /// Only sets a flag, so a download already in progress finishes. Synchronize checks the
        /// flag before listing, before each file and at the end. Nothing happens if no run exists
        /// or the last one already ended Ok, NotComplete or Failed.
        /// </summary>
        public void AbortSync()
        {
            //we don't abort immediately but we set the abort flag
            try
            {
                if (
                    (_Synchronizing != null)
                    &&
                    (_Synchronizing.Status != E_SyncCustomerStatus.Ok)
                    &&
                    (_Synchronizing.Status != E_SyncCustomerStatus.NotComplete)
                    &&
                    (_Synchronizing.Status != E_SyncCustomerStatus.Failed)
                    )
                {
                    _Synchronizing.Aborted = true;
                }
            }
            catch (Exception Ex)
            { throw Ex; }
        }

        /// <summary>
        /// Returns true only when every attempted download succeeded and no exception escaped; a
        /// failed server delete does not make it false. An empty web address or local root ends as
        /// Failed. A download failure or an abort ends as NotComplete, and any uncaught exception
        /// ends as Failed.
        /// </summary>
        public bool Synchronize(WebFileManager pRootWebFileManager, string pLocalRootPath)
        {
            bool ret = false;
            try
            {
                string webAddress = pRootWebFileManager.WebAddress;
                string localFullFolderPath = "";

                // A fresh progress object per run, so nothing from an earlier run carries over,
                // including its Aborted flag.
                _Synchronizing = new LogCustomerSynchronizing();

                _Synchronizing.Status = E_SyncCustomerStatus.Started;
                OnSynchronizingChanged();

                if ((webAddress != "")&&(pLocalRootPath != ""))
                {
                    // The local target is the local root combined with LocalFolderName, which
                    // falls back to the default name and is created if missing.
                    localFullFolderPath = Path.Combine(pLocalRootPath, LocalFolderName);
                    if (!Directory.Exists(localFullFolderPath))
                    {
                        Directory.CreateDirectory(localFullFolderPath);
                    }

                    // The remote folder is the root plus WebFolderName. For example, root "logs"
                    // becomes "logs/TW_ARCHI_12345".
                    webAddress = GetCustomerFullFolderName(webAddress);                    

                    WebFileManager fileManager = new WebFileManager(
                        webAddress, pRootWebFileManager.UserName, pRootWebFileManager.Password);

                    if (!_Synchronizing.Aborted)
                    {
                        //Get file list in web
                        List<string> fileList = new List<string>();
                        try
                        {
                            _Synchronizing.Status = E_SyncCustomerStatus.GettingFileList;
                            OnSynchronizingChanged();
                            string[] webList = fileManager.GetDirectoryList();
                            for (int i = 0; i < webList.Length; i++)
                            {
                                // Only .txt names exactly 28 characters long are taken; every
                                // other entry in the listing is ignored.
                                if ((webList[i].Length == 28)
                                     && (webList[i].EndsWith(".txt", StringComparison.OrdinalIgnoreCase)))
                                { fileList.Add(webList[i]); }
                            }
                        }
                        catch
                        {
                            // A listing failure is treated like an empty folder, so the run ends
                            // Ok with nothing synchronized and LastSync is updated.
                            fileList = new List<string>();
                        }

                        if (fileList.Count > 0)
                        {
                            // Fills _Synchronizing.Files from these names; the loop below works on
                            // that list.
                            _Synchronizing.GetFileArray(fileList);

                            //synchronize
                            _Synchronizing.Status = E_SyncCustomerStatus.SynchronizingFiles;
                            // Starts true and is cleared by any file that fails, but the loop
                            // still goes on to the remaining files.
                            ret = true;
                            for (int f = 0; 
                                (f < _Synchronizing.Files.Count)&&(!_Synchronizing.Aborted); f++ )
                            {
                                SyncFile file = _Synchronizing.Files[f];
                                _Synchronizing.CurrentFileIndex = f;
                                file.Status = E_SyncFileStatus.Started;
                                OnSynchronizingChanged();
                                // A file that already exists locally under its final name skips
                                // the download and goes straight to removal from the web folder.
                                try
                                {
                                    //1. Download file

                                    if (!File.Exists(
                                        Path.Combine(localFullFolderPath, file.FileName)))
                                    {
                                        // A temp file left by an earlier interrupted run is
                                        // deleted first; if that delete fails, the download still
                                        // proceeds.
                                        if(File.Exists(
                                            Path.Combine(localFullFolderPath, file.TempFileName)))
                                        { 
                                            try
                                            {File.Delete(Path.Combine(localFullFolderPath,
                                                file.TempFileName));}
                                            catch
                                            { }
                                        }
                                            
                                        file.Status = E_SyncFileStatus.DownloadingTemp;
                                        OnSynchronizingChanged();

                                        // Downloading to the temp name and renaming afterwards
                                        // means a final-name file appears locally only once a
                                        // download has completed.
                                        fileManager.DownloadFile(
                                            file.FileName, localFullFolderPath, file.TempFileName);

                                        file.Status = E_SyncFileStatus.RenamingTemp;
                                        OnSynchronizingChanged();
                                        File.Move(
                                            Path.Combine(localFullFolderPath, file.TempFileName),
                                            Path.Combine(localFullFolderPath, file.FileName)
                                            );
                                    }
                                    

                                    //2. Remove from web folder
                                    try
                                    {
                                        file.Status = E_SyncFileStatus.RemovingFromWeb;
                                        OnSynchronizingChanged();
                                        // Server removal happens only after the local copy exists.
                                        // If it throws or the reply is not FileActionOK, the file
                                        // is marked FileOkNotRemovedFromWeb and ret is left
                                        // unchanged. The next run then finds the local copy and
                                        // only retries the removal.
                                        FtpWebResponse response = fileManager.RemoveFile(file.FileName);

                                        if (response.StatusCode
                                            == FtpStatusCode.FileActionOK)
                                        {
                                            file.Status = E_SyncFileStatus.FileOk;
                                            OnSynchronizingChanged();
                                        }
                                        else
                                        {
                                            file.Status = E_SyncFileStatus.FileOkNotRemovedFromWeb;
                                            OnSynchronizingChanged();
                                        }
                                    }
                                    catch 
                                    {
                                        file.Status = E_SyncFileStatus.FileOkNotRemovedFromWeb;
                                        OnSynchronizingChanged();
                                    }
                                }
                                catch
                                {
                                    // A download or rename failure marks only this file as Failed
                                    // and clears ret; the loop continues with the next file.
                                    ret = false;
                                    file.Status = E_SyncFileStatus.Failed;
                                    OnSynchronizingChanged();
                                }
                            }
                        }
                        else
				        {
                            //nothing to Sync, skypping
                            ret = true;
				        }
                    }                    

                    // LastSync moves only on a complete, non-aborted run; anything else reports
                    // NotComplete.
                    if ( (ret) && (!_Synchronizing.Aborted))
                    {   
                        _LastSync = DateTime.Now;
                        _Synchronizing.Status = E_SyncCustomerStatus.Ok;
                        OnSynchronizingChanged();
                    }
                    else
                    {
                        _Synchronizing.Status = E_SyncCustomerStatus.NotComplete;
                        OnSynchronizingChanged();
                    }                       
                    
                }
                else
                {
                    // A missing web address or local root fails the run before any folder or file
                    // is touched.
                    _Synchronizing.Status = E_SyncCustomerStatus.Failed;
                    OnSynchronizingChanged();
                }
            }
            catch
            {
                _Synchronizing.Status = E_SyncCustomerStatus.Failed;
                OnSynchronizingChanged();
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Convenience overload that builds a WebFileManager from raw credentials. Any exception,
        /// including one from that constructor, returns false.
        /// </summary>
        public bool Synchronize(string pRootWebAddress, 
         string pUserName, string pPassword, string pLocalRootPath)
        {
            bool ret = false;
            try
            {
                ret = Synchronize(
                    new WebFileManager(pRootWebAddress, pUserName, pPassword),
                    pLocalRootPath);
            }
            catch
            {
                ret = false;
            }
            return ret;
        }
               

        /// <summary>
        /// gets the default value for web and local folders
        /// </summary>
        /// <returns></returns>
        public string GetDefaultFolderName()
        {
            try
            {
                // A non-empty serial wins and gives type_serial, such as TW_ARCHI_12345. Otherwise
                // the raw customer name is returned, which may be empty.
                string ret = "";
                //criteria
                if (_DispenserSerialNumber != "")
                {
                    //TintWise Pos or Control
                    ret = _DispenserType.ToString() + "_" + _DispenserSerialNumber;
                }
                else            
                {
                    //CustomerName
                    ret = _CustomerName;
                }

                return ret;
            }
            catch (Exception Ex)
            { throw Ex; }
        }

        /// <summary>
        /// Uses this customer's own ProcessTimeInterval.
        /// </summary>
        public bool ExportForTintWise(string pXmlFullPath,
            WebFileManager pRootWebFileManager)
        {
            return ExportForTintWise(pXmlFullPath, pRootWebFileManager,
                ProcessTimeInterval);
        }

        public bool ExportForTintWise(string pXmlFullPath,
             WebFileManager pRootWebFileManager, 
             TimeSpan pProcessTimeInterval)
        {
            bool ret = false;
            try
            {
                // The settings get the root credentials but use this customer's full folder as
                // WebAddress. LogTintWiseProcessing.UploadFolder uses Settings.WebAddress as
                // given, so it targets this folder. Returns whatever Save reports, or false on any
                // exception.
                LogTintWiseProcessingSettings settings =
                    new LogTintWiseProcessingSettings();
                settings.XmlFullFileName = pXmlFullPath;
                settings.UserName = pRootWebFileManager.UserName;
                settings.WebAddress = GetCustomerFullFolderName(
                    pRootWebFileManager.WebAddress);
                settings.Password = pRootWebFileManager.Password;
                settings.ProcessTimeInterval = pProcessTimeInterval;
                settings.Customer = this;
                ret = settings.Save();
            }
            catch
            {
                ret = false;
            }
            return ret;
        }

        public string GetCustomerFullFolderName(string pRootWebAddress)
        {
            try
            {
                // Adds a slash only when the root ends in neither / nor \, so "logs" and "logs/"
                // both give "logs/TW_ARCHI_12345". An empty root throws, because the
                // last-character index would be -1.
                string ret = pRootWebAddress;
                //Check if "/" or "\" is at the end of pWebAddress
                if ((ret[ret.Length - 1] != '/') &&
                    (ret[ret.Length - 1] != '\\'))
                {
                    ret = ret + "/";
                }
                ret += WebFolderName;
                return ret;
            }
            catch (Exception Ex)
            { throw Ex; }
        }
                
        /// <summary>
        /// Handlers run on the calling thread before Synchronize continues. Their exceptions are
        /// rethrown into whichever Synchronize catch block surrounds the call.
        /// </summary>
        protected virtual void OnSynchronizingChanged()
        {
            try
            {
                if (SynchronizingChanged != null)
                { SynchronizingChanged(this, 
                    new LogCustomerSynchronizingChangedEventArgs(_Synchronizing)); }
            }
            catch (Exception Ex)
            { throw Ex; }
        }
               
    }
}
