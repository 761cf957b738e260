/*
 * Declares an internal COM contract, usable only within its own assembly, of read-only int message
 * counters: sent, executed, not executed, and NACK, no-answer, CRC and other errors. Reset sits
 * beside the counters.
 */
namespace VelvoVex
{
    using System.Runtime.InteropServices;

    [GuidAttribute("DAAABCD1-4BC3-4BC5-AC49-E4746996C83F")]
    internal interface ComSPDiagnosticInterface
    {
        int SentMSG
        {
            get;
        }

        int ExecutedMSG
        {
            get;
        }

        int NotExecutedMSG
        {
            get;
        }

        int NackErrors
        {
            get;
        }

        int NoAnswerErrors
        {
            get;
        }

        int CRCErrors
        {
            get;
        }

        int OtherErrors
        {
            get;
        }

        void Reset();
    }
}
