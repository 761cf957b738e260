/*
 * Base for settings objects kept as XML files. Save writes the object's public state to XmlPath
 * plus XmlFileName. Load deserializes a fresh instance of the runtime type and hands it to
 * CloneInfoFrom, whose copy is done by a subclass's DoCloneInfoFrom. Errors never escape Load,
 * Save or CloneInfoFrom; these return false and leave the exception in LastException.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace SelbeBex.BaseClasses
{
    /// <summary>
    /// Base delle classi di impostazioni salvate in XML (XmlPath + XmlFileName).
    /// Load legge con XmlSerializer e copia i dati con CloneInfoFrom; Save crea la cartella e serializza.
    /// </summary>
    [Serializable]
    public abstract class BaseSerializableClass
    {
        protected string _XmlPath = "";
        protected string _XmlFileName = "";
        protected Exception _LastException = null;

        public BaseSerializableClass()
        {
            // SetDefaultData runs from the base constructor, after the subclass field initializers
            // but before the subclass constructor body. XmlSerializer also goes through this
            // constructor, so loaded values overwrite the defaults.
            SetDefaultData();
        }

        #region "Properties"
        /// <summary>
        /// The path properties are not serialized, so a loaded instance knows nothing of its file.
        /// Load copies data into this object, which keeps its own path.
        /// </summary>
        [XmlIgnore]
        public virtual string XmlPath
        {
            get { return _XmlPath; }
            set { _XmlPath = value; }
        }
        [XmlIgnore]
        public virtual string XmlFileName
        {
            get { return _XmlFileName; }
            set { _XmlFileName = value; }
        }
        [XmlIgnore]
        public virtual string XmlFullFileName
        {
            get { return Path.Combine(XmlPath, XmlFileName); }
            set
            {
                XmlPath = Path.GetDirectoryName(value);
                XmlFileName = Path.GetFileName(value);
            }
        }
        [XmlIgnore]
        public virtual Exception LastException
        {
            get { return _LastException; }
        }
        #endregion

        #region "Methods"
        public virtual bool Load()
        {
            try
            {
                _LastException = null;
                object loaded;
                using (FileStream fs = new FileStream(XmlFullFileName, FileMode.Open, FileAccess.Read))
                {
                    loaded = new XmlSerializer(GetType()).Deserialize(fs);
                }
                // The base DoCloneInfoFrom copies nothing, so without an override Load returns
                // true while this object keeps its old values.
                return CloneInfoFrom(loaded);
            }
            catch (Exception Ex)
            {
                _LastException = Ex;
                return false;
            }
        }
        public virtual bool Save()
        {
            try
            {
                _LastException = null;
                string dir = Path.GetDirectoryName(XmlFullFileName);
                // A bare file name gives an empty directory, so no folder is created and the file
                // resolves against the current directory.
                if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir)) { Directory.CreateDirectory(dir); }
                // FileMode.Create replaces an existing file.
                using (FileStream fs = new FileStream(XmlFullFileName, FileMode.Create, FileAccess.Write))
                {
                    new XmlSerializer(GetType()).Serialize(fs, this);
                }
                return true;
            }
            catch (Exception Ex)
            {
                _LastException = Ex;
                return false;
            }
        }
        public virtual bool CloneInfoFrom(object pClone)
        {
            try
            {
                DoCloneInfoFrom(pClone);
                return true;
            }
            catch (Exception Ex)
            {
                _LastException = Ex;
                return false;
            }
        }
        protected virtual void DoCloneInfoFrom(object pClone)
        {
        }
        protected virtual void SetDefaultData()
        {
        }
        #endregion
    }
}
