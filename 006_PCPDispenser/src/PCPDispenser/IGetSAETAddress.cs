/*
 * Exposes a read-only SAET address and byte count for one area.
 */
namespace TelbeLia
{
    public interface IGetSAETAddress
    {
        int SAETAddress { get; }
        int SAETNOfBytes { get;}

    }
}
