using System.IO;
using SelbeBex.Statics;
using Xunit;

namespace HERO.Tests
{
    public class SelbeBexTests
    {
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
