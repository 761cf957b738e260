/*
 * Command result that holds a version number, a release and a day, month and year as bytes, and
 * converts them to a long, a double or a string.
 */
namespace VelvoVex
{
    public interface IGetVersionResult:IVCdmResult
    {
        byte VersionNumber { get; }
        byte VersionRelease { get; }
        byte VersionDay { get; }
        byte VersionMonth { get; }
        byte VersionYear { get; }
        long GetDateAsLong();

        double GetVersion();
        string GetVersionString();
    }
}
