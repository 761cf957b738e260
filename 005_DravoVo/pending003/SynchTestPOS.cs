// TEMPORARY, until 003 HERO_SynchTestPOS builds (branch w003; it needs 006): the members of HERO_SynchTestPOS
// that TintWiseStarter.LoadLicenseDataFromBoard calls, with no boards connected (OpenConnection fails).
// DravoVo.csproj compiles this file only while 003_HEROSynchTestPOS/HERO_SynchTestPOS.csproj does not exist.
using System;
using System.Collections.Generic;

namespace HERO_SynchTestPOS
{
    public enum E_ReadWriteResult { Failed, NotSupported, Ok, EEpronError, RunTimeError, ConnectionError, DataEmpty, DataReadSuccessfully = Ok }

    public class TesterPOSSynchData
    {
        public int CanistersNumber { get; set; }
        public int DispenserType { get; set; }
        public string SerialNumber { get; set; }
    }

    public class SynchTestPOS : IDisposable
    {
        public SynchTestPOS(int pNumberOfCanisters, string pDataPath) { DataList = new List<TesterPOSSynchData>(); }
        public List<TesterPOSSynchData> DataList { get; set; }
        public bool OpenConnection() { return false; }
        public List<E_ReadWriteResult> Read() { return new List<E_ReadWriteResult>(); }
        public void Dispose() { }
    }
}
