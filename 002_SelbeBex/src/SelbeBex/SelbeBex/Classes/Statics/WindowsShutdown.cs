/*
 * Logs off, shuts down, reboots or powers off Windows through ExitWindowsEx, always adding the
 * force flag. For every operation except log-off, ExitWindows first calls _SetPrivileges to enable
 * the shutdown privilege on the current process token. It calls ExitWindowsEx only if that step
 * reports success. ShutDown and Reboot simply forward to ExitWindows. Success follows the Win32
 * convention of a nonzero return.
 */
using System;
using System.Runtime.InteropServices;

namespace SelbeBex.Statics
{
    /// <summary>
    /// Classe statica che racchiude le funzioni per l' uscita dal sistema operativo
    /// </summary>
    public static class WindowsShutDown
    {
        #region enumerations
        /// <summary>
        /// Valori di input della funzione di uscita
        /// </summary>
        private enum E_ExitWindowsFlags
        {
            /// <summary>
            /// Each flag is a distinct bit, so the addition in ExitWindows equals a bitwise OR; for
            /// example, EW_REBOOT + EW_FORCE = 0x6.
            /// </summary>
            EW_LOGOFF = 0x0,
            EW_SHUTDOWN = 0x1,
            EW_REBOOT = 0x2,
            EW_FORCE = 0x4,
            EW_POWEROFF = 0x8
        }
        #endregion

        #region structures
        /// <summary>
        /// Two ints give the 8-byte layout of the native LUID. LookupPrivilegeValue fills it, and
        /// it is then copied into TOKEN_PRIVILEGES.
        /// </summary>
        private struct LUID
        {
            private int UsedPart;
            private int IgnoredForNowHigh32BitPart;
        }
        /// <summary>
        /// Lays out a single LUID-and-attributes entry after the count, matching PrivilegeCount =
        /// 1.
        /// </summary>
        private struct TOKEN_PRIVILEGES
        {
            public int PrivilegeCount;
            public LUID TheLuid;
            public int Attributes;
        }
        #endregion

        #region functions
        [DllImport("user32", EntryPoint = "ExitWindowsEx")]
        private static extern int _ExitWindowsEx(int uFlags, int dwReserved);
        [DllImport("kernel32", EntryPoint = "GetCurrentProcess")]
        private static extern IntPtr _GetCurrentProcess();
        [DllImport("advapi32", EntryPoint = "OpenProcessToken")]
        private static extern int _OpenProcessToken(IntPtr ProcessHandle,
        int DesiredAccess, ref IntPtr TokenHandle);
        [DllImport("advapi32", EntryPoint = "LookupPrivilegeValueA")]
        private static extern int _LookupPrivilegeValue(string lpSystemName, string lpName, ref LUID lpLuid);
        [DllImport("advapi32", EntryPoint = "AdjustTokenPrivileges")]
        private static extern int _AdjustTokenPrivileges(IntPtr TokenHandle,
        bool DisableAllPrivileges, ref TOKEN_PRIVILEGES NewState,
        int BufferLength, IntPtr PreviousState,
        int ReturnLength);

