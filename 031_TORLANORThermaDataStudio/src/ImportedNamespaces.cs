// Namespaces this part's files import and from which they use no type; no part holds them, so they
// are declared here (empty) for those using directives to resolve.
namespace TORLANOR.ThermaDataStudio.Properties { }
namespace TORLANOR.ThermaDataStudio.GraphControl { }
namespace TORLANOR.ThermaData.DataViewer.PluginInterface { }
namespace TORLANOR.ThermaDataStudio.Extension.HelperControls { }
namespace TORLANOR.ThermaDataStudio.CommonImples.ExtensionCore { }
namespace TORLANOR.ThermaDataStudio.CommonInterfaces.Standard { }
