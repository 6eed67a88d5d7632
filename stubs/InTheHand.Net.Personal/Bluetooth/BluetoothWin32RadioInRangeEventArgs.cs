// Stand-in for 32feet.NET 3.x InTheHand.Net.Bluetooth.BluetoothWin32RadioInRangeEventArgs.
using System;
using InTheHand.Net.Sockets;

namespace InTheHand.Net.Bluetooth
{
    /// <summary>
    /// Carries only Device; the library's also gives the radio states.
    /// </summary>
    public sealed class BluetoothWin32RadioInRangeEventArgs : EventArgs
    {
        public BluetoothWin32RadioInRangeEventArgs(BluetoothDeviceInfo device)
        {
            Device = device;
        }

        public BluetoothDeviceInfo Device { get; }
    }
}
