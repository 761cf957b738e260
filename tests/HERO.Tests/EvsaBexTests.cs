/*
 * Exercises the log library end to end: dispenser log rows are formatted to text and parsed back,
 * cut into period files, uploaded and synchronized through an FtpServer on temporary folders,
 * aggregated by the statistics and maintenance queries, exported to CSV, and stored as settings
 * with encrypted passwords. Every test builds its own folder under the temp path with NewDir and
 * writes real log lines through WriteLog. Those lines come from the library's own formatter, so
 * the tests depend on formatting and parsing agreeing with each other. All row dates are offsets
 * from the fixed instant T, which keeps the expected period file names and CSV values fixed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using EvsaBex;
using Xunit;

namespace HERO.Tests
{
    public class EvsaBexTests
    {
        /// <summary>
        /// Fixed base instant at 10:00 for every row date. Period file names are built from row
        /// dates, so a fixed time keeps names such as "240305100000..." predictable.
        /// </summary>
        static readonly DateTime T = new DateTime(2024, 3, 5, 10, 0, 0);

        static string NewDir()
        {
            // A random file name makes each test's folder unique, so tests can run in parallel
            // without sharing log or server files.
            string dir = Path.Combine(Path.GetTempPath(), "evsabex_" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        static string Line(LogRowBase pRow)
        {
            // Calls CalculateLogRow, then returns OnFileRow as the row's log line. WriteLog and
            // the round-trip test both take their text from here.
            pRow.CalculateLogRow();
            return pRow.OnFileRow;
        }

        /// <summary>Appends the rows, formatted by the library, to a log file (as the ARCHI driver does).</summary>
        static void WriteLog(string pPath, params LogRowBase[] pRows)
        {
            // Creates the parent folder first, because several tests write into subfolders such as
            // "Log" or "Shop 1" that do not exist yet.
            Directory.CreateDirectory(Path.GetDirectoryName(pPath));
            File.AppendAllLines(pPath, pRows.Select(Line));
        }

        /// <summary>
        /// Builds a formula from flat triples of code, millilitres and grams; for example F("P1",
        /// 10, 12) gives one component P1 with QtyMl 10 and QtyG 12. No arguments give an empty
        /// formula, which is how base-only jobs are written. A count that is not a multiple of
        /// three throws when it indexes past the end.
        /// </summary>
        static Formula F(params object[] pCodeMlG)
        {
            Formula f = new Formula();
            for (int i = 0; i < pCodeMlG.Length; i += 3)
            {
                f.Add(new FormulaComponent { Code = (string)pCodeMlG[i], QtyMl = Convert.ToDouble(pCodeMlG[i + 1]), QtyG = Convert.ToDouble(pCodeMlG[i + 2]) });
            }
            return f;
        }

        static LogRowDispenserStartFormula Start(DateTime pDate, string pSF, string pKey, string pBase, double pBaseMl, params object[] pFormula)
        {
            // Fills the base and can fields from pBaseMl alone: BaseG is pBaseMl times 1.2 and
            // CanCode is "C" plus the volume (1000 gives "C1000"). The comma-separated pSF becomes
            // the list of SF levels, so "SF1,SF2" gives two levels.
            return new LogRowDispenserStartFormula
            {
                Date = pDate, Family = E_TWLogFamily.Dispenser, Type = E_TWLogType.StartFormula,
                SFLevels = pSF.Split(',').ToList(), Keys = new List<string> { pKey },
                BaseCode = pBase, BaseMl = pBaseMl, BaseG = pBaseMl * 1.2, CanCode = "C" + pBaseMl, CanMl = pBaseMl, NCans = 1, Formula = F(pFormula)
            };
        }

        static LogRowDispenserDispensed Dispensed(DateTime pDate, params object[] pFormula)
        {
            // Each Dispensed row reports one can of one. The statistics below add the job's base
            // volume once per Dispensed row.
            return new LogRowDispenserDispensed { Date = pDate, Family = E_TWLogFamily.Dispenser, Type = E_TWLogType.Dispensed, NCan = 1, TotalCans = 1, DispensedFormula = F(pFormula) };
        }

        static LogRowDispenserEndFormula End(DateTime pDate)
        {
            return new LogRowDispenserEndFormula { Date = pDate, Family = E_TWLogFamily.Dispenser, Type = E_TWLogType.EndFormula };
        }

        static LogRowConnectionFamily Connected(DateTime pDate)
        {
            return new LogRowConnectionFamily { Date = pDate, Family = E_TWLogFamily.Connection, Type = E_TWLogType.Successful, Successful = true };
        }

        [Fact]
        public void RowsOfEveryFamilyFormatAndParseBack()
        {
            // One row of each kind, all dated T. The indices used after the loop depend on this
            // order: 3 is the purge, 4 the cap cleaning, 8 the start formula, 13 the calibration
            // and 15 the registration.
            LogRowBase[] rows =
            {
                new LogRowMainTintWiseStarted { Date = T, Family = E_TWLogFamily.Main, Type = E_TWLogType.TintWiseStarted, Version = "4.00-04" },
                new LogRowMainLogin { Date = T, Family = E_TWLogFamily.Main, Type = E_TWLogType.Login, Level = 2, LevelDescription = "Manager" },
                Connected(T),
                new LogRowMaintenancePurge { Date = T, Family = E_TWLogFamily.Maintenance, Type = E_TWLogType.Purge, MaintenanceResult = E_MaintenanceResult.Ok,
                    PurgeType = E_PurgeType.Specified, Circuits = new List<int> { 1, 3, 5 }, IsOnStartUp = true },
                new LogRowMaintenanceFamily { Date = T, Family = E_TWLogFamily.Maintenance, Type = E_TWLogType.CapCleaning, MaintenanceResult = E_MaintenanceResult.Successful },
                new LogRowDispenserSync { Date = T, Family = E_TWLogFamily.Dispenser, Type = E_TWLogType.Sync, SyncResult = E_DispenserSyncResult.CheckedWarning, TimeOff = TimeSpan.FromHours(1.5) },
                new LogRowDispenserPage { Date = T, Family = E_TWLogFamily.Dispenser, Type = E_TWLogType.Settings, Result = E_DispenserPageResult.Opened },
                new LogRowDispenserFillUp { Date = T, Family = E_TWLogFamily.Dispenser, Type = E_TWLogType.FillUp, FillUpType = E_FillUpType.Specified, CanisterNumber = 4, FillUpQuantity = 250.5 },
                Start(T, "SF1,SF2", "K1", "B1", 1000, "P1", 10, 12, "P2", 5, 6),
                Dispensed(T, "P1", 10, 12, "P2", 5, 6),
                new LogRowDispenserDispensingEvent { Date = T, Family = E_TWLogFamily.Dispenser, Type = E_TWLogType.DispensingAlarm, EventDescription = "Door open" },
                End(T),
                new LogRowDataChangedFamily { Date = T, Family = E_TWLogFamily.DataChanged, DataSource = "Setup", DataType = "Speed", DataValueFrom = "1", DataValueTo = "2" },
                new LogRowCalibrationFamily { Date = T, Family = E_TWLogFamily.Calibration, Canister = 3, Result = E_CalibrationResult.Done, SpecificWeight = 1.25,
                    CalibrationTypes = new List<string> { "t1", "t2" } },
                new LogRowBoardFamily { Date = T, Family = E_TWLogFamily.Board, DataType = "FW", DataValue = "1.2" },
                new LogRowRegistrationFamily { Date = T, Family = E_TWLogFamily.Registration, DataSource = "Starter", DataType = "License", DataAdditions = "Trial", DemoMode = true },
            };
            List<LogRowBase> parsed = new List<LogRowBase>();
            foreach (LogRowBase row in rows)
            {
                string line = Line(row);
                // ToCastedClass must turn the generic parse into the same concrete row type.
                // Formatting that result again must give the identical line, which checks that no
                // field is lost on the way through.
                LogRowBase back = new LogRowBase(line).ToCastedClass();
                Assert.IsType(row.GetType(), back);
                Assert.Equal(T, back.Date);
                Assert.Equal(line, Line(back));
                parsed.Add(back);
            }
            // Checks list, enum, nested formula and double fields after parsing, since an equal
            // formatted line alone would not show that those fields were read back into
            // properties.
            Assert.Equal(new[] { 1, 3, 5 }, ((LogRowMaintenancePurge)parsed[3]).Circuits);
            Assert.Equal(E_MaintenanceResult.Successful, ((LogRowMaintenanceFamily)parsed[4]).MaintenanceResult);
            LogRowDispenserStartFormula start = (LogRowDispenserStartFormula)parsed[8];
            Assert.Equal(new[] { "SF1", "SF2" }, start.SFLevels);
            Assert.Equal(6, start.Formula[1].QtyG);
            Assert.Equal(1.25, ((LogRowCalibrationFamily)parsed[13]).SpecificWeight);
            Assert.True(parsed[15].DemoMode);
            Assert.Equal("Trial", ((LogRowRegistrationFamily)parsed[15]).DataAdditions);
        }

        [Fact]
        public void LogFileFilteredByPeriodIsSavedUnderItsPeriodName()
        {
            string dir = NewDir(), src = Path.Combine(dir, "Dispenser.log"), outDir = Path.Combine(dir, "out");
            // Four rows: one the day before, T at 10:00, T plus 8h at 18:00, and one the day
            // after.
            WriteLog(src, Connected(T.AddDays(-1)), Connected(T), Connected(T.AddHours(8)), Connected(T.AddDays(1)));
            Directory.CreateDirectory(outDir);
            // The period runs from midnight to 23:00 of T's day, so only the 10:00 and 18:00 rows
            // fall inside it.
            LogPeriod day = new LogPeriod(T.Date, T.Date.AddHours(23));

            LogFile file = new LogFile(src, day);
            file.SaveLogFile(outDir);

            Assert.Equal(2, file.Rows.Count);
            // The saved name is the yyMMddHHmmss of the first kept row (10:00) followed by that of
            // the last kept row (18:00), not the period bounds.
            Assert.Equal("240305100000240305180000.txt", file.Period.LogFileName);
            List<LogPeriod> found = day.GetMatchedFileList(outDir);
            // GetMatchedFileList parses the period back out of the file name, so its EndDate is
            // the last row's time and not 23:00.
            Assert.Equal(T.AddHours(8), Assert.Single(found).EndDate);
            Assert.Equal(2, new LogFile(found[0].FileInformation.FullName).Rows.Count);
        }

        [Fact]
        public void ShopCutsNewRowsOfTheLogAndUploadsThemByFtp()
        {
            string dir = NewDir(), log = Path.Combine(dir, "Log", "Dispenser.log"), staging = Path.Combine(dir, "LogUpload1"), server = Path.Combine(dir, "server");
            Directory.CreateDirectory(server);
            // The shop's log holds one complete job from 10:00 to 10:02.
            WriteLog(log, Start(T, "SF1", "K1", "B1", 1000, "P1", 10, 12), Dispensed(T.AddMinutes(1), "P1", 10, 12), End(T.AddMinutes(2)));
            LogTintWiseProcessing shop = new LogTintWiseProcessing(log, staging);

            // The first call cuts every row present into a staging file named 100000 to 100200.
            // The second call, after two rows at 11:00 and 12:00 are appended, must cut only those
            // new rows, so the processing remembers how far into the log it has read.
            string first = shop.ProcessTintWiseLogFile();
            WriteLog(log, Connected(T.AddHours(1)), Connected(T.AddHours(2)));
            string second = shop.ProcessTintWiseLogFile();

            Assert.Equal("240305100000240305100200.txt", first);
            Assert.Equal("240305110000240305120000.txt", second);
            Assert.Equal(2, new LogFile(Path.Combine(staging, second)).Rows.Count);
            // Both cut files are waiting in the staging folder, so an upload is needed before the
            // FTP server starts.
            Assert.True(shop.NeedToUpload);
            using (FtpServer ftp = new FtpServer(server))
            {
                // The remote subfolder name is appended to the server URL, and the test expects
                // the files to land in the matching folder under the server root.
                shop.Settings.WebAddress = ftp.Url + "/A250_1234";
                shop.Settings.UserName = FtpServer.User;
                shop.Settings.Password = FtpServer.Password;
                Assert.True(shop.UploadFolder());
            }
            Assert.Equal(E_UploadFolderStatus.Ok, shop.Uploading.Status);
            Assert.Equal(new[] { first, second }, Directory.GetFiles(Path.Combine(server, "A250_1234")).Select(Path.GetFileName).OrderBy(n => n));
            // After a successful upload the staging folder is left empty.
            Assert.Empty(Directory.GetFiles(staging));
        }

        [Fact]
        public void OfficeSyncsTheCustomerFolderAndTheFilesLeaveTheServer()
        {
            string dir = NewDir(), server = Path.Combine(dir, "server"), local = Path.Combine(dir, "local");
            string name = "240305100000240305120000.txt";
            // The server side holds a customer folder "Shop 1" containing one period file with two
            // rows.
            WriteLog(Path.Combine(server, "Shop 1", name), Connected(T), Connected(T.AddHours(2)));
            LogCustomerList customers = new LogCustomerList(local);
            customers.AddCustomer(new LogCustomer("Shop 1"));

            bool ok;
            using (FtpServer ftp = new FtpServer(server))
            {
                // The result is kept in a local variable because the server must be disposed
                // before the assertions run.
                ok = customers.SynchronizeAll(ftp.Url, FtpServer.User, FtpServer.Password);
            }

            Assert.True(ok);
            Assert.Equal(E_SyncCustomerListStatus.Ok, customers.Synchronizing.Status);
            Assert.Equal(2, new LogFile(Path.Combine(local, "Shop 1", name)).Rows.Count);
            // Synchronizing copies the file into the local folder of the same customer name and
            // removes it from the server folder.
            Assert.Empty(Directory.GetFiles(Path.Combine(server, "Shop 1")));
        }

        /// <summary>Two period files of one customer: day 1 one job of two cans; day 2 a base-only job, a job with no
        /// EndFormula closed by the next StartFormula, and maintenance/connection/board rows.</summary>
        static string WriteTwoPeriodFiles(string pRoot)
        {
            // Period files are cut from a temporary Dispenser.log into the customer folder "Shop
            // 1". The query tests read that folder as one customer's data.
            string src = Path.Combine(pRoot, "Dispenser.log"), folder = Path.Combine(pRoot, "Shop 1");
            Directory.CreateDirectory(folder);
            DateTime d2 = T.AddDays(1);
            WriteLog(src, Start(T, "SF1,SF2", "K1", "B1", 1000, "P1", 10, 12), Dispensed(T.AddMinutes(1), "P1", 10, 12),
                Dispensed(T.AddMinutes(2), "P1", 10, 12), End(T.AddMinutes(3)));
            // A LogFile built without a period takes every row, so day one's whole job becomes one
            // period file.
            new LogFile(src).SaveLogFile(folder);
            // Deleting the source first makes the second period file hold only day-two rows;
            // WriteLog appends, so without this step day one's rows would be counted twice.
            File.Delete(src);
            WriteLog(src,
                Start(d2, "SF1,SF2", "K2", "B2", 500), Dispensed(d2.AddMinutes(1)), End(d2.AddMinutes(2)),
                Start(d2.AddMinutes(10), "SF3", "K1", "B1", 1000, "P2", 4, 5), Dispensed(d2.AddMinutes(11), "P2", 4, 5),
                Start(d2.AddMinutes(20), "SF3", "K1", "B1", 1000, "P1", 1, 2), Dispensed(d2.AddMinutes(21), "P1", 1, 2), End(d2.AddMinutes(22)),
                new LogRowMaintenancePurge { Date = d2.AddHours(1), Family = E_TWLogFamily.Maintenance, Type = E_TWLogType.Purge, MaintenanceResult = E_MaintenanceResult.Ok, PurgeType = E_PurgeType.All },
                new LogRowMaintenanceFamily { Date = d2.AddHours(2), Family = E_TWLogFamily.Maintenance, Type = E_TWLogType.CapCleaning, MaintenanceResult = E_MaintenanceResult.RequiredIgnored },
                Connected(d2.AddHours(3)),
                new LogRowBoardFamily { Date = d2.AddHours(4), Family = E_TWLogFamily.Board, DataType = "FW", DataValue = "1.2" });
            new LogFile(src).SaveLogFile(folder);
            return folder;
        }

        static T2 Run<T2>(T2 pQuery, string pFolder) where T2 : LogBaseQuery
        {
            // The period spans two days from T's midnight, wide enough for both files that
            // WriteTwoPeriodFiles saves.
            LogPeriod period = new LogPeriod(T.Date, T.Date.AddDays(2));
            List<LogPeriod> files = period.GetMatchedFileList(pFolder);
            // Sorted by start date so the day-one file is always processed first. The aborted
            // query in the statistics test relies on this order.
            files.Sort((a, b) => a.StartDate.CompareTo(b.StartDate));
            // Returns the query itself, so a caller can run it and read its results in one
            // expression.
            pQuery.ProcessFiles(files, period);
            return pQuery;
        }

        [Fact]
        public void StatisticsOfColorantsBasesSFKeysAndMaintenanceOverTwoFiles()
        {
            string folder = WriteTwoPeriodFiles(NewDir());
            LogColorantsUseStatisticsQuery colorants = new LogColorantsUseStatisticsQuery();
            int progress = 0; ProcessFileEventArgs end = null;
            colorants.Progress += delegate { progress++; };
            colorants.ProcessFilesEnd += (s, e) => end = e;

            Run(colorants, folder);
            // Base volume counts once per Dispensed row: B1 has two rows on day one and one in
            // each of two jobs on day two, so 4 × 1000 = 4000 ml; B2 has one row of 500 ml.
            UseStatisticCollection bases = Run(new LogBasesUseStatisticsQuery(), folder).Statistics;
            // SF levels are keyed by their joined text, e.g. "SF1 - SF2". That key gets 2
            // Dispensed rows on day one plus the base-only job on day two, giving 3; "SF3" gets 2.
            UseStatisticCollection sf = Run(new LogSFUseStatisticsQuery(-1), folder).Statistics;
            UseStatisticCollection keys = Run(new LogFormulaKeyUseStatisticsQuery(0), folder).Statistics;
            LogDispenserUseMaintenanceQuery maintenance = Run(new LogDispenserUseMaintenanceQuery(), folder);
            LogBasesUseStatisticsQuery aborted = new LogBasesUseStatisticsQuery();
            // Aborting on the first Progress event stops the run after the day-one file, so the
            // statistics only contain B1.
            aborted.Progress += delegate { aborted.AbortProcessFile(); };
            Run(aborted, folder);

            // P1 adds up to 10 + 10 on day one plus 1 on day two, giving 21 ml over 3 uses; P2 has
            // 4 ml from the job that is closed by the next StartFormula rather than an EndFormula.
            // Together the customer total is 25 ml.
            Assert.Equal(new[] { 21.0, 4.0 }, new[] { colorants.Statistics["P1"].QtyMl, colorants.Statistics["P2"].QtyMl });
            Assert.Equal(3, colorants.Statistics["P1"].UseCount);
            Assert.Equal(25, colorants.Statistics.CustomersUse["Shop 1"].TotMl);
            Assert.True(progress > 0 && end != null && !end.Aborted);
            Assert.Equal(new[] { 4000.0, 500.0 }, new[] { bases["B1"].QtyMl, bases["B2"].QtyMl });
            Assert.Equal(new[] { "B1" }, aborted.Statistics.Select(i => i.Code));
            Assert.Equal(new[] { 3, 2 }, new[] { sf["SF1 - SF2"].UseCount, sf["SF3"].UseCount });
            Assert.Equal(new[] { 4, 1 }, new[] { keys["K1"].UseCount, keys["K2"].UseCount });
            // The purge one day and one hour after T is the only one in the data, so it becomes
            // LastPurge. MaintenanceResult comes from the cap-cleaning row an hour later.
            Assert.Equal(T.AddDays(1).AddHours(1), maintenance.LastPurge);
            Assert.Equal(E_MaintenanceResult.RequiredIgnored, maintenance.MaintenanceResult);
            Assert.Equal(T.AddDays(1).AddHours(3), maintenance.LastTimeConnected);
            Assert.Single(maintenance.Board);
        }

        [Fact]
        public void CsvExportWritesStatisticsAndMaintenance()
        {
            string dir = NewDir(), folder = WriteTwoPeriodFiles(dir);
            // Statistics come from the same two-day data, so the CSV values below follow from the
            // sums in the statistics test.
            LogColorantsUseStatisticsQuery colorants = Run(new LogColorantsUseStatisticsQuery(), folder);
            LogDispenserUseMaintenanceQuery maintenance = Run(new LogDispenserUseMaintenanceQuery(), folder);
            IExportUseStatistics csv = new ExportStatisticsToCsvQuery();
            LogPeriod period = new LogPeriod(T.Date, T.Date.AddDays(2));

            ExportStatisticsResult stats = csv.ExportStatistics(Path.Combine(dir, "colorants.csv"), colorants.Statistics, period);
            ExportStatisticsResult maint = csv.ExportMaintenance(Path.Combine(dir, "maintenance.csv"), period, maintenance);

            Assert.True(stats.ExportationOk && maint.ExportationOk);
            Assert.Equal("*.csv|*.csv", csv.FileDescriptionForSaveFileDialog);
            // The rows are separated by semicolons and decimals are written without trailing
            // zeros. Grams for P1 are 12 + 12 + 2 = 26, and the total row reads 21 + 4 = 25 ml, 26
            // + 5 = 31 g and 3 + 1 = 4 uses. A blank line separates the overall table from the
            // per-customer table.
            Assert.Equal(new[] {
                "Period;2024-03-05 00:00:00;2024-03-07 00:00:00", "Code;Ml;G;Uses", "P1;21;26;3", "P2;4;5;1", "Total;25;31;4", "",
                "Customer;Code;Ml;G;Uses", "Shop 1;P1;21;26;3", "Shop 1;P2;4;5;1" }, File.ReadAllLines(stats.FullPath));
            string[] m = File.ReadAllLines(maint.FullPath);
            Assert.Equal(new[] { "LastPurge;2024-03-06 11:00:00", "MaintenanceResult;RequiredIgnored", "LastTimeConnected;2024-03-06 13:00:00" }, m.Skip(1).Take(3));
            Assert.Equal("2024-03-06 11:00:00;Maintenance;Purge;Ok;(All);False", m[6]);
            Assert.Equal(10, m.Length);
        }

        // the log manager's settings and the shop's upload settings, saved encrypted
        [Fact]
        public void SettingsAreSavedEncryptedAndReadBack()
        {
            string dir = NewDir();
            // The password is set in plain text here. The assertions at the end check that it
            // never appears in the saved file.
            LogManagerSettings office = new LogManagerSettings { XmlFullFileName = Path.Combine(dir, "LogManager.xml"),
                WebRootAddress = "ftp://127.0.0.1:2121/logs", WebUserName = "office", WebPassword = "Secret-77", LocalRootPath = Path.Combine(dir, "local") };
            Assert.True(office.Save());
            LogManagerSettings back = new LogManagerSettings { XmlFullFileName = office.XmlFullFileName };
            Assert.True(back.Load());
            Assert.Equal(office.LocalRootPath, back.LocalRootPath);

            // Writes the upload settings for the shop. The web address is the office root plus "/"
            // plus the customer name, and the credentials and a six-hour processing interval are
            // stored with it.
            Assert.True(new LogCustomer("Shop 1").ExportForTintWise(Path.Combine(dir, "Upload.xml"), back.GetWebFileManager(), TimeSpan.FromHours(6)));
            // Reading the file back through the shop-side settings class must give the same
            // address, user, password, interval and customer name.
            LogTintWiseProcessingSettings shop = new LogTintWiseProcessingSettings(dir, "Upload.xml", true);

            Assert.Equal("ftp://127.0.0.1:2121/logs/Shop 1", shop.WebAddress);
            Assert.Equal(new[] { "office", "Secret-77" }, new[] { shop.UserName, shop.Password });
            Assert.Equal(TimeSpan.FromHours(6), shop.ProcessTimeInterval);
            Assert.Equal("Shop 1", shop.Customer.CustomerName);
            string xml = File.ReadAllText(Path.Combine(dir, "Upload.xml"));
            // The file holds a CryptedPassword element and does not contain the plain password
            // anywhere.
            Assert.Contains("<CryptedPassword>", xml);
            Assert.DoesNotContain("Secret-77", xml);
        }
    }
}
