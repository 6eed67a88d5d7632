/*
 * Tests the auto-archive page models against settings prepared by AutoArchiveRig. They also check
 * the Fahrenheit bounds and change notifications of sensor settings, and run SortOrderValidation
 * over a table of level triples. In the first test, Home_Page and Instruments_Page share one
 * AutoArchivingSettings instance. A deletion made through the instruments page therefore shows on
 * the home page once UpdateStats is called. The nested classes are fixed stubs that feed the page
 * models a connected instrument, a sensor description and a sensor's saved settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using TORLANOR.ThermaDataWiFi.AutoArchiving.Common;
using TORLANOR.ThermaDataWiFi.AutoArchiving.Common.Pages;
using TORLANOR.WifiLogger.Types;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P033
{
    public class PageViewModelTests
    {
        /// <summary>
        /// Stub returned by the instrument list callback; only the serial number and name vary, and
        /// the product name is fixed.
        /// </summary>
        class Connected : Instruments_Page.IConnectedInstrumentsForInstrmentPage
        {
            public SerialNumber SerialNumber { get; set; }
            public string InstrumentName { get; set; }
            public string ProductName => "ThermaData WiFi";
        }

        /// <summary>
        /// Sensor description with its limits in °C; the alarm range of -40 to 125 °C is what the
        /// second test expects to see converted to °F.
        /// </summary>
        class SensorType : ILoggerTypeSensorInformation
        {
            public SensorReadsType SensorReads => SensorReadsType.Temperature;
            public int MaxNoDecimalPlacesToShow => 1;
            public decimal MaximumReadingBeforeErrInC => 130m;
            public decimal MinimumReadingBeforeErrInC => -45m;
            public decimal MaximumAlarmLimitInC => 125m;
            public decimal MinimumAlarmLimitInC => -40m;
            public bool SensorCanBeDisabled => true;
            public bool HighAlarmCanBeDisabled => true;
            public bool LowAlarmCanBeDisabled => true;
            public bool SupportsSensorName => true;
            public int MaximumNumberOfBytesInSensorName => 32;
            public bool SupportsTrimmingInput => true;
            public decimal MaximumTrimAllowsInC => 5m;
            public decimal MinimumTrimAllowsInC => -5m;
        }

        [Fact]
        public void HomeAndInstrumentsPagesShowTheArchivedInstrumentsFromSettings()
        {
            // The callback fills the rig's store before any settings are read; the two serial
            // numbers are the archived instruments.
            using (var rig = new AutoArchiveRig(wifi =>
            {
                using (var stores = wifi.CreateSubKey("AutoArchive\\Stores"))
                {
                    // Two group names are written as value names with empty values; the home page
                    // later counts them as 2 groups configured.
                    stores.SetValue("Chillers", string.Empty);
                    stores.SetValue("Freezers", string.Empty);
                }
            }, "D24070042", "D24070043"))
            {
                // Built once the rig is ready, so it holds the two stores and two instruments; the
                // same instance is handed to both pages below.
                var settings = new AutoArchivingSettings(null);
                // The readings count and the alerts text come straight from these delegates, which
                // is why the summary shows 12 readings and Email alerts off word for word.
                var home = new Home_Page(() => 12, () => "Email alerts off", settings);
                Assert.Equal("Currently archiving to " + System.IO.Path.Combine(rig.Folder, "archive"), home.AutoArchivingTo);
                Assert.Equal(new[] { "12 readings auto-archived", "2 instruments being managed by auto-archive", "2 groups configured", "Email alerts off" },
                    new[] { home.NumberOfReadingsAutoArchived, home.InstrumentsSummary, home.StoresSummary, home.AlertsSummary });

                AddWizard_Page wizard = null;
                // Only D24070042 is reported as connected, under the name Walk-in; D24070043 is
                // still in the settings, so it is listed by serial number with the no longer
                // active suffix.
                var page = new Instruments_Page(() => new List<Instruments_Page.IConnectedInstrumentsForInstrmentPage> { new Connected { SerialNumber = new SerialNumber("D24070042"), InstrumentName = "Walk-in" } },
                    w => wizard = w, null, null, null, null, null, settings, () => true, sn => false, sn => false, null);
                Assert.Equal(new[] { "Walk-in", "D24070043 [no longer active]" }, page.DisplayItems.Select(i => i.InstrumentName));
                Assert.Equal("Chillers", page.DisplayItems[0].Store);

                // Editing a row's store only marks the page as having pending changes, whereas
                // DeleteItem below removes the instrument from the shared settings at once.
                page.DisplayItems[0].Store = "Freezers";
                Assert.True(page.HasPendingChanges);
                page.DeleteItem(page.DisplayItems[1]);
                Assert.Equal(new[] { "D24070042" }, settings.Instruments.Select(i => i.Instrument.ToStringWithPrefix()));

                // The wizard reaches the test only through the callback passed as the second
                // constructor argument.
                page.ClickedOnAddButton();
                Assert.NotNull(wizard);
                Assert.Single(page.DisplayItems);
                // The home page summary is not refreshed until UpdateStats runs; with one
                // instrument left, the text uses the singular.
                home.UpdateStats();
                Assert.Equal("1 instrument being managed by auto-archive", home.InstrumentsSummary);
            }
        }

        [Fact]
        public void SensorSettingsBoundTheLimitsInTheLimitsUnits()
        {
            // A 125 °C maximum alarm limit gives 125 × 9/5 + 32 = 257 °F, and -40 °C is also -40
            // °F, so the low bound keeps its number.
            var sensor = new AutoArchiveInstrumentSensorSettings(new FahrenheitSensor(), new SensorType());
            Assert.Equal(257m, sensor.HighestValueAlarmAllowedToBeSetToDecimal);
            Assert.Equal(-40m, sensor.LowestValueAlarmAllowedToBeSetToDecimal);

            var changed = new List<string>();
            sensor.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            sensor.HighLimitAsDouble = 50.5;
            // Setting the low limit to null keeps the 35 °F from FahrenheitSensor, yet the
            // notifications below still list LowLimit and LowLimitAsDouble.
            sensor.LowLimitAsDouble = null;
            Assert.Equal(50.5m, sensor.HighLimit.Reading);
            Assert.Equal(ReadingValueUnitsOrSpecialEnum.DegreesF, sensor.HighLimit.Units);
            Assert.Equal(35m, sensor.LowLimit.Reading);
            Assert.Equal(new[] { "HighLimit", "HighLimitAsDouble", "LowLimit", "LowLimitAsDouble" }, changed);
        }

        class FahrenheitSensor : ISensorSettings
        {
            public bool InputEnabled => true;
            public string SensorName => "Probe";
            public bool HighAlarmEnabled => true;
            public bool LowAlarmEnabled => false;
            public ReadingValue HighLimit => new ReadingValue(ReadingValueUnitsOrSpecialEnum.DegreesF, 46.4m);
            public ReadingValue LowLimit => new ReadingValue(ReadingValueUnitsOrSpecialEnum.DegreesF, 35m);
            public bool AlarmIsLatching => true;
            public TimeSpan ThisLogAlarmDelay => TimeSpan.FromMinutes(5);
            public TimeSpan ThisTimeAlarmDelay => TimeSpan.FromMinutes(5);
        }

        /// <summary>
        /// Accepted: Year, Month, DayOfMonth and Groups, Instrument, NoSort. Refused: DayOfWeek
        /// after Month, Instrument before Groups, Month before Year, mixed week numbering, a NoSort
        /// between two levels, and a lone Year.
        /// </summary>
        [Theory]
        [InlineData(SortOrderItemValuesEnum.Year, SortOrderItemValuesEnum.Month, SortOrderItemValuesEnum.DayOfMonth, true)]
        [InlineData(SortOrderItemValuesEnum.Groups, SortOrderItemValuesEnum.Instrument, SortOrderItemValuesEnum.NoSort, true)]
        [InlineData(SortOrderItemValuesEnum.Year, SortOrderItemValuesEnum.Month, SortOrderItemValuesEnum.DayOfWeek, false)]
        [InlineData(SortOrderItemValuesEnum.Instrument, SortOrderItemValuesEnum.Groups, SortOrderItemValuesEnum.NoSort, false)]
        [InlineData(SortOrderItemValuesEnum.Month, SortOrderItemValuesEnum.Year, SortOrderItemValuesEnum.NoSort, false)]
        [InlineData(SortOrderItemValuesEnum.WeekNumberMonday, SortOrderItemValuesEnum.Groups, SortOrderItemValuesEnum.WeekNumberSunday, false)]
        [InlineData(SortOrderItemValuesEnum.Year, SortOrderItemValuesEnum.NoSort, SortOrderItemValuesEnum.Month, false)]
        [InlineData(SortOrderItemValuesEnum.Year, SortOrderItemValuesEnum.NoSort, SortOrderItemValuesEnum.NoSort, false)]
        public void SortOrderValidationAcceptsOnlyOrderedLevelsWithoutGaps(SortOrderItemValuesEnum l1, SortOrderItemValuesEnum l2, SortOrderItemValuesEnum l3, bool valid)
        {
            Assert.Equal(valid, SortOrderValidation.Validate(l1, l2, l3));
        }
    }
}
