using System;
using System.Collections.Generic;

namespace EvsaBex
{
    /// <summary>
    /// Questa classe determina lo stato della sincronizzazione per il cliente corrente
    /// </summary>
    public class LogCustomerSynchronizing
    {
        #region Constructors and destructors

        /// <summary>
        /// Costruttore di base
        /// </summary>
        public LogCustomerSynchronizing()
        {
        }

        #endregion

        #region Members

        protected E_SyncCustomerStatus _Status;
        /// <summary>
        /// Starts as an empty list rather than null, so PercProgressValue can read Count before
        /// GetFileArray is called. The setter accepts null.
        /// </summary>
        protected List<SyncFile> _Files = new List<SyncFile>();
        /// <summary>
        /// -1 means no file has started yet. PercProgressValue reports 0 while the index is
        /// negative.
        /// </summary>
        protected int _CurrentFileIndex = -1;
        protected bool _Aborted;

        #endregion

        #region Properties

        /// <summary>
        /// Indica se la sincronizzazione e' stata
        /// interrotta dall' utente.
        /// </summary>
        public bool Aborted
        {
            get { return _Aborted; }
            set { _Aborted = value; }
        }

        /// <summary>
        /// Indica la lista dei file da sincronizzare.
        /// </summary>
        public List<SyncFile> Files
        {
            get { return _Files; }
            set { _Files = value; }
        }

        /// <summary>
        /// Indica l'indice del file corrente da sincronizzare.
        /// </summary>
        public int CurrentFileIndex
        {
            get { return _CurrentFileIndex; }
            set { _CurrentFileIndex = value; }
        }

        /// <summary>
        /// Indica lo stato della sincronizzazione
        /// </summary>
        public E_SyncCustomerStatus Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

        /// <summary>
        /// Ritorna il valore percentuale corrente della sincronizzazione
        /// del cliente corrente.
        /// </summary>
        public double PercProgressValue
        {
            get
            {
                try
                {
                    double aReturnValue = 0;

                    // Ok always gives 100. NotStarted, Started, GettingFileList, Failed and
                    // unlisted states give 0.
                    switch (_Status)
                    {
                        case E_SyncCustomerStatus.SynchronizingFiles:
                        case E_SyncCustomerStatus.NotComplete:
                            if (_CurrentFileIndex < 0)
                            {
                                aReturnValue = 0;
                            }
                            else if (_CurrentFileIndex >= _Files.Count)
                            {
                                aReturnValue = 100;
                            }
                            else
                            {
                                // The index counts files already done. With 8 files and an index
                                // of 2 the result is 25. An empty list with an index of 0 takes
                                // the branch above and gives 100.
                                aReturnValue = ((_CurrentFileIndex) * 100d) / _Files.Count;
                            }
                            break;
                        case E_SyncCustomerStatus.Ok:
                            aReturnValue = 100;
                            break;
                        case E_SyncCustomerStatus.NotStarted:
                        case E_SyncCustomerStatus.Started:
                        case E_SyncCustomerStatus.GettingFileList:
                        case E_SyncCustomerStatus.Failed:
                        default:
                            break;
                    }

                    return aReturnValue;
                }
                catch (Exception ex)
                {
                    throw ex;
                }

            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Resetta le variabili di stato
        /// </summary>
        public void Reset()
        {
            try
            {
                // A new list is assigned rather than clearing the old one. Event args that already
                // share the old list keep their files.
                _Files = new List<SyncFile>();
                _CurrentFileIndex = -1;
                _Status = E_SyncCustomerStatus.NotStarted;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Usata esclusivamente per i progress bar, ritorna il valore corrente di 
        /// avanzamento della sincronizzazione.
        /// </summary>
        /// <returns></returns>
        public int GetProgressBarValue()
        {
            try
            {
                return GetProgressBarValue(100);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Ritorna il valore percentuale corrente della sincronizzazione
        /// del cliente corrente.
        /// </summary>
        /// <param name="pMax">Valore massimo</param>
        /// <returns></returns>
        public int GetProgressBarValue(int pMax)
        {
            try
            {
                // Math.Round rounds half to even, so 12.5 percent of 100 becomes 12.
                return (int)Math.Round((pMax) * (PercProgressValue) / 100, 0);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Popola il vettore di files con la lista di stringhe.
        /// </summary>
        /// <param name="pFileArray">File Array di stringhe</param>
        public void GetFileArray(List<String> pFileArray)
        {
            try
            {
                // The list is replaced before pFileArray is read. A null argument therefore still
                // leaves an empty list. CurrentFileIndex and Status are not reset.
                _Files = new List<SyncFile>();

                for (int i = 0; i < pFileArray.Count; i++)
                {
                    // Adds one SyncFile per name, in order, and keeps duplicates.
                    _Files.Add(new SyncFile(pFileArray[i]));
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion
    }

    /// <summary>
    /// Questa classe viene utilizzata per passare l' oggetto
    /// di tipo CustomerSync agli eventi delle Form esterne.
    /// </summary>
    public class LogCustomerSynchronizingChangedEventArgs : LogCustomerSynchronizing
    {
        #region Constructors and destructors

        /// <summary>
        /// Costruttore di base
        /// </summary>
        public LogCustomerSynchronizingChangedEventArgs()
        {
        }

        /// <summary>
        /// Costruttore che copia in input il risultato in output dell' oggetto eseguito
        /// </summary>
        /// <param name="pSource">Sincronizzatore in input</param>
        public LogCustomerSynchronizingChangedEventArgs(LogCustomerSynchronizing pSource)
        {
            try
            {
                _Status = pSource.Status;
                _CurrentFileIndex = pSource.CurrentFileIndex;
                // The list is shared by reference, so per-file status changes made later through
                // the source show up here. Reset or GetFileArray on the source gives it a new
                // list, and these args keep the old one.
                _Files = pSource.Files;
                _Aborted = pSource.Aborted;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion
    }
}
