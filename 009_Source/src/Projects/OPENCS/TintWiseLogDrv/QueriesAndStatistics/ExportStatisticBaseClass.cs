/*
 * Base implementation of IExportUseStatistics. It asks the user for a destination through a
 * Windows Forms dialog and then passes the chosen path to an exporter. Derived classes supply
 * SelectionType, FileExtension and the ExportStatistics or ExportMaintenance methods, whose
 * defaults here throw NotImplementedException. The dialog filter and description strings are
 * derived from FileExtension. SelectPathAndExportStatistics runs the dialog and then the export.
 */
using System;
using System.Windows.Forms;
using SelbeBex.Statics;
using System.IO;

namespace EvsaBex
{
    public class ExportStatisticBaseClass : IExportUseStatistics
    {
        #region Properties

        /// <summary>
        /// OpenSelectPathWindows uses this to choose between a file dialog and a folder dialog, so
        /// it must be overridden before any dialog can open.
        /// </summary>
        public virtual E_ExportStatisticSelectionType SelectionType { get { throw new NotImplementedException(); } }
        public virtual string FileExtension { get { throw new NotImplementedException(); } }
        /// <summary>
        /// By default the description is just the wildcard pattern, for example "*.csv" for a
        /// ".csv" extension.
        /// </summary>
        public virtual string FileDescription
        {
            get
            {
                try
                {
                    return this.FileFilterForSaveFileDialog;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }
        /// <summary>
        /// When true, the file choice uses an OpenFileDialog, so only an existing file can be
        /// picked. Otherwise a SaveFileDialog is used.
        /// </summary>
        public virtual bool OnlyIfAlreadyExists { get { return false; } }

        public virtual string FileFilterForSaveFileDialog
        {
            get
            {
                try
                {
                    return "*" + this.FileExtension;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Builds the Windows Forms filter string "description|pattern". With the defaults and
        /// ".csv" this gives "*.csv|*.csv".
        /// </summary>
        public virtual string FileDescriptionForSaveFileDialog
        {
            get
            {
                try
                {
                    return this.FileDescription + "|" + this.FileFilterForSaveFileDialog;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        #endregion Properties

        public virtual ExportStatisticsResult ExportStatistics(string pFullPath, UseStatisticCollection pUseStatistics, LogPeriod pStatisticsPeriod)
        {
            throw new NotImplementedException();
        }

        public virtual ExportStatisticsResult ExportMaintenance(string pFullPath, LogPeriod pExportPeriod, LogDispenserUseMaintenanceQuery pMaintenanceQuery)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the chosen file or folder path. It returns an empty string when the user cancels
        /// or when SelectionType is neither File nor Folder.
        /// </summary>
        public string OpenSelectPathWindows(string pDefaultPath)
        {
            try
            {
                string ret = "";

                string ddp = "";
                string dfp = "";

                // The default path is split into a start directory and a file name. A path with an
                // extension is read as a file and one without as a directory, and the directory is
                // used only if it exists.
                if (pDefaultPath != "")
                {
                    if (Path.HasExtension(pDefaultPath))
                    {
                        try
                        {
                            FileInfo tFileInfo = new FileInfo(pDefaultPath);

                            dfp = tFileInfo.Name;

                            if (Directory.Exists(tFileInfo.Directory.FullName))
                            {
                                ddp = tFileInfo.Directory.FullName;
                            }
                        }
                        catch
                        {
                            // A failure while reading the path keeps whatever was found so far, so
                            // the dialog still opens, with fewer defaults.
                            ;
                        }
                    }
                    else
                    {
                        if (Directory.Exists(pDefaultPath))
                        {
                            ddp = pDefaultPath;
                        }
                    }
                }

                DialogResult dr = DialogResult.None;

                switch (this.SelectionType)
                {
                    case E_ExportStatisticSelectionType.File:
                        FileDialog fd = null;

                        if (this.OnlyIfAlreadyExists)
                        {
                            fd = new OpenFileDialog() { Multiselect = false };
                        }
                        else
                        {
                            fd = new SaveFileDialog();
                        }

                        fd.Filter = this.FileDescriptionForSaveFileDialog;
                        fd.Title = "Select the destination file";
                        fd.DefaultExt = this.FileExtension;

                        // The file name is preset only together with an existing start directory.
                        if (ddp != "")
                        {
                            fd.InitialDirectory = ddp;

                            if (dfp != "")
                            {
                                fd.FileName = dfp;
                            }
                        }

                        dr = fd.ShowDialog();

                        if (dr == DialogResult.OK)
                        {
                            ret = fd.FileName;
                        }
                        break;
                    case E_ExportStatisticSelectionType.Folder:
                        FolderBrowserDialog fbd = new FolderBrowserDialog() { ShowNewFolderButton = true };

                        fbd.Description = "Select the destination folder";

                        if (ddp != "")
                        {
                            fbd.SelectedPath = ddp;
                        }
                        

                        dr = fbd.ShowDialog();

                        if (dr == DialogResult.OK)
                        {
                            ret = fbd.SelectedPath;
                        }
                        break;
                    default:
                        break;
                }

                return ret;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns null when the user cancels, so callers must check for null before reading the
        /// result.
        /// </summary>
        public ExportStatisticsResult SelectPathAndExportStatistics(string pDefaultPath, UseStatisticCollection pUseStatistics, LogPeriod pStatisticsPeriod)
        {
            ExportStatisticsResult ret = null;

            try
            {
                string sp = this.OpenSelectPathWindows(pDefaultPath);

                if (sp != "")
                {
                    ret = this.ExportStatistics(sp, pUseStatistics, pStatisticsPeriod);
                }
            }
            catch (Exception ex)
            {
                // An exception from the dialog or the export is turned into a failed result that
                // carries it, instead of propagating. This includes the NotImplementedException
                // from an ExportStatistics that was not overridden.
                if(ret == null)
                {
                    ret = new ExportStatisticsResult();
                }

                ret.ExportationOk = false;
                ret.RunTimeException = ex;
            }

            return ret;
        }

    }
}
