// Simulated Bluetooth LE thermometer (ThermaPen/ThermaQ Blue family) behind the Windows Bluetooth LE stand-in.
// It advertises under company id 886 with a name that starts with its 8-digit serial, and keeps its state in
// the vendor service's characteristics: readings (float32, notified every measurement interval, FF FF FF FF
// when there is no valid reading), the event/command characteristic (lock and unlock with the device key,
// measure, identify, defaults, factory defaults, button and shutdown events), sensor, instrument and trim
// settings (stored and read back), plus device information (0x180A) and battery (0x180F).
using System;
using System.Linq;
using System.Text;
using System.Threading;
using BluetoothLESimulation;

namespace SimulatedBluetoothLE
{
    public class SimulatedBlueThermometer : SimulatedPeripheral
    {
        public const ushort CompanyId = 886;
        private static readonly byte[] Off = { 0xFF, 0xFF, 0xFF, 0xFF };

        private readonly object sync = new object();
        private readonly string protocolRevision;
        private readonly uint? deviceKey;
        private readonly SimulatedCharacteristic sensor1Reading;
        private readonly SimulatedCharacteristic sensor2Reading;
        private readonly SimulatedCharacteristic eventCharacteristic;
        private readonly SimulatedCharacteristic battery;
        private byte[] instrumentSettings;
        private byte[] sensor1Settings;
        private byte[] sensor2Settings;
        private byte[] trims;
        private bool locked;
        private int batteryLevel = 87;
        private Timer timer;

        /// <param name="sensorTypes">Sensor types as the device reports them: sensor 1 in the low nibble,
        /// sensor 2 in the high nibble (0 = not present).</param>
        /// <param name="deviceKey">Key of a locked device, null for an open one.</param>
        public SimulatedBlueThermometer(ulong bluetoothAddress, string localName, string modelNumber, string protocolRevision,
            byte sensorTypes, uint? deviceKey = null)
            : base(bluetoothAddress, localName)
        {
            this.protocolRevision = protocolRevision;
            this.deviceKey = deviceKey;
            SensorTypes = sensorTypes;
            locked = deviceKey.HasValue;
            ManufacturerData[CompanyId] = Encoding.ASCII.GetBytes(localName.Substring(0, 8));
            SetFactoryDefaults();

            sensor1Reading = new SimulatedCharacteristic(Vendor(0x01), () => Unlocked(() => Reading(1)), null);
            sensor2Reading = new SimulatedCharacteristic(Vendor(0x03), () => Unlocked(() => Reading(2)), null);
            eventCharacteristic = new SimulatedCharacteristic(Vendor(0x05), ReadEvent, WriteEvent);
            battery = new SimulatedCharacteristic(SimulatedService.FromShortId(0x2A19), () => new[] { (byte)BatteryLevel }, null);
            battery.Subscribed = () => battery.Notify(new[] { (byte)BatteryLevel });

            var vendor = new SimulatedService(Vendor(0x00), sensor1Reading);
            if (HasSensor2)
            {
                vendor.Characteristics.Add(sensor2Reading);
            }
            vendor.Characteristics.Add(eventCharacteristic);
            vendor.Characteristics.Add(new SimulatedCharacteristic(Vendor(0x07), () => Unlocked(() => sensor1Settings), v => Store(v, 20, x => sensor1Settings = x)));
            if (HasSensor2)
            {
                vendor.Characteristics.Add(new SimulatedCharacteristic(Vendor(0x08), () => Unlocked(() => sensor2Settings), v => Store(v, 20, x => sensor2Settings = x)));
            }
            vendor.Characteristics.Add(new SimulatedCharacteristic(Vendor(0x09), () => Unlocked(() => instrumentSettings), WriteInstrumentSettings));
            vendor.Characteristics.Add(new SimulatedCharacteristic(Vendor(0x0A), () => Unlocked(() => trims), v => Store(v, 20, x => trims = x)));

            Services.Add(new SimulatedService(SimulatedService.FromShortId(0x1800)));
            Services.Add(new SimulatedService(SimulatedService.FromShortId(0x1801)));
            Services.Add(new SimulatedService(SimulatedService.FromShortId(0x180A),
                Text(0x2A24, modelNumber), Text(0x2A26, "1.3"), Text(0x2A27, protocolRevision), Text(0x2A28, "2.1"), Text(0x2A29, "TORLANOR Ltd")));
            Services.Add(vendor);
            Services.Add(new SimulatedService(SimulatedService.FromShortId(0x180F), battery));
        }

        public byte SensorTypes { get; }

        public bool HasSensor2 => (SensorTypes & 0xF0) != 0;

        public bool IsLocked => locked;

        /// <summary>Temperatures at the probes, °C. Null: no valid reading (probe open or out of range).</summary>
        public float? Sensor1Temperature { get; set; } = 21.5f;

        public float? Sensor2Temperature { get; set; } = 22.0f;

        public int IdentifyCount { get; private set; }

        public int BatteryLevel
        {
            get { return batteryLevel; }
            set
            {
                batteryLevel = value;
                battery.Notify(new[] { (byte)value });
            }
        }

        public bool Sensor2Enabled => instrumentSettings[5] == 1;

        public TimeSpan MeasurementInterval => TimeSpan.FromSeconds(BitConverter.ToUInt16(instrumentSettings, 1));

