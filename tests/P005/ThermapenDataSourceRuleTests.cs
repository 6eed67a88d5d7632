/*
 * Checks two rules of the add-in's probe information update on a connected simulated device.
 * Limits within a tenth of ±1500 are written as disabled, and readings reach the host with the
 * stored trim taken off. Each update is awaited through Complete, because its continuations return
 * on this thread.
 */
using System;
using System.Linq;
using Xunit;
using static TORLANOR.ThermaDataStudio.Tests.P005.BleTestHost;
using static TORLANOR.ThermaDataStudio.Tests.P005.ThermapenDataSourceJobTests;

namespace TORLANOR.ThermaDataStudio.Tests.P005
{
    public class ThermapenDataSourceRuleTests
    {
        [Fact]
        public void LimitsWithinATenthOfPlusMinus1500AreWrittenAsDisabled()
        {
            var (source, host, device) = Start();
            ConnectThroughDialog(host, device);
            var probe = source.ListOfInstruments.Values.Single();

            // 1499.95 is within 0.1 of 1500 and -1500.1 within 0.1 of -1500, so both limits are
            // disabled and written as eight 0xFF bytes. The offset of 0 sets no trim.
            Complete(source.UpdateProbeInformation2(probe.Probe1Id, "Fridge", 1499.95m, -1500.1m, 0m));
            Assert.True(probe.Instrument.Sensor1HighLimit.IsDisabled);
            Assert.True(probe.Instrument.Sensor1LowLimit.IsDisabled);
            Assert.Equal(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF }, device.Sensor1Settings.Take(8).ToArray());
            Assert.False(probe.Instrument.Sensor1TrimSet);

            // 1499.8 is 0.2 from 1500, outside the tenth, so both limits are kept and written as
            // floats at offsets 0 and 4.
            Complete(source.UpdateProbeInformation2(probe.Probe2Id, "Core", 1499.8m, -1499.8m, 0m));
            Assert.Equal(1499.8f, BitConverter.ToSingle(device.Sensor2Settings, 0));
            Assert.Equal(-1499.8f, BitConverter.ToSingle(device.Sensor2Settings, 4));
            Assert.Equal("Core", host.Names[probe.Probe2Id]);

            // The host is told -6666.6 for a disabled limit.
            Assert.True(WaitFor(() => host.Get(host.Limits, probe.Probe1Id)?.Item1 == -6666.6m));
            source.DisconnectDevice(probe.Instrument);
            source.Blewatcher.Stop();
        }

        [Fact]
        public void ReadingsReachTheHostWithTheTrimTakenOff()
        {
            var (source, host, device) = Start();
            ConnectThroughDialog(host, device);
            var probe = source.ListOfInstruments.Values.Single();

            Complete(source.UpdateProbeInformation2(probe.Probe1Id, "Oven", 1500m, -1500m, 0.5m));
            Complete(source.UpdateProbeInformation2(probe.Probe2Id, "Core", 1500m, -1500m, -0.5m));
            Assert.Equal(0.5m, probe.Instrument.Sensor1Trim.Reading);
            // The trim date is stored as today's UTC date.
            Assert.Equal(DateTime.UtcNow.Date, probe.Instrument.Sensor1TrimDate);

            device.Sensor1Temperature = 20f;
            device.Sensor2Temperature = 20f;
            device.MeasureNow();
            // The trim is taken off each reading: 20 - 0.5 = 19.5 for sensor 1, and 20 - (-0.5) =
            // 20.5 for sensor 2.
            Assert.True(WaitFor(() => host.LastReading(probe.Probe1Id) == 19.5m && host.LastReading(probe.Probe2Id) == 20.5m));
            source.DisconnectDevice(probe.Instrument);
            source.Blewatcher.Stop();
        }
    }
}
