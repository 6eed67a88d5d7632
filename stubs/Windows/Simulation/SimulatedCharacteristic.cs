// Part of the Windows Bluetooth LE stand-in's seam: one GATT characteristic of a simulated peripheral. The
// device answers reads and writes through its own handlers and sends notifications with Notify.
using System;

namespace BluetoothLESimulation
{
    public class SimulatedCharacteristic
    {
        public SimulatedCharacteristic(Guid uuid, Func<byte[]> read, Func<byte[], bool> write)
        {
            Uuid = uuid;
            Read = read;
            Write = write;
        }

        public Guid Uuid { get; }

        /// <summary>Current value, or null when the device refuses the read; no handler: not readable.</summary>
        public Func<byte[]> Read { get; }

        /// <summary>Takes a written value; false when the device refuses it; no handler: not writable.</summary>
        public Func<byte[], bool> Write { get; }

        /// <summary>Called when a central switches notifications on.</summary>
        public Action Subscribed { get; set; }

        internal event Action<byte[]> Notified;

        public void Notify(byte[] value)
        {
            Notified?.Invoke((byte[])value.Clone());
        }
    }
}
