using System;

namespace EvsaBex
{
    /// <summary>
    /// Gestisce la struttura di un singolo file di log con argomentazioni legate
    /// alla sincronizzazione dati tra il cliente e il sito web.
    /// </summary>
    public class SyncFile
    {
        #region Constructors and destructors

        /// <summary>
        /// Costruttore di base
        /// </summary>
        public SyncFile()
        {
        }

        /// <summary>
        /// Contruttore con passaggio nome file
        /// </summary>
        /// <param name="pFileName"></param>
        public SyncFile(String pFileName)
        {
            // The name is stored as given, and null is not rejected.
            _FileName = pFileName;
        }

        #endregion

        #region Member

        private String _FileName = String.Empty;
        private E_SyncFileStatus _Status;

        #endregion
        
        #region Properties

        /// <summary>
        /// Nome file da sincronizzare.
        /// </summary>
        public String FileName
        {
            get { return _FileName; }
            set { _FileName = value; }
        }

        /// <summary>
        /// Indica lo stato della sincronizzazione del file.
        /// </summary>
        public E_SyncFileStatus Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

        /// <summary>
        /// Nome del file temporaneo
        /// </summary>
        public String TempFileName
        {
            // Built on every read from FileName, so "a.txt" gives "a.txt.tmp" and a null name
            // gives ".tmp". The suffix is a literal here and does not read Common.TempExtension.
            get { return _FileName + ".tmp"; }
        }

        #endregion
    }
}
