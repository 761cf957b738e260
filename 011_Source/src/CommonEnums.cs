using System;

namespace VelvoVex
{
    #region Enums

    /// <summary>
    /// Enum containing how can was checked and fitted in elevator
    /// </summary>
    public enum E_CanHeighItemCheckFailedResult
    {
        /// <summary>
        /// Cancel
        /// </summary>
        Cancel,
        /// <summary>
        /// Check again of can
        /// </summary>
        Retry,
        /// <summary>
        /// Can is not checked at all
        /// </summary>
        IgnoreCanSensor,
        /// <summary>
        /// Use the Can Sensor if available
        /// </summary>
        GotoCanSensor,
        /// <summary>
        /// Go to Configure Can Height
        /// </summary>
        CalibrateCanHeight,
        /// <summary>
        /// Takes the value 5 because it follows CalibrateCanHeight. A field of this type that is
        /// never assigned reads as Cancel (0), not NotSpecified, so "not specified" has to be set
        /// explicitly.
        /// </summary>
        NotSpecified
    }

    /// <summary>
    /// Enum Containing the possible status of can height item
    /// </summary>
    public enum E_CanHeightItemNotFoundResult
    {
        /// <summary>
        /// Ignore
        /// </summary>
        Ignore,
        /// <summary>
        /// New Can calibrated
        /// </summary>
        NewCanCalibrated,
        /// <summary>
        /// Calibrate Can Height
        /// </summary>
        CalibrateCanHeight,
        /// <summary>
        /// Cancel
        /// </summary>
        Cancel,
        /// <summary>
        /// Takes the value 4, after Cancel. The default of this enum is Ignore (0), so an
        /// unassigned result means Ignore, not NotSpecified.
        /// </summary>
        NotSpecified
    }

    /// <summary>
    /// Types of data stored for a Canister
    /// </summary>
    public enum E_CanisterDataType
    {
        /// <summary>
        /// Canister Settings
        /// </summary>
        CanisterSettings,
        /// <summary>
        /// Canister Local Data
        /// </summary>
        CanisterLocalData,
        /// <summary>
        /// Canister Association
        /// </summary>
        CanisterAssociation
    }

    /// <summary>
    /// Enum for the possible alarm statuses
    /// </summary>
    public enum E_AlarmStatus
    {
        /// <summary>
        /// Alarm is Off
        /// </summary>
        Off,
        /// <summary>
        /// Alarm is reset but not recognized
        /// </summary>
        ResettedNotRecognized,
        /// <summary>
        /// Alarm is on and recognized 
        /// </summary>
        OnRecognized,
        /// <summary>
        /// Alarm is on and not recognized
        /// </summary>
        On
    }

    /// <summary>
    /// Possible status of Canister Level
    /// </summary>
    public enum E_CanisterLevelStatus
    {
        /// <summary>
        /// Level is Ok
        /// </summary>
        Ok,
        /// <summary>
        /// Level is Low, but it is still working
        /// </summary>
        Warning,
        /// <summary>
        /// level is too low. Don't use this canister.
        /// </summary>
        Alarm,
        /// <summary>
        /// level is Unkown.
        /// </summary>
        Unkown,
        /// <summary>
        /// FullLevel is 4, after Unkown, so the numbers do not run from empty to full: Ok 0,
        /// Warning 1, Alarm 2, Unkown 3, FullLevel 4. Do not compare levels with &lt; or &gt;. Any
        /// stored or sent number depends on this order, so add new members at the end.
        /// </summary>
        FullLevel
    }

    /// <summary>
    /// Contains the status of a communication error
    /// </summary>
    public enum E_CommunicationErrorStatus
    {
        /// <summary>
        /// Communucation is in Error
        /// </summary>
        Error,
        /// <summary>
        /// Communication Restored
        /// </summary>
        Restored
    }

    /// <summary>
    /// Type of Communication the dispenser can do with other devices, directly or over a LAN network.
    /// </summary>
    public enum E_CommunicationMode
    {
        /// <summary>
        /// Devices are connected directly wit a Serial Port communication
        /// </summary>
        SerialPort,
        
        /// <summary>
        /// Devices are connected over a LAN network (or the Internet) with Socket Communication
        /// </summary>
        Socket
    }

    /// <summary>
    /// DIU (Dispensing Interface Unit) is the part that moves the cans under the canisters
    /// This type determines when DIU moves to change can
    /// </summary>
    public enum E_ElevatorMovementMode
    {
        /// <summary>
        /// Movement Status is Still Undefined
        /// </summary>
        None,
        /// <summary>
        /// DIU moves at the end of each formula
        /// </summary>
        EachCan,
        /// <summary>
        /// DIU moves at the end of each pail production
        /// </summary>
        EachProduction,
        /// <summary>
        /// AlwaysDown gets 3 and AlwaysUpWhenPailNumberOk gets 4 because they follow
        /// EachProduction. Inserting a member above them shifts both numbers.
        /// </summary>
        AlwaysDown,
        AlwaysUpWhenPailNumberOk,
        /// <summary>
        /// NotDefined (5) and None (0) are different values. default(E_ElevatorMovementMode) is
        /// None, so a test for an undefined mode has to check both.
        /// </summary>
        NotDefined
    }

    /// <summary>
    /// Type of change of an element of the dispensing queue
    /// </summary>
    public enum E_DispensingQueueElementChangedTypes
    {
        /// <summary>
        /// Generic change
        /// </summary>
        Generic,

        /// <summary>
        /// Element added
        /// </summary>
        Added,

        /// <summary>
        /// Element modified
        /// </summary>
        Modified,

        /// <summary>
        /// Element removed
        /// </summary>
        Removed
    }

    /// <summary>
    /// Type of dispensing operation
    /// </summary>
    public enum E_DispensingType
    {
        /// <summary>
        /// Dispensing by volume
        /// </summary>
        Volumetric,

