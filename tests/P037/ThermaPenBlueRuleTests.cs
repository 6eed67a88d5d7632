/*
 * Checks rules of ThermaPenBlueInstrument that depend on what the simulated device reports. It
 * covers the serial number taken from the advertised name, how missing and disabled readings show,
 * and how settings are packed for protocol revisions 1.0 and 1.1.
 */
using System;
using System.Threading.Tasks;
using TORLANOR.BluetoothLEProducts;
using Xunit;
using static TORLANOR.ThermaDataStudio.Tests.P037.ThermaPenBlueInstrumentTests;

namespace TORLANOR.ThermaDataStudio.Tests.P037
{
    public class ThermaPenBlueRuleTests
    {
        [Fact]
        public async Task SerialNumberIsReadFromTheStartOfTheAdvertisedName()
        {
            var device = Place("23070412 ThermaQ Blue");
            var instrument = await ThermaPenBlueInstrument.CreateInstrumentAsync(device.BluetoothAddress, device.LocalName);

            // The first eight characters, 23070412, split into year 23, week 07 and sequence 0412;
            // they come back as 2023, 7 and 412, and the D prefix is added.
            Assert.Equal("D23070412", instrument.SerialNumber.ToStringWithPrefix());
            Assert.Equal(2023, instrument.SerialNumber.Year);
            Assert.Equal(7, instrument.SerialNumber.WeekNumber);
            Assert.Equal(412, instrument.SerialNumber.SequenceNumber);
            instrument.Dispose();

            // A name that starts with the D prefix leaves 7 digits of the first 8 characters.
            var prefixed = Place("D2307041 ThermaQ Blue");
            var other = await ThermaPenBlueInstrument.CreateInstrumentAsync(prefixed.BluetoothAddress, prefixed.LocalName);
            // The instrument is still created; the exception comes only when SerialNumber is read.
            Assert.Throws<ArgumentOutOfRangeException>(() => other.SerialNumber);
            other.Dispose();
            Assert.Throws<ArgumentOutOfRangeException>(() => new SerialNumber("2307"));
        }

        [Fact]
        public async Task ReadingsDecodeFloatsAndTheOffPatternIsAnError()
        {
            var device = Place();
            device.Sensor1Temperature = null;
            device.Sensor2Temperature = 72.4f;
            var instrument = await ThermaPenBlueInstrument.CreateInstrumentAsync(device.BluetoothAddress, device.LocalName);

            // A null simulated temperature is reported as an error reading rather than as a value.
            Assert.True(instrument.Sensor1Reading.IsError);
            Assert.Equal(72.4m, instrument.Sensor2Reading.Reading);

            await instrument.SetInstrumentSettingsAsync(DisplayUnitsEnum.DegreesC, TimeSpan.FromSeconds(2), TimeSpan.FromMinutes(10), false, 95);
            // Passing false as the fourth argument turns sensor 2 off, and its reading then
            // reports an error although the device still holds 72.4.
            Assert.False(instrument.Sensor2Enabled);
            Assert.True(instrument.Sensor2Reading.IsError);
            instrument.Dispose();
        }

        [Fact]
        public async Task SettingsAreEncodedPerProtocolRevision()
        {
            var device11 = Place();
            var instrument = await ThermaPenBlueInstrument.CreateInstrumentAsync(device11.BluetoothAddress, device11.LocalName);
            await instrument.SetInstrumentSettingsAsync(DisplayUnitsEnum.DegreesF, TimeSpan.FromSeconds(90.7), TimeSpan.FromMinutes(15), false, 90);
            // Traced against the arguments: units 1 for °F; the 90.7 s interval as 90, 0 with the
            // fraction dropped; 15 minutes as 15, 0; the false flag as 0; the types byte given to
            // Place; and emissivity 90 last.
            Assert.Equal(new byte[] { 1, 90, 0, 15, 0, 0, 0x11, 90 }, device11.InstrumentSettings);
            Assert.Equal(DisplayUnitsEnum.DegreesF, instrument.DisplayUnits);

            // Names are cut to 12 UTF-8 bytes; a disabled limit is four 0xFF bytes.
            await instrument.SetSensor1SettingsAsync(new TemperatureLimit(100m), TemperatureLimit.Disabled, "Rôtisserie-Four");
            var sensor = device11.Sensor1Settings;
            Assert.Equal(100f, BitConverter.ToSingle(sensor, 0));
            Assert.Equal(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }, new[] { sensor[4], sensor[5], sensor[6], sensor[7] });
            Assert.Equal("Rôtisserie-", instrument.Sensor1Name);
            Assert.True(instrument.Sensor1LowLimit.IsDisabled);
            instrument.Dispose();

            var device10 = Place("22150003 ThermaPen Blue", "1.0", 0x02);
            var pen = await ThermaPenBlueInstrument.CreateInstrumentAsync(device10.BluetoothAddress, device10.LocalName);
            await pen.SetInstrumentSettingsAsync(DisplayUnitsEnum.DegreesC, TimeSpan.FromSeconds(5), TimeSpan.FromMinutes(2), true, 90);
            // Revision 1.0 has the same fields without the trailing emissivity byte, so it is
            // seven bytes, and the true flag is 1; that instrument reports no emissivity and no
            // second sensor type.
            Assert.Equal(new byte[] { 0, 5, 0, 2, 0, 1, 0x02 }, device10.InstrumentSettings);
            Assert.Null(pen.Emissivity);
            Assert.Equal(ThermaPenBlueInstrument.SensorType.None, pen.Sensor2Type);
            pen.Dispose();

            // The hex string 12345678 parses to 12 34 56 78, and each pair of bytes is then
            // swapped, giving 34 12 78 56.
            Assert.Equal(new byte[] { 0x34, 0x12, 0x78, 0x56 }, ThermaPenBlueInstrument.StringToByteArray("12345678"));
        }
    }
}
