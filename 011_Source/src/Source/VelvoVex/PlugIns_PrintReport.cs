/*
 * Printing plugin contract that holds printer settings and a dispenser and prints either one
 * formula report or a list of them.
 */
using System.Collections.Generic;
using System.Drawing.Printing;
using SelbeBex;

namespace VelvoVex
{
    public interface IPrintReportPlugin
    {
        PrinterSettings PrinterSettings { get; set; }
        VDispenser Drv { get; set; }
        void PrintReport(DispensingFormulaReport pReport);
        void PrintReport(List<DispensingFormulaReport> pReportList);
    }
}
