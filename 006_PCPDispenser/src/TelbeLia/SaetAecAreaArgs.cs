using System;
using HERO_MPUSBDrv;
using VelvoVex;

namespace TelbeLia
{
    /// <summary>Area da leggere: indirizzo ModBus (1-based) e numero di parole.</summary>
    public class ReadAreaArgs
    {
        protected int _StartingAddress;
        protected int _NOfWords;
        public virtual int StartingAddress { get { return _StartingAddress; } set { _StartingAddress = value; } }
        public virtual int NOfWords { get { return _NOfWords; } set { _NOfWords = value; } }
    }

    /// <summary>Area da scrivere: indirizzo ModBus (1-based) e parole.</summary>
    public class WriteAreaArgs
    {
        protected int _StartingAddress;
        protected MemoryWordList _WordList = new MemoryWordList();
        public virtual int StartingAddress { get { return _StartingAddress; } set { _StartingAddress = value; } }
        public virtual MemoryWordList WordList { get { return _WordList; } set { _WordList = value; } }
    }

    public class ModBusReadAreaArgs : ReadAreaArgs { }

    public class ModBusWriteAreaArgs : WriteAreaArgs { }

    /// <summary>Indirizzo AECV (doppia parola) e numero di parole di un'area AEC.</summary>
    public class GetAECAddressResult
    {
        public GetAECAddressResult(int pModBusAECVStartingAddress, int pModBusNOfWords)
        {
            ModBusAECVStartingAddress = pModBusAECVStartingAddress;
            ModBusNOfWords = pModBusNOfWords;
        }
        public int ModBusAECVStartingAddress { get; private set; }
        public int ModBusNOfWords { get; private set; }
        public int ModBusStartingAddress
        {
            // Derived from the AECV double-word address by AECModBusAddressConversion on every
            // read.
            get { return AECModBusAddressConversion.GetModBusStartingAddress(ModBusAECVStartingAddress); }
        }
    }

    /// <summary>
    /// Lettura di un'area per tutte e due le schede: ModBus (AEC) e byte USB (SAET); i valori di una metà
    /// si leggono solo se quella metà è disponibile.
    /// </summary>
    public class SaetAecReadAreaArgs : ModBusReadAreaArgs
    {
        private ISaetAecReadableArea _Area;

        public SaetAecReadAreaArgs(ISaetAecReadableArea pArea)
        {
            _Area = pArea;
        }
        public bool AECAvailable { get { return _Area.AECAvailable; } }
        public bool SAETAvailable { get { return _Area.SAETAvailable; } }
        /// <summary>
        /// When a half is not available, its address and size read as 0 and the area is not asked.
        /// </summary>
        public int SAETAddress { get { return SAETAvailable ? _Area.SAETAddress : 0; } }
        public int SAETNOfBytes { get { return SAETAvailable ? _Area.SAETNOfBytes : 0; } }
        /// <summary>
        /// Same rule for the ModBus half: 0 when AEC is not available.
        /// </summary>
        public override int StartingAddress { get { return AECAvailable ? _Area.ModBusStartingAddress : 0; } }
        public override int NOfWords { get { return AECAvailable ? _Area.ModBusNOfWords : 0; } }
    }

    /// <summary>
    /// Scrittura di un'area per tutte e due le schede. I dati si convertono all'invio (ToAECMemoryWordList /
    /// ToMPUSBWriteAreaArgs), perché chi la costruisce può cambiare l'area (es. BoardIndex) fra un invio e l'altro.
    /// </summary>
    public class SaetAecWriteAreaArgs : ModBusWriteAreaArgs
    {
        private ISaetAecWriteableArea _Area;
        private GetAECAddressResult _AECAddress;
        private MPUSBWriteAreaArgs _SaetArgs;

        public SaetAecWriteAreaArgs() { }

        public SaetAecWriteAreaArgs(ISaetAecWriteableArea pArea)
        {
            _Area = pArea;
        }

        public SaetAecWriteAreaArgs(GetAECAddressResult pAECAddress, MemoryWordList pWordList)
        {
            _AECAddress = pAECAddress;
            _WordList = pWordList;
        }

        public SaetAecWriteAreaArgs(MPUSBWriteAreaArgs pSaetArgs)
        {
            _SaetArgs = pSaetArgs;
        }

        public virtual bool AECAvailable
        {
            // Without an area, AEC counts as available only when no MPUSB args were given. So the
            // parameterless and (GetAECAddressResult, WordList) constructors are AEC-only, and the
            // MPUSB constructor is SAET-only.
            get { return _Area != null ? _Area.AECAvailable : _SaetArgs == null; }
        }
        public virtual bool SAETAvailable
        {
            get { return _Area != null ? _Area.SAETAvailable : _SaetArgs != null; }
        }
        public override int StartingAddress
        {
            get
            {
                // Precedence is area, then AEC address result, then the setter value. The setter
                // has no effect while an area or AEC address is present.
                if (_Area != null) return _Area.ModBusStartingAddress;
                if (_AECAddress != null) return _AECAddress.ModBusStartingAddress;
                return _StartingAddress;
            }
            set { _StartingAddress = value; }
        }
        public override MemoryWordList WordList
        {
            // With an area, a new word list is built from it on every read, and the setter value
            // is ignored.
            get { return _Area != null ? _Area.ToAECMemoryWordList() : _WordList; }
            set { _WordList = value; }
        }
        public virtual MPUSBWriteAreaArgs SaetArgs
        {
            get
            {
                // Without an area, the MPUSB args are returned as given, possibly null.
                if (_Area == null) return _SaetArgs;
                MPUSBWriteAreaArgs lArgs = _Area.ToMPUSBWriteAreaArgs();
                // The area's SAET address overwrites the converted args' address, so it always
                // follows the current area.
                lArgs.StartingAddress = _Area.SAETAddress;
                return lArgs;
            }
        }
    }
}
