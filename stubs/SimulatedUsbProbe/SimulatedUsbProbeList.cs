// Simulated USB probes' device list: a HidSharp DeviceList holding the simulated probes that are plugged in. The
// probes are created once per process, so their stored settings last as long as it does.
using System.Collections.Generic;
using System.Linq;
using HidSharp;

namespace SimulatedUsbProbe
{
    public class SimulatedUsbProbeList : DeviceList
    {
        public static readonly IList<SimulatedUsbProbe> Probes = new List<SimulatedUsbProbe>
        {
            new SimulatedUsbProbe("D12140001", 21.5m),
            new SimulatedUsbProbe("D12140002", 4.0m),
        };

        public override IEnumerable<Device> GetAllDevices()
        {
            return Probes.Where(p => p.PluggedIn).Cast<Device>().ToList();
        }

        public override bool AreDriversBeingInstalled
        {
            get { return false; }
        }
    }
}
