/*
 * Tests the graph data-view extension in three ways. The extension manager's folder scan passes
 * over an unsigned copy of the assembly, while an Extension built straight from the assembly path
 * still loads. The viewport manager refuses zooms that reach far before the data unless time
 * slices are shown. The manual zoom model keeps a minimum gap between the selected bounds. The
 * viewport test calls a private method by reflection through a stub axis, and it relies on the
 * manager remembering its last returned range between calls.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging.Abstractions;
using SciChart.Charting.Visuals.Axes;
using SciChart.Data.Model;
using TORLANOR.DataViewers.SciGraph;
using TORLANOR.DataViewers.SciGraph.Dialogs;
using TORLANOR.ThermaDataStudio.Extension.Interfaces;
using TORLANOR.ThermaDataStudio.Extension.Manager;
using TORLANOR.ThermaDataStudio.Extension.Utils;
using TORLANOR.ThermaDataStudio.Extension.Utils.Assembly;
using TORLANOR.ThermaDataStudio.Tests.P031;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P017
{
    /// <summary>
    /// The graph extension behind the extension manager's signature check, and the zoom rules of its
    /// view model (its chart window and the view model's drawing calls are WPF).
    /// </summary>
    public class SciGraphTests
    {
        /// <summary>
        /// A fixed base time keeps the expected range ends exact.
        /// </summary>
        static readonly DateTime Noon = new DateTime(2024, 5, 1, 12, 0, 0);

        /// <summary>
        /// The tests set only VisibleRange and DataRange. GetMaximumRange returns the data range,
        /// and HasValidVisibleRange becomes true once Zoom sets a range.
        /// </summary>
        class Axis : IAxis
        {
            public string Id { get; set; }
            public AxisAlignment AxisAlignment { get; set; }
            public IRange VisibleRange { get; set; }
            public IRange DataRange { get; set; }
            public bool HasValidVisibleRange => VisibleRange != null;
            public bool IsStaticAxis { get; set; }
            public double ActualWidth => 0;
            public IRange GetMaximumRange() => DataRange;
        }

        static DateRange Zoom(ScalingLimitedViewportManager manager, Axis axis, int fromMinute, int toMinute)
        {
            axis.VisibleRange = new DateRange(Noon.AddMinutes(fromMinute), Noon.AddMinutes(toMinute));
            // OnCalculateNewXRange is non-public, so it is found and invoked by reflection. Its
            // result is cast to DateRange because the axis holds dates.
            return (DateRange)typeof(ScalingLimitedViewportManager).GetMethod("OnCalculateNewXRange", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(manager, new object[] { axis });
        }

        [Fact]
        public void The_graph_is_found_as_an_extension_skipped_unsigned_and_constructs_as_the_manager_would()
        {
            var dll = typeof(SciGraphExtension).Assembly.Location;
            // A unique temp folder per run keeps each scan from seeing copies left by other runs.
            // The finally block deletes it again.
            var folder = Path.Combine(Path.GetTempPath(), "P017" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "Graph"));
            // The copy sits in its own subfolder, laid out as a scanned extension would be. The
            // scan still returns nothing for it.
            File.Copy(dll, Path.Combine(folder, "Graph", "Graph.dll"));
            try
            {
                Assert.Empty(ExtensionManager.ScanExtensionsFolder(folder));

                // This builds the extension straight from the original path, bypassing the scan,
                // to show that the type is still recognised as a data view and can be constructed.
                var extension = new Extension.Manager.Extension(dll);
                Assert.Equal(ThermaDataStudioExtensionType.DataView, extension.ExtensionType);
                using (var host = new Host())
                {
                    // The host supplies the configuration and format and is disposed after
                    // loading.
                    extension.Load(NullLoggerFactory.Instance, host.Configuration, host.Format, BuildType.Generic);
                    Assert.True(extension.IsLoaded);
                    Assert.IsType<SciGraphExtension>(extension.ExtensionObject);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void A_zoom_reaching_well_past_the_data_keeps_the_previous_range_unless_showing_a_time_slice()
        {
            var manager = new ScalingLimitedViewportManager();
            var axis = new Axis { DataRange = new DateRange(Noon, Noon.AddHours(1)) };

            // A 10–50 minute zoom inside the one hour of data is accepted unchanged. It then
            // becomes the manager's previous range.
            Assert.Equal(Noon.AddMinutes(10), Zoom(manager, axis, 10, 50).Min);
            // This request starts a full hour before the data, so the previous range comes back
            // and its minimum is still +10 minutes. That result depends on the call above.
            Assert.Equal(Noon.AddMinutes(10), Zoom(manager, axis, -60, 30).Min);
            // A two-minute overshoot before the data is accepted.
            Assert.Equal(Noon.AddMinutes(-2), Zoom(manager, axis, -2, 40).Min);

            manager.IsDoingTimeSlices = true;
            // In time-slice mode the same −60 minute request goes through unchanged.
            Assert.Equal(Noon.AddMinutes(-60), Zoom(manager, axis, -60, 30).Min);
        }

        [Fact]
        public void Manual_zoom_keeps_the_smallest_gap_between_the_chosen_minimum_and_maximum()
        {
            // (The model's second argument is a WPF brush, left null.)
            var model = (ManualZoomRequestWindow_Model)Activator.CreateInstance(typeof(ManualZoomRequestWindow_Model), Extension.Handlers.TemperatureDisplayUnit.Celsius, null);
            var temperature = model.TemperatureAxis;
            temperature.MinimumAxisValue = 20.0;
            temperature.MaximumAxisValue = 30.0;
            temperature.SelectedMaximumAxisValue = 25.0;
            // Setting the minimum equal to the maximum (25) pushes the minimum down by the
            // smallest gap, 0.1, to 24.9. The minimum picker then tops out at 24.9, and the
            // maximum picker starts at 25.0.
            temperature.SelectedMinimumAxisValue = 25.0;

            Assert.Equal(24.9, temperature.SelectedMinimumAxisValue, 6);
            Assert.Equal(24.9, temperature.From_MaxAxisValue, 6);
            Assert.Equal(25.0, temperature.To_MinAxisValue, 6);

            var time = model.DateTimeAxis;
            time.MinimumAxisValue = Noon;
            time.MaximumAxisValue = Noon.AddHours(1);
            // Two hours lies past the axis maximum, yet the minimum picker's upper end stays at
            // the axis maximum of one hour.
            time.SelectedMaximumAxisValue = Noon.AddHours(2);
            Assert.Equal(Noon.AddHours(1), time.From_MaxAxisValue);
            // Celsius, chosen in the constructor, gives a one-decimal °C format.
            Assert.Equal("###0.0 °C", model.TemperatureAxisDisplayFormat);
        }
    }
}
