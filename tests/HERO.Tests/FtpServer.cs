/*
 * Runs a python3 pyftpdlib FTP server as a child process on a loopback port and blocks until that
 * port accepts connections. The port is found by binding a listener to port 0, reading the port it
 * was given and releasing it before the server starts. The server's stderr lines collect in Log,
 * and Dispose ends the process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace HERO.Tests
{
    /// <summary>plain FTP server of python3-pyftpdlib on 127.0.0.1, a free port, root folder pRoot; Log holds what it printed</summary>
    internal sealed class FtpServer : IDisposable
    {
        readonly Process _Process;
        public readonly string Url;
        public readonly StringBuilder Log = new StringBuilder();
        public const string User = "shop", Password = "pw123";

        public FtpServer(string pRoot)
        {
            // Port 0 makes the OS assign a free port, which is read back and then released for the
            // server process to bind.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            string python = File.Exists("/usr/bin/python3") ? "/usr/bin/python3" : "python3";
            _Process = Process.Start(new ProcessStartInfo(python,
                "-m pyftpdlib -i 127.0.0.1 -p " + port + " -w -d \"" + pRoot + "\" -u " + User + " -P " + Password)
            { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true });
            // The handler runs on a thread-pool thread while tests may read Log, so every append
            // locks it.
            _Process.ErrorDataReceived += (s, e) => { lock (Log) { Log.AppendLine(e.Data); } };
            _Process.BeginErrorReadLine();
            // Stdout has no handler, but reading it keeps the redirected pipe drained so the
            // server cannot block on a full pipe.
            _Process.BeginOutputReadLine();
            Url = "ftp://127.0.0.1:" + port;
            // Retries every 100 ms; once i passes 100 (102 attempts, about 10 s) the last
            // SocketException is rethrown and construction fails.
            for (int i = 0; ; i++)
            {
                try { using (TcpClient c = new TcpClient("127.0.0.1", port)) { break; } }
                catch (SocketException) { if (i > 100) throw; Thread.Sleep(100); }
            }
        }

        public void Dispose()
        {
            // Waits at most 5 s for the exit; any exception, for example from a process that has
            // already exited, is swallowed so disposal never throws.
            try { _Process.Kill(); _Process.WaitForExit(5000); } catch { }
        }
    }
}
