using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("Stainless Steel Pro")]
[assembly: AssemblyVersion("1.0.24.0")]
[assembly: InternalsVisibleTo("TORLANOR.ThermaDataStudio.Tests")]
