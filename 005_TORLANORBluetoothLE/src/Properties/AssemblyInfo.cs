using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("TORLANOR.BluetoothLE")]
[assembly: AssemblyVersion("1.0.25.0")]
[assembly: Guid("97a99f4c-8da0-462d-a571-e51cfa424be2")]
[assembly: InternalsVisibleTo("TORLANOR.DishTempBlue")]
[assembly: InternalsVisibleTo("TORLANOR.ThermaDataStudio.Tests")]
[assembly: InternalsVisibleTo("TORLANOR.Extension.EmailAlerts")]
[assembly: InternalsVisibleTo("TORLANOR.ThermaDataLite")]
[assembly: InternalsVisibleTo("TORLANOR.StainlessSteelPro")]
