using System.ComponentModel;


namespace HERO_License.SoftwareLicenses
{
    /// <summary>
    /// Dispenser Family
    /// </summary>
    public enum E_TintWiseDispenserFamily : int
    {
        /// <summary>
        /// Archimede Family Dispensers
        /// </summary>
        Archimede,
        /// <summary>
        /// Eureka Family Dispensers
        /// </summary>
        Eureka,
        /// <summary>
        /// Unsupported Dispenser
        /// </summary>
        Unknown
    }


    /// <summary>
    /// Which kind of license can be: Technician, Dispenser or Demo
    /// </summary>
    public enum E_TintWiseLicenseUsageType : int
    {
        /// <summary>
        /// Undefined license
        /// </summary>
        Unknown,
        /// <summary>
        /// Used to setup a dispenser
        /// </summary>
        Dispenser,
        /// <summary>
        /// Used to setup gloval parameters and service dispensers
        /// </summary>
        Technician,
        /// <summary>
        /// Licensed used for demo only
        /// </summary>
        Demo,

        // Names read by DravoVo
        /// <summary>
        /// Standard dispenser license: same as Dispenser
        /// </summary>
        Standard = Dispenser,
        /// <summary>
        /// Test or demonstration: same as Demo
        /// </summary>
        TestOrDemonstration = Demo,
        /// <summary>
        /// Online pack alone
        /// </summary>
        OnlinePackAlone = 4,
        /// <summary>
        /// Utopia
        /// </summary>
        Utopia,
        /// <summary>
        /// Emergency standalone
        /// </summary>
        EmergencyStandalone
    }

    /// <summary>
    /// Specific additional properties for TintWise POS
    /// </summary>
    public enum E_TintWisePosLicenseFlags : int
    {
        /// <summary>
        /// Demo only
        /// </summary>
        OnlyDemo,

        /// <summary>
        /// Indicates if Software working mode allow automatic software updates
        /// </summary>
        AutomaticSoftwareUpdate,

        /// <summary>
        /// Indicates if Software working mode allow automatic database updates
        /// </summary>
        AutomaticDatabaseUpdate,

        // Names read by DravoVo
        /// <summary>
        /// Demo only: same as OnlyDemo
        /// </summary>
        DemoMode = OnlyDemo,
        /// <summary>
        /// Update download manager: same as AutomaticSoftwareUpdate
        /// </summary>
        UpdateDownloadManager = AutomaticSoftwareUpdate,
        /// <summary>
        /// ARCHI database update: same as AutomaticDatabaseUpdate
        /// </summary>
        ARCHIDatabaseUpdate = AutomaticDatabaseUpdate,
        /// <summary>
        /// Utopia online available
        /// </summary>
        UtopiaAvailable = 3
    }

    /// <summary>
    /// Specific additional propertirs of TintWise LAB
    /// </summary>
    public enum E_TintWiseLabLicenseFlags : int
    {
        /// <summary>
        /// Finished Color Management Active
        /// </summary>
        FinishedColorManagement,

        /// <summary>
        /// Bar Code Management (for production) Active
        /// </summary>
        BarCodeManagement,

        /// <summary>
        /// Specific for Public Update Publishers
        /// </summary>
        DatabasePublisher
    }


    /// <summary>
    /// Additional options for baloon notification
    /// </summary>
    public enum E_BaloonInformation : int
    {
        /// <summary>
        /// Not used
        /// </summary>
        None,
        /// <summary>
        /// if present it option is used to show License Management Information
        /// </summary>
        License,

        /// <summary>
        /// if present it option is used to ask to close the running software for an update process
        /// </summary>
        CloseForUpdate
    }


    /// <summary>
    /// How to sort values
    /// </summary>
    public enum E_DispeserValuesSortMode : int
    {
        /// <summary>
        /// By Enumerator Value
        /// </summary>
        ByEnum,
        /// <summary>
        /// By Enumerator Value Description
        /// </summary>
        ByDescription
    }

    /// <summary>
    /// Enumerator of supported TintWise POS dispensers
    /// </summary>
    public enum E_TintWisePosSubID : int
    {

        /// <summary>
        /// Other / Unknown
        /// </summary>
        [Description("Other / Unknown")]
        Unknown,
        /// <summary>
        /// Very old A100
        /// </summary>
        [Description("A100")]
        A100,

        /// <summary>
        /// New A100
        /// </summary>
        [Description("A150")]
        A150,

        /// <summary>
        /// A200 / Archimede Sequential
        /// </summary>
        [Description("A200 / Sequential Archimede")]
        A200,

