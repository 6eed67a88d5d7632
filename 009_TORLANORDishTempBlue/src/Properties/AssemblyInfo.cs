using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("TORLANOR.DishTempBlue")]
[assembly: AssemblyVersion("0.3.1.0")]
[assembly: Guid("844899b7-18df-49e7-a91b-004f2d92189a")]
[assembly: InternalsVisibleTo("TORLANOR.ThermaDataStudio.Tests")]
