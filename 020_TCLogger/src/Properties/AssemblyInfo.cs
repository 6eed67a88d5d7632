using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("ThermaData TC Loggers")]
[assembly: AssemblyVersion("1.6.6.0")]
[assembly: Guid("4479d888-b61a-4729-90a1-0d2fa4caaab7")]
[assembly: InternalsVisibleTo("TORLANOR.ThermaDataStudio.Tests")]