        /// <summary>
        /// Dispensing by Weight
        /// </summary>
        Gravimetric,

        /// <summary>
        /// Combined dispensing
        /// </summary>
        Combined,

        /// <summary>
        /// Other
        /// </summary>
        Other,

        /// <summary>
        /// Undefined
        /// </summary>
        NotSet = ushort.MaxValue,
        /// <summary>
        /// Members after NotSet keep counting from ushort.MaxValue: GravimetricAutocalibration
        /// 65536, HighThroughput 65537, IRRadiometric 65538, MultiFormula 65539, Undefined 65540,
        /// Unknow 65541. None of these fits in a ushort, and an unchecked cast to ushort maps them
        /// to 0 to 5. Those are the same numbers as Volumetric, Gravimetric, Combined and Other.
        /// </summary>
        GravimetricAutocalibration,
        HighThroughput,
        IRRadiometric,
        MultiFormula,
        /// <summary>
        /// Undefined (65540) and Unknow (65541) are separate values from NotSet (65535), so a test
        /// against NotSet does not match them.
        /// </summary>
        Undefined,
        Unknow,
    }

    /// <summary>
    /// Responses when the Formula control fails 
    /// </summary>
    public enum E_DispensigFormulaControlFailed
    {
        /// <summary>
        /// Undo the formula
        /// </summary>
        Undo,
        
        /// <summary>
        /// Reload information from system and control again
        /// </summary>
        Retry,
        
        /// <summary>
        /// It dosn't matter if the control fails
        /// </summary>
        DispenseAnyway
    }

    /// <summary>
    /// Operating mode of the PLC
    /// </summary>
    public enum E_FINSPLCStatusMode
    {
        /// <summary>
        /// Program Mode
        /// </summary>
        Program = 0,
        
        /// <summary>
        /// Monitor Mode
        /// </summary>
        Monitor = 2,

        /// <summary>
        /// Run Mode
        /// </summary>
        Run = 4,
    }
    
    /// <summary>
    /// Services provided by the OmronFINS
    /// </summary>
    public enum E_OmronFinsCommands
    {
        /// <summary>
        /// Memory Area Read Command
        /// </summary>
        MEMORY_AREA_READ = 0x0101,

        /// <summary>
        /// Memory Area Write Command
        /// </summary>
        MEMORY_AREA_WRITE = 0x0102,

        /// <summary>
        /// Memory Area Fill Command
        /// </summary>
        MEMORY_AREA_FILL = 0x0103,

        /// <summary>
        /// Multiple Memory Area Read Command
        /// </summary>
        MULTIPLE_MEMORY_AREA_READ = 0x0104,

        /// <summary>
        /// Memory Area Transfer Command
        /// </summary>
        MEMORY_AREA_TRANSFER = 0x0105,

        /// <summary>
        /// Parameter Area Read Command
        /// </summary>
        PARAMETER_AREA_READ = 0x0201,

        /// <summary>
        /// Parameter Area Write Command
        /// </summary>
        PARAMETER_AREA_WRITE = 0x0202,

        /// <summary>
        /// Parameter Area Fill Command
        /// </summary>
        PARAMETER_AREA_FILL = 0x0203,

        /// <summary>
        /// Program Area Read Command
        /// </summary>
        PROGRAM_AREA_READ = 0x0306,

        /// <summary>
        /// Program Area Write Command
        /// </summary>
        PROGRAM_AREA_WRITE = 0x0307,

        /// <summary>
        /// Program Area Clear Command
        /// </summary>
        PROGRAM_AREA_CLEAR = 0x0308,

        /// <summary>
        /// Change to Run or Monitor Command
        /// </summary>
        CHANGE_TO_RUN_OR_MONITOR = 0x0401,

        /// <summary>
        /// Change to Program Command
        /// </summary>
        CHANGE_TO_PROGRAM = 0x0402,

        /// <summary>
        /// CPU Unit Data Read Command
        /// </summary>
        CPU_UNIT_DATA_READ = 0x0501,

        /// <summary>
        /// Connection Data Read Command
        /// </summary>
        CONNECTION_DATA_READ = 0x0502,

        /// <summary>
        /// CPU Unit Status Read Command
        /// </summary>
        CPU_UNIT_STATUS_READ = 0x0601,

        /// <summary>
        /// Cycle Time Read Command
        /// </summary>
        CYCLE_TIME_READ = 0x0620,

        /// <summary>
        /// Clock Read Command
        /// </summary>
        CLOCK_READ = 0x0701,

        /// <summary>
        /// Clock Write Command
        /// </summary>
        CLOCK_WRITE = 0x0702,

        /// <summary>
        /// Message Read/Clear
        /// </summary>
        MESSAGE_READ_CLEAR = 0x0920,

        /// <summary>
        /// Access Right Acquire
        /// </summary>
        ACCESS_RIGHT_ACQUIRE = 0x0C01,

        /// <summary>
        /// Access Right Forced Acquire
        /// </summary>
        ACCESS_RIGHT_FORCED_ACQUIRE = 0x0C02,

        /// <summary>
        /// Access Right Release
        /// </summary>
        ACCESS_RIGHT_RELEASE = 0x0C03,

        /// <summary>
        /// Error Clear
        /// </summary>
        ERROR_CLEAR = 0x2101,

        /// <summary>
        /// Error Log Read
        /// </summary>
        ERROR_LOG_READ = 0x2102,

        /// <summary>
        /// Error Log Clear
        /// </summary>
        ERROR_LOG_CLEAR = 0x2103,

        /// <summary>
        /// FINS Write Access Log Read
        /// </summary>
        FINS_WRITE_ACCESS_LOG_READ = 0x2140,

        /// <summary>
        /// FINS Write Access Log Clear
        /// </summary>
        FINS_WRITE_ACCESS_LOG_CLEAR = 0x2141,

        /// <summary>
        /// File Name Read
        /// </summary>
        FILE_NAME_READ = 0x2201,

