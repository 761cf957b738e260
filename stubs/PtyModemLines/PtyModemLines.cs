// Stand-in for the modem lines of a real serial port, for the tests and the examples (not the product's code):
// builds ptymodem.c beside this file with gcc, once per process, and maps Mono's MonoPosixHelper set_signal to it,
// so that SerialPort.Open works on the socat pseudo-terminals that the device stand-ins sit on.
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

static class PtyModemLines
{
    [DllImport("__Internal")]
    static extern void mono_dllmap_insert(IntPtr assembly, string dll, string func, string tdll, string tfunc);

    static readonly object _Lock = new object();
    static bool _Mapped;

    public static void Ensure()
    {
        lock (_Lock)
        {
            if (_Mapped || Type.GetType("Mono.Runtime") == null) { return; }
            string source = null;
            for (string d = Path.GetDirectoryName(typeof(PtyModemLines).Assembly.Location); d != null && source == null; d = Path.GetDirectoryName(d))
            {
                string c = Path.Combine(d, "stubs", "PtyModemLines", "ptymodem.c");
                if (File.Exists(c)) { source = c; }
            }
            if (source == null) { throw new FileNotFoundException("stubs/PtyModemLines/ptymodem.c"); }
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string so = Path.Combine(dir, "libptymodem.so");
            using (Process gcc = Process.Start(new ProcessStartInfo("gcc", "-shared -fPIC -O2 -o \"" + so + "\" \"" + source + "\"") { UseShellExecute = false }))
            {
                gcc.WaitForExit();
            }
            mono_dllmap_insert(IntPtr.Zero, "MonoPosixHelper", "set_signal", so, "set_signal");
            mono_dllmap_insert(IntPtr.Zero, "MonoPosixHelper", null, "libMonoPosixHelper.so", null);
            _Mapped = true;
        }
    }
}
