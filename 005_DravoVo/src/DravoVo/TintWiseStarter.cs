/*
 * Runs a tray-icon launcher that starts and supervises one or more licensed copies of a main
 * executable, one per configured instance. The constructor parses arguments, sets the UI language,
 * may collect dispenser data from connected boards, builds the tray menu, creates a
 * LicensedProcessManager per instance and starts them according to the start-up option. It then
 * creates update download managers, watches a temp folder for login and license request files, and
 * starts a background log-upload thread. Process, update and file-watcher events feed back into
 * shared state (_Instances, _Settings, _LoginType, _RestartingInstance) and into
 * ManageMenuVisibleEnable, which redraws the menu. When any instance exits without a pending
 * restart, the other instances are closed and ExitProgram shuts the whole launcher down.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using HERO_UpgradeUtilities;

namespace DravoVo
{
    /// <summary>
    /// Owns the tray icon, the per-instance process managers and the update managers; all the
    /// index-based lookups assume _Settings.Instances, _Instances and the first menu items share
    /// the same order.
    /// </summary>
    class TintWiseStarter
    {
        /// <summary>
        /// Set from the login index read when the login file is renamed into the temp folder: 0
        /// maps to HEROLogin, 1 to CustomerAdministrator, anything else to Other.
        /// </summary>
        public enum E_LoginType
        {
            HEROLogin = 0,
            CustomerAdministrator = 1,
            Other = 2,
        }

        #region "VARIABLES"

        /// <summary>
        /// Tray icon; set to null when start-up aborts or ExitProgram runs, so later balloon calls
        /// on it throw and are caught by their callers.
        /// </summary>
        private NotifyIcon _Icon;
        /// <summary>
        /// Menu layout is fixed by the constructor: one item per instance, a separator, Software
        /// Update, Database Update, another separator, then License; ManageMenuVisibleEnable
        /// addresses these by offset.
        /// </summary>
        private ContextMenu _Menu;

        private string _MainExePath = "";
        /// <summary>
        /// Holds the arguments with any leading /AUTORESTARTED removed; they are forwarded to every
        /// launched instance.
        /// </summary>
        private string[] _CommandArguments = new string[] { };
        /// <summary>
        /// Read by DoUploadThread on another thread to end its loop; set by ExitProgram and by
        /// failed start-up checks.
        /// </summary>
        internal bool _ShuttingDown = false;

        /// <summary>
        /// Same order and count as _Settings.Instances, so an index into one is valid for the other
        /// and matches the instance's menu item.
        /// </summary>
        private System.Collections.Generic.List<LicensedProcessManager> _Instances = new System.Collections.Generic.List<LicensedProcessManager>();
        private StarterSettings _Settings = new StarterSettings(true);

        /// <summary>
        /// Created only when software updates are licensed and enabled; stays null otherwise, and
        /// every use checks for that.
        /// </summary>
        UpgradeDownloadManager _SoftwareUpdateManager = null;
        /// <summary>
        /// Database update managers, at most one per instance; the list position does not have to
        /// match the instance index, because instances without updates are skipped.
        /// </summary>
        private System.Collections.Generic.List<UpgradeDownloadManager> _UpdateManager = new System.Collections.Generic.List<UpgradeDownloadManager>();

        /// <summary>
        /// While true, ManageMenuVisibleEnable does nothing, so menu items are not touched before
        /// they exist or while a click is being handled.
        /// </summary>
        private bool _Loading = false;
        /// <summary>
        /// True when the first argument was /AUTORESTARTED, which the update managers put in front
        /// of the command line they relaunch with.
        /// </summary>
        private bool _AutomaticRestarted = false;
        /// <summary>
        /// Index of the separator after the instance items; Software Update is at +1 and Database
        /// Update at +2.
        /// </summary>
        private int _UpdateMenuItemStartingIndex = 0;
        /// <summary>
        /// Remembers what the last balloon was about so a click on it can open the right form.
        /// </summary>
        private BaloonInformation _BaloonInformation = new BaloonInformation();
        private FileSystemWatcher _TintWiseDatFSW = null;
        private E_LoginType _LoginType = E_LoginType.Other;

        private bool _ShowingLicense = false;
        private object _LockObject = new object();
        /// <summary>
        /// Index of the instance being restarted, or -1; Instance_ProcessExited uses it to relaunch
        /// instead of shutting down.
        /// </summary>
        private int _RestartingInstance = -1;
        /// <summary>
        /// Background thread running DoUploadThread; IsUploading checks it so only one runs at a
        /// time.
        /// </summary>
        private Thread _UploadThread;

        #endregion "VARIABLES"

        #region "PROPERTIES"

        public E_LoginType LoginType
        {
            get
            {
                return _LoginType;
            }
            set
            {
                _LoginType = value;
            }
        }
        /// <summary>
        /// Setting this also decides _AutomaticRestarted; e.g. {"/AUTORESTARTED", "a", "b"} stores
        /// {"a", "b"} and sets the flag, while {"a"} is stored as is.
        /// </summary>
        public string[] CommandArguments
        {
            get
            {
                return _CommandArguments;
            }
            set
            {
                try
                {
                    _AutomaticRestarted = false;
                    // The match ignores case, so /autorestarted counts as well; a null or empty
                    // array leaves the flag false.
                    if ((value != null) && (value.Length > 0) && (value[0].Equals("/AUTORESTARTED", StringComparison.OrdinalIgnoreCase))) { _AutomaticRestarted = true; }
                    if (_AutomaticRestarted == false) { _CommandArguments = value; }
                    else
                    {
                        // Copies all but the first element; with only the marker given the result
                        // is an empty array.
                        _CommandArguments = new string[value.Length - 1];
                        for (int i = 1; i < value.Length; i++) { _CommandArguments[i - 1] = value[i]; }
                    }
                }
                catch (System.Exception ex) { Utilities.ShowErrorMessage(ex); }
            }
        }
        /// <summary>
        /// Joins the stored arguments with single spaces, e.g. {"a", "b"} gives "a b"; an empty
        /// first element adds no leading space, so {"", "x"} gives "x".
        /// </summary>
        public string CommandArgumentsLine
        {
            get
            {
                try
                {
                    string myResult = "";
                    if (_CommandArguments != null)
                    {
                        for (int i = 0; i < _CommandArguments.Length; i++)
                        {
                            if (myResult != "") { myResult += " "; }
                            myResult += _CommandArguments[i];
                        }
                    }
                    return myResult;
                }
                catch (System.Exception ex) { throw ex; }
            }
        }
        public System.Collections.Generic.List<LicensedProcessManager> Instances
        {
            get { return _Instances; }
        }
        public StarterSettings Settings
        {
            get { return _Settings; }
        }

        #endregion "PROPERTIES"

        #region "PUBLIC FUNCTIONS"
        /// <summary>
        /// Start-up sequence; the order matters because the menu must exist before instances raise
        /// events, and the executable path and dispenser data must be known before instances are
        /// created. Any exception shows an error and sets _ShuttingDown.
        /// </summary>
        public TintWiseStarter(string[] pCommandArguments)
        {
            try
            {
                // Keeps ManageMenuVisibleEnable idle until the menu, instances and update managers
                // are all created; it is cleared near the end of the successful path.
                _Loading = true;
                // Goes through the property setter so the /AUTORESTARTED marker is detected and
                // removed.
                CommandArguments = pCommandArguments;

                #region languages

                string myCurrentLanguage = "";
                string myLanguageKeyString = SelbeBex.Statics.HEROPath.TintWiseINIConfigurationLanguage;

                string myLanguageCodesPath = System.IO.Path.Combine(System.IO.Path.Combine(SelbeBex.Statics.HEROPath.HERODataPath, "Translation"), "TintWiseLanguageCodes.txt");
                Program._Translater.PluginPath = System.IO.Path.Combine(SelbeBex.Statics.HEROPath.HERODataPath, "Translation", "Starter");
                LanguageTranslation.Translater = Program._Translater;

                // Maps the configured language key to a culture name by scanning the language
                // list; no break is used, so if several entries match, the last one wins.
                System.Collections.Generic.List<RenbeLix.TintWiseLanguage> myLanguageList = RenbeLix.StarterUtilities.StaticGetTintWiseLanguages(myLanguageCodesPath);
                int i;
                RenbeLix.TintWiseLanguage myLanguage;
                for (i = 0; i < myLanguageList.Count; i++)
                {
                    myLanguage = myLanguageList[i];
                    if (string.CompareOrdinal(myLanguage.TintWiseName, myLanguageKeyString) == 0) { myCurrentLanguage = myLanguage.Name; }
                }
                // When no entry matches, the translator keeps its current culture.
                if (myCurrentLanguage != "") { Program._Translater.SetCurrentCulture(myCurrentLanguage); }
                #endregion

                // Must run before the instances start, so leftover login, license and exit files
                // are cleared and the folder watcher is active.
                InitialOperations();

                _Menu = new ContextMenu();
                // Menu items are added in instance order, so a clicked item's index equals its
                // instance index in TintWiseStarter_InstanceClick.
                for (int i1 = 0; i1 < _Settings.InstancesCount; i1++) { _Menu.MenuItems.Add(new MenuItem(_Settings.Instances[i1].Description, new System.EventHandler(TintWiseStarter_InstanceClick))); }
                // The next item added is the separator, so this index points at it, and the two
                // update submenus follow at +1 and +2.
                _UpdateMenuItemStartingIndex = _Settings.Instances.Count;
                _Menu.MenuItems.Add(new MenuItem("-"));

                #region add software update manu option

                MenuItem mySubItem = new MenuItem(Program._Translater.GetString("Software Update"));
                mySubItem.MenuItems.Add(Program._Translater.GetString("Check now") + @"...", new System.EventHandler(SofwareUpdate_CheckNowClick));
                mySubItem.MenuItems.Add(Program._Translater.GetString("Settings") + @"...", new System.EventHandler(SofwareUpdate_SettingsClick));
                _Menu.MenuItems.Add(mySubItem);

                #endregion "add software update manu option"
                #region add database update manu option

                mySubItem = new MenuItem(Program._Translater.GetString("Database Update"));
                mySubItem.MenuItems.Add(Program._Translater.GetString("Check now") + @"...", new System.EventHandler(DatabaseUpdate_CheckNowClick));
                mySubItem.MenuItems.Add(Program._Translater.GetString("Settings") + @"...", new System.EventHandler(DatabaseUpdate_SettingsClick));
                _Menu.MenuItems.Add(mySubItem);

                _Menu.MenuItems.Add(new MenuItem("-"));

                #endregion "add database update manu option"
                _Menu.MenuItems.Add(new MenuItem(Program._Translater.GetString("License") + @"...", new System.EventHandler(TintWiseStarter_LicenseClick)));


                _Icon = new NotifyIcon();
                _Icon.Icon = DravoVo.Properties.Resources.TintWise_POS;
                _Icon.Visible = true;
                _Icon.ContextMenu = _Menu;
                _Icon.BalloonTipClicked += new System.EventHandler(_Icon_BalloonTipClicked);

                #region Get _MainExePath

                // Tries the configured executable path first, then a fixed fallback path; if
                // neither exists the error is shown and start-up stops with the icon set to null.
                _MainExePath = SelbeBex.Statics.HEROPath.TintWiseInstanceExePath;
                if (File.Exists(_MainExePath) == false)
                {
                    _MainExePath = @"C:\HERO_SW\Bin\Main\HERO_TintWise.exe";
                    if (File.Exists(_MainExePath) == false)
                    {
                        Utilities.ShowErrorMessage("Unable to find application exe file");
                        _ShuttingDown = true;
                    }
                }
                #endregion "Get _MainExePath"

                bool myDispenserInfoCalled = false;
                if (_ShuttingDown == false)
                {
                    // Loop stops at the first instance whose dispenser-info dialog is cancelled or
                    // leaves the family Unknown.
                    for (int pInstanceNum = 0; (pInstanceNum < _Settings.Instances.Count) && (_ShuttingDown == false); pInstanceNum++)
                    {
                        // Only instances with an unknown dispenser family that were never
                        // registered before are asked for dispenser details.
                        if ((_Settings.Instances[pInstanceNum].DispenserFamily == E_TintWiseDispenserFamily.Unknown) && (_Settings.Instances[pInstanceNum].PreviousLicenseRegistered == false))
                        {
                            _Settings.Instances[pInstanceNum].LogRegistrationEventOnDriverLog("OpenDispenserInfoPage", "MissingInformation", "");
                            // Reads board data and fills in instance 0's settings before the
                            // dialog opens, so the dialog can show pre-filled values;
                            // myDispenserInfoCalled stops a second read later.
                            LoadLicenseDataFromBoard(true);
                            myDispenserInfoCalled = true;

                            DialogResult myDialogResult = _Settings.Instances[pInstanceNum].ShowDispenserInfo();
                            // Cleared so the dialog's own change does not trigger a restart later
                            // in ShowLicense.
                            _Settings.Instances[pInstanceNum].RestartNeeded = false;
                            // Cancelling the dialog, or confirming it with the family still
                            // Unknown, aborts start-up.
                            if (myDialogResult != DialogResult.OK) { _ShuttingDown = true; }
                            else { _ShuttingDown = _Settings.Instances[pInstanceNum].DispenserFamily == E_TintWiseDispenserFamily.Unknown; }
                        }
                    }
                }

                if (_ShuttingDown == false)
                {
                    // Runs the board check tool and waits for it; exit code 1 is treated as a USB
                    // connection problem that may be repaired.
                    System.Diagnostics.Process myHERO_CheckSaetBoards = new System.Diagnostics.Process();
                    myHERO_CheckSaetBoards.StartInfo.FileName = Path.Combine(Application.StartupPath, "HERO_CheckSaetBoards.exe");
                    myHERO_CheckSaetBoards.Start();
                    myHERO_CheckSaetBoards.WaitForExit();
                    int myExitCode = myHERO_CheckSaetBoards.ExitCode;

                    if (myExitCode == 1)
                    {
                        AdministratorInfo myAdministratorInfo = new AdministratorInfo();
                        bool myContinue = myAdministratorInfo.IsAdmin;
                        // Administrators skip the question; other users must answer Yes before the
                        // elevated repair runs.
                        if (myContinue == false) { myContinue = System.Windows.Forms.MessageBox.Show(Program._Translater.GetString("Found a problem on a USB connection. Would you like to solve it automatically ?"), Program._Translater.GetString("Question"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes; }

                        if (myContinue == true)
                        {
                            myHERO_CheckSaetBoards.StartInfo.Arguments = @"\F";
                            // The runas verb only takes effect with UseShellExecute set to true;
                            // it asks Windows to start the same tool elevated with the \F
                            // argument.
                            myHERO_CheckSaetBoards.StartInfo.UseShellExecute = true;
                            myHERO_CheckSaetBoards.StartInfo.Verb = "runas";
                            myHERO_CheckSaetBoards.Start();
                            myHERO_CheckSaetBoards.WaitForExit();
                            myExitCode = myHERO_CheckSaetBoards.ExitCode;
                        }
                    }
                    // Reads board data without writing settings when the dispenser-info path above
                    // did not already do it.
                    if (myDispenserInfoCalled == false) { LoadLicenseDataFromBoard(false); }

                    #region add instances on starter
                    for (int i1 = 0; i1 < _Settings.Instances.Count; i1++)
                    {
                        // One process manager per configured instance, each with its own busy-file
                        // path built from the instance index.
                        LicensedProcessManager myInstance = new LicensedProcessManager(_MainExePath,
                            SelbeBex.Statics.HEROPath.TintWiseInstanceBusyFileFullPath(i1),
                            _Settings.Instances[i1],
                            "");

                        myInstance.ProcessExited += new System.EventHandler(Instance_ProcessExited);
                        myInstance.ProcessStarted += new System.EventHandler(Instance_ProcessStarted);
                        myInstance.ProcessStatusChanged += new HERO_ProcessManager.ProcessStatusChangedEventHandler(Instance_ProcessStatusChanged);

                        _Instances.Add(myInstance);
                    }
                    // Clamps stored default and last indices into range; e.g. a saved LastInstance
                    // of 3 with two instances becomes 0.
                    if ((_Settings.DefaultInstance < 0) || (_Settings.DefaultInstance >= _Instances.Count)) { _Settings.DefaultInstance = 0; }
                    if ((_Settings.LastInstance < 0) || (_Settings.LastInstance >= _Instances.Count)) { _Settings.LastInstance = 0; }


                    switch (_Settings.StartUpOption)
                    {
                        case E_StartUpOption.RunAll:
                            // Starts each instance in turn and waits while it is Loading, so
                            // instances load one after another rather than together.
                            for (int i2 = 0; i2 < _Instances.Count; i2++)
                            {
                                if (RunInstance(i2))
                                {
                                    Thread.Sleep(250);
                                    while (_Instances[i2].Status == HERO_ProcessManager.E_ProcessStatus.Loading) { Thread.Sleep(1); }
                                    // With several instances each is hidden after loading, and
                                    // only the default one is shown at the end.
                                    if (_Instances.Count > 1) { _Instances[i2].Hide(); }
                                }
                            }
                            // Assumes at least one instance exists; with none, the index throws
                            // and the outer catch shuts down.
                            _Instances[_Settings.DefaultInstance].Show();
                            _Settings.LastInstance = _Settings.DefaultInstance;
                            break;
                        case E_StartUpOption.RunLastInstance:
                            {
                                RunInstance(_Settings.LastInstance);
                                break;
                            }
                        case E_StartUpOption.RunDefaultInstance:
                            {
                                RunInstance(_Settings.DefaultInstance);
                                _Settings.LastInstance = _Settings.DefaultInstance;
                                break;
                            }
                        case E_StartUpOption.Nothing:
                            {
                                break;
                            }
                    }
                    #endregion "add instances on starter"

                    #region managing update
                    // Database update managers are created for instances licensed for database
                    // updates, or when an update description file is present in the standard
                    // database folder, and only if updates are enabled for that instance.
                    for (int pInstanceNum = 0; pInstanceNum < _Instances.Count; pInstanceNum++)
                    {
                        if ((_Instances[pInstanceNum].License.GetFlag(HERO_License.SoftwareLicenses.E_TintWisePosLicenseFlags.ARCHIDatabaseUpdate)) ||
                          ((System.IO.File.Exists(System.IO.Path.Combine(SelbeBex.Statics.HEROPath.TintWiseCurrentStandardDBPath, "UpdateData", "Update.xml")))))
                        {
                            if (_Settings.Instances[pInstanceNum].UpdateEnable == true)
                            {
                                try
                                {
                                    // After an automatic restart within two hours of the last
                                    // update, the update version is taken as installed and the
                                    // status is set to Checked so the same update is not offered
                                    // again; e.g. last update 10:00, restart at 11:30, 12:00 is
                                    // later so it counts as checked.
                                    if (_AutomaticRestarted)
                                    {
                                        if (_Settings.Instances[pInstanceNum].UpdateSettings.LastUpdate.AddHours(2) > System.DateTime.Now) { _Settings.Instances[pInstanceNum].UpdateInfo.CurrentFileVersion = _Settings.Instances[pInstanceNum].UpdateInfo.UpdateFileVersion; _Settings.Instances[pInstanceNum].UpdateInfo.UpdateStatus = E_DownloadUpdateStatus.Checked; }
                                        else { _Settings.Instances[pInstanceNum].UpdateInfo.CurrentFileVersion = SelbeBex.Statics.HEROPath.TintWiseCurrentStandardDBInfo.CurrentDBVersion; }
                                    }
                                    else { _Settings.Instances[pInstanceNum].UpdateInfo.CurrentFileVersion = SelbeBex.Statics.HEROPath.TintWiseCurrentStandardDBInfo.CurrentDBVersion; }
                                }
                                catch { _Settings.Instances[pInstanceNum].UpdateInfo.CurrentFileVersion = new SelbeBex.Statics.FileVersion(); }

                                // The relaunch command line starts with /AUTORESTARTED so the next
                                // run recognises that it was restarted by an update.
                                _Settings.Instances[pInstanceNum].UpdateSettings.SenderCommandLine = "/AUTORESTARTED " + CommandArgumentsLine;
                                // The instance index is passed as the third argument;
                                // FindUploadDatabaseManager later matches managers by NumericTag
                                // against the process manager's Instance.
                                UpgradeDownloadManager myUpdateManager = new UpgradeDownloadManager(_Settings.Instances[pInstanceNum].UpdateSettings, _Settings.Instances[pInstanceNum].UpdateInfo, pInstanceNum);
                                myUpdateManager.Request += new HERO_UpgradeUtilities.UpdateDownloadManagerRequestEventHandler(UpdateManager_Request);
                                myUpdateManager.UpdateStatusChanged += new HERO_UpgradeUtilities.DownloadUpdateStatusChangedEventHandler(UpdateManager_UpdateStatusChanged);
                                _UpdateManager.Add(myUpdateManager);
                            }
                        }
                    }

                    if ((_Settings.IsUpdateDownloadLicensed() == true) && (_Settings.UpdateEnable == true))
                    {
                        try
                        {
                            // Same two-hour rule as the database updates; the version currently
                            // installed is taken from the first instance's executable.
                            if (_AutomaticRestarted)
                            { if (_Settings.UpdateSettings.LastUpdate.AddHours(2) > System.DateTime.Now) { _Settings.UpdateInfo.UpdateStatus = E_DownloadUpdateStatus.Checked; } }
                            _Settings.UpdateInfo.CurrentFileVersion.LoadFromFileVersionInfo(_Instances[0].ExeFileInfo.VersionInfo);
                        }
                        catch { _Settings.UpdateInfo.CurrentFileVersion = new SelbeBex.Statics.FileVersion(); }

                        _Settings.UpdateSettings.SenderCommandLine = "/AUTORESTARTED " + CommandArgumentsLine;
                        _SoftwareUpdateManager = new UpgradeDownloadManager(_Settings.UpdateSettings, _Settings.UpdateInfo);
                        _SoftwareUpdateManager.Request += new HERO_UpgradeUtilities.UpdateDownloadManagerRequestEventHandler(UpdateManager_Request);
                        _SoftwareUpdateManager.UpdateStatusChanged += new HERO_UpgradeUtilities.DownloadUpdateStatusChangedEventHandler(UpdateManager_UpdateStatusChanged);
                    }
                    #endregion "Managing update"

                    // Now that the menu and all managers exist, the menu state can be computed for
                    // the first time.
                    _Loading = false;
                    ManageMenuVisibleEnable();
                }
                else
                { _Icon = null; }

                try
                {
                    if (_ShuttingDown == false)
                    {
                        // Upload starts at once only if a network is up; the availability event
                        // starts or stops it later.
                        if (System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable()) { StartUploadThread(); }
                        System.Net.NetworkInformation.NetworkChange.NetworkAvailabilityChanged += new System.Net.NetworkInformation.NetworkAvailabilityChangedEventHandler(NetworkChange_NetworkAvailabilityChanged);
                    }
                }
                catch
                {
                }

            }
            catch (Exception ex)
            {
                Utilities.ShowErrorMessage(ex);
                _ShuttingDown = true;
            }
        }
        #endregion

        #region "PRIVATE FUNCTIONS"
        /// <summary>
        /// Shows the update settings dialog for either the software settings or the first
        /// instance's database settings; only OK saves all settings and refreshes the menu.
        /// </summary>
        private void ShowSettings(IUpdateSettings pUpdateSettings)
        {
            try
            {
                frmUpdateSettings myForm = new frmUpdateSettings(pUpdateSettings);
                System.Windows.Forms.DialogResult myDialogResult = myForm.ShowDialog();
                myForm.Dispose();
                myForm = null;

                if (myDialogResult == DialogResult.OK)
                {
                    _Settings.Save();
                    ManageMenuVisibleEnable();
                }
            }
            catch (System.Exception myEx) { throw myEx; }
        }
        /// <summary>
        /// Opens the license form without the close-on-expiry behaviour; used by the menu, balloon
        /// click and license-file request.
        /// </summary>
        private void ShowLicense()
        {
            try
            {
                ShowLicense(false);
            }
            catch (System.Exception ex) { throw ex; }
        }
        /// <summary>
        /// The _ShowingLicense flag prevents a second license form when requests arrive together,
        /// e.g. from the menu and from the folder watcher's thread.
        /// </summary>
        private void ShowLicense(bool pCloseIfExpired)
        {
            try
            {
                if (_ShowingLicense == false)
                {
                    _ShowingLicense = true;

                    // Flags are cleared first so that, after the form closes, only instances the
                    // form marked as needing a restart are restarted.
                    for (int i = 0; i < _Settings.Instances.Count; i++) { _Settings.Instances[i].RestartNeeded = false; }

                    // The form receives this launcher, so it can reach Settings and Instances.
                    frmLicense myForm = new frmLicense(this);
                    DialogResult myResult = myForm.ShowDialog();
                    myForm.Dispose();
                    myForm = null;

                    if (myResult == DialogResult.OK)
                    {
                        ManageMenuVisibleEnable();
                    }

                    for (int i = 0; i < _Settings.Instances.Count; i++)
                    {
                        if (_Settings.Instances[i].RestartNeeded == true) { RestartInstance(i); }
                    }

                    // With a single instance and pCloseIfExpired set, the launcher exits after the
                    // form, whatever the dialog result.
                    if (_Instances.Count == 1)
                    { if (pCloseIfExpired) { ExitProgram(); } }

                    _ShowingLicense = false;
                }
            }
            catch (System.Exception ex) { throw ex; }
        }
        /// <summary>
        /// Instances that are unlicensed or have no status are skipped, as they have no running
        /// process to stop.
        /// </summary>
        private void RestartInstance(int pIndex)
        {
            try
            {
                if (_Instances[pIndex].Status != HERO_ProcessManager.E_ProcessStatus.Unlicensed && _Instances[pIndex].Status != HERO_ProcessManager.E_ProcessStatus.None)
                {
                    // Must be set before the exit is forced, so when the exit event arrives
                    // Instance_ProcessExited relaunches this instance rather than shutting
                    // everything down.
                    _RestartingInstance = pIndex;
                    ForceInstanceToExit(pIndex);
                }
            }
            catch (System.Exception ex) { Utilities.ShowErrorMessage(ex); }
        }
        /// <summary>
        /// Starts the instance at pIndex and returns true only if Start was reached; out-of-range
        /// indices and instances already running return false, as does any exception.
        /// </summary>
        private bool RunInstance(int pIndex)
        {
            bool myResult = false;
            try
            {
                if ((pIndex >= 0) && (pIndex < _Instances.Count) && (_Instances[pIndex].IsRunning == false))
                {
                    if (_Instances[pIndex].CanStart())
                    {
                        // The launcher's arguments are forwarded, with ONLYDEMO:1 appended for
                        // test, demo, manual or unknown dispensers; e.g. "X" becomes "X
                        // ONLYDEMO:1" and an empty line becomes "ONLYDEMO:1".
                        _Instances[pIndex].ExtraArguments = CommandArgumentsLine;
                        if ((_Instances[pIndex].License.LicenseUsageType == HERO_License.SoftwareLicenses.E_TintWiseLicenseUsageType.TestOrDemonstration)
                            || (_Instances[pIndex].License.GetFlag(HERO_License.SoftwareLicenses.E_TintWisePosLicenseFlags.DemoMode))
                            || (_Instances[pIndex].License.DispenserType == HERO_License.SoftwareLicenses.E_TintWisePosSubID.PROF_MANUAL)
                            || (_Settings.Instances[pIndex].DispenserFamily == E_TintWiseDispenserFamily.Manual)
                            || (_Settings.Instances[pIndex].DispenserFamily == E_TintWiseDispenserFamily.Unknown))
                        {
                            if (_Instances[pIndex].ExtraArguments != "") { _Instances[pIndex].ExtraArguments += " "; }
                            _Instances[pIndex].ExtraArguments += "ONLYDEMO:1";
                        }
                        // Instance settings are written to its INI file before the process starts,
                        // so the process sees them at launch.
                        _Settings.Instances[pIndex].WriteEMachineOnIni();
                        _Instances[pIndex].Start();
                        // A custom icon failing to load is ignored and the tray icon stays as it
                        // was.
                        if (_Settings.Instances[pIndex].CustomIcon != null) { try { _Icon.Icon = _Settings.Instances[pIndex].CustomIcon; } catch { } }
                        myResult = true;
                    }

                    // Checked even when CanStart was false, so an instance that cannot start can
                    // still show the license warning.
                    if ((_Instances[pIndex].PreviousRegistered == false) && (_Instances[pIndex].License.NeedToAdvise()))
                    {
                        ShowLicenseBaloon(pIndex);
                    }

                }
            }
            catch { myResult = false; }
            return myResult;
        }
        /// <summary>
        /// Shows a tray balloon about the instance's license state and may open the license form.
        /// Only NotValid and Trial licenses produce a message; other license types leave the text
        /// empty and show nothing.
        /// </summary>
        private void ShowLicenseBaloon(int pIndex)
        {
            try
            {
                if ((pIndex >= 0) && (pIndex < _Instances.Count) && (_Instances[pIndex].License != null))
                {
                    bool myShowForm = false;
                    HERO_License.SoftwareLicenses.TintWisePosLicense myLicense = _Instances[pIndex].License;

                    string myText = "";
                    string myTitle = Program._Translater.GetString("HERO TintWise POS License");
                    ToolTipIcon myIcon = ToolTipIcon.Info;
                    bool myShowBaloon = false;


                    switch (myLicense.LicenseType)
                    {
                        case HERO_License.E_SoftwareLicenseType.NotValid:
                            // For an invalid license the balloon is not clickable; the form is
                            // opened directly below, with close-on-expiry set when there is a
                            // single instance.
                            _BaloonInformation.Info = E_BaloonInformation.None;
                            myIcon = ToolTipIcon.Error;
                            myShowBaloon = true;
                            myShowForm = true;
                            myText = _Settings.Instances[pIndex].Description + ": " + Program._Translater.GetString("License expired") + @", " + Program._Translater.GetString("Please provide for registration");
                            break;
                        case HERO_License.E_SoftwareLicenseType.Trial:
                            _BaloonInformation.Info = E_BaloonInformation.License;
                            // Trial days decide the level: more than 10 days gives no balloon and
                            // no form, 6 to 10 days shows a warning balloon, and 5 or fewer days
                            // also opens the license form; e.g. 7 days warns only, while 3 days
                            // also opens the form.
                            if (myLicense.TrialDaysLeft <= 10)
                            {
                                myIcon = ToolTipIcon.Warning;
                                myShowBaloon = myLicense.TrialDaysLeft <= 5;
                            }
                            else
                            {
                                myIcon = ToolTipIcon.Info;
                                myShowBaloon = false;
                            }

                            // The trial text is built for every Trial license, so the balloon
                            // below is shown even when TrialDaysLeft is above 10.
                            myText = _Settings.Instances[pIndex].Description + ": " + Program._Translater.GetString("The license will expire in") + @" " + myLicense.TrialDaysLeft + @" " + Program._Translater.GetString("days") + @", " + Program._Translater.GetString("Please provide for registration");
                            break;
                    }
                    if (myText != "")
                    {
                        // The index is stored so a click on the balloon refers to this instance.
                        _BaloonInformation.InstanceIndex = pIndex;
                        _Settings.Instances[pIndex].LogRegistrationEventOnDriverLog("ShowLicenseBaloon", myLicense.LicenseType.ToString(), myText);
                        _Icon.ShowBalloonTip(3000, myTitle, myText, myIcon);
                    }

                    if (myShowBaloon == true)
                    {
                        // For Trial licenses myShowForm stays false, so the form never closes the
                        // launcher on that path.
                        ShowLicense((_Instances.Count == 1) && myShowForm);
                    }
                }
            }
            catch (System.Exception ex) { Utilities.ShowErrorMessage(ex); }
        }
        /// <summary>
        /// Announces that the launcher is closing to install an update, naming the manager's
        /// TextTag or, if that is empty, the downloader's section name, followed by the update
        /// version.
        /// </summary>
        private void ShowClosingBaloon(UpgradeDownloadManager pManager)
        {
            try
            {
                string myText = Program._Translater.GetString("Closing application to install") + " ";
                if (pManager.TextTag != "")
                { myText += pManager.TextTag + " " + pManager.Downloader.UpdateFileVersion.ToString(); }
                else
                { myText += pManager.Downloader.SectionName + " " + pManager.Downloader.UpdateFileVersion.ToString(); }

                // BalloonTipClicked has no case for CloseForUpdate, so clicking this balloon only
                // resets the stored state.
                _BaloonInformation.Info = E_BaloonInformation.CloseForUpdate;
                _BaloonInformation.InstanceIndex = 0;

                _Icon.ShowBalloonTip(3000, Program._Translater.GetString("Information"), myText, ToolTipIcon.Info);
            }
            catch (System.Exception ex) { throw ex; }
        }
        /// <summary>
        /// Recomputes visibility and enablement of every menu item from the login type, licenses
        /// and instance statuses. It returns early while _Loading is true; the lock serialises
        /// calls made from the UI thread, process events and the folder watcher.
        /// </summary>
        private bool ManageMenuVisibleEnable()
        {
            bool myResult = false;
            try
            {
                if (_Loading == false)
                {
                    lock (_LockObject)
                    {
                        //UPDATE
                        bool canDoForceUpdate = false;
                        // Only the two administrator-style logins may see the update submenus.
                        if (_LoginType == E_LoginType.CustomerAdministrator || _LoginType == E_LoginType.HEROLogin)
                        { canDoForceUpdate = true; }

                        if ((canDoForceUpdate) && (_Settings.IsUpdateDownloadLicensed()))
                        { _Menu.MenuItems[_UpdateMenuItemStartingIndex + 1].Visible = true; }
                        else
                        { _Menu.MenuItems[_UpdateMenuItemStartingIndex + 1].Visible = false; }

                        // The database submenu follows the first instance's license flag, or the
                        // presence of the update description file.
                        if ((canDoForceUpdate) && (_Instances[0].License.GetFlag(HERO_License.SoftwareLicenses.E_TintWisePosLicenseFlags.ARCHIDatabaseUpdate)))
                        { _Menu.MenuItems[_UpdateMenuItemStartingIndex + 2].Visible = true; }
                        else if ((canDoForceUpdate) && (System.IO.File.Exists(System.IO.Path.Combine(SelbeBex.Statics.HEROPath.TintWiseCurrentStandardDBPath, "UpdateData", "Update.xml"))))
                        { _Menu.MenuItems[_UpdateMenuItemStartingIndex + 2].Visible = true; }
                        else
                        { _Menu.MenuItems[_UpdateMenuItemStartingIndex + 2].Visible = false; }
                        // The separator before the update submenus is shown only if at least one
                        // of them is visible.
                        _Menu.MenuItems[_UpdateMenuItemStartingIndex].Visible = (_Menu.MenuItems[_UpdateMenuItemStartingIndex + 1].Visible) || (_Menu.MenuItems[_UpdateMenuItemStartingIndex + 2].Visible);

                        //INSTANCES AND ICON MENU OPTIONS
                        #region manage menu enable and visible
                        bool myLoading = false;
                        // Instance items are enabled for each listed status; a status not listed
                        // leaves its item as it was.
                        for (int i = 0; i < _Instances.Count; i++)
                        {
                            switch (_Instances[i].Status)
                            {
                                case HERO_ProcessManager.E_ProcessStatus.Loading:
                                    myLoading = true;
                                    _Menu.MenuItems[i].Enabled = true;
                                    break;
                                case HERO_ProcessManager.E_ProcessStatus.Unlicensed:
                                    _Menu.MenuItems[i].Enabled = true;
                                    break;
                                case HERO_ProcessManager.E_ProcessStatus.Demo:
                                    _Menu.MenuItems[i].Enabled = true;
                                    break;
                                case HERO_ProcessManager.E_ProcessStatus.Running:
                                    _Menu.MenuItems[i].Enabled = true;
                                    break;
                                case HERO_ProcessManager.E_ProcessStatus.None:
                                    _Menu.MenuItems[i].Enabled = true;
                                    break;
                            }
                        }
                        // While any instance is loading, every menu item, including License, is
                        // disabled until a later call sees no loading instance.
                        if (myLoading) { for (int i = 0; i < _Menu.MenuItems.Count; i++) { _Menu.MenuItems[i].Enabled = false; } }
                        else
                        {
                            // Index _Instances.Count is the separator and the last item is
                            // License; both are enabled again here after a loading phase.
                            _Menu.MenuItems[_Instances.Count].Enabled = true;
                            _Menu.MenuItems[_Menu.MenuItems.Count - 1].Enabled = true;

                            if (_Menu.MenuItems[_UpdateMenuItemStartingIndex + 1].Visible)
                            {
                                _Menu.MenuItems[_UpdateMenuItemStartingIndex + 1].Enabled = true;
                                _Menu.MenuItems[_UpdateMenuItemStartingIndex + 1].MenuItems[1].Enabled = true;
                                // Check now is enabled only when updates are enabled and the
                                // update info is past its first load; any exception disables it.
                                try { _Menu.MenuItems[_UpdateMenuItemStartingIndex + 1].MenuItems[0].Enabled = _Settings.UpdateEnable && (_Settings.UpdateInfo.IsFirstLoad == false); }
                                catch { _Menu.MenuItems[_UpdateMenuItemStartingIndex + 1].MenuItems[0].Enabled = false; }
                            }
                            else { _Menu.MenuItems[_UpdateMenuItemStartingIndex + 1].Enabled = false; }

                            if (_Menu.MenuItems[_UpdateMenuItemStartingIndex + 2].Visible)
                            {
                                _Menu.MenuItems[_UpdateMenuItemStartingIndex + 2].Enabled = true;
                                _Menu.MenuItems[_UpdateMenuItemStartingIndex + 2].MenuItems[1].Enabled = true;
                                // The database entry uses the first instance's settings only,
                                // matching DatabaseUpdate_CheckNowClick, which opens the first
                                // database manager.
                                try { _Menu.MenuItems[_UpdateMenuItemStartingIndex + 2].MenuItems[0].Enabled = _Settings.Instances[0].UpdateEnable && (_Settings.Instances[0].UpdateInfo.IsFirstLoad == false); }
                                catch { _Menu.MenuItems[_UpdateMenuItemStartingIndex + 2].MenuItems[0].Enabled = false; }
                            }
                            else { _Menu.MenuItems[_UpdateMenuItemStartingIndex + 2].Enabled = false; }
                        }
                        #endregion
                    }
                }
            }
            catch { myResult = false; }
            return myResult;
        }
        /// <summary>
        /// Tears the launcher down in order: flags shutdown for the upload loop, removes the icon,
        /// stops the folder watcher, saves settings, aborts update managers and the upload thread,
        /// then ends the message loop. Application.Exit is in its own try so it still runs when an
        /// earlier step throws.
        /// </summary>
        private void ExitProgram()
        {
            try
            {
                _ShuttingDown = true;
                _Icon.Visible = false;
                _Icon.Dispose();
                _Icon = null;
                _TintWiseDatFSW.EnableRaisingEvents = false;
                _TintWiseDatFSW = null;


                _Settings.Save();

                if (_SoftwareUpdateManager != null)
                { _SoftwareUpdateManager.Abort(); }
                for (int i = 0; i < _UpdateManager.Count; i++)
                {
                    if (_UpdateManager[i] != null)
                    { _UpdateManager[i].Abort(); }
                }
                StopUploadThread();
            }
            catch { }

            try { Application.Exit(); }
            catch { }
        }
        /// <summary>
        /// Returns true when the exit file is absent or deleted, and false only if the check or
        /// delete throws.
        /// </summary>
        private bool DeleteInstanceExitFile()
        {
            bool myResult = false;
            try
            {
                myResult = true;
                if (System.IO.File.Exists(SelbeBex.Statics.HEROPath.TintWiseInstanceExitFileFullPath)) { System.IO.File.Delete(SelbeBex.Statics.HEROPath.TintWiseInstanceExitFileFullPath); }
            }
            catch { myResult = false; }
            return myResult;
        }
        /// <summary>
        /// Removes the login and license request files; same result rule as DeleteInstanceExitFile,
        /// but a failure on the first file skips the second.
        /// </summary>
        private bool DeleteDatFile()
        {
            bool myResult = false;
            try
            {
                myResult = true;
                if (System.IO.File.Exists(SelbeBex.Statics.HEROPath.TintWiseInstanceLoginFileFullPath)) { System.IO.File.Delete(SelbeBex.Statics.HEROPath.TintWiseInstanceLoginFileFullPath); }
                if (System.IO.File.Exists(SelbeBex.Statics.HEROPath.TintWiseInstanceLicenseFileFullPath)) { System.IO.File.Delete(SelbeBex.Statics.HEROPath.TintWiseInstanceLicenseFileFullPath); }
            }
            catch { myResult = false; }
            return myResult;
        }
        /// <summary>
        /// Clears stale request files before the watcher starts, so files left from an earlier run
        /// do not trigger it. Only Renamed is handled, so files created directly in place do not
        /// raise events.
        /// </summary>
        private void InitialOperations()
        {
            try
            {
                DeleteDatFile();
                DeleteInstanceExitFile();

                _TintWiseDatFSW = new System.IO.FileSystemWatcher(SelbeBex.Statics.HEROPath.TintWiseInstanceTempPath, "*" + SelbeBex.Statics.HEROPath.TintWiseInstanceDatFileExtension);
                _TintWiseDatFSW.Renamed += new System.IO.RenamedEventHandler(_LoginFSW_Renamed);
                _TintWiseDatFSW.EnableRaisingEvents = true;
            }
            catch { }
        }
        /// <summary>
        /// Targets instance 0; used when an update needs the launcher to close.
        /// </summary>
        private void ForceInstanceToExit() { ForceInstanceToExit(0); }
        /// <summary>
        /// Creates an empty exit file, then closes the instance's process manager. Each step has
        /// its own try, so Close is still attempted if the file cannot be created.
        /// </summary>
        private void ForceInstanceToExit(int pIndex)
        {
            try
            {
                System.IO.FileStream myStream = System.IO.File.Create(SelbeBex.Statics.HEROPath.TintWiseInstanceExitFileFullPath);
                myStream.Close();
            }
            catch { }

            try { _Instances[pIndex].Close(); }
            catch { }
        }
        /// <summary>
        /// Opens a connection to the dispenser boards and, when pSetLicenseData is true, copies the
        /// first successfully read board's data into instance 0's settings and the driver INI file.
        /// Only instance 0 is handled, and progress is appended to its log file.
        /// </summary>
        private void LoadLicenseDataFromBoard(bool pSetLicenseData)
        {
            HERO_SynchTestPOS.SynchTestPOS mySaetSynchro = null;
            try
            {
                if (_Settings.Instances.Count > 0)
                {
                    System.IO.StreamWriter myLogWriter = null;
                    string myFunctionName = "LoadLicenseDataFromBoard";
                    try
                    {
                        System.IO.FileInfo myLogFileInfo = new FileInfo(_Settings.Instances[0].LogFileFullPath);
                        myLogWriter = new StreamWriter(myLogFileInfo.FullName, true);

                        // Board reading is needed only for Unknown, Manual or Eureka families;
                        // other families log "Not required".
                        if ((_Settings.Instances[0].DispenserFamily == E_TintWiseDispenserFamily.Unknown)
                            || (_Settings.Instances[0].DispenserFamily == E_TintWiseDispenserFamily.Manual)
                            || (_Settings.Instances[0].DispenserFamily == E_TintWiseDispenserFamily.Eureka))
                        {
                            string fileName = SelbeBex.Statics.HEROPath.TintWiseARCHIDriverINIConfigurationPath;

                            // A missing NumberOfCircuits reads as "0"; a non-numeric value makes
                            // int.Parse throw, which is logged by the catch below.
                            string myCircuitNum = SelbeBex.Statics.INIFile.ReadINIValue(fileName, "Parameters", "NumberOfCircuits", "0");
                            int myCircuitNumInt = int.Parse(myCircuitNum);

                            string myDemoMode = SelbeBex.Statics.INIFile.ReadINIValue(fileName, "Parameters", "DemoMode", "0");
                            // DemoMode counts as on only when the INI value is exactly "-1".
                            bool myDemoModeBool = myDemoMode.Equals("-1", StringComparison.OrdinalIgnoreCase);

                            if ((_Settings.Instances[0].LicenseUsageType != HERO_License.SoftwareLicenses.E_TintWiseLicenseUsageType.TestOrDemonstration) && (myDemoModeBool == false))
                            {
                                string myPosLicenseDataFromBoardPath = System.IO.Path.Combine(SelbeBex.Statics.HEROPath.HERODataPath, "POSLicenseDataFromBoard");
                                if (System.IO.Directory.Exists(myPosLicenseDataFromBoardPath) == false)
                                { System.IO.Directory.CreateDirectory(myPosLicenseDataFromBoardPath); }

                                // A circuit count of 0 is tried as 16.
                                if (myCircuitNumInt == 0) { myCircuitNumInt = 16; }
                                bool myContinue = true;
                                bool myNoMoreBoards = false;
                                // Tries the configured count first. If that fails at 16 or fewer,
                                // one more attempt is made with 32; if it fails above 16, the loop
                                // stops. E.g. 0 tries 16, then 32, then stops; 24 tries only 24.
                                while (myContinue)
                                {
                                    // On the retry pass the count becomes 32 and myContinue is
                                    // cleared, so this is the last attempt whatever its result.
                                    if (myNoMoreBoards) { myCircuitNumInt = 32; myContinue = false; }

                                    mySaetSynchro = new HERO_SynchTestPOS.SynchTestPOS(myCircuitNumInt, myPosLicenseDataFromBoardPath);
                                    LogMessage("Opening connection...(" + myCircuitNumInt.ToString() + ")", myFunctionName, myLogWriter);
                                    if (mySaetSynchro.OpenConnection())
                                    {
                                        myContinue = false;
                                        System.Collections.Generic.List<HERO_SynchTestPOS.E_ReadWriteResult> myReadResult = mySaetSynchro.Read();
                                        if (pSetLicenseData)
                                        {
                                            bool myDataFound = false;
                                            // Stops at the first board whose read result is
                                            // DataReadSuccessfully; boards after it are not
                                            // applied.
                                            for (int i = 0; (i < mySaetSynchro.DataList.Count) && (myDataFound == false); i++)
                                            {
                                                if (myReadResult[i] == HERO_SynchTestPOS.E_ReadWriteResult.DataReadSuccessfully)
                                                {
                                                    _Settings.Instances[0].DispenserCanisters = mySaetSynchro.DataList[i].CanistersNumber;
                                                    SelbeBex.Statics.INIFile.WriteINIValue(fileName, "Parameters", "NumberOfCircuits", mySaetSynchro.DataList[i].CanistersNumber.ToString());
                                                    // The board count is derived from canisters as
                                                    // canisters / 17 + 1 with integer division; e.g. 16
                                                    // gives 1, 24 gives 2 and 34 gives 3.
                                                    SelbeBex.Statics.INIFile.WriteINIValue(fileName, "Parameters", "NumberOfElBoards", ((mySaetSynchro.DataList[i].CanistersNumber / 17) + 1).ToString());
                                                    _Settings.Instances[0].DispenserType = HERO_License.SoftwareLicenses.TintWisePosLicense.DispenserTypesEnumAssociations.GetEnumValueFromIndex(mySaetSynchro.DataList[i].DispenserType);
                                                    // The serial number must be numeric; otherwise
                                                    // int.Parse throws and the catch logs it.
                                                    _Settings.Instances[0].Matricola = int.Parse(mySaetSynchro.DataList[i].SerialNumber);
                                                    // Maps the read dispenser type to a family; types
                                                    // not listed fall back to Unknown.
                                                    switch (_Settings.Instances[0].DispenserType)
                                                    {
                                                        case HERO_License.SoftwareLicenses.E_TintWisePosSubID.PROF_ANTA:
                                                        case HERO_License.SoftwareLicenses.E_TintWisePosSubID.PROF_VENUS:
                                                        case HERO_License.SoftwareLicenses.E_TintWisePosSubID.PROF_SOL:
                                                        case HERO_License.SoftwareLicenses.E_TintWisePosSubID.PROF_CYGNUS:
                                                        case HERO_License.SoftwareLicenses.E_TintWisePosSubID.PROF_NMPI100:
                                                        case HERO_License.SoftwareLicenses.E_TintWisePosSubID.PROF_KAU:
                                                        case HERO_License.SoftwareLicenses.E_TintWisePosSubID.PROF_KAU_BAG:
                                                            _Settings.Instances[0].DispenserFamily = E_TintWiseDispenserFamily.Archimede;
                                                            break;
                                                        case HERO_License.SoftwareLicenses.E_TintWisePosSubID.PROF_JUP:
                                                        case HERO_License.SoftwareLicenses.E_TintWisePosSubID.PROF_SPICA:
                                                        case HERO_License.SoftwareLicenses.E_TintWisePosSubID.PROF_EUREKA_ONE:
                                                        case HERO_License.SoftwareLicenses.E_TintWisePosSubID.PROF_EUREKA_TWO:
                                                        case HERO_License.SoftwareLicenses.E_TintWisePosSubID.PROF_ELEK:
                                                        case HERO_License.SoftwareLicenses.E_TintWisePosSubID.PROF_MS_ONE_DRIVE:
                                                        case HERO_License.SoftwareLicenses.E_TintWisePosSubID.PROF_MS_MULTI:
                                                        case HERO_License.SoftwareLicenses.E_TintWisePosSubID.PROF_HEROJ50:
                                                        case HERO_License.SoftwareLicenses.E_TintWisePosSubID.PROF_HEROJ75:
                                                            _Settings.Instances[0].DispenserFamily = E_TintWiseDispenserFamily.Eureka;
                                                            break;
                                                        case HERO_License.SoftwareLicenses.E_TintWisePosSubID.PROF_NEWTON:
                                                        case HERO_License.SoftwareLicenses.E_TintWisePosSubID.PROF_NEWTON_BAG:
                                                            _Settings.Instances[0].DispenserFamily = E_TintWiseDispenserFamily.Newton;
                                                            break;
                                                        case HERO_License.SoftwareLicenses.E_TintWisePosSubID.PROF_MANUAL:
                                                            _Settings.Instances[0].DispenserFamily = E_TintWiseDispenserFamily.Manual;
                                                            break;
                                                        default:
                                                            _Settings.Instances[0].DispenserFamily = E_TintWiseDispenserFamily.Unknown;
                                                            break;
                                                    }
                                                    myDataFound = true;
                                                }
                                            }
                                        }

                                        // Builds one log line listing each board's read result,
                                        // with details for boards read successfully.
                                        string myMessage = "";
                                        for (int i = 0; i < myReadResult.Count; i++)
                                        {
                                            myMessage += "Board index " + i.ToString() + ": ";
                                            switch (myReadResult[i])
                                            {
                                                case HERO_SynchTestPOS.E_ReadWriteResult.DataReadSuccessfully:
                                                    myMessage += "Canisters number = " + mySaetSynchro.DataList[i].CanistersNumber.ToString() +
                                                    "; Dispenser type = " + mySaetSynchro.DataList[i].DispenserType.ToString() +
                                                    "; Serial number = " + mySaetSynchro.DataList[i].SerialNumber;
                                                    break;
                                                default:
                                                    myMessage += myReadResult[i].ToString();
                                                    break;
                                            }
                                            myMessage += "; ";
                                        }
                                        LogMessage("Read data : " + myMessage, myFunctionName, myLogWriter);
                                    }
                                    else
                                    {
                                        LogMessage("Connection failed", myFunctionName, myLogWriter);
                                        if (myCircuitNumInt <= 16) { myNoMoreBoards = true; }
                                        else { myContinue = false; }
                                    }
                                }
                                mySaetSynchro.Dispose();
                                mySaetSynchro = null;
                            }
                            else { LogMessage("Demo mode = true", myFunctionName, myLogWriter); }
                        }
                        else { LogMessage("Not required", myFunctionName, myLogWriter); }
                    }

                    catch (System.Exception ex) { LogMessage(ex.ToString(), myFunctionName, myLogWriter); }
                    // The log writer is closed whether or not reading succeeded, because the inner
                    // catch only logs.
                    if (myLogWriter != null)
                    {
                        myLogWriter.Close();
                        myLogWriter.Dispose();
                        myLogWriter = null;
                    }
                }
            }
            catch
            {
                // On an outer failure, any open board connection is disposed, ignoring errors from
                // disposing.
                try
                {
                    if (mySaetSynchro != null)
                    {
                        mySaetSynchro.Dispose();
                        mySaetSynchro = null;
                    }
                }
                catch { }
            }

        }
        /// <summary>
        /// Appends a tab-separated date, time and "caller: message" line; a null writer is ignored
        /// and write errors are swallowed.
        /// </summary>
        private void LogMessage(string pMessage, string pCallerFunction, System.IO.StreamWriter pWriter)
        {
            try
            {
                if (pWriter != null)
                {
                    pWriter.WriteLine(System.DateTime.Now.ToShortDateString() + "\t" + System.DateTime.Now.ToLongTimeString() + "\t" + pCallerFunction + ": " + pMessage);
                }
            }
            catch { }
        }

        #endregion "PRIVATE FUNCTIONS"

        #region EVENTS HANDLERS

        #region TINTWISE STARTER

        /// <summary>
        /// Brings the clicked instance to the front: other running instances are hidden, then the
        /// chosen one is shown or started, and it becomes LastInstance.
        /// </summary>
        private void TintWiseStarter_InstanceClick(object sender, System.EventArgs e)
        {
            try
            {
                // Suppresses menu refresh from events raised while showing or starting, and the
                // menu is refreshed once at the end.
                _Loading = true;
                MenuItem myMenuItem = (MenuItem)sender;
                // The item's position in the menu is its instance index, since instance items come
                // first; other items fall outside 0 to _Instances.Count - 1 and are ignored.
                int myIndex = _Icon.ContextMenu.MenuItems.IndexOf(myMenuItem);
                if ((myIndex >= 0) && (myIndex < _Instances.Count))
                {
                    for (int i = 0; i < _Instances.Count; i++)
                    {
                        if ((i != myIndex) && _Instances[i].IsRunning)
                        { _Instances[i].Hide(); }
                    }

                    if (_Instances[myIndex].IsRunning)
                    { _Instances[myIndex].Show(); }
                    else
                    { RunInstance(myIndex); }

                    _Settings.LastInstance = myIndex;
                }
                _Loading = false;
                ManageMenuVisibleEnable();
            }
            catch { }
        }

        /// <summary>
        /// Opens the software update progress form if a software update manager was created.
        /// </summary>
        private void SofwareUpdate_CheckNowClick(object sender, System.EventArgs e)
        {
            try
            {
                if (_SoftwareUpdateManager != null)
                {
                    _SoftwareUpdateManager.ShowProgressForm();
                }
            }
            catch (System.Exception ex) { Utilities.ShowErrorMessage(ex); }
        }
        /// <summary>
        /// _Settings is passed as the update settings for the software updates.
        /// </summary>
        private void SofwareUpdate_SettingsClick(object sender, System.EventArgs e)
        {
            try { ShowSettings(_Settings); }
            catch (System.Exception ex) { Utilities.ShowErrorMessage(ex); }
        }

        /// <summary>
        /// Only the first database update manager is opened, whichever instance it belongs to.
        /// </summary>
        private void DatabaseUpdate_CheckNowClick(object sender, System.EventArgs e)
        {
            try
            {
                if ((_UpdateManager.Count > 0) && (_UpdateManager[0] != null))
                { _UpdateManager[0].ShowProgressForm(); }
            }
            catch (System.Exception ex) { Utilities.ShowErrorMessage(ex); }
        }
        /// <summary>
        /// The first instance's settings are passed as the database update settings.
        /// </summary>
        private void DatabaseUpdate_SettingsClick(object sender, System.EventArgs e)
        {
            try { ShowSettings(_Settings.Instances[0]); }
            catch (System.Exception ex) { Utilities.ShowErrorMessage(ex); }
        }

        private void TintWiseStarter_LicenseClick(object sender, System.EventArgs e)
        {
            try
            {
                _Settings.Instances[0].LogRegistrationEventOnDriverLog("OpenRegistrationPage", "StarterIcon", _LoginType.ToString());
                ShowLicense();
            }
            catch (System.Exception ex) { Utilities.ShowErrorMessage(ex); }
        }

        /// <summary>
        /// Only a License balloon opens the license form; the state is then reset to None so a
        /// later click on an old balloon does nothing.
        /// </summary>
        private void _Icon_BalloonTipClicked(object sender, System.EventArgs e)
        {
            try
            {
                switch (_BaloonInformation.Info)
                {
                    case E_BaloonInformation.License:
                        _Settings.Instances[0].LogRegistrationEventOnDriverLog("OpenRegistrationPage", "StarterBaloon", _LoginType.ToString());
                        ShowLicense();
                        break;
                    case E_BaloonInformation.None:
                        break;
                }
                _BaloonInformation.Info = E_BaloonInformation.None;
            }
            catch (System.Exception ex) { Utilities.ShowErrorMessage(ex); }
        }

        #endregion "TINTWISE STARTER"

        #region TINTWISE INSTANCES

        /// <summary>
        /// Updates busy flags so downloads can see when instances are loading: an instance's own
        /// database manager follows that instance, and the software manager is busy if any instance
        /// is loading.
        /// </summary>
        private void Instance_ProcessStatusChanged(object sender, HERO_ProcessManager.ProcessStatusChangedEventArgs e)
        {
            try
            {
                LicensedProcessManager mySender = (LicensedProcessManager)sender;
                UpgradeDownloadManager myLinkedManager = FindUploadDatabaseManager(mySender);
                if (myLinkedManager != null)
                {
                    myLinkedManager.IsProcessBusy = (e.CurrentStatus == HERO_ProcessManager.E_ProcessStatus.Loading);
                }
                if (_SoftwareUpdateManager != null)
                {
                    bool myBusy = false;
                    for (int i = 0; (i < _Instances.Count) && (myBusy == false); i++)
                    { if (_Instances[i].Status == HERO_ProcessManager.E_ProcessStatus.Loading) { myBusy = true; } }
                    _SoftwareUpdateManager.IsProcessBusy = myBusy;
                }
                ManageMenuVisibleEnable();
            }
            catch (System.Exception ex) { Utilities.ShowErrorMessage(ex); }
        }
        /// <summary>
        /// Returns the database manager whose NumericTag equals the instance's Instance value, or
        /// null. Only instances with the database-update license flag are matched, so managers
        /// created because of the update file alone are never returned here.
        /// </summary>
        private UpgradeDownloadManager FindUploadDatabaseManager(LicensedProcessManager mySender)
        {
            UpgradeDownloadManager myUpgradeDownloadManager = null;
            try
            {
                if ((mySender.License.GetFlag(HERO_License.SoftwareLicenses.E_TintWisePosLicenseFlags.ARCHIDatabaseUpdate)) && (_UpdateManager != null))
                {
                    for (int i = 0; (i < _UpdateManager.Count) && (myUpgradeDownloadManager == null); i++)
                    {
                        if (_UpdateManager[i].NumericTag == mySender.Instance)
                        { myUpgradeDownloadManager = _UpdateManager[i]; }
                    }
                }
            }
            catch { myUpgradeDownloadManager = null; }
            return myUpgradeDownloadManager;
        }

        /// <summary>
        /// Only refreshes the menu.
        /// </summary>
        private void Instance_ProcessStarted(object sender, System.EventArgs e)
        {
            try
            {
                LicensedProcessManager mySender = (LicensedProcessManager)sender;
                ManageMenuVisibleEnable();
            }
            catch (System.Exception ex) { Utilities.ShowErrorMessage(ex); }
        }
        /// <summary>
        /// Handles an instance process ending: a pending restart relaunches it, and any other exit
        /// closes every other instance and shuts the launcher down.
        /// </summary>
        private void Instance_ProcessExited(object sender, System.EventArgs e)
        {
            try
            {
                LicensedProcessManager mySender = (LicensedProcessManager)sender;
                int i = _Instances.IndexOf(mySender);

                // Reached after RestartInstance; the flag is cleared first so the relaunched
                // process's later exit takes the shutdown path.
                if (_RestartingInstance == i)
                {
                    _RestartingInstance = -1;
                    for (int i1 = 0; i1 < _Instances.Count; i1++)
                    {
                        if ((i1 != i) && _Instances[i1].IsRunning)
                        { _Instances[i1].Hide(); }
                    }
                    // The exit file made by ForceInstanceToExit is removed before the relaunch, so
                    // it is not left on disk when the instance starts again.
                    DeleteInstanceExitFile();

                    // The relaunch runs on another thread after a delay, so this handler returns
                    // before the instance is started again.
                    DelayedRunInstance(i);
                }
                else
                {
                    if (_Instances.Count > 1)
                    {
                        // With several instances the exit file is created before the other running
                        // instances are closed, the same way ForceInstanceToExit does it.
                        System.IO.FileStream myStream = System.IO.File.Create(SelbeBex.Statics.HEROPath.TintWiseInstanceExitFileFullPath);
                        myStream.Close();

                        for (int i1 = 0; i1 < _Instances.Count; i1++)
                        {
                            if ((i1 != i) && _Instances[i1].IsRunning)
                            { _Instances[i1].Close(); }
                        }
                    }

                    ExitProgram();
                }
            }
            catch (System.Exception ex) { Utilities.ShowErrorMessage(ex); }
        }
        /// <summary>
        /// Starts a new thread that runs DoDelayedRunInstance with the index boxed as an object.
        /// </summary>
        private void DelayedRunInstance(int pIndex)
        {
            try
            {
                System.Threading.Thread myThreadForRestart;
                myThreadForRestart = new System.Threading.Thread(DoDelayedRunInstance);
                myThreadForRestart.Start(pIndex);
            }
            catch { }
        }
        /// <summary>
        /// Waits 500 ms and then starts the instance; the object must be a boxed int, and any
        /// failure is ignored.
        /// </summary>
        private void DoDelayedRunInstance(object pIndex)
        {
            try
            {
                Thread.Sleep(500);
                RunInstance((int)pIndex);
            }
            catch { }
        }
        #endregion "TINTWISE INSTANCES"

        #region UPDATE
        /// <summary>
        /// Answers a manager's download or install request by asking the user. The reply defaults
        /// to No, so backup requests, an empty question or WaitForTomorrow all end as No unless the
        /// request form changes e.Reply.
        /// </summary>
        private void UpdateManager_Request(object sender, UpdateDownloadManagerRequestEventArgs e)
        {
            try
            {
                string myQuestion = "";
                e.Reply = E_UpdateRequestReply.No;

                UpgradeDownloadManager manager = (UpgradeDownloadManager)sender;
                // Compared with the software manager to choose software or database wording; any
                // other manager counts as a database manager.
                bool myIsSoftwareUpdate = manager.Equals(_SoftwareUpdateManager);

                switch (e.RequestType)
                {
                    case E_UpdateDownloadManagerRequest.AskIfToDownload:
                        if (myIsSoftwareUpdate) { myQuestion = Program._Translater.GetString("SoftwareDownloadNow", "A new version of the software is available, download it now?"); }
                        else { myQuestion = Program._Translater.GetString("DatabaseDownloadNow", "A database update is available, download it now?"); }
                        break;
                    case E_UpdateDownloadManagerRequest.AskIfToInstall:
                        if (myIsSoftwareUpdate) { myQuestion = Program._Translater.GetString("SoftwareInstallNow", "A new version of the software is ready, install it now?"); }
                        else { myQuestion = Program._Translater.GetString("DatabaseInstallDownloadNow", "A database update is ready, install it now?"); }
                        break;
                    case E_UpdateDownloadManagerRequest.AskIfToMakeABackup:
                        break;
                }

                if (myQuestion != "")
                {
                    // The second line of the question names the manager's TextTag, or its section
                    // name when that is empty, plus the update version.
                    myQuestion += "\r\n";
                    if (manager.TextTag != "")
                    { myQuestion = myQuestion + manager.TextTag + " " + manager.Downloader.UpdateFileVersion.ToString(); }
                    else
                    { myQuestion = myQuestion + manager.Downloader.SectionName + " " + manager.Downloader.UpdateFileVersion.ToString(); }

                    if (manager.Settings.WaitForTomorrow == false)
                    {
                        // The request form receives the event arguments, so its choice is written
                        // back into e.Reply for the manager.
                        frmDownloadManagerRequestArgs request = new frmDownloadManagerRequestArgs(manager, myQuestion, e);
                        frmDownloadManagerRequest myForm = new frmDownloadManagerRequest(request);
                        myForm.ShowDialog();
                        myForm.Dispose();
                        myForm = null;
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Reacts to download status changes; Closing shows the balloon, saves the downloader state
        /// and forces instance 0 to exit, and once that exit is reported, Instance_ProcessExited
        /// shuts the launcher down unless a restart is pending.
        /// </summary>
        private void UpdateManager_UpdateStatusChanged(object sender, DownloadUpdateStatusChangedEventArgs e)
        {
            try
            {
                UpgradeDownloadManager manager = (UpgradeDownloadManager)sender;
                switch (e.CurrentStatus)
                {
                    case E_DownloadUpdateStatus.Closing:
                        ShowClosingBaloon((UpgradeDownloadManager)sender);
                        manager.Downloader.Save();
                        ForceInstanceToExit();
                        break;
                    case E_DownloadUpdateStatus.Downloaded:
                        // Downloader state is saved once the download finishes; other statuses
                        // need no action.
                        manager.Downloader.Save();
                        break;
                    case E_DownloadUpdateStatus.None:
                        break;
                    case E_DownloadUpdateStatus.Checking:
                        break;
                    case E_DownloadUpdateStatus.Downloading:
                        break;
                }
            }
            catch { }
        }

        #endregion "UPDATE"

        #region LICENSING

        /// <summary>
        /// Starts uploading when a network appears; when it goes away, uploads in progress are
        /// aborted but the thread is left to finish its current pass.
        /// </summary>
        private void NetworkChange_NetworkAvailabilityChanged(object sender, System.Net.NetworkInformation.NetworkAvailabilityEventArgs e)
        {
            try
            {
                if (e.IsAvailable) { StartUploadThread(); }
                else { StopUploadThread(false); }
            }
            catch { }
        }
        /// <summary>
        /// Runs on a watcher thread when a file in the temp folder is renamed to a request name.
        /// The short sleep gives the writer time to release the file before it is read or deleted.
        /// </summary>
        private void _LoginFSW_Renamed(object sender, RenamedEventArgs e)
        {
            try
            {
                System.Threading.Thread.Sleep(25);
                if (e.Name.Equals(SelbeBex.Statics.HEROPath.TintWiseInstanceLoginFileName, StringComparison.OrdinalIgnoreCase))
                {
                    // The login index decides what the update submenus show, through
                    // ManageMenuVisibleEnable.
                    int myNumber = SelbeBex.Statics.HEROPath.GetCurrentLoginIndex();
                    switch (myNumber)
                    {
                        case 0:
                            _LoginType = E_LoginType.HEROLogin;
                            break;
                        case 1:
                            _LoginType = E_LoginType.CustomerAdministrator;
                            break;
                        default:
                            _LoginType = E_LoginType.Other;
                            break;
                    }

                    ManageMenuVisibleEnable();
                }
                else if (e.Name.Equals(SelbeBex.Statics.HEROPath.TintWiseInstanceLicenseFileName, StringComparison.OrdinalIgnoreCase))
                {
                    // The license request file is deleted before the form opens, so each rename
                    // triggers only one request.
                    System.IO.File.Delete(SelbeBex.Statics.HEROPath.TintWiseInstanceLicenseFileFullPath);
                    _Settings.Instances[0].LogRegistrationEventOnDriverLog("OpenRegistrationPage", "TintWiseMenu", _LoginType.ToString());
                    // The form runs on a new STA thread because Windows Forms dialogs need a
                    // single-threaded apartment, and this handler is not on the UI thread.
                    System.Threading.Thread myThread = new System.Threading.Thread(ShowLicense);
                    myThread.SetApartmentState(System.Threading.ApartmentState.STA);
                    myThread.Start();
                }
            }
            catch (System.Exception ex) { Utilities.ShowErrorMessage(ex); }
        }

        /// <summary>
        /// Starts DoUploadThread only when no earlier upload thread is still alive.
        /// </summary>
        public void StartUploadThread()
        {
            try
            {
                if (IsUploading() == false)
                {
                    _UploadThread = new System.Threading.Thread(DoUploadThread);
                    _UploadThread.Start();
                }
            }
            catch { }
        }
        /// <summary>
        /// True only while an upload thread exists and has not finished.
        /// </summary>
        public bool IsUploading()
        {
            bool myResult = false;
            try
            {
                if ((_UploadThread != null) && (_UploadThread.IsAlive)) { myResult = true; }
            }
            catch { myResult = false; }
            return myResult;
        }
        public void StopUploadThread() { StopUploadThread(true); }
        /// <summary>
        /// Asks each enabled uploader to abort its upload; the thread itself is aborted only when
        /// pAbortThread is true, as in ExitProgram.
        /// </summary>
        public void StopUploadThread(bool pAbortThread)
        {
            try
            {
                if (IsUploading())
                {
                    foreach (InstanceSettings mySettings in _Settings.Instances)
                    {
                        if ((mySettings.UploadEnable) && (mySettings.LogUploaderSettings != null) && (mySettings.LogUploader != null))
                        { mySettings.LogUploader.AbortUpload(); }
                    }

                    if (pAbortThread) { _UploadThread.Abort(); }
                }
            }
            catch { }
        }
        /// <summary>
        /// Every 5 seconds, uploads pending logs for each instance with uploading enabled, saving
        /// the uploader state after a success. The loop ends on shutdown, or after a pass in which
        /// no upload failed while a network was available; e.g. one failure with the network up
        /// means another pass 5 seconds later.
        /// </summary>
        public void DoUploadThread()
        {
            try
            {
                bool allMessageDelivered = false;
                while (_ShuttingDown == false && allMessageDelivered == false)
                {
                    System.Threading.Thread.Sleep(System.TimeSpan.FromSeconds(5));

                    allMessageDelivered = true;

                    foreach (InstanceSettings mySettings in _Settings.Instances)
                    {
                        if ((mySettings.UploadEnable) && (mySettings.LogUploaderSettings != null) && (mySettings.LogUploader != null) &&
                            (mySettings.LogUploader.NeedToUpload))
                        {
                            bool myUploaded = mySettings.LogUploader.UploadFolder();
                            if (myUploaded)
                            {
                                mySettings.LogUploader.Save();
                            }
                            else
                            {
                                // A failure while no network is available does not force another
                                // pass; NetworkChange_NetworkAvailabilityChanged starts a new
                                // thread when the network returns.
                                if (System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable())
                                {
                                    allMessageDelivered = false;
                                }
                            }
                        }
                    }
                }

            }
            catch { }
        }

        #endregion "LICENSING"

        #endregion

    }
}
