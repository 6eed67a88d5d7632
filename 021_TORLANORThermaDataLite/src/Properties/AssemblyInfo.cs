using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("ThermaData Lite")]
[assembly: AssemblyVersion("1.0.18.0")]
[assembly: InternalsVisibleTo("TORLANOR.StainlessSteelPro")]
[assembly: InternalsVisibleTo("TORLANOR.ThermaDataStudio.FourInputLogger")]
[assembly: InternalsVisibleTo("TORLANOR.ThermaDataStudio.Tests")]
