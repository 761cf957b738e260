/*
 * Tracks whether a product is registered, on trial or expired, and keeps that state in three
 * places at once: an INI-style license file in a data folder, a subkey under HKEY_CURRENT_USER and
 * a subkey under HKEY_LOCAL_MACHINE, plus a separate per-user first-run marker. CheckLicense loads
 * all copies, reconciles them (taking the smallest value when they disagree), deducts the whole
 * days elapsed since the last check from the trial, and then writes the trial values back.
 * Register validates an activation code against the request code, merges it into the accumulated
 * activation code and saves. The request code's encrypted bytes name the license file and both
 * registry subkeys, so all stores follow from that one value. Most members first require IsActive,
 * which is set through ActivateClass, and throw TypeLoadException otherwise.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.IO;
using System.Windows.Forms;

namespace HERO_License
{
    /// <summary>
    /// Builds on BaseActivatedClass, whose IsActive and ActivationKey gate this class;
    /// ActivateClass passes the same keys on to the request-code and activation-code objects, so
    /// all three activate together.
    /// </summary>
    public class BaseSoftwareLicense : BaseActivatedClass
    { 
        #region -= Fields =-

        /// <summary>
        /// Remaining trial days. LoadAndManageLicenseInformation reduces it by the elapsed whole
        /// days, a Period registration replaces it with the code's LicenseDays, and it is clamped
        /// to 0 when the trial runs out.
        /// </summary>
        protected int _TrialDaysLeft;
        /// <summary>
        /// Folder for the license file; OnInitialize sets it and LicenseFileCompletePath combines
        /// it with LicenseFileName.
        /// </summary>
        protected string _DataPath;

        /// <summary>
        /// Starts as Expired so that nothing is granted until a check or a registration has set a
        /// type.
        /// </summary>
        protected E_SoftwareLicenseType _LicenseType = E_SoftwareLicenseType.Expired;
        /// <summary>
        /// Trial length copied into _TrialDaysLeft on a first run and by ResetLicense; loading
        /// stored data overwrites it with the persisted FTTD value.
        /// </summary>
        protected int _FirstTimeTrialDays = 120;
        /// <summary>
        /// Start of the trial; a load pulls it back to the present if it lies in the future.
        /// </summary>
        protected DateTime _FirstTimeDate = DateTime.Now;
        /// <summary>
        /// Reference point for deducting elapsed days; each load ends by setting it to now minus
        /// any part of a day not yet counted.
        /// </summary>
        protected DateTime _TrialLastCheckDate = DateTime.Now;

        /// <summary>
        /// Outcome of the latest check. While it is NotChecked the LicenseType getter reports
        /// Expired whatever _LicenseType holds.
        /// </summary>
        protected E_CheckLicenseResult _CheckLicenseResult = E_CheckLicenseResult.NotChecked;

        /// <summary>
        /// The request code's encrypted bytes name the license file and both registry subkeys, and
        /// activation codes are validated against this object.
        /// </summary>
        protected RequestCode _ReqCode = new RequestCode();
        /// <summary>
        /// Accumulates every applied activation code through +=; its string form is what is saved
        /// under License/Code, and its Flags back the Flags and GetFlag members.
        /// </summary>
        protected ActivationCode _ActCode = new ActivationCode();

        /// <summary>
        /// String forms of Period activation codes already applied. They are stored in the file and
        /// in both hives, and Register refuses any code found here.
        /// </summary>
        protected List<string> _AlreadyUsed = new List<string>();

        /// <summary>
        /// Base subkey paths relative to the HKLM and HKCU roots; RegistryLocalMachineSubKey and
        /// RegistryCurrentUserSubKey append a per-installation name taken from the request code.
        /// </summary>
        protected string _RegistryLocalMachineLicensePath = @"Software\" + "C199FA66732842";
        protected string _RegistryCurrentUserLicensePath = @"Software\" + "D119FA667A2841";

        /// <summary>
        /// Number of remaining trial days at or below which NeedToAdvise returns true.
        /// </summary>
        protected int _AdviseDaysBeforeExpire = 30;

        #endregion

        #region -= Properties =-

        /// <summary>
        /// Public callers see the stored type only while the class is active and a check has moved
        /// _CheckLicenseResult off NotChecked. In every other case they get Expired, so reading
        /// this before CheckLicense or Register never grants a license.
        /// </summary>
        public E_SoftwareLicenseType LicenseType
        {
            get
            {
                if (this.IsActive)
                {
                    if (_CheckLicenseResult != E_CheckLicenseResult.NotChecked)
                    {
                        return _LicenseType;
                    }
                    else
                    {
                        return E_SoftwareLicenseType.Expired;
                    }
                }
                else
                {
                    return E_SoftwareLicenseType.Expired;
                }
            }

            // Unlike the getter, the internal setter throws when the class is inactive instead of
            // falling back to a default.
            internal set 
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

        /// <summary>
        /// The public setter only changes the length of future trials: the value reaches
        /// TrialDaysLeft on a first run or through ResetLicense, and the next load overwrites it
        /// with the stored copy.
        /// </summary>
        public int FirstTimeTrialDays
        {
            get
            {
                if (this.IsActive)
                {
                    return _FirstTimeTrialDays;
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
                    _FirstTimeTrialDays = value;
                }
                else
                {
                    throw new TypeLoadException();
                }
            }
        }

        /// <summary>
        /// Holds the figure computed by the latest check or registration; reading it does not
        /// recount elapsed days.
        /// </summary>
        public int TrialDaysLeft
        {
            get
            {
                if (this.IsActive)
                {
                    return _TrialDaysLeft;
                }
                else
                {
                    throw new TypeLoadException();
                } 
            }

            // Internal so that only the licensing code, such as a Period registration, can grant
            // trial days.
            internal set
            {
                if (this.IsActive)
                {
                    _TrialDaysLeft = value;
                }
                else
                {
                    throw new TypeLoadException();
                }
            }
        }

        /// <summary>
        /// Start of the trial as loaded or set; a load replaces a future value with the current
        /// time.
        /// </summary>
        public DateTime FirstTimeDate
        {
            get
            {
                if (this.IsActive)
                {
                    return _FirstTimeDate;
                }
                else
                {
                    throw new TypeLoadException();
                } 
            }

            // Internal setter, guarded by IsActive like the others.
            internal set
            {
                if (this.IsActive)
                {
                    _FirstTimeDate = value;
                }
                else
                {
                    throw new TypeLoadException();
                }
            }
        }

        /// <summary>
        /// Time from which the next check measures elapsed days.
        /// </summary>
        public DateTime TrialLastCheckDate
        {
            get
            {
                if (this.IsActive)
                {
                    return _TrialLastCheckDate;
                }
                else
                {
                    throw new TypeLoadException();
                } 
            }

            // Register sets this to now when a Period code starts a new trial period, so the days
            // granted are counted from the moment of registration.
            internal set
            {
                if (this.IsActive)
                {
                    _TrialLastCheckDate = value;
                }
                else
                {
                    throw new TypeLoadException();
                }
            }
        }

        /// <summary>
        /// Returns NotChecked rather than throwing when the class is inactive, matching the
        /// LicenseType getter's fallback.
        /// </summary>
        public E_CheckLicenseResult CheckLicenseResult
        {
            get
            {
                if (this.IsActive)
                {
                    return _CheckLicenseResult;
                }
                else
                {
                    return E_CheckLicenseResult.NotChecked;
                }
            }

            // Internal; within this class the result is raised mostly through
            // SetMaxValCheckLicenseResult rather than through this setter.
            internal set
            {
                if (this.IsActive)
                {
                    _CheckLicenseResult = value;
                }
                else
                {
                    throw new TypeLoadException();
                }
            }
        }

        /// <summary>
        /// LicenseID, SoftwareID, FreeInfo, FreeInfoLenght and SoftwareSubID pass through to the
        /// request-code object. The IsActive guard is applied here before that object is touched.
        /// </summary>
        public byte[] LicenseID
        {
            get
            {
                if (this.IsActive)
                {
                    return _ReqCode.LicenseID;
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
                    _ReqCode.LicenseID = value;
                }
                else
                {
                    throw new TypeLoadException();
                }
            }
        }

        /// <summary>
        /// Single byte that ManagedSoftwareID matches against the E_SoftwareID values.
        /// </summary>
        public byte SoftwareID
        {
            get
            {
                if (this.IsActive)
                {
                    return _ReqCode.SoftwareID;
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
                    _ReqCode.SoftwareID = value;
                }
                else
                {
                    throw new TypeLoadException();
                }
            }
        }

        public byte[] FreeInfo
        {
            get
            {
                if (this.IsActive)
                {
                    return _ReqCode.FreeInfo;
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
                    _ReqCode.FreeInfo = value;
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
                    return _ReqCode.FreeInfoLenght;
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
                    _ReqCode.FreeInfoLenght = value;
                }
                else
                {
                    throw new TypeLoadException();
                }
            }
        }

        /// <summary>
        /// Returns the first E_SoftwareID value, in the order Enum.GetValues yields them, whose low
        /// byte equals SoftwareID. Once RetVal has left Unknown, later values are not considered.
        /// With no match, Unknown is returned. SoftwareID throws when the class is inactive, so
        /// this property does too.
        /// </summary>
        public E_SoftwareID ManagedSoftwareID
        {
            get
            {
                try
                {
                    E_SoftwareID RetVal = E_SoftwareID.Unknown;

                    foreach (int tmpSoftwareIDs in Enum.GetValues(typeof(E_SoftwareID)))
                    {
                        if ((E_SoftwareID)RetVal == E_SoftwareID.Unknown)
                        {
                            if ((byte)tmpSoftwareIDs == this.SoftwareID)
                            {
                                RetVal = (E_SoftwareID)tmpSoftwareIDs;
                            }
                        }
                    }

                    return RetVal;
                }
                catch (System.Exception ex)
                {
                    throw ex;
                }                
            }
            // Casting to byte keeps only the low byte of the enum value, so values above 255 are
            // stored truncated.
            set
            {
                try
                {
                    this.SoftwareID = (byte)value;
                }
                catch (System.Exception ex)
                {
                    throw ex;
                }
            }
        }

        public byte SoftwareSubID
        {
            get
            {
                if (this.IsActive)
                {
                    return _ReqCode.SoftwareSubID;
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
                    _ReqCode.SoftwareSubID = value;
                }
                else
                {
                    throw new TypeLoadException();
                }
            }
        }

        /// <summary>
        /// Encrypted request bytes. Because these bytes also produce LicenseFileName and both
        /// registry subkey names, setting them points the instance at a different stored license.
        /// </summary>
        public byte[] RequestCode
        {
            get
            {
                if (this.IsActive)
                {
                    return _ReqCode.CryptedCode;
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
                    _ReqCode.CryptedCode = value;
                }
                else
                {
                    throw new TypeLoadException();
                }
            }
        }
       
        /// <summary>
        /// Flags of the accumulated activation code. The internal setter is used when loading, to
        /// lower the flags to the value stored in the license file.
        /// </summary>
        public virtual int Flags
        {
            get 
            {
                if (this.IsActive)
                {
                    return _ActCode.Flags;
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
                    _ActCode.Flags = value;
                }
                else
                {
                    throw new TypeLoadException();
                }
            }
        }

        /// <summary>
        /// Every file read and write combines this folder with LicenseFileName, so it must hold the
        /// wanted folder before CheckLicense, Register or ResetLicense runs. The setter does not
        /// create the folder; save and load create it when it is missing.
        /// </summary>
        public string DataPath
        {
            get 
            {
                if (this.IsActive)
                {
                    return _DataPath;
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
                    _DataPath = value;
                }
                else
                {
                    throw new TypeLoadException();
                }
            }
        }

        /// <summary>
        /// Changing a base path only redirects later registry reads and writes. Data already stored
        /// under the old path is neither moved nor read.
        /// </summary>
        public string RegistryLocalMachineLicensePath
        {
            get
            {
                if (this.IsActive)
                {
                    return _RegistryLocalMachineLicensePath;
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
                    _RegistryLocalMachineLicensePath = value;
                }
                else
                {
                    throw new TypeLoadException();

                }
            }
        }

        public string RegistryCurrentUserLicensePath
        {
            get
            {
                if (this.IsActive)
                {
                    return _RegistryCurrentUserLicensePath;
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
                    _RegistryCurrentUserLicensePath = value;
                }
                else
                {
                    throw new TypeLoadException();

                }
            }
        }

        /// <summary>
        /// Appends the string form of the request bytes, in their stored order, to the HKLM base
        /// path. The bytes are cloned so the request code's own array is not passed to the
        /// converter.
        /// </summary>
        public string RegistryLocalMachineSubKey
        {
            get
            {
                try
                {
                    byte[] tmpRequestCode = (byte[])this._ReqCode.CryptedCode.Clone();
                    return this._RegistryLocalMachineLicensePath + @"\" + Common.GetStringFromByteArray(tmpRequestCode);
                }
                catch (System.Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Prefixes the root key name (RegistryKey.ToString gives HKEY_LOCAL_MACHINE), producing
        /// the full path form that the static Registry.GetValue and SetValue expect.
        /// </summary>
        public string RegistryLocalMachineFullPath
        {
            get
            {
                try
                {
                    return Registry.LocalMachine + @"\" + this.RegistryLocalMachineSubKey;
                }
                catch (System.Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Uses the request bytes in reverse order, so the HKCU subkey name differs from the HKLM
        /// one. For example, the bytes {0x01, 0x02, 0x03} become {0x03, 0x02, 0x01} before
        /// conversion to a string.
        /// </summary>
        public string RegistryCurrentUserSubKey
        {
            get
            {
                try
                {
                    byte[] tmpRequestCode = (byte[])this._ReqCode.CryptedCode.Clone();
                    byte[] tmpReversedRequestCode = new byte[tmpRequestCode.Length];
                    // Index i takes the byte at Length - i - 1, so the first output byte is the
                    // last input byte.
                    for (int i = 0; i < tmpReversedRequestCode.Length; i++)
                    {
                        tmpReversedRequestCode[i] = tmpRequestCode[tmpReversedRequestCode.Length - i - 1];
                    }
                    return this._RegistryCurrentUserLicensePath + @"\" + Common.GetStringFromByteArray(tmpReversedRequestCode);
                }
                catch (System.Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Same as RegistryLocalMachineFullPath, but rooted at HKEY_CURRENT_USER.
        /// </summary>
        public string RegistryCurrentUserFullPath
        {
            get
            {
                try
                {
                    return Registry.CurrentUser + @"\" + this.RegistryCurrentUserSubKey;
                }
                catch (System.Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Fixed HKCU subkey holding first-run markers, one value per license file name. It is
        /// independent of the request code, so deleting the two license subkeys does not remove a
        /// marker; ResetLicense clears its marker explicitly.
        /// </summary>
        public string RegistryFirstTimeSubKey
        {
            get
            {
                try
                {
                    if (this.IsActive)
                    {
                        return @"Software\" + "E516489923695511";
                    }
                    else
                    {
                        throw new TypeLoadException();
                    }
                }
                catch (System.Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Full HKEY_CURRENT_USER path of the marker key, for use with Registry.GetValue and
        /// SetValue.
        /// </summary>
        public string RegistryFirstTimeFullPath
        {
            get
            {
                try
                {
                    if (this.IsActive)
                    {
                        return Registry.CurrentUser + @"\" + this.RegistryFirstTimeSubKey;
                    }
                    else
                    {
                        throw new TypeLoadException();
                    }
                }
                catch (System.Exception ex)
                {
                    throw ex;
                }
            }
        }              

        /// <summary>
        /// String form of the request bytes plus ".lic". The same request code always maps to the
        /// same file, and this name doubles as the value name of the first-run marker.
        /// </summary>
        public string LicenseFileName
        {
            get
            {
                if (this.IsActive)
                {
                    return Common.GetStringFromByteArray(this._ReqCode.CryptedCode) + ".lic";
                }
                else
                {
                    throw new TypeLoadException();
                }
            }
        }

        /// <summary>
        /// Goes through DataPath and LicenseFileName, so it throws TypeLoadException when the class
        /// is inactive.
        /// </summary>
        public string LicenseFileCompletePath
        {
            get
            {
                if (this.IsActive)
                {
                    return Path.Combine(this.DataPath, this.LicenseFileName);
                }
                else
                {
                    throw new TypeLoadException();
                }
            }
        }      

        /// <summary>
        /// Virtual so that a derived class can supply its own warning threshold.
        /// </summary>
        public virtual int AdviseDaysBeforeExpire
        {
            get
            {
                if (IsActive)
                {
                    return _AdviseDaysBeforeExpire;
                }
                else
                {
                    throw new TypeLoadException();

                }
            }
            set
            {
                if (IsActive)
                {
                    _AdviseDaysBeforeExpire = value;
                }
                else
                {
                    throw new TypeLoadException();
                }
            }
        }

        #endregion

        #region -= Managed Properties =-

        /// <summary>
        /// Reads _LicenseType directly, not the LicenseType property, so the result does not depend
        /// on whether a check has run. With the default threshold of 30, a trial with 25 days left
        /// gives true, one with 31 days gives false, Expired always gives true and Registered
        /// always gives false.
        /// </summary>
        public virtual bool NeedToAdvise()
        {
            try
            {
                if(IsActive)
                {
                    bool RetVal = false;

                    if (_LicenseType != E_SoftwareLicenseType.Registered)
                    {
                        if (_LicenseType == E_SoftwareLicenseType.Expired || (_LicenseType == E_SoftwareLicenseType.Trial && _TrialDaysLeft <= _AdviseDaysBeforeExpire ))
                        {
                            RetVal = true;
                        }
                    }

                    return RetVal;
                }
                else
                {
                    throw new TypeLoadException();
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Length of the current encrypted request bytes, read through the guarded RequestCode
        /// property.
        /// </summary>
        public virtual int RequestCodeByteCount
        {
            get
            {
                try
                {
                    return this.RequestCode.Length;
                }
                catch (System.Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Fixed count returned without consulting any code object.
        /// </summary>
        public virtual int ActivationCodeByteCount
        {
            get
            {
                try
                {
                    return 16;
                }
                catch (System.Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Only Period registrations, and codes recovered from storage during a load, add entries
        /// to the list counted here.
        /// </summary>
        public virtual int UsedActivationCodesCount
        {
            get
            {
                try
                {
                    return _AlreadyUsed.Count;
                }
                catch (System.Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// True while no used activation code is recorded. ForEver and JustFlags registrations add
        /// nothing to _AlreadyUsed, so they leave this true. If counting throws, the result is
        /// false.
        /// </summary>
        public virtual bool IsNeverActivated
        {
            get
            {
                bool RetVal = false;
                try
                {
                    RetVal = (this.UsedActivationCodesCount <= 0);
                }
                catch
                {
                    RetVal = false;
                }
                return RetVal;
            }
        }
        
        #endregion

        #region -= Methods =-

        /// <summary>
        /// Puts the license folder in a "Licenses" subfolder of the shared HERO data path. Both
        /// constructors call this virtual method, so an override runs before the body of a derived
        /// constructor and cannot rely on fields that body sets.
        /// </summary>
        protected virtual void OnInitialize()
        {
            _DataPath = Path.Combine(SelbeBex.Statics.HEROPath.HERODataPath, "Licenses"); 
        }

        /// <summary>
        /// Writes the chosen parts of the state to the license file, then mirrors each value into
        /// the HKCU and HKLM subkeys. A registry failure is swallowed, leaving the file copy as the
        /// only copy of that value; a file or folder failure propagates to the caller.
        /// </summary>
        protected virtual void SaveLicenseInformation(bool pSaveRegistration, bool pSaveTrial)
        {
            if (this.IsActive)
            {
                try
                {
                    if (!Directory.Exists(_DataPath))
                    {
                        Directory.CreateDirectory(_DataPath);
                    }

                    // Encryption object built from the class's ActivationKey. Load decodes with a
                    // Crypting built the same way, so values saved under one key fail to decode
                    // under another and are then treated as damaged.
                    Crypting cc = new Crypting(this.ActivationKey);

                    if (pSaveRegistration)
                    {
                        // The activation code is stored in its own string form; the flags are
                        // stored encrypted, so that a load can compare them with the flags carried
                        // inside the code.
                        string StrActiationCode = _ActCode.ToString();
                        string StrCryptedFlag = Common.GetStringFromByteArray(cc.EncodeInt(this.Flags));

                        SelbeBex.Statics.INIFile.WriteINIValue(this.LicenseFileCompletePath, "License", "Code", StrActiationCode);
                        SelbeBex.Statics.INIFile.WriteINIValue(this.LicenseFileCompletePath, "License", "Flags", StrCryptedFlag);

                        // Used entries are numbered from 1 with no gaps. The load loops stop at
                        // the first empty number, so a gap would hide every later entry.
                        for (int ali = 0; ali < _AlreadyUsed.Count; ali++)
                        {
                            SelbeBex.Statics.INIFile.WriteINIValue(this.LicenseFileCompletePath, "Used", (ali + 1).ToString(), _AlreadyUsed[ali]);
                            try
                            {
                                // Registry.SetValue creates the subkey when it is missing. The
                                // write under HKEY_LOCAL_MACHINE may fail for lack of rights; the
                                // catch keeps that from stopping the save.
                                Registry.SetValue(this.RegistryCurrentUserFullPath, "Used_" + (ali + 1).ToString(), _AlreadyUsed[ali]);
                                Registry.SetValue(this.RegistryLocalMachineFullPath, "Used_" + (ali + 1).ToString(), _AlreadyUsed[ali]);
                            }
                            catch
                            { }
                        }
                    }

                    // The four trial values are encrypted, converted to strings, and written under
                    // the Trial section as FTD, FTTD, TLCD and TDL, with Trial_-prefixed names in
                    // the registry.
                    if (pSaveTrial)
                    {
                        string StrFirstTimeDate = Common.GetStringFromByteArray(cc.EncodeDateTime(_FirstTimeDate));
                        string StrFirstTimeTrialDays = Common.GetStringFromByteArray(cc.EncodeInt(_FirstTimeTrialDays));
                        string StrTrialLastCheckDate = Common.GetStringFromByteArray(cc.EncodeDateTime(_TrialLastCheckDate));
                        string StrTrialDaysLeft = Common.GetStringFromByteArray(cc.EncodeInt(_TrialDaysLeft));

                        SelbeBex.Statics.INIFile.WriteINIValue(LicenseFileCompletePath, "Trial", "FTD", StrFirstTimeDate);
                        // Each value has its own try. A failed HKCU write skips only the HKLM
                        // write of that same value, and later values are still attempted.
                        try
                        {
                            Registry.SetValue(this.RegistryCurrentUserFullPath, "Trial_FTD", StrFirstTimeDate);
                            Registry.SetValue(this.RegistryLocalMachineFullPath, "Trial_FTD", StrFirstTimeDate);
                        }
                        catch
                        { }

                        SelbeBex.Statics.INIFile.WriteINIValue(LicenseFileCompletePath, "Trial", "FTTD", StrFirstTimeTrialDays);
                        try
                        {
                            Registry.SetValue(this.RegistryCurrentUserFullPath, "Trial_FTTD", StrFirstTimeTrialDays);
                            Registry.SetValue(this.RegistryLocalMachineFullPath, "Trial_FTTD", StrFirstTimeTrialDays);
                        }
                        catch
                        { }

                        SelbeBex.Statics.INIFile.WriteINIValue(LicenseFileCompletePath, "Trial", "TLCD", StrTrialLastCheckDate);
                        try
                        {
                            Registry.SetValue(this.RegistryCurrentUserFullPath, "Trial_TLCD", StrTrialLastCheckDate);
                            Registry.SetValue(this.RegistryLocalMachineFullPath, "Trial_TLCD", StrTrialLastCheckDate);
                        }
                        catch
                        { }

                        SelbeBex.Statics.INIFile.WriteINIValue(LicenseFileCompletePath, "Trial", "TDL", StrTrialDaysLeft);
                        try
                        {
                            Registry.SetValue(this.RegistryCurrentUserFullPath, "Trial_TDL", StrTrialDaysLeft);
                            Registry.SetValue(this.RegistryLocalMachineFullPath, "Trial_TDL", StrTrialDaysLeft);
                        }
                        catch
                        { }
                    }
                }
                catch (System.Exception ex)
                {
                    throw ex;
                }
            }
            else
            {
                throw new TypeLoadException();
            }
        }

        /// <summary>
        /// Rebuilds the whole license state from storage. It decides between a first run, damaged
        /// data and a normal load. In a normal load it reads three copies of each trial value
        /// (file, HKCU, HKLM), reconciles them, and deducts elapsed days. Any unexpected exception
        /// ends in UnexpectedDataUnfixed and Expired instead of propagating.
        /// </summary>
        protected virtual void LoadAndManageLicenseInformation()
        {
            string[] UserRegKeys = null;
            string[] MachineRegKeys = null;
            // Part of the elapsed time that is smaller than a whole day. It is subtracted from now
            // when _TrialLastCheckDate is set at the end, so the part is counted by a later check.
            TimeSpan tmpNotCounted = TimeSpan.Zero;
            
            if (this.IsActive)
            {
                try
                {
                    // Starts from the most restrictive state so that nothing from a previous load
                    // carries over.
                    _LicenseType = E_SoftwareLicenseType.Expired;
                    _CheckLicenseResult = E_CheckLicenseResult.NotChecked;
                    
                    if (!Directory.Exists(_DataPath))
                    {
                        Directory.CreateDirectory(_DataPath);
                    }

                    try
                    {
                        // OpenSubKey returns null for a missing key; GetValueNames then throws,
                        // the exception is swallowed, and UserRegKeys stays null.
                        RegistryKey UserKey = Registry.CurrentUser.OpenSubKey(this.RegistryCurrentUserSubKey);
                        UserRegKeys = UserKey.GetValueNames();
                    }
                    catch
                    {
                    }

                    // A key with no values counts as absent, the same as a missing key.
                    if (UserRegKeys != null && UserRegKeys.Length == 0)
                    {
                        UserRegKeys = null;
                    }

                    try
                    {
                        // The HKLM copy follows the same rules as the HKCU copy: missing,
                        // unreadable or empty leaves MachineRegKeys null.
                        RegistryKey MachineKey = Registry.LocalMachine.OpenSubKey(this.RegistryLocalMachineSubKey);
                        MachineRegKeys = MachineKey.GetValueNames();
                    }
                    catch
                    {
                    }

                    if (MachineRegKeys != null && MachineRegKeys.Length == 0)
                    {
                        MachineRegKeys = null;
                    }

                    bool isFirstTimeActivation = false;


                    // Looks for a first run only when the license file and both registry copies
                    // are all absent. If any one store exists, the method loads normally.
                    if (!File.Exists(this.LicenseFileCompletePath) && UserRegKeys == null && MachineRegKeys == null)
                    {                        
                        try
                        {
                            // Registry.GetValue returns null when the marker key is missing and
                            // the given default "" when the value is missing; either way the
                            // license counts as never used.
                            string UnknownFileKey = (string)Registry.GetValue(this.RegistryFirstTimeFullPath, LicenseFileName, "");
                            if(UnknownFileKey == null || UnknownFileKey == "")
                            {
                                isFirstTimeActivation = true;
                            }
                            else
                            {
                                // A marker exists but all license data is gone. The state is
                                // reported as UnexpectedDataUnfixed and Expired, and no fresh
                                // trial is granted.
                                _CheckLicenseResult = E_CheckLicenseResult.UnexpectedDataUnfixed;
                                _LicenseType = E_SoftwareLicenseType.Expired;
                            }
                        }
                        catch
                        {
                            // A failure while reading the marker is treated like a missing marker.
                            isFirstTimeActivation = true;
                        }

                        if (isFirstTimeActivation)
                        {
                            try
                            {
                                // Writes a non-empty marker. From now on, deleting the file and
                                // both subkeys leads to the UnexpectedDataUnfixed branch instead
                                // of a new first run.
                                Registry.SetValue(this.RegistryFirstTimeFullPath, LicenseFileName, "0000000000000001");
                            }
                            catch
                            { }
                        }
                    }

                    // A first run grants the full _FirstTimeTrialDays, 120 by default, starting
                    // now. The values reach storage when CheckLicense saves the trial values
                    // afterwards.
                    if (isFirstTimeActivation)
                    {
                        _CheckLicenseResult = E_CheckLicenseResult.FirstTime;

                        _TrialDaysLeft = _FirstTimeTrialDays;
                        _FirstTimeDate = DateTime.Now;
                    }
                    else
                    {
                        // Data found in the UnexpectedDataUnfixed state is not read at all; the
                        // type is decided below from whatever _TrialDaysLeft holds in memory, 0 on
                        // a new instance.
                        if (_CheckLicenseResult != E_CheckLicenseResult.UnexpectedDataUnfixed)
                        {
                            _CheckLicenseResult = E_CheckLicenseResult.Normal;

                            Crypting cc = new Crypting(this.ActivationKey);

                            // Only a valid stored ForEver code makes the license Registered.
                            // Period licenses get their days from the Trial section instead.
                            _LicenseType = E_SoftwareLicenseType.Expired;

                            string tmpActivationCodeINI = SelbeBex.Statics.INIFile.ReadINIValue(this.LicenseFileCompletePath, "License", "Code", "");
                            string tmpActivationFlagINI = SelbeBex.Statics.INIFile.ReadINIValue(this.LicenseFileCompletePath, "License", "Flags", "");
                            if (tmpActivationCodeINI != "")
                            {
                                try
                                {
                                    _ActCode.CryptedCode = Common.GetByteArrayFromString(tmpActivationCodeINI);
                                    // If the stored code cannot be parsed or fails validation, the
                                    // exception is swallowed and the type stays Expired.
                                    if (_ActCode.IsValid(_ReqCode, false))
                                    {
                                        if (_ActCode.LicenseType == E_LicenseType.ForEver)
                                        {
                                            _LicenseType = E_SoftwareLicenseType.Registered;
                                        }
                                    }
                                }
                                catch
                                { }
                            }

                            // Compares the encrypted flags in the file with the flags inside the
                            // activation code. When they disagree, the smaller value is kept and
                            // the result is raised to UnexpectedDataFixed; for example, code flags
                            // 7 against stored flags 5 leave Flags at 5.
                            if (tmpActivationFlagINI != "")
                            {
                                try
                                {
                                    int registratedFlag = cc.DecodeInt(Common.GetByteArrayFromString(tmpActivationFlagINI));
                                    if (_ActCode.Flags != registratedFlag)
                                    {
                                        this.SetMaxValCheckLicenseResult(E_CheckLicenseResult.UnexpectedDataFixed);
                                        this.Flags = Math.Min(_ActCode.Flags, registratedFlag);
                                    }
                                }
                                catch
                                { }
                            }
                            
                            // Slot 0 holds the file copy, slot 1 the HKCU copy and slot 2 the HKLM
                            // copy. "" marks a copy that is missing or unreadable.
                            string[] tmpFirstTimeDate = new string[] { "", "", "" };
                            string[] tmpFirstTimeTrialDays = new string[] { "", "", "" };
                            string[] tmpTrialLastCheckDate = new string[] { "", "", "" };
                            string[] tmpTrialDaysLeft = new string[] { "", "", "" };

                            tmpFirstTimeDate[0] = SelbeBex.Statics.INIFile.ReadINIValue(LicenseFileCompletePath, "Trial", "FTD", "");
                            tmpFirstTimeTrialDays[0] = SelbeBex.Statics.INIFile.ReadINIValue(LicenseFileCompletePath, "Trial", "FTTD", "");
                            tmpTrialLastCheckDate[0] = SelbeBex.Statics.INIFile.ReadINIValue(LicenseFileCompletePath, "Trial", "TLCD", "");
                            tmpTrialDaysLeft[0] = SelbeBex.Statics.INIFile.ReadINIValue(LicenseFileCompletePath, "Trial", "TDL", "");

                            // The registry copies are read only when their key held values;
                            // otherwise their slots stay "".
                            if (UserRegKeys != null)
                            {
                                try
                                {
                                    tmpFirstTimeDate[1] = (string)Registry.GetValue(this.RegistryCurrentUserFullPath, "Trial_FTD", "");
                                    // The cast yields null when the key vanished after it was
                                    // opened; null is turned into "" so the later string
                                    // comparisons stay safe.
                                    if (tmpFirstTimeDate[1] == null)
                                    {
                                        tmpFirstTimeDate[1] = "";
                                    }
                                }
                                catch
                                {
                                    tmpFirstTimeDate[1] = "";
                                }
                                try
                                {
                                    tmpFirstTimeTrialDays[1] = (string)Registry.GetValue(this.RegistryCurrentUserFullPath, "Trial_FTTD", "");
                                    if (tmpFirstTimeTrialDays[1] == null)
                                    {
                                        tmpFirstTimeTrialDays[1] = "";
                                    }
                                }
                                catch
                                {
                                    tmpFirstTimeTrialDays[1] = "";
                                }
                                try
                                {
                                    tmpTrialLastCheckDate[1] = (string)Registry.GetValue(this.RegistryCurrentUserFullPath, "Trial_TLCD", "");
                                    if (tmpTrialLastCheckDate[1] == null)
                                    {
                                        tmpTrialLastCheckDate[1] = "";
                                    }
                                }
                                catch
                                {
                                    tmpTrialLastCheckDate[1] = "";
                                }
                                try
                                {
                                    tmpTrialDaysLeft[1] = (string)Registry.GetValue(this.RegistryCurrentUserFullPath, "Trial_TDL", "");
                                    if (tmpTrialDaysLeft[1] == null)
                                    {
                                        tmpTrialDaysLeft[1] = "";
                                    }
                                }
                                catch
                                {
                                    tmpTrialDaysLeft[1] = "";
                                }
                            }
                            if (MachineRegKeys != null)
                            {
                                try
                                {
                                    tmpFirstTimeDate[2] = (string)Registry.GetValue(this.RegistryLocalMachineFullPath, "Trial_FTD", "");
                                    if (tmpFirstTimeDate[2] == null)
                                    {
                                        tmpFirstTimeDate[2] = "";
                                    }
                                }
                                catch
                                {
                                    tmpFirstTimeDate[2] = "";
                                }
                                try
                                {
                                    tmpFirstTimeTrialDays[2] = (string)Registry.GetValue(this.RegistryLocalMachineFullPath, "Trial_FTTD", "");
                                    if (tmpFirstTimeTrialDays[2] == null)
                                    {
                                        tmpFirstTimeTrialDays[2] = "";
                                    }
                                }
                                catch
                                {
                                    tmpFirstTimeTrialDays[2] = "";
                                }
                                try
                                {
                                    tmpTrialLastCheckDate[2] = (string)Registry.GetValue(this.RegistryLocalMachineFullPath, "Trial_TLCD", "");
                                    if (tmpTrialLastCheckDate[2] == null)
                                    {
                                        tmpTrialLastCheckDate[2] = "";
                                    }
                                }
                                catch
                                {
                                    tmpTrialLastCheckDate[2] = "";
                                }
                                try
                                {
                                    tmpTrialDaysLeft[2] = (string)Registry.GetValue(this.RegistryLocalMachineFullPath, "Trial_TDL", "");
                                    if (tmpTrialDaysLeft[2] == null)
                                    {
                                        tmpTrialDaysLeft[2] = "";
                                    }
                                }
                                catch
                                {
                                    tmpTrialDaysLeft[2] = "";
                                }
                            }

                            // The four blocks below follow one pattern: collect the decodable
                            // copies, decide whether the copies agree, then pick a value.
                            List<DateTime> Temp_DateTime_Collection = new List<DateTime>();
                            List<int> Temp_Int_Collection = new List<int>();

                            Temp_DateTime_Collection.Clear();
                            bool isOk = true;
                            bool isNeedToSave;
                            #region -= FirstTimeDate =-
                            // The file and HKCU copies must be present and equal, but a missing or
                            // different HKLM copy alone does not spoil agreement. Each slot is
                            // compared, as a stored string, with the slot before it.
                            for (int ii = 0; ii < tmpFirstTimeDate.Length; ii++)
                            {
                                // True for slots 0 and 1. For slot 2 it is true only when the
                                // copies already disagree, so that HKLM, which may not be
                                // writable, cannot on its own raise a data problem.
                                isNeedToSave = !isOk || ii < 2;
                                if (tmpFirstTimeDate[ii] != "")
                                {
                                    if (ii > 0 && !tmpFirstTimeDate[ii].Equals(tmpFirstTimeDate[ii - 1]))
                                    {
                                        if (isNeedToSave)
                                        {
                                            isOk = false;
                                        }
                                    }
                                    try
                                    {
                                        // A copy that cannot be decoded marks disagreement at
                                        // once, whichever slot it comes from.
                                        DateTime tmpDateTime = cc.DecodeDateTime(Common.GetByteArrayFromString(tmpFirstTimeDate[ii]));
                                        Temp_DateTime_Collection.Add(tmpDateTime);
                                    }
                                    catch
                                    {
                                        isOk = false;
                                        this.SetMaxValCheckLicenseResult(E_CheckLicenseResult.UnexpectedDataFixed);
                                    }
                                }
                                else
                                {
                                    if (isNeedToSave)
                                    {
                                        isOk = false;
                                    }
                                }
                            }

                            if (!isOk)
                            {
                                this.SetMaxValCheckLicenseResult(E_CheckLicenseResult.UnexpectedDataFixed);
                            }
                            // When the copies agree, the first decoded copy (normally the file) is
                            // used. When they disagree, the earliest date among the decoded copies
                            // is used.
                            if (Temp_DateTime_Collection.Count > 0)
                            {
                                _FirstTimeDate = Temp_DateTime_Collection[0];
                                if(!isOk)
                                {
                                    for (int ii = 1; ii < Temp_DateTime_Collection.Count; ii++)
                                    {
                                        if (_FirstTimeDate > Temp_DateTime_Collection[ii])
                                        {
                                            _FirstTimeDate = Temp_DateTime_Collection[ii];
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // No copy could be decoded, so _FirstTimeDate keeps its in-memory
                                // value.
                                this.SetMaxValCheckLicenseResult(E_CheckLicenseResult.UnexpectedDataFixed);
                            }
                            #endregion

                            Temp_Int_Collection.Clear();
                            isOk = true;
                            #region -= FirstTimeTrialDays =-
                            // Same reconciliation for the trial length. On disagreement the
                            // smallest length wins, so a raised copy cannot lengthen the trial.
                            for (int ii = 0; ii < tmpFirstTimeTrialDays.Length; ii++)
                            {
                                isNeedToSave = !isOk || ii < 2;
                                if (tmpFirstTimeTrialDays[ii] != "")
                                {
                                    if (ii > 0 && !tmpFirstTimeTrialDays[ii].Equals(tmpFirstTimeTrialDays[ii - 1]))
                                    {
                                        if (isNeedToSave)
                                        {
                                            isOk = false;
                                        }
                                    }
                                    try
                                    {
                                        int tmpInt = cc.DecodeInt(Common.GetByteArrayFromString(tmpFirstTimeTrialDays[ii]));
                                        Temp_Int_Collection.Add(tmpInt);
                                    }
                                    catch
                                    {
                                        isOk = false;
                                        this.SetMaxValCheckLicenseResult(E_CheckLicenseResult.UnexpectedDataFixed);
                                    }
                                }
                                else
                                {
                                    if (isNeedToSave)
                                    {
                                        isOk = false;
                                    }
                                }
                            }

                            if (!isOk)
                            {
                                this.SetMaxValCheckLicenseResult(E_CheckLicenseResult.UnexpectedDataFixed);
                            }
                            if (Temp_Int_Collection.Count > 0)
                            {
                                _FirstTimeTrialDays = Temp_Int_Collection[0];
                                if(!isOk)
                                {
                                    // Example: decoded lengths {120, 90, 120} with differing
                                    // strings give _FirstTimeTrialDays = 90.
                                    for (int ii = 1; ii < Temp_Int_Collection.Count; ii++)
                                    {
                                        if (_FirstTimeTrialDays > Temp_Int_Collection[ii])
                                        {
                                            _FirstTimeTrialDays = Temp_Int_Collection[ii];
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // With no readable copy, _FirstTimeTrialDays keeps its in-memory
                                // value, 120 on a new instance.
                                this.SetMaxValCheckLicenseResult(E_CheckLicenseResult.UnexpectedDataFixed);
                            }
                            #endregion                                                        

                            Temp_DateTime_Collection.Clear();
                            isOk = true;
                            #region -= TrialLastCheckDate =-
                            // Same reconciliation for the last-check date. On disagreement the
                            // earliest date wins, which makes the elapsed time computed below
                            // longer, not shorter.
                            for (int ii = 0; ii < tmpTrialLastCheckDate.Length; ii++)
                            {
                                isNeedToSave = !isOk || ii < 2;
                                if (tmpTrialLastCheckDate[ii] != "")
                                {
                                    if (ii > 0 && !tmpTrialLastCheckDate[ii].Equals(tmpTrialLastCheckDate[ii - 1]))
                                    {
                                        if (isNeedToSave)
                                        {
                                            isOk = false;
                                        }
                                    }
                                    try
                                    {
                                        DateTime tmpDateTime = cc.DecodeDateTime(Common.GetByteArrayFromString(tmpTrialLastCheckDate[ii]));
                                        Temp_DateTime_Collection.Add(tmpDateTime);
                                    }
                                    catch
                                    {
                                        isOk = false;
                                        this.SetMaxValCheckLicenseResult(E_CheckLicenseResult.UnexpectedDataFixed);
                                    }
                                }
                                else
                                {
                                    if (isNeedToSave)
                                    {
                                        isOk = false;
                                    }
                                }
                            }

                            if (!isOk)
                            {
                                this.SetMaxValCheckLicenseResult(E_CheckLicenseResult.UnexpectedDataFixed);
                            }
                            if (Temp_DateTime_Collection.Count > 0)
                            {
                                _TrialLastCheckDate = Temp_DateTime_Collection[0];
                                if(!isOk)
                                {
                                    for (int ii = 1; ii < Temp_DateTime_Collection.Count; ii++)
                                    {
                                        if (_TrialLastCheckDate > Temp_DateTime_Collection[ii])
                                        {
                                            _TrialLastCheckDate = Temp_DateTime_Collection[ii];
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Fallback of three days ago, so the deduction below removes about
                                // three days for this check.
                                _TrialLastCheckDate = DateTime.Now.AddDays(-3);
                                this.SetMaxValCheckLicenseResult(E_CheckLicenseResult.UnexpectedDataFixed);
                            }
                            #endregion

                            Temp_Int_Collection.Clear();
                            isOk = true;
                            #region -= TrialDaysLeft =-
                            // Remaining days. Example: if file and HKCU both store the string for
                            // 50, isOk holds and 50 is used even if HKLM stores 40. If HKCU stores
                            // 45 instead, isOk fails and the minimum of {50, 45, 40}, which is 40,
                            // is used.
                            for (int ii = 0; ii < tmpTrialDaysLeft.Length; ii++)
                            {
                                isNeedToSave = !isOk || ii < 2;
                                if (tmpTrialDaysLeft[ii] != "")
                                {
                                    if (ii > 0 && !tmpTrialDaysLeft[ii].Equals(tmpTrialDaysLeft[ii - 1]))
                                    {
                                        if (isNeedToSave)
                                        {
                                            isOk = false;
                                        }
                                    }
                                    try
                                    {
                                        int tmpInt = cc.DecodeInt(Common.GetByteArrayFromString(tmpTrialDaysLeft[ii]));
                                        Temp_Int_Collection.Add(tmpInt);
                                    }
                                    catch
                                    {
                                        isOk = false;
                                        this.SetMaxValCheckLicenseResult(E_CheckLicenseResult.UnexpectedDataFixed);
                                    }
                                }
                                else
                                {
                                    if (isNeedToSave)
                                    {
                                        isOk = false;
                                    }
                                }
                            }

                            if (!isOk)
                            {
                                this.SetMaxValCheckLicenseResult(E_CheckLicenseResult.UnexpectedDataFixed);
                            }
                            if (Temp_Int_Collection.Count > 0)
                            {
                                _TrialDaysLeft = Temp_Int_Collection[0];
                                if(!isOk)
                                {
                                    for (int ii = 1; ii < Temp_Int_Collection.Count; ii++)
                                    {
                                        if (_TrialDaysLeft > Temp_Int_Collection[ii])
                                        {
                                            _TrialDaysLeft = Temp_Int_Collection[ii];
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Without any readable copy of the remaining days, the trial is
                                // treated as used up, and the type becomes Expired further down.
                                _TrialDaysLeft = 0;
                                this.SetMaxValCheckLicenseResult(E_CheckLicenseResult.UnexpectedDataUnfixed);
                            }
                            #endregion

                            // Registered licenses do not consume trial days.
                            if (_LicenseType != E_SoftwareLicenseType.Registered)
                            {
                                TimeSpan tmpDelta = DateTime.Now - _TrialLastCheckDate;
                                // TimeSpan.Days counts whole days only; 2 days 5 hours gives 2.
                                int tmpDaysPassed = tmpDelta.Days;
                                // A last check in the future means the clock moved backwards;
                                // three days are charged instead and the result is flagged.
                                if (tmpDaysPassed < 0)
                                {
                                    tmpDaysPassed = 3;
                                    this.SetMaxValCheckLicenseResult(E_CheckLicenseResult.UnexpectedDataFixed);
                                }

                                // A gap of more than ten days is charged as three days without
                                // flagging the data.
                                if (tmpDaysPassed > 10)
                                {
                                    tmpDaysPassed = 3;
                                }

                                // A trial start in the future is pulled back to now and also
                                // charged three days.
                                if (DateTime.Now < _FirstTimeDate)
                                {
                                    _FirstTimeDate = DateTime.Now;
                                    tmpDaysPassed = 3;
                                    this.SetMaxValCheckLicenseResult(E_CheckLicenseResult.UnexpectedDataFixed);
                                }

                                _TrialDaysLeft = _TrialDaysLeft - tmpDaysPassed;
                                // Holds only when none of the overrides above replaced the day
                                // count. Example: 2 days 5 hours since the last check deducts 2
                                // days and keeps 5 hours, so a check 20 hours later sees 25 hours
                                // and deducts one more day.
                                if (tmpDaysPassed == tmpDelta.Days)
                                {
                                    // the part of a day not counted yet is kept for the next check
                                    tmpNotCounted = tmpDelta - TimeSpan.FromDays(tmpDaysPassed);
                                }
                            }

                            // The used-code list is rebuilt from the file first, then extended
                            // with codes found only in the registry copies.
                            _AlreadyUsed.Clear();

                            int i = 0;
                            string tmpStr = "";
                            // Reads Used entries 1, 2, 3 and so on until the first missing number;
                            // entries after a gap are not read.
                            do
                            {
                                i++;
                                tmpStr = SelbeBex.Statics.INIFile.ReadINIValue(this.LicenseFileCompletePath, "Used", i.ToString(), "");
                                if (tmpStr != "" && tmpStr != null)
                                {
                                    _AlreadyUsed.Add(tmpStr);
                                }
                            } while (tmpStr != "" && tmpStr != null);

                            // HKCU entries are added only when not already present. A missing key
                            // makes GetValue return null, which ends the loop; an exception ends
                            // this source only.
                            i = 0;
                            try
                            {
                                do
                                {
                                    i++;
                                    tmpStr = (string)Registry.GetValue(this.RegistryCurrentUserFullPath, "Used_" + i.ToString(), "");
                                    if (tmpStr != "" && tmpStr != null)
                                    {
                                        if (_AlreadyUsed.IndexOf(tmpStr) < 0)
                                        {
                                            _AlreadyUsed.Add(tmpStr);
                                        }
                                    }
                                } while (tmpStr != "" && tmpStr != null);
                            }
                            catch
                            { }

                            // Same merge for the HKLM copy.
                            i = 0;
                            try
                            {
                                do
                                {
                                    i++;
                                    tmpStr = (string)Registry.GetValue(this.RegistryLocalMachineFullPath, "Used_" + i.ToString(), "");
                                    if (tmpStr != "" && tmpStr != null)
                                    {
                                        if (_AlreadyUsed.IndexOf(tmpStr) < 0)
                                        {
                                            _AlreadyUsed.Add(tmpStr);
                                        }
                                    }
                                } while (tmpStr != "" && tmpStr != null);
                            }
                            catch
                            { }
                        }                        
                    }
                    
                    // For every path through the method, unless Registered, the remaining days
                    // decide the type: above 0 gives Trial, otherwise the days are clamped to 0
                    // and the type is Expired.
                    if (_LicenseType != E_SoftwareLicenseType.Registered)
                    {
                        if (_TrialDaysLeft > 0)
                        {
                            _LicenseType = E_SoftwareLicenseType.Trial;
                        }
                        else
                        {
                            _TrialDaysLeft = 0;
                            _LicenseType = E_SoftwareLicenseType.Expired;
                        }
                    }

                    // tmpNotCounted is zero unless a remainder was kept above, so normally the
                    // last-check date becomes exactly now.
                    _TrialLastCheckDate = DateTime.Now - tmpNotCounted;
                }
                catch
                {
                    // Any unhandled failure during the load, including folder creation, ends here
                    // rather than propagating to the caller.
                    _CheckLicenseResult = E_CheckLicenseResult.UnexpectedDataUnfixed;
                    _LicenseType = E_SoftwareLicenseType.Expired;
                }
            }
            else
            {
                throw new TypeLoadException();
            }
        }      

        /// <summary>
        /// Raises the check result only when the new value is numerically higher, so within a check
        /// the result is the highest value reported. Which results outrank others depends on the
        /// numbering of E_CheckLicenseResult.
        /// </summary>
        private void SetMaxValCheckLicenseResult(E_CheckLicenseResult pValue)
        {
            try
            {
                if (IsActive)
                {
                    if ((int)pValue > (int)_CheckLicenseResult)
                    {
                        _CheckLicenseResult = pValue;
                    }
                }
                else
                {
                    throw new TypeLoadException();
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Removes the license file and both registry subkeys, and clears the first-run marker, so
        /// the next load counts as a first run. Only the in-memory trial fields and the check
        /// result are reset; _LicenseType, _ActCode and _AlreadyUsed are left unchanged, and
        /// nothing is saved here.
        /// </summary>
        public void ResetLicense()
        {
            try
            {
                if (IsActive)
                {
                    try
                    {
                        // File.Delete does not throw for a file that does not exist; any other
                        // failure is swallowed as well.
                        File.Delete(this.LicenseFileCompletePath);
                    }
                    catch { }
                    try
                    {
                        // DeleteSubKey throws when the subkey is missing or still has subkeys of
                        // its own; both cases are swallowed, which can leave the data in place.
                        Registry.LocalMachine.DeleteSubKey(this.RegistryLocalMachineSubKey);
                    }
                    catch { }
                    try
                    {
                        Registry.CurrentUser.DeleteSubKey(this.RegistryCurrentUserSubKey);
                    }
                    catch { }

                    try
                    {
                        // An empty marker counts as no marker in LoadAndManageLicenseInformation,
                        // so the next check takes the first-run path whenever the license data is
                        // really gone.
                        Registry.SetValue(this.RegistryFirstTimeFullPath, LicenseFileName, "");
                    }
                    catch
                    { }

                    // Setting FirstTime moves the result off NotChecked, so the LicenseType getter
                    // reports the stored _LicenseType again.
                    _CheckLicenseResult = E_CheckLicenseResult.FirstTime;

                    // Grants a full trial length in memory at once, starting now.
                    _TrialDaysLeft = _FirstTimeTrialDays;
                    _FirstTimeDate = DateTime.Now;
                }
                else
                {
                    throw new TypeLoadException();
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Runs a full load, then saves only the trial values. Writing them back stores the
        /// reconciled copies and the new last-check date in all three stores, so the next check
        /// measures elapsed time from this one. On a first run, this save creates the file and the
        /// registry keys.
        /// </summary>
        public E_CheckLicenseResult CheckLicense()
        {
            E_CheckLicenseResult RetVal = E_CheckLicenseResult.NotChecked;

            try
            {
                if (IsActive)
                {
                    this.LoadAndManageLicenseInformation();
                    this.SaveLicenseInformation(false, true);
                    // An Expired outcome raises the result to ExpiredLicense through the same
                    // highest-wins rule, so a higher result already recorded is kept.
                    if (_LicenseType == E_SoftwareLicenseType.Expired)
                    {
                        this.SetMaxValCheckLicenseResult(E_CheckLicenseResult.ExpiredLicense);
                    }

                    RetVal = _CheckLicenseResult;
                }
                else
                {
                    throw new TypeLoadException();
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }

            return RetVal;
        }

        /// <summary>
        /// Applies a code only when it validates against this installation's request code and has
        /// not been used before. A rejected code returns false and changes nothing. An accepted
        /// code is merged into _ActCode, handled according to its license type, and saved, with the
        /// trial values saved only for Period codes.
        /// </summary>
        public bool Register(ActivationCode pActivationCode)
        {
            bool RetVal = false;

            try
            {
                if (IsActive)
                {
                    // Used codes are matched by their string form, the same form that is stored in
                    // _AlreadyUsed.
                    if (pActivationCode.IsValid(_ReqCode) && _AlreadyUsed.IndexOf(pActivationCode.ToString()) < 0)
                    {
                        bool toSaveTrial = false;

                        _ActCode += pActivationCode;

                        switch (pActivationCode.LicenseType)
                        {
                            // A ForEver code makes the license Registered; its trial values are
                            // not saved.
                            case E_LicenseType.ForEver:
                                {
                                    this.LicenseType = E_SoftwareLicenseType.Registered;

                                    RetVal = true;
                                }
                                break;

                            // A Period code starts a new trial of LicenseDays counted from now and
                            // replaces any earlier type. A code granting 0 days gives Expired and
                            // returns false, yet it is still recorded as used and saved.
                            case E_LicenseType.Period:
                                {
                                    toSaveTrial = true;

                                    this.TrialDaysLeft = pActivationCode.LicenseDays;
                                    this.TrialLastCheckDate = DateTime.Now;

                                    if (this.TrialDaysLeft > 0)
                                    {
                                        this.LicenseType = E_SoftwareLicenseType.Trial;
                                        RetVal = true;
                                    }
                                    else
                                    {
                                        this.LicenseType = E_SoftwareLicenseType.Expired;
                                        RetVal = false;
                                    }

                                    // Marks the accumulated code as Period whenever the type just
                                    // set is not Registered.
                                    if (this.LicenseType != E_SoftwareLicenseType.Registered)
                                    {
                                        _ActCode.LicenseType = E_LicenseType.Period;
                                    }

                                    // Recorded so the same Period code cannot be applied a second
                                    // time.
                                    _AlreadyUsed.Add(pActivationCode.ToString());
                                }
                                break;

                            // A JustFlags code changes only the flags merged in by the += above;
                            // type and trial are unchanged.
                            case E_LicenseType.JustFlags:
                                {
                                    RetVal = true;
                                }
                                break;
                        }
                        // Reset to Normal so that LicenseType reports the new type even when no
                        // check ran before.
                        _CheckLicenseResult = E_CheckLicenseResult.Normal;

                        // Always saves the code, the flags and the used list, and saves the trial
                        // values only for Period codes.
                        this.SaveLicenseInformation(true, toSaveTrial);
                    }
                }
                else
                {
                    throw new TypeLoadException();
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }

            return RetVal;
        }

        /// <summary>
        /// Wraps raw bytes in an ActivationCode built with this class's ActivationKey, then applies
        /// the same rules as the overload above.
        /// </summary>
        public bool Register(byte[] pActivationCode)
        {
            try
            {
                ActivationCode tmpActCode = new ActivationCode(this.ActivationKey);
                tmpActCode.CryptedCode = pActivationCode;

                return this.Register(tmpActCode);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Changes a flag in memory only; it reaches the license file the next time
        /// SaveLicenseInformation runs with pSaveRegistration true, as Register does.
        /// </summary>
        internal virtual void SetFlag(int pIndex, bool pValue)
        {
            if (IsActive)
            {
                try
                {
                    _ActCode.SetFlag(pIndex, pValue);
                }
                catch (System.Exception ex)
                {
                    throw ex;
                }
            }
            else
            {
                throw new TypeLoadException();
            }
        }

        /// <summary>
        /// Reads a flag from the accumulated activation code.
        /// </summary>
        public virtual bool GetFlag(int pIndex)
        {
            bool RetVal;

            if (IsActive)
            {
                try
                {
                    RetVal = _ActCode.GetFlag(pIndex);
                }
                catch (System.Exception ex)
                {
                    throw ex;
                }
            }
            else
            {
                throw new TypeLoadException();
            }

            return RetVal;
        }

        #endregion

        /// <summary>
        /// Does not call ActivateClass, so members guarded by IsActive depend on a later
        /// ActivateClass call.
        /// </summary>
        public BaseSoftwareLicense()
        {
            try
            {
                OnInitialize();
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Activates before OnInitialize, so the key is in place before any other member is used.
        /// </summary>
        public BaseSoftwareLicense(byte[] pActivationKey)
        {
            try
            {
                this.ActivateClass(pActivationKey);
                OnInitialize();
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Activates the base first, and the two code objects only if that succeeds. The result is
        /// true only when both the base and the request code activated; the activation code's own
        /// result is not checked.
        /// </summary>
        public override bool ActivateClass(byte[] pActivationKeys)
        {
            bool result = false;
            result = base.ActivateClass(pActivationKeys);
            if (result)
            {
                result = _ReqCode.ActivateClass(pActivationKeys);
                _ActCode.ActivateClass(pActivationKeys);
            }

            return result;
        }

        /// <summary>
        /// Mirrors ActivateClass: deactivates the base first, and then the two code objects only if
        /// that succeeds.
        /// </summary>
        public override bool DeactivateClass()
        {
            bool result = false;
            result = base.DeactivateClass();
            if (result)
            {
                result = _ReqCode.DeactivateClass();
                _ActCode.DeactivateClass();
            }

            return result;
        }

    }
}
