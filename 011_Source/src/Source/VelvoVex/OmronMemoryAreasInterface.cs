/*
 * Address contracts for PLC areas: a start address, a word count and an area type, plus building
 * write arguments for writable areas.
 */
namespace VelvoVex
{
    public interface IOmronGetAddress
    {
        int StartingAddress { get; }
        int NOfWords { get; }
        E_PLCAreaType PLCAreaType { get; }
    }

    public interface IOmronWriteableArea : IOmronGetAddress
    {
        OmronWriteAreaArgs GetWriteAreaArgs();
    }
}
