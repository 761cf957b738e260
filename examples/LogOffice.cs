using System;
using System.Collections.Generic;
using System.IO;
using EvsaBex;

namespace Examples
{
    /// <summary>
    /// The office side of the TintWise log (009), which no program in the tree hosts:
    /// LogOffice &lt;ftp-root-url&gt; &lt;user&gt; &lt;password&gt; &lt;local-root&gt; &lt;customer&gt;[,&lt;customer&gt;...] &lt;out.csv&gt;
    /// syncs each customer's period files from the FTP server, prints the colorant statistics of every
    /// file in the local root and exports them to the CSV file.
    /// </summary>
    public static class LogOffice
    {
        public static int Run(string[] args)
        {
            if (args.Length < 6)
            {
                Console.WriteLine("LogOffice <ftp-root-url> <user> <password> <local-root> <customer>[,<customer>...] <out.csv>");
                return 1;
            }
            LogManagerSettings settings = new LogManagerSettings { WebRootAddress = args[0], WebUserName = args[1], WebPassword = args[2], LocalRootPath = args[3] };
            LogCustomerList customers = new LogCustomerList(settings.LocalRootPath);
            foreach (string name in args[4].Split(','))
            {
                customers.AddCustomer(new LogCustomer(name));
            }

            bool synced = customers.SynchronizeAll(settings.GetWebFileManager());
            Console.WriteLine("Sync: " + customers.Synchronizing.Status);

            LogPeriod period = new LogPeriod(new DateTime(2000, 1, 1), DateTime.Now);
            List<LogPeriod> files = period.GetMatchedFileList(settings.LocalRootPath, SearchOption.AllDirectories);
            LogColorantsUseStatisticsQuery query = new LogColorantsUseStatisticsQuery();
            query.ProcessFiles(files, period);
            query.Statistics.FindLinkedCustomers(customers);

            Console.WriteLine(files.Count + " file(s)");
            foreach (UseStatisticItem item in query.Statistics)
            {
                Console.WriteLine("{0,-10} {1,10:0.###} ml {2,10:0.###} g {3,5} use(s)", item.Code, item.QtyMl, item.QtyG, item.UseCount);
            }
            Console.WriteLine("{0,-10} {1,10:0.###} ml {2,10:0.###} g {3,5} use(s)", "Total", query.Statistics.TotMl, query.Statistics.TotG, query.Statistics.TotUses);

            ExportStatisticsResult result = new ExportStatisticsToCsvQuery().ExportStatistics(args[5], query.Statistics, period);
            Console.WriteLine(result.ExportationOk ? "Exported: " + result.FullPath : "Export failed: " + result.RunTimeException.Message);
            return synced && result.ExportationOk ? 0 : 2;
        }
    }
}
