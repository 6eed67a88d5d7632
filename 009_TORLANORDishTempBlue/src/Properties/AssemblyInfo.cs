using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("TORLANOR.DishTempBlue")]
[assembly: AssemblyVersion("0.3.1.0")]
[assembly: Guid("9c1d5e27-3b48-4f6a-8e02-7d4a6b5c3e19")]
[assembly: InternalsVisibleTo("TORLANOR.ThermaDataStudio.Tests")]
