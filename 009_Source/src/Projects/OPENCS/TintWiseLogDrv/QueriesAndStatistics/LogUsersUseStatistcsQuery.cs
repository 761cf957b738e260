/*
 * Use-statistics queries built on LogBaseQuery, each filling a UseStatisticCollection through
 * AddUse. Colorant uses are counted from single dispensed rows, one use per component. Base, SF
 * level and formula key uses are counted once per complete formula, using the base quantities of
 * its start row. LogUseStatisticsBaseQuery holds the collection and exposes its customer flag.
 * Each subclass sets ProcessFormulas in OnInitialize to choose which hook ProcessFiles feeds.
 */
using System;
using EvsaBex;
using SelbeBex.Statics;

namespace EvsaBex
{
    public class LogUseStatisticsBaseQuery : LogBaseQuery
    {

        /// <summary>
        /// The customer flag is stored on this collection, so replacing Statistics through its
        /// setter also replaces the ManageCustomers value.
        /// </summary>
        protected UseStatisticCollection _Statistics = new UseStatisticCollection();

        public LogUseStatisticsBaseQuery()
            : this(true)
        {
            ;
        }

        /// <summary>
        /// The parameterless constructor passes true here.
        /// </summary>
        public LogUseStatisticsBaseQuery(bool pManageCustomers)
        {
            this.ManageCustomers = pManageCustomers;
        }

        public virtual UseStatisticCollection Statistics
        {
            get { return _Statistics; }
            set { _Statistics = value; }
        }

        public virtual bool ManageCustomers
        {
            get 
            { 
                return _Statistics.ManageCustomers;
            }
            set
            {
                _Statistics.ManageCustomers = value;
            }
        }
    }

    public class LogColorantsUseStatisticsQuery : LogUseStatisticsBaseQuery
    {
        public LogColorantsUseStatisticsQuery() 
            : base()
        { 
            ;
        }
        public LogColorantsUseStatisticsQuery(bool pManageCustomers)
            : base(pManageCustomers)
        { 
            ;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // Colorant uses come from single dispensed rows, so formula grouping is turned off.
            // The public ProcessFormulas setter can still turn it back on after construction.
            _ProcessFormulas = false;
        }

