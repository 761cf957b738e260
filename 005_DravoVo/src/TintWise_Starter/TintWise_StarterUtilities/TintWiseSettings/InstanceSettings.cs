/*
 * Holds the settings of one dispenser instance. They are serialized to XML through
 * BaseSerializableClass and wrap a TintWisePosLicense that backs DispenserType, Matricola and
 * LicenseUsageType. Load reads the XML; on failure it logs the error to the dispenser log and
 * copies the bad file into a Failed folder. It then derives the dispenser family from the
 * TintWiseINI values on HEROPath, checks the license and, for instance 0, looks for a previous
 * registration. Update and log-upload data live in separate XML files, which the Load/Save and
 * GetXxxFromFile methods locate, import and persist. ShowDispenserInfo opens the edit form and
 * sets RestartNeeded when the usage type, the Utopia flag or the family changed.
 */
using System;
using System.Text;

using System.Xml.Serialization;
using System.IO;
using System.Windows.Forms;
using System.Drawing;

using HERO_License.SoftwareLicenses;
using SelbeBex.BaseClasses;
using SelbeBex.Statics;
using HERO_UpgradeUtilities;
using EvsaBex;

namespace DravoVo

{
    /// <summary>
    /// The XmlIgnore members are runtime-only or derived and are not written to the XML.
    /// DispenserType, Matricola and LicenseUsageType are serialized, and they read and write
    /// straight through _License, so those license values round-trip via these properties.
    /// </summary>
    public class InstanceSettings : BaseSerializableClass, IUpdateSettings, ILogUploadSettings

    {
        //Default constructor used by the xml deserialization
        public InstanceSettings()
        {
            // The license is built with instance byte 0, and setting Instance later during
            // deserialization does not rebuild it.
            _License = new TintWisePosLicense(new byte[8] { 0, 0, 0, 0, 0, 0, 0, 0 }, 0);
        }

        //constructor used when called from code
        public InstanceSettings(StarterSettings pParent, int pInstance)
        {
            _Parent = pParent;
            _Instance = pInstance;
            // The instance index is cast to a byte for the license, so the license is tied to this
            // instance slot.
            _License = new TintWisePosLicense(new byte[8] { 0, 0, 0, 0, 0, 0, 0, 0 }, (byte)pInstance);
        }

        #region Private Members

        /// <summary>
        /// Zero-based index. Description, the Temp folder and the LogUpload folder use it plus one,
        /// and only instance 0 runs CheckForPreviousRegistration in Load.
        /// </summary>
        private int _Instance;
        private int _DatabaseID;
        private StarterSettings _Parent;
        private int _DispenserCanisters;

        private string _DatabaseName = "";
        private string _InstanceDataPath = "";
        private string _StoredDescription = "";
        private Icon _CustomIcon = null;
        private string _CustomIconFileName = "";
        /// <summary>
        /// Default file name for this instance's update info, resolved under XmlPath by
        /// LoadUpdateInfo and SaveUpdateInfo when the shared UpdateData file is absent.
        /// </summary>
        private string _UpdateInfoXmlFileName = "Update.xml";

        private bool _UpdateEnable;

        /// <summary>
        /// SetDefaultData sets this to null. LoadUpdateInfo and SaveUpdateInfo treat null as "no
        /// update info": they create the object only if the instance file exists, or they delete
        /// that file.
        /// </summary>
        private UpgradeDownloader _UpdateInfo = new UpgradeDownloader();
        private UpgradeDownloadManagerSettings _UpdateSettings = new UpgradeDownloadManagerSettings();

        private TintWisePosLicense _License = new TintWisePosLicense(new byte[8] { 0, 0, 0, 0, 0, 0, 0, 0 }, 0); //SetDefaultData (base constructor) sets its data
        private bool _IsFirstLoad;

        /// <summary>
        /// Cached family. GetDispenserFamilyFromTintWise overwrites it on Load, and the
        /// DispenserFamily getter overwrites it for Standard licenses with a listed subtype.
        /// </summary>
        private E_TintWiseDispenserFamily _DispenserFamily = E_TintWiseDispenserFamily.Unknown;
                
        private bool _PreviousLicenseRegistered;
        private bool _RestartNeeded;

        private string _UpdateDataXmlPath = "";
        /// <summary>
        /// LoadUploadInfo replaces this and leaves it null when the uploader settings have no data.
        /// </summary>
        private LogTintWiseProcessing _LogUploader = new LogTintWiseProcessing();
        private LogTintWiseProcessingSettings _LogUploaderSettings = new LogTintWiseProcessingSettings();
        private string _UploadInfoXmlFileName = "Upload.xml";

        private bool _UploadEnable;

        #endregion


        #region Public Members

