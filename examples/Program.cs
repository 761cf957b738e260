using System;
using System.Linq;
using System.Reflection;

namespace Examples
{
    /// <summary>
    /// Does the host's part for the drivers and libraries: "mono Examples.exe &lt;Name&gt; [args]" runs
    /// the static Run(string[]) of the class Examples.&lt;Name&gt; (one file per example).
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            Type[] examples = typeof(Program).Assembly.GetTypes().Where(t => t.GetMethod("Run", BindingFlags.Public | BindingFlags.Static) != null).ToArray();
            Type example = args.Length > 0 ? examples.FirstOrDefault(t => t.Name == args[0]) : null;
            if (example == null)
            {
                Console.WriteLine("Examples: " + string.Join(", ", examples.Select(t => t.Name)));
                return 1;
            }
            object result = example.GetMethod("Run").Invoke(null, new object[] { args.Skip(1).ToArray() });
            return result is int ? (int)result : 0;
        }
    }
}