        /// <summary>
        /// A250 / Archimede Simultaneous
        /// </summary>
        [Description("A250 / Simultaneous Archimede")]
        A250,

        /// <summary>
        /// A400 / Eureka Sequential
        /// </summary>
        [Description("A400 / Sequential Eureka")]
        A400,

        /// <summary>
        /// A450 / Eureka Simultaneous
        /// </summary>
        [Description("A450 / Simultaneous Eureka")]
        A450,

        /// <summary>
        /// A850 / Newton
        /// </summary>
        [Description("A850 / Newton")]
        A850,

        /// <summary>
        /// D23 / Classic Manual Dispenser
        /// </summary>
        [Description("D23 / Manual Dispenser")]
        D23,

        /// <summary>
        /// AS100 / A100 with Shaker
        /// </summary>
        [Description("AS100 / A100 + Shaker")]
        AS100,

        /// <summary>
        /// A750 / Eureka and Newton Simultaneous Mixed on the same Dispenser
        /// </summary>
        [Description("A750 / Simultaneous Newton-Eureka")]
        A750,

        /// <summary>
        /// A201 / Archimede Sequential with Upgraded Computer
        /// </summary>
        [Description("A201 / Sequential Archimede")]
        A201,

        /// <summary>
        /// A251 / Archimede Simultaneous with Upgraded Computer
        /// </summary>
        [Description("A251 / Simultaneous Archimede")]
        A251,

        /// <summary>
        /// A500 / Eureka Sequential with Upgraded Computer
        /// </summary>
        [Description("A500 / Sequential Eureka")]
        A500,

        /// <summary>
        /// A550 / Eureka Simultaneous with Upgraded Computer
        /// </summary>
        [Description("A550 / Simultaneous Eureka")]
        A550,

        /// <summary>
        /// A800 / Sequential Newton
        /// </summary>
        [Description("A800 / Sequential Newton")]
        A800,

        /// <summary>
        /// A950 / Simultaneous Eureka
        /// </summary>
        [Description("A950 / Simultaneous Eureka")]
        A950,

        /// <summary>
        /// A961 / Simultaneous Eureka
        /// </summary>
        [Description("A961 / Simultaneous Eureka")]
        A961,

        /// <summary>
        /// A970 / Simultaneous Eureka
        /// </summary>
        [Description("A970 / Simultaneous Eureka")]
        A970,

        /// <summary>
        /// A900 / Simultaneous Eureka
        /// </summary>
        [Description("A900 / Simultaneous Eureka")]
        A900,

        // Dispensers read by DravoVo (board types and dispenser information) and EvsaBex
        PROF_ANTA, PROF_VENUS, PROF_SOL, PROF_CYGNUS, PROF_NMPI100, PROF_KAU, PROF_KAU_BAG,
        /// <summary>
        /// Unlike the entries above, these carry no Description attribute. Their values continue
        /// implicitly from A900, which is 19: PROF_ANTA is 20, PROF_JUP 27, PROF_HEROJ75 35.
        /// </summary>
        PROF_JUP, PROF_SPICA, PROF_EUREKA_ONE, PROF_EUREKA_TWO, PROF_ELEK, PROF_MS_ONE_DRIVE, PROF_MS_MULTI, PROF_HEROJ50, PROF_HEROJ75,
        /// <summary>
        /// PROF_NEWTON is 36 and PROF_MANUAL 38. Inserting or reordering a member anywhere above
        /// shifts every later number, so a value already held as an int would then name a different
        /// dispenser.
        /// </summary>
        PROF_NEWTON, PROF_NEWTON_BAG, PROF_MANUAL,
        /// <summary>
        /// Archi_N is 39 and Manual_Bulk 46. These names share one numbering with the POS models
        /// above, so a single int identifies either kind, and no two members here share a value.
        /// </summary>
        Archi_N, Archi_CP, Archi_N_ND, Archi_N_ND_PK, Eureka_P, Eureka_PD, Newton_S, Manual_Bulk,
        /// <summary>
        /// TW_ARCHI is the last value, 47. A new dispenser added after it leaves every existing
        /// number unchanged.
        /// </summary>
        TW_ARCHI
    }


    /// <summary>
    /// Enumerator of supported Acccura dispensers
    /// </summary>
    public enum E_InfinitySubID : int
    {
        /// <summary>
        /// Other / Unknown
        /// </summary>
        [Description("Other / Unknown")]
        Unknown,
        /// <summary>
        /// Infini Accura 1
        /// </summary>
        [Description("Infiniti Accura1 Pump")]
        Accura1,

        /// <summary>
        /// Infini Accura 2
        /// </summary>
        [Description("Infiniti Accura2 Pump")]
        Accura2
    };

}
