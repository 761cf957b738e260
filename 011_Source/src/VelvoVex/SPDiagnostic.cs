/*
 * Keeps seven message counters for a communication link (sent, executed, not executed, NACK,
 * no-answer, CRC and other errors) and exposes them to COM callers through
 * ComSPDiagnosticInterface. The class only stores the values; callers update them through the
 * setters and clear them with Reset.
 */
using System;


namespace VelvoVex
{
   /// <summary>
   /// With ClassInterfaceType.None, COM sees no generated class interface, only the interfaces the
   /// class implements; the fixed GUID keeps the COM identity the same across builds.
   /// </summary>
   [Serializable]
    [System.Runtime.InteropServices.GuidAttribute("1D967aE8-EBBA-33C7-955E-E72A2064F938")] // 1D967aE8-EBBA-33C7-955E-E72A2064F938
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public  class SPDiagnostic : ComSPDiagnosticInterface
    {
        #region Campi privati
        private int _SentMSG;
        private int _ExecutedMSG;
        private int _NotExecutedMSG;
        private int _NackErrors;
        private int _NoAnswerErrors;
        private int _OtherErrors;
        private int _CRCErrors;
        #endregion
        #region Proprietà private
        #endregion
        #region Costruttori
        public SPDiagnostic()
            : base()
        {

        }
        #endregion



        #region Proprietà pubbliche
        /// <summary>
        /// SentMSG is independent of the other counters; nothing here keeps it equal to their sum.
        /// </summary>
        public int SentMSG
        {
            get { return _SentMSG; }
            set { _SentMSG = value; }
        }

        public int ExecutedMSG
        {
            get { return _ExecutedMSG; }
            set { _ExecutedMSG = value; }
        }

        public int NotExecutedMSG
        {
            get { return _NotExecutedMSG; }
            set { _NotExecutedMSG = value; }
        }

        public int NackErrors
        {
            get { return _NackErrors; }
            set { _NackErrors = value; }
        }

        public int NoAnswerErrors
        {
            get { return _NoAnswerErrors; }
            set { _NoAnswerErrors = value; }
        }

        public int CRCErrors
        {
            get { return _CRCErrors; }
            set { _CRCErrors = value; }
        }

        public int OtherErrors
        {
            get { return _OtherErrors; }
            set { _OtherErrors = value; }
        }
        #endregion
        #region Open & Close
        /// <summary>
        /// Sets all seven counters back to zero in one call; the order of the assignments has no
        /// effect because the counters are independent.
        /// </summary>
        public void Reset()
        {
            _SentMSG = 0;
            _ExecutedMSG = 0;
            _NoAnswerErrors = 0;
            _NotExecutedMSG = 0;
            _NackErrors = 0;
            _CRCErrors = 0;
            _OtherErrors = 0;
        }
        #endregion
        #region Metodi Privati
        #endregion
    }
}
