#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.IO;
using System.Diagnostics;

using SelbeBex;
using SelbeBex.Statics;
using EvsaBex;

#endregion

namespace HERO_UpgradeUtilities
{
    #region Enumerations

    /// <summary>
    /// Possible status of download upgrade
    /// </summary>
    public enum E_DownloadUpdateStatus
    {
        /// <summary>
        /// Unknown is 0 and is the default status. Every failure path in the downloader returns to
        /// it.
        /// </summary>
        Unknown,
        GettingInfo,
        InfoFileReady,
        UpdateAvailable,
        DownloadingUpdateFile,
        DownloadUpdateFileComplete,
        UnzippingUpdateFile,
        UpdateSetupReady,
        InstallingUpdate,
        UpToDate,
        ProcessClosingRequired,
        //Nomi usati da DravoVo (005): stessi valori
        None = Unknown,
        Checking = GettingInfo,
        Checked = UpToDate,
        Downloading = DownloadingUpdateFile,
        Downloaded = UpdateSetupReady,
        Closing = ProcessClosingRequired
    }

    /// <summary>
    /// Possible status of upload upgrade
    /// </summary>
    public enum E_UploadUpdateStatus
    {
        Unknown,
        ZippingUpdateFile,
        UploadingUpdateFile,
        UploadUpdateFileComplete,
        CreatingInfoFile,
        InfoFileCreated,
        UploadingInfoFile,
        UploadComplete
    }

    /// <summary>
    /// Download update mode
    /// </summary>
    public enum E_DownloadingUpdateMode
    {
        AskBeforeDownload,
        AskBeforeInstall,
        Automatic
    }

    /// <summary>
    /// Possible updates downloads requests
    /// </summary>
    public enum E_UpdateDownloadManagerRequest
    {
        DownloadUpdateRequest,
        InstallUpdateRequest,
        Unknown,
        //Nomi usati da DravoVo (005): stessi valori
        AskIfToDownload = DownloadUpdateRequest,
        AskIfToInstall = InstallUpdateRequest,
        AskIfToMakeABackup = Unknown
    }

    /// <summary>
    /// Possible updates requests reply
    /// </summary>
    public enum E_UpdateRequestReply
    {
        /// <summary>
        /// Undo is 0, so a default or unset reply reads as Undo, which is also No.
        /// </summary>
        Undo,//No reply
        Ok,
        RemindMeLater,
        RemindMeTomorrow,
        //Nomi usati da DravoVo (005): stessi valori
        Yes = Ok,
        No = Undo,
        RemindLater = RemindMeLater,
        RemindTomorrow = RemindMeTomorrow
    }

    /// <summary>
    /// Check for updates mode
    /// </summary>
    public enum E_CheckForUpdateMode
    {
        Manual,
        StartUp,
        Scheduled
    }

    #endregion
    
    #region Event Handlers

    public delegate void DownloadUpdateStatusChangedEventHandler(object sender, DownloadUpdateStatusChangedEventArgs e);

    public delegate void DownloadUpdatePasswordRequiredEventHandler(object sender, DownloadUpdatePasswordRequiredEventArgs e);

    public delegate void UpdateDownloadManagerRequestEventHandler(object sender, UpdateDownloadManagerRequestEventArgs e);

    public delegate void UploadUpdateStatusChangedEventHandler(object sender, UploadUpdateStatusChangedEventArgs e);

    #endregion
    
    #region Classes

    /// <summary>
    /// Download upgrade
    /// </summary>
    public class UpgradeDownloader : UpgradeBaseClass
    {

        #region Fields

        E_DownloadUpdateStatus _UpdateStatus = E_DownloadUpdateStatus.Unknown;
        FileVersion _CurrentFileVersion = new FileVersion();

        #endregion
        
        #region Events

        public event DownloadUpdateStatusChangedEventHandler UpdateStatusChanged;
        public event DownloadUpdatePasswordRequiredEventHandler PasswordRequired;

        #endregion

        #region Constructors
        
        public UpgradeDownloader()
            : base()
        {
        }

        #endregion
        
        #region Internal Delegate

