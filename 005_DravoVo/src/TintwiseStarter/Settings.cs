/*
 * Persists starter configuration (shop, company, startup option, default and last instance, update
 * settings) as StarterSettings.xml in the Starter data folder, and keeps one InstanceSettings per
 * instance, each in its own InstanceN.xml under Instances. Load reads the base data, makes sure at
 * least one instance exists, then loads each instance, feeds it the shared Update.xml when
 * present, loads its update and upload info and processes pending log uploads. Save writes the
 * base data and then every instance. Update info lives in an UpgradeDownloader that is found by
 * appending "Update.xml" to UpdateXmlPath.
 */
using System;
using System.Collections.Generic;
using HERO_License.SoftwareLicenses;
using HERO_Translater;
using HERO_UnitText;
using HERO_UpgradeUtilities;
using SelbeBex;
using SelbeBex.BaseClasses;
using SelbeBex.Statics;
using System.IO;

namespace DravoVo
{
    public class StarterSettings : BaseSerializableClass, IUpdateSettings
    {
        private List<InstanceSettings> _Instances = new List<InstanceSettings>();
        private string _ShopName = "";
        private string _CompanyName = "";
        private E_StartUpOption _StartUpOption = E_StartUpOption.RunAll;
        private UpgradeDownloader _UpdateInfo = new UpgradeDownloader();
        private UpgradeDownloadManagerSettings _UpdateSettings = new UpgradeDownloadManagerSettings();
        private int _LastInstance = 0;
        private int _DefaultInstance = 0;
        private bool _UpdateEnable = false;
        /// <summary>
        /// Used as a string prefix: "Update.xml" is appended directly, so a folder value needs a
        /// trailing separator.
        /// </summary>
        private string _UpdateXmlPath = "";

        public StarterSettings() : this(false) { }

