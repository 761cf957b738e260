using System;
using System.Collections.Generic;

namespace EvsaBex
{
    /// <summary>
    /// Class to store the cuanto de mantenimiento de un dispositivo
    /// </summary>
    public class LogDispenserUseMaintenanceQuery : LogUseStatisticsBaseQuery
    {
        #region Private Member Variables

        /// <summary>
        /// Resuultado del última de mantenimiento
        /// </summary>
        private E_MaintenanceResult _MaintenanceResult = new E_MaintenanceResult();

        /// <summary>
        /// Último purgado, si no se ha hecho purga es DateTime.MinValue
        /// </summary>
        private DateTime _LastPurge = DateTime.MinValue;

        /// <summary>
        /// Última vez que se coneco el cuanto a la pc, si no cae es DateTime.MinValue
        /// </summary>
        private DateTime _LastTimeConnected = DateTime.MinValue;

        /// <summary>
        /// Lista de purgas realizadas
        /// </summary>
        private List<LogRowMaintenancePurge> _Purges = new List<LogRowMaintenancePurge>();

        /// <summary>
        /// Lista de los resultados de mantenimiento realizadas
        /// </summary>
        private List<LogRowMaintenanceFamily> _MResults = new List<LogRowMaintenanceFamily>();

        /// <summary>
        /// Lista de las conecciones realizadas
        /// </summary>
        private List<LogRowConnectionFamily> _Connections = new List<LogRowConnectionFamily>();

        /// <summary>
        /// Lista de eventos de board que se tuvieron
        /// </summary>
        private List<LogRowBoardFamily> _Board = new List<LogRowBoardFamily>();
        #endregion

        #region Constructors
        /// <summary>
        /// Creates an instance of this class using default parameters.
        /// </summary>
        /// <remarks>
        /// By Default Manages customer list
        /// </remarks>
        public LogDispenserUseMaintenanceQuery() : base()
        {}

        /// <summary>
        /// Creates an instance of this class.
        /// </summary>
        /// <param name="pManageCustomers">if true, the query manages customers, if not, The customer query is only gathered</param>
        public LogDispenserUseMaintenanceQuery(bool pManageCustomers) : base(pManageCustomers)
        { }
        #endregion

        #region Public Porperties
        /// <summary>
        /// Último purgado, si no se ha hecho purga es DateTime.MinValue
        /// </summary>
        public DateTime LastPurge
        {
            get { return _LastPurge; }
            set { _LastPurge = value; }
        }

        /// <summary>
        /// Resuultado del última de mantenimiento
        /// </summary>
        public E_MaintenanceResult MaintenanceResult
        {
            get { return _MaintenanceResult; }
            set { _MaintenanceResult = value; }
        }

        /// <summary>
        /// Última vez que se coneco el cuanto a la pc, si no cae es DateTime.MinValue
        /// </summary>
        public DateTime LastTimeConnected
        {
            get { return _LastTimeConnected; }
            set { _LastTimeConnected = value; }
        }

        /// <summary>
        /// Lista de purgas realizadas
        /// </summary>
        public List<LogRowMaintenancePurge> Purges
        {
            get { return _Purges; }
            set { _Purges = value; }
        }

        /// <summary>
        /// Lista de los resultados de mantenimiento realizadas
        /// </summary>
        public List<LogRowMaintenanceFamily> MResults
        {
            get { return _MResults; }
            set { _MResults = value; }
        }

        /// <summary>
        /// Lista de las conecciones realizadas
        /// </summary>
        public List<LogRowConnectionFamily> Connections
        {
            get { return _Connections; }
            set { _Connections = value; }
        }

        /// <summary>
        /// Lista de eventos de board que se tuvieron
        /// </summary>
        public List<LogRowBoardFamily> Board
        {
            get { return _Board; }
            set { _Board = value; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Realiza los eventos despues de replicar la información base
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();
            // Assigned after base.OnInitialize, so the base initialization cannot set it back.
            // This query runs with formula processing off.
            _ProcessFormulas = false;
        }
        #endregion

        #region Events Abstract Methods Implementation
        /// <summary>
        /// Acciones al procesar una fila del log
        /// </summary>
        /// <param name="pRow">Fila del log leido</param>
        /// <param name="pFile">Define el archivo de donde se sacaron los datos</param>
        protected override void OnProcessingRow(LogRowBase pRow, LogPeriod pFile)
        {
            // These are independent checks, not else-if, so a row that passes several of them is
            // recorded in each matching list.
            if (pRow is LogRowMaintenancePurge)
            {
                LogRowMaintenancePurge myRow = (LogRowMaintenancePurge)pRow;
                // The last purge row processed wins, whatever its date, so rows must arrive in
                // chronological order for this to hold the latest purge.
                LastPurge = myRow.Date;
                MaintenanceResult = myRow.MaintenanceResult;
                Purges.Add(myRow);
            }

            if (pRow is LogRowMaintenanceFamily)
            {
                LogRowMaintenanceFamily myRow = (LogRowMaintenanceFamily)pRow;
                // Purge rows and maintenance rows both overwrite MaintenanceResult. It holds the
                // result of whichever was processed last.
                MaintenanceResult = myRow.MaintenanceResult;
                MResults.Add(myRow);
            }

            if (pRow is LogRowConnectionFamily)
            {
                LogRowConnectionFamily myRow = (LogRowConnectionFamily)pRow;
                // Only connections that are connected, successful and not in demo mode update
                // LastTimeConnected. Every connection row is still recorded below.
                if (myRow.IsConnected && myRow.Successful && !myRow.DemoMode)
                {
                    LastTimeConnected = myRow.Date;
                }
                _Connections.Add(myRow);
            }

            if (pRow is LogRowBoardFamily)
            {
                LogRowBoardFamily myRow = (LogRowBoardFamily)pRow;
                _Board.Add(myRow);
            }
        }
        #endregion
    }
}
