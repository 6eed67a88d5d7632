using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("TORLANOR.ThermaDataStudio.Tests")]
