/*
 * Common contract that lets ModBus and MPUSB drivers be opened, read, written and told apart
 * through one reference.
 */
using VelvoVex;
using HERO_MPUSBDrv;
using VelvoVex.Utilities;

namespace TelbeLia
{
    public interface ISaetAecMasterDrv : IMasterDrv
    {
        SaetAecReadAreaResult ReadArea(SaetAecReadAreaArgs pReadArea);
        SendMessageResult WriteArea(SaetAecWriteAreaArgs pWriteArea);

        E_SaetAecCommunicationType CommunicationType { get;}
    }
}
