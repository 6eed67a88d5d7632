/*
 * Tests for the data window add-in below its WPF screen, through RevisedDataWindowBackingObject,
 * the object the grid cells read from, over a document of the real host. Table builds that object
 * for the active document and sets its row count. The indexer takes a row, a column and the kind
 * of information wanted. Row 0 holds headings, probe columns are addressed by probe ID, and
 * statistic columns by SpecialProbeItemIDs values. The tests cover button enabling, cell text,
 * limit colours, auto-scroll and jumping between logs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Media;
using DataWindowX;
using DataWindowAddIn = DataWindowX.DataWindow;
using TORLANOR.ThermaDataStudio.Standard;
using TORLANOR.ThermaDataStudio.Tests.P031;
using TORLANOR.ThermaDataStudio.Win32;
using Xunit;
using Info = DataWindowX.RevisedDataWindowBackingObject.InformationRequested;
using Stat = DataWindowX.RevisedDataWindow2.SpecialProbeItemIDs;

namespace TORLANOR.ThermaDataStudio.Tests.P008
{
    /// <summary>
    /// The data window's table below its WPF screen: the backing object the grid cells bind to,
    /// over a document of the real host.
    /// </summary>
    public class DataWindowTests
    {
        static RevisedDataWindowBackingObject Table(Host host)
        {
            var table = new RevisedDataWindowBackingObject(host.Active);
            // Count is set from the document's row count before any cell is read.
            table.Count = host.Active.GetNumberOfRows();
            return table;
        }

        /// <summary>
        /// Maps a serial to its probe ID in the active document; Single throws if the serial is
        /// missing or repeated.
        /// </summary>
        static int Probe(Host host, string serial) => host.Active.RequestListOfProbes().Single(p => p.SerialNumber == serial).iProbeID;

        [Fact]
        public void Loads_as_the_host_loads_it_and_enables_its_button_for_a_document()
        {
            using (var host = new Host())
            {
                host.Start();
                // The add-in is created by reflection and given a LegacyAddInHost with its own
                // add-in ID, as the host does when loading it.
                var viewer = (DataWindowAddIn)Activator.CreateInstance(typeof(DataWindowAddIn));
                viewer.InitializeDataViewer(new Controller.LegacyAddInHost(host.Controller, LegacyAddIn.IdOf(typeof(DataWindowAddIn))));
                var primary = viewer.Buttons.Single(b => b.Guid == new Guid("{35DA0B60-B20C-4e91-B4F6-1D54A3168F07}"));
                Assert.Equal(30, viewer.Buttons.Count);
                // The primary button stays disabled until a document is added.
                Assert.False(primary.Enabled);

                viewer.DocumentAdded(host.Active);
                Assert.True(primary.Enabled);
            }
        }

        [Fact]
        public void Shows_the_readings_of_the_document_as_a_table_with_statistic_columns()
        {
            using (var host = new Host())
            {
                host.Start();
                host.AddProbeWithReadings("A1", 20m, 21m);
                host.AddProbeWithReadings("B1", 24m, 25m);
                int a = Probe(host, "A1"), b = Probe(host, "B1");
                using (var table = Table(host))
                {
                    Assert.Equal("Date/Time", table[0, 0, Info.text]);
                    Assert.Equal("A1", table[0, a, Info.text]);
                    // Row 1 is the first reading, shown without decimals and with the unit, so 20
                    // shows as "20°C".
                    Assert.Equal("20°C", table[1, a, Info.text]);
                    Assert.Equal("24°C", table[1, b, Info.text]);
                    // Statistics are taken across the probes in one row: average (20 + 24) / 2 =
                    // 22, maximum 24, minimum 20, span 24 − 20 = 4.
                    Assert.Equal("22°C", table[1, (int)Stat.TemperatureAve, Info.text]);
                    Assert.Equal("24°C", table[1, (int)Stat.TemperatureMax, Info.text]);
                    Assert.Equal("20°C", table[1, (int)Stat.TemperatureMin, Info.text]);
                    Assert.Equal("4°C", table[1, (int)Stat.TemperatureSpan, Info.text]);
                    // No humidity probe exists, so the humidity average cell is empty.
                    Assert.Equal(string.Empty, table[1, (int)Stat.HumidityAve, Info.text]);
                }
            }
        }

        [Fact]
        public void Readings_at_or_past_a_limit_are_coloured_once_their_text_was_read()
        {
            using (var host = new Host())
            {
                host.Start();
                host.AddProbeWithReadings("A1", 130m, 20m, -45m);
                int a = Probe(host, "A1");
                host.Active.RequestProbeInformation(a).HighLimit = 100m;
                host.Active.RequestProbeInformation(a).LowLimit = -40m;
                using (var table = Table(host))
                {
                    // A cell's colour is only set once its text has been read, so every text is
                    // read before the colours are checked.
                    for (int row = 1; row <= 3; row++)
                        Assert.NotNull(table[row, a, Info.text]);
                    // With a high limit of 100 and a low limit of -40, 130 is expected red, 20
                    // black and -45 blue.
                    Assert.Same(Brushes.Red, table[1, a, Info.backColour]);
                    Assert.Same(Brushes.Black, table[2, a, Info.backColour]);
                    Assert.Same(Brushes.Blue, table[3, a, Info.backColour]);
                }
            }
        }

        [Fact]
        public void Auto_scroll_follows_new_readings_until_the_user_scrolls()
        {
            using (var host = new Host())
            {
                host.Start();
                int a = host.AddProbeWithReadings("A1", 20m, 21m, 22m);
                using (var table = Table(host))
                {
                    table.VisibleRows = 2;
                    table.AutoScroll = true;
                    // The reading arrives asynchronously, so the loop waits up to 30 × 100 ms for
                    // the view to move.
                    host.Controller.SignalNewReading(23m, new DateTime(2024, 5, 1, 12, 3, 0), a);
                    for (int i = 0; i < 30 && table.Position != 2; i++)
                        Thread.Sleep(100);
                    Assert.Equal(2, table.Position);

                    // Setting Position by hand is expected to turn AutoScroll off.
                    table.Position = 0;
                    Assert.False(table.AutoScroll);
                }
            }
        }

        [Fact]
        public void Jumps_to_the_start_of_a_log_of_a_multi_log_document()
        {
            using (var host = new Host())
            {
                host.Start();
                int a = host.AddProbeWithReadings("A1", 20m, 21m, 22m, 23m);
                var start = new DateTime(2024, 5, 1, 12, 0, 0);
                var logs = new List<KeyValuePair<int, Tuple<DateTime, DateTime>>>
                {
                    new KeyValuePair<int, Tuple<DateTime, DateTime>>(1, Tuple.Create(start, start.AddMinutes(1))),
                    new KeyValuePair<int, Tuple<DateTime, DateTime>>(2, Tuple.Create(start.AddMinutes(2), start.AddMinutes(3))),
                };
                // The log ranges are stored as a JSON list of log number to start and end time, in
                // the document's add-in settings.
                host.Active.SetAddInSettings(SpecialGuids.LogRangesAdditionalInformation, System.Text.Json.JsonSerializer.Serialize(logs));
                using (var table = Table(host))
                {
                    Assert.True(table.IsMultiLog);
                    Assert.True(table.IsMultiLogPresent(2));
                    Assert.False(table.IsMultiLogPresent(3));
                    // One scrollbar mark is expected per log, two here.
                    Assert.Equal(2, table.ScrollbarMarks.Count);

                    // Log 2 begins two minutes after log 1, and the view is expected to start at
                    // position 2.
                    table.ScrollToStartOgLogNo(2);
                    Assert.Equal(2, table.Position);
                    Assert.Equal("2 / 1", table[1, -25, Info.text]);
                }
            }
        }
    }
}
