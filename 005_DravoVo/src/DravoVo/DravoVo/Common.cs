/*
 * Declares shared enums for notification kind, start-up behaviour and dispenser family, plus two
 * settings contracts: one pairs a log uploader with its settings and an enable flag, the other
 * pairs update download settings with enable and silent flags; each contract also loads its values
 * from a named XML file.
 */
namespace DravoVo
{
    public enum E_BaloonInformation
    {
        /// <summary>
        /// None has value 0, so it is the default for unassigned fields of this enum.
        /// </summary>
        None,
        License,
        CloseForUpdate
    }

    public enum E_StartUpOption
    {
        /// <summary>
        /// Nothing has value 0, so it is the default for unassigned fields of this enum.
        /// </summary>
        Nothing,
        RunAll,
        RunLastInstance,
        RunDefaultInstance
    }

    public enum E_TintWiseDispenserFamily
    {
        Archimede,
        Eureka,
        Newton,
        Manual,
        Unknown
    }

    public interface ILogUploadSettings
    {
        EvsaBex.LogTintWiseProcessing LogUploader
        {
            get;set;
        }

        bool UploadEnable
        {
            get;set;
        }

        EvsaBex.LogTintWiseProcessingSettings LogUploaderSettings
        {
            get;set;
        }

        bool GetLogUploadInfoFromFile(string pXmlFullFileName);
    }

    public interface IUpdateSettings
    {
        HERO_UpgradeUtilities.UpgradeDownloadManagerSettings UpdateSettings
        {
            get; set;
        }

        HERO_UpgradeUtilities.UpgradeDownloader UpdateInfo
        {
            get; set;
        }

        bool UpdateEnable
        {
            get; set;
        }

        bool SilentUpdate
        {
            get; set;
        }

        bool GetUpdateInfoFromFile(string pXmlFullFileName);
    }
}
