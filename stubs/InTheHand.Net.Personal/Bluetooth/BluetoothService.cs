// Stand-in for 32feet.NET 3.x InTheHand.Net.Bluetooth.BluetoothService: the service class UUIDs used.
using System;

namespace InTheHand.Net.Bluetooth
{
    public static class BluetoothService
    {
        /// <summary>Serial Port Profile (RFCOMM), 0x1101.</summary>
        public static readonly Guid SerialPort = new Guid("00001101-0000-1000-8000-00805F9B34FB");
    }
}
