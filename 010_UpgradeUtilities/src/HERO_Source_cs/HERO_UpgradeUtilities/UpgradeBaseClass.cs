/*
 * Holds the settings an update process needs and saves them as XML through the base serializable
 * class. These are how to reach an info file and an update file (a WebFileManager or a direct link
 * for each), file names, a temp folder, a version and a list of update notes. Load and Save
 * without arguments take the encrypted path: string settings are encrypted in place, written by
 * the base Save, then decrypted so memory returns to plain text. The constructor forwards the
 * update manager's WebClient events to this class's own events. Helpers create and empty the temp
 * folder, which is also the default XML location.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Xml.Serialization;
using System.ComponentModel;
using System.IO;
using SelbeBex;
using SelbeBex.BaseClasses;
using System.Windows.Forms;
using SelbeBex.Statics;
using EvsaBex;
using System.Runtime.CompilerServices;

namespace HERO_UpgradeUtilities
{
    /// <summary>
    /// Abstract, so only derived types are built; an override of InitializeClass runs from this
    /// constructor, before the body of the derived constructor.
    /// </summary>
    public abstract class UpgradeBaseClass : BaseSerializableClass
    {
        #region Protected Data
        /// <summary>
        /// Settings for fetching the info file: the flag picks between the manager and the direct
        /// link, and both are copied by DoCloneInfoFrom.
        /// </summary>
        protected bool _InfoUseDirectLink;
        protected WebFileManager _InfoWFM = new WebFileManager();
        protected string _InfoDirectLink = "";

        /// <summary>
        /// Its Client is the object whose download and upload events are forwarded by
        /// HandleWebClientEvents, so replacing this field needs the events wired again to the new
        /// client.
        /// </summary>
        protected WebFileManager _UpdateWFM = new WebFileManager();
        protected string _UpdateDirectLink = "";
        protected bool _UpdateUseDirectLink;
        protected string _UpdateFileName = "";
        protected string _SetupFileName = "";

        /// <summary>
        /// These two defaults match the ones SetDefaultData restores; neither flag is read by Load
        /// or Save, which choose encryption from their own argument.
        /// </summary>
        protected bool _IsUpdateZipped = true;
        protected bool _IsCrypted = true;

        /// <summary>
        /// Compared by exact name in ClearTempFolder to keep the info file, and encrypted on disk
        /// like the other file names.
        /// </summary>
        protected string _InfoFileName = "";
        protected string _SectionName = "";
        /// <summary>
        /// Not encrypted, not copied by DoCloneInfoFrom and not reset by SetDefaultData, so it
        /// keeps its value across loads.
        /// </summary>
        protected string _TempPath = "";
        /// <summary>
        /// May be null; DoCloneInfoFrom and SetDefaultData both allow that.
        /// </summary>
        protected FileVersion _UpdateFileVersion;

        protected string _UserPassword = "";

        /// <summary>
        /// While true, LoadCrypted skips decryption; in this class only DoCloneInfoFrom and the
        /// IsFirstLoad setter set it to false, and SetDefaultData sets it back to true.
        /// </summary>
        protected bool _IsFirstLoad = true;

        /// <summary>
        /// One entry per note line; each entry is encrypted on its own before saving.
        /// </summary>
        protected List<string> _UpdateInformation = new List<string>();
        #endregion



        #region Constructor
        /// <summary>
        /// Main constructor.
        /// </summary>
        public UpgradeBaseClass() : base()
        {
            // Field initializers have already run, so _UpdateWFM exists when InitializeClass wires
            // its events.
            try
            {
                InitializeClass();
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
        #endregion

        #region Picked Accessors
        /// <summary>
        /// Never returns null: a null list, for example one assigned through the setter, is
        /// replaced with an empty one on the next get.
        /// </summary>
        public virtual List<string> UpdateInformation
        {
            get
            {
                try
                {
                    if (_UpdateInformation == null)
                    {
                        _UpdateInformation = new List<string>();
                    }
                }
                catch { }
                return _UpdateInformation;
            }
            set
            {
                _UpdateInformation = value;
            }
        }
        public virtual string UserPassword
        {
            get
            {
                return _UserPassword;
            }
            set
            {
                _UserPassword = value;
            }
        }

        public virtual WebFileManager InfoWFM
        {
            get
            {
                return _InfoWFM;
            }
            set
            {
                _InfoWFM = value;
            }
        }
        public virtual WebFileManager UpdateWFM
        {
            get
            {
                return _UpdateWFM;
            }
            set
            {
                _UpdateWFM = value;
            }
        }
        public virtual string UpdateFileName
        {
            get
            {
                return _UpdateFileName;
            }
            set
            {
                _UpdateFileName = value;
            }
        }
        public virtual string SetupFileName
        {
            get
            {
                return _SetupFileName;
            }
            set
            {
                _SetupFileName = value;
            }
        }

        public virtual bool IsUpdateZipped
        {
            get
            {
                return _IsUpdateZipped;
            }
            set
            {
                _IsUpdateZipped = value;
            }
        }

        public virtual bool IsCrypted
        {
            get
            {
                return _IsCrypted;
            }
            set
            {
                _IsCrypted = value;
            }
        }

        public virtual string InfoFileName
        {
            get
            {
                return _InfoFileName;
            }
            set
            {
                _InfoFileName = value;
            }
        }
        public virtual string SectionName
        {
            get
            {
                return _SectionName;
            }
            set
            {
                _SectionName = value;
            }
        }
        /// <summary>
        /// Written as an XML attribute rather than an element when the object is serialized.
        /// </summary>
        [XmlAttribute]
        public virtual string TempPath
        {
            get
            {
                return _TempPath;
            }
            set
            {
                _TempPath = value;
                // The first temp path given also becomes the XML location for Load and Save,
                // unless the base XML path was already set; later changes of the temp path leave
                // it alone.
                if (_XmlPath == "")
                { _XmlPath = value; }
            }
        }
        public virtual FileVersion UpdateFileVersion
        {
            get
            {
                return _UpdateFileVersion;
            }
            set
            {
                _UpdateFileVersion = value;
            }
        }
        public virtual string InfoDirectLink
        {
            get
            {
                return _InfoDirectLink;
            }
            set
            {
                _InfoDirectLink = value;
            }
        }
        public virtual bool InfoUseDirectLink
        {
            get
            {
                return _InfoUseDirectLink;
            }
            set
            {
                _InfoUseDirectLink = value;
            }
        }
        public virtual string UpdateDirectLink
        {
            get
            {
                return _UpdateDirectLink;
            }
            set
            {
                _UpdateDirectLink = value;
            }
        }
        public virtual bool UpdateUseDirectLink
        {
            get
            {
                return _UpdateUseDirectLink;
            }
            set
            {
                _UpdateUseDirectLink = value;
            }
        }

        public virtual bool IsFirstLoad
        {
            get
            {
                return _IsFirstLoad;
            }
            set
            {
                _IsFirstLoad = value;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Gets string for UpdateInformation
        /// </summary>
        public virtual string GetUpdateInformationString()
        {
            // Joins the notes with CRLF between entries and none after the last, so ["a", "b"]
            // gives "a\r\nb", one entry gives it unchanged and an empty list gives "".
            try
            {
                string result = "";
                // The same null guard as the UpdateInformation getter, so this works even after
                // null was assigned.
                if (_UpdateInformation == null)
                {
                    _UpdateInformation = new List<string>();
                }
                for (int i = 0; i < _UpdateInformation.Count; i++)
                {
                    result += _UpdateInformation[i];
                    if (i < _UpdateInformation.Count - 1)
                    {
                        result += "\r\n";
                    }
                }
                return result;
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        /// <summary>
        /// Clear temp folder and keep info file.
        /// </summary>
        public virtual bool ClearTempFolder()
        {
            // Keeps the info file, so downloaded update data is removed but the already fetched
            // info file stays for the next check.
            return ClearTempFolder(true);
        }

        /// <summary>
        /// Clear temp folder.
        /// </summary>
        /// <param name="pKeepInfoFile">Keep info file?</param>
        public virtual bool ClearTempFolder(bool pKeepInfoFile)
        {
            // Returns true when the folder was emptied or did not exist, and false if any delete
            // or listing throws; files removed before the failure stay removed.
            bool result = false;
            try
            {
                // Uses the current _TempPath, which must be a valid path; an empty or invalid one
                // makes the constructor throw and the method return false.
                DirectoryInfo Info = new DirectoryInfo(_TempPath);
                if (Info.Exists)
                {
                    FileInfo[] Files = Info.GetFiles();
                    for (int i = 0; i < Files.Length; i++)
                    {
                        // Only top-level files are tested against _InfoFileName; e.g. with
                        // "info.xml" kept, files "info.xml" and "setup.zip" leave only "info.xml".
                        // The name match is exact and uses the plain-text name, so it must not run
                        // while fields are encrypted.
                        if (pKeepInfoFile == false || (pKeepInfoFile && Files[i].Name != _InfoFileName))
                        {
                            File.Delete(Files[i].FullName);
                        }
                    }
                    // Every subfolder is removed recursively, whatever pKeepInfoFile says, so an
                    // info file inside a subfolder is not kept.
                    DirectoryInfo[] Dirs = Info.GetDirectories();
                    foreach (DirectoryInfo Dir in Dirs)
                    {
                        Directory.Delete(Dir.FullName, true);
                    }
                    result = true;
                }
                else
                {
                    result = true;
                }
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Checks for folder and creates it when doesn't exist.
        /// </summary>
        public virtual void CreateTempPath()
        {
            try
            {
                // Directory.CreateDirectory also creates missing parent folders; any failure, such
                // as an empty path, is rethrown to the caller.
                if (!(Directory.Exists(_TempPath)))
                {
                    Directory.CreateDirectory(_TempPath);
                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        /// <summary>
        /// Handles events when creating the class.
        /// </summary>
        private void HandleWebClientEvents()
        {
            // Called from InitializeClass and again from DoCloneInfoFrom after _UpdateWFM is
            // replaced; only the update manager's client is wired, and the info manager's events
            // are not forwarded.
            try
            {
                _UpdateWFM.Client.DownloadFileCompleted += new AsyncCompletedEventHandler(Client_DownloadFileCompleted);
                _UpdateWFM.Client.UploadFileCompleted += new UploadFileCompletedEventHandler(Client_UploadFileCompleted);
                _UpdateWFM.Client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(Client_DownloadProgressChanged);
                _UpdateWFM.Client.UploadProgressChanged += new UploadProgressChangedEventHandler(Client_UploadProgressChanged);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        /// <summary>
        /// Load information without encryption.
        /// </summary>
        protected virtual bool LoadUnCrypted()
        {
            try
            {
                // The base Load reads the XML file; any exception becomes false, so callers only
                // see success or failure.
                return base.Load();
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Save information without encryption.
        /// </summary>
        protected virtual bool SaveUnCrypted()
        {
            try
            {
                return base.Save();
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Safe load encrypted information.
        /// </summary>
        protected virtual bool LoadCrypted()
        {
            bool result = false;

            try
            {
                // Decryption is attempted only after a successful raw load, so a failed read never
                // runs Decrypt on stale in-memory values.
                result = LoadUnCrypted();

                // While _IsFirstLoad is still true the loaded values are kept as read, encrypted
                // or not.
                if (result && !_IsFirstLoad)
                {
                    result = DecryptInformation();
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Safe save information encrypted.
        /// </summary>
        protected virtual bool SaveCrypted()
        {
            // The sequence is encrypt, write, decrypt. The decrypt step runs even when writing
            // failed, so the in-memory values return to plain text either way, and the result is
            // true only when both steps succeed.
            bool result = false;
            try
            {
                // If encryption fails partway nothing is written and no decryption is tried, so
                // fields that were already encrypted stay encrypted in memory.
                if (CryptInformation())
                {
                    bool saved = SaveUnCrypted();
                    result = DecryptInformation() && saved;
                }
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Encrypts the information.
        /// </summary>
        protected virtual bool CryptInformation()
        {
            // Encrypts in place: each manager's password, user name and web address, both direct
            // links, the update and info file names, the section name, the user password and each
            // note line. The setup file name, temp path, flags and version are left plain.
            bool result = false;
            try
            {
                // A null manager is skipped rather than treated as an error, and the same is done
                // in DecryptInformation so the two stay symmetric.
                if (_InfoWFM != null)
                {
                    _InfoWFM.Password = StringCrypter.Crypt(_InfoWFM.Password);
                    _InfoWFM.UserName = StringCrypter.Crypt(_InfoWFM.UserName);
                    _InfoWFM.WebAddress = StringCrypter.Crypt(_InfoWFM.WebAddress);
                }
                _InfoDirectLink = StringCrypter.Crypt(_InfoDirectLink);
                if (_UpdateWFM != null)
                {
                    _UpdateWFM.Password = StringCrypter.Crypt(_UpdateWFM.Password);
                    _UpdateWFM.UserName = StringCrypter.Crypt(_UpdateWFM.UserName);
                    _UpdateWFM.WebAddress = StringCrypter.Crypt(_UpdateWFM.WebAddress);
                }
                _UpdateDirectLink = StringCrypter.Crypt(_UpdateDirectLink);
                _UpdateFileName = StringCrypter.Crypt(_UpdateFileName);
                _InfoFileName = StringCrypter.Crypt(_InfoFileName);
                _SectionName = StringCrypter.Crypt(_SectionName);
                _UserPassword = StringCrypter.Crypt(_UserPassword);
                // An empty list has no entries to encrypt, so a null list ends up as an empty list
                // in the saved XML.
                if (_UpdateInformation == null)
                {
                    _UpdateInformation = new List<string>();
                }
                for (int i = 0; i < _UpdateInformation.Count; i++)
                {
                    _UpdateInformation[i] = StringCrypter.Crypt(_UpdateInformation[i]);
                }
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Decrypts the information.
        /// </summary>
        protected virtual bool DecryptInformation()
        {
            // Exact mirror of CryptInformation over the same fields and in the same order; a field
            // added to one must be added to the other, or it is saved encrypted and loaded back
            // unchanged, or the reverse.
            bool result = false;
            try
            {
                if (_InfoWFM != null)
                {
                    _InfoWFM.Password = StringCrypter.Decrypt(_InfoWFM.Password);
                    _InfoWFM.UserName = StringCrypter.Decrypt(_InfoWFM.UserName);
                    _InfoWFM.WebAddress = StringCrypter.Decrypt(_InfoWFM.WebAddress);
                }
                _InfoDirectLink = StringCrypter.Decrypt(_InfoDirectLink);
                if (_UpdateWFM != null)
                {
                    _UpdateWFM.Password = StringCrypter.Decrypt(_UpdateWFM.Password);
                    _UpdateWFM.UserName = StringCrypter.Decrypt(_UpdateWFM.UserName);
                    _UpdateWFM.WebAddress = StringCrypter.Decrypt(_UpdateWFM.WebAddress);
                }
                _UpdateDirectLink = StringCrypter.Decrypt(_UpdateDirectLink);
                _UpdateFileName = StringCrypter.Decrypt(_UpdateFileName);
                _InfoFileName = StringCrypter.Decrypt(_InfoFileName);
                _SectionName = StringCrypter.Decrypt(_SectionName);
                _UserPassword = StringCrypter.Decrypt(_UserPassword);
                if (_UpdateInformation == null)
                {
                    _UpdateInformation = new List<string>();
                }
                // Each note line is decrypted separately; if one fails the loop stops there, the
                // method returns false, and the remaining lines stay encrypted.
                for (int i = 0; i < _UpdateInformation.Count; i++)
                {
                    _UpdateInformation[i] = StringCrypter.Decrypt(_UpdateInformation[i]);
                }
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Load information.
        /// </summary>
        /// <param name="pCrypted">Load crypted information or not.</param>
        public virtual bool Load(bool pCrypted)
        {
            // The flag chooses the path for this call only; the _IsCrypted field plays no part in
            // it.
            bool result = false;
            try
            {
                if (pCrypted == true)
                {
                    result = LoadCrypted();
                }
                else
                {
                    result = LoadUnCrypted();
                }
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Save information.
        /// </summary>
        /// <param name="pCrypted">Save crypted information or not.</param>
        public virtual bool Save(bool pCrypted)
        {
            bool result = false;
            try
            {
                // A crypted save changes the fields only for the length of the write, so callers
                // see plain values afterwards if decryption succeeds.
                if (pCrypted == true)
                {
                    result = SaveCrypted();
                }
                else
                {
                    result = SaveUnCrypted();
                }
            }
            catch
            {
                result = false;
            }
            return result;
        }
        #endregion

        #region Client Events
        protected virtual void Client_UploadFileCompleted(object sender, UploadFileCompletedEventArgs e)
        {
            // The four Client_* handlers only pass the WebClient arguments on; the On* methods
            // raise them again with this object as sender instead of the WebClient.
            OnUploadFileCompleted(e);
        }
        protected virtual void Client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            OnDownloadFileCompleted(e);
        }
        protected virtual void Client_UploadProgressChanged(object sender, UploadProgressChangedEventArgs e)
        {
            OnUploadProgressChanged(e);
        }
        protected virtual void Client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            OnDownloadProgressChanged(e);
        }
        #endregion

        #region Events
        /// <summary>
        /// A hand-written event with a private backing delegate, so the On* method can test it for
        /// null and raise it.
        /// </summary>
        private DownloadProgressChangedEventHandler DownloadProgressChangedEvent;
        /// <summary>
        /// Represents the method that will handle the System.Net.WebClient.DownloadProgressChanged event of a System.Net.WebClient.
        /// </summary>
        public event DownloadProgressChangedEventHandler DownloadProgressChanged
        {
            // Synchronized makes add and remove lock on the instance, so subscribing from several
            // threads does not lose handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                DownloadProgressChangedEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                DownloadProgressChangedEvent -= value;
            }
        }
        protected virtual void OnDownloadProgressChanged(DownloadProgressChangedEventArgs e)
        {
            // Any exception thrown by a subscriber is swallowed, so a failing handler cannot break
            // the WebClient's progress reporting; each of the other three On* methods does the
            // same.
            try
            {
                if (DownloadProgressChangedEvent != null)
                {
                    DownloadProgressChangedEvent(this, e);
                }
            }
            catch { }
        }

        private UploadProgressChangedEventHandler UploadProgressChangedEvent;
        /// <summary>
        /// Represents the method that will handle the System.Net.WebClient.UploadProgressChanged event of a System.Net.WebClient.
        /// </summary>
        public event UploadProgressChangedEventHandler UploadProgressChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                UploadProgressChangedEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                UploadProgressChangedEvent -= value;
            }
        }
        protected virtual void OnUploadProgressChanged(UploadProgressChangedEventArgs e)
        {
            try
            {
                if (UploadProgressChangedEvent != null)
                {
                    UploadProgressChangedEvent(this, e);
                }
            }
            catch { }
        }

        private AsyncCompletedEventHandler DownloadFileCompletedEvent;
        /// <summary>
        /// Represents the method that will handle the System.Net.WebClient.DownloadFileCompleted event of a System.Net.WebClient.
        /// </summary>
        public event AsyncCompletedEventHandler DownloadFileCompleted
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                DownloadFileCompletedEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                DownloadFileCompletedEvent -= value;
            }
        }
        protected virtual void OnDownloadFileCompleted(AsyncCompletedEventArgs e)
        {
            try
            {
                if (DownloadFileCompletedEvent != null)
                {
                    DownloadFileCompletedEvent(this, e);
                }
            }
            catch { }
        }

        private UploadFileCompletedEventHandler UploadFileCompletedEvent;
        /// <summary>
        /// Represents the method that will handle the System.Net.WebClient.UploadFileCompleted event of a System.Net.WebClient.
        /// </summary>
        public event UploadFileCompletedEventHandler UploadFileCompleted
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                UploadFileCompletedEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                UploadFileCompletedEvent -= value;
            }
        }
    	protected virtual void OnUploadFileCompleted(UploadFileCompletedEventArgs e)
	    {
            try
            {
                if (UploadFileCompletedEvent != null)
                {
                    UploadFileCompletedEvent(this, e);
                }
            }
            catch { }
	    }


        #endregion

        #region Overloaded Methods
        /// <summary>
        /// Load information.
        /// </summary>
        public override bool Load()
        {
            // The parameterless Load always uses the encrypted path.
            try
            {
                return Load(true);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Save information.
        /// </summary>
        public override bool Save()
        {
            try
            {
                // The parameterless Save always encrypts, matching Load(), so files written this
                // way must be read back through the crypted load path.
                return Save(true);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Initialize class.
        /// </summary>
        protected virtual void InitializeClass()
        {
            try
            {
                // Default name of the XML file; the folder comes from the base path, which
                // TempPath fills in when it is still empty.
                _XmlFileName = "Update.xml";
                HandleWebClientEvents();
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
                // pClone must be an UpgradeBaseClass; any other type throws InvalidCastException,
                // which is rethrown.
                UpgradeBaseClass mUpdateInfo = (UpgradeBaseClass)pClone;
                // Both managers are copied with their own Clone, so this object does not share
                // them with the source; a null manager in the source gives a null one here.
                if (mUpdateInfo._InfoWFM != null)
                {
                    _InfoWFM = (WebFileManager)mUpdateInfo._InfoWFM.Clone();
                }
                else
                {
                    _InfoWFM = null;
                }
                _InfoDirectLink = mUpdateInfo._InfoDirectLink;
                _InfoUseDirectLink = mUpdateInfo._InfoUseDirectLink;
                if (mUpdateInfo._UpdateWFM != null)
                {
                    _UpdateWFM = (WebFileManager)mUpdateInfo._UpdateWFM.Clone();
                }
                else
                {
                    _UpdateWFM = null;
                }
                _UpdateDirectLink = mUpdateInfo._UpdateDirectLink;
                _UpdateUseDirectLink = mUpdateInfo._UpdateUseDirectLink;
                _UpdateFileName = mUpdateInfo._UpdateFileName;
                _SetupFileName = mUpdateInfo._SetupFileName;
                _IsUpdateZipped = mUpdateInfo._IsUpdateZipped;
                _IsCrypted = mUpdateInfo._IsCrypted;
                _InfoFileName = mUpdateInfo._InfoFileName;
                _SectionName = mUpdateInfo._SectionName;
                // A failing version clone only leaves the version null instead of stopping the
                // whole copy.
                try
                {
                    if (mUpdateInfo._UpdateFileVersion != null)
                    {
                        _UpdateFileVersion = (FileVersion)mUpdateInfo._UpdateFileVersion.Clone();
                    }
                    else
                    {
                        _UpdateFileVersion = null;
                    }
                }
                catch
                {
                    _UpdateFileVersion = null;
                }
                _UserPassword = mUpdateInfo._UserPassword;
                // A new list with the same strings, so later adds or removals on either object do
                // not affect the other; a null source list makes this constructor throw.
                _UpdateInformation = new List<string>(mUpdateInfo._UpdateInformation);
                // Wires events to the newly cloned _UpdateWFM's client, because the old client's
                // subscriptions do not carry over to the clone.
                HandleWebClientEvents();
                // Once data has been copied in, later crypted loads decrypt.
                _IsFirstLoad = false;
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        protected override void SetDefaultData()
        {
            try
            {
                // Fresh managers and defaults matching the field initializers; _TempPath is not
                // reset, and events are not wired again here.
                _InfoWFM = new WebFileManager();
                _InfoDirectLink = "";
                _InfoUseDirectLink = false;
                _UpdateWFM = new WebFileManager();
                _UpdateDirectLink = "";
                _UpdateUseDirectLink = false;
                _UpdateFileName = "";
                _SetupFileName = "";
                _IsUpdateZipped = true;
                _IsCrypted = true;
                _InfoFileName = "";
                _SectionName = "";
                _UpdateFileVersion = null;
                _UserPassword = "";
                _UpdateInformation = new List<string>();
                // Back to true, so the next crypted load keeps the values as read until the flag
                // is cleared again.
                _IsFirstLoad = true;
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
        #endregion
    }

}
