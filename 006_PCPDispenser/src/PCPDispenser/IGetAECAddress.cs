/*
 * Exposes read-only Modbus starting addresses and a word count for one area.
 */
namespace TelbeLia
{
    public interface IGetAECAddress
    {
        int ModBusStartingAddress { get;}
        int ModBusNOfWords{get;}
        int ModBusAECVStartingAddress { get; }
    }
}