        public StarterSettings(bool pLoad)
        {
            try
            {
                XmlFileName = "StarterSettings.xml";
                XmlPath = Path.Combine(HEROPath.HERODataPath, "Starter");

                // When the standard DB already has UpdateData/Update.xml, that folder is used with
                // a trailing separator so that appending "Update.xml" gives the full file path.
                if (File.Exists(Path.Combine(HEROPath.TintWiseCurrentStandardDBPath, "UpdateData", "Update.xml")))
                {
                    UpdateXmlPath = Path.Combine(HEROPath.TintWiseCurrentStandardDBPath, "UpdateData") + Path.DirectorySeparatorChar;
                }
                else
                {
                    _UpdateXmlPath = XmlPath;
                }

                if (pLoad)
                {
                    Load();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Excluded from XML serialization; InstancesCount is the persisted member, and its setter
        /// builds the list that each instance then loads from its own file.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore] public List<InstanceSettings> Instances { get { return _Instances; } }
        public int InstancesCount
        {
            get { return _Instances.Count; }
            // Grows or shrinks the list to the given count. For example, going from 1 to 3 adds
            // indexes 1 and 2 with files Instance2.xml and Instance3.xml in XmlPath/Instances.
            set
            {
                try
                {
                    for (int i = _Instances.Count; i < value; i++)
                    {
                        _Instances.Add(new InstanceSettings(this, i));
                        _Instances[i].XmlPath = Path.Combine(XmlPath, "Instances");
                        _Instances[i].XmlFileName = "Instance" + (i + 1).ToString() + ".xml";

                        // Without a shared Update.xml each instance gets its own update file name,
                        // so index 0 uses Update1.xml and index 1 uses Update2.xml.
                        if (!File.Exists(UpdateXmlPath + "Update.xml"))
                        {
                            _Instances[i].UpdateInfoXmlFileName = "Update.xml".Replace(".xml", "") + (i + 1).ToString() + ".xml";
                        }
                    }

                    // Shrinking removes from the end, so the lower-numbered instances and their
                    // file names stay put; 0 or any negative value empties the list.
                    for (int i = _Instances.Count - 1; i >= value; i--)
                    {
                        _Instances.RemoveAt(i);
                    }
                }
                catch (Exception Ex)
                {
                    throw Ex;
                }
            }
        }
        public string ShopName { get { return _ShopName; } set { _ShopName = value; } }
        public string CompanyName { get { return _CompanyName; } set { _CompanyName = value; } }
        public E_StartUpOption StartUpOption { get { return _StartUpOption; } set { _StartUpOption = value; } }

        public int LastInstance { get { return _LastInstance; } set { _LastInstance = value; } }
        public int DefaultInstance { get { return _DefaultInstance; } set { _DefaultInstance = value; } }

        [System.Xml.Serialization.XmlIgnore] public UpgradeDownloader UpdateInfo { get { return _UpdateInfo; } set { _UpdateInfo = value; } }
        public UpgradeDownloadManagerSettings UpdateSettings { get { return _UpdateSettings; } set { _UpdateSettings = value; } }
        public bool UpdateEnable { get { return _UpdateEnable; } set { _UpdateEnable = value; } }

        /// <summary>
        /// True only when update info exists and its SectionName matches "HERO_TintWise_POS"
        /// ignoring case; any exception, such as from a null SectionName, gives false.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore] public bool IsStandardHEROSoftwareUpdate { get { try { return (_UpdateInfo == null) ? false : (_UpdateInfo.SectionName.Equals("HERO_TintWise_POS", StringComparison.OrdinalIgnoreCase)); } catch { return false; } } }
        [System.Xml.Serialization.XmlIgnore] public bool SilentUpdate { get { return _UpdateSettings.UpdateCommandLine.Equals("/SILENT", StringComparison.OrdinalIgnoreCase); } set { _UpdateSettings.UpdateCommandLine = "/SILENT"; } }
        public string UpdateXmlPath { get { return _UpdateXmlPath; } set { _UpdateXmlPath = value; } }

        /// <summary>
        /// True as soon as any instance license has the UpdateDownloadManager flag, and the loop
        /// stops there. An empty list or any exception gives false.
        /// </summary>
        public bool IsUpdateDownloadLicensed()
        {
            bool Result = false;

            try
            {
                for (int i = 0; ((i < _Instances.Count) && !Result); i++)
                {
                    if (_Instances[i].License.GetFlag(E_TintWisePosLicenseFlags.UpdateDownloadManager))
                    {
                        Result = true;
                    }
                }
            }
            catch
            {
                Result = false;
            }

            return Result;
        }

        public bool LoadUpdateInfo()
        {
            bool Result = false;

            try
            {
                // _UpdateInfo is null after SetDefaultData, so it is only recreated when
                // Update.xml exists; with no info and no file the method returns false.
                if ((_UpdateInfo == null) && System.IO.File.Exists(_UpdateXmlPath + "Update.xml")) 
                { 
                    _UpdateInfo = new UpgradeDownloader(); 
                }

                if (_UpdateInfo != null)
                {
                    _UpdateInfo.XmlPath = _UpdateXmlPath;
                    _UpdateInfo.XmlFileName = "Update.xml";
                    // The downloader is pointed at the current UpdateXmlPath on every load, with a
                    // Temp subfolder beside the XML.
                    _UpdateInfo.TempPath = Path.Combine(_UpdateXmlPath, "Temp");

                    Result = _UpdateInfo.Load(); 
                }
            }
            catch
            {
                Result = false;
            }

            return Result;
        }
        public bool SaveUpdateInfo()
        {
            bool Result = false;

            try
            {
                if (_UpdateInfo == null)
                {
                    // With no update info, any file at the _UpdateXmlPath path itself is deleted,
                    // and the method still returns false.
                    if (System.IO.File.Exists(_UpdateXmlPath)) { System.IO.File.Delete(_UpdateXmlPath); }
                }
                else
                {
                    _UpdateInfo.XmlPath = _UpdateXmlPath;
                    _UpdateInfo.XmlFileName = "Update.xml";

                    Result = _UpdateInfo.Save();
                }
            }
            catch
            {
                Result = false;
            }

            return Result;
        }
        /// <summary>
        /// Imports update info from another XML file and saves it as this object's Update.xml.
        /// Returns false if the file is missing, fails to load, the password prompt is cancelled,
        /// or the save fails.
        /// </summary>
        public bool GetUpdateInfoFromFile(string pXmlFullFileName)
        {
            bool Result = false;

            try
            {
                if (File.Exists(pXmlFullFileName))
                {
                    UpgradeDownloader LoadInfo = new UpgradeDownloader();
                    LoadInfo.XmlFullFileName = pXmlFullFileName;

                    Result = LoadInfo.Load();
                    if (Result)
                    {
                        // A non-empty UserPassword must be confirmed through the password form
                        // first; cancelling it ends the import with false.
                        if (LoadInfo.UserPassword != "")
                        {
                            DownloadUpdatePasswordRequiredEventArgs Args = new DownloadUpdatePasswordRequiredEventArgs();
                            Args.CheckPassword = LoadInfo.UserPassword;

                            UpgradeDownloadManager.StaticShowUserPasswordForm(Args, LoadInfo.SectionName);
                            Result = (!Args.Cancel);
                        }

                        if (Result)
                        {
                            // The version recorded by the existing update info survives the
                            // import; with no existing info, the loaded file's own version is
                            // kept.
                            SelbeBex.Statics.FileVersion ff = (_UpdateInfo != null) ? _UpdateInfo.CurrentFileVersion : LoadInfo.CurrentFileVersion;
                            _UpdateInfo = LoadInfo;
                            _UpdateInfo.CurrentFileVersion = ff;

                            Result = SaveUpdateInfo();
                        }
                    }
                }
            }
            catch
            {
                Result = false;
            }

            return Result;
        }

        public override bool Load()
        {
            bool Result = false;

            try
            {
                Result = base.Load();

                // A missing or empty settings file still yields one instance, so there is always
                // an instance to load.
                if (_Instances.Count == 0)
                {
                    InstancesCount = 1;
                }

                // Every instance is tried even after one fails; any failure turns the overall
                // result false, while an exception stops the loop and is stored in _LastException.
                for (int i = 0; (i < _Instances.Count); i++)
                {
                    if (_Instances[i].Load())
                    {
                        // A shared Update.xml is passed to each instance before that instance
                        // loads its own update info.
                        if (System.IO.File.Exists(_UpdateXmlPath + "Update.xml"))
                        {
                            _Instances[i].GetUpdateInfoFromFile(_UpdateXmlPath + "Update.xml");
                        } 
                        
                        _Instances[i].LoadUpdateInfo();
                        _Instances[i].LoadUploadInfo();

                        // The && chain stops before any null settings or uploader is touched, and
                        // log processing runs only when uploading is enabled and the uploader
                        // reports pending work.
                        if ((_Instances[i].UploadEnable) && (_Instances[i].LogUploaderSettings != null) && (_Instances[i].LogUploader != null) && (_Instances[i].LogUploader.NeedToProcess))
                        {
                            _Instances[i].LogUploader.ProcessTintWiseLogFile();
                        }
                    }
                    else
                    {
                        Result = false;
                    }
                }
            }
            catch (Exception Ex)
            {
                _LastException = Ex;
                Result = false;
            }

            return Result;
        }
        public override bool Save()
        {
            bool Result = false;

            try
            {

                Result = base.Save();

                for (int i = 0; (i < _Instances.Count); i++)
                {
                    // One failed instance save makes the result false, but the remaining instances
                    // are still saved.
                    if (!_Instances[i].Save()) { Result = false; }
                }
            }
            catch (Exception Ex)
            {
                _LastException = Ex;
                Result = false;
            }

            return Result;
        }

        [System.Xml.Serialization.XmlIgnore] public override string XmlPath { get { return base.XmlPath; } set { base.XmlPath = value; } }
        [System.Xml.Serialization.XmlIgnore] public override string XmlFileName { get { return base.XmlFileName; } set { base.XmlFileName = value; } }

        [System.Xml.Serialization.XmlIgnore] public override Exception LastException { get { return base.LastException; } }

        protected override void SetDefaultData()
        {
            try
            {
                // Defaults leave an empty instance list and a null _UpdateInfo; Load then grows
                // the list to one instance, and the update-info methods handle the null case.
                _Instances = new List<InstanceSettings>();
                _ShopName = "";
                _CompanyName = "";
                _StartUpOption = E_StartUpOption.RunAll;
                _LastInstance = 0;
                _DefaultInstance = 0;
                _UpdateInfo = null;
                _UpdateEnable = false;

                _UpdateXmlPath = Path.Combine(HEROPath.TintWiseCurrentStandardDBPath, "UpdateData", "Update.xml");
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
        protected override void DoCloneInfoFrom(object pClone)
        {
            try
            {
                // Throws InvalidCastException, rethrown, when pClone is not a StarterSettings.
                StarterSettings Original = ((StarterSettings)pClone);

                _ShopName = Original._ShopName;
                _CompanyName = Original._CompanyName;
                _StartUpOption = Original._StartUpOption;
                _LastInstance = Original._LastInstance;
                _DefaultInstance = Original._DefaultInstance;
                // Only the instance count is copied: the setter adds fresh instances or trims this
                // list, and existing instances keep their own data.
                InstancesCount = Original.InstancesCount;
                // The downloader object is shared, not duplicated, so changes through either
                // settings object affect both. UpdateSettings and UpdateXmlPath keep this object's
                // values.
                _UpdateInfo = Original._UpdateInfo;
                _UpdateEnable = Original._UpdateEnable;
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
    }
}