        /// <summary>
        /// Single Fine Read
        /// </summary>
        SINGLE_FILE_READ = 0x2202,

        /// <summary>
        /// Single File Write
        /// </summary>
        SINGLE_FILE_WRITE = 0x2203,

        /// <summary>
        /// File Memory Format
        /// </summary>
        FILE_MEMORY_FORMAT = 0x2204,

        /// <summary>
        /// File Delete
        /// </summary>
        FILE_DELETE = 0x2205,

        /// <summary>
        /// File Copy
        /// </summary>
        FILE_COPY = 0x2207,

        /// <summary>
        /// File Name Change
        /// </summary>
        FILE_NAME_CHANGE = 0x2208,

        /// <summary>
        /// Memory Area File Transfer
        /// </summary>
        MEMORY_AREA_FILE_TRANSFER = 0x220A,

        /// <summary>
        /// Parameter Area File Transfer
        /// </summary>
        PARAMETER_AREA_FILE_TRANSFER = 0x220B,

        /// <summary>
        /// Program Area File Transfer
        /// </summary>
        PROGRAM_AREA_FILE_TRANSFER = 0x220C,

        /// <summary>
        /// Directory Create/Delete
        /// </summary>
        DIRECTORY_CREATE_DELETE = 0x2215,

        /// <summary>
        /// Memory Cassette Transfer
        /// </summary>
        MEMORY_CASSETTE_TRANSFER = 0x2220,

        /// <summary>
        /// Forced Set/Reset
        /// </summary>
        FORCED_SET_RESET = 0x2301,

        /// <summary>
        /// Forced Set/Reset Cancel
        /// </summary>
        FORCED_SET_RESET_CANCEL = 0x2302,

        /// <summary>
        /// Convert to COMPOWAY/F Command
        /// </summary>
        CONVERT_TO_COMPOWAY_F_COMMAND = 0x2803,

        /// <summary>
        /// Convert to MODBUS RTU Command
        /// </summary>
        CONVERT_TO_MODBUS_RTU_COMMAND = 0x2804,

        /// <summary>
        /// Convert to MODBUS ASCII Command
        /// </summary>
        CONVERT_TO_MODBUS_ASCII_COMMAND = 0x2805,
    }

    /// <summary>
    /// OmronFINS Communication NACK Error Codes
    /// </summary>
    public enum E_OmronNackErrorCodes
    {
        /// <summary>
        /// Normal Completion
        /// </summary>
        NormalCompletion = 0x00,

        /// <summary>
        /// Not executable in RUN mode
        /// </summary>
        NotExecutableInRunMode = 0x01,

        /// <summary>
        /// Not executable in MONITOR mode
        /// </summary>
        NotExecutableInMonitorMode = 0x02,

        /// <summary>
        /// UM write-protected
        /// </summary>
        UMWriteProtected = 0x03,

        /// <summary>
        /// Address over
        /// </summary>
        AddressOver = 0x04,

        /// <summary>
        /// Not executable in PROGRAM mode
        /// </summary>
        NotExecutableInProgramMode = 0x0B,

        /// <summary>
        /// FCS error
        /// </summary>
        FCSError = 0x13,

        /// <summary>
        /// Format error
        /// </summary>
        FormatError = 0x14,

        /// <summary>
        /// Entry number data error
        /// </summary>
        EntryNumberDataError = 0x15,

        /// <summary>
        /// Command not supported
        /// </summary>
        CommandNotSupported = 0x16,

        /// <summary>
        /// Frame length error
        /// </summary>
        FrameLengthError = 0x18,

        /// <summary>
        /// Not executable
        /// </summary>
        NotExecutable = 0x19,

        /// <summary>
        /// Unrecognized Remote I/O unit
        /// </summary>
        UnrecognizedRemoteIOUnit = 0x20,

        /// <summary>
        /// Not executable due to Remote I/O error or SYSMAC BUS I/O error
        /// </summary>
        NotExecutableDue = 0x21,

        /// <summary>
        /// User memory protected
        /// </summary>
        UserMemoryProtected = 0x23,

        /// <summary>
        /// FCS error in transmission data
        /// </summary>
        FCSErrorInTransmissionData = 0xA3,

        /// <summary>
        /// Format error in transmission data
        /// </summary>
        FormatErrorInTransmissionData = 0xA4,

        /// <summary>
        /// Entry number data error in transmission data
        /// </summary>
        EntryNumberDataErrorInTransmissionData = 0xA5,

        /// <summary>
        /// Frame length error in transmission data
        /// </summary>
        FrameLengthErrorInTransmissionData = 0xA8,
        
        /// <summary>
        /// Undefined Command 
        /// </summary>
        UndefinedCommand = 0xFF,

        /// <summary>
        /// Unrecognized FCS
        /// </summary>
        UnrecognizedFCS = 0xFE,

        /// <summary>
        /// No nack code received, ok response received
        /// </summary>
        NoNackCodeReceived = 0xFC,

        /// <summary>
        /// FINS_00_NormalCompletion
        /// </summary>
        FINS_00_NormalCompletion_01_ServiceCanceled = 0x0001,
        
        /// <summary>
        /// FINS_01_LocalNodeError
        /// </summary>
        FINS_01_LocalNodeError_01_LocalNodeNotInNetwork = 0x0101,
        
        /// <summary>
        /// FINS_01_LocalNodeError
        /// </summary>
        FINS_01_LocalNodeError_02_TokenTimeout = 0x0102,
        
        /// <summary>
        /// FINS_01_LocalNodeError
        /// </summary>
        FINS_01_LocalNodeError_03_RetriesFailed = 0x0103,
        
        /// <summary>
        /// FINS_01_LocalNodeError
        /// </summary>
        FINS_01_LocalNodeError_04_TooManySendFrames = 0x0104,
        
