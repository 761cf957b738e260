using System;

namespace HERO_License.SoftwareLicenses
{
    /// <summary>
    /// License of TintWise POS, one for each instance of the starter (written from its callers in DravoVo):
    /// the request code is SoftwareID TintWise_POS and SubID the instance number.
    /// </summary>
    public class TintWisePosLicense : BaseSoftwareLicense
    {
        #region Private Members
        private E_TintWisePosSubID _DispenserType = E_TintWisePosSubID.Unknown;
        private E_TintWiseLicenseUsageType _LicenseUsageType = E_TintWiseLicenseUsageType.Unknown;
        private int _Matricola = 0;
        #endregion

        #region Constructors
        public TintWisePosLicense(byte[] pActivationKey, byte pInstance) : base(pActivationKey)
        {
            if (this.IsActive)
            {
                this.ManagedSoftwareID = E_SoftwareID.TintWise_POS;
                this.SoftwareSubID = pInstance;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Dispenser model
        /// </summary>
        public E_TintWisePosSubID DispenserType
        {
            get { return _DispenserType; }
            set { _DispenserType = value; }
        }

        /// <summary>
        /// How the license is used
        /// </summary>
        public E_TintWiseLicenseUsageType LicenseUsageType
        {
            get { return _LicenseUsageType; }
            set { _LicenseUsageType = value; }
        }

        /// <summary>
        /// Dispenser serial number
        /// </summary>
        public int Matricola
        {
            get { return _Matricola; }
            set { _Matricola = value; }
        }

        /// <summary>
        /// Utopia online available (set from the dispenser information)
        /// </summary>
        public bool UtopiaAvailable
        {
            get { return this.GetFlag(E_TintWisePosLicenseFlags.UtopiaAvailable); }
            set { this.SetFlag((int)E_TintWisePosLicenseFlags.UtopiaAvailable, value); }
        }
        #endregion

        #region Services
        public bool GetFlag(E_TintWisePosLicenseFlags pFlag)
        {
            return this.GetFlag((int)pFlag);
        }
        #endregion

        /// <summary>
        /// Dispenser type code read from the board to E_TintWisePosSubID
        /// </summary>
        public static class DispenserTypesEnumAssociations
        {
            /// <summary>
            /// Board code n (1, 2, ...) is the n-th PROF_ dispenser; any other code is Unknown
            /// </summary>
            private static readonly E_TintWisePosSubID[] _Associations = new E_TintWisePosSubID[] {
                E_TintWisePosSubID.Unknown,
                E_TintWisePosSubID.PROF_ANTA, E_TintWisePosSubID.PROF_VENUS, E_TintWisePosSubID.PROF_SOL, E_TintWisePosSubID.PROF_CYGNUS,
                E_TintWisePosSubID.PROF_NMPI100, E_TintWisePosSubID.PROF_KAU, E_TintWisePosSubID.PROF_KAU_BAG, E_TintWisePosSubID.PROF_JUP,
                E_TintWisePosSubID.PROF_SPICA, E_TintWisePosSubID.PROF_EUREKA_ONE, E_TintWisePosSubID.PROF_EUREKA_TWO, E_TintWisePosSubID.PROF_ELEK,
                E_TintWisePosSubID.PROF_MS_ONE_DRIVE, E_TintWisePosSubID.PROF_MS_MULTI, E_TintWisePosSubID.PROF_HEROJ50, E_TintWisePosSubID.PROF_HEROJ75,
                E_TintWisePosSubID.PROF_NEWTON, E_TintWisePosSubID.PROF_NEWTON_BAG, E_TintWisePosSubID.PROF_MANUAL
            };

            public static E_TintWisePosSubID GetEnumValueFromIndex(int pIndex)
            {
                if (pIndex >= 0 && pIndex < _Associations.Length)
                {
                    return _Associations[pIndex];
                }
                return E_TintWisePosSubID.Unknown;
            }
        }
    }
}
