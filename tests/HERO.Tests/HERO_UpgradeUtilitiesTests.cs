/*
 * Tests the update downloader and its manager against a local FTP server that the class fixture
 * starts. The fixture compiles a small setup program, zips it into the served folder and keeps the
 * server running for all tests in the class. Each test gets its own settings folder and its own
 * randomly named info INI, so tests sharing the server do not read each other's files. Tests drive
 * UpgradeDownloader directly through check, download and execute, or through
 * UpgradeDownloadManager's Request event and forms. WaitFor pumps the Windows Forms message loop
 * while it polls, so timers and work posted to the UI thread can run.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using EvsaBex;
using HERO_UpgradeUtilities;
using SelbeBex.Statics;
using Xunit;

namespace HERO.Tests
{
    /// <summary>
    /// The update server: an FTP server (python3-pyftpdlib) on 127.0.0.1 holding the update zip (a setup program
    /// that writes the arguments it got into "setup.ran" beside itself and exits 0); each test adds its info INI.
    /// </summary>
    public sealed class UpgradeServerFixture : IDisposable
    {
        /// <summary>
        /// PutInfoFile writes this section name and NewDownloader reads it, so the two must match.
        /// </summary>
        public const string Section = "HERO_Test";
        /// <summary>
        /// A new GUID per fixture, so separate test runs never share a folder.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "hero010_" + Guid.NewGuid().ToString("N"));
        public readonly string FtpDir;
        public readonly string Url;
        private readonly FtpServer _Server;

        public UpgradeServerFixture()
        {
            FtpDir = Directory.CreateDirectory(Path.Combine(Root, "ftp")).FullName;
            string build = Directory.CreateDirectory(Path.Combine(Root, "build")).FullName;
            // The setup is compiled at run time, and the resulting program writes its arguments,
            // joined by spaces, to setup.ran in its own folder.
            CompilerResults cr = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(
                new CompilerParameters { GenerateExecutable = true, OutputAssembly = Path.Combine(build, "setup.exe") },
                "class Setup { static int Main(string[] a) { System.IO.File.WriteAllText(System.IO.Path.Combine(" +
                "System.AppDomain.CurrentDomain.BaseDirectory, \"setup.ran\"), string.Join(\" \", a)); return 0; } }");
            Assert.False(cr.Errors.HasErrors);
            // Zipping the folder's contents without a base directory places setup.exe at the top
            // level of update.zip.
            ZipFile.CreateFromDirectory(build, Path.Combine(FtpDir, "update.zip"));

            // The server root is FtpDir, so update.zip and each info INI sit at the top of the FTP
            // tree.
            _Server = new FtpServer(FtpDir);
            Url = _Server.Url;
        }

        public void Dispose()
        {
            // The server is stopped before its folder is deleted; a failed delete is ignored.
            _Server.Dispose();
            try { Directory.Delete(Root, true); } catch { }
        }
    }

    /// <summary>
    /// xUnit creates one fixture, and therefore one FTP server, for the whole class, while the
    /// constructor below runs again for each test.
    /// </summary>
    public class HERO_UpgradeUtilitiesTests : IClassFixture<UpgradeServerFixture>
    {
        private readonly UpgradeServerFixture _Srv;
        private readonly string _Dir;

        public HERO_UpgradeUtilitiesTests(UpgradeServerFixture pSrv)
        {
            _Srv = pSrv;
            // Each test gets a fresh folder under the fixture root for its settings and temp
            // files.
            _Dir = Directory.CreateDirectory(Path.Combine(pSrv.Root, Guid.NewGuid().ToString("N"))).FullName;
        }

        /// <summary>
        /// Returns true as soon as the condition holds, so one that holds on the first call returns
        /// at once; otherwise it checks about every 20 ms and returns false once more than
        /// pTimeOutMs (default 20 s) have passed.
        /// </summary>
        internal static bool WaitFor(Func<bool> pCondition, int pTimeOutMs = 20000)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!pCondition())
            {
                if (sw.ElapsedMilliseconds > pTimeOutMs) { return false; }
                // Without pumping, timers, forms and work posted to this thread would never run
                // while the test waits.
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        /// <summary>Writes the info INI of an update with version 1.2.0 on the server; returns its name.</summary>
        private string PutInfoFile(bool pCrypted, string pUserPassword = "", string pUpdateFile = "update.zip")
        {
            // When pCrypted is set, each value goes through StringCrypter, and the IsCrypted key
            // written below tells the reader so.
            Func<string, string> c = v => pCrypted ? StringCrypter.Crypt(v) : v;
            // Eight hex characters from a GUID give each test its own INI on the shared server.
            string name = "Info" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".ini";
            // Major=1 and Minor=2 make the offered version 1.2.0. IsUpdateZipped is 1 only for a
            // .zip name, so "missing.exe" gives 0, and an empty user password is written empty
            // rather than encrypted.
            File.WriteAllText(Path.Combine(_Srv.FtpDir, name), "[" + UpgradeServerFixture.Section + "]\r\nMajor=1\r\nMinor=2\r\nPrivate=0\r\n" +
                "IsCrypted=" + (pCrypted ? 1 : 0) + "\r\nWebAddress=" + c(_Srv.Url) + "\r\nUserName=" + c(FtpServer.User) +
                "\r\nPassword=" + c(FtpServer.Password) + "\r\nFileName=" + c(pUpdateFile) + "\r\nSetupFileName=" + c("setup.exe") +
                "\r\nIsUpdateZipped=" + (pUpdateFile.EndsWith(".zip") ? 1 : 0) + "\r\nUserPassword=" + (pUserPassword == "" ? "" : c(pUserPassword)) +
                "\r\nUpdateInformationCount=1\r\nUpdateInformation_0=" + c("New colours") + "\r\n");
            return name;
        }

        /// <summary>A downloader as the starter sets it up: settings in _Dir, temp folder below it, installed version 1.0.0.</summary>
        private UpgradeDownloader NewDownloader(string pInfoFile)
        {
            UpgradeDownloader d = new UpgradeDownloader();
            d.XmlPath = _Dir;
            d.TempPath = Path.Combine(_Dir, "Temp");
            d.InfoWFM.WebAddress = _Srv.Url;
            d.InfoWFM.UserName = FtpServer.User;
            d.InfoWFM.Password = FtpServer.Password;
            d.InfoFileName = pInfoFile;
            d.SectionName = UpgradeServerFixture.Section;
            // Installed version 1.0.0 is lower than the 1.2.0 in the info INI, so a check finds an
            // update.
            d.CurrentFileVersion = new FileVersion { MajorPart = 1 };
            return d;
        }

        [Fact]
        public void Settings_AreSavedEncrypted_AndReadBack()
        {
            UpgradeDownloader d = NewDownloader("Info.ini");
            d.UserPassword = "secret";
            d.UpdateInformation.Add("New colours");
            d.SetupFileName = "setup.exe";
            d.UpdateStatus = E_DownloadUpdateStatus.UpdateSetupReady;   // downloaded, install postponed to the restart
            Directory.CreateDirectory(d.TempPath);
            // A setup file is placed in TempPath to go with the UpdateSetupReady status before
            // saving.
            File.WriteAllText(Path.Combine(d.TempPath, "setup.exe"), "");
            Assert.True(d.Save());
            // Saving encrypts only what goes into the file; the password held in memory stays in
            // clear.
            Assert.Equal(FtpServer.Password, d.InfoWFM.Password);

            string xml = File.ReadAllText(Path.Combine(_Dir, "Update.xml"));
            // Neither password may appear in clear in Update.xml; the user password must appear
            // exactly as StringCrypter.Crypt produces it.
            Assert.DoesNotContain(FtpServer.Password, xml);
            Assert.DoesNotContain("secret", xml);
            Assert.Contains(StringCrypter.Crypt("secret"), xml);

            // A fresh downloader given only the two paths must restore everything else from the
            // saved XML.
            UpgradeDownloader r = new UpgradeDownloader { XmlPath = _Dir, TempPath = d.TempPath };
            Assert.True(r.Load());
            Assert.Equal(new[] { _Srv.Url, FtpServer.User, FtpServer.Password, "Info.ini", UpgradeServerFixture.Section, "secret", "New colours" },
                new[] { r.InfoWFM.WebAddress, r.InfoWFM.UserName, r.InfoWFM.Password, r.InfoFileName, r.SectionName, r.UserPassword, r.GetUpdateInformationString() });
            Assert.Equal(E_DownloadUpdateStatus.UpdateSetupReady, r.UpdateStatus);
        }

        [Fact]
        public void Check_FindsNewerVersion_OrReportsUpToDate()
        {
            UpgradeDownloader d = NewDownloader(PutInfoFile(true));
            Assert.True(d.CheckInfoFile());
            Assert.Equal(E_DownloadUpdateStatus.UpdateAvailable, d.UpdateStatus);
            // The version comes from the INI's Major and Minor, with the third part 0.
            Assert.Equal("1.2.0", d.UpdateFileVersion.ToString());
            // The download address comes from the decoded WebAddress in the INI.
            Assert.Equal(_Srv.Url, d.UpdateWFM.WebAddress);
            Assert.Equal("New colours", d.GetUpdateInformationString());

            // Raising the installed version to the offered one, and resetting the status first,
            // shows that the second check itself sets UpToDate.
            d.CurrentFileVersion = new FileVersion { MajorPart = 1, MinorPart = 2 };
            d.UpdateStatus = E_DownloadUpdateStatus.Unknown;
            Assert.True(d.CheckInfoFile());
            Assert.Equal(E_DownloadUpdateStatus.UpToDate, d.UpdateStatus);
        }

        // the password gate through the manager's password form (answered by a timer)
        [Fact]
        public void Check_WithUserPassword_AsksItThroughThePasswordForm()
        {
            UpgradeDownloader d = NewDownloader(PutInfoFile(false, "secret"));
            // The manager is created only for its effect on the downloader; the object is not
            // kept.
            new UpgradeDownloadManager(new UpgradeDownloadManagerSettings(), d);
            string entry = "wrong";
            using (System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 100 })
            {
                // The timer ticks on the UI thread while CheckInfoFile shows the password form,
                // fills in the current entry and clicks OK.
                t.Tick += (s, e) =>
                {
                    frmPassword f = Application.OpenForms.OfType<frmPassword>().FirstOrDefault();
                    // The form is not open yet, so the next tick tries again.
                    if (f == null) { return; }
                    f.Controls.Find("txtPassword", false)[0].Text = entry;
                    ((Button)f.Controls.Find("btnOk", false)[0]).PerformClick();
                };
                t.Start();
                // A wrong password makes the check fail, leaves the status Unknown and stores no
                // user password.
                Assert.False(d.CheckInfoFile());
                Assert.Equal(E_DownloadUpdateStatus.Unknown, d.UpdateStatus);
                Assert.Equal("", d.UserPassword);

                // The tick lambda captures entry, so from here on it types the correct password.
                entry = "secret";
                Assert.True(d.CheckInfoFile());
                Assert.Equal(E_DownloadUpdateStatus.UpdateAvailable, d.UpdateStatus);
                Assert.Equal("secret", d.UserPassword);
            }
        }

        [Fact]
        public void Download_UnzipsTheUpdate_AndExecuteUpgradeRunsTheSetup()
        {
            UpgradeDownloader d = NewDownloader(PutInfoFile(false));
            Assert.True(d.CheckInfoFile());
            // The download starts and continues after this call returns, so the test waits for the
            // status to reach setup-ready.
            Assert.True(d.StartDownloadUpdate());
            Assert.True(WaitFor(() => d.UpdateStatus == E_DownloadUpdateStatus.UpdateSetupReady));

            // The setup writes "/SILENT" into setup.ran beside itself in TempPath, which shows the
            // zip was extracted there and the setup ran with that argument.
            Assert.True(d.ExecuteUpgrade("/SILENT"));
            Assert.Equal(E_DownloadUpdateStatus.UpToDate, d.UpdateStatus);
            Assert.Equal("/SILENT", File.ReadAllText(Path.Combine(d.TempPath, "setup.ran")));
        }

        // a download that fails is not taken for a setup ready to install
        [Fact]
        public void Download_ThatFails_DoesNotReachSetupReady()
        {
            // "missing.exe" does not exist on the server, so the download must fail.
            UpgradeDownloader d = NewDownloader(PutInfoFile(false, "", "missing.exe"));
            Assert.True(d.CheckInfoFile());
            Assert.True(d.StartDownloadUpdate());
            // Waits until the download has ended either way, then expects the status to fall back
            // to UpdateAvailable.
            Assert.True(WaitFor(() => d.UpdateStatus != E_DownloadUpdateStatus.DownloadingUpdateFile));
            Assert.Equal(E_DownloadUpdateStatus.UpdateAvailable, d.UpdateStatus);
        }

        // ask before download, then hand over to HERO_UpgradeLauncher
        [Fact]
        public void Manager_AskBeforeDownload_AsksTheHost_AndActsOnTheReply()
        {
            UpgradeDownloader d = NewDownloader(PutInfoFile(false));
            UpgradeDownloadManagerSettings s = new UpgradeDownloadManagerSettings
            {
                DownloadingUpdateMode = E_DownloadingUpdateMode.AskBeforeDownload, UpdateCommandLine = "/SILENT",
                StartUpdateWaitingTime = 0, WaitingProcessCloseTimeOut = 300
            };
            UpgradeDownloadManager m = new UpgradeDownloadManager(s, d);
            List<E_UpdateDownloadManagerRequest> asked = new List<E_UpdateDownloadManagerRequest>();
            E_UpdateRequestReply reply = E_UpdateRequestReply.Undo;
            // Each request is recorded and answered with whatever reply the test has set at that
            // moment.
            m.Request += (o, e) => { asked.Add(e.RequestType); e.Reply = reply; };

            // Answering Undo to the download question stops the process there: one request, status
            // Unknown, and nothing downloaded.
            m.CheckForUpdate(true);     // "not now"
            Assert.Equal(new List<E_UpdateDownloadManagerRequest> { E_UpdateDownloadManagerRequest.DownloadUpdateRequest }, asked);
            Assert.Equal(E_DownloadUpdateStatus.Unknown, d.UpdateStatus);
            Assert.False(File.Exists(Path.Combine(d.TempPath, "setup.exe")));

            // Ok answers both the download question and the later install question, giving three
            // requests in all.
            reply = E_UpdateRequestReply.Ok;   // download, then install
            m.CheckForUpdate(true);
            Assert.True(WaitFor(() => d.UpdateStatus == E_DownloadUpdateStatus.ProcessClosingRequired));
            Assert.Equal(new List<E_UpdateDownloadManagerRequest> { E_UpdateDownloadManagerRequest.DownloadUpdateRequest, E_UpdateDownloadManagerRequest.DownloadUpdateRequest,
                E_UpdateDownloadManagerRequest.InstallUpdateRequest }, asked);
            // The launcher is placed in TempPath next to the downloaded setup.
            Assert.True(File.Exists(Path.Combine(d.TempPath, "HERO_UpgradeLauncher.exe")));
            // the launcher waits for this process (at most WaitingProcessCloseTimeOut), then runs the setup
            Assert.True(WaitFor(() => File.Exists(Path.Combine(d.TempPath, "setup.ran"))));
            Assert.True(WaitFor(() => { try { return File.ReadAllText(Path.Combine(d.TempPath, "setup.ran")) == "/SILENT"; } catch { return false; } }));
            // A completed handover to the launcher records the update time in the settings.
            Assert.True(s.LastUpdate > DateTime.Now.AddMinutes(-1));
        }

        // "remind me later", answered again to the reminder, sets the next reminder
        [Fact]
        public void Manager_RemindMeLater_AsksAgainEachTime()
        {
            UpgradeDownloadManagerSettings s = new UpgradeDownloadManagerSettings { DownloadingUpdateMode = E_DownloadingUpdateMode.AskBeforeDownload, RemindMeLaterTime = 100 };
            UpgradeDownloadManager m = new UpgradeDownloadManager(s, NewDownloader(PutInfoFile(false)));
            int asked = 0;
            // asked is incremented before the comparison: replies 1 and 2 are RemindMeLater and
            // reply 3 is Undo, so the wait ends on the third question.
            m.Request += (o, e) => e.Reply = ++asked < 3 ? E_UpdateRequestReply.RemindMeLater : E_UpdateRequestReply.Undo;
            m.CheckForUpdate(true);
            Assert.True(WaitFor(() => asked == 3));
        }

        [Fact]
        public void ProgressForm_Opens_AndDrivesTheCheck()
        {
            UpgradeDownloader d = NewDownloader(PutInfoFile(false));
            // The installed version matches the offered 1.2.0, so the check driven by the form
            // ends up to date.
            d.CurrentFileVersion = new FileVersion { MajorPart = 1, MinorPart = 2 };
            UpgradeDownloadManagerSettings s = new UpgradeDownloadManagerSettings();
            UpgradeDownloadManager m = new UpgradeDownloadManager(s, d);
            // Single() fails unless exactly one progress form is open.
            m.ShowProgressForm();
            frmProgress f = Application.OpenForms.OfType<frmProgress>().Single();
            try
            {
                Assert.True(f.Visible);
                Control status = f.Controls.Find("lblStatus", false)[0];
                // The label shows the status name followed by the offered version.
                Assert.True(WaitFor(() => status.Text == E_DownloadUpdateStatus.UpToDate.ToString() + " 1.2.0"));
                Assert.True(s.LastCheck > DateTime.Now.AddMinutes(-1));
            }
            finally
            {
                // Closing in finally keeps a failed assertion from leaving the form open for later
                // tests; a form opened without ShowDialog is disposed when it is closed, as the
                // next line checks.
                f.Close();
            }
            Assert.True(f.IsDisposed);
        }
    }
}
