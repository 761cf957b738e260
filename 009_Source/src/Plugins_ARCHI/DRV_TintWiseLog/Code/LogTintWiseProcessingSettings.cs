/*
 * Holds the web address, credentials, processing interval and customer that drive log processing
 * and uploading, and is persisted through BaseSerializableClass. Address, user name and password
 * reach XML only in StringCrypter-encrypted form through the Crypted* properties, and the interval
 * goes in as minutes; the plain properties are XmlIgnored. Setting a Crypted* property decrypts
 * into the plain field, so loaded values are usable directly.
 */
using System;
using System.Xml.Serialization;
using SelbeBex;
using SelbeBex.Statics;
using SelbeBex.BaseClasses;
using System.Security.Cryptography;

namespace EvsaBex
{
    public class LogTintWiseProcessingSettings : BaseSerializableClass
    {
        /// <summary>
        /// Defaults to one day, the same value SetDefaultData restores.
        /// </summary>
        TimeSpan _ProcessTimeInterval = TimeSpan.FromDays(1);
        string _WebAddress = "";
        string _UserName = "";
        string _Password = "";
        LogCustomer _Customer = new LogCustomer();//this indicates that it was specified or selected

        public LogTintWiseProcessingSettings()
        {
        }

        /// <summary>
        /// The base class's path and file-name fields are set first, so they are in place when Load
        /// runs. With pLoad false, the object keeps its defaults.
        /// </summary>
        public LogTintWiseProcessingSettings(
            string pXmlPath, string pXmlFileName, bool pLoad)
        {
            try
            {
                _XmlFileName = pXmlFileName;
                _XmlPath = pXmlPath;
                if (pLoad)
                {
                    Load();
                }
            }
            catch (Exception Ex)
            { throw Ex; }
        }

        // TimeSpan is not compliant with the XmlSerializer;
        // we translate it to double
        [XmlIgnore()]
        public TimeSpan ProcessTimeInterval
        {
            get
            { return _ProcessTimeInterval; }
            set
            { _ProcessTimeInterval = value; }
        }

        /// <summary>
        /// One day reads as 1440. Values beyond TimeSpan's range make FromMinutes throw, and the
        /// exception is rethrown.
        /// </summary>
        public double ProcessTimeIntervalMinutes
        {
            get
            {
                try
                { return _ProcessTimeInterval.TotalMinutes; }
                catch (Exception Ex)
                {throw Ex;}
            }
            set
            {
                try
                { _ProcessTimeInterval = TimeSpan.FromMinutes(value); }
                catch (Exception Ex)
                { throw Ex; }
            }
        }

        [XmlIgnore()]
        public string WebAddress
        {
            get { return _WebAddress; }
            set { _WebAddress = value; }
        }

        /// <summary>
        /// user name allowed to upload files in log's root folder
        /// </summary>
        [XmlIgnore()]
        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }

        [XmlIgnore()]
        public string Password
        {
            get { return _Password; }
            set { _Password = value; }
        }

        /// <summary>
        /// True once a web address is set, either directly or by decrypting CryptedWebAddress. User
        /// name and password are not checked.
        /// </summary>
        [XmlIgnore()]
        public bool HasData
        {
            get
            {
                return _WebAddress != "";
            }
        }

        public LogCustomer Customer
        {
            get { return _Customer; }
            set { _Customer = value; }
        }

        /// <summary>
        /// XmlSerializer
        /// </summary>
        public string CryptedWebAddress
        {
            // Encrypts the current address each time it is read.
            get
            {
                try
                {return StringCrypter.Crypt(_WebAddress);}
                catch (Exception Ex)
                { throw Ex; }
            }
            // Decrypts into the plain field, so a value that cannot be decrypted throws out of
            // this setter.
            set
            {
                try
                {_WebAddress = StringCrypter.Decrypt(value);}
                catch (Exception Ex)
                { throw Ex; }
            }
        }

        /// <summary>
        /// XmlSerializer
        /// </summary>
        public string CryptedUserName
        {
            get
            {
                try
                { return StringCrypter.Crypt(_UserName); }
                catch (Exception Ex)
                { throw Ex; }
            }
            set
            {
                try
                { _UserName = StringCrypter.Decrypt(value); }
                catch (Exception Ex)
                { throw Ex; }
            }
        }

        /// <summary>
        /// XmlSerializer
        /// </summary>
        public string CryptedPassword
        {
            get
            {
                try
                { return StringCrypter.Crypt(_Password); }
                catch (Exception Ex)
                { throw Ex; }
            }
            set
            {
                try
                { _Password = StringCrypter.Decrypt(value); }
                catch (Exception Ex)
                { throw Ex; }
            }
        }


        /// <summary>
        /// Copies every setting. Customer is assigned by reference, so both objects then share one
        /// LogCustomer. A pClone of another type returns false instead of throwing.
        /// </summary>
        public override bool CloneInfoFrom(object pClone)
        {
            bool ret = false;
            try
            {
                LogTintWiseProcessingSettings clone = (LogTintWiseProcessingSettings)pClone;
                _ProcessTimeInterval = clone._ProcessTimeInterval;
                _WebAddress = clone._WebAddress;
                _UserName = clone._UserName;
                _Password = clone._Password;
                _Customer = clone._Customer;
                ret = true;
            }
            catch
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Restores the same values the field initializers give, with a fresh LogCustomer.
        /// </summary>
        protected override void SetDefaultData()
        {
            try
            {
                _ProcessTimeInterval = TimeSpan.FromDays(1);
                _WebAddress = "";
                _UserName = "";
                _Password = "";
                _Customer = new LogCustomer();
            }
            catch (Exception Ex)
            { throw Ex; }
        }
    }
}