        /// <summary>
        /// FINS_01_LocalNodeError
        /// </summary>
        FINS_01_LocalNodeError_05_NodeAddressRangeError = 0x0105,
        
        /// <summary>
        /// FINS_01_LocalNodeError
        /// </summary>
        FINS_01_LocalNodeError_06_NodeAddressDuplication = 0x0106,
        
        /// <summary>
        /// FINS_02_DestinationNodeError
        /// </summary>
        FINS_02_DestinationNodeError_01_DestinationNodeNotInNetwork = 0x0201,
        
        /// <summary>
        /// FINS_02_DestinationNodeError
        /// </summary>
        FINS_02_DestinationNodeError_02_UnitMissing = 0x0202,
        
        /// <summary>
        /// FINS_02_DestinationNodeError
        /// </summary>
        FINS_02_DestinationNodeError_03_ThirdNodeMissing = 0x0203,
        
        /// <summary>
        /// FINS_02_DestinationNodeError
        /// </summary>
        FINS_02_DestinationNodeError_04_DestinationNodeBusy = 0x0204,
        
        /// <summary>
        /// FINS_02_DestinationNodeError
        /// </summary>
        FINS_02_DestinationNodeError_05_ResponseTimeout = 0x0205,
        
        /// <summary>
        /// FINS_03_ControllerError
        /// </summary>
        FINS_03_ControllerError_01_CommunicationControllerError = 0x0301,
        
        /// <summary>
        /// FINS_03_ControllerError
        /// </summary>
        FINS_03_ControllerError_02_CPUUnitError = 0x0302,
        
        /// <summary>
        /// FINS_03_ControllerError
        /// </summary>
        FINS_03_ControllerError_03_ControllerError = 0x0303,
        
        /// <summary>
        /// FINS_03_ControllerError
        /// </summary>
        FINS_03_ControllerError_04_UnitNumberError = 0x0304,
        
        /// <summary>
        /// FINS_04_ServiceUnsupported
        /// </summary>
        FINS_04_ServiceUnsupported_01_UndefinedCommand = 0x0401,
        
        /// <summary>
        /// FINS_04_ServiceUnsupported
        /// </summary>
        FINS_04_ServiceUnsupported_02_NotSupportedByModelOrVersion = 0x0402,
        
        /// <summary>
        /// FINS_05_RoutingTableError
        /// </summary>
        FINS_05_RoutingTableError_01_DestinationAddressSettingError = 0x0501,
        
        /// <summary>
        /// FINS_05_RoutingTableError
        /// </summary>
        FINS_05_RoutingTableError_02_NoRoutingTables = 0x0502,
        
        /// <summary>
        /// FINS_05_RoutingTableError
        /// </summary>
        FINS_05_RoutingTableError_03_RoutingTableError = 0x0503,
        
        /// <summary>
        /// FINS_05_RoutingTableError
        /// </summary>
        FINS_05_RoutingTableError_04_TooManyRelays = 0x0504,
        
        /// <summary>
        /// FINS_10_CommandFormatError
        /// </summary>
        FINS_10_CommandFormatError_01_CommandTooLong = 0x1001,
        
        /// <summary>
        /// FINS_10_CommandFormatError
        /// </summary>
        FINS_10_CommandFormatError_02_CommandTooShort = 0x1002,
        
        /// <summary>
        /// FINS_10_CommandFormatError
        /// </summary>
        FINS_10_CommandFormatError_03_ElementsOrDataDontMatch = 0x1003,
        
        /// <summary>
        /// FINS_10_CommandFormatError
        /// </summary>
        FINS_10_CommandFormatError_04_CommandFormatError = 0x1004,
        
        /// <summary>
        /// FINS_10_CommandFormatError
        /// </summary>
        FINS_10_CommandFormatError_05_HeaderError = 0x1005,
        
        /// <summary>
        /// FINS_11_ParameterError
        /// </summary>
        FINS_11_ParameterError_01_AreaClassificationMissing = 0x1101,
        
        /// <summary>
        /// FINS_11_ParameterError
        /// </summary>
        FINS_11_ParameterError_02_AccessSizeError = 0x1102,
        
        /// <summary>
        /// FINS_11_ParameterError
        /// </summary>
        FINS_11_ParameterError_03_AddressRangeError = 0x1103,
        
        /// <summary>
        /// FINS_11_ParameterError
        /// </summary>
        FINS_11_ParameterError_04_AddressRangeExceeded = 0x1104,
        
        /// <summary>
        /// FINS_11_ParameterError
        /// </summary>
        FINS_11_ParameterError_06_ProgramMissing = 0x1106,
        
        /// <summary>
        /// FINS_11_ParameterError
        /// </summary>
        FINS_11_ParameterError_09_RelationalError = 0x1109,
        
        /// <summary>
        /// FINS_11_ParameterError
        /// </summary>
        FINS_11_ParameterError_0A_DuplicateDataAccess = 0x110A,
        
        /// <summary>
        /// FINS_11_ParameterError
        /// </summary>
        FINS_11_ParameterError_0B_ResponseTooLong = 0x110B,
        
        /// <summary>
        /// FINS_11_ParameterError
        /// </summary>
        FINS_11_ParameterError_0C_ParameterError = 0x110C,
        
        /// <summary>
        /// FINS_20_ReadNotPossible
        /// </summary>
        FINS_20_ReadNotPossible_02_Protected = 0x2002,
        
        /// <summary>
        /// FINS_20_ReadNotPossible
        /// </summary>
        FINS_20_ReadNotPossible_03_TableMissing = 0x2003,
        
        /// <summary>
        /// FINS_20_ReadNotPossible
        /// </summary>
        FINS_20_ReadNotPossible_04_DataMissing = 0x2004,
        
        /// <summary>
        /// FINS_20_ReadNotPossible
        /// </summary>
        FINS_20_ReadNotPossible_05_ProgramMissing = 0x2005,
        
