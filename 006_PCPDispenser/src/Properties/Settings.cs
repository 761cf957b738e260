/*
 * Keeps two per-user integer board port settings, defaulting to 1 and 2, reached through one
 * shared Default instance.
 */
namespace TelbeLia.Properties
{
    /// <summary>
    /// Impostazioni utente del driver: porte delle schede (n > 0 = COMn ModBus, n < 0 = istanza USB -n-1).
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that access from several threads is serialized.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int DefaultComPort
        {
            // The stored object is unboxed to int, so the value kept under this key must be an
            // int.
            get { return ((int)(this["DefaultComPort"])); }
            set { this["DefaultComPort"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int DefaultComPort2
        {
            get { return ((int)(this["DefaultComPort2"])); }
            set { this["DefaultComPort2"] = value; }
        }
    }
}
