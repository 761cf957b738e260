// Stand-in for HERO_CheckSaetBoards.exe, the outside program the TintWise Starter runs from its own folder at start
// to check the USB connection of the dispenser boards. Exit code 0: connection fine; 1: a problem the program can
// solve when run again (elevated) with the argument \F (fix), which then exits 0.
// There are no boards here: it exits 0, or the code in the environment variable HERO_CHECKSAETBOARDS_EXIT (to try the
// starter's answer to 1). When HERO_CHECKSAETBOARDS_LOG names a file, each run appends its arguments there.
using System;
using System.IO;

namespace HERO_CheckSaetBoards
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string lArguments = string.Join(" ", args);
            string lLog = Environment.GetEnvironmentVariable("HERO_CHECKSAETBOARDS_LOG");
            if (!string.IsNullOrEmpty(lLog)) { File.AppendAllText(lLog, "run " + lArguments + Environment.NewLine); }

            // \F as the starter passes it; Mono's shell start (Verb runas) takes the backslash as an escape and leaves F
            if (Array.IndexOf(args, @"\F") >= 0 || Array.IndexOf(args, "/F") >= 0 || Array.IndexOf(args, "F") >= 0) { return 0; }
            int lCode;
            return int.TryParse(Environment.GetEnvironmentVariable("HERO_CHECKSAETBOARDS_EXIT"), out lCode) ? lCode : 0;
        }
    }
}
