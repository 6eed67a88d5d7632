// Part of the 32feet.NET 3.x stand-in: the seam behind it. A simulated classic Bluetooth device (no radio
// here): address, name, class, PIN, whether it is in range, and the services it accepts connections on.
// Device simulators derive from it (Simulated*.dll beside this assembly).
using System;
using System.IO;

namespace BluetoothSimulation
{
    public abstract class SimulatedBluetoothDevice
    {
        private bool inRange = true;

        protected SimulatedBluetoothDevice(long address, string name, uint classOfDevice, string pin)
        {
            Address = address;
            Name = name;
            ClassOfDevice = classOfDevice;
            Pin = pin;
        }

        /// <summary>Raised when a device comes into or leaves range.</summary>
        public static event Action<SimulatedBluetoothDevice> RangeChanged;

        public long Address { get; }

        public string Name { get; set; }

        public uint ClassOfDevice { get; }

        /// <summary>PIN the device asks for before its first connection; null: none.</summary>
        public string Pin { get; }

        public bool Paired { get; set; }

        public bool InRange
        {
            get { return inRange; }
            set
            {
                if (inRange != value)
                {
                    inRange = value;
                    RangeChanged?.Invoke(this);
                }
            }
        }

        /// <summary>
        /// Takes a new connection to one of its services, serving it on its own thread; false when the device
        /// does not offer that service.
        /// </summary>
        public abstract bool Accept(Guid service, Stream connection);
    }
}
