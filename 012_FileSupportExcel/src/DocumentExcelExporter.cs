using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TORLANOR.ThermaDataStudio.Extension;
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using TORLANOR.ThermaDataStudio.Extension.Handlers.Reading;
using TORLANOR.ThermaDataStudio.Extension.Interfaces;
using TORLANOR.ThermaDataStudio.Extension.Interfaces.Host;
using TORLANOR.ThermaDataStudio.Extension.Interfaces.Logger;
using TORLANOR.ThermaDataStudio.Extension.ReadingHandler;
using TORLANOR.ThermaDataStudio.Extension.Utils;
using TORLANOR.ThermaDataStudio.Extension.Utils.Logger;
using FileSupport.Excel.PageResults;
using GemBox.Spreadsheet;

namespace FileSupport.Excel
{
    /// <summary> The document excel exporter. </summary>
    public static class DocumentExcelExporter
    {
        /// <summary>
        /// Export a file to Excel (or .csv) format.
        /// </summary>
        /// <param name="documentID"> The document ID. </param>
        /// <param name="host"> The host. </param>
        /// <param name="displayFormat"> The display format. </param>
        /// <param name="readings"> The readings. </param>
        /// <param name="result"> The result fields. </param>
        public static void SaveExcelFile(Guid documentID, IFileSupportExtensionHost host, IDisplayFormat displayFormat, IReadOnlyList<HistoricReading> readings, SaveAsOptionsPageResult result)
        {
            // Open the spreadsheet.
            ExcelFile spreadSheet = new();
            spreadSheet.Worksheets.Add("Data");
            // Column offset for every data column: 0 normally, 1 when a Log column occupies column
            // 0, so the time column and sensor columns all shift right by one.
            int i = 0; // offset all columns if logs 

            // Add Log column
            if (result.LogsSubSet != null)
            {
                i = 1;
                spreadSheet.Worksheets["Data"].Rows[0].Cells[0].Value = "Log";
                spreadSheet.Worksheets["Data"].Rows[0].Cells[0].Style.Font.Weight = ExcelFont.BoldWeight;
                spreadSheet.Worksheets["Data"].Rows[0].Cells[0].Style.Borders.SetBorders(MultipleBorders.Bottom, Color.Black, LineStyle.Thin);
                spreadSheet.Worksheets["Data"].Columns[0].AutoFit();
                spreadSheet.Worksheets["Data"].Columns[0].Style.HorizontalAlignment = HorizontalAlignmentStyle.Left;
            }

            // Add Time column
            spreadSheet.Worksheets["Data"].Rows[0].Cells[0 + i].Value = "Date/Time";
            spreadSheet.Worksheets["Data"].Rows[0].Cells[0 + i].Style.Font.Weight = ExcelFont.BoldWeight;
            spreadSheet.Worksheets["Data"].Rows[0].Cells[0 + i].Style.Borders.SetBorders(MultipleBorders.Bottom, Color.Black, LineStyle.Thin);
            spreadSheet.Worksheets["Data"].Columns[0 + i].AutoFit();
            // The display format's "tt" placeholder is rewritten to "AM/PM" so the spreadsheet's
            // number format shows the meridiem the same way the application does.
            spreadSheet.Worksheets["Data"].Columns[0 + i].Style.NumberFormat = displayFormat.GetTimeDescriptionForDateTime().Replace("tt", "AM/PM");
            spreadSheet.Worksheets["Data"].Columns[0 + i].Style.HorizontalAlignment = HorizontalAlignmentStyle.Left;

            // Make column names
            SortedDictionary<string, SerialKey> columnNames = new();
            IReadOnlyDictionary<SerialKey, ISensorSettings> sensorsInDocument = host.RequestSensorInformationForDocument(documentID);
            foreach (KeyValuePair<SerialKey, ISensorSettings> keyValuePair in sensorsInDocument)
            {
                // A sensor is included when its serial matches any instrument in InstrumentSubSet
                // (compared with CompareSerial), or when it appears directly in SensorSubSet; both
                // lists null means every sensor in the document is exported.
                if (result.InstrumentSubSet is { Count: > 0 })
                {
                    foreach (SerialKey probes in result.InstrumentSubSet)
                    {
                        if (probes.CompareSerial(keyValuePair.Key) == 0)
                        {
                            // columnNames is a SortedDictionary keyed by "name (serial)", so
                            // columns come out in alphabetical order of that text; Add throws if
                            // the same key is added twice, so the sensor subset below assigns by
                            // key for a sensor that matches both the instrument and sensor subsets.
                            columnNames.Add(MakeRowName(keyValuePair.Key, keyValuePair.Value), keyValuePair.Key);
                            break;
                        }
                    }
                }
                if (result.SensorSubSet is { Count: > 0 } && result.SensorSubSet.Contains(keyValuePair.Key))
                {
                    columnNames[MakeRowName(keyValuePair.Key, keyValuePair.Value)] = keyValuePair.Key;
                }

                if (result.SensorSubSet == null && result.InstrumentSubSet == null)
                {
                    columnNames.Add(MakeRowName(keyValuePair.Key, keyValuePair.Value), keyValuePair.Key);
                }

            }
            // The position of a serial in this list fixes its column: index + 1 + i, so with a Log
            // column the first sensor lands in column 2.
            List<SerialKey> readingKeys = columnNames.Values.ToList(); // needed for lookups later
            foreach (KeyValuePair<SerialKey, ISensorSettings> keyValuePair in host.RequestSensorInformationForDocument(documentID))
            {
                string sensorname = keyValuePair.Value.SensorName;
                if (readingKeys.Contains(keyValuePair.Key))
                {
                    // Add header to column
                    int columnWithNoLog = readingKeys.IndexOf(keyValuePair.Key) + 1 + i;
                    // Humidity columns are labelled %RH; every other sensor is labelled in the
                    // user's temperature unit, which matches the conversion applied to values
                    // below.
                    if (keyValuePair.Value.SensorReadsIn == SensorReadsType.Humidity)
                    {
                        spreadSheet.Worksheets["Data"].Rows[0].Cells[columnWithNoLog].Value = sensorname + " (%RH)";
                    }
                    else
                    {
                        spreadSheet.Worksheets["Data"].Rows[0].Cells[columnWithNoLog].Value = sensorname + " (" + (displayFormat.UnitToDisplayTemperatureIn == TemperatureDisplayUnit.Fahrenheit ? "°F" : "°C") + ")";
                    }
                    spreadSheet.Worksheets["Data"].Rows[0].Cells[columnWithNoLog].Style.Font.Weight = ExcelFont.BoldWeight;
                    spreadSheet.Worksheets["Data"].Rows[0].Cells[columnWithNoLog].Style.Borders.SetBorders(MultipleBorders.Bottom | MultipleBorders.Left, Color.Black, LineStyle.Thin);
                    spreadSheet.Worksheets["Data"].Columns[columnWithNoLog].AutoFit();
                    spreadSheet.Worksheets["Data"].Columns[columnWithNoLog].Style.NumberFormat = "###0.00";
                    spreadSheet.Worksheets["Data"].Columns[columnWithNoLog].Style.HorizontalAlignment = HorizontalAlignmentStyle.Left;
                    spreadSheet.Worksheets["Data"].Columns[columnWithNoLog].Style.Borders.SetBorders(MultipleBorders.Left, Color.Black, LineStyle.Thin);
                }
            }

            // Make time header
            Dictionary<DateTimeOffset, List<HistoricReading>> timeRead = new();
            foreach (HistoricReading each in readings)
            {
                // Readings from sensors that are not exported, or with a value of 16527 or more,
                // are dropped before grouping and so never create a time row of their own.
                if (readingKeys.Contains(each.Serial) && each.Reading.Value < 16527)
                {
                    // Readings are grouped by exact timestamp so that each row carries every
                    // sensor sampled at that instant.
                    if (!timeRead.ContainsKey(each.DateTimeOffset))
                    {
                        List<HistoricReading> timeHeader = new List<HistoricReading>() { each };
                        timeRead.Add(each.DateTimeOffset, timeHeader);
                    }
                    else
                    {
                        timeRead[each.DateTimeOffset].Add(each);
                    }
                }
            }

            // Time header sort (Newest to oldest or Oldest to newest)
            
            List<DateTimeOffset> timeHeaders = timeRead.Keys.ToList();
            IOrderedEnumerable<DateTimeOffset> timesOrder;
            // With NewestToOldest true the rows are sorted descending (newest first), and with
            // false they are sorted ascending.
            if (result.NewestToOldest)
            {
                timesOrder = timeHeaders.OrderByDescending(s => s);
            }
            else
            {
                timesOrder = timeHeaders.OrderBy(s => s);
            }

            int rows = 1;
            // Adding data to Excel
            foreach (DateTimeOffset timeHeader in timesOrder)
            {
                // With log sessions, a timestamp is written once for each session whose inclusive
                // range contains it, so overlapping sessions repeat the row and timestamps outside
                // every session are left out.
                if (result.LogsSubSet != null)
                {
                    foreach (KeyValuePair<int, Tuple<DateTime, DateTime>> log in result.LogsSubSet)
                    {
                        // Session bounds are compared against the offset's DateTime, which ignores
                        // the offset itself.
                        if (timeHeader.DateTime >= log.Value.Item1 && timeHeader.DateTime <= log.Value.Item2)
                        {
                            spreadSheet.Worksheets["Data"].Rows[rows].Cells[0].Value = log.Key;
                            spreadSheet.Worksheets["Data"].Rows[rows].Cells[0 + i].Value = timeHeader.DateTime;
                            foreach (SerialKey probeID in readingKeys)
                            {
                                // If one timestamp holds more than one reading for a probe, only
                                // the first is written.
                                HistoricReading rdg = timeRead[timeHeader].FirstOrDefault(e => e.Serial == probeID);
                                object value;
                                if (rdg != null)
                                {
                                    // Values are checked from the top down: above 15000 gives a
                                    // blank cell, below -7000 gives AUDIT, below -5000 gives
                                    // ERROR, and anything else is exported as a number.
                                    if (rdg.Reading.Value > 15000)
                                    {
                                        // A nominal value of 15000 indicates either a Reading or a Rate Of Change that has no defined value.
                                        value = string.Empty;
                                    }
                                    else if (rdg.Reading.Value < -7000)
                                    {
                                        // A nominal value of -7000 indicates an unconditional Audit alarm due to a turn-over of thermometer.
                                        value = "AUDIT";
                                    }
                                    else if (rdg.Reading.Value < -5000)
                                    {
                                        // A nominal value of -5000 indicates an unconditional Error alarm due to the loss of bi-colour or display elements.
                                        value = "ERROR";
                                    }
                                    else
                                    {
                                        // Humidity is written as it is; temperatures are converted
                                        // to the display unit and rounded to one place, for
                                        // example 20.04 °C shown in Fahrenheit gives 68.072, which
                                        // rounds to 68.1.
                                        value = decimal.Round(rdg.Reading.ReadingType == ReadingType.Humidity
                                            ? rdg.Reading.Value
                                            : ConvertTo(displayFormat.UnitToDisplayTemperatureIn, rdg.Reading), 1);
                                    }
                                }
                                else
                                {
                                    // A sensor with no reading at this timestamp gets an empty
                                    // cell, so the columns stay aligned.
                                    value = string.Empty;
                                }
                                // readings are already in 'system' units.
                                spreadSheet.Worksheets["Data"].Rows[rows].Cells[readingKeys.IndexOf(probeID) + 1 + i].Value = value;
                            }
                            rows++;
                        }
                    }
                }
                else
                {
                    // Without log sessions, each distinct timestamp produces exactly one row.
                    spreadSheet.Worksheets["Data"].Rows[rows].Cells[0 + i].Value = timeHeader.DateTime;
                    foreach (SerialKey probeID in readingKeys)
                    {
                        HistoricReading rdg = timeRead[timeHeader].FirstOrDefault(e => e.Serial == probeID);
                        object value;
                        if (rdg != null)
                        {
                            if (rdg.Reading.Value > 15000)
                            {
                                // A nominal value of 15000 indicates either a Reading or a Rate Of Change that has no defined value.
                                value = string.Empty;
                            }
                            else if (rdg.Reading.Value < -7000)
                            {
                                // A nominal value of -7000 indicates an unconditional Audit alarm due to a turn-over of thermometer.
                                value = "AUDIT";
                            }
                            else if (rdg.Reading.Value < -5000)
                            {
                                // A nominal value of -5000 indicates an unconditional Error alarm due to the loss of bi-colour or display elements.
                                value = "ERROR";
                            }
                            else
                            {
                                value = decimal.Round(rdg.Reading.ReadingType == ReadingType.Humidity
                                    ? rdg.Reading.Value
                                    : ConvertTo(displayFormat.UnitToDisplayTemperatureIn, rdg.Reading), 1);
                            }
                        }
                        else
                        {
                            value = string.Empty;
                        }

                        // readings are already in 'system' units.
                        spreadSheet.Worksheets["Data"].Rows[rows].Cells[readingKeys.IndexOf(probeID) + 1 + i].Value = value;
                    }
                    rows++;
                }
            }
            // Autofit runs again once the data is in, because the earlier autofit only measured
            // the header cells.
            spreadSheet.Worksheets["Data"].Columns[0].AutoFit();
            if (result.LogsSubSet != null)
            {
                spreadSheet.Worksheets["Data"].Columns[1].AutoFit();
            }

            // The format is chosen from the text after the last dot; any other extension, or a
            // name with no dot, matches no case and nothing is saved.
            switch (result.FileName.Split('.').Last())
            {
                case "csv":
                    // Export Store to Disk
                    spreadSheet.SaveCsv(result.FileName, GetSeparator(result));
                    break;
                case "xls":
                    spreadSheet.SaveXls(result.FileName);
                    break;
                case "xlsx":
                    spreadSheet.SaveXlsx(result.FileName);
                    break;
            }
        }

