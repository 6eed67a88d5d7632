// Part of the Windows Bluetooth LE stand-in's seam: one GATT service of a simulated peripheral.
using System;
using System.Collections.Generic;

namespace BluetoothLESimulation
{
    public class SimulatedService
    {
        public SimulatedService(Guid uuid, params SimulatedCharacteristic[] characteristics)
        {
            Uuid = uuid;
            Characteristics = new List<SimulatedCharacteristic>(characteristics);
        }

        public Guid Uuid { get; }

        public IList<SimulatedCharacteristic> Characteristics { get; }

        /// <summary>The full UUID of a 16-bit Bluetooth SIG id, e.g. 0x180F.</summary>
        public static Guid FromShortId(ushort id)
        {
            return new Guid(string.Format("0000{0:x4}-0000-1000-8000-00805f9b34fb", id));
        }
    }
}