        /// <summary>
        /// FINS_20_ReadNotPossible
        /// </summary>
        FINS_20_ReadNotPossible_06_FileMissing = 0x2006,
        
        /// <summary>
        /// FINS_20_ReadNotPossible
        /// </summary>
        FINS_20_ReadNotPossible_07_DataMismatch = 0x2007,
        
        /// <summary>
        /// FINS_21_WriteNotPossible
        /// </summary>
        FINS_21_WriteNotPossible_01_ReadOnly = 0x2101,
        
        /// <summary>
        /// FINS_21_WriteNotPossible
        /// </summary>
        FINS_21_WriteNotPossible_02_Protected = 0x2102,
        
        /// <summary>
        /// FINS_21_WriteNotPossible
        /// </summary>
        FINS_21_WriteNotPossible_03_CannotRegister = 0x2103,
        
        /// <summary>
        /// FINS_21_WriteNotPossible
        /// </summary>
        FINS_21_WriteNotPossible_05_ProgramMissing = 0x2105,
        
        /// <summary>
        /// FINS_21_WriteNotPossible
        /// </summary>
        FINS_21_WriteNotPossible_06_FileMissing = 0x2106,
        
        /// <summary>
        /// FINS_21_WriteNotPossible
        /// </summary>
        FINS_21_WriteNotPossible_07_FileNameAlreadyExists = 0x2107,
        
        /// <summary>
        /// FINS_21_WriteNotPossible
        /// </summary>
        FINS_21_WriteNotPossible_08_CannotChange = 0x2108,
        
        /// <summary>
        /// FINS_22_NotExecutableInCurrentMode
        /// </summary>
        FINS_22_NotExecutableInCurrentMode_01_NotPossibleDuringExecution = 0x2201,
        
        /// <summary>
        /// FINS_22_NotExecutableInCurrentMode
        /// </summary>
        FINS_22_NotExecutableInCurrentMode_02_NotPossibleWhileRunning = 0x2202,
        
        /// <summary>
        /// FINS_22_NotExecutableInCurrentMode
        /// </summary>
        FINS_22_NotExecutableInCurrentMode_03_WrongPLCModePROGRAM = 0x2203,
        
        /// <summary>
        /// FINS_22_NotExecutableInCurrentMode
        /// </summary>
        FINS_22_NotExecutableInCurrentMode_04_WongPLCModeDEBUG = 0x2204,
        
        /// <summary>
        /// FINS_22_NotExecutableInCurrentMode
        /// </summary>
        FINS_22_NotExecutableInCurrentMode_05_WrongPLCModeMONITOR = 0x2205,
        
        /// <summary>
        /// FINS_22_NotExecutableInCurrentMode
        /// </summary>
        FINS_22_NotExecutableInCurrentMode_06_WrongPLCModeRUN = 0x2206,
        
        /// <summary>
        /// FINS_22_NotExecutableInCurrentMode
        /// </summary>
        FINS_22_NotExecutableInCurrentMode_07_SpecifiedNodeNotPollingNode = 0x2207,
        
        /// <summary>
        /// FINS_22_NotExecutableInCurrentMode
        /// </summary>
        FINS_22_NotExecutableInCurrentMode_08_StepCannotBeExecuted = 0x2208,
        
        /// <summary>
        /// FINS_23_NoSuchDevice
        /// </summary>
        FINS_23_NoSuchDevice_01_FileDeviceMissing = 0x2301,
        
        /// <summary>
        /// FINS_23_NoSuchDevice
        /// </summary>
        FINS_23_NoSuchDevice_02_MemoryMissing = 0x2302,
        
        /// <summary>
        /// FINS_23_NoSuchDevice
        /// </summary>
        FINS_23_NoSuchDevice_03_ClockMissing = 0x2303,
        
        /// <summary>
        /// FINS_24_CannotStartOrStop_
        /// </summary>
        FINS_24_CannotStartOrStop_01_TableMissing = 0x2401,
        
        /// <summary>
        /// FINS_25_UnitError
        /// </summary>
        FINS_25_UnitError_02_MemoryError = 0x2502,
        
        /// <summary>
        /// FINS_25_UnitError
        /// </summary>
        FINS_25_UnitError_03_IOSettingError = 0x2503,
        
        /// <summary>
        /// FINS_25_UnitError
        /// </summary>
        FINS_25_UnitError_04_TooManyIOPoints = 0x2504,
        
        /// <summary>
        /// FINS_25_UnitError
        /// </summary>
        FINS_25_UnitError_05_CPUBusError = 0x2505,
        
        /// <summary>
        /// FINS_25_UnitError
        /// </summary>
        FINS_25_UnitError_06_IODuplication = 0x2506,
        
        /// <summary>
        /// FINS_25_UnitError
        /// </summary>
        FINS_25_UnitError_07_IOBusError = 0x2507,
        
        /// <summary>
        /// FINS_25_UnitError
        /// </summary>
        FINS_25_UnitError_09_SysmacBus2Error = 0x2509,
        
        /// <summary>
        /// FINS_25_UnitError
        /// </summary>
        FINS_25_UnitError_0A_CPUBusUnitError = 0x250A,
        
        /// <summary>
        /// FINS_25_UnitError
        /// </summary>
        FINS_25_UnitError_0D_SysmacBusNumberDuplication = 0x250D,
        
        /// <summary>
        /// FINS_25_UnitError
        /// </summary>
        FINS_25_UnitError_0F_MemoryError = 0x250F,
        
        /// <summary>
        /// FINS_25_UnitError
        /// </summary>
        FINS_25_UnitError_10_SysmacBusTerminatorMissing = 0x2510,
        
        /// <summary>
        /// FINS_26_CommandError
        /// </summary>
        FINS_26_CommandError_01_NoProtection = 0x2601,
        
        /// <summary>
        /// FINS_26_CommandError
        /// </summary>
        FINS_26_CommandError_02_IncorrectPassword = 0x2602,
        
