using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: Guid("46c46b96-c775-4267-905d-39a6e04d5748")]
[assembly: InternalsVisibleTo("TORLANOR.ThermaDataStudio.Tests")]
