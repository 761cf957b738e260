/*
 * Holds one user-scoped setting, the default COM port as an int that is 1 until a value is saved.
 * Callers read and write it through the single shared instance returned by Default.
 */
namespace VelvoVex.Properties
{
    /// <summary>Impostazioni utente del driver (porta COM di default, letta e salvata da VDispenser).</summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that property access from several threads is
        /// serialized, and every caller of Default shares this one object.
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
            get { return ((int)(this["DefaultComPort"])); }
            set { this["DefaultComPort"] = value; }
        }
    }
}
