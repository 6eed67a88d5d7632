// Stand-in for Windows.Devices.Bluetooth.GenericAttributeProfile.GattDeviceServicesResult (Windows Runtime).
using System.Collections.Generic;

namespace Windows.Devices.Bluetooth.GenericAttributeProfile
{
    /// <summary>
    /// Unlike Windows, there is no ProtocolError property.
    /// </summary>
    public class GattDeviceServicesResult
    {
        internal GattDeviceServicesResult(GattCommunicationStatus status, IReadOnlyList<GattDeviceService> services)
        {
            Status = status;
            Services = services;
        }

        public GattCommunicationStatus Status { get; }

        public IReadOnlyList<GattDeviceService> Services { get; }
    }
}
