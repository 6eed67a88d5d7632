/*
 * Round-trips each logger packet type through its parse and build paths. Image fills a buffer with
 * a repeating pattern, puts the packet number in byte 0, and can add the three-byte mark and two
 * stored readings with their count. Packets pairs each image with the constructor that parses it.
 * The theory parses once to normalise the image, then requires a second parse and build to give
 * the same bytes. The facts cover single fields a round trip could lose: reading values, units and
 * sensors, time zones, pairing codes, trim steps, an overflowing interval and USB packet fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TestWINUSBComms;
using TORLANOR.WifiLogger.Packets;
using TORLANOR.WifiLogger.Protocol;
using TORLANOR.WifiLogger.Types;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P034
{
    public class PacketRoundTripTests
    {
        /// <summary>
        /// Builds the stored byte form of one reading. Image copies its first 7 bytes, and the USB
        /// download image places two of them 7 bytes apart.
        /// </summary>
        internal static byte[] Reading(DateTime time, decimal value, TemperatureReadingType units, TemperatureStorage.SensorSource sensor)
        {
            // The sensor is set both on the storage and on the stored reading.
            var t = new TemperatureStorage(units, value) { Sensor = sensor };
            return new StoredLoggerReading(time, t, sensor).GetByteRepresentation();
        }

        // A byte pattern (below 0x80, so versions and counts stay positive) with the packet number
        // and the fixed marks each packet checks; readings are appended where the packet carries them.
        static byte[] Image(int size, int packetNo, int marks = 0, int readingsAt = -1, int countAt = 0)
        {
            var b = new byte[size];
            // (i*73+29)&0x7F gives 29 for i=0, 102 for i=1 and 175&127=47 for i=2. Because 73 is
            // odd, every 128 consecutive bytes take each value 0..127 once, so only one byte in
            // 128 is zero before other fields are written.
            for (int i = 0; i < size; i++)
                b[i] = (byte)((i * 73 + 29) & 0x7F);
            // The packet number overwrites the pattern in byte 0.
            b[0] = (byte)packetNo;
            // marks is an offset into the image, and 0 means no mark, since byte 0 holds the
            // packet number.
            if (marks > 0)
                Array.Copy(Encoding.ASCII.GetBytes("ETI"), 0, b, marks, 3);
            if (readingsAt >= 0)
            {
                // A two-byte count of 2, low byte first, for the two readings copied next.
                b[countAt] = 2; b[countAt + 1] = 0;
                // The two readings are ten minutes apart: 3.25 °C on Sensor1 and 75.5 %RH on
                // Sensor2, the values the readings fact checks.
                Array.Copy(Reading(new DateTime(2024, 5, 6, 7, 8, 9), 3.25m, TemperatureReadingType.DegreesC, TemperatureStorage.SensorSource.Sensor1), 0, b, readingsAt, 7);
                Array.Copy(Reading(new DateTime(2024, 5, 6, 7, 18, 9), 75.5m, TemperatureReadingType.RelativeHumidity, TemperatureStorage.SensorSource.Sensor2), 0, b, readingsAt + 7, 7);
            }
            return b;
        }

        /// <summary>
        /// Packs a case as the object array that MemberData spreads over the theory's three
        /// parameters.
        /// </summary>
        static object[] Case(string name, byte[] image, Func<byte[], PacketBase> parse)
        {
            return new object[] { name, image, parse };
        }

        public static IEnumerable<object[]> Packets()
        {
            // Each size is the image length handed to that packet's constructor, and some
            // constructors also take a start offset of 0.
            yield return Case("device information", Image(260, 1), b => new GetDeviceInformationPacket(b, 0));
            yield return Case("live information", Image(64, 2), b => new LiveInformationPacket(b));
            // Broadcast keeps its count at byte 1 and its readings at 56, so 56 + 14 = 70 fills
            // the image exactly.
            var broadcast = Image(70, 3, readingsAt: 56, countAt: 1);
            yield return Case("broadcast", broadcast, b => new BroadcastInformationPacket(b));
            // Saved readings keeps its count at byte 3 and its readings at 21, again ending at 21
            // + 14 = 35.
            yield return Case("saved readings", Image(35, 4, readingsAt: 21, countAt: 3), b => new SavedReadingsPacket(b));
            yield return Case("logger settings", Image(123, 5), b => new SetLoggerSettingsPacket(b));
            yield return Case("commands", Image(21, 6), b => new LoggerCommandsPacket(b));
            yield return Case("manufacturer settings", Image(72, 7), b => new SetManufacturerSettingsPacket(b));
            yield return Case("trims", Image(160, 7), b => new SetTrimsPacket(b));
            var reporting = Image(320, 8, marks: 1);
            // Clears bytes 37..296 so the text field holds the string written next, followed only
            // by zero bytes.
            Array.Clear(reporting, 37, 260);
            Encoding.UTF8.GetBytes("https://127.0.0.1/upload").CopyTo(reporting, 37);
            yield return Case("reporting functionality", reporting, b => new SetReportingFunctionalityPacket(b));
            yield return Case("write key", Image(17, 9), b => new TimeLimitedWriteKeyPacket(b));
            yield return Case("pairing key return", Image(32, 9, marks: 1), b => new WritePairingKeyReturn(b));
            yield return Case("download all", Image(1, 10), b => new DownloadAllInformationPacket(b));
            yield return Case("acknowledgement", Image(18, 11), b => new AcknowledgementPacket(b));
            yield return Case("updated SSID", Image(49, 0x14), b => new UpdatedSSIDForInstrumentPacket(b, 0));
            yield return Case("request information", Image(23, 94), b => new RequestInformationPacket(b));
            yield return Case("USB device information", Image(181, 94), b => new USBGetDeviceInformationPacket(b, 0));
            yield return Case("USB static IP", Image(18, 0x66), b => new USBSetStaticIPOptionsPacket(b, 0));
        }

        /// <summary>
        /// The first pass turns the pattern into the image the packet writes (fields it does not
        /// carry become zero); that image must then parse and build back byte for byte.
        /// </summary>
        [Theory]
        [MemberData(nameof(Packets))]
        public void PacketParsesAndBuildsBackToTheSameBytes(string name, byte[] image, Func<byte[], PacketBase> parse)
        {
            // The first parse may zero what the packet does not carry, so the built bytes, not the
            // raw image, are the reference.
            var bytes = parse(image).GetBytes();
            // More than one byte in eight must be non-zero, so a build that writes almost nothing
            // cannot pass. A 160-byte image, for example, needs at least 21 non-zero bytes.
            Assert.True(bytes.Count(x => x != 0) * 8 > bytes.Length, name);
            Assert.Equal(bytes, parse(bytes).GetBytes());
        }

        [Fact]
        public void DiscoveredNetworkParsesAndBuildsBackToTheSameBytes()
        {
            // Normalised by one parse and build with offset 0, the image must survive a second
            // parse and build unchanged.
            var image = new DiscoveredNetworkPacket(Image(39, 0x61), 0).GetBytes();
            Assert.Equal(image, new DiscoveredNetworkPacket(image, 0).GetBytes());
        }

        [Fact]
        public void AReportingIntervalTooLongForItsFieldIsNotSentWrapped()
        {
            var packet = new SetReportingFunctionalityPacket { ExternalReportingInterval = TimeSpan.FromDays(1) };
            // A one-day interval does not fit the packet's field, so GetBytes must throw
            // OverflowException rather than write a wrapped value.
            Assert.Throws<OverflowException>(() => packet.GetBytes());
        }

        [Fact]
        public void TrimsKeepEveryRawStep()
        {
            var image = new SetTrimsPacket(Image(160, 7)).GetBytes();
            // Bytes 1-2 and 5-6 are set to values unlike the pattern, and these raw values must
            // come back unchanged.
            image[1] = 0x01; image[2] = 0x10; image[5] = 0xE9; image[6] = 0x13;
            Assert.Equal(image, new SetTrimsPacket(image).GetBytes());
        }

        [Fact]
        public void ReadingsCarryTheirValueUnitsSensorAndTime()
        {
            var packet = new BroadcastInformationPacket(Image(70, 3, readingsAt: 56, countAt: 1));

            Assert.Equal(3.25m, packet.Readings[0].Temperature.Reading);
            Assert.Equal(TemperatureStorage.SensorSource.Sensor1, packet.Readings[0].Sensor);
            // Index 1 is the second reading Image wrote, ten minutes after the first.
            Assert.Equal(new DateTime(2024, 5, 6, 7, 18, 9), packet.Readings[1].Time);
            Assert.Equal(TemperatureReadingType.RelativeHumidity, packet.Readings[1].Temperature.Units);
            Assert.Equal(TemperatureStorage.SensorSource.Sensor2, packet.Readings[1].Sensor);
        }

        [Fact]
        public void AZoneWestOfGreenwichAndATwelveCharacterPairingCodeSurviveBuildingAndParsing()
        {
            // A negative offset of five hours checks that a zone west of Greenwich keeps its sign
            // through building and parsing.
            var settings = new SetLoggerSettingsPacket(Image(123, 5)) { TimeZoneOffset = TimeSpan.FromHours(-5) };
            Assert.Equal(TimeSpan.FromHours(-5), new SetLoggerSettingsPacket(settings.GetBytes()).TimeZoneOffset);

            var key = new TimeLimitedWriteKeyPacket(Image(17, 9)) { PairingCode = "ABCDEF123456" };
            Assert.Equal("ABCDEF123456", new TimeLimitedWriteKeyPacket(key.GetBytes()).PairingCode);
        }

        [Fact]
        public void UsbReceivedPacketsParseTheirReadingsAndSentPacketsCarryTheirValues()
        {
            var temperature = new byte[192];
            // Bytes 0-1 are set before the reading copied at offset 2, and the battery value goes
            // at 16.
            temperature[0] = 0x3F; temperature[1] = 0xA2;
            Reading(new DateTime(2024, 1, 2, 3, 4, 5), -18.5m, TemperatureReadingType.DegreesC, TemperatureStorage.SensorSource.Sensor1).CopyTo(temperature, 2);
            // 3600 written as a two-byte value must read back as a BatteryVoltage of 3.6, that is,
            // in thousandths.
            BitConverter.GetBytes((ushort)3600).CopyTo(temperature, 16);
            var current = new USBGetCurrentTemperaturePacket(temperature);
            Assert.Equal(-18.5m, current.Sensor1.Temperature.Reading);
            Assert.Equal(3.6m, current.BatteryVoltage);

            var download = new byte[17];
            // Byte 1 holds the number of the first reading, 40, and two Fahrenheit readings follow
            // at offsets 3 and 10.
            download[1] = 40;
            Reading(new DateTime(2024, 1, 2, 3, 4, 5), 98.6m, TemperatureReadingType.DegreesF, TemperatureStorage.SensorSource.Sensor2).CopyTo(download, 3);
            Reading(new DateTime(2024, 1, 2, 3, 14, 5), 99.1m, TemperatureReadingType.DegreesF, TemperatureStorage.SensorSource.Sensor2).CopyTo(download, 10);
            var data = new USBDownloadDataPacket(download, 0);
            Assert.Equal(40, data.NumberOfFirstReadingInPacket);
            Assert.Equal(new[] { 98.6m, 99.1m }, data.readings.Select(r => r.Temperature.Reading));

            // The write code is read from byte 2 onward, so the first two characters are skipped.
            Assert.Equal("ABCD1234", new USBGotWriteCodePacket(Encoding.ASCII.GetBytes("..ABCD1234")).WriteCode);
            // The built trace packet is exactly two bytes: 0x65 followed by 3 for Trace_Info.
            Assert.Equal(new byte[] { 0x65, 3 }, new USBSetTraceLevel { TraceAt = USBSetTraceLevel.TraceLevel.Trace_Info }.GetBytes());
        }
    }
}
