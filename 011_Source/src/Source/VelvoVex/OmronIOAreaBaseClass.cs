/*
 * Contract for a readable PLC area. It builds its own read arguments and fills itself from either
 * a read-area result or a send-message result.
 */
using SelbeBex;

namespace VelvoVex
{
    public interface IOmronReadableArea : IOmronGetAddress, IVCdmResult
    {
        OmronReadAreaArgs GetReadAreaArgs();
        bool FromReadAreaResult(OmronReadAreaResult pReadAreaResult);
        bool FromSendMessageResult(SendMessageResult pSendMessageResult);
    }
}
