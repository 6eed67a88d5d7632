// Stand-in for Windows.Devices.Bluetooth.GenericAttributeProfile.GattValueChangedEventArgs (Windows Runtime).
using System;
using Windows.Storage.Streams;

namespace Windows.Devices.Bluetooth.GenericAttributeProfile
{
    public class GattValueChangedEventArgs
    {
        internal GattValueChangedEventArgs(IBuffer characteristicValue, DateTimeOffset timestamp)
        {
            CharacteristicValue = characteristicValue;
            Timestamp = timestamp;
        }

        public IBuffer CharacteristicValue { get; }

        public DateTimeOffset Timestamp { get; }
    }
}
