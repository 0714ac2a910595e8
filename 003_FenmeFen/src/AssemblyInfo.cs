using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("DraroRo.Update")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCulture("")]


[assembly: AssemblyVersion("1.0.*")]
