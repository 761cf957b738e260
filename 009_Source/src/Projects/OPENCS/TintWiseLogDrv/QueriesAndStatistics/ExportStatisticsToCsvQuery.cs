/*
 * Supplies the CSV file extension and file selection to the export base class, so the user picks a
 * destination file through the inherited dialog. Both export methods write lines through one
 * quoting helper. Each returns an ExportStatisticsResult holding either success or the caught
 * exception, instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace EvsaBex
{
    /// <summary>
    /// Esporta le statistiche d'uso e la manutenzione in un file CSV (separatore ';', numeri e date invarianti).
    /// </summary>
    public class ExportStatisticsToCsvQuery : ExportStatisticBaseClass
    {
        #region Properties

        public override E_ExportStatisticSelectionType SelectionType { get { return E_ExportStatisticSelectionType.File; } }
        public override string FileExtension { get { return ".csv"; } }

        #endregion Properties

        #region Export

        public override ExportStatisticsResult ExportStatistics(string pFullPath, UseStatisticCollection pUseStatistics, LogPeriod pStatisticsPeriod)
        {
            // The result is created before the try block, so a failed export still reports the
            // sender, path and statistics.
            ExportStatisticsResult ret = new ExportStatisticsResult(this, pFullPath, pUseStatistics);
            try
            {
                // StreamWriter opened with a path replaces an existing file instead of appending
                // to it.
                using (StreamWriter sw = new StreamWriter(pFullPath))
                {
                    WritePeriod(sw, pStatisticsPeriod);
                    WriteLine(sw, "Code", "Ml", "G", "Uses");
                    // A null customer writes the four-column layout that matches the header above.
                    WriteItems(sw, null, pUseStatistics);
                    WriteLine(sw, "Total", Num(pUseStatistics.TotMl), Num(pUseStatistics.TotG), pUseStatistics.TotUses.ToString(CultureInfo.InvariantCulture));

                    // The customer section appears only when per-customer collections exist. Its
                    // rows carry the customer's CustomerViewString as an extra first column.
                    if (pUseStatistics.CustomersUse != null && pUseStatistics.CustomersUse.Count > 0)
                    {
                        sw.WriteLine();
                        WriteLine(sw, "Customer", "Code", "Ml", "G", "Uses");
                        foreach (UseStatisticCollection customerUse in pUseStatistics.CustomersUse)
                        {
                            WriteItems(sw, customerUse.CustomerViewString, customerUse);
                        }
                    }
                }
                ret.ExportationOk = true;
            }
            catch (Exception ex)
            {
                ret.ExportationOk = false;
                ret.RunTimeException = ex;
            }
            return ret;
        }

        public override ExportStatisticsResult ExportMaintenance(string pFullPath, LogPeriod pExportPeriod, LogDispenserUseMaintenanceQuery pMaintenanceQuery)
        {
            ExportStatisticsResult ret = new ExportStatisticsResult(this, pFullPath, pMaintenanceQuery.Statistics);
            try
            {
                using (StreamWriter sw = new StreamWriter(pFullPath))
                {
                    WritePeriod(sw, pExportPeriod);
                    WriteLine(sw, "LastPurge", Date(pMaintenanceQuery.LastPurge));
                    WriteLine(sw, "MaintenanceResult", pMaintenanceQuery.MaintenanceResult.ToString());
                    WriteLine(sw, "LastTimeConnected", Date(pMaintenanceQuery.LastTimeConnected));
                    sw.WriteLine();

                    //righe di manutenzione (purghe comprese), connessione e board, in ordine di data
                    List<LogRowBase> rows = new List<LogRowBase>();
                    // The three row lists are merged and sorted by Date. List.Sort is not stable,
                    // so rows with the same Date may not keep their source order.
                    rows.AddRange(pMaintenanceQuery.MResults.ToArray());
                    rows.AddRange(pMaintenanceQuery.Connections.ToArray());
                    rows.AddRange(pMaintenanceQuery.Board.ToArray());
                    rows.Sort(delegate(LogRowBase a, LogRowBase b) { return a.Date.CompareTo(b.Date); });

                    WriteLine(sw, "Date", "Family", "Type", "Information", "Addition", "DemoMode");
                    foreach (LogRowBase row in rows)
                    {
                        // Rows are written with their raw on-file text fields, so these columns
                        // mirror the log text rather than the typed properties.
                        WriteLine(sw, Date(row.Date), row.Family.ToString(), row.OnFileType, row.OnFileInformation, row.OnFileAddition, row.DemoMode.ToString());
                    }
                }
                ret.ExportationOk = true;
            }
            catch (Exception ex)
            {
                ret.ExportationOk = false;
                ret.RunTimeException = ex;
            }
            return ret;
        }

        #endregion Export

        #region Helpers

        private static void WritePeriod(StreamWriter sw, LogPeriod pPeriod)
        {
            if (pPeriod != null)
            {
                WriteLine(sw, "Period", Date(pPeriod.StartDate), Date(pPeriod.EndDate));
            }
        }

        private static void WriteItems(StreamWriter sw, string pCustomer, UseStatisticCollection pItems)
        {
            foreach (UseStatisticItem item in pItems)
            {
                string[] values = { item.Code, Num(item.QtyMl), Num(item.QtyG), item.UseCount.ToString(CultureInfo.InvariantCulture) };
                if (pCustomer != null)
                {
                    values = new string[] { pCustomer, values[0], values[1], values[2], values[3] };
                }
                WriteLine(sw, values);
            }
        }

        /// <summary>
        /// Example: the value a"b;c contains a quote and a semicolon, so it is written as "a""b;c"
        /// with the inner quote doubled. Values without those characters are written unchanged, and
        /// null becomes an empty cell. The array is rewritten in place, which also changes an array
        /// the caller passes in.
        /// </summary>
        private static void WriteLine(StreamWriter sw, params string[] pValues)
        {
            for (int i = 0; i < pValues.Length; i++)
            {
                string v = pValues[i] ?? "";
                if (v.IndexOfAny(new char[] { ';', '"', '\r', '\n' }) >= 0)
                {
                    v = "\"" + v.Replace("\"", "\"\"") + "\"";
                }
                pValues[i] = v;
            }
            sw.WriteLine(string.Join(";", pValues));
        }

        private static string Num(double pValue)
        {
            return pValue.ToString(CultureInfo.InvariantCulture);
        }

        private static string Date(DateTime pValue)
        {
            // DateTime.MinValue stands for no date and is written as an empty cell.
            return pValue == DateTime.MinValue ? "" : pValue.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        #endregion Helpers
    }
}
