/*
 * Carries one read result from either driver type. It keeps the raw MPUSB result beside the ModBus
 * fields, along with a tag saying which driver produced it.
 */
using System;
using HERO_MPUSBDrv;
using VelvoVex;


namespace TelbeLia
{
    [Serializable()]
    public class SaetAecReadAreaResult : ModBusReadAreaResult
    {
        #region Costruttori
        public SaetAecReadAreaResult()
            : base()
        {

        }
        public SaetAecReadAreaResult(E_SaetAecCommunicationType pCommunicationType)
            : base()
        {
            _CommunicationType = pCommunicationType;
        }
        #endregion
        #region Variabili di Risultato
        /// <summary>
        /// Excluded from serialization, so a deserialized copy has a null SaetResult.
        /// </summary>
        [NonSerialized()]
        private MPUSBReadAreaResult _SaetResult;
        #endregion
        #region Proprietà
        public MPUSBReadAreaResult SaetResult
        {
            get { return _SaetResult; }
            set { _SaetResult = value; }
        }
        /// <summary>
        /// Parameterless construction leaves the tag as SAET_MPUSB.
        /// </summary>
        private E_SaetAecCommunicationType _CommunicationType = E_SaetAecCommunicationType.SAET_MPUSB;
        public E_SaetAecCommunicationType CommunicationType
        {
            get { return _CommunicationType; }
            set { _CommunicationType = value; }
        }
        #endregion

    }
}
