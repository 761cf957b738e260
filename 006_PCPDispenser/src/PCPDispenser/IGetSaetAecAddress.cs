/*
 * Joins both address sets and adds a flag for each protocol telling whether it is available.
 */
namespace TelbeLia
{
    public interface IGetSaetAecAddress : IGetAECAddress, IGetSAETAddress
    {
        bool AECAvailable { get;}
        bool SAETAvailable { get; }

  }
}
