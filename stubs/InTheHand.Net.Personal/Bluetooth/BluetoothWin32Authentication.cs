// Stand-in for 32feet.NET 3.x InTheHand.Net.Bluetooth.BluetoothWin32Authentication: while it lives, PIN
// requests from that device are answered with the given PIN.
using System;
using BluetoothSimulation;

namespace InTheHand.Net.Bluetooth
{
    public sealed class BluetoothWin32Authentication : IDisposable
    {
        private readonly long address;

        public BluetoothWin32Authentication(BluetoothAddress remoteAddress, string pin)
        {
            address = remoteAddress.ToInt64();
            SimulatedBluetoothDevices.AnswerPin(address, pin);
        }

        public void Dispose()
        {
            SimulatedBluetoothDevices.AnswerPin(address, null);
        }
    }
}
