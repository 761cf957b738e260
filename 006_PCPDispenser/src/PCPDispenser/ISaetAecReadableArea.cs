namespace TelbeLia
{
    public interface ISaetAecReadableArea : IGetSaetAecAddress, IGetAECAddress, IGetSAETAddress
    {
        bool FromMemoryWordList(VelvoVex.MemoryWordList pWordList);
        bool FromMPUSBByteArray(ALNONOR_MPUSBDrv.MPUSBReadAreaResult pMPUSBResult);
    }
}
