/*
 * Describes an area that turns itself into Modbus words or into MPUSB write arguments.
 */
namespace TelbeLia
{
    public interface ISaetAecWriteableArea : IGetSaetAecAddress, IGetAECAddress, IGetSAETAddress
    {
        VelvoVex.MemoryWordList ToAECMemoryWordList();
        HERO_MPUSBDrv.MPUSBWriteAreaArgs ToMPUSBWriteAreaArgs();
    }
}
