// Mono's WinForms, the registry and the serial stand-ins are per process: the test classes run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace HERO.Tests
{
    /// <summary>
    /// The tests' path helper; the root is found once, on first use.
    /// </summary>
    static class TestAssembly
    {
        /// <summary>the tree's root (HERO.sln, stubs/), above the tests' own folder</summary>
        internal static readonly string Root = FindRoot();

        static string FindRoot()
        {
            // Walks up from the folder of the test assembly; GetDirectoryName returns null above
            // the file system root, which ends the loop.
            for (string d = System.IO.Path.GetDirectoryName(typeof(TestAssembly).Assembly.Location); d != null; d = System.IO.Path.GetDirectoryName(d))
                if (System.IO.File.Exists(System.IO.Path.Combine(d, "HERO.sln"))) return d;
            // No HERO.sln in any parent: every test needing the stubs folder fails here.
            throw new System.IO.FileNotFoundException("HERO.sln");
        }
    }
}
