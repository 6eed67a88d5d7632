using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using TORLANOR.ThermaDataStudio.Extension.Utils.Assembly;

// How the extension manager finds the graph: its entry class and its identity.
[assembly: ThermaDataStudioExtension("Graph", ThermaDataStudioExtensionType.DataView, "TORLANOR.DataViewers.SciGraph.SciGraphExtension")]
[assembly: Guid("83abb6e5-513f-4a2f-803a-bd365e987c67")]
[assembly: InternalsVisibleTo("TORLANOR.ThermaDataStudio.Tests")]
