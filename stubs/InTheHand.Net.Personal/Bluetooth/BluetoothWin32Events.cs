// Stand-in for 32feet.NET 3.x InTheHand.Net.Bluetooth.BluetoothWin32Events: raises InRange/OutOfRange when a
// simulated device comes into or leaves the radio's range.
using System;
using BluetoothSimulation;
using InTheHand.Net.Sockets;

namespace InTheHand.Net.Bluetooth
{
    public sealed class BluetoothWin32Events : IDisposable
    {
        public event EventHandler<BluetoothWin32RadioInRangeEventArgs> InRange;

        public event EventHandler<BluetoothWin32RadioOutOfRangeEventArgs> OutOfRange;

        public BluetoothWin32Events()
        {
            SimulatedBluetoothDevice.RangeChanged += OnRangeChanged;
        }

        /// <summary>
        /// Runs on whichever thread set InRange, not on a Windows message thread as in the library.
        /// </summary>
        private void OnRangeChanged(SimulatedBluetoothDevice device)
        {
            var info = new BluetoothDeviceInfo(new BluetoothAddress(device.Address));
            if (device.InRange)
            {
                InRange?.Invoke(this, new BluetoothWin32RadioInRangeEventArgs(info));
            }
            else
            {
                OutOfRange?.Invoke(this, new BluetoothWin32RadioOutOfRangeEventArgs(info));
            }
        }

        public void Dispose()
        {
            SimulatedBluetoothDevice.RangeChanged -= OnRangeChanged;
        }
    }
}
