/*
 * Tests of MultiLogStatistics built over a document of a started Host. Probe adds one probe of
 * readings and then sets its alarm limits through the controller. Log builds the statistics for a
 * window of minutes after Start from the document's probe list, a recording interval, its reading
 * query and its display format. The tests check duration, sample count, the formatted max, min and
 * average, alarm counts and colour, and the private cache of alarm periods.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LogSettings;
using TORLANOR.ThermaDataStudio.Tests.P031;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P014
{
    /// <summary>
    /// The summary's per-log statistics (MultiLogStatistics, as DataSummaryControl builds one per
    /// log) over a document of the real host. The control itself is WPF.
    /// </summary>
    public class MultiLogStatisticsTests
    {
        /// <summary>
        /// The added readings fall one minute apart from here, so 20, 30, 31 lie at minutes 0, 1
        /// and 2.
        /// </summary>
        static readonly DateTime Start = new DateTime(2024, 5, 1, 12, 0, 0);

        /// <summary>A probe with alarm limits 25 and -40, as its data source reports them.</summary>
        static void Probe(Host host, params decimal[] readings)
        {
            int probe = host.AddProbeWithReadings("A1", readings);
            // Limits are set after the readings exist, using the id AddProbeWithReadings returned.
            host.Controller.UpdateProbeInformation(probe, 25m, -40m, 0m, DateTime.Now, false, false);
        }

        /// <summary>
        /// key becomes the log number in the title, and the window runs from fromMinute to toMinute
        /// after Start. The 60-second default matches the readings' spacing.
        /// </summary>
        static MultiLogStatistics Log(Host host, int key, int fromMinute, int toMinute, uint interval = 60)
        {
            var document = host.Active;
            // The reading query is a delegate bound to this document.
            return new MultiLogStatistics(new KeyValuePair<int, Tuple<DateTime, DateTime>>(key, Tuple.Create(Start.AddMinutes(fromMinute), Start.AddMinutes(toMinute))),
                document.RequestListOfProbes(), new LogAdditionalInformation3 { RecordingIntervalInSeconds = interval },
                document.RequestReadingsBetweenTimesForProbe, document.RequestDisplayFormat());
        }

        [Fact]
        public void Summarises_one_log_of_a_multi_log_document()
        {
            using (var host = new Host())
            {
                host.Start();
                Probe(host, 20m, 30m, 31m, 20m, 10m, 12m, 14m);
                // Minutes 4 to 6 cover 10, 12 and 14, giving max 14, min 10 and average 12. The
                // duration is 2 minutes and the sample count 2, which equals 120 s over the 60 s
                // interval.
                var log2 = Log(host, 2, 4, 6);

                Assert.Equal("Log Summary - Log 2", log2.LogSummaryTitle);
                Assert.Equal(TimeSpan.FromMinutes(2), log2.LogDuration);
                Assert.Equal(2, log2.NumberOfSamples);
                // Each statistic holds one tab-terminated entry per probe, with the unit.
                Assert.Equal("14°C\t", log2.MaxValue);
                Assert.Equal("10°C\t", log2.MinValue);
                Assert.Equal("12°C\t", log2.AvgValue);
                Assert.Equal("No\t", log2.OverAlarmsFound);
                Assert.Equal(System.Drawing.Color.Black, log2.AlarmForegroundColour);
            }
        }

        [Fact]
        public void Over_and_under_alarms_are_counted_with_their_start_end_and_an_open_one_counts_too()
        {
            using (var host = new Host())
            {
                host.Start();
                Probe(host, 20m, 30m, 31m, 20m, -45m, -50m);
                // Over minutes 0 to 5, 30 and 31 exceed 25, so the over alarm runs from minute 1
                // to minute 2. -45 at minute 4 falls below -40 and -50 stays below, so the low
                // alarm is still open at the end.
                var log = Log(host, 1, 0, 5);

                Assert.Equal("Yes\t", log.OverAlarmsFound);
                Assert.Equal("1\t", log.NoOverAlarms);
                Assert.Equal("Yes\t", log.UnderAlarmFound);
                Assert.Equal("1\t", log.NoUnderAlarms);
                Assert.Equal(System.Drawing.Color.Red, log.AlarmForegroundColour);

                // The cache is private and read by reflection, with one entry expected for the
                // single probe.
                var cache = (ConcurrentDictionary<int, DataSummaryControl.StatisticsCacheItem>)typeof(MultiLogStatistics)
                    .GetField("statsCache", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(log);
                var item = cache.Values.Single();
                var over = item.OverAlarms.Single();
                Assert.Equal(Start.AddMinutes(1), over.alarmStarted);
                Assert.Equal(Start.AddMinutes(2), over.alarmEnded);
                Assert.Empty(item.UnderAlarms);
                // An alarm open at the window's end is kept as its start time rather than in
                // UnderAlarms, yet NoUnderAlarms counted it as 1.
                Assert.Equal(Start.AddMinutes(4), item.OngoingLowAlarm);
            }
        }

        [Fact]
        public void Each_probe_keeps_its_own_statistics_and_an_alarm_of_the_first_stays_red()
        {
            using (var host = new Host())
            {
                host.Start();
                Probe(host, 20m, 30m, 31m);
                host.AddProbeWithReadings("B1", 10m, 11m, 12m);
                // Only A1 has limits, and its 30 and 31 exceed 25, so the colour is red although
                // B1 stays in range.
                var log = Log(host, 1, 0, 2);

                // Entries follow probe order: A1's 31, then B1's 12.
                Assert.Equal("31°C\t12°C\t", log.MaxValue);
                Assert.Equal(System.Drawing.Color.Red, log.AlarmForegroundColour);
            }
        }

        [Fact]
        public void Readings_outside_the_sensor_range_are_left_out_and_a_cold_maximum_shows_no_average()
        {
            using (var host = new Host())
            {
                host.Start();
                // -300 is left out, so max and min come from -45 and -42 only. The average is
                // expected as N/A rather than -43.5.
                Probe(host, -45m, -42m, -300m);
                var log = Log(host, 1, 0, 2);

                Assert.Equal("-42°C\t", log.MaxValue);
                Assert.Equal("-45°C\t", log.MinValue);
                Assert.Equal("N/A\t", log.AvgValue);
            }
        }
    }
}
