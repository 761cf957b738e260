using System.IO;
using SelbeBex.Statics;
using Xunit;

namespace HERO.Tests
{
    public class SelbeBexTests
    {
        static string NewTempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void IniWriteThenReadGivesTheValue()
        {
            string ini = Path.Combine(NewTempDir(), "NIT_Config.ini");
            Assert.True(INIFile.WriteINIValue(ini, "General", "Language", "IT"));
            Assert.True(INIFile.WriteINIValue(ini, "Units", "ID", "3"));
            Assert.True(INIFile.WriteINIValue(ini, "GENERAL", "language", "EN"));
            Assert.Equal("EN", INIFile.ReadINIValue(ini, "general", "LANGUAGE", "x"));
            Assert.Equal("3", INIFile.ReadINIValue(ini, "Units", "ID", "x"));
            Assert.Equal("def", INIFile.ReadINIValue(ini, "Units", "Missing", "def"));
            Assert.Equal("def", INIFile.ReadINIValue(ini + ".none", "Units", "ID", "def"));
        }

        [Fact]
        public void ZipThenUnzipGivesTheSameFiles()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(dir, "src", "sub"));
            File.WriteAllText(Path.Combine(dir, "src", "a.txt"), "alpha");
            File.WriteAllText(Path.Combine(dir, "src", "sub", "b.txt"), "beta");
            string zip = Path.Combine(dir, "out", "f.zip");
            ZipFileCompression.CompressFolder(zip, Path.Combine(dir, "src"), false);
            ZipFileCompression.DecompressZipFile(zip, Path.Combine(dir, "dst"));
            Assert.Equal("alpha", File.ReadAllText(Path.Combine(dir, "dst", "a.txt")));
            Assert.Equal("beta", File.ReadAllText(Path.Combine(dir, "dst", "sub", "b.txt")));
        }
    }
}
