// Stand-in for 32feet.NET 3.x InTheHand.Net.Bluetooth.BluetoothWin32RadioOutOfRangeEventArgs.
using System;
using InTheHand.Net.Sockets;

namespace InTheHand.Net.Bluetooth
{
    public sealed class BluetoothWin32RadioOutOfRangeEventArgs : EventArgs
    {
        public BluetoothWin32RadioOutOfRangeEventArgs(BluetoothDeviceInfo device)
        {
            Device = device;
        }

        public BluetoothDeviceInfo Device { get; }
    }
}
