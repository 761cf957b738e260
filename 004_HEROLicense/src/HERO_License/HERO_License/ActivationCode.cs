/*
 * Holds the fields of an activation code and converts them to and from their crypted byte form
 * with Crypting, keyed by the activation key. IsValid checks that a decoded code belongs to a
 * given request code, and operator + merges two codes. Every property and flag access throws
 * TypeLoadException while IsActive is false.
 */
using System;
using System.Collections.Generic;

namespace HERO_License
{
    /// <summary>
    /// Activation code given for a request code (written from its callers in BaseSoftwareLicense).
    /// Plain bytes: LicenseID(4) + SoftwareID(1) + SubID(1) of the request code, LicenseType(1),
    /// LicenseDays(2), Flags(4) = 13 bytes, 16 bytes once crypted.
    /// </summary>
    public class ActivationCode : BaseActivatedClass
    {
        #region Private Members
        private const int PlainBytesCount = 13;

        private byte[] _LicenseID = new byte[4];
        private byte _SoftwareID = 0;
        private byte _SoftwareSubID = 0;
        private E_LicenseType _LicenseType = E_LicenseType.JustFlags;
        /// <summary>
        /// Stored as an int but written as two bytes, so only values from 0 to 65535 survive a
        /// round trip through CryptedCode; for example, 70000 comes back as 4464.
        /// </summary>
        private int _LicenseDays = 0;
        private int _Flags = 0;
        /// <summary>
        /// true when the code was read from a crypted code of the right form
        /// </summary>
        private bool _Decoded = false;
        #endregion

        #region Constructors
        public ActivationCode()
        {
        }

        public ActivationCode(byte[] pActivationKey)
        {
            this.ActivateClass(pActivationKey);
        }
        #endregion

        #region Properties
        public E_LicenseType LicenseType
        {
            get
            {
                if (this.IsActive)
                {
                    return _LicenseType;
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
                    _LicenseType = value;
                }
                else
                {
                    throw new TypeLoadException();
                }
            }
        }

        public int LicenseDays
        {
            get
            {
                if (this.IsActive)
                {
                    return _LicenseDays;
                }
                else
                {
                    throw new TypeLoadException();
                }
            }
        }

