namespace EvsaBex
{
    public enum E_TWLogFamily 
    {
        Main,
        Connection,
        Maintenance,
        Dispenser,
        DataChanged,
        Calibration,
        Board,
        Registration,
        Unknown = 65535
    }
    public enum E_TWLogType
    {
        TintWiseStarted,
        DatabaseConnection,
        Login,
        Successful,
        Disconnected,
        CapSpongeWetting,
        CapCleaning,
        Purge,
        Sync,
        Settings,
        ManualCommands,
        FillUp,
        Dispensing,
        StartFormula,
        Dispensed,
        EndFormula,
        DispensingAlarm,

        _DataType,
        _CanisterNumber,

        Version_,
        UpdateRequired_,
        Update_,

        Unknown = 65535
    }

    public enum E_FillUpType
    {
        All,
        Specified,
        Unknown = 65535
    }
    public enum E_PurgeType
    {
        All,
        Alarm,
        Specified,
        Unknown = 65535
    }
    public enum E_SyncCustomerListStatus
    { 
        NotStarted = 0,
        Started = 1,
        SynchronizingCustomers = 2,
        Ok = 3,
        NotComplete = 4,
        Failed = 5
    }
    public enum E_SyncCustomerStatus
    {
        NotStarted = 0,
        Started = 1,
        GettingFileList = 2,
        SynchronizingFiles = 3,
        Ok = 4,
        NotComplete = 5,
        Failed = 6
    }
    public enum E_SyncFileStatus
    {
        NotStarted = 0,
        Started = 1,
        DownloadingTemp = 2,
        RenamingTemp = 3,
        RemovingFromWeb = 4,
        FileOk = 5,
        FileOkNotRemovedFromWeb = 6,
        Failed = 7
    }

    public enum E_UploadFolderStatus
    {
        NotStarted = 0,
        Started = 1,
        GettingFileList = 2,
        PreparingWebFolder = 3,
        UploadingFiles = 4,
        Ok = 5,
        NotComplete = 6,
        Failed = 7,
    }
    public enum E_UploadFileStatus
    {
        NotStarted = 0,
        Started = 1,
        UploadingTemp = 2,
        RenamingTemp = 3,
        RemovingFromLocal = 4,
        FileOk = 5,
        FileOkNotRemovedFromLocal = 6,
        Failed = 7,
    }

    public enum E_MaintenanceResult { Failed, Ok, RequiredIgnored, Successful, Unsuccessful, Unknown = 65535 }
    public enum E_DispenserSyncResult { Checked, CheckedWarning, CheckedAlert, CheckedFailed, Unknown = 65535 }
    public enum E_CalibrationResult { Done, Failed, Unknown = 65535 }
    public enum  E_DispenserPageResult { Opened, Closed, Unknown = 65535 }

    public enum E_ExportStatisticSelectionType { File, Folder }
}
