using System.Runtime.CompilerServices;

// the tests start the starter as Program.Main does (Program, TintWiseStarter are internal)
[assembly: InternalsVisibleTo("HERO.Tests")]
