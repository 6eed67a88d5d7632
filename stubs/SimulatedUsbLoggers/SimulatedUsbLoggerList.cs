// Simulated USB loggers' device list: a HidSharp DeviceList holding the simulated loggers plugged in (stands in for the
// machine's list, which has none of these loggers). One 'Lite' and one 'Stainless Steel Pro' are plugged in at their
// default paths once per process, holding readings logged at their recording intervals, as loggers brought back from use
// (the Lite's trim password is 1234).
using System;
using System.Collections.Generic;
using System.Linq;
using HidSharp;

namespace SimulatedUsbLoggers
{
    public class SimulatedUsbLoggerList : DeviceList
    {
        public static readonly SimulatedThermaDataLiteLogger Lite = new SimulatedThermaDataLiteLogger(SimulatedThermaDataLiteLogger.DefaultDevicePath, "D24150007");
        public static readonly SimulatedStainlessSteelProLogger StainlessSteelPro = new SimulatedStainlessSteelProLogger(SimulatedStainlessSteelProLogger.DefaultDevicePath, "D24160009");

        static SimulatedUsbLoggerList()
        {
            DateTime last = DateTime.Now.AddMinutes(-1);
            for (int i = 95; i >= 0; i--)
            {
                decimal degreesC = Math.Round(4m + 2m * (decimal)Math.Sin(i / 8.0), 2);
                Lite.LogReading(last - TimeSpan.FromTicks(Lite.RecordingInterval.Ticks * i), degreesC);
                StainlessSteelPro.LogReading(last - TimeSpan.FromTicks(StainlessSteelPro.RecordingInterval.Ticks * i), degreesC);
            }
            Lite.TrimPassword = "1234";
            StainlessSteelPro.Status = SimulatedStainlessSteelProLogger.Stopped;
            SimulatedUsbLoggerRegistry.Plug(Lite);
            SimulatedUsbLoggerRegistry.Plug(StainlessSteelPro);
        }

        public override IEnumerable<Device> GetAllDevices()
        {
            return SimulatedUsbLoggerRegistry.PluggedIn.Cast<Device>().ToList();
        }

        public override bool AreDriversBeingInstalled
        {
            get { return false; }
        }
    }
}
