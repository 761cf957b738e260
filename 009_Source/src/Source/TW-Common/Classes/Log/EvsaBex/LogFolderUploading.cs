using System;
using System.Collections.Generic;

namespace EvsaBex
{
    /// <summary>
    /// Questa classe determina lo stato dell'upload del file corrente
    /// </summary>
    public class LogFolderUploading
    {
        #region Constructors and destructors

        /// <summary>
        /// Costruttore di base
        /// </summary>
        public LogFolderUploading()
        {
        }

        #endregion

        #region Members

        protected E_UploadFolderStatus _Status;
        /// <summary>
        /// Starts as an empty list rather than null, so PercProgressValue can read Count before
        /// GetFileArray is called. The setter accepts null.
        /// </summary>
        protected List<UploadFile> _Files = new List<UploadFile>();
        /// <summary>
        /// -1 means no file has started yet. Progress stays at 0 while the index is negative.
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
        public List<UploadFile> Files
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
        public E_UploadFolderStatus Status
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

                    // Ok always gives 100. NotStarted, Started, GettingFileList,
                    // PreparingWebFolder, Failed and unlisted states give 0.
                    switch (_Status)
                    {
                        case E_UploadFolderStatus.UploadingFiles:
                        case E_UploadFolderStatus.NotComplete:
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
                                // The index counts files already uploaded. With 5 files and an
                                // index of 2 the result is 40. An empty list with an index of 0
                                // takes the branch above and gives 100.
                                aReturnValue = ((_CurrentFileIndex) * 100d) / _Files.Count;
                            }
                            break;
                        case E_UploadFolderStatus.Ok:
                            aReturnValue = 100;
                            break;
                        case E_UploadFolderStatus.NotStarted:
                        case E_UploadFolderStatus.Started:
                        case E_UploadFolderStatus.GettingFileList:
                        case E_UploadFolderStatus.PreparingWebFolder:
                        case E_UploadFolderStatus.Failed:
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
                // A new list is assigned rather than clearing the old one. Event args built
                // earlier keep the old list.
                _Files = new List<UploadFile>();
                _CurrentFileIndex = -1;
                _Status = E_UploadFolderStatus.NotStarted;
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
                // Math.Round rounds half to even. With 3 files and an index of 1, 33.33 percent of
                // 100 gives 33.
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
                // leaves an empty list. CurrentFileIndex and Status are left unchanged.
                _Files = new List<UploadFile>();

                for (int i = 0; i < pFileArray.Count; i++)
                {
                    // Adds one UploadFile per name, in order, and keeps duplicates.
                    _Files.Add(new UploadFile(pFileArray[i]));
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
    /// di tipo UploadCustomer agli eventi delle Form esterne.
    /// </summary>
    public class LogFolderUploadingChangedEventArgs : LogFolderUploading
    {
        #region Constructors and destructors

        /// <summary>
        /// Costruttore di base
        /// </summary>
        public LogFolderUploadingChangedEventArgs()
        {
        }

        /// <summary>
        /// Costruttore che copia in input il risultato in output dell' oggetto eseguito
        /// </summary>
        /// <param name="pSource">Caricamento dati log in ingresso</param>
        public LogFolderUploadingChangedEventArgs(LogFolderUploading pSource)
        {
            try
            {
                _Status = pSource.Status;
                _CurrentFileIndex = pSource.CurrentFileIndex;
                // The list is shared by reference, not copied. Later per-file changes made through
                // the source are visible here, but a new list assigned to the source is not.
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
