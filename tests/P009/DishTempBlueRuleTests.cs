/*
 * Further DishTemp Blue rules, using the Connect helper of the job tests. A host in °F puts the
 * probe into Fahrenheit, yet a simulated 60 still reaches the host as 60 for both reading and
 * maximum. A counter seeded at 9999 yields the next fallback serial in full, and a low-battery
 * flag reaches the host as battery level 20.
 */
using Microsoft.Win32;
using MSDataSource.AddInViews;
using Xunit;
using static TORLANOR.ThermaDataStudio.Tests.P005.BleTestHost;
using static TORLANOR.ThermaDataStudio.Tests.P009.DishTempBlueJobTests;

namespace TORLANOR.ThermaDataStudio.Tests.P009
{
    public class DishTempBlueRuleTests
    {
        [Fact]
        public void FahrenheitProbeReadingsAndMaximumReachTheHostInCelsius()
        {
            var (source, host, probe, id) = Connect(UnitsType.DegreesF);
            Assert.True(probe.Fahrenheit);

            probe.Temperature = 60f;
            Assert.True(WaitFor(() => host.LastReading(id) == 60m && host.Get(host.Maxima, id) == 60m));
            source.Dispose();
        }

        [Fact]
        public void SerialFallbackCountsOnFromTheRegistryAndLowBatteryIsReportedAs20()
        {
            var (source, host, probe, id) = Connect(lastSerial: 9999);
            using (var key = Registry.CurrentUser.OpenSubKey("Software\\TORLANOR Ltd\\ThermaData Studio\\DishTempBlue", true))
            {
                var counter = (int)key.GetValue("LastUsedSerialNoForAutoGen");
                // The counter is reset to 0 so later runs do not carry on from five-digit serials.
                key.SetValue("LastUsedSerialNoForAutoGen", 0, RegistryValueKind.DWord);
                Assert.True(counter >= 10000);
                // The four-digit format does not cut longer values, so a counter of 10000 gives
                // D185310000.
                Assert.Equal("D1853" + counter, host.Probes[id]);
            }

            probe.BatteryLow = true;
            // The temperature is changed after the battery flag is set, and the test waits for the
            // host to report level 20.
            probe.Temperature = 21f;
            Assert.True(WaitFor(() => host.Locked(() => host.Battery.TryGetValue(id, out var level) && level == 20)));
            source.Dispose();
        }
    }
}
