/*
 * Creates one ResourceManager over this assembly's embedded resources on first use and reads the
 * tray icon from it by key.
 */
namespace DravoVo.Properties
{
    /// <summary>
    /// Risorse del programma (Resources.resx): the tray icon
    /// </summary>
    internal class Resources
    {
        private static System.Resources.ResourceManager _ResourceManager;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (_ResourceManager == null) { _ResourceManager = new System.Resources.ResourceManager("DravoVo.Properties.Resources", typeof(Resources).Assembly); }
                return _ResourceManager;
            }
        }

        internal static System.Drawing.Icon TintWise_POS
        {
            // GetObject returns null for a key that is not found, so this property can return
            // null; the cast fails only if the stored object is not an Icon.
            get { return (System.Drawing.Icon)ResourceManager.GetObject("TintWise_POS"); }
        }
    }
}
