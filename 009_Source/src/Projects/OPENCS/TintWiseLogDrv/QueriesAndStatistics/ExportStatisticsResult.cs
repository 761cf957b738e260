/*
 * Holds the outcome of one export: the exporter that ran it, the target path, the exported
 * statistics, a success flag and the exception that stopped the export, if any.
 */
using System;
using System.Windows.Forms;

namespace EvsaBex
{
    public class ExportStatisticsResult
    {
        #region Fields

        /// <summary>
        /// Empty rather than null when the parameterless constructor is used.
        /// </summary>
        private string _FullPath = "";
        private UseStatisticCollection _Statistics;
        private bool _ExportationOk;
        private Exception _RunTimeException;
        private IExportUseStatistics _Sender;

        #endregion Fields

        #region Constructors

        public ExportStatisticsResult()
        {
            ;
        }

        /// <summary>
        /// ExportationOk starts false here, so an exporter must set it to true once writing
        /// completes.
        /// </summary>
        public ExportStatisticsResult(IExportUseStatistics pSender, string pFullPath, UseStatisticCollection pStatistics)
        {
            _Sender = pSender;
            _FullPath = pFullPath;
            _Statistics = pStatistics;
        }

        #endregion Constructors

        #region Properties

        public string FullPath
        {
            get { return _FullPath; }
            set { _FullPath = value; }
        }

        public UseStatisticCollection Statistics
        {
            get { return _Statistics; }
            set { _Statistics = value; }
        }

        public bool ExportationOk
        {
            get { return _ExportationOk; }
            set { _ExportationOk = value; }
        }

        public Exception RunTimeException
        {
            get { return _RunTimeException; }
            set { _RunTimeException = value; }
        }

        public IExportUseStatistics Sender
        {
            get { return _Sender; }
            set { _Sender = value; }
        }

        #endregion Properties
    }
}
