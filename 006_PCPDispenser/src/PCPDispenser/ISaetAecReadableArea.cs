/*
 * Describes an area that fills itself either from Modbus words or from an MPUSB read result, and
 * returns a bool.
 */
namespace TelbeLia
{
    public interface ISaetAecReadableArea : IGetSaetAecAddress, IGetAECAddress, IGetSAETAddress
    {
        bool FromMemoryWordList(VelvoVex.MemoryWordList pWordList);
        bool FromMPUSBByteArray(HERO_MPUSBDrv.MPUSBReadAreaResult pMPUSBResult);
    }
}
