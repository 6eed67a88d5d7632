using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("TORLANOR.BluetoothLE")]
[assembly: AssemblyVersion("1.0.25.0")]
[assembly: Guid("4f2b6c1e-8a3d-4e57-9b10-2c6d7e8f9a01")]
[assembly: InternalsVisibleTo("TORLANOR.DishTempBlue")]
[assembly: InternalsVisibleTo("TORLANOR.ThermaDataStudio.Tests")]
[assembly: InternalsVisibleTo("TORLANOR.Extension.EmailAlerts")]
[assembly: InternalsVisibleTo("TORLANOR.ThermaDataLite")]
[assembly: InternalsVisibleTo("TORLANOR.StainlessSteelPro")]
