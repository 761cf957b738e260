/*
 * Holds an activation key and reports the class as active only while that key matches
 * Common.ActivationKey byte for byte. ActivateClass stores the given key and returns IsActive, and
 * DeactivateClass clears the key. Subclasses such as RequestCode check IsActive before exposing
 * their members.
 */
namespace HERO_License
{
    public abstract class BaseActivatedClass : IActivatedClass
    {
        /// <summary>
        /// Aktivierungsschlüssel für die Klasse
        /// </summary>
        private byte[] _ActivationKey = null;
        /// <summary>
        /// The setter stores the array reference without any check, and IsActive compares it on
        /// every read, so later changes to that array also change the result.
        /// </summary>
        public byte[] ActivationKey
        {
            get
            {
                return this._ActivationKey;
            }
            set
            {
                this._ActivationKey = value;
            }
        }
        /// <summary>
        /// Versucht die Klasse zu aktivieren
        /// </summary>
        /// <returns>
        /// BOOLEAN    true wenn die Klasse erfolgreich aktiviert wurde
        /// </returns>
        virtual public bool ActivateClass(byte[] pActivationKeys)
        {
            bool RetValue = false;
            try
            {
                // The key is stored even when it does not match, so a wrong key replaces a valid
                // one and leaves the class inactive.
                this._ActivationKey = pActivationKeys;
                RetValue = this.IsActive;
            }
            catch
            {
                RetValue = false;
            }
            return RetValue;
        }

        /// <summary>
        /// Deaktiviert die derzeitige Klasse
        /// </summary>
        /// <returns></returns>
        virtual public bool DeactivateClass()
        {
            bool RetValue = false;
            try
            {
                // Always reports success; afterwards IsActive is false.
                this._ActivationKey = null;
                RetValue = true;
            }
            catch
            {
                RetValue = false;
            }
            return RetValue;
        }

        /// <summary>
        /// Read only Indikator, ob die Klasse freigeschaltet ist
        /// </summary>
        public bool IsActive
        {
            get
            {
                bool RetValue = false;
                try
                {
                    // A null key, or one whose length differs from Common.ActivationKey, counts as
                    // inactive without any byte comparison; otherwise the loop stops at the first
                    // differing byte.
                    if (this._ActivationKey != null && this._ActivationKey.Length == HERO_License.Common.ActivationKey.Length)
                    {
                        RetValue = true;

                        for (int i = 0; (i < this._ActivationKey.Length) && (RetValue != false); i++)
                        {
                            if (this._ActivationKey[i] != HERO_License.Common.ActivationKey[i])
                            {
                                RetValue = false;
                            }
                        }
                    }
                }
                catch
                {
                    RetValue = false;
                }
                return RetValue;
            }
        }
    }
}
