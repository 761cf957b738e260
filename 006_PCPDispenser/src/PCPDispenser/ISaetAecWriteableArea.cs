namespace TelbeLia
{
    public interface ISaetAecWriteableArea : IGetSaetAecAddress, IGetAECAddress, IGetSAETAddress
    {
        VelvoVex.MemoryWordList ToAECMemoryWordList();
        ALNONOR_MPUSBDrv.MPUSBWriteAreaArgs ToMPUSBWriteAreaArgs();
    }
}
