// Stand-in for Windows.Devices.Bluetooth.Advertisement.BluetoothLEAdvertisementWatcher (Windows Runtime): while
// started it hears every simulated peripheral within reach twice a second. The local name travels in the scan
// response, so only active scanning gets it.
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading;
using BluetoothLESimulation;
using Windows.Foundation;

namespace Windows.Devices.Bluetooth.Advertisement
{
    /// <summary>
    /// Unlike the Windows Runtime class, this stub has no AdvertisementFilter or
    /// SignalStrengthFilter, so every simulated peripheral in range is reported.
    /// </summary>
    public class BluetoothLEAdvertisementWatcher
    {
        private const int AdvertisingIntervalMs = 500;
        private readonly object sync = new object();
        private Timer timer;

        public BluetoothLEAdvertisementWatcher()
        {
            Status = BluetoothLEAdvertisementWatcherStatus.Created;
        }

        public BluetoothLEScanningMode ScanningMode { get; set; }

        public BluetoothLEAdvertisementWatcherStatus Status { get; private set; }

        public event TypedEventHandler<BluetoothLEAdvertisementWatcher, BluetoothLEAdvertisementReceivedEventArgs> Received;

        public event TypedEventHandler<BluetoothLEAdvertisementWatcher, BluetoothLEAdvertisementWatcherStoppedEventArgs> Stopped;

        public void Start()
        {
            lock (sync)
            {
                Status = BluetoothLEAdvertisementWatcherStatus.Started;
                if (timer == null)
                {
                    timer = new Timer(Scan, null, 0, AdvertisingIntervalMs);
                }
            }
        }

        /// <summary>
        /// Status goes straight from Started to Stopped here, whereas the Windows Runtime watcher
        /// reports Stopping until it has stopped.
        /// </summary>
        public void Stop()
        {
            lock (sync)
            {
                if (timer == null)
                {
                    Status = BluetoothLEAdvertisementWatcherStatus.Stopped;
                    return;
                }

                timer.Dispose();
                timer = null;
                Status = BluetoothLEAdvertisementWatcherStatus.Stopped;
            }

            Stopped?.Invoke(this, new BluetoothLEAdvertisementWatcherStoppedEventArgs());
        }

        private void Scan(object state)
        {
            foreach (var peripheral in SimulatedPeripherals.All)
            {
                if (!peripheral.InRange)
                {
                    continue;
                }

                var advertisement = new BluetoothLEAdvertisement();
                if (ScanningMode == BluetoothLEScanningMode.Active)
                {
                    advertisement.LocalName = peripheral.LocalName;
                }

                foreach (var data in peripheral.ManufacturerData)
                {
                    advertisement.ManufacturerData.Add(new BluetoothLEManufacturerData(data.Key, data.Value.AsBuffer()));
                }

                var args = new BluetoothLEAdvertisementReceivedEventArgs(peripheral.BluetoothAddress, peripheral.SignalStrengthInDBm, advertisement);
                NotificationDispatcher.Post(() =>
                {
                    if (Status == BluetoothLEAdvertisementWatcherStatus.Started)
                    {
                        Received?.Invoke(this, args);
                    }
                });
            }
        }
    }
}
