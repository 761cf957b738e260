/*
 * Extends VelvoVex.IMasterDrv with the transport in use and with calls that read and write areas
 * through SaetAec argument objects.
 */
namespace TelbeLia
{
    public interface ISaetAecMasterDrv : VelvoVex.IMasterDrv
    {
        E_SaetAecCommunicationType CommunicationType { get; }

        SaetAecReadAreaResult ReadArea(SaetAecReadAreaArgs pReadArea);
        VelvoVex.SendMessageResult WriteArea(SaetAecWriteAreaArgs pWriteArea);
    }
}