        protected override void OnProcessingRow(LogRowBase pRow, LogPeriod pFile)
        {
            try
            {
                if (pRow is LogRowDispenserDispensed)
                {
                    LogRowDispenserDispensed dd = (LogRowDispenserDispensed)pRow;

                    if (dd.DispensedFormula != null)
                    {
                        // Each formula component adds its own code with its ml and g quantities,
                        // so one dispense records one use per colorant.
                        foreach (FormulaComponent ffc in dd.DispensedFormula)
                        {
                            _Statistics.AddUse(ffc.Code, ffc.QtyMl, ffc.QtyG, pFile);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
    }

    public class LogBasesUseStatisticsQuery : LogUseStatisticsBaseQuery
    {
        #region Constructors

        public LogBasesUseStatisticsQuery()
            : base()
        {
            ;
        }

        public LogBasesUseStatisticsQuery(bool pManageCustomers)
            : base(pManageCustomers)
        {
            ;
        }

        #endregion

        protected override void OnInitialize()
        {
            base.OnInitialize();
            _ProcessFormulas = true;
        }

        protected override void OnProcessingFormulas(LogRowsDispenserCompleteFormula pCompleteFormula, LogPeriod pFile)
        {
            try
            {
                if (pCompleteFormula.StartFormulaRow != null)
                {
                    // The number of DispensedFormulaRows in the group is passed to AddUse together
                    // with the base code and quantities.
                    _Statistics.AddUse(pCompleteFormula.StartFormulaRow.BaseCode, pCompleteFormula.StartFormulaRow.BaseMl, pCompleteFormula.StartFormulaRow.BaseG, pCompleteFormula.DispensedFormulaRows.Count, pFile);
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
    }

    public class LogSFUseStatisticsQuery : LogUseStatisticsBaseQuery
    {
        #region Fields

        /// <summary>
        /// -1 joins all SF levels together, and a non-negative value selects one level by position.
        /// </summary>
        private int _SFIndex = -1;

        #endregion Fields

        #region Constructors

        public LogSFUseStatisticsQuery()
            : base()
        {
            ;
        }

        /// <summary>
        /// Chains to the two-argument constructor with customer handling turned on.
        /// </summary>
        public LogSFUseStatisticsQuery(int pSFIndex)
            : this(pSFIndex, true)
        {
            ;
        }

        public LogSFUseStatisticsQuery(bool pManageCustomers)
            : base(pManageCustomers)
        {
            ;
        }

        public LogSFUseStatisticsQuery(int pSFIndex, bool pManageCustomers)
            : base(pManageCustomers)
        {
            _SFIndex = pSFIndex;
        }

        #endregion Constructors

        #region Properties

        public int SFIndex
        {
            get { return _SFIndex; }
            set { _SFIndex = value; }
        }

        #endregion Properties

        protected override void OnInitialize()
        {
            base.OnInitialize();
            _ProcessFormulas = true;
        }

        protected override void OnProcessingFormulas(LogRowsDispenserCompleteFormula pCompleteFormula, LogPeriod pFile)
        {
            try
            {
                if (pCompleteFormula.StartFormulaRow != null && pCompleteFormula.StartFormulaRow.SFLevels != null)
                {
                    string ss = "";

                    // Example: for levels A, B and C, index 1 gives "B" and index -1 gives "A - B
                    // - C". Index 5 is out of range, so the key stays empty and nothing is
                    // recorded.
                    if (_SFIndex >= 0 && _SFIndex < pCompleteFormula.StartFormulaRow.SFLevels.Count)
                    {
                        ss = pCompleteFormula.StartFormulaRow.SFLevels[_SFIndex];
                    }
                    else if (_SFIndex < 0)
                    {
                        for (int i = 0; i < pCompleteFormula.StartFormulaRow.SFLevels.Count; i++)
                        {
                            if (ss != "")
                            {
                                ss += " - ";
                            }

                            ss += pCompleteFormula.StartFormulaRow.SFLevels[i];
                        }
                    }

                    if (ss != "")
                    {
                        // Records the base quantities, the same ones LogBasesUseStatisticsQuery
                        // records, but under the SF text instead of the base code.
                        _Statistics.AddUse(ss, pCompleteFormula.StartFormulaRow.BaseMl, pCompleteFormula.StartFormulaRow.BaseG, pCompleteFormula.DispensedFormulaRows.Count, pFile);
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
    }

    public class LogFormulaKeyUseStatisticsQuery : LogUseStatisticsBaseQuery
    {
        #region Fields

        /// <summary>
        /// Uses the same rule as the SF index: -1 joins all keys, a valid index picks one key, and
        /// an index past the end records nothing.
        /// </summary>
        private int _KeyIndex = -1;

        #endregion Fields

        #region Constructors

        public LogFormulaKeyUseStatisticsQuery()
            : base()
        {
            ;
        }

        public LogFormulaKeyUseStatisticsQuery(int pKeyIndex)
            : this(pKeyIndex, true)
        {
            ;
        }

        public LogFormulaKeyUseStatisticsQuery(bool pManageCustomers)
            : base(pManageCustomers)
        {
            ;
        }

        public LogFormulaKeyUseStatisticsQuery(int pKeyIndex, bool pManageCustomers)
            : base(pManageCustomers)
        {
            _KeyIndex = pKeyIndex;
        }

        #endregion Constructors

        #region Properties

        public int KeyIndex
        {
            get { return _KeyIndex; }
            set { _KeyIndex = value; }
        }

        #endregion Properties

        protected override void OnInitialize()
        {
            base.OnInitialize();
            _ProcessFormulas = true;
        }

        protected override void OnProcessingFormulas(LogRowsDispenserCompleteFormula pCompleteFormula, LogPeriod pFile)
        {
            try
            {
                // Formulas that have no start row, or whose start row has no key list, are
                // skipped.
                if (pCompleteFormula.StartFormulaRow != null && pCompleteFormula.StartFormulaRow.Keys != null)
                {
                    string ss = "";

                    if (_KeyIndex >= 0 && _KeyIndex < pCompleteFormula.StartFormulaRow.Keys.Count)
                    {
                        ss = pCompleteFormula.StartFormulaRow.Keys[_KeyIndex];
                    }
                    else if (_KeyIndex < 0)
                    {
                        for (int i = 0; i < pCompleteFormula.StartFormulaRow.Keys.Count; i++)
                        {
                            if (ss != "")
                            {
                                ss += " - ";
                            }

                            ss += pCompleteFormula.StartFormulaRow.Keys[i];
                        }
                    }

                    if (ss != "")
                    {
                        // An empty key text, for example when every key is empty, records nothing.
                        _Statistics.AddUse(ss, pCompleteFormula.StartFormulaRow.BaseMl, pCompleteFormula.StartFormulaRow.BaseG, pCompleteFormula.DispensedFormulaRows.Count, pFile);
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
    }


}