        public int Flags
        {
            get
            {
                if (this.IsActive)
                {
                    return _Flags;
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
                    _Flags = value;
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
                if (this.IsActive)
                {
                    // The plain layout is 13 bytes in this order: LicenseID in bytes 0-3,
                    // SoftwareID in 4, SubID in 5, LicenseType in 6, LicenseDays in 7-8 and Flags
                    // in 9-12. BitConverter uses the machine's byte order, and the setter reads
                    // back with the same offsets.
                    List<byte> PlainBytes = new List<byte>();
                    PlainBytes.AddRange(_LicenseID);
                    PlainBytes.Add(_SoftwareID);
                    PlainBytes.Add(_SoftwareSubID);
                    PlainBytes.Add((byte)_LicenseType);
                    PlainBytes.AddRange(BitConverter.GetBytes((ushort)_LicenseDays));
                    PlainBytes.AddRange(BitConverter.GetBytes(_Flags));
                    // The encoded length comes from Crypting and is not checked here.
                    return new Crypting(this.ActivationKey).EncodeBytes(PlainBytes.ToArray());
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
                    // Cleared first, so a failed decode leaves the code invalid for IsValid while
                    // the earlier field values stay in place.
                    _Decoded = false;
                    byte[] PlainBytes = null;
                    try
                    {
                        PlainBytes = new Crypting(this.ActivationKey).DecodeBytes(value);
                    }
                    catch
                    {
                        PlainBytes = null;
                    }
                    // A decode that throws, or that gives anything other than 13 bytes, is ignored
                    // and changes no field.
                    if (PlainBytes != null && PlainBytes.Length == PlainBytesCount)
                    {
                        Array.Copy(PlainBytes, 0, _LicenseID, 0, 4);
                        _SoftwareID = PlainBytes[4];
                        _SoftwareSubID = PlainBytes[5];
                        _LicenseType = (E_LicenseType)PlainBytes[6];
                        _LicenseDays = BitConverter.ToUInt16(PlainBytes, 7);
                        _Flags = BitConverter.ToInt32(PlainBytes, 9);
                        _Decoded = true;
                    }
                }
                else
                {
                    throw new TypeLoadException();
                }
            }
        }
        #endregion

        #region Services
        /// <summary>
        /// true if the code is for the request code (same LicenseID, SoftwareID and SubID) and of a known license type
        /// </summary>
        public bool IsValid(RequestCode pRequestCode)
        {
            // Also checks the license type, as is done for a newly entered code.
            return IsValid(pRequestCode, true);
        }

        /// <summary>
        /// true if the code is for the request code (same LicenseID, SoftwareID and SubID)
        /// </summary>
        /// <param name="pRequestCode"></param>
        /// <param name="pCheckLicenseType">a new code: its license type must be one of E_LicenseType (false for the stored code)</param>
        public bool IsValid(RequestCode pRequestCode, bool pCheckLicenseType)
        {
            bool RetValue = false;
            try
            {
                // A code counts only after a successful CryptedCode decode, or after a + whose
                // added code was decoded. Codes filled only through the setters never pass.
                if (this.IsActive && _Decoded && pRequestCode != null)
                {
                    RetValue = (_SoftwareID == pRequestCode.SoftwareID) && (_SoftwareSubID == pRequestCode.SoftwareSubID);
                    for (int i = 0; i < 4 && RetValue; i++)
                    {
                        RetValue = (_LicenseID[i] == pRequestCode.LicenseID[i]);
                    }
                    if (RetValue && pCheckLicenseType)
                    {
                        // IsDefined checks the type byte read from the code, so an unknown type
                        // number makes the code fail only when pCheckLicenseType is true.
                        RetValue = Enum.IsDefined(typeof(E_LicenseType), _LicenseType);
                    }
                }
            }
            catch
            {
                // Any exception, such as a request code with fewer than four LicenseID bytes,
                // gives false.
                RetValue = false;
            }
            return RetValue;
        }

        public bool GetFlag(int pIndex)
        {
            if (this.IsActive)
            {
                // Reads bit pIndex of Flags. C# masks the shift count to 0-31, so index 32 reads
                // bit 0.
                return (_Flags & (1 << pIndex)) != 0;
            }
            else
            {
                throw new TypeLoadException();
            }
        }

        public void SetFlag(int pIndex, bool pValue)
        {
            if (this.IsActive)
            {
                if (pValue)
                {
                    // For example, SetFlag(3, true) on Flags 0 gives 8, and setting index 31 makes
                    // Flags negative.
                    _Flags |= (1 << pIndex);
                }
                else
                {
                    _Flags &= ~(1 << pIndex);
                }
            }
            else
            {
                throw new TypeLoadException();
            }
        }

        /// <summary>
        /// Joins two codes: flags or-ed, the stronger license type kept, the days and the request code binding of the added code
        /// </summary>
        public static ActivationCode operator +(ActivationCode pCode1, ActivationCode pCode2)
        {
            // The result takes pCode1's activation key and pCode2's request binding and decoded
            // state. For example, flags 0x05 and 0x0A give 0x0F, and the license type is whichever
            // has the higher enum number.
            ActivationCode RetValue = new ActivationCode(pCode1.ActivationKey);
            RetValue._LicenseID = (byte[])pCode2._LicenseID.Clone();
            RetValue._SoftwareID = pCode2._SoftwareID;
            RetValue._SoftwareSubID = pCode2._SoftwareSubID;
            RetValue._Decoded = pCode2._Decoded;
            RetValue._Flags = pCode1._Flags | pCode2._Flags;
            RetValue._LicenseType = (E_LicenseType)Math.Max((int)pCode1._LicenseType, (int)pCode2._LicenseType);
            // Days come from pCode2 only when its type is Period; otherwise pCode1's days are
            // kept, even if pCode2 has days of its own.
            RetValue._LicenseDays = (pCode2._LicenseType == E_LicenseType.Period) ? pCode2._LicenseDays : pCode1._LicenseDays;
            return RetValue;
        }

        /// <summary>
        /// Text form of the crypted code
        /// </summary>
        public override string ToString()
        {
            // Gives the upper-case hex of the crypted bytes, two characters a byte, and throws
            // TypeLoadException like CryptedCode while the code is inactive.
            return Common.GetStringFromByteArray(this.CryptedCode);
        }
        #endregion
    }
}
