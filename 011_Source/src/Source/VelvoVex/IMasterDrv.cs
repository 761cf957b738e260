/*
 * Connection contract that opens a connection, optionally on a port number, closes it, reports
 * whether it is open and exposes diagnostics.
 */
namespace VelvoVex
{
    public interface IMasterDrv
    {
        void CloseConnection();
        bool OpenConnection();
        bool OpenConnection(int pPortNumber);
        int PortNumber { get; set; }
        bool IsOpen { get; }
        SPDiagnostic MSGDiagnostic { get; }
    }
}
