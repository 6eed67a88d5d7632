/*
 * Downloads a logger's saved readings and configuration and hands them to the host as a new file.
 * The helper returns the configuration and fills its packets. Each valid reading becomes a
 * historic reading in °C, tagged with a probe ID derived from the serial number and the input. The
 * alarm limits, trims, interval and clock go into a serialized information block stored with the
 * file.
 */
using System;
using System.Collections.Generic;
using DataViewerPipelineCommon;
using MSDataSource.AddInViews;
using TORLANOR.ThermaDataLogger.Thermocouple;
using TORLANOR.ThermaDataStudio;

namespace TCLogger
{
    public partial class TCLoggerAddin
    {
        /// <summary>
        /// Saved readings of input 2 start at this index of the logger's memory; input 1 starts at 0.
        /// </summary>
        private const int SecondInputFirstIndex = 8000;

        /// <summary>
        /// Downloads the logger's saved readings (report 1, then the configuration and the
        /// report-3 packets) and opens them in a new document, in °C, named after the logger and
        /// the start of its log.
        /// </summary>
        private void DownloadLogger(IConnectedDevice value)
        {
            if (value == null)
            {
                return;
            }

            using (var helper = new ConnectedDeviceDownloadHelper())
            {
                // A null configuration means the exchange did not finish, so nothing is added. The
                // host's window and progress callback are passed in so the download can show its
                // progress.
                var config = helper.DownloadData(value, new Win32WindowWrapper(theHost.GetHandle()), theHost.UpdateProgress);
                if (config == null)
                {
                    RtlAwareMessageBox.Show(@"Timed-out communicating with the logger", @"Download");
                    return;
                }

                var readings = new List<IHistoricReading>();
                foreach (var packet in helper.packets)
                {
                    // The input is chosen from where the packet's first reading sits in memory. A
                    // packet starting at index 8000 or higher counts as input 2, for example 8000
                    // gives 2 and 7999 gives 1.
                    var inputNo = packet.IndexOfFirstReadingInPacket >= SecondInputFirstIndex ? 2 : 1;
                    var probeID = GetProbeID(config.SerialNumber, inputNo);
                    for (var i = 0; i < packet.NumberOfReadingsInPacket; i++)
                    {
                        var time = packet.ReadingDate(i);
                        var reading = packet.ReadingValue(i);
                        // Readings that have no date, or that the logger marks as an error, are
                        // left out instead of being stored.
                        if (time == null || reading.IsError)
                        {
                            continue;
                        }
                        // Every reading is stored in °C, whatever units the logger uses. Those
                        // units are recorded separately in LogAcquiredByDeviceIn.
                        readings.Add(new HistoricReading { probeID = probeID, reading = reading.ToDegreesC(), timeOfReading = time.Value });
                    }
                }

                var information = new LogAdditionalInformation3
                {
                    RecordingIntervalInSeconds = config.LogIntervalInSeconds,
                    AcquisitionTime = DateTime.UtcNow,
                    LoggerSerialNumber = config.SerialNumber,
                    LoggerType = @"TC",
                    LogAcquiredByDeviceIn = config.Units == TCLoggerTemperatureUnits.DegreesF ? LogAdditionalInformationAcquiredIn.DegreesFahrenheit : LogAdditionalInformationAcquiredIn.DegreesCentigrade,
                    HighLimits = new SerializableConcurrentDictionary<int, decimal>(),
                    LowLimits = new SerializableConcurrentDictionary<int, decimal>(),
                    readingTrims = new SerializableConcurrentDictionary<int, decimal>()
                };
                // The logger's clock is recorded only when the configuration reported one.
                if (config.RealTimeClock.HasValue)
                {
                    information.LoggerInternalClockAtAcquisition = config.RealTimeClock.Value;
                }
                // The dictionaries use key 0 for input 1 and key 1 for input 2. Like the readings,
                // the limits and trims are stored in °C.
                information.HighLimits[0] = config.Input1HighAlarm.ToDegreesC();
                information.LowLimits[0] = config.Input1LowAlarm.ToDegreesC();
                information.readingTrims[0] = config.Input1Trim.ToDegreesC();
                information.HighLimits[1] = config.Input2HighAlarm.ToDegreesC();
                information.LowLimits[1] = config.Input2LowAlarm.ToDegreesC();
                information.readingTrims[1] = config.Input2Trim.ToDegreesC();

                theHost.MassAddHistoricDataNewFile(readings, GenerateDefaultFilename(config), information.Serialize());
            }
        }
    }
}
