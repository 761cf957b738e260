using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace HERO_ProcessManager
{
    /// <summary>
    /// Stato del processo gestito
    /// </summary>
    public enum E_ProcessStatus
    {
        None,
        Loading,
        Running,
        Demo,
        Unlicensed
    }

    public delegate void ProcessStatusChangedEventHandler(object sender, ProcessStatusChangedEventArgs e);

    public class ProcessStatusChangedEventArgs : EventArgs
    {
        private E_ProcessStatus _CurrentStatus;

        public ProcessStatusChangedEventArgs(E_ProcessStatus pCurrentStatus) { _CurrentStatus = pCurrentStatus; }

        public E_ProcessStatus CurrentStatus { get { return _CurrentStatus; } }
    }

    /// <summary>
    /// Informazioni sul file eseguibile gestito
    /// </summary>
    public class ExeFileInformation
    {
        private string _FullFileName;

        public ExeFileInformation(string pFullFileName) { _FullFileName = pFullFileName; }

        public string FullFileName { get { return _FullFileName; } }
        public FileVersionInfo VersionInfo { get { return FileVersionInfo.GetVersionInfo(_FullFileName); } }
    }

    /// <summary>
    /// Avvia e controlla un'istanza di un programma (written from its callers in DravoVo): the process it started is
    /// kept (never looked up by name, so it works where a managed program's process name is "mono"); the busy file
    /// exists while the program is loading. The events come on the thread that created the manager when that thread
    /// has a synchronization context (the starter's tray), else on the process watcher's thread.
    /// </summary>
    public class ProcessManager
    {
        public const string DemoArgument = "ONLYDEMO:1";

        private string _ExeFullFileName;
        private string _BusyFullFileName;
        private int _Instance;
        private string _Arguments;
        private string _StartedArguments = "";
        private Process _Process = null;
        private bool _Unlicensed = false;
        private E_ProcessStatus _LastStatus = E_ProcessStatus.None;
        private Timer _StatusTimer;
        private SynchronizationContext _Context;

        public event EventHandler ProcessStarted;
        public event EventHandler ProcessExited;
        public event ProcessStatusChangedEventHandler ProcessStatusChanged;

        public ProcessManager(string pExeFullFileName, string pBusyFullFileName, int pInstance, string pArguments)
        {
            _ExeFullFileName = pExeFullFileName;
            _BusyFullFileName = pBusyFullFileName;
            _Instance = pInstance;
            _Arguments = pArguments;
            _Context = SynchronizationContext.Current;
            _StatusTimer = new Timer(new TimerCallback(CheckStatus), null, 100, 100);
        }

        public int Instance { get { return _Instance; } }
        public ExeFileInformation ExeFileInfo { get { return new ExeFileInformation(_ExeFullFileName); } }

        public bool IsRunning
        {
            get
            {
                try { return (_Process != null) && (_Process.HasExited == false); }
                catch { return false; }
            }
        }

        public E_ProcessStatus Status
        {
            get
            {
                if (IsRunning)
                {
                    if (File.Exists(_BusyFullFileName)) { return E_ProcessStatus.Loading; }
                    if (_StartedArguments.IndexOf(DemoArgument, StringComparison.OrdinalIgnoreCase) >= 0) { return E_ProcessStatus.Demo; }
                    return E_ProcessStatus.Running;
                }
                return _Unlicensed ? E_ProcessStatus.Unlicensed : E_ProcessStatus.None;
            }
        }

        /// <summary>
        /// Avvia il programma con gli argomenti dati alla creazione
        /// </summary>
        public bool Start()
        {
            bool lRet = Start(_Arguments);
            _Unlicensed = (lRet == false) && (IsRunning == false);
            CheckStatus(null);
            return lRet;
        }

        public virtual bool Start(string pArguments)
        {
            if (IsRunning) { return true; }
            Process lProcess = new Process();
            lProcess.StartInfo.FileName = _ExeFullFileName;
            lProcess.StartInfo.Arguments = pArguments;
            lProcess.StartInfo.UseShellExecute = false;
            lProcess.StartInfo.WorkingDirectory = Path.GetDirectoryName(_ExeFullFileName);
            lProcess.EnableRaisingEvents = true;
            lProcess.Exited += new EventHandler(Process_Exited);
            _StartedArguments = pArguments;
            _Unlicensed = false;
            bool lRet = lProcess.Start();
            if (lRet)
            {
                _Process = lProcess;
                Raise(() => { if (ProcessStarted != null) { ProcessStarted(this, EventArgs.Empty); } });
            }
            return lRet;
        }

        /// <summary>
        /// Mostra la finestra principale del programma (if it has one this system can reach)
        /// </summary>
        public void Show()
        {
            SetWindowState(true);
        }

        public void Hide()
        {
            SetWindowState(false);
        }

        /// <summary>
        /// Chiede al programma di chiudersi (the caller writes the exit file the program watches)
        /// </summary>
        public void Close()
        {
            try
            {
                if (IsRunning) { _Process.CloseMainWindow(); }
            }
            catch { }
        }

        private void SetWindowState(bool pVisible)
        {
            try
            {
                if (IsRunning && (_Process.MainWindowHandle != IntPtr.Zero))
                { ShowWindow(_Process.MainWindowHandle, pVisible ? 5 : 0); }
            }
            catch { }
        }

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        private void Process_Exited(object sender, EventArgs e)
        {
            CheckStatus(null);
            Raise(() => { if (ProcessExited != null) { ProcessExited(this, EventArgs.Empty); } });
        }

        private void CheckStatus(object pState)
        {
            try
            {
                E_ProcessStatus lStatus = Status;
                bool lChanged = false;
                lock (this)
                {
                    lChanged = (lStatus != _LastStatus);
                    _LastStatus = lStatus;
                }
                if (lChanged)
                {
                    Raise(() => { if (ProcessStatusChanged != null) { ProcessStatusChanged(this, new ProcessStatusChangedEventArgs(lStatus)); } });
                }
            }
            catch { }
        }

        private void Raise(Action pEvent)
        {
            if (_Context != null) { _Context.Post(new SendOrPostCallback((o) => pEvent()), null); }
            else { pEvent(); }
        }
    }
}
