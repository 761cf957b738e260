/*
 * Declares the event argument and delegate types used for file processing, customer
 * synchronization and folder upload events, plus the contract for exporting use statistics. An
 * exporter writes a UseStatisticCollection or a maintenance query for a LogPeriod to a path and
 * returns an ExportStatisticsResult.
 */
using System;
using SelbeBex;

namespace EvsaBex
{
    /// <summary>
    /// Aborted starts false; it is a public field, so a handler can set it on the args object it
    /// receives.
    /// </summary>
    public class ProcessFileEventArgs : EventArgs
    {
        public bool Aborted = false;
        public ProcessFileEventArgs() { }
        public ProcessFileEventArgs(bool pAborted) { Aborted = pAborted; }
    }
    public delegate void ProcessFileEventHendler(object sender, ProcessFileEventArgs e);

    public delegate void LogCustomerSynchronizingChangedEventHendler(object sender, LogCustomerSynchronizingChangedEventArgs e);

    public delegate void LogCustomerListSynchronizingChangedEventHandler(object sender, LogCustomerListSynchronizingChangedEventArgs e);

    public delegate void LogFolderUploadingChangedEventHendler(object sender, LogFolderUploadingChangedEventArgs e);

    /// <summary>
    /// SelectionType says whether the target is a file or a folder. The path-selection methods
    /// start from pDefaultPath, and SelectPathAndExportStatistics combines choosing the path with
    /// the export.
    /// </summary>
    public interface IExportUseStatistics
    {
        E_ExportStatisticSelectionType SelectionType { get;}

        string FileExtension { get;}
        string FileDescription { get;}
        bool OnlyIfAlreadyExists { get; }

        string FileFilterForSaveFileDialog { get; }
        string FileDescriptionForSaveFileDialog { get; }

        ExportStatisticsResult ExportStatistics(string pFullPath, UseStatisticCollection pUseStatistics, LogPeriod pStatisticsPeriod);
        ExportStatisticsResult ExportMaintenance(string pFullPath, LogPeriod pExportPeriod, LogDispenserUseMaintenanceQuery pMaintenanceQuery);

        string OpenSelectPathWindows(string pDefaultPath);
        ExportStatisticsResult SelectPathAndExportStatistics(string pDefaultPath, UseStatisticCollection pUseStatistics, LogPeriod pStatisticsPeriod);
    }
}
