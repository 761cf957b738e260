/*
 * Outcome codes for comparisons and for per-board reads and writes; DataReadSuccessfully is an
 * alias of Ok.
 */
namespace HERO_SynchTestPOS
{
    public enum E_CompareResult
    {
        Equals,
        NotEquals,
        Empty,
        NotSupported,
        Error
    }
    public enum E_ReadWriteResult
    {
        Failed,
        NotSupported,
        Ok,
        EEpronError,
        RunTimeError,
        ConnectionError,
        DataEmpty,
        DataReadSuccessfully = Ok,
    }
}
