#region usings
using System;
using System.Diagnostics;
#endregion

namespace SelbeBex.Statics
{
    /// <summary>
    /// Static helpers that find processes by name or by main-module file, and classify a Process
    /// object as never started, running or exited.
    /// </summary>
    public static class CheckProcess
    {
        #region enums
        /// <summary>
        /// Enumerazione dello stato assunto dal processo associato all' istanza di un' Applicazione 
        /// </summary>
        public enum E_ProcessAliveStatus
        { 
            /// <summary>
            /// NeverStart is also what GetProcessAliveStatus reports when StartTime cannot be read
            /// for any reason, including a null process.
            /// </summary>
            NeverStart = 0,
            Running =1,
            Exited= 2
        }
        #endregion

        #region functions
        /// <summary>
        /// True when at least one process has this name. The name is given as
        /// Process.GetProcessesByName expects it, without a path or an ".exe" extension.
        /// </summary>
        public static bool IsProcessRunning(string pProcessName)
        {
            try
            {
                bool bOk = false;
                Process[] AllProcess = Process.GetProcessesByName(pProcessName);
                // GetUpperBound(0) is -1 for an empty array, so this test is the same as Length >
                // 0.
                if (AllProcess.GetUpperBound(0) >= 0)
                {
                    bOk = true;
                }
                else
                {
                    bOk = false;
                }
                return (bOk);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Restituisce true se esiste il processo corrispondente al Path dell' eseguibile di TintWise
        /// </summary>
        public static bool IsTintWiseRunning()
        {
            try
            {
                // This matches by process name only, so any process with that name counts,
                // whatever file it was started from.
                return (CheckProcess.IsProcessRunning(HEROPath.TintWiseProcessName));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Restituisce il processo corrente che ha un determinato filename o un determinato nome di modulo
        /// </summary>
        /// <param name="pFileInfo">filename o modulename da cercare</param>
        /// <param name="pCompletePath">=true per cercare per filename, =false per cercare per modulename</param>
        public static Process GetProcessByFileInfo(string pFileInfo, bool pCompletePath)
        {
            // Returns the first match in enumeration order. It returns null when nothing matches
            // or when listing the processes fails.
            Process pResult = null;
            try
            {
                bool bFound = false;
                Process[] procs = Process.GetProcesses();
                for (int i = 0; i < procs.Length && !bFound; i++)
                {
                    // Reading MainModule can throw for a process that cannot be opened or has
                    // already exited. Such a process is skipped so the search can continue.
                    try
                    {
                        string fInfo = "";
                        if (pCompletePath)
                        {
                            fInfo = procs[i].MainModule.FileName;
                        }
                        else
                        {
                            fInfo = procs[i].MainModule.ModuleName;
                        }
                        // The comparison is ordinal and ignores case. A full path must match
                        // character for character apart from case, so a relative or short-name
                        // form of the same file does not match.
                        if (fInfo.Equals(pFileInfo, StringComparison.OrdinalIgnoreCase))
                        {
                            pResult = procs[i];
                            bFound = true;
                        }
                    }
                    catch { }
                }
            }
            catch { pResult = null; }
            return (pResult);
        }

        /// <summary>
        /// Restituisce il processo corrente che esegue l' eseguibile posizionato nel Path indicato
        /// </summary>
        /// <param name="pCompleteExePath">Path completo del file eseguibile</param>
        public static Process GetProcessByCompleteFilePath (string pCompleteExePath)
        {
            return(GetProcessByFileInfo(pCompleteExePath, true));        
        }

        /// <summary>
        /// Restituisce il processo corrente che esegue l' eseguibile posizionato nel Path indicato
        /// </summary>
        /// <param name="pDirectoryPath">directory Path del file eseguibile</param>
        /// <param name="pFileName">Nome del file eseguibile</param>
        public static Process GetProcessByCompleteFilePath(string pDirectoryPath, string pFileName)
        {
            // Path.Combine adds a separator only when one is needed. If pFileName is rooted, the
            // directory is dropped.
            return (GetProcessByCompleteFilePath(System.IO.Path.Combine(pDirectoryPath, pFileName)));
        }

        /// <summary>
        /// Restituisce il processo corrente che esegue l' eseguibile con il nome indicato
        /// </summary>
        /// <param name="pFileName">Nome del file eseguibile</param>
        public static Process GetProcessByFileName(string pFileName)
        {
            // Module names include the extension, for example "notepad.exe", unlike the name used
            // by IsProcessRunning.
            return (GetProcessByFileInfo(pFileName, false));
        }

        /// <summary>
        /// Restituisce il valore dell' enum che rappresenta lo status del processo dato in input
        /// </summary>
        public static E_ProcessAliveStatus GetProcessAliveStatus(Process pProcess)
        {
            // Any exception while reading StartTime or HasExited yields NeverStart. This includes
            // a null pProcess.
            E_ProcessAliveStatus processStatus = E_ProcessAliveStatus.NeverStart;
            try
            {
                DateTime dtStart = pProcess.StartTime; //genera una eccezione se il processo non è stato avviato
                if (pProcess.HasExited)
                {
                    processStatus = E_ProcessAliveStatus.Exited;
                }
                else
                {
                    processStatus = E_ProcessAliveStatus.Running;
                }
            }
            catch
            {
                processStatus = E_ProcessAliveStatus.NeverStart;
            }
            return (processStatus);
        }
                
        #endregion
    }
}
