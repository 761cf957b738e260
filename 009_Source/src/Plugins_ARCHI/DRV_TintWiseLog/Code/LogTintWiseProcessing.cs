/*
 * Extracts new entries from a dispenser log into .txt files in a destination folder and uploads
 * those files to a web folder. ProcessTintWiseLogFile saves rows from LastDateTimeOnLog onward and
 * advances that timestamp. UploadFolder lists the qualifying local files, makes sure the web
 * folder exists and clears leftovers there, then calls UploadFile for each one. UploadFile uploads
 * under a temp name, renames the file on the server and deletes the local copy. Progress lives in
 * a LogFolderUploading object announced through UploadingChanged, and AbortUpload sets a flag
 * checked between files. The timestamps and paths are serializable; Settings and Uploading are
 * not.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Net;
using SelbeBex;
using SelbeBex.Statics;
using SelbeBex.BaseClasses;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Threading;

namespace EvsaBex
{
    /// <summary>
    ///  Class containing info about log file processing
    /// </summary>
    public class LogTintWiseProcessing : BaseSerializableClass
    {
        /// <summary>
        /// Progress of the latest UploadFolder run. It is null until the first run and replaced by
        /// each run.
        /// </summary>
        LogFolderUploading _Uploading;
        /// <summary>
        /// Raised synchronously by OnUploadingChanged with the current _Uploading. That value is
        /// still null if UploadFile is called before any UploadFolder.
        /// </summary>
        public event LogFolderUploadingChangedEventHendler UploadingChanged;

        /// <summary>
        /// Empty paths are resolved at processing time to the ARCHI driver's Log\Dispenser.log and
        /// to the application's startup folder.
        /// </summary>
        public LogTintWiseProcessing()
            : this("", "")
        {
        }

        public LogTintWiseProcessing(string pDestinationFullFolderPath)
            : this("", pDestinationFullFolderPath)
        {
        }

        string _TintWiseLogFullPath = "";
        string _DestinationFullFolderPath = "";

        /// <summary>
        /// _LastProcessing records when processing last started, and _LastDateTimeOnLog the lower
        /// bound for the next export. DateTime.MinValue means never.
        /// </summary>
        DateTime _LastProcessing = DateTime.MinValue;
        DateTime _LastDateTimeOnLog = DateTime.MinValue;

        /// <summary>
        /// Set after any upload run that gets past folder preparation, whether it ends Ok or
        /// NotComplete, and when there is nothing to upload.
        /// </summary>
        DateTime _LastUpload = DateTime.MinValue;

        /// <summary>
        /// Supplies the interval for NeedToProcess and the address and credentials for the
        /// parameterless UploadFolder. It is not part of this class's XML.
        /// </summary>
        LogTintWiseProcessingSettings _Settings = new LogTintWiseProcessingSettings();

        public LogTintWiseProcessing(string pTintWiseLogFullPath, string pDestinationFullFolderPath)
        {
            _TintWiseLogFullPath = pTintWiseLogFullPath;
            _DestinationFullFolderPath = pDestinationFullFolderPath;
        }

        [XmlIgnore()]
        public LogFolderUploading Uploading
        {
            get { return _Uploading; }
        }

        public DateTime LastUpload
        {
            get { return _LastUpload; }
            set { _LastUpload = value; }
        }

        public string TintWiseLogFullPath
        {
            get { return _TintWiseLogFullPath; }
            set { _TintWiseLogFullPath = value; }
        }

        public string DestinationFullFolderPath
        {
            get { return _DestinationFullFolderPath; }
            set { _DestinationFullFolderPath = value; }
        }

        public DateTime LastProcessing
        {
            get
            { return _LastProcessing; }
            set
            { _LastProcessing = value; }
        }

        public DateTime LastDateTimeOnLog
        {
            get
            { return _LastDateTimeOnLog; }
            set
            { _LastDateTimeOnLog = value; }
        }

        /// <summary>
        /// Flag indicating whether log file processing needs to continue or not
        /// </summary>
        [XmlIgnore()]
        public bool NeedToProcess
        {
            get
            {
                // Delegates to Common.IsIntervalExpired with the settings interval and the time
                // processing last started.
                try
                {return Common.IsIntervalExpired(Settings.ProcessTimeInterval, _LastProcessing); }
                catch (Exception Ex)
                { throw Ex; }
            }
        }

        /// <summary>
        /// Flag indicating whether folder uploading needs to continue or not
        /// </summary>
        [XmlIgnore()]
        public bool NeedToUpload
        {
            get
            {
                try
                {
                    bool ret = false;
                    // True only when the folder is set, exists and has at least one top-level .txt
                    // file. Unlike UploadFolder, it does not check the 28-character name length,
                    // so other .txt files also count.
                    if ((_DestinationFullFolderPath != "")&&(Directory.Exists(_DestinationFullFolderPath)))
                    {
                        ret = Directory.GetFiles(_DestinationFullFolderPath, "*.txt",
                            SearchOption.TopDirectoryOnly).Length > 0;
                    }
                    return ret;
                }
                catch (Exception Ex)
                { throw Ex; }
            }
        }

        [XmlIgnore()]
        public LogTintWiseProcessingSettings Settings
        {
            get { return _Settings; }
            set { _Settings = value; }
        }

        /// <summary>
        /// Reads the abort flag of the current upload run. It is false when no run has started or
        /// when reading the flag throws.
        /// </summary>
        bool _IsAborting
        {
            get
            {
                bool ret = false;
                try
                {
                    if (_Uploading != null)
                    { ret = _Uploading.Aborted; }
                }
                catch
                {
                    ret = false;
                }
                return ret;
            }
        }

        /// <summary>
        /// Imports only new rows since last row;
        /// exports complete file in format "yyyy-mm-dd_hh-mm-ss.ext" 
        /// and file where last log is
        /// </summary>
        public string ProcessTintWiseLogFile()
        {
            try
            {
                // Stays empty when the log file is missing or has no new rows; otherwise it
                // becomes the exported file name.
                string ret = "";
                string tintWiseLogFullPath = _TintWiseLogFullPath;
                string destinationFullFolderPath = _DestinationFullFolderPath;

                // Stamped before any work, so NeedToProcess restarts its interval even when
                // nothing is found or an exception follows.
                _LastProcessing = DateTime.Now;

                if(destinationFullFolderPath == "")
                {
                    // This fallback applies to this call only. The field stays empty, so
                    // NeedToUpload and UploadFolder still see no destination.
                    destinationFullFolderPath = Application.StartupPath;
                }

                if (tintWiseLogFullPath == "")
                {
                    tintWiseLogFullPath = Path.Combine(
                        HEROPath.TintWiseARCHIDriverLocalPath, "Log", "Dispenser.log");
                }

                if (File.Exists(tintWiseLogFullPath))
                {
                    if (!Directory.Exists(destinationFullFolderPath))
                    {
                        Directory.CreateDirectory(destinationFullFolderPath);
                    }

                    // The stored timestamp is the lower bound for the rows LogFile loads.
                    LogFile logFile = new LogFile(tintWiseLogFullPath, _LastDateTimeOnLog);
                    if (logFile.Rows.Count > 0)
                    {
                        logFile.SaveLogFile(destinationFullFolderPath);
                        ret = logFile.Period.LogFileName;
                        // The next lower bound lies one millisecond past the last exported row, so
                        // an end of 10:15:30.250 becomes 10:15:30.251.
                        _LastDateTimeOnLog = logFile.Period.EndDate.AddMilliseconds(1);
                    }
                }
                return ret;
            }
            catch (Exception Ex)
            { throw Ex; }
        }

        /// <summary>
        /// Only sets a flag, so a transfer in progress completes. UploadFolder checks it before
        /// each file and UploadFile checks it before starting. Runs already Ok, NotComplete or
        /// Failed are left alone.
        /// </summary>
        public void AbortUpload()
        {
            //we don't abort immediately but we set the abort flag
            try
            {
                if (
                    (_Uploading != null)
                    &&
                    (_Uploading.Status != E_UploadFolderStatus.Ok)
                    &&
                    (_Uploading.Status != E_UploadFolderStatus.NotComplete)
                    &&
                    (_Uploading.Status != E_UploadFolderStatus.Failed)
                    )
                {
                    _Uploading.Aborted = true;
                }
            }
            catch (Exception Ex)
            { throw Ex; }
        }

        /// <summary>
        /// Runs three steps in order: upload under the temp name, rename to the final name, delete
        /// the local copy. A failure in the first two steps tries to remove the temp file from the
        /// server. Returns true only when all three succeed.
        /// </summary>
        public bool UploadFile(UploadFile pFile, WebFileManager pWebFileManager)
        {
            //upload file to web folder
            bool ret = false;
            try
            {
                pFile.Status = E_UploadFileStatus.Started;
                OnUploadingChanged();

                string localFullFilePath = Path.Combine(_DestinationFullFolderPath, pFile.FileName);
                // An abort or a missing local file fails this file without contacting the server.
                if ((!_IsAborting) && (File.Exists(localFullFilePath)) )
                {
                    ret = true;

                    pFile.Status = E_UploadFileStatus.UploadingTemp;
                    OnUploadingChanged();

                    try
                    {
                        pWebFileManager.UploadFile(
                            pFile.TempFileName, _DestinationFullFolderPath, pFile.FileName);
                    }
                    catch
                    {
                        ret = false;
                        //try to remove temp file
                        try
                        { pWebFileManager.RemoveFile(pFile.TempFileName); }
                        catch { }
                        pFile.Status = E_UploadFileStatus.Failed;
                        OnUploadingChanged();
                    }

                    if (ret)
                    {
                        //change name of temp files to original name

                        try
                        {
                            pFile.Status = E_UploadFileStatus.RenamingTemp;
                            Thread.Sleep(25); //let the file actually be moved
                            OnUploadingChanged();

                            FtpWebResponse ftpResult =
                                pWebFileManager.RenameFileOrDirectory(pFile.TempFileName, pFile.FileName);
                            // Any reply other than FileActionOK counts as a failed rename.
                            if (ftpResult.StatusCode != FtpStatusCode.FileActionOK)
                            {
                                ret = false;
                                //try to remove temp file
                                try
                                { pWebFileManager.RemoveFile(pFile.TempFileName); }
                                catch { }
                                pFile.Status = E_UploadFileStatus.Failed;
                                OnUploadingChanged();
                            }
                        }
                        catch
                        {
                            ret = false;
                            //try to remove temp file
                            try
                            { pWebFileManager.RemoveFile(pFile.TempFileName); }
                            catch { }
                            pFile.Status = E_UploadFileStatus.Failed;
                            OnUploadingChanged();
                        }
                    }

                    //delete local file if uploading is ok
                    if (ret)
                    {
                        // The local copy is deleted only after the final name exists on the
                        // server. If that delete fails, the result is false with
                        // FileOkNotRemovedFromLocal. A later UploadFolder then finds the name on
                        // the server and retries the local delete.
                        pFile.Status = E_UploadFileStatus.RemovingFromLocal;
                        OnUploadingChanged();

                        try
                        {
                            File.Delete(localFullFilePath);
                            pFile.Status = E_UploadFileStatus.FileOk;
                            OnUploadingChanged();
                        }
                        catch
                        {
                            ret = false;
                            pFile.Status = E_UploadFileStatus.FileOkNotRemovedFromLocal;
                            OnUploadingChanged();
                        }
                    }
                }
                else
                {
                    pFile.Status = E_UploadFileStatus.Failed;
                    OnUploadingChanged();
                }
            }
            catch
            {
                pFile.Status = E_UploadFileStatus.Failed;
                OnUploadingChanged();
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Convenience overload that builds a WebFileManager from raw credentials. Any exception
        /// returns false.
        /// </summary>
        public bool UploadFile(UploadFile pFile, 
            string pWebAddress, string pUserName, string pPassword)
        {
            //upload file to web folder
            bool ret = false;
            try
            {
                ret = UploadFile(pFile, 
                    new WebFileManager(pWebAddress,pUserName,pPassword)
                    );
            }
            catch
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Returns true when every pending file uploaded and no abort arrived; having no local
        /// files to upload also counts as success. A failed folder preparation returns false
        /// without uploading or updating LastUpload.
        /// </summary>
        public bool UploadFolder(WebFileManager pWebFileManager)
        {
            //upload all log files from local folder to
            //"Log" folder in web address
            bool ret = false;
            // Probe file name used to test whether the web folder accepts uploads.
            string tmpFileName = "tmp.tmp";

            try
            {
                // A fresh progress object each run, so an abort from a previous run does not carry
                // over.
                _Uploading = new LogFolderUploading();

                _Uploading.Status = E_UploadFolderStatus.Started;
                OnUploadingChanged();

                // Needs both a destination folder and a web address; without either, the run is
                // Failed at once.
                if ((!_IsAborting) && (_DestinationFullFolderPath != "")
                    && (pWebFileManager.WebAddress != ""))
                {
                    _Uploading.Status = E_UploadFolderStatus.GettingFileList;
                    OnUploadingChanged();
                    List<string> localFileList = new List<string>();
                    try
                    {
                        string[] fileList = Directory.GetFiles(_DestinationFullFolderPath,
                            "*.txt", SearchOption.TopDirectoryOnly);
                        foreach (string fileFullPath in fileList)
                        {
                            FileInfo fileInfo = new FileInfo(fileFullPath);
                            // Only names exactly 28 characters long are uploaded, the same rule
                            // LogCustomer.Synchronize uses when downloading.
                            if (fileInfo.Name.Length == 28)
                            {
                                localFileList.Add(fileInfo.Name);
                            }
                        }
                    }
                    catch
                    {
                        // A local listing failure is treated as no files, so the run ends Ok with
                        // nothing uploaded.
                        localFileList = new List<string>();
                    }

                    if (localFileList.Count > 0)
                    {
                        _Uploading.GetFileArray(localFileList);

                        //creat web folder if necessary
                        _Uploading.Status = E_UploadFolderStatus.PreparingWebFolder;
                        OnUploadingChanged();
                        try
                        {
                            // An empty listing can mean either an empty or a missing folder, so a
                            // probe upload below tells them apart.
                            string[] webList = pWebFileManager.GetDirectoryList();

                            //First of all try to upload tmp.tmp file only to check if 
                            //the folder exists and to create b if necessary
                            if (webList.Length == 0)
                            {
                                string destinationFullFilePath =
                                    Path.Combine(_DestinationFullFolderPath, tmpFileName);
                                try
                                {
                                    // If the probe upload succeeds, the folder exists and the
                                    // probe is removed again. If it throws, the folder is assumed
                                    // missing and is created.
                                    StreamWriter sw = new StreamWriter(destinationFullFilePath);
                                    sw.WriteLine("Test");
                                    sw.Close();

                                    pWebFileManager.UploadFile(destinationFullFilePath);

                                    try
                                    {
                                        pWebFileManager.RemoveFile(tmpFileName);
                                    }
                                    catch
                                    {
                                        //don't delete
                                    }

                                }
                                catch
                                {
                                    //so the folder don't exist
                                    FtpWebResponse ftpResult = pWebFileManager.CreateDirectory(pWebFileManager.GetUri());
                                    // Any reply other than PathnameCreated fails the run. An
                                    // exception from CreateDirectory itself falls through to the
                                    // outer catch below, which tries to create the folder once
                                    // more.
                                    if (ftpResult.StatusCode != FtpStatusCode.PathnameCreated)
                                    {
                                        _Uploading.Status = E_UploadFolderStatus.Failed;
                                        OnUploadingChanged();
                                    }
                                    else
                                    {
                                        Thread.Sleep(25); //let the folder actually be created
                                    }
                                }

                                // The local probe file is removed whichever way the probe went.
                                if (File.Exists(destinationFullFilePath))
                                {
                                    try
                                    {
                                        File.Delete(destinationFullFilePath);
                                    }
                                    catch
                                    {
                                        //don't delete
                                    }
                                }
                            }

                            //delete already existing FileOk files
                            //and delete previously left temp files
                            foreach (UploadFile file in _Uploading.Files)
                            {
                                // A final name already on the server means an earlier run uploaded
                                // that file. Its local copy is deleted and its status set so the
                                // upload loop skips it. A leftover temp name on the server is
                                // removed so the new upload starts clean. Neither case raises
                                // UploadingChanged here.
                                for (int f = 0; f < webList.Length; f++ )
                                {
                                    if(file.FileName.Equals(webList[f],
                                        StringComparison.OrdinalIgnoreCase))
                                    {
                                        //remove from local
                                        try
                                        {
                                            File.Delete(Path.Combine(
                                            _DestinationFullFolderPath, file.FileName));

                                            file.Status = E_UploadFileStatus.FileOk;
                                        }
                                        catch
                                        {
                                            // This status also makes the loop skip the file, and a
                                            // later run retries the local delete.
                                            file.Status = E_UploadFileStatus.FileOkNotRemovedFromLocal;
                                        }
                                    }
                                    else if(file.TempFileName.Equals(webList[f],
                                        StringComparison.OrdinalIgnoreCase))
                                    {
                                        //delete previous tmp file
                                        try
                                        { 
                                            pWebFileManager.RemoveFile(file.TempFileName);                                         
                                        }
                                        catch
                                        { }
                                    }
                                }
                            }

                            //try to delete tmp file just in case
                            for (int f = 0; f < webList.Length; f++)
                            {
                                // A probe file left on the server by an earlier run is removed;
                                // the loop stops at the first match whether or not the removal
                                // works.
                                if (webList[f].Equals(tmpFileName,
                                    StringComparison.OrdinalIgnoreCase))
                                {
                                    try
                                    {pWebFileManager.RemoveFile(tmpFileName);break;}
                                    catch { break; }
                                }
                            }
                            
                        }
                        catch
                        {
                            //so the folder don't exist
                            FtpWebResponse ftpResult = pWebFileManager.CreateDirectory(pWebFileManager.GetUri());
                            // A directory listing that throws is read as a missing folder, and
                            // failing to create that folder fails the run.
                            if (ftpResult.StatusCode != FtpStatusCode.PathnameCreated)
                            {
                                _Uploading.Status = E_UploadFolderStatus.Failed;
                                OnUploadingChanged();
                            }
                            else
                            {
                                Thread.Sleep(25); //let the folder actually be created
                            }
                        }

                        // Uploads start only if preparation did not fail and no abort arrived in
                        // the meantime.
                        if ((_Uploading.Status != E_UploadFolderStatus.Failed)
                            && (!_Uploading.Aborted))
                        {
                            //go
                            ret = true;
                            _Uploading.Status = E_UploadFolderStatus.UploadingFiles;
                            foreach (UploadFile file in _Uploading.Files)
                            {
                                // An abort stops the loop before the next file and makes the run
                                // NotComplete.
                                if (_Uploading.Aborted)
                                { ret = false; break; }

                                // Raises UploadingChanged for every file, including files already
                                // settled during reconciliation.
                                _Uploading.CurrentFileIndex = _Uploading.Files.IndexOf(file);
                                OnUploadingChanged();

                                // Only NotStarted files are uploaded. A failure makes the run
                                // NotComplete, but the loop continues with the rest.
                                if ((file.Status == E_UploadFileStatus.NotStarted)
                                    && (!UploadFile(file, pWebFileManager)))
                                { ret = false; }
                            }

                            if (ret)
                            {
                                _Uploading.Status = E_UploadFolderStatus.Ok;
                                OnUploadingChanged();
                            }
                            else
                            {
                                _Uploading.Status = E_UploadFolderStatus.NotComplete;
                                OnUploadingChanged();
                            }

                            // Recorded whether the run ended Ok or NotComplete.
                            _LastUpload = DateTime.Now;
                        }
                    }
                    else
                    {
                        //nothing to upload, skypping
                        ret = true;
                        // No qualifying local files: the run is reported Ok and LastUpload is
                        // updated.
                        _Uploading.Status = E_UploadFolderStatus.Ok;
                        OnUploadingChanged();
                        _LastUpload = DateTime.Now;
                    }
                }
                else
                {
                    _Uploading.Status = E_UploadFolderStatus.Failed;
                    OnUploadingChanged();
                }
            }
            catch
            {
                ret = false;

                _Uploading.Status = E_UploadFolderStatus.Failed;
                OnUploadingChanged();
            }
            return ret;
        }

        public bool UploadFolder(string pWebAddress,
         string pUserName, string pPassword)
        {
            //upload all log files from local folder to
            //"Log" folder in web address
            bool ret = false;
            try
            {
                ret = UploadFolder(
                    new WebFileManager(pWebAddress,pUserName,pPassword)
                    );
            }
            catch
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Uses the address and credentials from Settings unchanged. When those come from
        /// LogCustomer.ExportForTintWise, the address is already the customer's full folder.
        /// </summary>
        public bool UploadFolder()
        {
            //upload all log files from local folder to
            //"Log" folder in web address
            bool ret = false;
            try
            {
                ret = UploadFolder( _Settings.WebAddress, _Settings.UserName, _Settings.Password);
            }
            catch
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Copies only the two processing timestamps; paths, LastUpload and Settings keep their
        /// current values. The cast throws for any other type, and the exception is rethrown.
        /// </summary>
        protected override void DoCloneInfoFrom(object pClone)
        {
            try
            {
                //set the same values
                LogTintWiseProcessing clone = (LogTintWiseProcessing)pClone;
                _LastProcessing = clone._LastProcessing;
                _LastDateTimeOnLog = clone._LastDateTimeOnLog;
            }
            catch (Exception Ex)
            { throw Ex; }
        }

        /// <summary>
        /// Resets only the processing timestamps, so the next ProcessTintWiseLogFile call passes
        /// DateTime.MinValue to LogFile as its lower bound.
        /// </summary>
        protected override void SetDefaultData()
        {
            try
            {
                _LastProcessing = DateTime.MinValue;
                _LastDateTimeOnLog = DateTime.MinValue;
            }
            catch (Exception Ex)
            { throw Ex; }
        }

        /// <summary>
        /// Handlers run on the calling thread, so a handler that throws can fail the current file
        /// or the whole run through the surrounding catch blocks.
        /// </summary>
        protected virtual void OnUploadingChanged()
        {
            try
            {
                if (UploadingChanged != null)
                { UploadingChanged(this, new LogFolderUploadingChangedEventArgs(_Uploading)); }
            }
            catch (Exception Ex)
            { throw Ex; }
        }
    }
}
