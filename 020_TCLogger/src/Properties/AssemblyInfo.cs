using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("ThermaData TC Loggers")]
[assembly: AssemblyVersion("1.6.6.0")]
[assembly: InternalsVisibleTo("TORLANOR.ThermaDataStudio.Tests")]
