/*
 * Stands for a placeholder "<new>" settings entry, giving that text both as InstrumentName and
 * from ToString. Its registry restore, serialize and type-validation members throw
 * NotSupportedException, so it can be shown but not loaded or saved.
 */
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using Microsoft.Win32;
using System;

namespace TORLANOR.ThermaDataLite
{
    internal class LoggerSettingsNewEntry : LoggerSettingsRegistryWrapper, ILoggerSettings, ISerializeForRegistry
    {
        public LoggerSettingsNewEntry()
        { }

        public string InstrumentName => "<new>";

        public void Restore(RegistryKey source)
        {
            throw new NotSupportedException();
        }

        public void Serialize(RegistryKey destination)
        {
            throw new NotSupportedException();
        }

        public void SetValidatingType(ILoggerType instrumentType)
        {
            throw new NotSupportedException();
        }

        public override string ToString()
        {
            return "<new>";
        }
    }
}
