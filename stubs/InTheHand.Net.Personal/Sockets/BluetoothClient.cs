// Stand-in for 32feet.NET 3.x InTheHand.Net.Sockets.BluetoothClient: discovery of the simulated devices in
// range and an RFCOMM-like connection to one of them, carried over a loopback TCP socket pair so that
// GetStream gives a NetworkStream as the real one does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using BluetoothSimulation;

namespace InTheHand.Net.Sockets
{
    public class BluetoothClient : IDisposable
    {
        private readonly Dictionary<long, string> pins = new Dictionary<long, string>();
        private string pin;
        private Socket socket;
        private NetworkStream stream;

        /// <summary>PIN offered to any device that asks for one.</summary>
        public void SetPin(string pin)
        {
            this.pin = pin;
        }

        /// <summary>PIN offered to that device.</summary>
        public void SetPin(BluetoothAddress device, string pin)
        {
            pins[device.ToInt64()] = pin;
        }

        public bool Connected
        {
            get { return socket != null && socket.Connected; }
        }

        /// <summary>
        /// Connects to the service on the device. Throws SocketException when the device is not in range,
        /// refuses the PIN offered, or does not offer the service.
        /// </summary>
        public void Connect(BluetoothAddress address, Guid service)
        {
            long key = address.ToInt64();
            SimulatedBluetoothDevice device = SimulatedBluetoothDevices.Find(key);
            if (device == null)
            {
                throw new SocketException((int)SocketError.TimedOut);
            }
            if (device.Pin != null && !device.Paired)
            {
                string offered = SimulatedBluetoothDevices.PinAnswer(key) ?? (pins.ContainsKey(key) ? pins[key] : pin);
                if (offered != device.Pin)
                {
                    throw new SocketException((int)SocketError.AccessDenied);
                }
                device.Paired = true;
            }

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var near = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            Socket far;
            try
            {
                near.Connect(listener.LocalEndpoint);
                far = listener.AcceptSocket();
            }
            finally
            {
                listener.Stop();
            }
            if (!device.Accept(service, new NetworkStream(far, true)))
            {
                far.Close();
                near.Close();
                throw new SocketException((int)SocketError.ConnectionRefused);
            }
            socket = near;
        }

        public NetworkStream GetStream()
        {
            if (socket == null)
            {
                throw new InvalidOperationException("The client is not connected.");
            }
            return stream ?? (stream = new NetworkStream(socket, true));
        }

        /// <summary>
        /// Starts an inquiry; the callback gets the devices in range: with discoverUnknown all of them, else
        /// only paired ones when authenticated or remembered ones are asked for.
        /// </summary>
        public IAsyncResult BeginDiscoverDevices(int maxDevices, bool authenticated, bool remembered, bool unknown, bool discoverableOnly, AsyncCallback callback, object state)
        {
            var task = Task.Factory.StartNew(s => SimulatedBluetoothDevices.All
                .Where(d => d.InRange && (unknown || (d.Paired && (authenticated || remembered))))
                .Take(maxDevices)
                .Select(d => new BluetoothDeviceInfo(new BluetoothAddress(d.Address)))
                .ToArray(), state);
            if (callback != null)
            {
                task.ContinueWith(t => callback(t));
            }
            return task;
        }

        public BluetoothDeviceInfo[] EndDiscoverDevices(IAsyncResult asyncResult)
        {
            return ((Task<BluetoothDeviceInfo[]>)asyncResult).Result;
        }

        public string GetRemoteMachineName(BluetoothAddress device)
        {
            SimulatedBluetoothDevice found = SimulatedBluetoothDevices.Find(device.ToInt64());
            if (found == null)
            {
                throw new SocketException((int)SocketError.HostUnreachable);
            }
            return found.Name;
        }

        public void Dispose()
        {
            if (stream != null)
            {
                stream.Dispose();
            }
            else if (socket != null)
            {
                socket.Close();
            }
            socket = null;
            stream = null;
        }
    }
}
