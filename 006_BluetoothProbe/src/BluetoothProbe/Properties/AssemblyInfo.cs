using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: Guid("305195d9-a9f2-4529-a70d-8f34392eb447")]
[assembly: InternalsVisibleTo("TORLANOR.ThermaDataStudio.Tests")]
