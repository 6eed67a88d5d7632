// A namespace of this part that 013 imports and from which it uses no type. A namespace needs one
// public type to be imported from another assembly, so it gets an empty NamespaceDoc.

namespace TORLANOR.ThermaDataLogger.FourChannel.Protocol.Constants
{
    /// <summary>Imported by 013.</summary>
    public static class NamespaceDoc
    {
    }
}
