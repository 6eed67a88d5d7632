// Stand-in for Windows.Devices.Bluetooth.Advertisement.BluetoothLEAdvertisementReceivedEventArgs (Windows Runtime).
using System;

namespace Windows.Devices.Bluetooth.Advertisement
{
    /// <summary>
    /// Unlike the Windows Runtime class, this stub has no AdvertisementType property.
    /// </summary>
    public class BluetoothLEAdvertisementReceivedEventArgs
    {
        internal BluetoothLEAdvertisementReceivedEventArgs(ulong bluetoothAddress, short rawSignalStrengthInDBm, BluetoothLEAdvertisement advertisement)
        {
            BluetoothAddress = bluetoothAddress;
            RawSignalStrengthInDBm = rawSignalStrengthInDBm;
            Advertisement = advertisement;
            Timestamp = DateTimeOffset.Now;
        }

        public ulong BluetoothAddress { get; }

        public short RawSignalStrengthInDBm { get; }

        public BluetoothLEAdvertisement Advertisement { get; }

        public DateTimeOffset Timestamp { get; }
    }
}
