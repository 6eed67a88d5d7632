using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("ThermaData Lite")]
[assembly: AssemblyVersion("1.0.18.0")]
[assembly: Guid("e424bf7f-4b8e-424e-bcf6-e36cedb72265")]
[assembly: InternalsVisibleTo("TORLANOR.StainlessSteelPro")]
[assembly: InternalsVisibleTo("TORLANOR.ThermaDataStudio.FourInputLogger")]
[assembly: InternalsVisibleTo("TORLANOR.ThermaDataStudio.Tests")]
