// Namespaces of the extension SDK that extensions import (017's graph) and no type of this part belongs to:
// one public type each, so the imports compile.
namespace TORLANOR.ThermaDataStudio.Extension.Handlers.Setting
{
    public static class NamespaceDoc
    {
    }
}

namespace TORLANOR.ThermaDataStudio.Extension.Handlers.UserControlMessages
{
    public static class NamespaceDoc
    {
    }
}
