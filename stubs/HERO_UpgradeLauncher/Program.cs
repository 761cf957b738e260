// Stand-in for HERO_UpgradeLauncher.exe, the outside program that HERO_UpgradeUtilities.UpgradeDownloader.ExecuteUpgrade
// copies to the update folder and starts with:
//   WaitingTime:<ms> WaitingProcess:"<name>" WaitingTimeOut:<ms> UpgradeFile:"<setup>" UpgradeArguments:"<args>"
//   SenderFile:"<exe>" SenderArguments:"<args>"
// It waits WaitingTime, waits (at most WaitingTimeOut) for the process named WaitingProcess to end, runs UpgradeFile with
// its arguments until it ends, then starts SenderFile again with its arguments. Exit code: the setup's exit code.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace HERO_UpgradeLauncher
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Dictionary<string, string> a = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string arg in args)
            {
                int i = arg.IndexOf(':');
                if (i > 0) { a[arg.Substring(0, i)] = arg.Substring(i + 1).Trim('"'); }
            }
            string v;
            Thread.Sleep(a.TryGetValue("WaitingTime", out v) ? int.Parse(v) : 0);

            DateTime end = DateTime.Now.AddMilliseconds(a.TryGetValue("WaitingTimeOut", out v) ? int.Parse(v) : 0);
            int me = Process.GetCurrentProcess().Id;
            while (a.TryGetValue("WaitingProcess", out v) && v != "" && DateTime.Now < end
                   && Array.Exists(Process.GetProcessesByName(v), p => p.Id != me))
            {
                Thread.Sleep(100);
            }

            int exitCode = -1;
            if (a.TryGetValue("UpgradeFile", out v) && v != "")
            {
                a.TryGetValue("UpgradeArguments", out string upgradeArgs);
                Process setup = Start(v, upgradeArgs);
                setup.WaitForExit();
                exitCode = setup.ExitCode;
            }
            if (a.TryGetValue("SenderFile", out v) && v != "")
            {
                a.TryGetValue("SenderArguments", out string senderArgs);
                Start(v, senderArgs);
            }
            return exitCode;
        }

        private static Process Start(string pFile, string pArguments)
        {
            // UseShellExecute=false as ExecuteUpgrade does: on Mono a .NET .exe is run through mono
            ProcessStartInfo psi = new ProcessStartInfo(pFile, pArguments ?? "");
            psi.UseShellExecute = false;
            return Process.Start(psi);
        }
    }
}
