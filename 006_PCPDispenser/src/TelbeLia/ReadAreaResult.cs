using System;
using System.Collections.Generic;
using VelvoVex;

namespace TelbeLia
{
    /// <summary>
    /// Risultato di una lettura di area: esito del messaggio (SendMessageResult) e parole lette.
    /// </summary>
    [Serializable()]
    public class ReadAreaResult : SendMessageResult
    {
        private MemoryWordList _WordList = new MemoryWordList();

        public ReadAreaResult() : base() { }

        public MemoryWordList WordList
        {
            get { return _WordList; }
            // Null is replaced by an empty list, so WordList is never null.
            set { _WordList = value ?? new MemoryWordList(); }
        }

        public static ReadAreaResult FromSendMessageResult(SendMessageResult pSendMsgResult)
        {
            ReadAreaResult ris = new ReadAreaResult();
            // Only the message outcome is copied; WordList stays empty until the caller fills it.
            ris.CopyFrom(pSendMsgResult);
            return ris;
        }
    }

    /// <summary>
    /// Esiti di un messaggio inviato a più schede; NotOkIndex = primo non riuscito, 0 se tutti riusciti, -1 se vuota.
    /// </summary>
    public class SendMessageResultList : List<SendMessageResult>
    {
        public int NotOkIndex
        {
            get
            {
                // An empty list gives -1, so callers can tell "no results" from a real index.
                if (Count == 0) return -1;
                int i = FindIndex(r => r.eResult != E_MessageResult.Ok);
                // When every result is Ok this returns 0, the same value as a failure at index 0.
                // Check the result at 0 to tell them apart.
                return i < 0 ? 0 : i;
            }
        }
    }

    /// <summary>
    /// Letture della stessa area da più schede; NotOkIndex come SendMessageResultList.
    /// </summary>
    public class SaetAecReadAreaResultList : List<SaetAecReadAreaResult>
    {
        public int NotOkIndex
        {
            get
            {
                if (Count == 0) return -1;
                int i = FindIndex(r => r.eResult != E_MessageResult.Ok);
                return i < 0 ? 0 : i;
            }
        }
    }
}
