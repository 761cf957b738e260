namespace HERO_License
{
    /// <summary>
    /// Which is the software flavour
    /// </summary>
    public enum E_LicenseType :  int
    {
        /// <summary>
        /// Just flags
        /// </summary>
        JustFlags,

        /// <summary>
        /// Licensed until a fixed date
        /// </summary>
        Period,

        /// <summary>
        /// Licensed forever
        /// </summary>
        ForEver
    };

    /// <summary>
    /// What kind of software registration
    /// </summary>
    public enum E_SoftwareLicenseType :  int
    {
        /// <summary>
        /// When was not registered and the time range has not expired
        /// </summary>
        Trial,
        /// <summary>
        /// When the license has exipired
        /// </summary>
        Expired,
        /// <summary>
        /// Normal Operations
        /// </summary>
        Registered,
        /// <summary>
        /// Not valid license: same as Expired (name read by DravoVo)
        /// </summary>
        NotValid = Expired,
        /// <summary>
        /// Internal MidaVia license (read by DravoVo)
        /// </summary>
        MidaViaNotualInternal = 3
    };

    /// <summary>
    /// Different kind of validation checks
    /// </summary>
    public enum E_CheckLicenseResult :  int
    {
        /// <summary>
        /// The check is done for the first time
        /// </summary>
        FirstTime,
        /// <summary>
        /// The server data wasn't changed
        /// </summary>
        Normal,
        /// <summary>
        /// The server data was changed but the change was allowed
        /// </summary>
        UnexpectedDataFixed,
        /// <summary>
        /// The server data was changed and the change wasn't allowed
        /// </summary>
        UnexpectedDataUnfixed,
        /// <summary>
        /// The checking wasn't done
        /// </summary>
        NotChecked,
        /// <summary>
        /// The license has expired (read by DravoVo before starting TintWise)
        /// </summary>
        ExpiredLicense
    };


    /// <summary>
    /// Which kind of license activation
    /// </summary>
    public enum E_LicenseValidityType :  int
    {
        /// <summary>
        /// Licensed to a period of time
        /// </summary>
        Period,

        /// <summary>
        /// Licensed forever
        /// </summary>
        ForEver
    };

    /// <summary>
    /// Enumerator of defined software
    /// </summary>
    public enum E_SoftwareID :  int
    {
        /// <summary>
        /// Unknown ID
        /// </summary>
        Unknown,
        /// <summary>
        /// TintWise POS
        /// </summary>
        TintWise_POS,

        /// <summary>
        /// TintWise LAB
        /// </summary>
        TintWise_LAB,
        
        /// <summary>
        /// UDCP Driver
        /// </summary>
        UDCPDriver,

        /// <summary>
        /// HERO Artist
        /// </summary>
        HERO_Artist,

        /// <summary>
        /// OMS Pump Manager
        /// </summary>
        OMSPumpManager,

        /// <summary>
        /// PCP Driver
        /// </summary>
        PCPDriver,

        /// <summary>
        /// Accura Infinity Driver
        /// </summary>
        AccuraInfinityPump
    }
}
