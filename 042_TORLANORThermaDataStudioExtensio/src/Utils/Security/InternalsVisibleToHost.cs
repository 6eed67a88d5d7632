// The host (ThermaDataStudio.exe) checks add-in signatures with ExtensionLoader.IsDLLSigned.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("ThermaDataStudio")]
