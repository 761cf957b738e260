/*
 * Read-only result contract that exposes a single integer free-running counter.
 */
namespace VelvoVex
{
    public interface IGetFreeRunningCounterResult
    {
        int FreeRunningCounter { get; }
    }
}
