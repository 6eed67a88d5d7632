using System.Runtime.CompilerServices;

// 022 (the add-in) uses USBXpress and its Resources, which are built here, and 001's internal CustomPort.PortMode.
[assembly: InternalsVisibleTo("ThermaDataLoggerAddIn")]
[assembly: InternalsVisibleTo("TORLANOR.ThermaDataStudio.Tests")]