        private static decimal ConvertTo(TemperatureDisplayUnit unitToDisplayTemperatureIn, Reading reading)
        {
            if (unitToDisplayTemperatureIn == TemperatureDisplayUnit.Fahrenheit)
            {
                switch (reading.ReadingType)
                {
                    case ReadingType.Temperature:
                        // Celsius to Fahrenheit: 25 °C × 1.8 + 32 = 77 °F.
                        return reading.Value * 1.8M + 32M;
                    case ReadingType.TemperatureF:
                        return reading.Value;
                    default:
                        // Only the two temperature types can be converted; a humidity or any other
                        // reading passed in here throws.
                        throw new ArgumentOutOfRangeException(nameof(reading));
                }
            }
            else
            {
                switch (reading.ReadingType)
                {
                    case ReadingType.Temperature:
                        return reading.Value;
                    case ReadingType.TemperatureF:
                        // Fahrenheit to Celsius: (77 − 32) / 1.8 = 25 °C.
                        return (reading.Value - 32M) / 1.8M;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(reading));
                }
            }
        }

        /// <summary>
        /// Make a name from the sensor's serial number and user-defined sensor name
        /// </summary>
        /// <returns>
        /// The row name.
        /// </returns>
        private static string MakeRowName(SerialKey key, ISensorSettings value)
        {
            // Example: a sensor named "Fridge" with serial "123" gives "Fridge (123)". This string
            // is the sort key for columns and must be unique.
            return value.SensorName + " (" + key.ToSerialNumberString() + ")";
        }

        // file separator from dialog returned result (result.Seporator)
        private static CsvType GetSeparator(SaveAsOptionsPageResult result)
        {
            // Only a CSV result carries a separator; every other result type, and any unknown
            // separator text, falls back to comma.
            switch (result)
            {
                case CSVSaveAsOptionsPageResult csvResult:
                    return csvResult.Seporator switch
                    {
                        "Comma" => CsvType.CommaDelimited,
                        "Semicolon" => CsvType.SemicolonDelimited,
                        "Tab" => CsvType.TabDelimited,
                        _ => CsvType.CommaDelimited
                    };
                default:
                    return CsvType.CommaDelimited;
            }
        }
    }
}
