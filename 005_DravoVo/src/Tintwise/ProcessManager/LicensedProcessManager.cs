/*
 * Starts an external process only when the instance's license allows it. The constructor passes
 * the executable, busy file, instance and arguments to the base ProcessManager and keeps the
 * InstanceSettings. Start calls CanStart, which reads the license on every call, and then gives
 * the base class a command line of a validation string plus the extra arguments.
 */
using System;
using HERO_License;
using HERO_License.SoftwareLicenses;
using HERO_ProcessManager;
using RenbeLix;

namespace DravoVo
{
    public class LicensedProcessManager : ProcessManager
    {
        private InstanceSettings _Settings;
        private string _ExtraArguments = "";

        public LicensedProcessManager(string pExeFullFileName, string pBusyFullFileName, InstanceSettings pSettings, string pArguments) : base(pExeFullFileName, pBusyFullFileName, pSettings.Instance, pArguments)
        {
            _Settings = pSettings;
            _ExtraArguments = pArguments;
        }

        public string ExtraArguments { get { return _ExtraArguments; } set { _ExtraArguments = value; } }
        public TintWisePosLicense License { get { return _Settings.License; } }
        public bool PreviousRegistered { get { try { return _Settings.PreviousLicenseRegistered; } catch (Exception Ex){ throw Ex; } } }

        public bool CanStart()
        {
            bool Result = false;

            try
            {
                // Because && binds tighter than ||, a previously registered license is enough on
                // its own; otherwise the license must be non-trial and not expired. Any exception
                // while reading these values, such as from a null License, gives false.
                if ((License.LicenseType != E_SoftwareLicenseType.Trial) && (License.CheckLicenseResult != E_CheckLicenseResult.ExpiredLicense) || (_Settings.PreviousLicenseRegistered))
                {
                    Result = true;
                }
            }
            catch
            {
                Result = false;
            }

            return Result;
        }
        public override bool Start(string pArguments)
        {
            try
            {
                if (CanStart())
                {
                    // The command line is the validation string, a space, then the current
                    // ExtraArguments, so a value set through that property after construction is
                    // used on the next Start.
                    return base.Start(StarterUtilities.StaticGetValidationArgumentsString(new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 }) + " " + _ExtraArguments);
                }
                else
                {
                    return false;
                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
    }
}
