using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("Stainless Steel Pro")]
[assembly: AssemblyVersion("1.0.24.0")]
[assembly: Guid("98d73eb5-1070-4f5e-95c6-0392af201103")]
[assembly: InternalsVisibleTo("TORLANOR.ThermaDataStudio.Tests")]
