using System;

namespace VelvoVex
{
    /// <summary>
    /// Codici FINS di un'area di memoria per una famiglia di PLC (CS/CJ o CV): codici bit/word, limiti e offset.
    /// </summary>
    [Serializable]
    public class PLCFinsAreaCode
    {
        /// <summary>
        /// An empty string means the table gives no code for that kind of access in this PLC
        /// family.
        /// </summary>
        public string BitMemory = "";
        public string WordMemory = "";
        public string BitWithForcedStatus = "";
        public string WordWithForcedStatus = "";
        public int MinAddress;
        public int MaxAddress;
        public int AddressOffset;
    }

    /// <summary>
    /// Descrizione di un'area di memoria Omron (PLCAreas.Item): comandi C-mode e codici FINS per modello.
    /// </summary>
    [Serializable]
    public class PLCAreaType
    {
        /// <summary>
        /// Selects which code set FinsCurrentModelAreaCode returns. Undefined falls back to the
        /// CS/CJ codes.
        /// </summary>
        public E_PLCModelCode ModelCode = E_PLCModelCode.Undefined;
        public E_PLCAreaType eAreaType;
        public int AreaBlock = -1;
        public string Description = "";
        public string CModeRegisterIOMemoryCommand = "";
        public string CModeForceBitCommand = "";
        public string CModeReadAreaCommand = "";
        public string CModeWriteAreaCommand = "";
        public PLCFinsAreaCode FinsCSCJModeAreaCode = new PLCFinsAreaCode();
        public PLCFinsAreaCode FinsCVModeAreaCode = new PLCFinsAreaCode();

        /// <summary>Codici FINS del modello: CV per CV500/CV1000/CV2000/CVM1, altrimenti CS/CJ.</summary>
        public PLCFinsAreaCode FinsCurrentModelAreaCode
        {
            get
            {
                // Any model not listed here, Undefined included, uses the CS/CJ codes.
                switch (ModelCode)
                {
                    case E_PLCModelCode.CV500:
                    case E_PLCModelCode.CV1000:
                    case E_PLCModelCode.CV2000:
                    case E_PLCModelCode.CVM1CPU01_E:
                    case E_PLCModelCode.CVM1CPU11_E:
                    case E_PLCModelCode.CVM1CPU21_E:
                        return FinsCVModeAreaCode;
                    default:
                        return FinsCSCJModeAreaCode;
                }
            }
        }
    }
}
