/*
 * Builds and parses a licensing request code made of a four-byte hardware-derived license ID, a
 * software ID, a software sub-ID and optional free-information bytes, encrypted with the
 * activation key through Crypting. Activating the object, through the constructor or
 * ActivateClass, computes the license ID from a file-system timestamp of the machine. The
 * properties then expose the fields, and CryptedCode or ToString serialize them. Every field
 * accessor throws TypeLoadException while IsActive is false, so the matching key must be supplied
 * first. Assigning CryptedCode decodes a code and overwrites all fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace HERO_License
{
    /// <summary>
    /// Stellt einen Anforderungscode zum lizenzieren von Software bereit.
    /// </summary>
    public class RequestCode : HERO_License.BaseActivatedClass
    {
        #region Constructors
        public RequestCode()
        {
            OnInitialize();
        }
        /// <summary>
        /// ActivateClass resolves to the override below, which already computes the license ID on
        /// success; OnInitialize then computes it a second time. A wrong key leaves the object
        /// inactive rather than throwing.
        /// </summary>
        public RequestCode(byte[] pActivationKey)
        {
            try
            {
                ActivateClass(pActivationKey);
                OnInitialize();
            }
            catch (Exception eX)
            {
                throw eX;
            }

        }
        #endregion //Constructors

        #region Methods
        protected virtual void OnInitialize()
        {
            OnCalculateLicenseID();
        }
        /// <summary>
        /// Derives the license ID only when active; any exception is swallowed, leaving the
        /// previous value, which is four zero bytes on a fresh object.
        /// </summary>
        protected virtual void OnCalculateLicenseID()
        {
            try
            {
                if (this.IsActive)
                {
                    byte[] RootDate;
                    // The startup folder's drive root supplies the timestamp only when the
                    // directory separator is a backslash, i.e. on Windows.
                    DirectoryInfo FileAccess = new DirectoryInfo(System.Windows.Forms.Application.StartupPath);
                    // Linux: the root folder's time changes with any change in it; the machine id file is written once, at installation
                    RootDate = BitConverter.GetBytes((Path.DirectorySeparatorChar == '\\' ? FileAccess.Root.CreationTime : File.GetLastWriteTime("/etc/machine-id")).ToOADate());
                    // ToOADate yields a double whose eight bytes are kept only at even positions:
                    // bytes b0..b7 become the license ID {b0, b2, b4, b6}.
                    this._LicenseID = new byte[4];
                    int i;
                    for (i = 0; i < 4; i++)
                    {
                        this._LicenseID[i] = RootDate[i * 2];
                    }
                }
            }
            catch
            {
            }
        }
        #endregion //Methods

        #region Properties
        /// <summary>
        /// Software, die durch HERO_License verwaltet wird
        /// </summary>
        public E_SoftwareID ManagedSoftwareID
        {
            // Scans the values of E_SoftwareID and returns the first whose low byte equals
            // SoftwareID, or Unknown if none matches; because of the byte cast, an enum value of
            // 0x103 would also match SoftwareID 3. Reading SoftwareID throws while inactive, and
            // that exception propagates.
            get
            {
                try
                {
                    E_SoftwareID RetValue = E_SoftwareID.Unknown;
                    int[] EnumValues = (int[])Enum.GetValues(typeof(E_SoftwareID));
                    if (EnumValues != null)
                    {
                        for (int i = 0; i < EnumValues.Length && RetValue == E_SoftwareID.Unknown; i++)
                        {
                            if ((byte)EnumValues[i] == this.SoftwareID)
                            {
                                RetValue = (E_SoftwareID)EnumValues[i];
                            }
                        }
                    }
                    return RetValue;
                }
                catch (Exception eX)
                {
                    throw eX;
                }
            }
            set
            {
                try
                {
                    // Only the low byte of the enum value is stored, and the SoftwareID setter
                    // rejects the call while inactive.
                    this.SoftwareID = (byte)value;
                }
                catch (Exception eX)
                {
                    throw eX;
                }
            }
        }

        /// <summary>
        /// Starts as four zero bytes and is only ever replaced by a four-byte array, so CryptedCode
        /// always begins with a four-byte prefix.
        /// </summary>
        protected byte[] _LicenseID = new byte[4];
        /// <summary>
        /// Gibt die hardware spezifische LicenseID zurück
        /// </summary>
        public byte[] LicenseID
        {
            // Returns the stored array itself, so changes made by the caller alter the license ID.
            get
            {
                if (this.IsActive)
                {
                    return this._LicenseID;
                }
                else
                {
                    throw new TypeLoadException();
                }
            }
            internal set
            {
                if (this.IsActive)
                {
                    // Only exactly four bytes are accepted, matching the prefix length that
                    // CryptedCode writes and reads.
                    if (value.Length == 4)
                    {
                        this._LicenseID = value;
                    }
                    else
                    {
                        throw new IndexOutOfRangeException();
                    }
                }
                else
                {
                    throw new TypeLoadException();
                }
            }
        }
        /// <summary>
        /// Component accessible properties section
        /// </summary>
        protected byte _SoftwareID = 0;
        /// <summary>
        /// From here on each field accessor throws TypeLoadException while inactive instead of
        /// returning a default.
        /// </summary>
        public byte SoftwareID
        {
            get
            {
                if (this.IsActive)
                {
                    return this._SoftwareID;
                }
                else
                {
                    throw new TypeLoadException();
                }
            }
            set
            {
                if (this.IsActive)
                {
                    this._SoftwareID = value;
                }
                else
                {
                    throw new TypeLoadException();
                }
            }
        }
        protected byte _SoftwareSubID = 0;
        public byte SoftwareSubID
        {
            get
            {
                if (this.IsActive)
                {
                    return this._SoftwareSubID;
                }
                else
                {
                    throw new TypeLoadException();
                }
            }
            set
            {
                if (this.IsActive)
                {
                    this._SoftwareSubID = value;
                }
                else
                {
                    throw new TypeLoadException();
                }
            }
        }
        protected byte[] _FreeInfo = null;
        /// <summary>
        /// This setter stores any array as given, without the nine-byte limit that the
        /// FreeInfoLenght setter applies.
        /// </summary>
        public byte[] FreeInfo
        {
            get
            {
                if (this.IsActive)
                {
                    return this._FreeInfo;
                }
                else
                {
                    throw new TypeLoadException();
                }
            }
            set
            {
                if (this.IsActive)
                {
                    this._FreeInfo = value;
                }
                else
                {
                    throw new TypeLoadException();
                }
            }
        }
        public int FreeInfoLenght
        {
            get
            {
                if (this.IsActive)
                {
                    // A null FreeInfo reports length 0.
                    if (this._FreeInfo != null)
                    {
                        return this._FreeInfo.Length;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    throw new TypeLoadException();
                }
            }
            set
            {
                if (this.IsActive)
                {
                    // Setting the length resizes FreeInfo: values above 9 become 9, zero or
                    // negative clears it to null, and otherwise existing bytes are kept and the
                    // rest zero-filled; e.g. {1,2,3} set to 5 gives {1,2,3,0,0}, and set to 2
                    // gives {1,2}.
                    if (value > 9)
                    {
                        value = 9; //Max. 9 Byte
                    }
                    if (value <= 0)
                    {
                        this._FreeInfo = null;
                    }
                    else
                    {
                        byte[] Tmp;
                        Tmp = new byte[value];
                        if (this._FreeInfo != null)
                        {
                            for (int i = 0; i < value; i++)
                            {
                                if (i < this._FreeInfo.Length)
                                {
                                    Tmp[i] = this.FreeInfo[i];
                                }
                            }
                        }
                        this._FreeInfo = Tmp;
                    }
                }
                else
                {
                    throw new TypeLoadException();
                }
            }
        }
        public byte[] CryptedCode
        {
            get
            {
                try
                {
                    if (this.IsActive)
                    {
                        // The plaintext is the four license ID bytes, SoftwareID, SoftwareSubID,
                        // then any FreeInfo bytes, so its length is 6 plus the FreeInfo length. A
                        // Crypting built from the activation key encodes it, and the private
                        // fields are read directly because IsActive was already checked.
                        Crypting Crypter = new Crypting(this.ActivationKey);
                        List<byte> PlainBytes = new List<byte>();
                        for (int i = 0; i < this._LicenseID.Length; i++)
                        {
                            PlainBytes.Add(this._LicenseID[i]);
                        }
                        PlainBytes.Add(this._SoftwareID);
                        PlainBytes.Add(this._SoftwareSubID);
                        if (this._FreeInfo != null)
                        {
                            for (int i = 0; i < this._FreeInfo.Length; i++)
                            {
                                PlainBytes.Add(this._FreeInfo[i]);
                            }
                        }
                        return Crypter.EncodeBytes(PlainBytes.ToArray());
                    }
                    else
                    {
                        throw new TypeLoadException();
                    }
                }
                catch (Exception eX)
                {
                    throw eX;
                }
            }
            set
            {
                try
                {
                    if (this.IsActive)
                    {
                        Crypting Crypter = new Crypting(this.ActivationKey);
                        // Decoding reverses the getter's layout; a decoded array shorter than 6
                        // bytes throws on indexing after the license ID has already been partly
                        // overwritten.
                        byte[] PlainBytes = Crypter.DecodeBytes(value);
                        this._LicenseID = new byte[4];
                        for (int i = 0; i < 4; i++)
                        {
                            this._LicenseID[i] = PlainBytes[i];
                        }
                        this._SoftwareID = PlainBytes[4];
                        this._SoftwareSubID = PlainBytes[5];
                        // Exactly 6 decoded bytes means no free information; e.g. 9 decoded bytes
                        // give a three-byte FreeInfo taken from positions 6 to 8.
                        if (PlainBytes.Length <= 6)
                        {
                            this._FreeInfo = null;
                        }
                        else
                        {
                            this._FreeInfo = new byte[PlainBytes.Length - 6];
                            for (int i = 0; i < this._FreeInfo.Length; i++)
                            {
                                this._FreeInfo[i] = PlainBytes[i + 6];
                            }
                        }
                    }
                    else
                    {
                        throw new TypeLoadException();
                    }
                }
                catch (Exception eX)
                {
                    throw eX;
                }
            }
        }
        #endregion //Properties

        #region "Override methods"
        /// <summary>
        /// Versucht die Klasse zu aktivieren
        /// </summary>
        /// <returns>
        /// BOOLEAN    true wenn die Klasse erfolgreich aktiviert wurde
        /// </returns>
        override public bool ActivateClass(byte[] pActivationKeys)
        {
            bool RetValue = false;
            try
            {
                // The license ID is recomputed only when the base accepts the key; a rejected key
                // still replaces the stored one and leaves the previous license ID in place.
                RetValue = base.ActivateClass(pActivationKeys);
                if (RetValue)
                {
                    this.OnCalculateLicenseID();
                }
            }
            catch
            {
                RetValue = false;
            }
            return RetValue;
        }
        /// <summary>
        /// Serializes the actual class to a string
        /// </summary>
        /// <returns>String value of the serialized object</returns>
        override public string ToString()
        {
            try
            {
                // Serialization goes through CryptedCode, so an inactive object throws
                // TypeLoadException here instead of returning text.
                return Common.GetStringFromByteArray(this.CryptedCode);
            }
            catch (Exception eX)
            {
                throw eX;
            }
        }

        #endregion
    }
}