        [XmlIgnore]
        public string LogFileFullPath
        {
            get
            {
                // The result stays empty if building the path throws. Callers such as
                // LogRegistrationEventOnDriverLog then fail when they create a FileInfo from it.
                string lFileFullPath = "";
                try
                {
                    string lPath = SelbeBex.Statics.HEROPath.TintWiseARCHIDriverLocalPath;
                    // Reading DispenserFamily also refreshes the _DispenserFamily cache as a side
                    // effect.
                    if (DispenserFamily == E_TintWiseDispenserFamily.Newton)
                    {
                        // string.Replace changes every occurrence of "ARCHI" in the driver path,
                        // so a Newton log goes to the Newton_Teo driver folder. The final path is
                        // <folder>\Log\Dispenser.log.
                        lPath = lPath.Replace("ARCHI", "Newton_Teo");
                    }
                    lFileFullPath= Path.Combine(lPath, "Log", "Dispenser.log");
                }
                catch
                {
                }
                return lFileFullPath;
            }
        }


        [XmlIgnore]
        public bool RestartNeeded { get { return _RestartNeeded; } set { _RestartNeeded = value; } }
        [XmlIgnore]
        public bool PreviousLicenseRegistered { get { return _PreviousLicenseRegistered; } set { _PreviousLicenseRegistered = value; } }
        
        
        /// <summary>
        /// Describes what kind of machine would be installed
        /// </summary>
        public E_TintWisePosSubID DispenserType
        {
            // There is no local field: the subtype lives in the license, so changing it can change
            // DispenserFamily.
            get { return _License.DispenserType; }
            set { _License.DispenserType = value; }
        }

        /// <summary>
        /// Instance Index
        /// </summary>
        public int Instance
        {
            get { return _Instance; }
            set { _Instance = value; }
        }

        public E_TintWiseLicenseUsageType LicenseUsageType
        {
            get { return _License.LicenseUsageType; }
            set { _License.LicenseUsageType = value; }
        }