        /// <summary>
        /// FINS_26_CommandError
        /// </summary>
        FINS_26_CommandError_04_Protected = 0x2604,
        
        /// <summary>
        /// FINS_26_CommandError
        /// </summary>
        FINS_26_CommandError_05_ServiceAlreadyExecuting = 0x2605,
        
        /// <summary>
        /// FINS_26_CommandError
        /// </summary>
        FINS_26_CommandError_06_ServiceStopped = 0x2606,
        
        /// <summary>
        /// FINS_26_CommandError
        /// </summary>
        FINS_26_CommandError_07_NoExecutionRight = 0x2607,
        
        /// <summary>
        /// FINS_26_CommandError
        /// </summary>
        FINS_26_CommandError_08_SettingsNotComplete = 0x2608,
        
        /// <summary>
        /// FINS_26_CommandError
        /// </summary>
        FINS_26_CommandError_09_NecessaryItemsNotSet = 0x2609,
        
        /// <summary>
        /// FINS_26_CommandError
        /// </summary>
        FINS_26_CommandError_0A_NumberAlreadyDefined = 0x260A,
        
        /// <summary>
        /// FINS_26_CommandError
        /// </summary>
        FINS_26_CommandError_0B_ErrorWillNotClear = 0x260B,
        
        /// <summary>
        /// FINS_30_AccessRightError
        /// </summary>
        FINS_30_AccessRightError_01_NoAccessRight = 0x3001,
        
        /// <summary>
        /// FINS_40_Abort
        /// </summary>
        FINS_40_Abort_01_ServiceAborted = 0x4001,
        
        /// <summary>
        /// FINS_NewtworkRelayError
        /// </summary>
        FINS_NewtworkRelayError = 0xF000,
        
        /// <summary>
        /// FINS_CPUFatalError
        /// </summary>
        FINS_CPUFatalError = 0xF001,
        
        /// <summary>
        /// FINS_CPUNonFatalError
        /// </summary>
        FINS_CPUNonFatalError = 0xF002
    }

    /// <summary>
    /// Constants Specifying PLC Memory Areas (CIO, .. ) to be used as parameters for several FINS commands, as memory areas read, memory areas write, etc.
    /// </summary>
    public enum E_PLCAreaType
    {
        /// <summary>
        /// CIO is general purpose working area and flags area on the PLC
        /// </summary>
        CIO = 0,

        /// <summary>
        /// AR are special Omron flags related specially to the Controller and Equipment
        /// </summary>
        AR = 1,

        /// <summary>
        /// Timer Area
        /// </summary>
        TIM = 2,

        /// <summary>
        /// Couter Area
        /// </summary>
        CNT = 3,

        /// <summary>
        /// IR Indirect Related Output and Input Bit Area/DR Indirect Related Data Area and effective tables.
        /// The current value of any I/O memory area word address can be placed into IR0 to IR15
        /// </summary>
        IR = 4,

        /// <summary>
        /// Contain binary values representing data for use by the program
        /// </summary>
        DR = 5,

        /// <summary>
        /// Data Memory Area
        /// </summary>
        DM = 6,

        /// <summary>
        /// Task Flag Area (bits only)
        /// </summary>
        TK = 7,

        /// <summary>
        /// Holding bits for I/O
        /// </summary>
        HR = 8,

        /// <summary>
        /// Work bits for I/O
        /// </summary>
        WR = 9,

        /// <summary>
        /// Extended data memory
        /// </summary>
        EM = 10,

        /// <summary>
        /// Link Relay Area
        /// </summary>
        LR = 11,
    }

    /// <summary>
    /// Enum Containing Type of Communication with Omron PLC
    /// </summary>
    public enum E_OmronCommunicationPortType
    {
        /// <summary>
        /// Serial Port Communication
        /// </summary>
        SerialPort,

        /// <summary>
        /// UDP Based Ethernet Communication
        /// </summary>
        EthernetUDP,

        /// <summary>
        /// TCP Based Ethernet Communication
        /// </summary>
        EthernetTCP,
    }

    /// <summary>
    /// Type of Communication OmronFINS can do
    /// </summary>
    public enum E_OmronCommunicationProtocol
    {
        /// <summary>
        /// CMODE Communication Protocol
        /// </summary>
        CMODE,

        /// <summary>
        /// FINS Communication Protocol
        /// </summary>
        FINS,
    }

    /// <summary>
    /// Result typed for Dispense Controls in case the dispensing results not Ok
    /// </summary>
    public enum E_ControlFormulaResult
    {
        /// <summary>
        /// Formula can be dispensed corretly
        /// </summary>
        Ok,
        
        /// <summary>
        /// The CanisterDispenser could not be optimized
        /// </summary>
        NotOptimized,
        
        /// <summary>
        /// In order to dispense all components, could not use a canister in purge alarm mode
        /// </summary>
        InPurgeAlarm,
        
        /// <summary>
        /// For a component there are no canisters are available.
        /// </summary>
        NotAvailable,
        
        /// <summary>
        /// Problems in Dispensing Formula
        /// </summary>
        DataError,
        /// <summary>
        /// Successful is an alias with the same value 0 as Ok. The two compare equal and cannot
        /// both be case labels in one switch. Enum.ToString on 0 may return either name, so do not
        /// rely on the text.
        /// </summary>
        Successful = Ok
    }

    /// <summary>
    /// Result of moving the elevator to canister height
    /// </summary>
    public enum E_MoveElevatorToCanHeightResult
    {
        /// <summary>
        /// Done
        /// </summary>
        Done,
        /// <summary>
        /// Failed
        /// </summary>
        Failed,
        /// <summary>
        /// Canceled
        /// </summary>
        Cancel
    }

    /// <summary>
    /// Status of DIU (Dispensing Interface Unit)
    /// </summary>
    public enum E_DispenserMode
    {
        /// <summary>
        /// Communication not yet established
        /// </summary>
        Disconnected,
        
