/*
 * Plain holder of the selected database's names, paths, description and version. Each string
 * starts empty and the version starts as 0.0.0, so a fresh instance holds no nulls.
 */
namespace SelbeBex.Statics
{
    /// <summary>
    /// Informazioni sulla Database Tintometrica selezionata (NIT_AVDB.ini), riempite da HEROPath.TintWiseCurrentStandardDBInfo.
    /// </summary>
    public class StandardDBInfo
    {
        public string CurrentDBName { get; set; } = "";
        public string CurrentCustomDBName { get; set; } = "";
        public string CurrentCustomDBPath { get; set; } = "";
        public string CurrentDBDescription { get; set; } = "";
        public string GeneralDBPath { get; set; } = "";
        public string CurrentDBPath { get; set; } = "";
        public FileVersion CurrentDBVersion { get; set; } = new FileVersion();
    }
}
