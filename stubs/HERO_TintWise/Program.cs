// Stand-in for HERO_TintWise.exe, the main program (the host of the dispenser, scale and barcode drivers) that the
// TintWise Starter runs through LicensedProcessManager:  HERO_TintWise.exe <launch token> [starter arguments] [ONLYDEMO:1]
// What it does, as the starter expects of it (folders from HEROPath, i.e. the registry values of the data folder):
//  - refuses to run (exit code 2) unless the first argument is a launch token of the last 30 s (RenbeLix);
//  - appends "started <arguments>" to <Data>/TWITmp/HERO_TintWise.log;
//  - holds <Data>/TWITmp/<i>.bsy while loading (HERO_TINTWISE_LOADMS ms, default 1000); i from INSTANCE:<i>, default 0;
//  - LOGIN:<n>: writes login.dat (the login index n) by renaming login.tmp, as the real program does on a login;
//    LICENSE:1: writes license.dat the same way (the user asked for the licence form);
//  - ends (exit code 0) when <Data>/TWITmp/Exit.cmd appears (or the folder is gone).
using System;
using System.IO;
using System.Threading;
using SelbeBex.Statics;

namespace HERO_TintWise
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0 || !RenbeLix.StarterUtilities.StaticValidateArgumentsString(args[0], 30000)) { return 2; }

            string lTemp = HEROPath.TintWiseInstanceTempPath;
            Directory.CreateDirectory(lTemp);
            File.AppendAllText(Path.Combine(lTemp, "HERO_TintWise.log"), "started " + string.Join(" ", args, 1, args.Length - 1) + Environment.NewLine);

            int lInstance = 0;
            string lLogin = null, lLicense = null;
            foreach (string lArg in args)
            {
                if (lArg.StartsWith("INSTANCE:", StringComparison.OrdinalIgnoreCase)) { lInstance = int.Parse(lArg.Substring(9)); }
                if (lArg.StartsWith("LOGIN:", StringComparison.OrdinalIgnoreCase)) { lLogin = lArg.Substring(6); }
                if (lArg.StartsWith("LICENSE:", StringComparison.OrdinalIgnoreCase)) { lLicense = lArg.Substring(8); }
            }

            string lBusy = HEROPath.TintWiseInstanceBusyFileFullPath(lInstance);
            File.WriteAllText(lBusy, "");
            int lLoadMs;
            Thread.Sleep(int.TryParse(Environment.GetEnvironmentVariable("HERO_TINTWISE_LOADMS"), out lLoadMs) ? lLoadMs : 1000);
            File.Delete(lBusy);

            if (lLogin != null) { WriteByRename(HEROPath.TintWiseInstanceLoginFileFullPath, lLogin); }
            if (lLicense != null) { WriteByRename(HEROPath.TintWiseInstanceLicenseFileFullPath, lLicense); }

            while (!File.Exists(HEROPath.TintWiseInstanceExitFileFullPath) && Directory.Exists(lTemp)) { Thread.Sleep(100); }
            return 0;
        }

        private static void WriteByRename(string pFullFileName, string pText)
        {
            string lTmp = Path.ChangeExtension(pFullFileName, ".tmp");
            File.WriteAllText(lTmp, pText + Environment.NewLine);
            if (File.Exists(pFullFileName)) { File.Delete(pFullFileName); }
            // a rename the starter's watcher sees as one (Mono's File.Move links and deletes: Created, not Renamed)
            if (Path.DirectorySeparatorChar == '/') { rename(lTmp, pFullFileName); } else { File.Move(lTmp, pFullFileName); }
        }

        [System.Runtime.InteropServices.DllImport("libc", SetLastError = true)]
        private static extern int rename(string pOldPath, string pNewPath);
    }
}
