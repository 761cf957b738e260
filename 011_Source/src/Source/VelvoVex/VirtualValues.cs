using System;
using SelbeBex;

namespace VelvoVex
{
    /// <summary>
    /// Common command result: an executed flag, a message result, a NACK error code, a runtime
    /// exception and a demo-mode flag.
    /// </summary>
    public interface IVCdmResult
    {
        bool CmdExecuted { get; set; }
        E_MessageResult eResult { get; set; }
        int NackErrorCode { get; set; }
        Exception RunTimeException { get; set; }
        bool InDemoMode { get; set; }
    }
}
