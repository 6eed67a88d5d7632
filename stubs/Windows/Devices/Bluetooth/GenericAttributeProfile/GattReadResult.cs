// Stand-in for Windows.Devices.Bluetooth.GenericAttributeProfile.GattReadResult (Windows Runtime).
using Windows.Storage.Streams;

namespace Windows.Devices.Bluetooth.GenericAttributeProfile
{
    /// <summary>
    /// Unlike Windows, there is no ProtocolError property.
    /// </summary>
    public class GattReadResult
    {
        internal GattReadResult(GattCommunicationStatus status, IBuffer value)
        {
            Status = status;
            Value = value;
        }

        public GattCommunicationStatus Status { get; }

        public IBuffer Value { get; }
    }
}
