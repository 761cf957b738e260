using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using HERO_SynchTestPOS;
using Xunit;

namespace HERO.Tests
{
    public class HERO_SynchTestPOSTests
    {
        // OpenConnection's autodetect saves the ports it found in TelbeLia's user settings (user.config under
        // $XDG_DATA_HOME, a path Mono fixes at a process's first settings access): each job runs in a child process
        // (Mono's csharp shell) whose XDG folders, registry and working folder are in the test's temp folder.
        // The script plugs the stand-in SAET boards (stubs/PumpBoard) on "USB" with a board index, a firmware n.r and
        // the licence area (SAET byte 328, 10 bytes: canisters, dispenser type, 8-byte serial number).
        static string RunJob(string dir, string boards, string job)
        {
            // The script goes in the test's own temp folder. bin is where the test assemblies sit,
            // and both the -r references and MONO_PATH point at it.
            string bin = Path.GetDirectoryName(typeof(HERO_SynchTestPOSTests).Assembly.Location), script = Path.Combine(dir, "job.cs");
            // Boards are plugged before SynchTestPOS is built so OpenConnection's autodetect finds
            // them. An empty serial leaves the 8 serial bytes zero. A serial longer than 8
            // characters would not fit in the 10-byte area, and CopyTo then throws.
            File.WriteAllText(script,
                "using HERO_MPUSBDrv; using HERO_SynchTestPOS;\n" +
                "Action<int, int, int, int, int, string> Plug = (index, version, release, canisters, type, serial) => {\n" +
                "  PumpBoard b = new PumpBoard(index) { FirmwareVersion = (byte)version, FirmwareRelease = (byte)release };\n" +
                "  byte[] area = new byte[10]; area[0] = (byte)canisters; area[1] = (byte)type; System.Text.Encoding.ASCII.GetBytes(serial).CopyTo(area, 2);\n" +
                "  b.WriteBytes(328, area); PumpBoard.Usb.Add(b); };\n" + boards +
                "SynchTestPOS s = new SynchTestPOS(32, @\"" + dir + "\");\n" +
                "Console.WriteLine(\"open \" + s.OpenConnection());\n" + job +
                "Console.WriteLine(\"dispose \" + s.Dispose());\n");
            ProcessStartInfo psi = new ProcessStartInfo("csharp", "-r:" + Path.Combine(bin, "HERO_MPUSBDrv.dll") + " -r:" +
                Path.Combine(bin, "HERO_SynchTestPOS.dll") + " " + script)
                { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = dir };
            // Lets the script resolve HERO_MPUSBDrv, HERO_SynchTestPOS and what they load from the
            // build folder.
            psi.EnvironmentVariables["MONO_PATH"] = bin;
            // Registry writes go under the temp folder, so each job starts with an empty registry.
            psi.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(dir, "registry");
            // Data and config share one folder, so user.config lands below dir/home, where the
            // test searches for it.
            psi.EnvironmentVariables["XDG_DATA_HOME"] = psi.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(dir, "home");
            psi.EnvironmentVariables.Remove("DISPLAY"); // an error's MessageBox then throws instead of waiting for a click
            using (Process p = Process.Start(psi))
            {
                // Both pipes are read at once. A child that fills one pipe while nobody reads it
                // would block and never exit.
                Task<string> output = p.StandardOutput.ReadToEndAsync(), error = p.StandardError.ReadToEndAsync();
                // A hung child is killed after 60 s. Its partial output then fails the string
                // comparison instead of hanging the test.
                if (!p.WaitForExit(60000)) p.Kill();
                // Expected strings use "\n" only.
                return (output.Result + error.Result).Replace("\r", "");
            }
        }

        static string NewTempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void ReadGivesEachBoardsLicenceDataAndKeepsTheBoardFiles()
        {
            string dir = NewTempDir();
            // Board 0 carries a licence (24 canisters, type 5, a serial). Board 1's area is all
            // zero, so it reads back as DataEmpty.
            string output = RunJob(dir, "Plug(0, 2, 3, 24, 5, \"12345678\"); Plug(1, 2, 10, 0, 0, \"\");\n",
                "List<E_ReadWriteResult> r = s.Read();\n" +
                "Console.WriteLine(\"read \" + (r[0] == E_ReadWriteResult.DataReadSuccessfully) + \" \" + r[1] + \" \" + r.Count);\n");
            Assert.Equal("open True\nread True DataEmpty 2\ndispose True\n", output);
            // the ports autodetect found (USB instances 0 and 1) are saved for the next start
            string config = File.ReadAllText(Directory.GetFiles(Path.Combine(dir, "home"), "user.config", SearchOption.AllDirectories)[0]);
            Assert.Matches("DefaultComPort\"[^>]*>\\s*<value>-1<", config);
            // Reads back the board files SynchTestPOS left in dir after the child has exited.
            SynchDataList saved = new SynchDataList(true, 32, dir);
            Assert.Equal(2, saved.Count);
            Assert.Equal(new object[] { 24, 5, "12345678" }, new object[] { saved[0].CanistersNumber, saved[0].DispenserType, saved[0].SerialNumber });
            // The empty serial is kept as 8 zero bytes.
            Assert.Equal(new byte[8], saved[1].SerialNumberByte);
        }

        [Fact]
        public void WriteStoresTheDataOnSupportedBoardsAndSavesTheEEProm()
        {
            string dir = NewTempDir();
            // Board 0 has firmware 2.0 and board 1 has 1.9. Only board 0 takes the write: board 1
            // gets NotSupported and its area stays zero.
            string output = RunJob(dir, "Plug(0, 2, 0, 0, 0, \"\"); Plug(1, 1, 9, 0, 0, \"\");\n",
                "for (int i = 0; i < 2; i++) { s.DataList[i].CanistersNumber = 32; s.DataList[i].DispenserType = 7; s.DataList[i].SerialNumber = \"00042817\"; }\n" +
                "List<E_ReadWriteResult> r = s.Write();\n" +
                "Console.WriteLine(\"write \" + (r[0] == E_ReadWriteResult.Ok) + \" \" + r[1]);\n" +
                "Console.WriteLine(\"board0 \" + BitConverter.ToString(PumpBoard.Usb[0].ReadBytes(328, 10)) + \" \" + (PumpBoard.Usb[0].EEPromSaves > 0));\n" +
                "Console.WriteLine(\"board1 \" + BitConverter.ToString(PumpBoard.Usb[1].ReadBytes(328, 10)));\n");
            // Worked bytes: 32 canisters is 20 and type 7 is 07. "00042817" in ASCII is
            // 30-30-30-34-32-38-31-37.
            Assert.Equal("open True\nwrite True NotSupported\n" +
                "board0 20-07-30-30-30-34-32-38-31-37 True\nboard1 00-00-00-00-00-00-00-00-00-00\ndispose True\n", output);
            SynchDataList saved = new SynchDataList(true, 32, dir);
            Assert.Equal(new object[] { 32, 7, "00042817" }, new object[] { saved[0].CanistersNumber, saved[0].DispenserType, saved[0].SerialNumber });
        }
    }
}