        /// <summary>
        /// Change update status
        /// </summary>
        /// <param name="pNewStatus">New status</param>
        private void ChangeStatus(E_DownloadUpdateStatus pNewStatus)
        {
            try
            {
                // PreviousStatus is captured before the field changes. The field is updated before
                // the event, so handlers reading UpdateStatus see the new value. The event is
                // raised even when the status does not change.
                DownloadUpdateStatusChangedEventArgs e = new DownloadUpdateStatusChangedEventArgs();

                e.PreviousStatus = _UpdateStatus;
                e.CurrentStatus = pNewStatus;

                _UpdateStatus = pNewStatus;

                OnUpdateStatusChanged(e);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Current download upgrade status
        /// </summary>
        public E_DownloadUpdateStatus UpdateStatus
        {
            get { return _UpdateStatus; }
            // Assigning here bypasses ChangeStatus, so no UpdateStatusChanged event is raised.
            set { _UpdateStatus = value; }
        }

        /// <summary>
        /// Current file version
        /// </summary>
        public FileVersion CurrentFileVersion
        {
            get { return _CurrentFileVersion; }
            set { _CurrentFileVersion = value; }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Download info file for verification of available updates
        /// </summary>
        /// <returns>True if successfully operated, False is Failed</returns>
        public bool DownloadInfoFile()
        {
            bool functionReturnValue = false;
            try
            {
                ChangeStatus(E_DownloadUpdateStatus.GettingInfo);

                CreateTempPath();

                // Both branches write the same file, _TempPath plus _InfoFileName, which
                // CheckInfoFile reads. The first passes a file name and a target folder, the
                // second a full URI and a full target path.
                if (!_InfoUseDirectLink)
                {
                    _InfoWFM.DownloadFile(_InfoFileName, _TempPath);
                }
                else
                {
                    _InfoWFM.DownloadFile(new Uri(_InfoDirectLink), Path.Combine(_TempPath, _InfoFileName));
                }

                ChangeStatus(E_DownloadUpdateStatus.InfoFileReady);

                functionReturnValue = true;
            }
            catch
            {
                // Download errors are not propagated. The caller sees only false and the Unknown
                // status.
                functionReturnValue = false;
                ChangeStatus(E_DownloadUpdateStatus.Unknown);
            }
            return functionReturnValue;
        }

        /// <summary>
        /// Check version information of downloaded info file.
        /// If downloaded version is upper than current version, update available (_UpdateStatus = E_DownloadUpdateStatus.UpdateAvailable) else no update available (_UpdateStatus = E_DownloadUpdateStatus.UpToDate).
        /// If any error occurs, _UpdateStatus = E_DownloadUpdateStatus.Unknown
        /// </summary>
        /// <returns>True if successfully operated, False is Failed</returns>
        public bool CheckInfoFile()
        {
            bool functionReturnValue = false;
            try
            {
                // Starts as true so that the parsing block still runs when the info file is
                // already ready and no download happens.
                functionReturnValue = true;

                string checkPassword = "";

                // The downloaded info file is reused only straight after DownloadInfoFile. Any
                // other status, including UpToDate from an earlier check, downloads it again.
                if (_UpdateStatus != E_DownloadUpdateStatus.InfoFileReady)
                {
                    functionReturnValue = DownloadInfoFile();
                }

                //Get next version fileversion
                if (functionReturnValue)
                {
                    string currentInfoFile = Path.Combine(_TempPath, _InfoFileName);
                    _UpdateFileVersion = new FileVersion();
                    // Missing keys fall back to "0". A non-numeric value makes int.Parse throw,
                    // which the catch turns into Unknown and a false return.
                    _UpdateFileVersion.MajorPart = int.Parse(INIFile.ReadINIValue(currentInfoFile, _SectionName, "Major", "0"));
                    _UpdateFileVersion.MinorPart = int.Parse(INIFile.ReadINIValue(currentInfoFile, _SectionName, "Minor", "0"));
                    _UpdateFileVersion.PrivatePart = int.Parse(INIFile.ReadINIValue(currentInfoFile, _SectionName, "Private", "0"));
                    // Any nonzero integer counts as true.
                    _IsCrypted = int.Parse(INIFile.ReadINIValue(currentInfoFile, _SectionName, "IsCrypted", "0")) != 0;
                    _UpdateWFM.WebAddress = INIFile.ReadINIValue(currentInfoFile, _SectionName, "WebAddress", "");
                    _UpdateWFM.UserName = INIFile.ReadINIValue(currentInfoFile, _SectionName, "UserName", "");
                    _UpdateWFM.Password = INIFile.ReadINIValue(currentInfoFile, _SectionName, "Password", "");
                    _UpdateFileName = INIFile.ReadINIValue(currentInfoFile, _SectionName, "FileName", "");
                    _UpdateDirectLink = INIFile.ReadINIValue(currentInfoFile, _SectionName, "UpdateDirectLink", "");
                    _UpdateUseDirectLink = int.Parse(INIFile.ReadINIValue(currentInfoFile, _SectionName, "UpdateUseDirectLink", "0")) != 0;
                    _SetupFileName = INIFile.ReadINIValue(currentInfoFile, _SectionName, "SetupFileName", "");
                    checkPassword = INIFile.ReadINIValue(currentInfoFile, _SectionName, "UserPassword", "");
                    int readInfoCount = int.Parse(INIFile.ReadINIValue(currentInfoFile, _SectionName, "UpdateInformationCount", "0"));

                    _UpdateInformation = new List<string>();
                    for (int i = 0; i < readInfoCount; i++)
                    {
                        _UpdateInformation.Add(INIFile.ReadINIValue(currentInfoFile, _SectionName, "UpdateInformation_" + i.ToString(), ""));
                    }

                    // Only the string values are decrypted. Version parts, flags, IsUpdateZipped
                    // and UpdateInformationCount are read as plain integers even when IsCrypted is
                    // set.
                    if (_IsCrypted)
                    {
                        _UpdateWFM.WebAddress = StringCrypter.Decrypt(_UpdateWFM.WebAddress);
                        _UpdateWFM.UserName = StringCrypter.Decrypt(_UpdateWFM.UserName);
                        _UpdateWFM.Password = StringCrypter.Decrypt(_UpdateWFM.Password);

                        _UpdateFileName = StringCrypter.Decrypt(_UpdateFileName);
                        _UpdateDirectLink = StringCrypter.Decrypt(_UpdateDirectLink);
                        _SetupFileName = StringCrypter.Decrypt(_SetupFileName);


                        checkPassword = StringCrypter.Decrypt(checkPassword);

                        // There is one entry per UpdateInformationCount. A missing
                        // UpdateInformation_i key is still added as "" and goes through Decrypt
                        // too.
                        for (int i = 0; i < _UpdateInformation.Count; i++)
                        {
                            _UpdateInformation[i] = StringCrypter.Decrypt(_UpdateInformation[i]);
                        }
                    }

                    _IsUpdateZipped = int.Parse(INIFile.ReadINIValue(currentInfoFile, _SectionName, "IsUpdateZipped", "0")) != 0;

                    // This runs after decryption, so the fallback copies the decrypted update file
                    // name.
                    if (_SetupFileName == "" && !_IsUpdateZipped)
                    {
                        //file cannot be unzipped and setup file not specified
                        //use update file name as setup file name
                        _SetupFileName = _UpdateFileName;
                    }

                    //Check and Save Password
                    if (!_UserPassword.Equals(checkPassword, StringComparison.Ordinal) && checkPassword != "")
                    {
                        //New Password must be Saved
                        DownloadUpdatePasswordRequiredEventArgs e = new DownloadUpdatePasswordRequiredEventArgs();
                        // The expected password is handed to the handler, which decides whether to
                        // accept it by leaving Cancel false.
                        e.CheckPassword = checkPassword;
                        OnPasswordRequired(e);

                        //If user enter correct password, replace old with new.
                        if (!e.Cancel)
                        {
                            _UserPassword = checkPassword;
                            Save();
                        }
                    }
                    //Check Password
                    if (_UserPassword.Equals(checkPassword, StringComparison.Ordinal) || checkPassword == "")
                    {
                        // Equal versions count as up to date. Only MajorPart, MinorPart and
                        // PrivatePart of the update version come from the file, so those are the
                        // parts that can differ. For example, current 2.3 against update 2.4 gives
                        // UpdateAvailable.
                        if (_CurrentFileVersion >= _UpdateFileVersion)
                        {
                            ChangeStatus(E_DownloadUpdateStatus.UpToDate);
                        }
                        else
                        {
                            ChangeStatus(E_DownloadUpdateStatus.UpdateAvailable);
                        }
                    }
                    else
                    {
                        functionReturnValue = false;

                        ChangeStatus(E_DownloadUpdateStatus.Unknown);
                    }
                }

            }
            catch
            {
                ChangeStatus(E_DownloadUpdateStatus.Unknown);
                functionReturnValue = false;
            }
            return functionReturnValue;
        }

        /// <summary>
        /// Start Update
        /// </summary>
        /// <returns>True if the download was started, False otherwise</returns>
        public bool StartDownloadUpdate()
        {
            bool functionReturnValue = false;
            try
            {
                // In any other status this returns false and leaves the status as it was. A true
                // return means only that the download started. The result arrives in
                // Client_DownloadFileCompleted.
                if (_UpdateStatus == E_DownloadUpdateStatus.UpdateAvailable)
                {
                    // The status must be DownloadingUpdateFile before the asynchronous call
                    // starts, because Client_DownloadFileCompleted acts only in that status.
                    ChangeStatus(E_DownloadUpdateStatus.DownloadingUpdateFile);

                    CreateTempPath();
                    // The temp folder is cleared only after CreateTempPath has made sure it
                    // exists, and before the update file is written into it.
                    ClearTempFolder(true);

                    if (!_UpdateUseDirectLink)
                    {
                        _UpdateWFM.DownloadFileAsync(_UpdateFileName, _TempPath);
                    }
                    else
                    {
                        _UpdateWFM.DownloadFileAsync(new Uri(_UpdateDirectLink), Path.Combine(_TempPath, _UpdateFileName));
                    }

                    functionReturnValue = true;
                }
            }
            catch
            {
                ChangeStatus(E_DownloadUpdateStatus.Unknown);
                functionReturnValue = false;
            }
            return functionReturnValue;
        }
        
        public void Abort()
        {
            try
            {
                switch (_UpdateStatus)
                {
                    // Cancelling makes the completion handler see Cancelled and reset the status
                    // to UpdateAvailable. A ready setup is dropped to Unknown, so ExecuteUpgrade
                    // will refuse it. All other statuses are left untouched.
                    case E_DownloadUpdateStatus.DownloadingUpdateFile:
                        _UpdateWFM.Client.CancelAsync();
                        break;
                    case E_DownloadUpdateStatus.UpdateSetupReady:
                        ChangeStatus(E_DownloadUpdateStatus.Unknown);
                        break;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Start Upgrade of current application
        /// </summary>
        /// <returns>True if successfully operated, False is Failed</returns>
        public bool ExecuteUpgrade()
        {
            return ExecuteUpgrade("");
        }

        /// <summary>
        /// Start Upgrade of current application
        /// </summary>
        /// <param name="pUpdateCommandLine">Updater Command Line option</param>
        /// <returns>True if successfully operated, False is Failed</returns>
        public bool ExecuteUpgrade(string pUpdateCommandLine)
        {
            bool functionReturnValue = false;
            try
            {
                // This only installs from UpdateSetupReady. Otherwise it returns false without
                // changing the status.
                if (_UpdateStatus == E_DownloadUpdateStatus.UpdateSetupReady)
                {
                    ChangeStatus(E_DownloadUpdateStatus.InstallingUpdate);

                    Process p = new Process();
                    // With UseShellExecute false, the setup file must be directly executable. A
                    // document or file association will not start.
                    p.StartInfo = new ProcessStartInfo(Path.Combine(_TempPath, _SetupFileName));
                    p.StartInfo.UseShellExecute = false;
                    p.StartInfo.Arguments = pUpdateCommandLine;
                    functionReturnValue = p.Start();

                    if (functionReturnValue)
                    {
                        // This blocks the calling thread until the setup exits. Only exit code 0
                        // counts as success and gives UpToDate.
                        p.WaitForExit();
                        functionReturnValue = p.ExitCode == 0;
                    }

                    if (functionReturnValue)
                    {
                        ChangeStatus(E_DownloadUpdateStatus.UpToDate);
                    }
                    else
                    {
                        ChangeStatus(E_DownloadUpdateStatus.Unknown);
                    }
                }
            }
            catch
            {
                functionReturnValue = false;
                ChangeStatus(E_DownloadUpdateStatus.Unknown);
            }
            return functionReturnValue;
        }

        /// <summary>
        /// Start Upgrade of current application
        /// </summary>
        /// <param name="pCloseProcess">True if process of running application must be closed to complete upgrade process, False is not</param>
        /// <returns>True if successfully operated, False is Failed</returns>
        public bool ExecuteUpgrade(bool pCloseProcess)
        {
            return ExecuteUpgrade("", pCloseProcess);
        }

        /// <summary>
        /// Start Upgrade of current application
        /// </summary>
        /// <param name="pUpdateCommandLine">Updater Command Line option</param>
        /// <param name="pCloseProcess">True if process of running application must be closed to complete upgrade process, False is not</param>
        /// <returns>True if successfully operated, False is Failed</returns>
        public bool ExecuteUpgrade(string pUpdateCommandLine, bool pCloseProcess)
        {
            // Defaults are 1000 for the start waiting time and 5000 for the closing timeout.
            return ExecuteUpgrade(pUpdateCommandLine, pCloseProcess, 1000, 5000);
        }

        /// <summary>
        /// Start Upgrade of current application
        /// </summary>
        /// <param name="pCloseProcess">True if process of running application must be closed to complete upgrade process, False is not</param>
        /// <param name="pStartWaitingTime">(Only used if pCloseProcess = True) Request delay in [ms] before start installation for safe closing</param>
        /// <returns>True if successfully operated, False is Failed</returns>
        public bool ExecuteUpgrade(bool pCloseProcess, int pStartWaitingTime, int pWaitingProcessClosedTimeOut)
        {
            return ExecuteUpgrade("", pCloseProcess, pStartWaitingTime, pWaitingProcessClosedTimeOut);
        }

        /// <summary>
        /// Start Upgrade of current application
        /// </summary>
        /// <param name="pUpdateCommandLine">Updater Command Line option</param>
        /// <param name="pStartWaitingTime">(Only used if pCloseProcess = True) Request delay in [ms] before start installation for safe closing</param>
        /// <returns>True if successfully operated, False is Failed</returns>
        public bool ExecuteUpgrade(string pUpdateCommandLine, bool pCloseProcess, int pStartWaitingTime, int pWaitingProcessClosedTimeOut)
        {
            return ExecuteUpgrade(pUpdateCommandLine, "", pCloseProcess, pStartWaitingTime, pWaitingProcessClosedTimeOut);
        }

        /// <summary>
        /// Start Upgrade of current application
        /// </summary>
        /// <param name="pUpdateCommandLine">Updater Command Line option</param>
        /// <param name="pStartWaitingTime">(Only used if pCloseProcess = True) Request delay in [ms] before start installation for safe closing</param>
        /// <returns>True if successfully operated, False is Failed</returns>
        public bool ExecuteUpgrade(string pUpdateCommandLine, string pSenderCommandLine, bool pCloseProcess, int pStartWaitingTime, int pWaitingProcessClosedTimeOut)
        {
            bool functionReturnValue = false;
            try
            {
                // When false, pSenderCommandLine, pStartWaitingTime and
                // pWaitingProcessClosedTimeOut are ignored, and the setup runs in-process through
                // the blocking overload.
                if (pCloseProcess)
                {
                    if (_UpdateStatus == E_DownloadUpdateStatus.UpdateSetupReady)
                    {
                        ChangeStatus(E_DownloadUpdateStatus.InstallingUpdate);

                        Process currentProcess = Process.GetCurrentProcess();

                        // A relative FileInfo resolves against the current working directory, not
                        // the folder of the executable.
                        FileInfo fi = new FileInfo("HERO_UpgradeLauncher.exe");

                        // Overwriting replaces any copy left by an earlier run. The launcher is
                        // then started from this temp copy.
                        File.Copy(Path.Combine(fi.DirectoryName, fi.Name), Path.Combine(_TempPath, fi.Name), true);

                        // The launcher arguments are key:value pairs separated by single spaces,
                        // with text values in double quotes. For example: WaitingTime:1000
                        // WaitingProcess:"App" WaitingTimeOut:5000 UpgradeFile:"...". No escaping
                        // is applied, so values must not contain a double quote.
                        string upgradeArguments = "";

                        upgradeArguments += "WaitingTime:" + pStartWaitingTime.ToString();
                        upgradeArguments += " ";

                        upgradeArguments += "WaitingProcess:\"" + currentProcess.ProcessName + "\"";
                        upgradeArguments += " ";

                        upgradeArguments += "WaitingTimeOut:" + pWaitingProcessClosedTimeOut.ToString();
                        upgradeArguments += " ";

                        upgradeArguments += "UpgradeFile:\"" + Path.Combine(_TempPath, _SetupFileName) + "\"";
                        upgradeArguments += " ";

                        upgradeArguments += "UpgradeArguments:\"" + pUpdateCommandLine + "\"";
                        upgradeArguments += " ";

                        string currentFilename = currentProcess.MainModule.FileName;
                        //Mono: MainModule è l'interprete mono, il programma è l'assembly d'ingresso
                        if (System.Reflection.Assembly.GetEntryAssembly() != null) { currentFilename = System.Reflection.Assembly.GetEntryAssembly().Location; }
                        // Maps a hosting-process path to the real executable. For example,
                        // App.vshost.exe becomes App.exe.
                        currentFilename = currentFilename.Replace(".vshost", "");

                        upgradeArguments += "SenderFile:\"" + currentFilename + "\"";
                        upgradeArguments += " ";

                        upgradeArguments += "SenderArguments:\"" + pSenderCommandLine + "\"";

                        Process p = new Process();
                        p.StartInfo = new ProcessStartInfo(Path.Combine(_TempPath, fi.Name));
                        p.StartInfo.UseShellExecute = false;
                        p.StartInfo.Arguments = upgradeArguments;
                        // The launcher is not waited for, and the setup path is only passed to it
                        // as an argument. ProcessClosingRequired is set even when Start returns
                        // false.
                        functionReturnValue = p.Start();

                        ChangeStatus(E_DownloadUpdateStatus.ProcessClosingRequired);
                    }
                }
                else
                {
                    functionReturnValue = ExecuteUpgrade(pUpdateCommandLine);
                }
            }
            catch
            {
                functionReturnValue = false;
                ChangeStatus(E_DownloadUpdateStatus.Unknown);
            }
            return functionReturnValue;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Raise UpdateStatusChanged event
        /// </summary>
        /// <param name="e">Event information</param>
        protected virtual void OnUpdateStatusChanged(DownloadUpdateStatusChangedEventArgs e)
        {
            try
            {
                // Handler exceptions are swallowed here, so a failing subscriber cannot interrupt
                // a status transition.
                if (UpdateStatusChanged != null)
                    UpdateStatusChanged(this, e);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Raise PasswordRequired event
        /// </summary>
        /// <param name="e">Event information</param>
        protected virtual void OnPasswordRequired(DownloadUpdatePasswordRequiredEventArgs e)
        {
            // Unlike status changes, exceptions from a PasswordRequired handler propagate. In
            // CheckInfoFile they end in Unknown and a false return.
            if (PasswordRequired != null)
                PasswordRequired(this, e);
        }

        /// <summary>
        /// Handles the asynchronous completion of an operation to download a file.
        /// </summary>
        /// <param name="sender">Object sending the event</param>
        /// <param name="e">Event information</param>
        protected override void Client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                base.Client_DownloadFileCompleted(sender, e);

                //Download of update file completed
                if (_UpdateStatus == E_DownloadUpdateStatus.DownloadingUpdateFile)
                {
                    if (!e.Cancelled && e.Error == null)
                    {
                        ChangeStatus(E_DownloadUpdateStatus.DownloadUpdateFileComplete);

                        if (_IsUpdateZipped)
                        {
                            ChangeStatus(E_DownloadUpdateStatus.UnzippingUpdateFile);

                            // The archive is extracted into the temp folder, where ExecuteUpgrade
                            // looks for _SetupFileName.
                            SelbeBex.Statics.ZipFileCompression.DecompressZipFile(System.IO.Path.Combine(_TempPath, _UpdateFileName), _TempPath);
                        }

                        ChangeStatus(E_DownloadUpdateStatus.UpdateSetupReady);
                    }
                    else
                    {
                        // A cancelled or failed download goes back to UpdateAvailable, so
                        // StartDownloadUpdate can be called again without a new check.
                        ChangeStatus(E_DownloadUpdateStatus.UpdateAvailable);
                    }
                }
            }
            catch
            {
                ChangeStatus(E_DownloadUpdateStatus.Unknown);
            }
        }

        #endregion

        #region Overrided Protected Functions

        /// <summary>
        /// Clone Persistent information from external object
        /// </summary>
        /// <param name="pClone">External Object</param>
        protected override void DoCloneInfoFrom(object pClone)
        {
            try
            {
                bool setupFileExist = false;

                base.DoCloneInfoFrom(pClone);

                if (pClone is UpgradeDownloader)
                {
                    UpgradeDownloader cloneData = (UpgradeDownloader)pClone;

                    _CurrentFileVersion = cloneData._CurrentFileVersion;

                    // Only a ready setup survives cloning, and only if its file still exists in
                    // _TempPath. Every other cloned status becomes Unknown. Each outcome raises
                    // UpdateStatusChanged. A clone of another type leaves the status untouched.
                    if (cloneData._UpdateStatus == E_DownloadUpdateStatus.UpdateSetupReady)
                    {
                        if (_SetupFileName != "")
                        {
                            try
                            {
                                if (System.IO.File.Exists(System.IO.Path.Combine(_TempPath, _SetupFileName)))
                                {
                                    setupFileExist = true;
                                }
                            }
                            catch
                            {
                                setupFileExist = false;
                            }
                        }

                        if (setupFileExist)
                        {
                            ChangeStatus(E_DownloadUpdateStatus.UpdateSetupReady);
                        }
                        else
                        {
                            ChangeStatus(E_DownloadUpdateStatus.Unknown);
                        }
                    }
                    else
                    {
                        ChangeStatus(E_DownloadUpdateStatus.Unknown);
                    }

                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Set default data for upgrade
        /// </summary>
        protected override void SetDefaultData()
        {
            try
            {
                base.SetDefaultData();

                _CurrentFileVersion = new FileVersion();
                // The status is reset directly, without raising UpdateStatusChanged.
                _UpdateStatus = E_DownloadUpdateStatus.Unknown;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

    }

    #endregion

    #region Specific Event Arguments

    /// <summary>
    /// Event arguments for download update start status request
    /// </summary>
    public class DownloadUpdateStatusChangedEventArgs : EventArgs
    {
        private E_DownloadUpdateStatus _PreviousStatus;

        private E_DownloadUpdateStatus _CurrentStatus;



        /// <summary>
        /// Constructor
        /// </summary>
        public DownloadUpdateStatusChangedEventArgs()
            : base()
        {
        }

        /// <summary>
        /// Previous update status
        /// </summary>
        public E_DownloadUpdateStatus PreviousStatus
        {
            get { return _PreviousStatus; }
            set { _PreviousStatus = value; }
        }

        /// <summary>
        /// Current update status
        /// </summary>
        public E_DownloadUpdateStatus CurrentStatus
        {
            get { return _CurrentStatus; }
            set { _CurrentStatus = value; }
        }
    }

    /// <summary>
    /// Event arguments for download password required
    /// </summary>
    public class DownloadUpdatePasswordRequiredEventArgs : EventArgs
    {
        private string _CheckPassword;

        private bool _Cancel = false;



        /// <summary>
        /// Constructor
        /// </summary>
        public DownloadUpdatePasswordRequiredEventArgs()
            : base()
        {
        }

        /// <summary>
        /// Password information to check
        /// </summary>
        public string CheckPassword
        {
            get { return _CheckPassword; }
            set { _CheckPassword = value; }
        }

        /// <summary>
        /// Cancel operation
        /// </summary>
        public bool Cancel
        {
            get { return _Cancel; }
            set { _Cancel = value; }
        }
    }

    #endregion
}