        [XmlIgnore]
        public E_TintWiseDispenserFamily DispenserFamily
        {
            get
            {
                try
                {
                    // The getter starts from the cached value. Only a Standard license with one of
                    // the listed subtypes replaces it. Other usage types, or an unlisted subtype,
                    // return whatever was cached, for example the INI-derived family from Load.
                    E_TintWiseDispenserFamily lRet = _DispenserFamily;
                    switch (_License.LicenseUsageType)
                    {
                        case E_TintWiseLicenseUsageType.Standard:
                            switch (DispenserType)
                            {
                                // Example: Standard with Archi_CP gives Archimede, and with
                                // Eureka_PD gives Eureka.
                                case E_TintWisePosSubID.Archi_N:
                                case E_TintWisePosSubID.Archi_CP:
                                    lRet = E_TintWiseDispenserFamily.Archimede;
                                    break;
                                case E_TintWisePosSubID.Archi_N_ND:
                                case E_TintWisePosSubID.Archi_N_ND_PK:
                                    lRet = E_TintWiseDispenserFamily.Archimede;
                                    break;
                                case E_TintWisePosSubID.Eureka_P:
                                case E_TintWisePosSubID.Eureka_PD:
                                    lRet = E_TintWiseDispenserFamily.Eureka;
                                    break;
                                case E_TintWisePosSubID.Newton_S:
                                    lRet = E_TintWiseDispenserFamily.Newton;
                                    break;
                                case E_TintWisePosSubID.Manual_Bulk:
                                    lRet = E_TintWiseDispenserFamily.Manual;
                                    break;

                            }
                            break;
                        case E_TintWiseLicenseUsageType.OnlinePackAlone:
                        case E_TintWiseLicenseUsageType.Utopia:
                        case E_TintWiseLicenseUsageType.EmergencyStandalone:
                            break;

                    }
                    // Writing back makes every read of this getter update the cache that
                    // WriteEMachineOnIni and LogFileFullPath depend on.
                    _DispenserFamily = lRet;
                    return lRet;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            set
            {
                // A value set here lasts only until the next read when the license is Standard
                // with a listed subtype.
                _DispenserFamily = value;
            }
        }

                                


        /// <summary>
        /// Machine Serial Number
        /// </summary>
        public int Matricola
        {
            // The serial number is stored in the license. HasAllInformation and
            // GetLogUploadInfoFromFile test against it.
            get { return _License.Matricola; }
            set { _License.Matricola = value; }
        }


        /// <summary>
        /// Database Name used
        /// </summary>
        public string DatabaseName
        {
            get { return _DatabaseName;  }
            set {  _DatabaseName = value;}
        }

        /// <summary>
        /// Database Name ID number used
        /// </summary>
        public int DatabaseID
        {
            get { return _DatabaseID; }
            set { _DatabaseID = value; }
        }
                
            
        /// <summary>
        /// Instance data path used
        /// </summary>
        public string InstanceDataPath
        {
            get { return _InstanceDataPath; }
            set { _InstanceDataPath = value; }
        }

        [XmlIgnore]
        public StarterSettings Parent 
        { 
            get { 
                    return _Parent; 
                }
            set { _Parent = value; }
        }

        public int DispenserCanisters
        {
            get { return _DispenserCanisters; }
            set { _DispenserCanisters = value; }
        }

        public string StoredDescription
        {
            get { return _StoredDescription; }
            set {_StoredDescription = value; }
        }

        [XmlIgnore]
        public string Description
        {
            get
            {
                string lDescription = "";
                // A non-empty stored description wins. Otherwise the name is generated: instance 0
                // gives "TintWise" and instance 2 gives "TintWise_3".
                if (_StoredDescription != "")
                {
                    lDescription = _StoredDescription;
                }
                else
                {
                    lDescription = "TintWise";
                    if(_Instance!=0){
                        lDescription = lDescription + "_" + (_Instance+1).ToString();
                    }
                }
                return lDescription;
            }
            set
            {
                // This writes the same field as StoredDescription, so assigning "" switches back
                // to the generated name.
                _StoredDescription = value;
            }
        }

        [XmlIgnore]
        public Icon CustomIcon
        {
            get { return _CustomIcon; }
            set { _CustomIcon = value; }
        }

        public string CustomIconFileName
        {
            get { return _CustomIconFileName; }
            set { _CustomIconFileName = value; }
        }

 
        /// <summary>
        /// Functions from IUpdateSettings
        /// </summary>
        [XmlIgnore]
        public UpgradeDownloader UpdateInfo
        {
            get { return _UpdateInfo; }
            set { _UpdateInfo = value; }
        }

        public bool UpdateEnable
        {
            get { return _UpdateEnable; }
            set { _UpdateEnable = value; }
        }

        public UpgradeDownloadManagerSettings UpdateSettings
        {
            get { return _UpdateSettings; }
            set { _UpdateSettings = value; }

        }


        public bool IsFirstLoad
        {
            get { return _IsFirstLoad; }
            set { _IsFirstLoad = value; }
        }


        /// <summary>
        /// There is no setter, so the XML serializer never replaces the license object; its
        /// serialized data flows through the license-backed properties.
        /// </summary>
        [XmlIgnore]
        public TintWisePosLicense License
        {
            get { return _License; }
        }


        [XmlIgnore]
        public string UpdateInfoXmlFileName
        {
            get { return _UpdateInfoXmlFileName; }
            set { _UpdateInfoXmlFileName = value; }
        }

        [XmlIgnore]
        public string UploadInfoXmlFileName
        {
            get { return _UploadInfoXmlFileName; }
            set { _UploadInfoXmlFileName = value; }
        }


        [XmlIgnore]
        public bool SilentUpdate
        {
            get
            {
                try
                {
                    // The comparison ignores case, so any casing of SilentUpdateString counts as
                    // silent.
                    return _UpdateSettings.UpdateCommandLine.Equals(Utilities.SilentUpdateString, StringComparison.OrdinalIgnoreCase);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            set
            {
                try
                {
                    // Setting false clears the command line to "", which discards any other
                    // command line held there.
                    if (value)
                    {
                        _UpdateSettings.UpdateCommandLine = Utilities.SilentUpdateString;
                    }
                    else
                    {
                        _UpdateSettings.UpdateCommandLine = "";
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Functions From ILogUploadSettings
        /// </summary>

        [XmlIgnore]
        public LogTintWiseProcessing LogUploader
        {
            get { return _LogUploader; }
            set { _LogUploader=value;}
        }

        public bool UploadEnable
        {
            get { return _UploadEnable; }
            set { _UploadEnable = value; }
        }

        public LogTintWiseProcessingSettings LogUploaderSettings
        {
            get { return _LogUploaderSettings; }
            set { _LogUploaderSettings = value; }
        }

        public string UpdateDataXmlPath
        {
            get { return _UpdateDataXmlPath; }
            set
            {
                // The stored value is always recomputed as the UpdateData folder under the current
                // standard DB path, with a trailing separator; the assigned value is not stored.
                _UpdateDataXmlPath = Path.Combine(SelbeBex.Statics.HEROPath.TintWiseCurrentStandardDBPath, "UpdateData") + Path.DirectorySeparatorChar;
            }
        }

        /// <summary>
        /// Appends one registration-family row, stamped with the current local time, to the
        /// dispenser log. It creates the log folder if needed and returns false on any exception,
        /// including an empty log path.
        /// </summary>
        public bool LogRegistrationEventOnDriverLog(string pSource, string pType, string pAdditions)
        {
            bool lRet = false;
            try
            {
                LogRowRegistrationFamily lRow = new LogRowRegistrationFamily();
                
                lRow.Family =E_TWLogFamily.TWF_REGISTRATION;

                lRow.DataSource = pSource;
                lRow.DataType = pType;
                lRow.DataAdditions = pAdditions;
                lRow.Date = DateTime.Now;
                
                // CalculateLogRow runs after every field has been set and before OnFileRow is
                // written.
                lRow.CalculateLogRow();

                FileInfo fi = new FileInfo(LogFileFullPath);
                if(!Directory.Exists(fi.DirectoryName))
                {
                    Directory.CreateDirectory(fi.DirectoryName);
                }

                // The writer opens in append mode with the system default encoding, so earlier
                // rows are kept.
                StreamWriter sw = new StreamWriter(fi.FullName, true, Encoding.Default);
                sw.WriteLine(lRow.OnFileRow);
                sw.Close();
                lRet = true;
            }
            catch
            {
                lRet = false;
            }
            return lRet;
        }

        /// <summary>
        /// Pushes the current family into the shared INI values on HEROPath, the reverse of
        /// GetDispenserFamilyFromTintWise. Archimede and Eureka share the ARCHI type and differ
        /// only by the Eureka flag. Newton and Manual leave that flag as it was, and Unknown writes
        /// nothing. The method returns true unless a setter throws.
        /// </summary>
        public bool WriteEMachineOnIni()
        {
            bool lRet = false;
            try
            {
                switch (DispenserFamily)
                {
                    case E_TintWiseDispenserFamily.Archimede:
                        SelbeBex.Statics.HEROPath.TintWiseINIMachineType = (int)MachineTypeForINI.ARCHI;
                        SelbeBex.Statics.HEROPath.TintWiseINIIsEureka = false;
                        break;
                    case E_TintWiseDispenserFamily.Eureka:
                        SelbeBex.Statics.HEROPath.TintWiseINIMachineType = (int)MachineTypeForINI.ARCHI;
                        SelbeBex.Statics.HEROPath.TintWiseINIIsEureka = true;
                        break;
                    case E_TintWiseDispenserFamily.Newton:
                        SelbeBex.Statics.HEROPath.TintWiseINIMachineType = (int)MachineTypeForINI.NEWTON;
                        break;
                    case E_TintWiseDispenserFamily.Manual:
                        SelbeBex.Statics.HEROPath.TintWiseINIMachineType = (int)MachineTypeForINI.MANUAL;
                        break;
                    case E_TintWiseDispenserFamily.Unknown:
                        break;

                }
                lRet = true;
            }
            catch
            {
                lRet = false;
            }
            return lRet;
        }

        /// <summary>
        /// The serial number is the only field checked; any non-zero Matricola counts as complete.
        /// </summary>
        public bool HasAllInformation()
        {
            try 
            {
                return (Matricola != 0);
            }
            catch (Exception e)
            {
                throw e;
            }
        }


        public bool RefreshIcon()
        {
            bool lRet = false;
            try
            {
                // The icon file is resolved relative to XmlPath. If the name is empty or the file
                // is missing, the previously loaded icon is kept.
                if (_CustomIconFileName != "" && File.Exists(Path.Combine(base.XmlPath, _CustomIconFileName)))
                {
                    _CustomIcon = null;
                    _CustomIcon = new Icon(Path.Combine(base.XmlPath, _CustomIconFileName));
                }
            }
            catch 
            {
                lRet = false;
            }
            return lRet;
        }



        public DialogResult ShowDispenserInfo()
        {
            try
            {
                // These values are captured before the modal form edits this instance, so changes
                // can be detected afterwards.
                E_TintWiseDispenserFamily lOldDispenserFamily = this.DispenserFamily;
                E_TintWiseLicenseUsageType lOldLicenseUsageType = this.License.LicenseUsageType;
                bool lOldOnlineUtopiaFlag = this.License.GetFlag(E_TintWisePosLicenseFlags.UtopiaAvailable);  

                DialogResult lRet = DialogResult.Cancel;
                frmDispenserInfo lfrmDispenserInfo = new frmDispenserInfo(this);
                lRet = lfrmDispenserInfo.ShowDialog();
                
                lfrmDispenserInfo.Dispose(); lfrmDispenserInfo = null;

                // The flag is reset on each call, so only changes made in this dialog session
                // count.
                _RestartNeeded = false;
                // Only entering or leaving OnlinePackAlone requires a restart; a switch between
                // two other usage types does not.
                if (lOldLicenseUsageType == E_TintWiseLicenseUsageType.OnlinePackAlone && License.LicenseUsageType !=E_TintWiseLicenseUsageType.OnlinePackAlone)
                {
                    _RestartNeeded = true;
                }
                if (lOldLicenseUsageType != E_TintWiseLicenseUsageType.OnlinePackAlone && License.LicenseUsageType ==E_TintWiseLicenseUsageType.OnlinePackAlone)
                {
                    _RestartNeeded = true;
                }

                if (lOldOnlineUtopiaFlag != License.GetFlag(E_TintWisePosLicenseFlags.UtopiaAvailable))
                {
                    _RestartNeeded = true;
                }
                // The getter recomputes the family from the possibly edited license, for example a
                // new DispenserType.
                if (lOldDispenserFamily != this.DispenserFamily)
                {
                    _RestartNeeded = true;
                }
                return lRet;
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region Upgrade data Members

        /// <summary>
        /// Three cases. When _UpdateInfo is null, a new downloader is created only if the instance
        /// file exists under XmlPath; otherwise it stays null and the method returns false. When it
        /// is not null, the shared UpdateData\Update.xml under the current standard DB path is
        /// preferred over the instance file. The temp folder is always
        /// XmlPath\Temp&lt;instance+1&gt;, for example Temp1 for instance 0.
        /// </summary>
        public bool LoadUpdateInfo()
        {
            bool lRet = false;
            try 
            {
                if (_UpdateInfo == null)
                {
                    if (File.Exists(Path.Combine(XmlPath, UpdateInfoXmlFileName)))
                    {
                        _UpdateInfo = new UpgradeDownloader();
                        _UpdateInfo.XmlPath = XmlPath;
                        _UpdateInfo.XmlFileName = UpdateInfoXmlFileName;
                        _UpdateInfo.TempPath = Path.Combine(XmlPath, "Temp" + (_Instance + 1).ToString());
                        lRet = _UpdateInfo.Load();
                    }
                }
                else if (_UpdateInfo != null && File.Exists(Path.Combine(SelbeBex.Statics.HEROPath.TintWiseCurrentStandardDBPath, "UpdateData", "Update.xml")))
                {
                    _UpdateInfo.XmlPath = Path.Combine(SelbeBex.Statics.HEROPath.TintWiseCurrentStandardDBPath, "UpdateData") + Path.DirectorySeparatorChar;
                    _UpdateInfo.XmlFileName = "Update.xml";
                    _UpdateInfo.TempPath = Path.Combine(XmlPath, "Temp" + (_Instance + 1).ToString());
                    lRet = _UpdateInfo.Load();
                }
                else if (_UpdateInfo != null)
                {
                    _UpdateInfo.XmlPath = XmlPath;
                    _UpdateInfo.XmlFileName = UpdateInfoXmlFileName;
                    _UpdateInfo.TempPath = Path.Combine(XmlPath, "Temp" + (_Instance + 1).ToString());
                    lRet = _UpdateInfo.Load();
                }
            }
            catch
            {
                lRet = false;
            }
            return lRet;
        }


        /// <summary>
        /// This mirrors LoadUpdateInfo's path choice. With null update info, the instance file is
        /// deleted and false is returned. The shared UpdateData file is written only when it
        /// already exists; otherwise the instance file under XmlPath is written.
        /// </summary>
        public bool SaveUpdateInfo()
        {
            bool lRet = false;
            try 
            {
                if (_UpdateInfo == null)
                {
                    if (File.Exists(Path.Combine(XmlPath, UpdateInfoXmlFileName)))
                    {
                        File.Delete(Path.Combine(XmlPath, UpdateInfoXmlFileName));
                    }
                }
                else if (_UpdateInfo != null && File.Exists(Path.Combine(SelbeBex.Statics.HEROPath.TintWiseCurrentStandardDBPath, "UpdateData", "Update.xml")))
                {
                    _UpdateInfo.XmlPath = Path.Combine(SelbeBex.Statics.HEROPath.TintWiseCurrentStandardDBPath, "UpdateData") + Path.DirectorySeparatorChar;
                    _UpdateInfo.XmlFileName = "Update.xml";
                    lRet = _UpdateInfo.Save();
                }
                else if (_UpdateInfo != null)
                {
                    _UpdateInfo.XmlPath = XmlPath;
                    _UpdateInfo.XmlFileName = UpdateInfoXmlFileName;
                    lRet = _UpdateInfo.Save();
                }
            }
            catch
            {
                lRet = false;
            }
            return lRet;
        }

        public bool LoadUploadInfo()
        {
            bool lRet = false;
            try
            {
                // The old uploader is discarded first, so it ends up null when the settings are
                // missing or have no data.
                _LogUploader = null;
                if (_LogUploaderSettings != null && _LogUploaderSettings.HasData)
                {
                    // Uploader working folder is XmlPath\LogUpload<instance+1>, for example
                    // LogUpload1 for instance 0.
                    _LogUploader = new LogTintWiseProcessing(Path.Combine(XmlPath, "LogUpload" + (_Instance + 1).ToString()));
                    _LogUploader.XmlFileName = UploadInfoXmlFileName;
                    _LogUploader.XmlPath = XmlPath;
                    _LogUploader.Load();
                    // This instance's settings object is assigned after Load, so the uploader
                    // shares it by reference.
                    _LogUploader.Settings = _LogUploaderSettings;
                    lRet = true;
                }
            }
            catch
            {
                lRet = false;
            }
            return lRet;
        }

        public bool SaveUploadInfo()
        {
            bool lRet = false;
            try
            {
               // A null _LogUploader, left by LoadUploadInfo, throws here, and the catch handles
               // it.
               _LogUploader.Save();
            }
            catch
            {
                lRet = false;
            }
            return lRet;
        }

        public bool GetUpdateInfoFromFile(string pXmlFullFileName)
        {
            bool lRet = false;
            try
            {
                if (File.Exists(pXmlFullFileName))
                {
                    UpgradeDownloader lNewUpdateInfo = new UpgradeDownloader();
                    lNewUpdateInfo.XmlFullFileName = pXmlFullFileName;
                    lRet = lNewUpdateInfo.Load();
                    // The update is imported only when the file loaded and its section name
                    // differs, ignoring case, from StandardHEROTintWiseUpdateSectionName.
                    if (lRet && !lNewUpdateInfo.SectionName.Equals(Utilities.StandardHEROTintWiseUpdateSectionName, StringComparison.OrdinalIgnoreCase))
                    {
                        // A non-empty UserPassword causes the user to be prompted; cancelling the
                        // form rejects the import.
                        if (lNewUpdateInfo.UserPassword != "")
                        {
                            DownloadUpdatePasswordRequiredEventArgs lArgs = new DownloadUpdatePasswordRequiredEventArgs();
                            lArgs.CheckPassword = lNewUpdateInfo.UserPassword;
                            UpgradeDownloadManager.StaticShowUserPasswordForm(lArgs, lNewUpdateInfo.SectionName);
                            lRet = (!lArgs.Cancel);
                        }
                        if (lRet)
                        {
                            // The previously recorded CurrentFileVersion is carried over, or a
                            // fresh FileVersion is used when there was no update info, so
                            // importing new settings does not replace it.
                            FileVersion lOldFileVersion = (_UpdateInfo != null) ? _UpdateInfo.CurrentFileVersion : new FileVersion();
                            _UpdateInfo = lNewUpdateInfo;
                            _UpdateInfo.CurrentFileVersion = lOldFileVersion;
                            // The imported info is persisted immediately, and the save result
                            // becomes the return value.
                            lRet = SaveUpdateInfo();
                        }
                    }
                }
            }
            catch 
            {
                lRet = false;
            }
            return lRet;
        }

        public bool GetLogUploadInfoFromFile(string pXmlFullFileName)
        {
            bool lRet = false;
            try
            {
                if (File.Exists(pXmlFullFileName))
                {
                    LogTintWiseProcessingSettings lNewLogUploaderSettings = new LogTintWiseProcessingSettings();
                    lNewLogUploaderSettings.XmlFullFileName = pXmlFullFileName;
                    // The file must load and contain data before anything is compared or replaced.
                    if (lNewLogUploaderSettings.Load() && lNewLogUploaderSettings.HasData)
                    {
                        lRet = true;
                        if (lNewLogUploaderSettings.Customer != null && lNewLogUploaderSettings.Customer.DispenserSerialNumber != "")
                        {
                            // The file's customer serial is compared as text with Matricola, and
                            // its dispenser type as an int with the license subtype. For example,
                            // serial "1234" against Matricola 1235 triggers the warning, and
                            // answering No rejects the file.
                            if (lNewLogUploaderSettings.Customer.DispenserSerialNumber != _License.Matricola.ToString() ||
                                (int)lNewLogUploaderSettings.Customer.DispenserType != (int)_License.DispenserType)
                            {
                                DialogResult lResult = MessageBox.Show(Program._Translater.GetString("The dispenser information are not compatible, import the file anyway?"),
                                    Program._Translater.GetString("Warning"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                                lRet = (lResult == DialogResult.Yes);
                            }
                        }
                        if (lRet)
                        {
                            // On acceptance the new settings replace the old ones and the uploader
                            // is rebuilt from them. LoadUploadInfo's result does not affect the
                            // return value.
                            _LogUploaderSettings = lNewLogUploaderSettings;
                            LoadUploadInfo();
                        }
                    }
                }
            }
            catch 
            {
                lRet=false;   
            }
            return lRet;
        }

        public void CheckForPreviousRegistration()
        {
            try
            {
                // Starts as not registered, so any failure in the calls below leaves it false.
                _PreviousLicenseRegistered = false;
                NIT_Licence.NIT_ModLicenceClass lLicense = new NIT_Licence.NIT_ModLicenceClass();
                string lMoldules = "NIT" + "\r\n" + "DP" + "\r\n" + "NCDF";
                // Attiva receives the module list by ref before Registrato is queried, and
                // Registrato's answer sets _PreviousLicenseRegistered.
                lLicense.Attiva(ref lMoldules);
                _PreviousLicenseRegistered = lLicense.Registrato("DA", "0");
                if (!_PreviousLicenseRegistered)
                {
                    try
                    {
                        string s1 = (string)Microsoft.Win32.Registry.GetValue(Microsoft.Win32.Registry.CurrentUser + @"\Software\VB and VBA Program Settings\ArchiSettings\MidaVia", "CheckUpdate", "");
                        // Registry.GetValue returns null when the key is missing and the ""
                        // default when the value is missing. Both cases mean this block has not
                        // run yet for the current user.
                        if (s1 == null || s1 == "")
                        {
                            // Writing "yes" first makes the trial adjustment below run at most
                            // once per user.
                            Microsoft.Win32.Registry.SetValue(Microsoft.Win32.Registry.CurrentUser + @"\Software\VB and VBA Program Settings\ArchiSettings\MidaVia", "CheckUpdate", "yes");
                            string s2 = (string)Microsoft.Win32.Registry.GetValue(Microsoft.Win32.Registry.CurrentUser + @"\Software\VB and VBA Program Settings\ArchiSettings\MidaVia", "g", "");
                            if (s2 != "")
                            {
                                s2 = lLicense.DeCriptaStringa(s2);
                                int DaysToRemove = Int32.Parse(s2);
                                // The parsed day count can only shorten the trial. Example: with
                                // TrialDaysLeft 30 and a parsed value of 10, FirstTimeTrialDays
                                // becomes 10; with a parsed value of 40 it stays 30.
                                _License.FirstTimeTrialDays = Math.Min(_License.TrialDaysLeft, DaysToRemove);
                                // The license is reset and then re-checked so the new trial length
                                // takes effect.
                                _License.ResetLicense();
                                _License.CheckLicense();
                            }
                        }
                    }
                    catch
                    {
                    }

                }


            }
            catch
            {
            }
        }


        #endregion 

        #region IBaseSerialization Member


        public override bool Load()
        {
            bool lRet = false;
            try
            {
                if (!File.Exists(XmlFullFileName))
                {
                    // A missing file is only logged; base.Load still runs and decides the result.
                    LogRegistrationEventOnDriverLog("InstanceSettings", "Load", "FileMissing: " + XmlFullFileName);
                }

                lRet = base.Load();
                if (!lRet)
                {
                    string lEx = "-No Exception-";
                    if (base.LastException != null)
                    {
                        // Newlines in the exception text are replaced with "|" so the whole
                        // exception stays on one log row.
                        lEx = base.LastException.ToString().Replace(Environment.NewLine, "|");
                    }
                    LogRegistrationEventOnDriverLog("InstanceSettings", "LoadFailed", lEx);
                    try
                    {
                        string lPath = Path.Combine(XmlPath, "Failed"); ;
                        if (!Directory.Exists(lPath)) { Directory.CreateDirectory(lPath); }
                        // The copy goes to
                        // XmlPath\Failed\<year>-<month>-<day>_<hour>-<minute>.xml, with no zero
                        // padding. A second failure within the same minute makes File.Copy throw,
                        // and that error is swallowed.
                        string lFilename = Path.Combine(lPath, DateTime.Now.Year.ToString() + "-" + DateTime.Now.Month.ToString() + "-" + DateTime.Now.Day.ToString() + "_" +
                                                                    DateTime.Now.Hour.ToString() + "-" + DateTime.Now.Minute.ToString() + ".xml");
                        File.Copy(XmlFullFileName, lFilename);
                        LogRegistrationEventOnDriverLog("InstanceSettings", "CreatedFailedFileCopy", lFilename);
                    }
                    catch
                    {
                    }

                }

                // These steps run whether or not base.Load succeeded. The INI-derived family is
                // cached first; for Standard licenses the DispenserFamily getter can still
                // override it.
                GetDispenserFamilyFromTintWise();
                _License.CheckLicense();
                // The previous-registration check runs only for the first instance, and not for
                // the license type excluded in this condition.
                if (_Instance == 0 && License.LicenseType != HERO_License.E_SoftwareLicenseType.MidaViaNotualInternal)
                {
                    CheckForPreviousRegistration();
                }
            }
            catch
            {
            }
            return lRet;
        }

        /// <summary>
        /// The file-location overrides only delegate to the base and are XmlIgnore, so the settings
        /// file never stores its own location.
        /// </summary>
        [XmlIgnore]
        public override string XmlPath
        {
            get
            {
                return base.XmlPath;
            }
            set
            {
                base.XmlPath = value;
            }
        }

        [XmlIgnore]
        public override string XmlFileName
        {
            get
            {
                return base.XmlFileName;
            }
            set
            {
                base.XmlFileName = value;
            }
        }

        [XmlIgnore]
        public override Exception LastException
        {
            get { return base.LastException; }
        }

        /// <summary>
        /// Sets all the data of the class to the default.
        /// This Function is one of the most Important of the class, 
        /// it has to be customized to correctly set all the properties of the class def
        /// </summary>
        protected override void SetDefaultData()
        {
            // The license subtype and serial are reset through the license-backed properties.
            // _Instance, _Parent, _DispenserFamily, _LogUploader and LicenseUsageType are not
            // reset. _UpdateInfo becomes null, so no update info exists until LoadUpdateInfo finds
            // a file.
            try
            {
                DispenserType = E_TintWisePosSubID.Unknown;
                this.Matricola = 0;
                _DatabaseName = "";
                _DatabaseID = 0;
                _InstanceDataPath = "";
                _DispenserCanisters = 0;

                _StoredDescription = "";

                _CustomIcon = null;
                _CustomIconFileName = "";

                _UpdateInfo = null;
                _UpdateSettings = new UpgradeDownloadManagerSettings();
                _UpdateEnable = false;

                _LogUploaderSettings = new LogTintWiseProcessingSettings();
                _UploadEnable = false;
                // Marks freshly defaulted data; DoCloneInfoFrom sets this back to false.
                _IsFirstLoad = true;
     


            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Copies the persisted data from another InstanceSettings. _UpdateInfo and
        /// _LogUploaderSettings are assigned by reference, so afterwards both objects share them.
        /// LicenseUsageType, _Instance and _Parent are not copied.
        /// </summary>
        protected override void DoCloneInfoFrom(object pClone)
        {
            try
            {
                InstanceSettings lClone = (InstanceSettings)pClone;
                DispenserType = lClone.DispenserType;
                this.Matricola = lClone.Matricola;
                _DatabaseName = lClone._DatabaseName;
                _DatabaseID = lClone._DatabaseID;
                _InstanceDataPath = lClone._InstanceDataPath;
                _StoredDescription = lClone._StoredDescription;
                _CustomIconFileName = lClone._CustomIconFileName;
                _DispenserCanisters = lClone._DispenserCanisters;

                _UpdateInfo = lClone._UpdateInfo;
                _UpdateSettings = lClone._UpdateSettings;
                _UpdateEnable = lClone._UpdateEnable;

                _LogUploaderSettings = lClone._LogUploaderSettings;
                _UploadEnable = lClone._UploadEnable;

                
                _IsFirstLoad = false;

                // The icon object is not copied; it is reloaded from the copied file name under
                // this object's XmlPath.
                this.RefreshIcon();
            }
            catch (Exception e)
            {
                throw e;
            }
        }


        #endregion


        #region Locals
        private void GetDispenserFamilyFromTintWise()
        {
            // Reset first, so a missing INI value or an unrecognized machine type leaves the
            // family Unknown.
            _DispenserFamily = E_TintWiseDispenserFamily.Unknown;
            try
            {
                if (SelbeBex.Statics.HEROPath.IsTintWiseINIMachineTypeAvailable)
                {
                    switch (SelbeBex.Statics.HEROPath.TintWiseINIMachineType)
                    {
                        case (int)MachineTypeForINI.ARCHI:
                            // The INI has a single ARCHI type for both families; the Eureka flag
                            // decides between Eureka and Archimede.
                            if (SelbeBex.Statics.HEROPath.TintWiseINIIsEureka)
                            {
                                _DispenserFamily = E_TintWiseDispenserFamily.Eureka;
                            }
                            else
                            {
                                _DispenserFamily = E_TintWiseDispenserFamily.Archimede;
                            }
                            break;
                        case (int)MachineTypeForINI.MANUAL:
                            _DispenserFamily = E_TintWiseDispenserFamily.Manual;
                            break;
                        case (int)MachineTypeForINI.NEWTON:
                            _DispenserFamily = E_TintWiseDispenserFamily.Newton;
                            break;
                        default:
                            break;
                    }
                }
            }
            catch 
            {
            }
        }

        #endregion

    }
}
