/*
 * Template for queries that scan a list of log files row by row. ProcessFiles loads each file and
 * passes every row to OnProcessingRow. When ProcessFormulas is on, it also groups dispenser rows
 * into complete formulas for OnProcessingFormulas. Derived queries override these hooks and
 * OnInitialize. Progress is reported through the Progress event, and the end of a run through
 * ProcessFilesEnd, which carries the abort flag.
 */
using System;
using System.Collections.Generic;

namespace EvsaBex
{
    public class LogBaseQuery
    {
        protected bool _ProcessFormulas = true;
        protected bool _Aborted = false;

        public LogBaseQuery()
        {
            // OnInitialize runs from this base constructor. A derived override therefore sees the
            // derived field initialisers, but not assignments made in a derived constructor body.
            this.OnInitialize();
        }



        public bool ProcessFormulas
        {
            get { return _ProcessFormulas; }
            set { _ProcessFormulas = value; }
        }

        public bool Aborted
        {
            get { return _Aborted; }
            set { _Aborted = value; }
        }

        /// <summary>
        /// The abort flag is checked only before each file, so AbortProcessFile takes effect after
        /// the current file is finished.
        /// </summary>
        public void ProcessFiles(List<LogPeriod> pFiles, LogPeriod pSelectedPeriod)
        {
            try
            {
                _Aborted = false;

                foreach (LogPeriod tFile in pFiles)
                {
                    // This try covers a single file. Any exception while loading or processing it
                    // skips the rest of that file and moves on to the next one, without being
                    // reported.
                    try
                    {
                        if (_Aborted)
                        {
                            break;
                        }

                        LogFile tLogFile = new LogFile(tFile.FileInformation.FullName, pSelectedPeriod);

                        this.OnProgressStart();

                        if (tLogFile.Rows.Count >= 0)
                        {
                            List<LogRowDispenserFamily> fr = new List<LogRowDispenserFamily>();
                            // fs is true while a formula is open, and fr then holds its rows.
                            // Otherwise fr is empty, which the end-of-file check relies on.
                            bool fs = false;

                            foreach (LogRowBase tLogRowBase in tLogFile.Rows)
                            {
                                this.OnProcessingRow(tLogRowBase, tFile);

                                if (_ProcessFormulas)
                                {
                                    // Example: Start, Dispensed, End gives one group of three
                                    // rows. Start, Dispensed, Start, End gives [Start, Dispensed],
                                    // closed by the second Start, and then [Start, End]. Any other
                                    // kind of row also closes an open group but is not added to
                                    // it.
                                    if (fs)
                                    {
                                        if (tLogRowBase is LogRowDispenserDispensed)
                                        {
                                            fr.Add((LogRowDispenserDispensed)tLogRowBase);
                                        }
                                        else if (tLogRowBase is LogRowDispenserDispensingEvent)
                                        {
                                            fr.Add((LogRowDispenserDispensingEvent)tLogRowBase);
                                        }
                                        else
                                        {
                                            if (tLogRowBase is LogRowDispenserEndFormula)
                                            {
                                                fr.Add((LogRowDispenserEndFormula)tLogRowBase);
                                            }

                                            fs = false;

                                            OnProcessingFormulas(new LogRowsDispenserCompleteFormula(fr), tFile);

                                            fr = new List<LogRowDispenserFamily>();

                                            //una nuova formula chiude la precedente e ne apre un'altra
                                            if (tLogRowBase is LogRowDispenserStartFormula)
                                            {
                                                fr.Add((LogRowDispenserStartFormula)tLogRowBase);
                                                fs = true;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (tLogRowBase is LogRowDispenserStartFormula)
                                        {
                                            fr = new List<LogRowDispenserFamily>();
                                            fr.Add((LogRowDispenserStartFormula)tLogRowBase);
                                            fs = true;
                                        }
                                    }
                                }

                                // File and row positions are counted from 1. For example, row 50
                                // of 200 in file 2 of 4 reports 25% of rows and 50% of files.
                                OnProgress(pFiles.IndexOf(tFile) + 1, pFiles.Count, tLogFile.Rows.IndexOf(tLogRowBase) + 1, tLogFile.Rows.Count);
                            }

                            // A formula still open when the file ends is sent without an end row.
                            // Groups never continue into the next file.
                            if (_ProcessFormulas && fr.Count > 0)
                            {
                                OnProcessingFormulas(new LogRowsDispenserCompleteFormula(fr), tFile);
                            }
                        }
                    }
                    catch
                    {
                        continue;
                    }
                }

                // The 100% notification is skipped after an abort, but ProcessFilesEnd is raised
                // in both cases.
                if (!_Aborted)
                {
                    OnProgressComplete();
                }

                this.OnProcessFilesEnd();
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        #region Virtual functions

        protected virtual void OnInitialize()
        {
            
        }

        protected virtual void OnProcessingFormulas(LogRowsDispenserCompleteFormula pCompleteFormula, LogPeriod pFile)
        {
            
        }

        protected virtual void OnProcessingRow(LogRowBase pRow, LogPeriod pFile)
        {

        }

        public virtual void AbortProcessFile()
        {
            _Aborted = true;
        }

        #endregion


        #region EventHendlers

        public event ProcessFileEventHendler ProcessFilesEnd;
        protected virtual void OnProcessFilesEnd()
        {
            if (this.ProcessFilesEnd != null)
            {
                ProcessFilesEnd(this, new ProcessFileEventArgs(_Aborted));
            }
        }

        #region Progress

        /// <summary>
        /// Evento scaturito dopo aver elaborato ogni singola riga
        /// </summary>
        public event QueryProcessingEventHandler Progress;

        /// <summary>
        /// Notifica al sottoscrittore dello scatenamento dell'evento
        /// </summary>
        /// <param name="e">Informazioni riguardanti l'avanzamento della query</param>
        protected virtual void OnProgress(QueryProcessingEventArgs e)
        {
            if (this.Progress != null)
            {
                Progress(this, e);
            }
        }

        protected virtual void OnProgress(int pCurrentFile, int pFileCount)
        {
            try
            {
                // Reports file progress only. Passing row counts of zero leaves the row percentage
                // unset.
                this.OnProgress(pCurrentFile, pFileCount, 0, 0);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Notifica al sottoscrittore dello scatenamento dell'evento, calcolando le percentuali di avanzamento
        /// </summary>
        /// <param name="pCurrentFile">Numero Ordinale del file appena elaborato</param>
        /// <param name="pFileCount">Numero tottoale dei file dell'intervallo di tempo</param>
        /// <param name="pCurrentRow">Numero ordinale della linea processata appena processata in questo file</param>
        /// <param name="pRowCount">Numero totale delle linee di questo file</param>
        protected virtual void OnProgress(int pCurrentFile, int pFileCount, int pCurrentRow, int pRowCount)
        {
            try
            {
                QueryProcessingEventArgs e = new QueryProcessingEventArgs();
                
                // A zero count skips that percentage instead of dividing by zero, which with
                // doubles would give infinity or NaN.
                if(pFileCount != 0)
                {
                    e.ProgressBarFilesPercValue = (pCurrentFile * 100d) / pFileCount;
                }

                if (pRowCount != 0)
                {
                    e.ProgressBarRowsPercValue = (pCurrentRow * 100d) / pRowCount;
                }

                this.OnProgress(e);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        protected virtual void OnProgressComplete()
        {
            try
            {
                this.OnProgress(new QueryProcessingEventArgs(100, 100));
            }
            catch(System.Exception ex)
            {
                throw ex;
            }
        }

        protected virtual void OnProgressStart()
        {
            try
            {
                this.OnProgress(new QueryProcessingEventArgs(0, 0));
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        #endregion Progress

        #endregion EventHendlers

    }
}
