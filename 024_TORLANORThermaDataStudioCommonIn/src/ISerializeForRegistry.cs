using Microsoft.Win32;

namespace TORLANOR.ThermaDataStudio.CommonInterfaces2
{
    /// <summary>
    /// Implementers write their state to a registry key and read it back from one.
    /// </summary>
    public interface ISerializeForRegistry
    {
        void Restore(RegistryKey source);

        void Serialize(RegistryKey destination);

        void SetValidatingType(ILoggerType instrumentType);
    }
}
