using System;
using System.Net;
using System.IO;

using SelbeBex;

using SelbeBex.BaseClasses;

namespace SelbeBex
{
    /// <summary>
    /// FTP operations (such as for Download, Upload, and User defined Method)
    /// </summary>
    public class WebFileManager : BaseSerializableClass, ICloneable
    {
        /// <summary>
        /// FTP helper. It builds addresses from a base address plus optional credentials. Directory
        /// and command operations use FtpWebRequest, while file transfers use the single WebClient
        /// below.
        /// </summary>
        public WebFileManager()
            : this("", "", "")
        {
        }
        public WebFileManager(string pWebAddress)
            : this(pWebAddress, "", "")
        {
        }
        private string _UserName = "";
        private string _Password = "";
        private string _WebAddress = "";
        /// <summary>
        /// One WebClient per instance, shared by every download and upload method, sync and async.
        /// WebClient rejects starting another operation while an async one is still running on it.
        /// </summary>
        private WebClient _Client = new WebClient();
        public WebFileManager(string pWebAddress, string pUserName, string pPassword)
        {
            _WebAddress = pWebAddress;
            _UserName = pUserName;
            _Password = pPassword;
        }

        /// <summary>
        /// The finalizer cancels any pending async transfer and disposes the client. Every step is
        /// wrapped in an empty catch so the finalizer never throws.
        /// </summary>
        ~WebFileManager()
        {
            try
            {
                try
                {
                    // Cancelling has its own catch so that a failure here still lets Dispose run.
                    _Client.CancelAsync();
                }
                catch
                {
                }
                _Client.Dispose();
                _Client = null;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Credentials are never given to WebClient.Credentials. They only reach the server inside
        /// the address built by GetFullWebAddress.
        /// </summary>
        public string UserName
        {
            get
            {
                return this._UserName;
            }

            set
            {
                this._UserName = value;
            }
        }

        public string Password
        {
            get
            {
                return this._Password;
            }

            set
            {
                this._Password = value;
            }
        }

        public string WebAddress
        {
            get
            {
                return this._WebAddress;
            }

            set
            {
                try
                {
                    _WebAddress = value;
                    // The empty check keeps the index Length - 1 from being -1.
                    if (_WebAddress != "")
                    {
                        if ((_WebAddress[_WebAddress.Length - 1] == '/') || (_WebAddress[_WebAddress.Length - 1] == '\\'))
                        {
                            if (_WebAddress.Length > 1)
                            {
                                _WebAddress = _WebAddress.Substring(0, _WebAddress.Length - 1);
                            }
                            else
                            {
                                _WebAddress = "";
                            }
                        }
                    }
                }
                catch (Exception Ex)
                {
                    throw Ex;
                }
            }
        }

        /// <summary>
        /// Exposes the same instance every transfer here uses, so settings or event handlers
        /// attached to it apply to those transfers.
        /// </summary>
        public WebClient Client
        {
            get
            {
                return _Client;
            }
        }


        public string GetFullWebAddress()
        {
            try
            {
                return GetFullWebAddress("");
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        public string GetFullWebAddress(string pFileName)
        {
            try
            {
                string lWebAddress = "";
                if ((_UserName == "") && (_Password == ""))
                {
                    lWebAddress = _WebAddress;
                }
                else
                {
                    int lIndex = _WebAddress.IndexOf("://");
                    // If "://" is absent or at index 0, the result stays "" even when a file name
                    // is given. GetUri then fails because new Uri("") throws.
                    if (lIndex > 0)
                    {
                        string lStartWeb = _WebAddress.Substring(0, lIndex + 3);
                        string lEnd = _WebAddress.Substring(lIndex + 3, _WebAddress.Length - (lIndex + 3));
                        lWebAddress = lStartWeb + Uri.EscapeDataString(_UserName) + ":" + Uri.EscapeDataString(_Password) + "@" + lEnd;
                    }
                }
                // The file name is appended after a single "/" without escaping, so it may carry
                // sub-paths, e.g. "sub/a.txt". An empty address is never turned into "/name".
                if ((lWebAddress != "") && (pFileName != ""))
                {
                    lWebAddress = lWebAddress + "/" + pFileName;
                }
                return lWebAddress;
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        public Uri GetUri(string pFileName)
        {
            try
            {
                // Throws UriFormatException when the built address is empty or not absolute.
                return new Uri(GetFullWebAddress(pFileName));
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        public Uri GetUri()
        {
            try
            {
                return new Uri(GetFullWebAddress());
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        /// <summary>
        /// Retrieve list of available directories on a FTP directory
        /// </summary>
        /// <returns>Array of string with available sub-directories</returns>
        public string[] GetDirectoryList()
        {
            try
            {
                return GetDirectoryList(GetUri());
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
        /// <summary>
        /// Retrieve list of available directories on a FTP directory
        /// </summary>
        /// <param name="pUri">FTP folder information</param>
        /// <returns>Array of string with available sub-directories</returns>
        public string[] GetDirectoryList(Uri pUri)
        {
            try
            {
                // The cast throws InvalidCastException unless pUri has the ftp scheme, because
                // other schemes produce other request types.
                FtpWebRequest lFTP = (FtpWebRequest)WebRequest.Create(pUri);
                lFTP.Method = WebRequestMethods.Ftp.ListDirectory;
                FtpWebResponse lFTPResponse = (FtpWebResponse)lFTP.GetResponse();
                Stream lResponseStream = lFTPResponse.GetResponseStream();
                StreamReader lReader = new StreamReader(lResponseStream);
                // The whole listing is read into memory before the reader and response are closed.
                String lDirectory = lReader.ReadToEnd();
                lReader.Close();
                lFTPResponse.Close();
                lResponseStream.Close();
                // Lines are split on CRLF with blank lines dropped. No filtering by entry type is
                // done here, and each entry is cut to its last path segment.
                return GetFileOrDirectoryNameOnly(lDirectory.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        /// <summary>
        /// Remove a file
        /// </summary>
        /// <param name="pWebFileName">name of existing file to be removed</param>
        public FtpWebResponse RemoveFile(string pWebFileName)
        {
            try
            {
                return RemoveFile(GetUri(pWebFileName));
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
        /// <summary>
        /// Remove a file
        /// </summary>
        /// <param name="pUri">existing file web information</param>
        public FtpWebResponse RemoveFile(Uri pUri)
        {
            try
            {
                // Returns an already closed response; see the rule in the three-argument
                // DoFtpWebRequestMethod.
                return DoFtpWebRequestMethod(WebRequestMethods.Ftp.DeleteFile, pUri);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        /// <summary>
        /// Create a new directory in a web destination folder
        /// </summary>
        /// <param name="pDirectoryName">new directory name</param>
        public FtpWebResponse CreateDirectory(string pDirectoryName)
        {
            try
            {
                return CreateDirectory(GetUri(pDirectoryName));
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
        /// <summary>
        /// Create a new directory in a web destination folder
        /// </summary>
        /// <param name="pUri">new folder web information</param>
        public FtpWebResponse CreateDirectory(Uri pUri)
        {
            try
            {
                return DoFtpWebRequestMethod(WebRequestMethods.Ftp.MakeDirectory, pUri);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        /// <summary>
        /// Remove a directory from a web destination folder
        /// </summary>
        /// <param name="pDirectoryName">directory name to be removed</param>
        public FtpWebResponse RemoveDirectory(string pDirectoryName)
        {
            try
            {
                return RemoveDirectory(GetUri(pDirectoryName));
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
        /// <summary>
        /// Remove a directory from a web destination folder
        /// </summary>
        /// <param name="pUri">Directory web information</param>
        public FtpWebResponse RemoveDirectory(Uri pUri)
        {
            try
            {
                return DoFtpWebRequestMethod(WebRequestMethods.Ftp.RemoveDirectory, pUri);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        /// <summary>
        /// Rename a file or directory
        /// </summary>
        /// <param name="pFileOrDirectoryName">File or Directory to be renamed</param>
        /// <param name="pRenameTo">New file or directory name</param>
        /// <returns>Result</returns>
        public FtpWebResponse RenameFileOrDirectory(string pFileOrDirectoryName, string pRenameTo)
        {
            try
            {
                return RenameFileOrDirectory(GetUri(pFileOrDirectoryName), pRenameTo);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
        /// <summary>
        /// Rename a file or directory
        /// </summary>
        /// <param name="pUri">Web information of file or directory to be renamed</param>
        /// <param name="pRenameTo">New file or directory name</param>
        public FtpWebResponse RenameFileOrDirectory(Uri pUri, string pRenameTo)
        {
            try
            {
                // An empty pRenameTo sets no rename target, so the server receives a rename
                // without a new name.
                return DoFtpWebRequestMethod(WebRequestMethods.Ftp.Rename, pUri, pRenameTo);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }


        /// <summary>
        /// Call an user defined ftp method, that can be one off:
        /// WebRequestMethods.Ftp.AppendFile, 
        /// WebRequestMethods.Ftp.DeleteFile,
        /// WebRequestMethods.Ftp.DownloadFile,
        /// WebRequestMethods.Ftp.GetDateTimestamp,
        /// WebRequestMethods.Ftp.GetFileSize,
        /// WebRequestMethods.Ftp.ListDirectory,
        /// WebRequestMethods.Ftp.ListDirectoryDetails,
        /// WebRequestMethods.Ftp.MakeDirectory,
        /// WebRequestMethods.Ftp.PrintWorkingDirectory,
        /// WebRequestMethods.Ftp.RemoveDirectory,
        /// WebRequestMethods.Ftp.Rename,
        /// WebRequestMethods.Ftp.UploadFile,
        /// WebRequestMethods.Ftp.UploadFileWithUniqueName
        /// </summary>
        /// <param name="pMethod">FTP method to be called</param>
        /// <returns>ftp client result</returns>
        public FtpWebResponse DoFtpWebRequestMethod(string pMethod)
        {
            try
            {
                return DoFtpWebRequestMethod(pMethod, GetUri());
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
        /// <summary>
        /// Call an user defined ftp method, that can be one off:
        /// WebRequestMethods.Ftp.AppendFile, 
        /// WebRequestMethods.Ftp.DeleteFile,
        /// WebRequestMethods.Ftp.DownloadFile,
        /// WebRequestMethods.Ftp.GetDateTimestamp,
        /// WebRequestMethods.Ftp.GetFileSize,
        /// WebRequestMethods.Ftp.ListDirectory,
        /// WebRequestMethods.Ftp.ListDirectoryDetails,
        /// WebRequestMethods.Ftp.MakeDirectory,
        /// WebRequestMethods.Ftp.PrintWorkingDirectory,
        /// WebRequestMethods.Ftp.RemoveDirectory,
        /// WebRequestMethods.Ftp.Rename,
        /// WebRequestMethods.Ftp.UploadFile,
        /// WebRequestMethods.Ftp.UploadFileWithUniqueName
        /// </summary>
        /// <param name="pMethod">FTP method to be called</param>
        /// <param name="pURIParameter">additional Uri parameter (like directory/file name)</param>
        /// <returns>result from the method</returns>
        public FtpWebResponse DoFtpWebRequestMethod(string pMethod, string pURIParameter)
        {
            try
            {
                // "" means no rename target.
                return DoFtpWebRequestMethod(pMethod, GetUri(pURIParameter), "");
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
        /// <summary>
        /// Call an user defined ftp method, that can be one off:
        /// WebRequestMethods.Ftp.AppendFile, 
        /// WebRequestMethods.Ftp.DeleteFile,
        /// WebRequestMethods.Ftp.DownloadFile,
        /// WebRequestMethods.Ftp.GetDateTimestamp,
        /// WebRequestMethods.Ftp.GetFileSize,
        /// WebRequestMethods.Ftp.ListDirectory,
        /// WebRequestMethods.Ftp.ListDirectoryDetails,
        /// WebRequestMethods.Ftp.MakeDirectory,
        /// WebRequestMethods.Ftp.PrintWorkingDirectory,
        /// WebRequestMethods.Ftp.RemoveDirectory,
        /// WebRequestMethods.Ftp.Rename,
        /// WebRequestMethods.Ftp.UploadFile,
        /// WebRequestMethods.Ftp.UploadFileWithUniqueName
        /// </summary>
        /// <param name="pMethod">FTP method to be called</param>
        /// <param name="pUri">Uri Folder/File information for method</param>
        /// <returns>value from method</returns>
        public FtpWebResponse DoFtpWebRequestMethod(string pMethod, Uri pUri)
        {
            try
            {
                return DoFtpWebRequestMethod(pMethod, pUri, "");
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
        /// <summary>
        /// Call an user defined ftp method, that can be one off:
        /// WebRequestMethods.Ftp.AppendFile, 
        /// WebRequestMethods.Ftp.DeleteFile,
        /// WebRequestMethods.Ftp.DownloadFile,
        /// WebRequestMethods.Ftp.GetDateTimestamp,
        /// WebRequestMethods.Ftp.GetFileSize,
        /// WebRequestMethods.Ftp.ListDirectory,
        /// WebRequestMethods.Ftp.ListDirectoryDetails,
        /// WebRequestMethods.Ftp.MakeDirectory,
        /// WebRequestMethods.Ftp.PrintWorkingDirectory,
        /// WebRequestMethods.Ftp.RemoveDirectory,
        /// WebRequestMethods.Ftp.Rename,
        /// WebRequestMethods.Ftp.UploadFile,
        /// WebRequestMethods.Ftp.UploadFileWithUniqueName
        /// </summary>
        /// <param name="pMethod">FTP method to be called</param>
        /// <param name="pUri">Uri folder/File information for method</param>
        /// <param name="pRenameTo">used only on rename a file/directory method</param>
        /// <returns>method return</returns>
        public FtpWebResponse DoFtpWebRequestMethod(string pMethod, Uri pUri, string pRenameTo)
        {
            try
            {
                // The same ftp-scheme rule as GetDirectoryList applies to this cast.
                FtpWebRequest lFTP = (FtpWebRequest)WebRequest.Create(pUri);
                lFTP.Method = pMethod;
                // Both null and "" mean no rename target is set.
                if ((pRenameTo != null) && (pRenameTo != ""))
                {
                    lFTP.RenameTo = pRenameTo;
                }
                // GetResponse throws WebException when the server answers with an error status, so
                // failures arrive as exceptions, not as a returned response.
                FtpWebResponse lFTPResponse = (FtpWebResponse)lFTP.GetResponse();
                // Responses that carry a data stream (download, both listings, working directory)
                // are returned open, and the caller must read and close them. All other methods
                // return a response already closed here, including those returned by RemoveFile,
                // CreateDirectory, RemoveDirectory and RenameFileOrDirectory.
                if ((pMethod != WebRequestMethods.Ftp.DownloadFile) && (pMethod != WebRequestMethods.Ftp.ListDirectory) && (pMethod != WebRequestMethods.Ftp.ListDirectoryDetails) && (pMethod != WebRequestMethods.Ftp.PrintWorkingDirectory))
                {
                    lFTPResponse.Close();
                }
                return lFTPResponse;
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        /// <summary>
        /// Download pWebFileName from web address and store at local path
        /// </summary>
        /// <param name="pWebFileName">name of the file to be loaded</param>
        /// <param name="pDestinationPath">destination local path</param>
        /// <param name="pDestinationFileName">local file name to be saved when downloaded</param>
        public void DownloadFile(string pWebFileName, string pDestinationPath, string pDestinationFileName)
        {
            try
            {
                // If pDestinationFileName is rooted, Path.Combine ignores pDestinationPath.
                DownloadFile(GetUri(pWebFileName), Path.Combine(pDestinationPath, pDestinationFileName));
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
        /// <summary>
        /// Download pWebFileName from web address and store at local path, using web filename as local file name
        /// </summary>
        /// <param name="pWebFileName">name of the file to be loaded</param>
        /// <param name="pDestinationPath">destination local path</param>
        public void DownloadFile(string pWebFileName, string pDestinationPath)
        {
            try
            {
                // The web name doubles as the local name, so "sub/a.txt" requests ".../sub/a.txt"
                // and saves under pDestinationPath\sub, which the next overload creates.
                DownloadFile(GetUri(pWebFileName), Path.Combine(pDestinationPath, pWebFileName));
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
        /// <summary>
        /// Download pWebFileName from web address and store at local path
        /// </summary>
        /// <param name="pWebUri">web address information of file</param>
        /// <param name="pDestinationFullFileName">local path and filename to be stored</param>
        public void DownloadFile(Uri pWebUri, string pDestinationFullFileName)
        {
            try
            {
                FileInfo lFile = new FileInfo(pDestinationFullFileName);
                // The destination folder, including missing parents, is created before the
                // transfer starts.
                if (!Directory.Exists(lFile.DirectoryName))
                {
                    Directory.CreateDirectory(lFile.DirectoryName);
                }
                // Blocks until the file is written. Failures surface as exceptions from WebClient.
                _Client.DownloadFile(pWebUri, pDestinationFullFileName);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        /// <summary>
        /// Download pWebFileName from web address and store at local path, asynchronously
        /// </summary>
        /// <param name="pWebFileName">name of the file to be loaded</param>
        /// <param name="pDestinationPath">destination local path</param>
        /// <param name="pDestinationFileName">local file name to be saved when downloaded</param>
        public void DownloadFileAsync(string pWebFileName, string pDestinationPath, string pDestinationFileName)
        {
            try
            {
                DownloadFileAsync(GetUri(pWebFileName), Path.Combine(pDestinationPath, pDestinationFileName));
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
        /// <summary>
        /// Download pWebFileName from web address and store at local path, using web filename as local file name, asynchronously
        /// </summary>
        /// <param name="pWebFileName">name of the file to be loaded</param>
        /// <param name="pDestinationPath">destination local path</param>
        public void DownloadFileAsync(string pWebFileName, string pDestinationPath)
        {
            try
            {
                DownloadFileAsync(GetUri(pWebFileName), Path.Combine(pDestinationPath, pWebFileName));
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
        /// <summary>
        /// Download pWebFileName from web address and store at local path, asynchronously
        /// </summary>
        /// <param name="pWebUri">web address information of file</param>
        /// <param name="pDestinationFullFileName">local path and filename to be stored</param>
        public void DownloadFileAsync(Uri pWebUri, string pDestinationFullFileName)
        {
            try
            {
                FileInfo lFile = new FileInfo(pDestinationFullFileName);
                if (!Directory.Exists(lFile.DirectoryName))
                {
                    // The folder is created synchronously before the async call.
                    Directory.CreateDirectory(lFile.DirectoryName);
                }
                // Returns at once. Completion and transfer errors are reported through the Client
                // events, while failures starting the call, such as another operation already
                // running, throw here.
                _Client.DownloadFileAsync(pWebUri, pDestinationFullFileName);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        /// <summary>
        /// Upload a file from local origin full path (Origin Path + FileName)
        /// using same file name at destination
        /// </summary>
        /// <param name="pOriginFullFileName">Origin local path with filename, where file to be uploaded is</param>
        public void UploadFile(string pOriginFullFileName)
        {
            try
            {
                // Only the file-name part of the local path names the remote file. "C:\in\a.txt"
                // is uploaded as GetUri("a.txt").
                FileInfo lFile = new FileInfo(pOriginFullFileName);
                UploadFile(GetUri(lFile.Name), pOriginFullFileName);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
        /// <summary>
        /// Upload a file from local origin path and filename
        /// using same file name at destination
        /// </summary>
        /// <param name="pOriginPath">Origin local path, where file to be uploaded is</param>
        /// <param name="pOriginFileName">filename of file to be uploaded</param>
        public void UploadFile(string pOriginPath, string pOriginFileName)
        {
            try
            {
                UploadFile(GetUri(pOriginFileName), Path.Combine(pOriginPath, pOriginFileName));
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
        /// <summary>
        /// Upload a file from local origin path and filename
        /// to web destination path and filename
        /// </summary>
        /// <param name="pWebFileName">Web destination filename</param>
        /// <param name="pOriginPath">Origin local path, where file to be uploaded is</param>
        /// <param name="pOriginFileName">filename of file to be uploaded</param>
        public void UploadFile(string pWebFileName, string pOriginPath, string pOriginFileName)
        {
            try
            {
                UploadFile(GetUri(pWebFileName), Path.Combine(pOriginPath, pOriginFileName));
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
        /// <summary>
        /// Upload a file from local origin full path (Origin Path + FileName)
        /// to web destination full path (Web Destination Path + FileName)
        /// </summary>
        /// <param name="pWebUri">Web destination full path (Web Destination Path + FileName)</param>
        /// <param name="pOriginFullFileName">Origin local path with filename, where file to be uploaded is</param>
        public void UploadFile(Uri pWebUri, string pOriginFullFileName)
        {
            try
            {
                _Client.UploadFile(pWebUri, pOriginFullFileName);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        /// <summary>
        /// Upload a file from local origin full path (Origin Path + FileName)
        /// using same file name at destination, asynchronously
        /// </summary>
        /// <param name="pOriginFullFileName">Origin local path with filename, where file to be uploaded is</param>
        public void UploadFileAsync(string pOriginFullFileName)
        {
            try
            {
                FileInfo lFile = new FileInfo(pOriginFullFileName);
                // Same naming rule as UploadFile: only lFile.Name reaches the remote address.
                UploadFileAsync(GetUri(lFile.Name), pOriginFullFileName);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
        /// <summary>
        /// Upload a file from local origin path and filename
        /// using same file name at destination, asynchronously
        /// </summary>
        /// <param name="pOriginPath">Origin local path, where file to be uploaded is</param>
        /// <param name="pOriginFileName">filename of file to be uploaded</param>
        public void UploadFileAsync(string pOriginPath, string pOriginFileName)
        {
            try
            {
                UploadFileAsync(GetUri(pOriginFileName), Path.Combine(pOriginPath, pOriginFileName));
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
        /// <summary>
        /// Upload a file from local origin path and filename
        /// to web destination path and filename, asynchronously
        /// </summary>
        /// <param name="pWebFileName">Web destination filename</param>
        /// <param name="pOriginPath">Origin local path, where file to be uploaded is</param>
        /// <param name="pOriginFileName">filename of file to be uploaded</param>
        public void UploadFileAsync(string pWebFileName, string pOriginPath, string pOriginFileName)
        {
            try
            {
                UploadFileAsync(GetUri(pWebFileName), Path.Combine(pOriginPath, pOriginFileName));
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
        /// <summary>
        /// Upload a file from local origin full path (Origin Path + FileName)
        /// to web destination full path (Web Destination Path + FileName), asynchronously
        /// </summary>
        /// <param name="pWebUri">Web destination full path (Web Destination Path + FileName)</param>
        /// <param name="pOriginFullFileName">Origin local path with filename, where file to be uploaded is</param>
        public void UploadFileAsync(Uri pWebUri, string pOriginFullFileName)
        {
            try
            {
                // Returns at once. The outcome is reported through the Client events, as with
                // DownloadFileAsync.
                _Client.UploadFileAsync(pWebUri, pOriginFullFileName);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }


        /// <summary>
        /// Get all file and directory names from a full path list
        /// </summary>
        /// <param name="pFileDirectoryList">list of full path</param>
        /// <returns>list of filename and directory</returns>
        private string[] GetFileOrDirectoryNameOnly(string[] pFileDirectoryList)
        {
            try
            {
                // The output has the same length and order as the input.
                string[] lList = new string[pFileDirectoryList.Length];
                for (int i = 0; i < pFileDirectoryList.Length; i++)
                {
                    lList[i] = GetFileOrDirectoryNameOnly(pFileDirectoryList[i]);
                }
                return lList;
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
        /// <summary>
        /// Get file or directory names from a full path
        /// if received pItem is a filled, returns its name
        /// if received pItem is a directory, returns its directory name
        /// </summary>
        /// <param name="pItem">full path</param>
        /// <returns>file or directory name only</returns>
        private string GetFileOrDirectoryNameOnly(string pItem)
        {
            try
            {
                // result buffer
                string lResult = "";
                
                // split list from path separators (Windows and FTP)
                string[] lItem = pItem.Split(new char[]{'\\','/'}, StringSplitOptions.RemoveEmptyEntries);

                // get last item in list
                if (lItem.Length > 0)
                {
                    // Both separators count, and empty segments are dropped: "dir\sub/" gives
                    // "sub", and an entry made only of separators gives "".
                    lResult = lItem[lItem.Length - 1];
                }
                return lResult;
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        #region ICloneable Members
        /// <summary>
        /// Return a copy of current object
        /// </summary>
        /// <returns>cloned object</returns>
        public object Clone()
        {
            try
            {
                // Only the address and credentials are copied. The clone gets its own WebClient,
                // so handlers and settings attached to Client are not carried over.
                return new WebFileManager(_WebAddress, _UserName, _Password);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        #endregion
    }
}
