using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: Guid("55394fb6-f53f-428f-b656-649af6297168")]
[assembly: InternalsVisibleTo("TORLANOR.ThermaDataStudio.Tests")]