        /// <summary>
        /// Waiting for new recipes
        /// </summary>
        StandBy,
        
        /// <summary>
        /// There is at least one pails production in place
        /// </summary>
        Dispense,
        
        /// <summary>
        /// Dispensing is disabled, DIU is in maintentenance mode
        /// </summary>
        Maintenance,
        
        /// <summary>
        /// An Error condition is occured, Don't Dispense
        /// </summary>
        Error,
        /// <summary>
        /// Members from Direct on are numbered implicitly: Direct 5, CheckUp 6, Fail 7, Inactive 8,
        /// Manual 9, Off 10, Purge 11. Inserting a member above them renumbers all of them.
        /// </summary>
        Direct,
        CheckUp,
        Fail,
        Inactive,
        Manual,
        /// <summary>
        /// Off (10) is a value of its own, separate from Disconnected (0) and Inactive (8).
        /// </summary>
        Off,
        Purge,
        /// <summary>
        /// NotConnected is an alias of Direct (5), not of Disconnected (0). A test for Disconnected
        /// does not match a mode set through NotConnected, and ToString on 5 may return either
        /// name.
        /// </summary>
        NotConnected = Direct,
        /// <summary>
        /// ConnectedInStandBy equals StandBy (1) and ReadyToUse equals Dispense (2). They only add
        /// names, not states, and cannot share a switch with the member they alias.
        /// </summary>
        ConnectedInStandBy = StandBy,
        ReadyToUse = Dispense
    }

    /// <summary>
    /// Type of Message Result in MessageServices.
    /// </summary>
    public enum E_MessageResult
    {
        /// <summary>
        /// OK
        /// </summary>
        Ok,
        /// <summary>
        /// Service Provider not Available
        /// </summary>
        SPNotAvailable,
        /// <summary>
        /// Message sent without errors but the remote client doesn't rsponse in the time limit
        /// </summary>
        NoAnswer,
        /// <summary>
        /// Message can't be recognized. Resend Message
        /// </summary>
        NACKResponse,
        /// <summary>
        /// Message arrived with a CRC error
        /// </summary>
        CRCError,
        /// <summary>
        /// Slave of a general MessageServices command (for omron devices there is GenericFinsMessageServices)not detected
        /// </summary>
        SlaveNotDetected,
        /// <summary>
        /// Unforeseen runtime error
        /// </summary>
        RunRimeError,
        /// <summary>
        /// Values continue after RunRimeError (6): mrErrRuntimeException 7, RunTimeException 8,
        /// FailForRunTimeError 9, CmdRunTimeError 10, PC_Exception 11, IOException 12, NoDriver 13,
        /// MasterSendNack 14, CmdNotSet 15, BadReturnedValue 16, BadSendedValue 17, MessageNotSent
        /// 18, ObjVuoto 19, UnKnowMessage 20, UnSoliciteMessage 21. Each is a distinct non-Ok
        /// value.
        /// </summary>
        mrErrRuntimeException,
        RunTimeException,
        FailForRunTimeError,
        CmdRunTimeError,
        PC_Exception,
        /// <summary>
        /// This member's name matches System.IO.IOException, so inside this namespace an
        /// unqualified IOException in an exception context needs care. Here it is only the enum
        /// value 12.
        /// </summary>
        IOException,
        NoDriver,
        MasterSendNack,
        CmdNotSet,
        BadReturnedValue,
        BadSendedValue,
        MessageNotSent,
        ObjVuoto,
        UnKnowMessage,
        UnSoliciteMessage,
        /// <summary>
        /// Every name from here down is an alias of Ok (0). A check such as result ==
        /// E_MessageResult.Ok accepts all of them, and only one of these names can be a case label
        /// in a given switch.
        /// </summary>
        MessageResultOk = Ok,
        Success = Ok,
        mrOk = Ok,
        eMessageOk = Ok,
        Executed = Ok,
        CommandExecuted = Ok,
        Nessuno_Errore = Ok,
        E_OK = Ok,
        /// <summary>
        /// NoAck is also 0. A result assigned through this name cannot be told apart from Ok and
        /// counts as success wherever Ok does.
        /// </summary>
        NoAck = Ok
    }

    /// <summary>
    /// Result for DispensingFormula.Dispense()
    /// </summary>
    public enum E_DispenseResult
    {
        /// <summary>
        /// Ok, Dispensed as required
        /// </summary>
        Ok,
        
        /// <summary>
        /// Dispense Interrupted by the User
        /// </summary>
        InterruptedByUser,
        
        /// <summary>
        /// Interrupted because an alarm occured On DIU
        /// </summary>
        Alarm,
        
        /// <summary>
        /// DIU is not ready to dispense, wait until is ready
        /// </summary>
        NotReadyToDispense,
        
        /// <summary>
        /// - the formula is terminated for Over Dispensed
        /// </summary>
        OverDispensed,
        
        /// <summary>
        /// DIU not ready to dispense
        /// </summary>
        DispenserModeNotSet,
        
        /// <summary>
        /// Communication not working for a specified timeout
        /// </summary>
        CommunicationError,
        
        /// <summary>
        /// Dispenser not detected
        /// </summary>
        DispenserNotDetected,
        
        /// <summary>
        /// The dispensing type is not supported
        /// </summary>
        DispensingTypeNotSupported,
        
        /// <summary>
        /// Scale weight is not steady
        /// </summary>
        ScaleNotSteady,
        
        /// <summary>
        /// Scale Comunication Error
        /// </summary>
        ScaleCommunicationError,
        
