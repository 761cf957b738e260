using System;

namespace EvsaBex
{
    /// <summary>
    /// Permette di gestire il cambio di stato del processo
    /// di sincronizzazione dei log
    /// </summary>
    public class LogCustomerListSynchronizingChangedEventArgs : LogCustomerListSynchronizing
    {
        #region Constructors and destructors

        /// <summary>
        /// Costruttore di base.
        /// </summary>
        public LogCustomerListSynchronizingChangedEventArgs()
            : base()
        {

        }

        /// <summary>
        /// Construttore che eredita lo stato dalla sorgente
        /// </summary>
        /// <param name="pSource"></param>
        public LogCustomerListSynchronizingChangedEventArgs(LogCustomerListSynchronizing pSource)
            : base()
        {
            try
            {
                // Takes a snapshot of the four fields, so later changes to pSource do not reach
                // handlers. A null pSource throws.
                _Status = pSource.Status;
                _CustomersCount = pSource.CustomersCount;
                _CurrentCustomerIndex = pSource.CurrentCustomerIndex;
                _Aborted = pSource.Aborted;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region Member

        /// <summary>
        /// This is not copied from the source and stays null until it is set.
        /// </summary>
        private LogCustomerSynchronizing _CurrentCustomerSyncronizing;

        #endregion

        #region Properties

        /// <summary>
        /// Ritorna l'istanza della sincronizzazione del cliente corrente.
        /// </summary>
        public LogCustomerSynchronizing CurrentCustomerSyncronizing
        {
            get { return _CurrentCustomerSyncronizing; }
            set { _CurrentCustomerSyncronizing = value; }
        }

        #endregion
    }
}