        /// <summary>
        /// Returns true when the last Win32 call reached reports nonzero. If OpenProcessToken
        /// fails, the later calls are skipped and the result is false.
        /// </summary>
        private static bool _SetPrivileges() 
        {
            try
            {
                bool bOk = false;
                int iRet = 0;

                const int TOKEN_ADJUST_PRIVILEGES = 0x00000020;
                const int TOKEN_QUERY = 0x00000008;
                const int SE_PRIVILEGE_ENABLED = 0x00000002;
                IntPtr hToken = IntPtr.Zero;

                IntPtr iTmpHandle = IntPtr.Zero;

                LUID SEShutDownNameValue = new LUID();
                TOKEN_PRIVILEGES NewState = new TOKEN_PRIVILEGES();
                TOKEN_PRIVILEGES PreviousState = new TOKEN_PRIVILEGES();
                int iReturn = 0;

                // GetCurrentProcess returns a pseudo-handle for this process, which
                // OpenProcessToken accepts.
                hToken = _GetCurrentProcess();
                // The token is opened with adjust and query access, which AdjustTokenPrivileges
                // needs in order to change its privileges.
                iRet = _OpenProcessToken(hToken, TOKEN_ADJUST_PRIVILEGES | TOKEN_QUERY, ref iTmpHandle);

                if (iRet != 0)
                {
                    iRet = _LookupPrivilegeValue("", "SeShutdownPrivilege", ref SEShutDownNameValue);

                    if (iRet != 0)
                    {
                        NewState.PrivilegeCount = 1;
                        NewState.TheLuid = SEShutDownNameValue;
                        NewState.Attributes = SE_PRIVILEGE_ENABLED;
                    }

                    // A buffer length of 0 and a zero PreviousState pointer mean the prior
                    // privilege state is not returned.
                    iRet = _AdjustTokenPrivileges(iTmpHandle, false, ref NewState, 0, IntPtr.Zero, iReturn);
                }

                bOk = (iRet != 0);
                return (bOk);
            }
            catch (Exception ex)
            {

                throw ex;
            }
        } 
        #endregion
        #region enumerati
        /// <summary>
        /// Tipo di operazione di uscita dal sistema operativo
        /// </summary>
        public enum E_ShutDownOperation
        {
            /// <summary>
            /// These public values do not match the private flag bits. The switch in ExitWindows
            /// does the mapping, so the values must not be cast directly to the flags.
            /// </summary>
            LogOff = 0,
            ShutDown = 1,
            Reboot = 2,
            PowerOff = 3
        } 
        #endregion

        #region functions
        /// <summary>
        /// Funzione che consente le varie tipologie di uscita dal sistema operativo corrente
        /// </summary>
        public static bool ExitWindows(E_ShutDownOperation pOperation)
        {
            try
            {                
                bool bOk = false;
                bool bARetVal = false;
                int iFlag = 0;
                // A value outside the enum leaves iFlag at 0 and bARetVal false. The privilege is
                // then enabled and ExitWindowsEx is called with 0, which is a log-off without
                // force.
                switch (pOperation)
                {
                    case E_ShutDownOperation.LogOff:
                        // Log-off sends 0 + 4 = 4 and sets bARetVal to true up front, so the
                        // privilege step is skipped.
                        iFlag = (int)E_ExitWindowsFlags.EW_LOGOFF + (int)E_ExitWindowsFlags.EW_FORCE;                        
                        bARetVal = true;
                        break;
                    case E_ShutDownOperation.ShutDown:
                        iFlag = (int)E_ExitWindowsFlags.EW_SHUTDOWN + (int)E_ExitWindowsFlags.EW_FORCE;                        
                        bARetVal = false;
                        break;
                    case E_ShutDownOperation.Reboot:
                        iFlag = (int)E_ExitWindowsFlags.EW_REBOOT + (int)E_ExitWindowsFlags.EW_FORCE;                        
                        bARetVal = false;
                        break;
                    case E_ShutDownOperation.PowerOff:
                        iFlag = (int)E_ExitWindowsFlags.EW_POWEROFF + (int)E_ExitWindowsFlags.EW_FORCE;                        
                        bARetVal = false;
                        break;
                    default:
                        break;
                }
                // Shutdown, reboot and power-off all reach this point with bARetVal false, so they
                // all require the privilege to be enabled first.
                if (!bARetVal)
                {
                    bARetVal = _SetPrivileges();
                }

                if (bARetVal)
                {
                    const int iReserved = 0xFFFF;
                    int iRet = _ExitWindowsEx(iFlag, iReserved);
                    // A nonzero return means the request was accepted. ExitWindowsEx returns
                    // before the log-off or shutdown actually completes.
                    bOk = (iRet != 0);
                }
                return (bOk);
            }
            catch (Exception ex)
            {

                throw ex;
            }            
        }

        /// <summary>
        /// Espleta l' operazione di ShutDown del sistema operativo corrente
        /// </summary>
        public static bool ShutDown()
        {
            try
            {
                // Same result and exceptions as ExitWindows with the ShutDown operation.
                return (ExitWindows(E_ShutDownOperation.ShutDown));                
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Espleta l' operazione di Reboot del sistema operativo corrente
        /// </summary>
        public static bool Reboot()
        {
            try
            {
                // Same result and exceptions as ExitWindows with the Reboot operation.
                return (ExitWindows(E_ShutDownOperation.Reboot));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }        
        #endregion 
    }
}
