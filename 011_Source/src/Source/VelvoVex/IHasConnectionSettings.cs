/*
 * Contract for objects that hold connection settings and a translater, plus read-only socket and
 * serial-port autodetect switches.
 */
using HERO_Translater;
using SelbeBex;

namespace VelvoVex
{
    public interface IHasConnectionSettings
    {
        bool AllowSocketConnection { get; }
        bool AlwaysAutodetectSerialPort { get; }
        VConnectionSettings ConnectionSettings { get; set; }
        TranslaterDrv Translater { get; set; }
    }
}
