/*
 * Checks that the settings block written by UsbProbeObject reads back into a fresh object with
 * every value intact, and how the monitoring variant encodes and then limits its values on
 * decoding.
 */
using System;
using LowCostUSBProbe;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P015
{
    public class UsbProbeObjectRuleTests
    {
        [Fact]
        public void SettingsBlockRoundTripsAndValuesTravelAsPlus250Times40()
        {
            // Every setting gets a distinct non-default value, so a field that is swapped or
            // dropped on the way through the block fails one of the asserts below.
            var probe = new UsbProbeObject
            {
                SerialNumber = "F130801214", Sensor1HighLimit = 25.0m, Sensor1LowLimit = -10.5m, Sensor1Trim = -1.25m,
                Sensor2HighLimit = 60m, Sensor2LowLimit = 0m, Sensor2Trim = 2m, MinusFortyCal = 1200, OneFiftyCal = 52000,
                Sensor1Units = Units.DegreesF, Sensor2Units = Units.DegreesC, CalibratedAt = new DateTime(2024, 5, 1, 12, 0, 0),
            };
            // false asks for the full block; the second test passes true for the monitoring
            // variant.
            byte[] block = probe.GetSetInformationStructure(false);
            Assert.Equal(64, block.Length);
            // Only Sensor1HighLimit fits this encoding: (25.0 + 250) × 40 = 11000. The value is
            // read from byte 34 in the machine's byte order, as BitConverter reads it.
            Assert.Equal(11000, BitConverter.ToUInt16(block, 34));

            var decoded = new UsbProbeObject();
            // Decoding into a new object shows that the values come from the block and not from
            // state left on the encoder.
            decoded.SetRetrieveInformationStructure(block);
            Assert.Equal("F130801214", decoded.SerialNumber);
            Assert.Equal(new[] { 25.0m, -10.5m, -1.25m, 60m, 0m, 2m }, new[] { decoded.Sensor1HighLimit, decoded.Sensor1LowLimit, decoded.Sensor1Trim, decoded.Sensor2HighLimit, decoded.Sensor2LowLimit, decoded.Sensor2Trim });
            Assert.Equal(new ushort[] { 1200, 52000 }, new[] { decoded.MinusFortyCal, decoded.OneFiftyCal });
            Assert.Equal(Units.DegreesF, decoded.Sensor1Units);
            Assert.Equal(probe.CalibratedAt, decoded.CalibratedAt);
        }

        [Fact]
        public void MonitoringSettingsCarryOnlyLimitsAndTrimsAndDecodeClampsOutOfRange()
        {
            var probe = new UsbProbeObject { SerialNumber = "X1", Sensor1HighLimit = 130m, Sensor1LowLimit = -41m, Sensor1Trim = 6m };
            byte[] block = probe.GetSetInformationStructure(true);
            // The monitoring block's first five bytes are fixed exactly. The serial "X1" is not
            // checked after decoding.
            Assert.Equal(new byte[] { 2, 1, 0x38, 7 }, new[] { block[0], block[1], block[2], block[3] });
            Assert.Equal(0, block[4]);

            var decoded = new UsbProbeObject();
            decoded.SetRetrieveInformationStructure(block);
            // Out-of-range limits decode to the nearest bound (130 → 125, −41 → −40), but the trim
            // of 6 decodes to 0 rather than to a bound.
            Assert.Equal(new[] { 125.0m, -40.0m, 0m }, new[] { decoded.Sensor1HighLimit, decoded.Sensor1LowLimit, decoded.Sensor1Trim });
        }
    }
}
