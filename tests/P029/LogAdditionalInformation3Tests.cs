/*
 * Checks that the string constructor of LogAdditionalInformation3 reads back what Serialize
 * writes. It also checks that the constructor accepts XML whose root is LogAdditionalInformation2
 * or LogAdditionalInformation. Fields that a format lacks keep their defaults. Null, empty or
 * non-XML text leaves the checked fields at their defaults without an exception. The dictionaries
 * are keyed by input number and written as item, key and value elements.
 */
using System;
using DataViewerPipelineCommon;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P029
{
    /// <summary>
    /// Job 8: the log details kept with a document survive the XML round trip, and text written in
    /// the older formats is still read.
    /// </summary>
    public class LogAdditionalInformation3Tests
    {
        [Fact]
        public void SerializedDetailsReadBackWhole()
        {
            // A non-UTC offset, so the round trip has to keep the offset itself and not only the
            // instant.
            var acquired = new DateTimeOffset(2024, 5, 6, 7, 8, 9, TimeSpan.FromHours(2));
            var original = new LogAdditionalInformation3
            {
                LoggerSerialNumber = "A16501234",
                LoggerType = "ThermaData Lite",
                Notes = "Instrument Name: Fridge",
                AcquisitionTime = acquired,
                LoggerInternalClockAtAcquisition = acquired.AddSeconds(-3),
                AcquisitionTimeZoneOffset = TimeSpan.FromHours(-5),
                LogAcquiredByDeviceIn = LogAdditionalInformationAcquiredIn.Fahrenheit,
                LogStoppedDueToFlatBattery = true,
                Input1Type = 1,
                RecordingIntervalInSeconds = 600
            };
            // Entries are set for only some inputs. LowLimits stays untouched so the test can
            // check that an empty dictionary is still empty after the round trip.
            original.HighLimits[0] = 8.5m;
            // A DateTime value inside a dictionary, checked apart from the DateTimeOffset fields.
            original.readingTrimsSetAt[1] = new DateTime(2023, 1, 2, 3, 4, 5, DateTimeKind.Utc);
            original.InputNames[1] = "Door";
            original.AlarmDisabled[0] = true;

            // The serialized text goes back through the same constructor that reads the older
            // formats.
            var copy = new LogAdditionalInformation3(original.Serialize());

            Assert.Equal("A16501234", copy.LoggerSerialNumber);
            Assert.Equal("ThermaData Lite", copy.LoggerType);
            Assert.Equal("Instrument Name: Fridge", copy.Notes);
            Assert.Equal(acquired, copy.AcquisitionTime);
            // DateTimeOffset equality compares only the instant, so the offset needs its own
            // assertion.
            Assert.Equal(acquired.Offset, copy.AcquisitionTime.Offset);
            Assert.Equal(acquired.AddSeconds(-3), copy.LoggerInternalClockAtAcquisition);
            Assert.Equal(TimeSpan.FromHours(-5), copy.AcquisitionTimeZoneOffset);
            Assert.Equal(LogAdditionalInformationAcquiredIn.Fahrenheit, copy.LogAcquiredByDeviceIn);
            Assert.True(copy.LogStoppedDueToFlatBattery);
            Assert.Equal(1, copy.Input1Type);
            // RecordingIntervalInSeconds is unsigned, hence the literal 600u.
            Assert.Equal(600u, copy.RecordingIntervalInSeconds);
            Assert.Equal(8.5m, copy.HighLimits[0]);
            Assert.Equal(new DateTime(2023, 1, 2, 3, 4, 5, DateTimeKind.Utc), copy.readingTrimsSetAt[1]);
            Assert.Equal("Door", copy.InputNames[1]);
            Assert.True(copy.AlarmDisabled[0]);
            // LowLimits must come back as an empty dictionary, not null.
            Assert.Empty(copy.LowLimits);
        }

        [Fact]
        public void VersionTwoTextIsReadWithoutTheRecordingInterval()
        {
            // The TimeSpan is written as the ISO 8601 duration PT1H, one hour. The dictionary uses
            // the same item, key and value layout as the newer format.
            const string version2 = "<LogAdditionalInformation2><LoggerSerialNumber>B2</LoggerSerialNumber>" +
                "<AcquisitionTimeZoneOffset>PT1H</AcquisitionTimeZoneOffset>" +
                "<InputNames><item><key><int>2</int></key><value><string>Probe</string></value></item></InputNames>" +
                "<ShowLegacyLoggerSaveAsDialog>true</ShowLegacyLoggerSaveAsDialog></LogAdditionalInformation2>";

            var read = new LogAdditionalInformation3(version2);

            Assert.Equal("B2", read.LoggerSerialNumber);
            Assert.Equal(TimeSpan.FromHours(1), read.AcquisitionTimeZoneOffset);
            Assert.Equal("Probe", read.InputNames[2]);
            Assert.True(read.ShowLegacyLoggerSaveAsDialog);
            // This format has no recording interval, so the value stays at 0.
            Assert.Equal(0u, read.RecordingIntervalInSeconds);
        }

        [Fact]
        public void OldestTextIsReadAndItsMissingFieldsKeepDefaults()
        {
            // The AcquisitionTime text carries a +01:00 offset, and the enum value is written by
            // its name.
            const string oldest = "<LogAdditionalInformation><LoggerSerialNumber>C3</LoggerSerialNumber>" +
                "<AcquisitionTime>2020-02-03T04:05:06+01:00</AcquisitionTime>" +
                "<LogAcquiredByDeviceIn>Celsius</LogAcquiredByDeviceIn>" +
                "<HighLimits><item><key><int>0</int></key><value><decimal>-18.5</decimal></value></item></HighLimits>" +
                "</LogAdditionalInformation>";

            var read = new LogAdditionalInformation3(oldest);

            Assert.Equal("C3", read.LoggerSerialNumber);
            Assert.Equal(new DateTimeOffset(2020, 2, 3, 4, 5, 6, TimeSpan.FromHours(1)), read.AcquisitionTime);
            Assert.Equal(LogAdditionalInformationAcquiredIn.Celsius, read.LogAcquiredByDeviceIn);
            Assert.Equal(-18.5m, read.HighLimits[0]);
            // Fields absent from this text keep their defaults: false, and an empty dictionary
            // rather than null.
            Assert.False(read.ShowLegacyLoggerSaveAsDialog);
            Assert.Empty(read.InputNames);
        }

        /// <summary>
        /// Three kinds of unusable input: null, empty text and text that is not XML.
        /// </summary>
        [Theory]
        [InlineData(null)]
        [InlineData("")]
        [InlineData("not xml")]
        public void TextInNoFormatLeavesTheDefaults(string settings)
        {
            var read = new LogAdditionalInformation3(settings);

            Assert.Null(read.LoggerSerialNumber);
            // NotSpecified is the expected unit when nothing could be read.
            Assert.Equal(LogAdditionalInformationAcquiredIn.NotSpecified, read.LogAcquiredByDeviceIn);
        }
    }
}
