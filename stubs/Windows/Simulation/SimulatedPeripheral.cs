// Part of the Windows Bluetooth LE stand-in: the seam behind it. A simulated Bluetooth LE peripheral (no radio
// here): its advertisement, its GATT table and whether it is in range. Device simulators derive from it
// (Simulated*.dll beside this assembly); the stand-in's watcher, BluetoothLEDevice and GATT classes talk to it.
using System;
using System.Collections.Generic;

namespace BluetoothLESimulation
{
    public abstract class SimulatedPeripheral
    {
        private readonly object sync = new object();
        private int connections;

        protected SimulatedPeripheral(ulong bluetoothAddress, string localName)
        {
            BluetoothAddress = bluetoothAddress;
            LocalName = localName;
        }

        public ulong BluetoothAddress { get; }

        public string LocalName { get; protected set; }

        /// <summary>Manufacturer-specific advertisement data by company id.</summary>
        public IDictionary<ushort, byte[]> ManufacturerData { get; } = new Dictionary<ushort, byte[]>();

        public short SignalStrengthInDBm { get; set; } = -60;

        /// <summary>Powered and within reach: it advertises and accepts links.</summary>
        public bool InRange { get; private set; } = true;

        public IList<SimulatedService> Services { get; } = new List<SimulatedService>();

        /// <summary>Number of open links from centrals.</summary>
        public int Connections
        {
            get { lock (sync) return connections; }
        }

        /// <summary>Raised when every link drops at once (power off, out of range).</summary>
        public event EventHandler LinkLost;

        public void GoOutOfRange()
        {
            InRange = false;
            LinkLost?.Invoke(this, EventArgs.Empty);
        }

        public void ComeIntoRange()
        {
            InRange = true;
        }

        internal void Connect()
        {
            bool first;
            lock (sync)
            {
                first = ++connections == 1;
            }
            if (first)
            {
                OnConnected();
            }
        }

        internal void Disconnect()
        {
            bool last;
            lock (sync)
            {
                last = connections > 0 && --connections == 0;
            }
            if (last)
            {
                OnDisconnected();
            }
        }

        protected virtual void OnConnected()
        {
        }

        protected virtual void OnDisconnected()
        {
        }
    }
}
