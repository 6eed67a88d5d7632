/*
 * Lists attached HID devices that match one fixed vendor and product ID pair, and opens a chosen
 * entry as an HIDPort.
 */
namespace TCLogger {

using TORLANOR.GALLAVIA;
using System.Collections.Generic;
using System.Linq;


class HIDPortWrapper : IProvideListOfConnectedDevices {
    public List<IDeviceAvailableToConnect> ConnectedDevices {
        get { return HIDPort.GetActiveDevices(0x483, 0xa07b).Cast<IDeviceAvailableToConnect>().ToList(); }
    }

    public IConnectedDevice OpenDevice(IDeviceAvailableToConnect value) {
        // Only HIDPortInfo entries can be opened; any other entry type yields null.
        if (value is HIDPortInfo) {
            return new HIDPort(value as HIDPortInfo);
        }
        return null;
    }
}
}
