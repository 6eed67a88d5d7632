// Namespaces this part's files import and from which they use no type; no part holds them, so they
// are declared here (empty) for those using directives to resolve.
namespace TORLANOR.ThermaDataStudio.Win32.Rbn { }
namespace TORLANOR.ThermaDataStudio.BusinessLogic { }
namespace TORLANOR.ThermaDataStudio.Helpers { }
namespace TORLANOR.ThermaDataStudio.Extension.Services.Themes { }
namespace DevExpress.LookAndFeel { }
