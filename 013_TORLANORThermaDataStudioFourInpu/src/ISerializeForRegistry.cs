/*
 * Contract for types that write their state to a registry key and read it back, checked against a
 * given logger type.
 */
using Microsoft.Win32;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using TORLANOR.ThermaDataStudio.FourInputLogger.Interfaces;

namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
    internal interface ISerializeForRegistry
    {
        void Restore(RegistryKey source);

        void Serialize(RegistryKey destination);

        void SetValidatingType(ILoggerType instrumentType);
    }
}
