/*
 * Checks the TC add-in's rules, mostly without the UI. Status extension methods decide start, stop
 * and reset. Settings writes go through TCLoggerOperations on a simulated HID logger, and named
 * defaults must round-trip through DefaultsManager. The settings screen is used as
 * ILoggerSettings, and device-name cleaning and password comparison are also covered. The HID test
 * plugs a fresh simulator first so exactly one device is found, and the registry test removes its
 * named default both before and after it runs.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using TCLogger;
using TORLANOR.GALLAVIA;
using TORLANOR.ThermaDataLogger.Thermocouple;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P020
{
    /// <summary>
    /// The rules the TC add-in's jobs rest on: which requests a status allows, what a settings
    /// write converts and keeps, how stored defaults survive the registry, file names, passwords.
    /// </summary>
    public class TCLoggerRuleTests
    {
        /// <summary>
        /// Each row gives a status, then whether it may be started, stopped and reset: a timed wait
        /// allows all three, logging allows stop and reset, a full stop allows only reset, and
        /// Unknown allows none.
        /// </summary>
        [Theory]
        [InlineData(TCLoggerStatus.NotLogging, true, false, true)]
        [InlineData(TCLoggerStatus.WaitToStart_Timed, true, true, true)]
        [InlineData(TCLoggerStatus.Logging, false, true, true)]
        [InlineData(TCLoggerStatus.StoppedFull, false, false, true)]
        [InlineData(TCLoggerStatus.Unknown, false, false, false)]
        public void StatusDecidesStartStopAndReset(TCLoggerStatus status, bool startable, bool stoppable, bool resettable)
        {
            Assert.Equal(startable, status.IsStartable());
            Assert.Equal(stoppable, status.IsStoppable());
            Assert.Equal(resettable, status.IsResettable());
        }

        [Fact]
        public void SendingSettingsInFahrenheitConvertsLimitsAndKeptTrims()
        {
            // Replaces the bus contents with one new simulator, so the Single below finds exactly
            // one device and no earlier test's changes carry over.
            TCLoggerTestHost.PlugFreshLogger();
            using (var port = new HIDPort(HIDPort.GetActiveDevices(0x483, 0xA07B).Single()))
            {
                var config = TCLoggerOperations.GetConfiguration(port);
                var trims = new FactoryResetTrims(TCLoggerTemperatureUnits.DegreesC) { Input1Trim = TCLoggerTrim.Create(1.5m, TCLoggerTemperatureUnits.DegreesC, ThermoCoupleInputType.WidestLimits), TrimPassword = "PW" };
                // This first send, in °C, stores the 1.5 °C trim and the password "PW" on the
                // logger before the Fahrenheit send.
                TCLoggerOperations.SendSettings(new ConfigPacketWrapper(config), port, false, TCLoggerTemperatureUnits.DegreesC, config.ClockFormat, config.DateFormat, trims);

                var settings = new ConfigPacketWrapper(TCLoggerOperations.GetConfiguration(port))
                {
                    Input1HighLimit = TCLoggerTemperature.Create(100.0m, TCLoggerTemperatureUnits.DegreesC, ThermoCoupleInputType.TypeK)
                };
                // The second send passes null trims and °F. The 100 °C limit then reads back as
                // 212 °F (100 × 9/5 + 32), and the stored 1.5 °C trim as 2.7 °F (1.5 × 9/5, with
                // no 32 added because it is an offset).
                TCLoggerOperations.SendSettings(settings, port, false, TCLoggerTemperatureUnits.DegreesF, TCLoggerClockDisplayFormat.Format12Hour, TCLoggerDateDisplayFormat.DateInMDY, null);

                var sent = TCLoggerOperations.GetConfiguration(port);
                Assert.Equal(TCLoggerTemperatureUnits.DegreesF, sent.Units);
                Assert.Equal(212.0m, sent.Input1HighAlarm.Value);
                Assert.Equal(2.7m, sent.Input1Trim.Value);
                // Null trims on the second send keep the password the first send stored.
                Assert.Equal("PW", sent.TrimPassword);
                Assert.Equal(TCLoggerClockDisplayFormat.Format12Hour, sent.ClockFormat);
                Assert.Equal(TCLoggerDateDisplayFormat.DateInMDY, sent.DateFormat);
                // Neither send changes the serial number.
                Assert.Equal("D12430001", sent.SerialNumber);
            }
        }

        [Fact]
        public void StoredDefaultsKeepEveryKindOfValueInTheRegistry()
        {
            const string name = "p020 registry round trip";
            // A default left over from an interrupted run is removed first, so AddSettings starts
            // from a new entry.
            if (DefaultsManager.ContainsKey(name))
            {
                DefaultsManager.DeleteSetting(name);
            }
            try
            {
                var stored = DefaultsManager.AddSettings(name);
                // Each assignment goes to the object AddSettings returned. The values are then
                // read back through a separate DefaultSettings lookup, with no explicit save in
                // between.
                stored.Input1HighLimit = TCLoggerTemperature.Create(98.6m, TCLoggerTemperatureUnits.DegreesF, ThermoCoupleInputType.TypeT);
                stored.IntervalBetweenReadings = TimeSpan.FromMinutes(15);
                stored.LogStartsAutomaticallyAt = new DateTime(2025, 2, 3, 4, 5, 6);
                stored.StartStopMode = TCLoggerStartStopModes.StartAt | TCLoggerStartStopModes.StopAt;
                stored.NumberOfInputs = NumberOfInputsEnum.One;
                stored.StopAfterXReadings = 1234;

                // Single fails if the name is missing or stored twice.
                var back = DefaultsManager.DefaultSettings.Single(s => s.SettingName == name);
                Assert.Equal(98.6m, back.Input1HighLimit.Value);
                Assert.Equal(TCLoggerTemperatureUnits.DegreesF, back.Input1HighLimit.Units);
                Assert.Equal(ThermoCoupleInputType.TypeT, back.Input1HighLimit.InputType);
                Assert.Equal(TimeSpan.FromMinutes(15), back.IntervalBetweenReadings);
                Assert.Equal(new DateTime(2025, 2, 3, 4, 5, 6), back.LogStartsAutomaticallyAt);
                // LogStopsAutomaticallyAt was never set, so it must read back as null, not as a
                // default date.
                Assert.Null(back.LogStopsAutomaticallyAt);
                Assert.Equal(TCLoggerStartStopModes.StartAt | TCLoggerStartStopModes.StopAt, back.StartStopMode);
                Assert.Equal(NumberOfInputsEnum.One, back.NumberOfInputs);
                Assert.Equal(1234, back.StopAfterXReadings);
            }
            finally
            {
                // Deleted in finally, so a failed assertion leaves no entry behind for the next
                // run.
                DefaultsManager.DeleteSetting(name);
            }
        }

        [Fact]
        public void TheSettingsScreenKeepsAStartDelayAndOneInputsFullCount()
        {
            using (var screen = new SettingUpTCLogger())
            {
                // The screen is given a host before its settings are used.
                screen.Initialise(new TCLoggerTestHost());
                ILoggerSettings settings = screen;
                // With one input selected, a stop count of 12000 must be kept as given, along with
                // a start delay of 1 h 30 min 15 s.
                settings.NumberOfInputs = NumberOfInputsEnum.One;
                settings.StopAfterXReadings = 12000;
                settings.StartDelay = new TimeSpan(1, 30, 15);

                Assert.Equal(new TimeSpan(1, 30, 15), settings.StartDelay);
                Assert.Equal(12000, settings.StopAfterXReadings);
            }
        }

        [Fact]
        public void DeviceNamesLoseTheCharactersFileNamesCannotHold()
        {
            // Each '/' and '\0' becomes '!' and the other characters stay, so "A/B\0C" gives
            // "A!B!C".
            Assert.Equal("A!B!C", TCLoggerAddin.CleanDeviceName("A/B\0C"));
        }

        [Fact]
        public void OnlyTheEightCharactersTheLoggerKeepsOfAPasswordAreCompared()
        {
            using (var prompt = new PromptForAndValidatePassword("TRIMPASS"))
            {
                // Only the first eight characters of the entry count. "TRIMPASS-EXTRA" cut to
                // eight is "TRIMPASS", which matches the stored password, so the dialog result is
                // OK.
                prompt.CheckPassword("TRIMPASS-EXTRA");
                Assert.Equal(DialogResult.OK, prompt.DialogResult);
            }
        }
    }
}
