using TORLANOR.ThermaDataStudio.Extension.Handlers.Reading;
using TORLANOR.ThermaDataStudio.Extension.Interfaces.Logger;
using System;
using System.Collections.Generic;

namespace TORLANOR.ThermaDataStudio.Extension.Handlers.File
{
    /// <summary>
    /// Additional Information about a file.
    /// </summary>
    public class LogAdditionalInformation
    {
        /// <summary>
        /// Gets or sets the recording interval in seconds.
        /// </summary>
        public int RecordingIntervalInSeconds { get; set; }

        /// <summary>
        /// Gets or setsd the reading trims
        /// Sensor serial, Bool (true: celsius; false: fahrenheit) , dateSet
        /// </summary>
        public Dictionary<SerialKey, ReadingTrim> ReadingTrims { get; set; }

        /// <summary>
        /// Gets or sets the acquisition time for this log file.
        /// </summary>
        public DateTimeOffset AcquisitionTime { get; set; }

        /// <summary>
        /// Gets or sets the unit in which the log was acquired.
        /// </summary>
        public TemperatureDisplayUnit LogAcquiredByDeviceIn { get; set; }

        /// <summary>
        /// Gets sets the sensor settings.
        /// </summary>
        public Dictionary<SerialKey, ISensorSettings> SensorSettings { get; set; }

        /// <summary>
        /// Gets or sets the Logger's internal clock during acquisition.
        /// </summary>
        public System.DateTimeOffset LoggerInternalClockAtAcquisition { get; set; }

        /// <summary>
        /// Gets or sets the serial number of the logger that acquired this log.
        /// </summary>
        public SerialKey LoggerSerial { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the legacy logger file save as dialog should be shown.
        /// Once it has been shown, this is set to false.
        /// </summary>
        public bool ShowLegacyLoggerSaveAsDialog { get; set; }

        /// <summary>
        /// Gets or sets user defined notes.
        /// These will be displayed to the user in the CSV file.
        /// The DataGrid Notes column will also show up to the first 25 characters of this string.
        /// </summary>
        public string Notes { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the log was stopped due to the battery going
        /// flat.
        /// </summary>
        public bool LogStoppedDueToFlatBattery { get; set; }

        /// <summary>
        /// Gets or sets the type of logger that acquired the log.
        /// </summary>
        public string LoggerType { get; set; }
    }
}