        /// <summary>
        /// Any unknown error in runtime
        /// </summary>
        RunTimeError = ushort.MaxValue,
        /// <summary>
        /// Members after RunTimeError continue from ushort.MaxValue: DispenseFail 65536,
        /// DispenseTerminatedByUser 65537, DispenserInAlarm 65538, DispenserNotInitialized 65539,
        /// CommandError 65540, ScaleError 65541, ScaleNotEnabled 65542, ScaleTareError 65543,
        /// UnExpectedException 65544. All of them lie above the ushort range that RunTimeError
        /// ends.
        /// </summary>
        DispenseFail,
        /// <summary>
        /// DispenseTerminatedByUser (65537) is a different value from InterruptedByUser (1), so a
        /// test for one does not match the other.
        /// </summary>
        DispenseTerminatedByUser,
        /// <summary>
        /// DispenserInAlarm (65538) is a different value from Alarm (2), so code that tests only
        /// for Alarm does not see it.
        /// </summary>
        DispenserInAlarm,
        DispenserNotInitialized,
        CommandError,
        /// <summary>
        /// ScaleError (65541) is separate from ScaleNotSteady (9) and ScaleCommunicationError (10).
        /// </summary>
        ScaleError,
        ScaleNotEnabled,
        ScaleTareError,
        UnExpectedException,
        /// <summary>
        /// DispenseSuccess is an alias of Ok (0). Results set through either name compare equal and
        /// can share only one switch label.
        /// </summary>
        DispenseSuccess = Ok
    }

    /// <summary>
    /// Kind of typed requests
    /// </summary>
    public enum E_ConfirmRequestType
    {
        /// <summary>
        /// It has not been specified
        /// </summary>
        Undefinited,
        
        /// <summary>
        /// Ask to user to fill up External Canister
        /// </summary>
        FillExternalCanisterGroup,
        
        /// <summary>
        /// Ask User to Place the Can
        /// </summary>
        PlaceCan,
        
        /// <summary>
        /// Ask User to Place the Can and to open the cup
        /// </summary>
        PlaceCunOpenCup,
        /// <summary>
        /// ConfirmCanStartDispensing is 4 and ConfirmCupInstallationType is 5, after
        /// PlaceCunOpenCup. An unassigned request type reads as Undefinited (0).
        /// </summary>
        ConfirmCanStartDispensing,
        ConfirmCupInstallationType
    }

    /// <summary>
    /// Type of alarm grid item
    /// </summary>
    public enum E_AlarmGridItemType
    {
        /// <summary>
        /// PLC Alarm 
        /// </summary>
        PLCAlarm,
        /// <summary>
        /// Canister Status Alarm
        /// </summary>
        CanisterStatusAlarm,
        /// <summary>
        /// PC Alarm
        /// </summary>
        PCAlarm,
        /// <summary>
        /// Alarm takes 3, after PCAlarm. It is unrelated to E_AlarmGridItemIcon.Alarm, which is 0,
        /// so do not convert between the two enums by number.
        /// </summary>
        Alarm,
    }

    /// <summary>
    /// Icon to be shown for alarm icon
    /// </summary>
    public enum E_AlarmGridItemIcon
    {
        /// <summary>
        /// A Symbol that indicates an Alarm
        /// </summary>
        Alarm,
        /// <summary>
        /// A Symbol that indicates a Warning
        /// </summary>
        Warning,
        /// <summary>
        /// A Symbol that indicates an Information, neither a Warning nor an Alarm
        /// </summary>
        Information,
        /// <summary>
        /// NoIcon is 3. The default of this enum is Alarm (0), so an item whose icon is never set
        /// reads as Alarm, not NoIcon.
        /// </summary>
        NoIcon,
    }

    /// <summary>
    /// Crc Type sent to a remote client
    /// </summary>
    public enum E_CrcType
    {
        /// <summary>
        /// No control
        /// </summary>
        NoCRC,
        /// <summary>
        /// Sum of bytes
        /// </summary>
        Sum16,
        /// <summary>
        /// Crc type
        /// </summary>
        CRC16,
        /// <summary>
        /// Exclusive OR on all bytes
        /// </summary>
        CRCXor,
        /// <summary>
        /// MODBusCRC16 is an alias of CRC16 (2), so both names select the same value, and a switch
        /// can list only one of them as a case label.
        /// </summary>
        MODBusCRC16 = CRC16,
    }

    /// <summary>
    /// Type of login
    /// </summary>
    public enum E_LoginType
    {
        /// <summary>
        /// Manufacturer login
        /// </summary>
        ALNONORLogin,
        /// <summary>
        /// Customer administrator
        /// </summary>
        CustomerAdministrator,
        /// <summary>
        /// Technician
        /// </summary>
        Technician,
        /// <summary>
        /// Other
        /// </summary>
        Other,
        /// <summary>
        /// Administrator 4, SuperUser 5 and Supervisor 6 follow Other (3). They are separate
        /// values, not aliases of CustomerAdministrator or Technician.
        /// </summary>
        Administrator,
        SuperUser,
        Supervisor
    }

    /// <summary>
    /// Type of Operation where is sent the StartingTerminatedDispensingMessage
    /// </summary>
    public enum E_StartingTerminatedDispensing
    {
        /// <summary>
        /// A new production or a new Pail is going to start
        /// </summary>
        Start,
        /// <summary>
        /// A Production or a Pail was Terminated correctly
        /// </summary>
        TerminatedSuccesfully,
        /// <summary>
        /// A Production was not terminated because user interrupted it
        /// </summary>
        TerminatedInterruptedByUser,
        /// <summary>
        /// A production was not terminated for an overdispensing
        /// </summary>
        TerminatedOverDispensed,
        /// <summary>
        /// A production was not terminated because VirtualDrv got in runtime error
        /// </summary>
        TerminatedInRunTimeError,
        /// <summary>
        /// Starting 5, Terminated 6 and StartingDispense 7 are distinct from Start (0) and from the
        /// termination members (1 to 4). A handler that checks only Start or the specific
        /// termination members does not react to these.
        /// </summary>
        Starting,
        Terminated,
        StartingDispense
    }
    #endregion
}
