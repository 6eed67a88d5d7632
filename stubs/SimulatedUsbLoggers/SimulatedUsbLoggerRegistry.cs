// Simulated devices: the USB bus of the simulated loggers (stands in for the hardware these machines lack). A logger
// plugged in under a device path is found by the protocols' Simulation transports when they open that path, and
// listed by SimulatedUsbLoggerList.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace SimulatedUsbLoggers
{
    public static class SimulatedUsbLoggerRegistry
    {
        private static readonly ConcurrentDictionary<string, SimulatedUsbLogger> Plugged = new ConcurrentDictionary<string, SimulatedUsbLogger>(StringComparer.Ordinal);

        public static void Plug(SimulatedUsbLogger logger)
        {
            Plugged[logger.DevicePath] = logger;
        }

        public static void Unplug(SimulatedUsbLogger logger)
        {
            SimulatedUsbLogger removed;
            Plugged.TryRemove(logger.DevicePath, out removed);
        }

        public static ICollection<SimulatedUsbLogger> PluggedIn
        {
            get { return Plugged.Values; }
        }

        /// <summary>The logger plugged in under this path, or null.</summary>
        public static SimulatedUsbLogger Find(string devicePath)
        {
            SimulatedUsbLogger logger;
            return devicePath != null && Plugged.TryGetValue(devicePath, out logger) ? logger : null;
        }
    }
}
