/*
 * Tests the SelbeBex library against real resources rather than mocks: temporary files for the INI
 * and zip helpers, a loopback TCP connection for the command server, a child Mono csharp process
 * for the registry-backed paths, a copied sleep binary for process lookup, an FTP server for the
 * web file manager, and an STA thread for WinForms code. The static helpers give each test fresh
 * temporary folders, a free port, exact-length stream reads, captured child-process output and a
 * UI thread that can be driven from a timer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using SelbeBex;
using SelbeBex.HeroSocket;
using SelbeBex.Statics;
using Xunit;

namespace HERO.Tests
{
    public class SelbeBexTests
    {
        /// <summary>
        /// Uses a random name under the system temp folder so parallel or repeated runs never share
        /// files; the folder is left in place after the test.
        /// </summary>
        static string NewTempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void IniWriteThenReadGivesTheValue()
        {
            string ini = Path.Combine(NewTempDir(), "NIT_Config.ini");
            Assert.True(INIFile.WriteINIValue(ini, "General", "Language", "IT"));
            Assert.True(INIFile.WriteINIValue(ini, "Units", "ID", "3"));
            // Same section and key in different case: the EN read below shows lookups ignore case
            // and that this write replaces IT instead of adding a second entry.
            Assert.True(INIFile.WriteINIValue(ini, "GENERAL", "language", "EN"));
            Assert.Equal("EN", INIFile.ReadINIValue(ini, "general", "LANGUAGE", "x"));
            Assert.Equal("3", INIFile.ReadINIValue(ini, "Units", "ID", "x"));
            // A missing key and, on the next line, a missing file both fall back to the supplied
            // default.
            Assert.Equal("def", INIFile.ReadINIValue(ini, "Units", "Missing", "def"));
            Assert.Equal("def", INIFile.ReadINIValue(ini + ".none", "Units", "ID", "def"));
        }

        [Fact]
        public void ZipThenUnzipGivesTheSameFiles()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(dir, "src", "sub"));
            File.WriteAllText(Path.Combine(dir, "src", "a.txt"), "alpha");
            File.WriteAllText(Path.Combine(dir, "src", "sub", "b.txt"), "beta");
            string zip = Path.Combine(dir, "out", "f.zip");
            // The out folder does not exist yet, so the compressor has to create the zip's parent
            // folder.
            ZipFileCompression.CompressFolder(zip, Path.Combine(dir, "src"), false);
            ZipFileCompression.DecompressZipFile(zip, Path.Combine(dir, "dst"));
            // a.txt lands directly in dst and b.txt keeps its sub folder, so entries are stored
            // relative to src, not with src itself as a top folder.
            Assert.Equal("alpha", File.ReadAllText(Path.Combine(dir, "dst", "a.txt")));
            Assert.Equal("beta", File.ReadAllText(Path.Combine(dir, "dst", "sub", "b.txt")));
        }
    
        static int FreePort()
        {
            // Port 0 makes the OS choose a free port; the listener is stopped right away so the
            // server can bind it.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        static byte[] ReadExactly(Stream s, int n)
        {
            byte[] b = new byte[n];
            // Read may return fewer bytes than asked, so it loops until n are in; a return of 0
            // means the peer closed, which throws instead of handing back a part-filled buffer.
            for (int r = 0; r < n; ) { int k = s.Read(b, r, n - r); if (k <= 0) throw new EndOfStreamException(); r += k; }
            return b;
        }

        [Fact]
        public void SocketServerBroadcastsACommandAndGetsAckAndReply()
        {
            int port = FreePort();
            SocketCommunicationServer server = new SocketCommunicationServer();
            server.LocalEndPoint = new IPEndPoint(IPAddress.Loopback, port);
            server.MaxConnectedClientAccepted = 1;                  // a client that leaves keeps its slot, emptied
            server.RemoveClientsAutomaticallyWhenDisconnected = false;
            ManualResetEvent connected = new ManualResetEvent(false), gone = new ManualResetEvent(false);
            server.ClientConnected += (s, e) => connected.Set();
            server.ClientDisconnected += (s, e) => gone.Set();
            Assert.True(server.Connect());
            try
            {
                using (TcpClient client = new TcpClient("127.0.0.1", port))
                {
                    Assert.True(connected.WaitOne(5000));
                    NetworkStream ns = client.GetStream();
                    ns.ReadTimeout = 5000;
                    // the client: reads the command, answers its ACK, then a reply echoing the data
                    Task peer = Task.Run(() =>
                    {
                        // As this peer reads it, a packet is a 10-byte header whose byte 3 is the
                        // packet type and whose UInt32 at offset 6 is the data length, followed by
                        // that many data bytes.
                        byte[] head = ReadExactly(ns, 10);
                        byte[] data = ReadExactly(ns, (int)BitConverter.ToUInt32(head, 6));
                        // A copy, so editing the ACK does not change head, which the reply still
                        // needs intact.
                        byte[] ack = head.Take(10).ToArray();
                        ack[3] = (byte)E_SocketPacketType.AckResponse;
                        // Zeroing the length makes the ACK a bare header with no data.
                        Array.Clear(ack, 6, 4);
                        // The reply keeps the original header, so its length field still matches
                        // the echoed data.
                        byte[] reply = head.Concat(data).ToArray();
                        reply[3] = (byte)E_SocketPacketType.ReplyResponse;
                        ns.Write(ack, 0, ack.Length);
                        ns.Write(reply, 0, reply.Length);
                    });
                    SocketCmdBaseClass cmd = new SocketCmdBaseClass(7, 0, E_SocketPacketType.AckRequired);
                    cmd.SetObjectOnData("tinta");
                    // Result blocks until the send task ends; Done is expected only once the ACK
                    // from the peer task has come back.
                    Assert.Equal(E_SocketSendResult.Done, server.Send(cmd).Result);
                    // The reply is matched to cmd and stored in CommandReply, whose data must
                    // decode to the same string that was sent.
                    Assert.True(server.WaitForReply(cmd, 5000));
                    Assert.Equal("tinta", cmd.CommandReply.GetObjectFromData());
                    peer.Wait(5000);
                }
                // Disposing the TcpClient closes the connection, which must raise
                // ClientDisconnected.
                Assert.True(gone.WaitOne(5000));
                // Reset so the next wait can only be satisfied by the new connection.
                connected.Reset();
                using (new TcpClient("127.0.0.1", port)) Assert.True(connected.WaitOne(5000));   // the freed slot takes the next client
            }
            finally
            {
                // In finally so the listening port is released even when an assertion fails.
                server.Disconnect();
            }
        }
    
        static string RunProcess(string file, string args, Dictionary<string, string> env)
        {
            ProcessStartInfo psi = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            // Adds to or overrides the inherited environment rather than replacing it.
            foreach (var kv in env) psi.EnvironmentVariables[kv.Key] = kv.Value;
            using (Process p = Process.Start(psi))
            {
                // Output is read before WaitForExit so a child filling its pipe cannot stall;
                // stdout comes first in the returned text, then stderr.
                string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                Assert.True(p.WaitForExit(60000));
                return output;
            }
        }

        [Fact]
        public void HeroPathResolvesFromTheRegistryValues()
        {
            // Mono keeps HKLM in the folder MONO_REGISTRY_PATH names, read once per process: a child process
            // (Mono's csharp shell) sets the values as the README's setup step does, then reads HEROPath.
            string dir = NewTempDir(), data = Path.Combine(dir, "Data");
            // Builds the data tree HEROPath reads: HDB.ini, NIT_AVDB.ini selecting DB1 whose
            // DBName is Std, the Std database folder and a login.dat holding 3.
            Directory.CreateDirectory(Path.Combine(data, "DB", "Std"));
            INIFile.WriteINIValue(Path.Combine(data, "DB", "HDB.ini"), "Path", "Count", "1");
            INIFile.WriteINIValue(Path.Combine(data, "DB", "NIT_AVDB.ini"), "General", "SelectedIndex", "1");
            INIFile.WriteINIValue(Path.Combine(data, "DB", "NIT_AVDB.ini"), "DB1", "DBName", "Std");
            File.WriteAllText(Path.Combine(data, "DB", "Std", "main.mdb"), "");
            Directory.CreateDirectory(Path.Combine(data, "TWITmp"));
            File.WriteAllText(Path.Combine(data, "TWITmp", "login.dat"), "3\n");
            string script = Path.Combine(dir, "heropath.cs");
            // The script sets both registry values and then prints five HEROPath results one per
            // line, in the order the expected array on the last line lists them.
            File.WriteAllText(script,
                "Microsoft.Win32.Registry.SetValue(@\"HKEY_LOCAL_MACHINE\\Software\\HERO_SW\\Path\", \"PData\", @\"" + data + "\");\n" +
                "Microsoft.Win32.Registry.SetValue(@\"HKEY_LOCAL_MACHINE\\Software\\HERO_SW\\Installation\\MAIN\", \"Language\", \"Italiano\");\n" +
                "Console.WriteLine(SelbeBex.Statics.HEROPath.TintWiseINIConfigurationPath);\n" +
                "Console.WriteLine(SelbeBex.Statics.HEROPath.TintWiseINIConfigurationLanguage);\n" +
                "Console.WriteLine(SelbeBex.Statics.HEROPath.TintWiseCurrentStandardDBPath);\n" +
                "Console.WriteLine(SelbeBex.Statics.HEROPath.GetCurrentLoginIndex());\n" +
                "Console.WriteLine(SelbeBex.Statics.HEROPath.HEROBinPath);\n");
            string bin = Path.GetDirectoryName(typeof(SelbeBexTests).Assembly.Location);
            // -r loads the built SelbeBex.dll into the shell, MONO_PATH lets it resolve from the
            // test bin folder, and MONO_REGISTRY_PATH keeps the registry writes inside the temp
            // folder.
            string[] lines = RunProcess("csharp", "-r:" + Path.Combine(bin, "SelbeBex.dll") + " " + script,
                new Dictionary<string, string> { { "MONO_REGISTRY_PATH", Path.Combine(dir, "registry") }, { "MONO_PATH", bin } })
                .Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            // Expected: the config file under Data/MAIN/AppData, the language from the registry,
            // the DB folder named by DB1, the login index from login.dat, and a bin path that
            // stays a fixed Windows path whatever was set here.
            Assert.Equal(new[] { Path.Combine(data, "MAIN", "AppData", "NIT_Config.ini"), "Italiano", Path.Combine(data, "DB", "Std"), "3", "C:\\HERO_SW\\Bin" }, lines);
        }

        [Fact]
        public void CheckProcessFindsAProcessTheTestStarted()
        {
            // GetRandomFileName gives eight characters, a dot and three more, so Substring(0, 8)
            // keeps the part before the dot; the hero prefix plus it makes a name no other process
            // should carry.
            string dir = NewTempDir(), name = "hero" + Path.GetRandomFileName().Substring(0, 8);
            // A copy of sleep runs under the copied file's name, which is what the lookups search
            // for.
            File.Copy("/bin/sleep", Path.Combine(dir, name));
            RunProcess("chmod", "+x " + Path.Combine(dir, name), new Dictionary<string, string>());
            // 30 seconds keeps it alive well past the assertions; it is killed in finally.
            Process p = Process.Start(Path.Combine(dir, name), "30");
            try
            {
                Assert.True(CheckProcess.IsProcessRunning(name));
                Assert.Equal(p.Id, CheckProcess.GetProcessByCompleteFilePath(dir, name).Id);
                Assert.Equal(CheckProcess.E_ProcessAliveStatus.Running, CheckProcess.GetProcessAliveStatus(p));
            }
            finally
            {
                p.Kill();
                // Waiting for exit makes sure the status below reads Exited and the name search no
                // longer finds it.
                p.WaitForExit();
            }
            Assert.Equal(CheckProcess.E_ProcessAliveStatus.Exited, CheckProcess.GetProcessAliveStatus(p));
            Assert.False(CheckProcess.IsProcessRunning(name));
        }

        [Fact]
        public void PluginServicesFindsAndCreatesAClassInABuiltDll()
        {
            string dir = NewTempDir();
            // A fresh folder holding only the SelbeBex assembly, so the scan sees no other DLL.
            File.Copy(typeof(WebFileManager).Assembly.Location, Path.Combine(dir, "SelbeBex.dll"));
            // Plugins are picked by interface name; WebFileManager must be among those found,
            // identified by its full class name.
            List<PluginServices.AvailablePlugin> plugins = PluginServices.findPlugins(dir, "ICloneable");
            PluginServices.AvailablePlugin wfm = plugins.Single(x => x.className == "SelbeBex.WebFileManager");
            Assert.IsType<WebFileManager>(PluginServices.createInstance(wfm));
        }

        [Fact]
        public void WebFileManagerWorksAgainstAnFtpServer()
        {
            string dir = NewTempDir(), root = Path.Combine(dir, "ftp"), local = Path.Combine(dir, "local");
            Directory.CreateDirectory(root);
            Directory.CreateDirectory(local);
            File.WriteAllText(Path.Combine(local, "Info.ini"), "[Update]\r\nMajor=2\r\n");
            using (FtpServer ftp = new FtpServer(root))
            {
                WebFileManager wfm = new WebFileManager(ftp.Url, FtpServer.User, FtpServer.Password);
                wfm.CreateDirectory("upd");
                // A second manager rooted at the new upd folder, so the following calls use names
                // relative to it.
                WebFileManager upd = new WebFileManager(ftp.Url + "/upd", FtpServer.User, FtpServer.Password);
                // Takes the local folder and the file name separately.
                upd.UploadFile(local, "Info.ini");
                Assert.Equal(new[] { "Info.ini" }, upd.GetDirectoryList());
                upd.RenameFileOrDirectory("Info.ini", "Info2.ini");
                // Temp does not exist yet; the file must arrive as Temp/Info2.ini with its CRLF
                // line endings unchanged.
                upd.DownloadFile("Info2.ini", Path.Combine(dir, "Temp"));
                Assert.Equal("[Update]\r\nMajor=2\r\n", File.ReadAllText(Path.Combine(dir, "Temp", "Info2.ini")));
                // The file goes first so upd is empty when it is removed, leaving the root listing
                // empty.
                upd.RemoveFile("Info2.ini");
                wfm.RemoveDirectory("upd");
                Assert.Empty(wfm.GetDirectoryList());
            }
        }

        /// <summary>
        /// Marked Serializable so ClassSerialization can turn it into bytes and back.
        /// </summary>
        [Serializable]
        public class SerializedData { public string Name; public List<double> Values; }

        [Fact]
        public void ClassSerializationRoundTrip()
        {
            byte[] bytes = ClassSerialization.ObjectToByteArray(new SerializedData { Name = "base", Values = new List<double> { 1.5, 2 } });
            SerializedData back = (SerializedData)ClassSerialization.ByteArrayToObject(bytes);
            Assert.Equal("base", back.Name);
            // List equality compares element by element, so both values and their order must
            // survive.
            Assert.Equal(new List<double> { 1.5, 2 }, back.Values);
        }

        [Fact]
        public void TimerDrvFiresAtATimeOfDay()
        {
            // A time of day 300 ms ahead, so the timer has to fire on a later tick rather than on
            // the first one.
            TimeSpan at = DateTime.Now.TimeOfDay.Add(TimeSpan.FromMilliseconds(300));
            ManualResetEvent fired = new ManualResetEvent(false);
            TimerDrv timer = new TimerDrv(50);
            bool background = false;
            // Records whether the handler runs on a background thread and signals only on the tick
            // for which IsTimeInInterval accepts the target time.
            timer.Timer += (s, e) => { background = Thread.CurrentThread.IsBackground; if (e.IsTimeInInterval(at)) fired.Set(); };
            timer.Enabled = true;
            try { Assert.True(fired.WaitOne(3000)); Assert.True(background, "a running timer keeps the program from ending"); }
            finally { timer.StopTimer(); }
        }

        /// <summary>runs pShow on a UI thread while pOnUi acts on the open forms (a WinForms timer), at most 20 s</summary>
        static T RunOnUiThread<T>(Func<T> pShow, Action pOnUi)
        {
            T result = default(T);
            Exception error = null;
            Thread ui = new Thread(() =>
            {
                try
                {
                    // A WinForms timer created on this thread ticks only while the thread pumps
                    // messages, that is once pShow has a form up; it then stops itself and runs
                    // pOnUi once on the UI thread.
                    System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 300 };
                    t.Tick += (s, e) => { if (Application.OpenForms.Count > 0) { t.Stop(); pOnUi(); } };
                    t.Start();
                    result = pShow();
                }
                catch (Exception ex) { error = ex; }
            }) { IsBackground = true };
            // WinForms forms and dialogs need a single-threaded apartment.
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Assert.True(ui.Join(20000), "the dialog was not closed");
            // An exception thrown by pShow is rethrown on the test thread so the test fails with
            // it.
            if (error != null) throw error;
            return result;
        }

        [Fact]
        public void SHMessageBoxOpensAndGivesTheButtonClicked()
        {
            // The Image cast picks the Show overload that takes an image.
            DialogResult r = RunOnUiThread(() => SHMessageBox.Show("Continuare?", "HERO", MessageBoxButtons.YesNo, (Image)null), () =>
            {
                Form box = Application.OpenForms[0];
                Assert.Equal("HERO", box.Text);
                // Clicking No closes the box, so Show returns DialogResult.No to pShow.
                box.Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<Button>().Single(b => b.Text == "No").PerformClick();
            });
            Assert.Equal(DialogResult.No, r);
        }

        [Fact]
        public void StringsFunctionsAndSafeThreadServices()
        {
            // The system string keeps the mnemonic ampersand.
            Assert.Equal("&Yes", StringConversions.GetSystemString(DialogResult.Yes));
            Assert.Equal(1.5, double.Parse("1.5", StringConversions.NFI));
            // 2048 bytes giving 2 KB shows a divisor of 1024.
            Assert.Equal("2 KB", StringConversions.GetDataDimensionStringFromBytes(2048));
            Assert.Equal("C:\\HERO_SW", Functions.RemoveLastSlash("C:\\HERO_SW\\"));
            Assert.Equal(Environment.Is64BitOperatingSystem, Functions.Is64BitOperativeSystem());
            // a control of the UI thread written from another thread
            string text = RunOnUiThread(() => { Form f = new Form(); Application.Run(f); return f.Text; }, () =>
            {
                Form f = Application.OpenForms[0];
                // The write comes from a pool thread, so WriteText has to reach the form through
                // its UI thread; Close is queued after it, so when Application.Run returns the
                // form's Text already holds ciao.
                Task.Run(() => { SafeThreadServices.WriteText(f, "ciao"); f.BeginInvoke((Action)f.Close); });
            });
            Assert.Equal("ciao", text);
        }
    }
}
