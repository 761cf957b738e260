using System;

namespace EvsaBex
{
    /// <summary>
    /// Questa classe determina lo stato della sincronizzazione per una lista di clienti
    /// </summary>
    public class LogCustomerListSynchronizing
    {
        #region Constructors and destructors

        /// <summary>
        /// Costruttore di base
        /// </summary>
        public LogCustomerListSynchronizing()
        {
        }

        /// <summary>
        /// Membri
        /// </summary>
        protected int _CustomersCount;
        protected E_SyncCustomerListStatus _Status;
        /// <summary>
        /// -1 means no customer has started yet. PercProgressValue reports 0 while the index is
        /// negative.
        /// </summary>
        protected int _CurrentCustomerIndex = -1;
        protected bool _Aborted;

        /// <summary>
        /// Contruttore a partire questa istanza e' associata ad una lista di clienti.
        /// </summary>
        /// <param name="pSender">Lista di clienti</param>
        public LogCustomerListSynchronizing(LogCustomerList pSender)
        {
            try
            {
                // Only the count is taken here, and later changes to pSender.Items are not
                // tracked. A null pSender throws.
                _CustomersCount = pSender.Items.Count;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Contruttore a partire dal numero di clienti da sincronizzare.
        /// </summary>
        /// <param name="pCustomersCount">Numero di clienti.</param>
        public LogCustomerListSynchronizing(int pCustomersCount)
        {
            // The count is not checked. Zero or a negative value makes PercProgressValue give 100
            // as soon as the index reaches 0.
            _CustomersCount = pCustomersCount;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Indica l'indice del cliente corrente in sincronizzazione
        /// </summary>
        public int CurrentCustomerIndex
        {
            get { return _CurrentCustomerIndex; }
            set { _CurrentCustomerIndex = value; }
        }

        /// <summary>
        /// Indica quanti clienti verranno sincronizzati.
        /// </summary>
        public int CustomersCount
        {
            get { return _CustomersCount; }
            set { _CustomersCount = value; }
        }

        /// <summary>
        /// Indica lo stato della sincronizzazione
        /// </summary>
        public E_SyncCustomerListStatus Status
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

                    // Ok always gives 100. NotStarted, Started, Failed and unlisted states give 0
                    // whatever the index.
                    switch (_Status)
                    {
                        case E_SyncCustomerListStatus.SynchronizingCustomers:
                        case E_SyncCustomerListStatus.NotComplete:
                            if (_CurrentCustomerIndex < 0)
                            {
                                aReturnValue = 0;
                            }
                            else if (_CurrentCustomerIndex >= _CustomersCount)
                            {
                                aReturnValue = 100;
                            }
                            else
                            {
                                // The index counts customers already done. With 4 customers and an
                                // index of 1 the result is 25. The branch above keeps this from
                                // dividing by a count of zero.
                                aReturnValue = ((_CurrentCustomerIndex) * 100d) / _CustomersCount;
                            }
                            break;
                        case E_SyncCustomerListStatus.Ok:
                            aReturnValue = 100;
                            break;
                        case E_SyncCustomerListStatus.NotStarted:
                        case E_SyncCustomerListStatus.Started:
                        case E_SyncCustomerListStatus.Failed:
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

        /// <summary>
        /// Indica se la sincronizzazione e' stata annullata.
        /// </summary>
        public bool Aborted
        {
            get { return _Aborted; }
            set { _Aborted = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Resetta le variabili
        /// </summary>
        public void Reset()
        {
            try
            {
                // CustomersCount and Aborted are left as they were.
                _CurrentCustomerIndex = -1;
                _Status = E_SyncCustomerListStatus.NotStarted;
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
                // Scales the value to the range 0–100.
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
                // Math.Round rounds half to even. With pMax 100 and 12.5 percent the result is 12,
                // and with 13.5 percent it is 14. With 3 customers and an index of 1, 33.33
                // percent gives 33.
                return (int)Math.Round((pMax) * (PercProgressValue) / 100, 0);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion
    }
}
