using System;
using System.Collections.Generic;
using System.Data.Common;
using TORLANOR.ThermaDataStudio.Extension;
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using TORLANOR.ThermaDataStudio.Extension.Handlers.Reading;
using TORLANOR.ThermaDataStudio.Extension.Interfaces.Logger;
using TORLANOR.ThermaDataStudio.Extension.Utils.Logger;
using ReadingType = TORLANOR.ThermaDataStudio.Extension.ReadingHandler.ReadingType;
using ReadingHandler = TORLANOR.ThermaDataStudio.Extension.ReadingHandler;

namespace FileSupport.AutoArchive
{
    internal static class HistoricReadingExtensions
    {
        /// <summary>
        /// Expects the columns in this order: serial and sensor number, reading, reading type, then
        /// date and time.
        /// </summary>
        internal static HistoricReading MakeAutoArchiveDataRecord(this DbDataRecord p, TimeSpan tzOffset, Dictionary<SerialKey, ISensorSettings> sensors)
        {
            object[] dt = new object[p.FieldCount];
            p.GetValues(dt);
            SerialKey serialKey = AutoArchiveFileImporter.UnWrapSerialNumberFromDB((int) p.GetInt64(0));
            ReadingType readingType = MapTypes(p.GetString(2));
            // Store RELV as HUM - we to ignore dewpoint readings, as we calulate dewpoint by rearranging the RH formula in 
            // Chart.DataPreparation.HistoryPanelReadingDataSource.AddReadings_ThreadHelper
            if (sensors.TryGetValue(serialKey, out ISensorSettings ss))
            {
                if (ss.SensorReadsIn == SensorReadsType.Humidity)
                {
                    readingType = ReadingType.Humidity;
                }
            }
            ReadingHandler.Reading reading = new ReadingHandler.Reading(p.GetDecimal(1), readingType);
            DateTime dateTime = p.GetDateTime(3);
            DateTime localDateTime = dateTime;
            // Stored times are UTC; dates in 2000 or earlier are placeholders and kept as stored.
            if (dateTime.Year > 2000)
            {
                localDateTime = dateTime + tzOffset;
            }
            else
            {
                localDateTime = dateTime;
            }
            return new HistoricReading(localDateTime, reading, serialKey);
        }

        /// <summary>
        /// The checks run in order, so a code containing "c" is always Celsius even if it also
        /// contains "f" or "h". Matching is not case-sensitive.
        /// </summary>
        private static ReadingType MapTypes(string getString)
        {
            if (getString.ToLowerInvariant().Contains("c"))
            {
                return ReadingType.Celsius;
            }

            if (getString.ToLowerInvariant().Contains("f"))
            {
                return ReadingType.Feels;
            }
            if (getString.ToLowerInvariant().Contains("h"))
            {
                return ReadingType.Humidity;
            }
            return ReadingType.Unknown;
        }
    }
}
