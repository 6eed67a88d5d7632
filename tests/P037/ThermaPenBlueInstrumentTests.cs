/*
 * Places simulated Bluetooth LE thermometers in reach of ThermaPenBlueInstrument. The tests check
 * locking and the identity defaults, and that measure, identify, limits, trims and both reset
 * calls reach the simulated device. Place and WaitFor are shared with ThermaPenBlueRuleTests
 * through a static using.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BluetoothLESimulation;
using SimulatedBluetoothLE;
using TORLANOR.BluetoothLEProducts;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P037
{
    public class ThermaPenBlueInstrumentTests
    {
        /// <summary>
        /// Incremented before use, so the first placed device gets this value plus one; Interlocked
        /// keeps addresses distinct when several tests place devices at the same time.
        /// </summary>
        private static long nextAddress = 0x0037000000A0;

        /// <summary>A fresh simulated thermometer within reach, at an address of its own.</summary>
        internal static SimulatedBlueThermometer Place(string name = "22150001 ThermaQ Blue", string revision = "1.1", byte types = 0x11, uint? key = null)
        {
            var device = new SimulatedBlueThermometer((ulong)Interlocked.Increment(ref nextAddress), name, "292-921", revision, types, key);
            SimulatedPeripherals.Add(device);
            return device;
        }

        /// <summary>
        /// Polls the condition every 20 ms until it holds or the time runs out, then evaluates it
        /// once more, so a condition that turns true at the deadline still passes.
        /// </summary>
        internal static bool WaitFor(Func<bool> condition, int milliseconds = 5000)
        {
            var end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!condition() && DateTime.Now < end)
            {
                Thread.Sleep(20);
            }

            return condition();
        }

        [Fact]
        public async Task LockedInstrumentOpensOnlyWithItsDeviceKey()
        {
            var device = Place(key: 0x12345678);
            var lockedEvents = 0;

            // With the wrong key, CreateInstrumentAsync returns null and raises the locked
            // callback once, and the device stays locked.
            var refused = await ThermaPenBlueInstrument.CreateInstrumentAsync(device.BluetoothAddress, device.LocalName, deviceKey: "87654321", instrumentInstrumentLocked: (s, e) => lockedEvents++);
            Assert.Null(refused);
            Assert.Equal(1, lockedEvents);
            Assert.True(device.IsLocked);

            // The key string is the hex form of the device's uint key; with it the device unlocks
            // and its defaults can be read.
            var instrument = await ThermaPenBlueInstrument.CreateInstrumentAsync(device.BluetoothAddress, device.LocalName, deviceKey: "12345678");
            Assert.NotNull(instrument);
            Assert.False(device.IsLocked);
            Assert.Equal("292-921", instrument.ModelNumber);
            Assert.Equal(TimeSpan.FromSeconds(2), instrument.MeasurementInterval);
            // Emissivity is held in hundredths, so 95 reads as 0.95.
            Assert.Equal(0.95m, instrument.Emissivity / 100m);
            instrument.Dispose();
        }

        [Fact]
        public async Task MeasureIdentifyDefaultsAndFactorySettingsReachTheInstrument()
        {
            var device = Place();
            var instrument = await ThermaPenBlueInstrument.CreateInstrumentAsync(device.BluetoothAddress, device.LocalName);

            device.Sensor1Temperature = 63.5f;
            await instrument.MeasureNowAsync();
            // The reading arrives some time after MeasureNowAsync completes, so the test polls for
            // it.
            Assert.True(WaitFor(() => instrument.Sensor1Reading.Reading == 63.5m));

            await instrument.IdentifyInstrumentAsync();
            Assert.Equal(1, device.IdentifyCount);

            await instrument.SetSensor1SettingsAsync(new TemperatureLimit(80m), new TemperatureLimit(5m), "Oven");
            await instrument.SetSensor1TrimAsync(new TemperatureReading(0.5m));
            Assert.Equal(80m, instrument.Sensor1HighLimit.Limit);
            Assert.True(instrument.Sensor1TrimSet);

            // Default settings clear the high limit but keep the sensor name and trim; factory
            // defaults below also blank the name and zero all 20 trim bytes.
            await instrument.SetDefaultSettingsAsync();
            Assert.True(instrument.Sensor1HighLimit.IsDisabled);
            Assert.Equal("Oven", instrument.Sensor1Name);
            Assert.True(instrument.Sensor1TrimSet);

            await instrument.SetFactoryDefaultsAsync();
            Assert.Equal("", instrument.Sensor1Name);
            Assert.Equal(new byte[20], device.Trims);
            instrument.Dispose();
        }
    }
}
