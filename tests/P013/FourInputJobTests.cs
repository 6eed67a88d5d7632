/*
 * Exercises the four-input logger add-in against a simulated device held by FourInputRig. The rig
 * supplies the add-in, its connection, the device, the mock and a studio host. Most tests change
 * the logger through an add-in method or a USB operation passed to FourInputRig.Run. They then
 * read the result back with a new GetStatus or GetSettings operation, so each assertion sees what
 * the device holds. Settings edits go through CloneAsWriteable and SetSettingsOperation. Tests
 * that save defaults write under the current user's registry and delete that key again in finally.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Win32;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Types;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using TORLANOR.ThermaDataStudio.FourInputLogger;
using TORLANOR.ThermaDataStudio.FourInputLogger.LoggerSettingsExtensions;
using TORLANOR.ThermaDataStudio.FourInputLogger.USBOperations;
using TORLANOR.ThermaDataStudio.Help;
using TORLANOR.ThermaDataStudio.Win32;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P013
{
    /// <summary>The add-in's jobs on the simulated 4-channel logger, each through the add-in's own operations.</summary>
    public class FourInputJobTests
    {
        /// <summary>
        /// Builds a new status operation on each call, so a check after StopLogger or StartLogger
        /// sees the logger's state at that moment.
        /// </summary>
        private static InstrumentStatusPacket Status(FourInputRig rig) => FourInputRig.Run(new GetStatusOperation(rig.Device)).StatusPacket;

        [Fact]
        public void Logger_is_found_at_start_and_removal_drops_it_and_darkens_the_host_buttons()
        {
            using (var rig = new FourInputRig())
            {
                // The buttons come from a legacy wrapper around the add-in and its host. At start
                // every button except Initialise Defaults must be enabled, and the connection's ID
                // is the rig's device path.
                var buttons = LegacyLoggerButton.For(new LegacyAddIn(rig.AddIn, rig.AddInHost, Guid.NewGuid()), rig.AddIn.Name);
                Assert.Equal(FourInputRig.DevicePath, rig.Connection.ConnectionID);
                Assert.All(buttons.Where(b => b.Name != "Initialise Defaults"), b => Assert.True(b.Enabled));

                // Removal is simulated in two steps: the mock first reports itself disconnected,
                // then the add-in receives the device-change message with 0x8004. Reconnection
                // below pairs Connected=True with 0x8000.
                rig.Mock.SetState("Connected=False");
                rig.AddIn.DeviceChange(IntPtr.Zero, IntPtr.Zero, 0x219, new IntPtr(0x8004));
                // The buttons are refreshed from their owner after removal, so the Enabled checks
                // read them with no logger connected.
                LegacyLoggerButton.Refresh(buttons[0].Owner);
                Assert.Empty(rig.AddIn.ConnectedLoggers);
                Assert.All(buttons, b => Assert.False(b.Enabled));

                rig.Mock.SetState("Connected=True");
                rig.AddIn.DeviceChange(IntPtr.Zero, IntPtr.Zero, 0x219, new IntPtr(0x8000));
                Assert.Single(rig.AddIn.ConnectedLoggers);
            }
        }

        [Fact]
        public void Status_reads_configuration_status_alarms_and_names()
        {
            using (var rig = new FourInputRig())
            {
                // This operation takes the connection's Source rather than rig.Device. A single
                // status read carries the status packet, the instrument configuration and the
                // input names together.
                var status = FourInputRig.Run(new GetStatusOperation(rig.Connection.Source));
                Assert.True(status.Succeeded);
                Assert.Equal(LoggerStatusEnum.Logging, status.StatusPacket.InstrumentStatus);
                Assert.Equal("4 Channel Logger", status.InstrumentConfig.InstrumentName);
                Assert.Equal("Input 3", status.InputNames34.Input3Name);
            }
        }

        [Fact]
        public void Settings_are_read_edited_and_written_back()
        {
            using (var rig = new FourInputRig())
            {
                var read = FourInputRig.Run(new GetSettingsOperation(rig.Device));
                // Sensors is indexed from 0, so Sensors[1] is the second input; the download test
                // below confirms this when Sensors[2] comes back as the third probe.
                var edited = read.Settings.CloneAsWriteable();
                edited.InstrumentName = "Freezer";
                edited.IntervalBetweenReadings = TimeSpan.FromMinutes(5);
                ((IWriteableSensorSettings)edited.Sensors[1]).InputEnabled = true;
                // Here only that a result came back is checked; whether the write took effect is
                // checked by reading the settings again.
                Assert.NotNull(FourInputRig.Run(new SetSettingsOperation(edited, rig.Device)));

                // Read back from the device after the write. The final assertion also expects the
                // logger's time-zone offset to match the PC: at UTC+1 that is 52 + 1 × 4 = 56, and
                // at UTC+5:30 it is 52 + 5.5 × 4 = 74.
                var again = FourInputRig.Run(new GetSettingsOperation(rig.Device)).Settings;
                Assert.Equal("Freezer", again.InstrumentName);
                Assert.Equal(TimeSpan.FromMinutes(5), again.IntervalBetweenReadings);
                Assert.True(again.Sensors[1].InputEnabled);
                // the PC's offset, in quarter hours from 52
                Assert.Equal(52 + TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalHours * 4, FourInputRig.Run(new GetStatusOperation(rig.Device)).InstrumentConfig.TimeZoneOffset);
            }
        }

        [Fact]
        public void Stop_when_full_and_stop_after_readings_are_written_and_read_back()
        {
            using (var rig = new FourInputRig())
            {
                var settings = FourInputRig.Run(new GetSettingsOperation(rig.Device)).Settings.CloneAsWriteable();
                // The same writeable clone is reused for both modes. Each pass writes and then
                // reads back, so the second pass also shows the first mode was overwritten.
                foreach (var mode in new[] { StopModeEnum.StopWhenMemoryIsFull, StopModeEnum.StopMultiLog })
                {
                    settings.StopMode = mode;
                    FourInputRig.Run(new SetSettingsOperation(settings, rig.Device));
                    Assert.Equal(mode, FourInputRig.Run(new GetSettingsOperation(rig.Device)).Settings.StopMode);
                }
            }
        }

        [Fact]
        public void Humidity_limit_entered_in_percent_rh_is_stored_as_humidity()
        {
            // Runs without a rig: the backing settings start with RH limits of 10 and 90. Setting
            // HighValue through a view model with PercentageRH units stores 60 as a
            // relative-humidity reading.
            var sensor = new ConfigureInstrumentUserControlBackingSensorSettings(null) { HighLimit = ReadingValue.RH(90m), LowLimit = ReadingValue.RH(10m), HighAlarmEnabled = true };
            new ConfigureInputViewModel("Input 1", sensor, MSDataSource.AddInViews.UnitsType.PercentageRH, new FourInputLoggerSensor(), () => 1).HighValue = 60m;
            Assert.Equal((ReadingValueUnitsOrSpecialEnum.RelativeHumidity, 60m), (sensor.HighLimit.Units, sensor.HighLimit.Reading));
        }

        [Fact]
        public void Stop_then_start_logging()
        {
            using (var rig = new FourInputRig())
            {
                // StopLogger and StartLogger each leave one entry in rig.Shown, so the two calls
                // leave two entries with the same text.
                rig.AddIn.StopLogger(rig.Connection);
                Assert.Equal(LoggerStatusEnum.StoppedManually, Status(rig).InstrumentStatus);
                rig.AddIn.StartLogger(rig.Connection);
                Assert.Equal(LoggerStatusEnum.Logging, Status(rig).InstrumentStatus);
                Assert.Equal(new[] { "ThermaData 4 Channel Logger", "ThermaData 4 Channel Logger" }, rig.Shown);
            }
        }

        [Fact]
        public void Factory_reset_asks_when_stopped_and_resets_to_the_display_units()
        {
            using (var rig = new FourInputRig())
            {
                // The logger is stopped by a direct operation first, so FactoryReset meets a
                // stopped logger and leaves exactly one entry in Shown. Afterwards no log readings
                // remain and the Fahrenheit display flag is clear.
                FourInputRig.Run(new StopLoggingOperation(rig.Device));
                rig.AddIn.FactoryReset(rig.Connection);
                Assert.Equal("ThermaData Logger Four Channel Factory Reset", Assert.Single(rig.Shown));
                Assert.Equal(0u, Status(rig).TotalLogReadings);
                var config = FourInputRig.Run(new GetStatusOperation(rig.Device)).InstrumentConfig;
                Assert.False(config.InstrumentConfiguration.HasFlag(InstrumentConfigEnums.TemperatureDisplayedInF));
            }
        }

        [Fact]
        public void Reading_trims_are_written_and_read_back()
        {
            using (var rig = new FourInputRig())
            {
                var format = rig.AddInHost.RequestDisplayFormat2();
                // Each trim is built with a value of 20 and the host's display format. They come
                // back in the °C fields: 0.5 and -1.2 for the first two sensors and 3 for the
                // fourth; the third, 0, is not checked.
                var trims = new[] { 0.5m, -1.2m, 0m, 3m }.Select(t => new ReadingTrim.ReadingTrimComboDropDown(20m, t, format)).ToArray();
                Assert.True(FourInputRig.Run(new SetTrimOperation(rig.Device, trims[0], trims[1], trims[2], trims[3])).Succeeded);

                var read = FourInputRig.Run(new GetTrimOperation(rig.Device));
                Assert.Equal(0.5m, read.TrimSettings.TrimSensorOneInC);
                Assert.Equal(-1.2m, read.TrimSettings.TrimSensorTwoInC);
                Assert.Equal(3m, read.TrimSettings.TrimSensorFourInC);
            }
        }

        [Fact]
        public void Initialise_existing_and_initialise_and_start_write_the_loggers_own_settings()
        {
            using (var rig = new FourInputRig())
            {
                FourInputRig.Run(new StopLoggingOperation(rig.Device));
                // On a stopped logger, InitialiseExisting leaves it waiting to be started and adds
                // one Shown entry. InitialiseAndStart then sets it logging, and the instrument
                // name keeps the logger's own value.
                rig.AddIn.InitialiseExisting(rig.Connection);
                Assert.Equal(LoggerStatusEnum.WaitingToStartManuallyOrBySoftware, Status(rig).InstrumentStatus);
                Assert.Single(rig.Shown);
                rig.AddIn.InitialiseAndStart(rig.Connection);
                Assert.Equal(LoggerStatusEnum.Logging, Status(rig).InstrumentStatus);
                Assert.Equal("4 Channel Logger", FourInputRig.Run(new GetSettingsOperation(rig.Device)).Settings.InstrumentName);
            }
        }

        [Fact]
        public void Download_of_several_logs_becomes_a_saved_document_with_each_enabled_input_as_a_probe()
        {
            using (var rig = new FourInputRig())
            {
                // Allows multiple logs, enables every input except the second, and renames the
                // third with a 30 °C high alarm. GenerateFortnightLog then fills the mock's log,
                // and total is read before the download to check readings per probe.
                var settings = FourInputRig.Run(new GetSettingsOperation(rig.Device)).Settings.CloneAsWriteable();
                settings.MultipleLogsAllowed = true;
                foreach (IWriteableSensorSettings sensor in settings.Sensors)
                    sensor.InputEnabled = sensor != settings.Sensors[1];
                var input3 = (IWriteableSensorSettings)settings.Sensors[2];
                input3.SensorName = "Freezer";
                input3.HighLimit = ReadingValue.DegC(30m);
                input3.HighAlarmEnabled = true;
                FourInputRig.Run(new SetSettingsOperation(settings, rig.Device));
                rig.Mock.GenerateFortnightLog();
                var total = Status(rig).TotalLogReadings;

                rig.AddIn.DownloadLogger(rig.Connection);
                // The download finishes in the background, so the test waits until a read-only
                // document appears and then takes that one as the download.
                FourInputRig.WaitFor(() => rig.Studio.Documents.Values.Any(d => d.IsReadOnly));

                var file = rig.Studio.Documents.Values.Single(d => d.IsReadOnly);
                Assert.StartsWith("4 Channel Logger (", Path.GetFileName(file.FileName));
                Assert.Contains("\"Item1\"", file.GetAddInSettings(SpecialGuids.LogRangesAdditionalInformation));
                // Reopened from its file, the probes sort by serial number into input order 1, 3
                // and 4. Names come back in upper case, and each probe holds as many readings as
                // the logger's total.
                var probes = rig.Studio.Reopen(file.FileName).Values.OrderBy(p => p.Item1.SerialNumber).ToList();
                Assert.Equal(new[] { "INPUT 1", "FREEZER", "INPUT 4" }, probes.Select(p => p.Item1.Name));
                Assert.All(probes, p => Assert.Equal(total, (uint)p.Item2.Length));
                Assert.Equal(new[] { 4m, 21m, 65m }, probes.Select(p => Math.Round(p.Item2.Average())));
                // Only the third input had a high alarm set, so its probe keeps 30 with the high
                // limit on and the low limit off, while the first probe's high limit is disabled.
                Assert.Equal((30m, false, true), (probes[1].Item1.HighLimit, probes[1].Item1.HighLimitDisabled, probes[1].Item1.LowLimitDisabled));
                Assert.True(probes[0].Item1.HighLimitDisabled);
            }
        }

        [Fact]
        public void Defaults_are_kept_by_name_under_the_registry_key_and_help_is_a_pdf()
        {
            using (var rig = new FourInputRig())
            {
                var settings = FourInputRig.Run(new GetSettingsOperation(rig.Device)).Settings.CloneAsWriteable();
                settings.InstrumentName = "P013 Walk-in";
                settings.IntervalBetweenReadings = TimeSpan.FromMinutes(2);
                try
                {
                    // UpdateItem stores the settings by instrument name and Items reads them back.
                    // Items may hold null entries, which the lookup skips. The finally block
                    // removes the key whatever the asserts did, so the entry is not left for later
                    // runs.
                    DefaultsManager.UpdateItem(settings);
                    var kept = DefaultsManager.Items.Single(i => i != null && i.InstrumentName == "P013 Walk-in");
                    Assert.Equal(TimeSpan.FromMinutes(2), kept.IntervalBetweenReadings);
                }
                finally
                {
                    Registry.CurrentUser.DeleteSubKeyTree(@"Software\TORLANOR Ltd\ThermaData Studio\Four Input Logger\Defaults\P013 Walk-in", false);
                }

                // The user help must begin with the four bytes %PDF, the signature of a PDF file.
                Assert.StartsWith("%PDF", Encoding.ASCII.GetString(rig.AddIn.GetHelpPDF(TargetAudience.User), 0, 4));
            }
        }

        [Fact]
        public void Defaults_chooser_lists_the_new_entry_and_then_each_saved_default()
        {
            using (var rig = new FourInputRig())
            {
                var settings = FourInputRig.Run(new GetSettingsOperation(rig.Device)).Settings.CloneAsWriteable();
                settings.InstrumentName = "P013 Walk-in";
                try
                {
                    DefaultsManager.UpdateItem(settings);
                    // The chooser puts a new-entry item first, ahead of the saved defaults. listed
                    // is a snapshot, and comparing it after index 0 with a second pass over the
                    // chooser shows the same names in the same order. The snapshot holds no null
                    // even though the previous test's lookup guards against null in Items.
                    using (var chooser = new ObservableCollectionWithNewEntry<LoggerSettingsRegistryWrapper>(DefaultsManager.Items))
                    {
                        var listed = chooser.ToArray();
                        Assert.IsType<LoggerSettingsNewEntry>(listed[0]);
                        Assert.DoesNotContain(null, listed);
                        Assert.Equal(listed.Skip(1).Select(i => i.InstrumentName), chooser.Skip(1).Select(i => i.InstrumentName));
                        Assert.Contains("P013 Walk-in", listed.Select(i => i.InstrumentName));
                    }
                }
                finally
                {
                    Registry.CurrentUser.DeleteSubKeyTree(@"Software\TORLANOR Ltd\ThermaData Studio\Four Input Logger\Defaults\P013 Walk-in", false);
                }
            }
        }
    }
}