        public byte[] InstrumentSettings => (byte[])instrumentSettings.Clone();

        public byte[] Sensor1Settings => (byte[])sensor1Settings.Clone();

        public byte[] Sensor2Settings => (byte[])sensor2Settings.Clone();

        public byte[] Trims => (byte[])trims.Clone();

        /// <summary>The button on the instrument.</summary>
        public void PressButton()
        {
            eventCharacteristic.Notify(new byte[] { 0x01, 0x00 });
        }

        /// <summary>Switching off: the shutdown event, then the link drops and advertising stops.</summary>
        public void PowerOff()
        {
            eventCharacteristic.Notify(new byte[] { 0x02, 0x00 });
            GoOutOfRange();
        }

        public void MeasureNow()
        {
            if (locked)
            {
                return;
            }

            sensor1Reading.Notify(Reading(1));
            if (HasSensor2)
            {
                sensor2Reading.Notify(Reading(2));
            }
        }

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

            if (deviceKey.HasValue)
            {
                locked = true; // the key is asked for again on every connection
            }
        }

        private void Restart()
        {
            lock (sync)
            {
                timer?.Dispose();
                var period = MeasurementInterval < TimeSpan.FromSeconds(1) ? TimeSpan.FromSeconds(1) : MeasurementInterval;
                timer = new Timer(_ => MeasureNow(), null, period, period);
            }
        }

        private byte[] Reading(int sensor)
        {
            var temperature = sensor == 1 ? Sensor1Temperature : Sensor2Temperature;
            var present = sensor == 1 ? (SensorTypes & 0x0F) != 0 : HasSensor2 && Sensor2Enabled;
            return present && temperature.HasValue ? BitConverter.GetBytes(temperature.Value) : (byte[])Off.Clone();
        }

        private byte[] ReadEvent()
        {
            if (locked)
            {
                return new byte[] { 0x0A, 0x0A };
            }

            return deviceKey.HasValue ? new byte[] { 0x0F, 0x0F } : new byte[] { 0x00, 0x00 };
        }

        private bool WriteEvent(byte[] value)
        {
            if (value.Length == 6 && value[0] == 0x50)
            {
                // The key comes as two little-endian 16-bit words, the high word first.
                uint key = (uint)((value[2] | value[3] << 8) << 16 | (value[4] | value[5] << 8));
                if (deviceKey.HasValue && key == deviceKey.Value)
                {
                    locked = false;
                }

                return true;
            }

            if (locked || value.Length < 1)
            {
                return false;
            }

            switch (value[0])
            {
                case 0x10:
                    MeasureNow();
                    return true;
                case 0x20:
                    IdentifyCount++;
                    return true;
                case 0x30:
                    SetDefaults();
                    eventCharacteristic.Notify(new byte[] { 0x03, 0x00 });
                    return true;
                case 0x40:
                    SetFactoryDefaults();
                    eventCharacteristic.Notify(new byte[] { 0x04, 0x00 });
                    return true;
            }

            return false;
        }

        private bool WriteInstrumentSettings(byte[] value)
        {
            if (locked || value.Length != instrumentSettings.Length)
            {
                return false;
            }

            var stored = (byte[])value.Clone();
            stored[6] = SensorTypes; // the sensor types are the hardware's, not settings
            instrumentSettings = stored;
            Restart();
            return true;
        }

        private bool Store(byte[] value, int length, Action<byte[]> store)
        {
            if (locked || value.Length != length)
            {
                return false;
            }

            store((byte[])value.Clone());
            return true;
        }

        private byte[] Unlocked(Func<byte[]> read)
        {
            return locked ? null : read();
        }

        /// <summary>Units °C, 2 s interval, 10 min auto-off, sensor 2 on, emissivity 0.95; alarms off.</summary>
        private void SetDefaults()
        {
            var settings = new byte[protocolRevision == "1.1" ? 8 : 7];
            Array.Copy(BitConverter.GetBytes((ushort)2), 0, settings, 1, 2);
            Array.Copy(BitConverter.GetBytes((ushort)10), 0, settings, 3, 2);
            settings[5] = 1;
            settings[6] = SensorTypes;
            if (settings.Length == 8)
            {
                settings[7] = 95;
            }

            instrumentSettings = settings;
            sensor1Settings = AlarmsOff(sensor1Settings);
            sensor2Settings = AlarmsOff(sensor2Settings);
        }

        /// <summary>Defaults, and names and trims cleared.</summary>
        private void SetFactoryDefaults()
        {
            sensor1Settings = new byte[20];
            sensor2Settings = new byte[20];
            trims = new byte[20];
            SetDefaults();
        }

        private static byte[] AlarmsOff(byte[] settings)
        {
            var result = (byte[])settings.Clone();
            for (int i = 0; i < 8; i++)
            {
                result[i] = 0xFF;
            }

            return result;
        }

        private static SimulatedCharacteristic Text(ushort id, string value)
        {
            return new SimulatedCharacteristic(SimulatedService.FromShortId(id), () => Encoding.UTF8.GetBytes(value), null);
        }

        private static Guid Vendor(byte id)
        {
            return new Guid("45544942-4c55-4554-4845-524db87ad7" + id.ToString("x2"));
        }
    }
}
