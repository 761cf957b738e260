/*
 * Each test runs one scenario of DravoVoScenarios in a fresh mono process rooted in its own
 * temporary folder. Run compiles a tiny driver executable with CodeDOM. The driver loads
 * HERO.Tests by name, invokes the named scenario with the root folder, always calls Finish, and
 * exits 1 if the scenario threw. Within that process a scenario builds a new machine (data
 * folders, INI files, registry values), starts TintWiseStarter as Program.Main does, and drives it
 * through its tray menu and modal forms. It reaches them with WinForms timers that tick inside the
 * modal loops, reflection into private members, and files placed in TWITmp by rename. Static
 * fields hold the one starter and FTP server of that process so that Finish can shut them down.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DravoVo;
using HERO_License;
using HERO_License.SoftwareLicenses;
using HERO_UpgradeUtilities;
using Microsoft.Win32;
using SelbeBex.Statics;
using Xunit;
using static HERO.Tests.HERO_UpgradeUtilitiesTests;

namespace HERO.Tests
{
    /// <summary>
    /// The TintWise Starter as Program.Main creates it, each job in a process of its own (a new machine): the starter runs
    /// HERO_CheckSaetBoards.exe from Application.StartupPath, which under the test host is the SDK's folder, so a small
    /// driver in a temporary folder (beside a copy of the checker) runs the scenario on its main thread; the registry of
    /// that process (MONO_REGISTRY_PATH, HOME) and the data folder are in the temporary folder too.
    /// </summary>
    public class DravoVoTests : IDisposable
    {
        /// <summary>
        /// The test assembly's folder. It is both the working directory and MONO_PATH of the child,
        /// so the driver's Assembly.Load("HERO.Tests") and the starter's own assemblies resolve
        /// from here.
        /// </summary>
        static readonly string Bin = Path.GetDirectoryName(typeof(DravoVoTests).Assembly.Location);
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own root: a new machine
        /// with its own registry, data and driver folder.
        /// </summary>
        readonly string _Root = Path.Combine(Path.GetTempPath(), "hero005_" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Exit.cmd is written into TWITmp and 300 ms pass before the whole root is deleted. Both
        /// steps swallow errors, so a root that was never made does not throw from Dispose.
        /// </summary>
        public void Dispose()
        {
            try { File.WriteAllText(Path.Combine(_Root, "Data", "TWITmp", "Exit.cmd"), ""); Thread.Sleep(300); } catch { }
            try { Directory.Delete(_Root, true); } catch { }
        }

        void Run(string pScenario, params string[] pEnvironment)
        {
            string driverDir = Directory.CreateDirectory(Path.Combine(_Root, "driver")).FullName;
            File.Copy(Path.Combine(Bin, "HERO_CheckSaetBoards.exe"), Path.Combine(driverDir, "HERO_CheckSaetBoards.exe"));
            // In the driver's Main, a[0] names the scenario method and a[1] is the root. Invoke
            // wraps a scenario's exception, so the inner one is printed. Environment.Exit ends the
            // process even if foreground threads are still running.
            CompilerResults cr = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(
                new CompilerParameters { GenerateExecutable = true, OutputAssembly = Path.Combine(driverDir, "Scenario.exe") },
                "class Driver { [System.STAThread] static int Main(string[] a) { System.Type t = System.Reflection.Assembly.Load(\"HERO.Tests\")" +
                ".GetType(\"HERO.Tests.DravoVoScenarios\"); int r = 0; try { t.GetMethod(a[0]).Invoke(null, new object[] { a[1] }); }" +
                " catch (System.Exception e) { System.Console.Error.WriteLine(e.InnerException ?? e); r = 1; }" +
                " t.GetMethod(\"Finish\").Invoke(null, null); System.Environment.Exit(r); return r; } }");
            // A driver that fails to compile stops the test here, before any process starts.
            Assert.False(cr.Errors.HasErrors);
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + Path.Combine(driverDir, "Scenario.exe") + "\" " + pScenario + " \"" + _Root + "\"")
            { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true, WorkingDirectory = Bin };
            // MONO_PATH lets the driver and the code it loads find HERO.Tests and the program's
            // assemblies in Bin.
            psi.EnvironmentVariables["MONO_PATH"] = Bin;
            // Mono keeps its machine registry under MONO_REGISTRY_PATH and its user registry under
            // HOME, so the registry writes of NewMachine and the scenarios stay inside this root.
            psi.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(_Root, "machine");
            psi.EnvironmentVariables["HOME"] = Path.Combine(_Root, "home");
            psi.EnvironmentVariables["HERO_TINTWISE_LOADMS"] = "300";
            // Extra variables come as name/value pairs, and a trailing name without a value is
            // ignored. For example, BoardChecker passes four strings, which set two variables.
            for (int i = 0; i + 1 < pEnvironment.Length; i += 2) { psi.EnvironmentVariables[pEnvironment[i]] = pEnvironment[i + 1]; }
            using (Process p = Process.Start(psi))
            {
                // Both pipes are drained asynchronously before the wait, so a child that fills one
                // of them cannot stall while the test waits for it to exit.
                System.Threading.Tasks.Task<string> err = p.StandardError.ReadToEndAsync();
                System.Threading.Tasks.Task<string> output = p.StandardOutput.ReadToEndAsync();
                // After 90 s the child is killed. The message then says "hung" instead of "failed"
                // and appends stderr and stdout, which end once the process is gone.
                bool ended = p.WaitForExit(90000);
                if (!ended) { p.Kill(); }
                Assert.True(ended && p.ExitCode == 0, pScenario + (ended ? " failed: " : " hung: ") + err.Result + output.Result);
            }
        }

        /// <summary>
        /// Each string given to Run must name a public static method of DravoVoScenarios that takes
        /// the root string. The driver finds it with GetMethod, so a mismatched name fails only
        /// when the child runs.
        /// </summary>
        [Fact] public void Start_ShowsTheTrayMenu_AndRunsOrRefusesTheInstanceAsTheLicenceGateSays() { Run("StartRefusesTheTrialInstance"); }
        [Fact] public void LicenceForm_ShowsTheRequestCode_AndRefusesAMadeUpActivationCode() { Run("LicenceForm"); }
        [Fact] public void Settings_AreSaved_AndLoadedByTheNextStart() { Run("Settings"); }
        [Fact] public void UnknownDispenser_AsksTheDispenserInformation_AndWritesTheMachineType() { Run("DispenserInfo"); }
        [Fact] public void DatabaseUpdate_SettingsAndCheckThroughTheTray_ReachTheUpdateServer() { Run("DatabaseUpdate"); }
        [Fact] public void LoginAndLicenseFiles_FromTheMainProgram_ChangeTheMenuAndOpenTheLicenceForm() { Run("LoginAndLicenseFiles"); }
        [Fact] public void UploadThread_DeliversTheLogPeriodToTheFtpServer() { Run("Upload"); }
        [Fact] public void BoardCheckerExitCodeOne_RunsTheFixAndTheStarterGoesOn()
        {
            // Both variables are inherited by the child and by the checker it runs. The
            // BoardChecker scenario reads the same log variable to count the checker's runs.
            Run("BoardChecker", "HERO_CHECKSAETBOARDS_EXIT", "1", "HERO_CHECKSAETBOARDS_LOG", Path.Combine(_Root, "checker.log"));
        }
    }

    /// <summary>The jobs, each run by DravoVoTests in a process of its own on a new machine below pRoot.</summary>
    public static class DravoVoScenarios
    {
        /// <summary>
        /// StartRefusesTheTrialInstance writes value "g" = "20" under this current-user key, and
        /// the starter then reports a trial with 20 days left.
        /// </summary>
        const string MidaVia = @"Software\VB and VBA Program Settings\ArchiSettings\MidaVia";
        static readonly string Bin = Path.GetDirectoryName(typeof(DravoVoScenarios).Assembly.Location);
        /// <summary>
        /// Static because each process runs a single scenario; Finish reads these fields after the
        /// scenario has returned or thrown.
        /// </summary>
        static string _Root, _Data;
        /// <summary>
        /// Start replaces this field on every call, so Tray, Item and Finish always act on the last
        /// starter made.
        /// </summary>
        static TintWiseStarter _Starter;
        static FtpServer _Ftp;

        /// <summary>a new machine: data folder, registry values of HEROPath, the main program's stand-in</summary>
        static void NewMachine(string pRoot)
        {
            _Root = pRoot;
            _Data = Path.Combine(_Root, "Data");
            Directory.CreateDirectory(Path.Combine(_Data, "Translation"));
            Directory.CreateDirectory(Path.Combine(_Data, "TWITmp"));
            Directory.CreateDirectory(Path.Combine(_Data, "MAIN", "AppData"));
            Directory.CreateDirectory(Path.Combine(_Data, "Driver", "ARCHI", "Settings"));
            // A tab-separated table with a header row and one row for en-GB.
            File.WriteAllText(Path.Combine(_Data, "Translation", "TintWiseLanguageCodes.txt"),
                "Name\tNativeName\tEnglishName\tDisplayName\tTintWiseName\nen-GB\tEnglish\tEnglish\tEnglish\tEnglish\n");
            File.WriteAllText(HEROPathIni, "[Settings]\r\nLanguage=English\r\neMachineType=0\r\n");   // an Archimede
            // Opened under the machine registry kept in the root. PData points the program at the
            // data folder, and TintWiseInstance at HERO_TintWise.exe in Bin.
            using (RegistryKey k = Registry.LocalMachine.CreateSubKey(@"Software\HERO_SW\Path"))
            {
                k.SetValue("PData", _Data);
                k.SetValue("TintWiseInstance", Path.Combine(Bin, "HERO_TintWise.exe"));
                k.Flush();   // Mono writes its registry files later: the main program reads them
            }
        }

        /// <summary>
        /// Runs after every scenario, including a failed one. ExitProgram is private, so it is
        /// invoked through reflection, and only if the starter is not already shutting down. If
        /// NewMachine never ran, _Data is null and Path.Combine throws; that error is swallowed
        /// like the others.
        /// </summary>
        public static void Finish()
        {
            try { if (_Starter != null && !_Starter._ShuttingDown) { typeof(TintWiseStarter).GetMethod("ExitProgram", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_Starter, null); } } catch { }
            try { File.WriteAllText(Path.Combine(_Data, "TWITmp", "Exit.cmd"), ""); } catch { }
            if (_Ftp != null) { _Ftp.Dispose(); }
        }

        static string HEROPathIni { get { return Path.Combine(_Data, "MAIN", "AppData", "NIT_Config.ini"); } }
        static string DispenserLog { get { return Path.Combine(_Data, "Driver", "ARCHI", "Local", "Log", "Dispenser.log"); } }

        /// <summary>as Program.Main: the translater, then the starter</summary>
        static TintWiseStarter Start(params string[] args)
        {
            // The translater is set before the starter is made, in the same order as Program.Main.
            Program._Translater = new HERO_Translater.TranslaterDrv();
            _Starter = new TintWiseStarter(args);
            return _Starter;
        }

        static Menu.MenuItemCollection Tray
        {
            // _Icon is a private NotifyIcon. Its context menu's items are the tray entries that
            // the scenarios click.
            get { return ((NotifyIcon)typeof(TintWiseStarter).GetField("_Icon", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_Starter)).ContextMenu.MenuItems; }
        }

        /// <summary>
        /// Single fails the scenario if no tray item, or more than one, has this text.
        /// </summary>
        static MenuItem Item(string pText) { return Tray.Cast<MenuItem>().Single(m => m.Text == pText); }

        /// <summary>clicks pItem; while its handler waits on a modal form, pOnForm acts on the first open form of type T</summary>
        static void ClickWithForm<T>(MenuItem pItem, Action<T> pOnForm) where T : Form
        {
            // PerformClick blocks while the handler shows a modal form. The timer ticks inside
            // that modal loop, acts on the form once (done), and closes it if it is still visible,
            // so the click returns. An exception from pOnForm is kept and rethrown after the click
            // returns.
            Exception error = null;
            bool done = false;
            using (System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 200 })
            {
                t.Tick += (s, e) =>
                {
                    T f = Application.OpenForms.OfType<T>().FirstOrDefault();
                    if (f == null || done) { return; }
                    done = true;
                    try { pOnForm(f); } catch (Exception ex) { error = ex; }
                    if (f.Visible) { f.Close(); }
                };
                t.Start();
                pItem.PerformClick();
            }
            // done stays false if no form of type T appeared before the click's handler returned.
            Assert.True(done, typeof(T).Name + " was not shown");
            if (error != null) { throw error; }
        }

        /// <summary>answers the message boxes of Mono's WinForms by their button text</summary>
        static System.Windows.Forms.Timer AnswerMessageBoxes(string pButton)
        {
            // Mono's message box is matched by the type name "MessageBoxForm" and its buttons by
            // their text with the mnemonic "&" removed. The caller disposes the returned timer
            // with using, which ends the answering.
            System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 200 };
            t.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    foreach (Control b in f.Controls) { if (b is Button && b.Text.Replace("&", "") == pButton) { ((Button)b).PerformClick(); } }
                }
            };
            t.Start();
            return t;
        }

        /// <summary>
        /// The text appears under its final name in a single step, so a watcher of pFile never sees
        /// it half-written; "\r\n" is added at its end.
        /// </summary>
        static void WriteByRename(string pFile, string pText)
        {
            File.WriteAllText(pFile + ".tmp", pText + "\r\n");
            rename(pFile + ".tmp", pFile);   // as the main program does (Mono's File.Move links and deletes)
        }

        /// <summary>
        /// libc's rename replaces an existing target in one step, which WriteByRename relies on
        /// when login.dat is written again.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("libc")]
        static extern int rename(string pOldPath, string pNewPath);

        /// <summary>the FTP server (python3-pyftpdlib) on 127.0.0.1 serving pDir; returns its URL</summary>
        static string StartFtp(string pDir)
        {
            // Kept in _Ftp so that Finish disposes the server and DatabaseUpdate can print its log
            // on failure.
            _Ftp = new FtpServer(pDir);
            return _Ftp.Url;
        }

        // a legacy MidaVia trial with 20 days left is taken over
        public static void StartRefusesTheTrialInstance(string pRoot)
        {
            NewMachine(pRoot);
            Registry.SetValue(@"HKEY_CURRENT_USER\" + MidaVia, "g", "20");
            TintWiseStarter s = Start();
            Assert.False(s._ShuttingDown);
            // The expected order of the tray items, where "-" entries are separators.
            Assert.Equal(new[] { "TintWise", "-", "Software Update", "Database Update", "-", "License..." }, Tray.Cast<MenuItem>().Select(m => m.Text));
            LicensedProcessManager instance = s.Instances.Single();
            Assert.Equal(E_SoftwareLicenseType.Trial, instance.License.LicenseType);
            Assert.Equal(20, instance.License.TrialDaysLeft);
            // A trial that may not start is never started: IsRunning must equal CanStart, and
            // Status stays None.
            Assert.False(instance.CanStart());
            Assert.Equal(instance.CanStart(), instance.IsRunning);
            Assert.Equal(HERO_ProcessManager.E_ProcessStatus.None, instance.Status);
            // The missing TintWise log shows that the main program was never launched.
            Assert.False(File.Exists(Path.Combine(_Data, "TWITmp", "HERO_TintWise.log")));
            Assert.Contains(File.ReadAllLines(DispenserLog), l => l.Contains("ShowLicenseBaloon") && l.Contains("The license will expire in 20 days"));
            // the tray item asks again: refused again
            Item("TintWise").PerformClick();
            Assert.False(instance.IsRunning);
        }

        public static void LicenceForm(string pRoot)
        {
            NewMachine(pRoot);
            TintWiseStarter s = Start();
            TintWisePosLicense license = s.Instances[0].License;
            string shown = null, result = null;
            // ClickWithForm<Form> takes the first open form of any type, so the form's Name is
            // asserted before its controls are used.
            ClickWithForm<Form>(Item("License..."), f =>
            {
                Assert.Equal("frmLicense", f.Name);
                shown = f.Controls["txtRequestCode0"].Text;
                // A made-up activation code of 32 hex characters. The scenario expects the form to
                // reject it.
                f.Controls["txtActivationCode0"].Text = "0123456789ABCDEF0123456789ABCDEF";
                ((Button)f.Controls["btnRegister0"]).PerformClick();
                result = f.Controls["lblResult"].Text;
                ((Button)f.Controls["btnOk"]).PerformClick();
            });
            // The request code shown is the licence's RequestCode bytes as a string, read before
            // Register is clicked.
            Assert.Equal(Common.GetStringFromByteArray(license.RequestCode), shown);
            Assert.Equal("The activation code is not valid", result);
            Assert.Equal(E_SoftwareLicenseType.Trial, license.LicenseType);
            // A refused code leaves the licence a trial and asks for no restart.
            Assert.False(s.Settings.Instances[0].RestartNeeded);
            Assert.Contains(File.ReadAllLines(DispenserLog), l => l.Contains("Register") && l.Contains("Refused"));
        }

        public static void Settings(string pRoot)
        {
            NewMachine(pRoot);
            TintWiseStarter s = Start();
            s.Settings.ShopName = "Colorificio";
            s.Settings.StartUpOption = E_StartUpOption.Nothing;
            s.Settings.Instances[0].StoredDescription = "Banco 1";
            s.Settings.Instances[0].Matricola = 4711;
            // Save writes StarterSettings.xml and one file per instance under Data/Starter, as the
            // next two asserts check.
            Assert.True(s.Settings.Save());
            Assert.True(File.Exists(Path.Combine(_Data, "Starter", "StarterSettings.xml")));
            Assert.True(File.Exists(Path.Combine(_Data, "Starter", "Instances", "Instance1.xml")));

            // A second starter in the same process reads what the first one saved. Its first tray
            // item shows the stored description instead of "TintWise".
            TintWiseStarter again = Start();
            Assert.Equal("Colorificio", again.Settings.ShopName);
            Assert.Equal(E_StartUpOption.Nothing, again.Settings.StartUpOption);
            Assert.Equal(4711, again.Settings.Instances[0].Matricola);
            Assert.Equal("Banco 1", Tray[0].Text);
        }

        // family unknown (no machine type in NIT_Config.ini): boards read (none here), then the dispenser form
        public static void DispenserInfo(string pRoot)
        {
            NewMachine(pRoot);
            // Rewritten without eMachineType, so the dispenser family is unknown at start.
            File.WriteAllText(HEROPathIni, "[Settings]\r\nLanguage=English\r\n");
            // one SAET board on USB (006's stand-in) with its licence area: 24 canisters, dispenser type 5, serial 12345678
            HERO_MPUSBDrv.PumpBoard board = new HERO_MPUSBDrv.PumpBoard(0) { FirmwareVersion = 2, FirmwareRelease = 3 };
            byte[] area = new byte[10] { 24, 5, 0, 0, 0, 0, 0, 0, 0, 0 };
            // Bytes 2–9 of the 10-byte area take the eight ASCII digits, leaving area = 24, 5,
            // '1'…'8', which is written at byte 328.
            System.Text.Encoding.ASCII.GetBytes("12345678").CopyTo(area, 2);
            board.WriteBytes(328, area);
            HERO_MPUSBDrv.PumpBoard.Usb.Add(board);
            int shownMatricola = 0;
            // frmDispenserInfo is shown modally inside Start, so this timer ticks in that modal
            // loop. It stops at the first sight of the form, so the matricola is read and OK is
            // clicked only once.
            using (System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 200 })
            {
                t.Tick += (o, e) =>
                {
                    frmDispenserInfo f = Application.OpenForms.OfType<frmDispenserInfo>().FirstOrDefault();
                    if (f == null) { return; }
                    t.Stop();
                    shownMatricola = (int)((NumericUpDown)f.Controls["nudMatricola"]).Value;
                    ((Button)f.Controls["btnOk"]).PerformClick();
                };
                t.Start();
                Start();
            }
            Assert.False(_Starter._ShuttingDown);
            InstanceSettings instance = _Starter.Settings.Instances[0];
            Assert.Equal(12345678, shownMatricola);
            Assert.Equal(E_TintWisePosSubID.PROF_NMPI100, instance.DispenserType);
            Assert.Equal(24, instance.DispenserCanisters);
            Assert.Equal(DravoVo.E_TintWiseDispenserFamily.Archimede, instance.DispenserFamily);
            // After the form, eMachineType is written back as "0", the same value NewMachine wrote
            // for an Archimede.
            Assert.Equal("0", INIFile.ReadINIValue(HEROPathIni, "Settings", "eMachineType", ""));
            Assert.Equal("24", INIFile.ReadINIValue(HEROPath.TintWiseARCHIDriverINIConfigurationPath, "Parameters", "NumberOfCircuits", ""));
            Assert.Equal("0", INIFile.ReadINIValue(HEROPath.TintWiseARCHIDriverINIConfigurationPath, "Parameters", "IsEureka", ""));
            Assert.Contains("OpenDispenserInfoPage", File.ReadAllText(DispenserLog));
        }

        /// <summary>the tinting database TestDB with its update information (UpdateData/Update.xml) on the server pUrl</summary>
        static void MakeDatabaseWithUpdateInfo(string pUrl)
        {
            // The UpdateData folder is made first, and its Parent is the TestDB folder that holds
            // the empty main.mdb.
            string db = Directory.CreateDirectory(Path.Combine(_Data, "DB", "TestDB", "UpdateData")).Parent.FullName;
            File.WriteAllText(Path.Combine(db, "main.mdb"), "");
            File.WriteAllText(Path.Combine(_Data, "DB", "HDB.ini"), "[Path]\r\nCount=1\r\n");
            // HDB.ini declares one database, and NIT_AVDB.ini selects DB1, named TestDB.
            File.WriteAllText(Path.Combine(_Data, "DB", "NIT_AVDB.ini"), "[General]\r\nSelectedIndex=1\r\n[DB1]\r\nDBName=TestDB\r\n");
            UpgradeDownloader info = new UpgradeDownloader { XmlPath = Path.Combine(db, "UpdateData"), InfoFileName = "Info.ini", SectionName = "HERO_DB" };
            info.InfoWFM.WebAddress = pUrl;
            info.InfoWFM.UserName = FtpServer.User;
            info.InfoWFM.Password = FtpServer.Password;
            Assert.True(info.Save());
        }

        // Database Update ▸ Settings, then Check now against the update server (login as customer administrator)
        public static void DatabaseUpdate(string pRoot)
        {
            NewMachine(pRoot);
            string ftp = Directory.CreateDirectory(Path.Combine(_Root, "ftp")).FullName;
            string url = StartFtp(ftp);
            // Info.ini on the server root gives Major=1, Minor=2, Private=0; the check has to
            // yield version "1.2.0".
            File.WriteAllText(Path.Combine(ftp, "Info.ini"), "[HERO_DB]\r\nMajor=1\r\nMinor=2\r\nPrivate=0\r\nIsCrypted=0\r\nWebAddress=" + url +
                "\r\nUserName=" + FtpServer.User + "\r\nPassword=" + FtpServer.Password + "\r\nFileName=update.zip\r\nSetupFileName=setup.exe\r\nIsUpdateZipped=1\r\nUserPassword=\r\nUpdateInformationCount=1\r\nUpdateInformation_0=New colours\r\n");
            MakeDatabaseWithUpdateInfo(url);

            TintWiseStarter s = Start();
            // Before any login.dat exists, the Database Update item is hidden.
            Assert.False(Item("Database Update").Visible);
            WriteByRename(Path.Combine(_Data, "TWITmp", "login.dat"), "1");
            Assert.True(WaitFor(() => Item("Database Update").Visible));
            // MenuItems[1] of Database Update is its Settings entry; enabling the update there
            // must save UpdateEnable in Instance1.xml.
            ClickWithForm<frmUpdateSettings>(Item("Database Update").MenuItems[1], f =>
            {
                ((CheckBox)f.Controls["chkUpdateEnable"]).Checked = true;
                ((Button)f.Controls["btnOk"]).PerformClick();
            });
            Assert.True(s.Settings.Instances[0].UpdateEnable);
            Assert.Contains("<UpdateEnable>true</UpdateEnable>", File.ReadAllText(Path.Combine(_Data, "Starter", "Instances", "Instance1.xml")));

            // the update managers are made at start: start again, log in, Check now
            s = Start();
            WriteByRename(Path.Combine(_Data, "TWITmp", "login.dat"), "1");
            // MenuItems[0] is Check now, which becomes enabled only after the new login is seen.
            MenuItem checkNow = Item("Database Update").MenuItems[0];
            Assert.True(WaitFor(() => checkNow.Enabled));
            // Every message box shown during the check is answered "No"; disposing the timer at
            // the end of the block stops the answering.
            using (AnswerMessageBoxes("No"))
            {
                checkNow.PerformClick();
                Assert.True(WaitFor(() => Application.OpenForms.OfType<frmProgress>().Any()));
                UpgradeDownloader downloader = s.Settings.Instances[0].UpdateInfo;
                // The check counts as done once LastCheck falls within the last minute.
                Func<bool> isChecked = () => s.Settings.Instances[0].UpdateSettings.LastCheck > DateTime.Now.AddMinutes(-1);
                // If the first check has not finished within WaitFor and the status is still
                // Unknown, the Check button of the progress form is pressed once.
                if (!WaitFor(isChecked) && downloader.UpdateStatus == E_DownloadUpdateStatus.Unknown)
                {   // a check that failed on the way is asked again from the progress form, as the user would
                    Application.OpenForms.OfType<frmProgress>().Single().Controls.OfType<Button>().Single(b => b.Text == "Check").PerformClick();
                }
                Assert.True(WaitFor(isChecked), downloader.UpdateStatus + ", the update server's log:\n" + _Ftp.Log);
                Assert.Equal("1.2.0", downloader.UpdateFileVersion.ToString());
                Assert.Equal("New colours", downloader.GetUpdateInformationString());
            }
            // Software Update ▸ Settings ▸ Import: the starter takes an update information file and keeps it
            string import = Directory.CreateDirectory(Path.Combine(_Root, "import")).FullName;
            // An update information file with section HERO_TintWise_POS is saved in the import
            // folder as Update.xml, then imported through the settings.
            Assert.True(new UpgradeDownloader { XmlPath = import, SectionName = "HERO_TintWise_POS" }.Save());
            Assert.True(s.Settings.GetUpdateInfoFromFile(Path.Combine(import, "Update.xml")));
            Assert.True(s.Settings.IsStandardHEROSoftwareUpdate);
        }

        // login.dat gives the menu rights, license.dat opens the licence form
        public static void LoginAndLicenseFiles(string pRoot)
        {
            NewMachine(pRoot);
            // The database gets update information that points at a local port where the scenario
            // starts no server.
            MakeDatabaseWithUpdateInfo("ftp://127.0.0.1:1");
            TintWiseStarter s = Start();
            string tmp = Path.Combine(_Data, "TWITmp");
            Assert.False(Item("Database Update").Visible);
            WriteByRename(Path.Combine(tmp, "login.dat"), "0");
            // login.dat "0" must give HEROLogin with Database Update shown, and "7" below must
            // give Other with the item hidden.
            Assert.True(WaitFor(() => s.LoginType == TintWiseStarter.E_LoginType.HEROLogin && Item("Database Update").Visible));
            File.Delete(Path.Combine(tmp, "login.dat"));
            WriteByRename(Path.Combine(tmp, "login.dat"), "7");
            Assert.True(WaitFor(() => s.LoginType == TintWiseStarter.E_LoginType.Other && !Item("Database Update").Visible));

            WriteByRename(Path.Combine(tmp, "license.dat"), "1");
            Assert.True(WaitFor(() => Application.OpenForms.Cast<Form>().Any(f => f.Name == "frmLicense")));
            // The starter removes license.dat once it has opened the licence form.
            Assert.False(File.Exists(Path.Combine(tmp, "license.dat")));
            Form form = Application.OpenForms.Cast<Form>().First(f => f.Name == "frmLicense");
            // Close is posted to the form's message loop instead of being called from this code;
            // the wait below checks that the form is gone.
            form.BeginInvoke((Action)form.Close);
            Assert.True(WaitFor(() => !Application.OpenForms.Cast<Form>().Any(f => f.Name == "frmLicense")));
        }

        // the upload thread sends the new log period of the instance to the FTP server
        public static void Upload(string pRoot)
        {
            NewMachine(pRoot);
            string ftp = Directory.CreateDirectory(Path.Combine(_Root, "ftp")).FullName;
            string url = StartFtp(ftp);
            // The instance settings are saved before the starter starts, so it reads UploadEnable
            // and the server's address.
            StarterSettings settings = new StarterSettings(true);
            settings.Instances[0].UploadEnable = true;
            settings.Instances[0].LogUploaderSettings = LogTintWiseProcessingSettingsFor(url);
            Assert.True(settings.Save());
            // The row is logged on the driver log before the start, so the upload thread finds it
            // in the period it sends.
            settings.Instances[0].LogRegistrationEventOnDriverLog("Test", "Period", "row to upload");

            TintWiseStarter s = Start();
            Assert.True(s.IsUploading());
            // The upload may take up to 30 s; any .txt file at any depth of the server folder
            // counts.
            Assert.True(WaitFor(() => Directory.GetFiles(ftp, "*.txt", SearchOption.AllDirectories).Length > 0, 30000));
            Assert.Contains(Directory.GetFiles(ftp, "*.txt", SearchOption.AllDirectories), f => File.ReadAllText(f).Contains("row to upload"));
        }

        static EvsaBex.LogTintWiseProcessingSettings LogTintWiseProcessingSettingsFor(string pUrl)
        {
            EvsaBex.LogTintWiseProcessingSettings l = new EvsaBex.LogTintWiseProcessingSettings();
            l.WebAddress = pUrl;
            l.UserName = FtpServer.User;
            l.Password = FtpServer.Password;
            return l;
        }

        // the board checker answers 1 (a USB problem): as administrator it runs again with \F at once
        public static void BoardChecker(string pRoot)
        {
            NewMachine(pRoot);
            // The same log path that Run gave the child through its environment, where each run of
            // the checker writes one line.
            string log = Environment.GetEnvironmentVariable("HERO_CHECKSAETBOARDS_LOG");
            using (AnswerMessageBoxes("Yes"))   // asked only when not an administrator
            {
                Start();
            }
            Assert.False(_Starter._ShuttingDown);
            string[] runs = File.ReadAllLines(log);
            // Exactly two runs: the first exits 1, as the environment says, and the run with \F
            // follows it.
            Assert.Equal(2, runs.Length);
            Assert.Equal("run ", runs[0]);
            Assert.EndsWith("F", runs[1]);   // \F (Mono's shell start leaves F)
        }
    }
}
