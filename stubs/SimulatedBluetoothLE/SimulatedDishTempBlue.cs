// Simulated DishTemp Blue dish probe behind the Windows Bluetooth LE stand-in. It advertises as "TMW012BT" under
// company id 305 and has one service (0xFFE0): measurement 0xFFE1 (read, notified every update interval:
// flags [bit 0 °F, bit 1 battery low], current and maximum temperature as little-endian int16 tenths in the
// probe's units) and command 0xFFE2 (write: 01 lo hi = update interval in seconds, 02 u = units 0 °C / 1 °F,
// 03 = clear the maximum).
using System;
using System.Threading;
using BluetoothLESimulation;

namespace SimulatedBluetoothLE
{
    public class SimulatedDishTempBlue : SimulatedPeripheral
    {
        public const ushort CompanyId = 305;

        private readonly object sync = new object();
        private readonly SimulatedCharacteristic measurement;
        private float temperature = 20.0f;
        private Timer timer;

        public SimulatedDishTempBlue()
            : this(0x00124B00D15E)
        {
        }

        public SimulatedDishTempBlue(ulong bluetoothAddress)
            : base(bluetoothAddress, "TMW012BT")
        {
            ManufacturerData[CompanyId] = new byte[] { 0x01, 0x2C };
            MaximumTemperature = temperature;
            measurement = new SimulatedCharacteristic(SimulatedService.FromShortId(0xFFE1), Measurement, null);
            Services.Add(new SimulatedService(SimulatedService.FromShortId(0x1800)));
            Services.Add(new SimulatedService(SimulatedService.FromShortId(0xFFE0), measurement,
                new SimulatedCharacteristic(SimulatedService.FromShortId(0xFFE2), null, Command)));
        }

        /// <summary>Temperature at the probe, °C.</summary>
        public float Temperature
        {
            get { return temperature; }
            set
            {
                temperature = value;
                MaximumTemperature = Math.Max(MaximumTemperature, value);
            }
        }

        /// <summary>Highest temperature since the maximum was last cleared, °C.</summary>
        public float MaximumTemperature { get; private set; }

        public bool Fahrenheit { get; private set; }

        public bool BatteryLow { get; set; }

        public TimeSpan UpdateInterval { get; private set; } = TimeSpan.FromSeconds(5);

        protected override void OnConnected()
        {
            Restart();
        }

        protected override void OnDisconnected()
        {
            lock (sync)
            {
                timer?.Dispose();
                timer = null;
            }
        }

        private void Restart()
        {
            lock (sync)
            {
                timer?.Dispose();
                timer = new Timer(_ => measurement.Notify(Measurement()), null, UpdateInterval, UpdateInterval);
            }
        }

        private byte[] Measurement()
        {
            var packet = new byte[5];
            packet[0] = (byte)((Fahrenheit ? 1 : 0) | (BatteryLow ? 2 : 0));
            Array.Copy(BitConverter.GetBytes(Tenths(Temperature)), 0, packet, 1, 2);
            Array.Copy(BitConverter.GetBytes(Tenths(MaximumTemperature)), 0, packet, 3, 2);
            return packet;
        }

        private short Tenths(float celsius)
        {
            return (short)Math.Round((Fahrenheit ? celsius * 1.8f + 32.0f : celsius) * 10.0f);
        }

        private bool Command(byte[] value)
        {
            if (value.Length == 3 && value[0] == 0x01)
            {
                var seconds = BitConverter.ToUInt16(value, 1);
                if (seconds == 0)
                {
                    return false;
                }

                UpdateInterval = TimeSpan.FromSeconds(seconds);
                Restart();
                return true;
            }

            if (value.Length == 2 && value[0] == 0x02 && value[1] <= 1)
            {
                Fahrenheit = value[1] == 1;
                measurement.Notify(Measurement());
                return true;
            }

            if (value.Length == 1 && value[0] == 0x03)
            {
                MaximumTemperature = Temperature;
                measurement.Notify(Measurement());
                return true;
            }

            return false;
        }
    }
}
