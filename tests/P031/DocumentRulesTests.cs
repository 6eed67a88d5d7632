/*
 * Checks the document rules end to end through a test Host. Each test builds SQLite files
 * directly, either in the older layout via WriteV1File or as a saved file altered afterwards with
 * Sql, then opens them through the controller and asserts on the documents, probes and readings
 * that come back. Other tests check the document table proxy, the refusal of a database with an
 * unknown ID, and unit conversion through the display format. The last test checks that a wrapped
 * peak reading converts to an error value. Each test disposes its Host in a using block.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P031
{
    /// <summary>
    /// The rules the document jobs rest on: files of both formats load and save back, readings
    /// stored in °C are shown in the chosen units.
    /// </summary>
    public class DocumentRulesTests
    {
        /// <summary>An older-format (V1 MSDB) file: one temperature probe and its readings.</summary>
        static void WriteV1File(string file, int probeID, params Tuple<decimal, DateTime>[] readings)
        {
            // The connection string names only the file, so SQLite creates it when it is absent,
            // and the using block closes it before the controller opens it.
            using (var connection = new SQLiteConnection("Data Source=" + file))
            {
                connection.Open();
                var command = connection.CreateCommand();
                // One batch builds every table of the older layout and the single probe row; that
                // row's @probe parameter is bound below, before the batch runs.
                command.CommandText =
                    "CREATE TABLE databaseInfo(monitoringStudioID TEXT PRIMARY KEY, numberOfReadings INTEGER);" +
                    "INSERT INTO databaseInfo VALUES ('aefa7f01-40f3-4c68-947a-24a992f69863', 0);" +
                    "CREATE TABLE probeTypes(probeTypeID INTEGER, typeName TEXT, probeImage BLOB, canTrim BOOLEAN, canLimit BOOLEAN, isGuaranteedSimultaneous BOOLEAN, canAlterName BOOLEAN);" +
                    "INSERT INTO probeTypes VALUES (1, 'Thermistor', x'00', 1, 1, 0, 1);" +
                    "CREATE TABLE probes(probeID INTEGER, name TEXT, serialNumber TEXT, probeTypeID INTEGER, lastReading NUMERIC, lastReadingTime INTEGER, highLimit NUMERIC, lowLimit NUMERIC, offset NUMERIC, lastCalibrationDate INTEGER, probeTypeClass INTEGER);" +
                    "INSERT INTO probes VALUES (@probe, 'Fridge', 'A100', 1, 4, 0, 8, 0, 0, 0, 1);" +
                    "CREATE TABLE readings(probeID INTEGER, reading NUMERIC, time INTEGER, offset NUMERIC);";
                // The same parameter name is reused for the readings, so the probe ID of every
                // reading matches the probe row.
                command.Parameters.AddWithValue("@probe", probeID);
                command.ExecuteNonQuery();
                foreach (var reading in readings)
                {
                    // One command is reused for each reading, so its text is replaced and its
                    // parameters are cleared before the three values are bound again.
                    command.CommandText = "INSERT INTO readings VALUES (@probe, @reading, @time, 0)";
                    command.Parameters.Clear();
                    command.Parameters.AddWithValue("@probe", probeID);
                    command.Parameters.AddWithValue("@reading", reading.Item1);
                    // The time is stored as DateTime.ToBinary, the 64-bit form that also keeps the
                    // Kind, and the offset column is 0 for every reading.
                    command.Parameters.AddWithValue("@time", reading.Item2.ToBinary());
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Probe ID 0 is run as well as 1, so a zero ID must load like any other.
        /// </summary>
        [Theory]
        [InlineData(1)]
        [InlineData(0)]
        public void Older_format_loads_its_valid_readings_and_saves_back_in_the_current_format(int probeID)
        {
            using (var host = new Host())
            {
                var v1 = host.File("old.msdb");
                var t = new DateTime(2023, 3, 1, 9, 0, 0);
                WriteV1File(v1, probeID, Tuple.Create(3.5m, t), Tuple.Create(4.5m, t.AddMinutes(10)), Tuple.Create(200m, t.AddMinutes(20)));

                host.Controller.OpenFile(v1, false);
                // Single holds because no other document is open at this point.
                var old = host.Documents.Values.Single();
                Assert.Equal("A100", Assert.Single(old.RequestListOfProbes()).SerialNumber);
                // 200 °C is outside a temperature probe's -40..150 and is dropped.
                Assert.Equal(new[] { 3.5m, 4.5m }, old.GetAllReadings().Select(r => r.Reading).ToArray());

                var current = host.File("new.msdb");
                // Saving to a second path and opening it leaves two documents, so the reloaded one
                // is picked by FileName.
                old.Save(current, false);
                host.Controller.OpenFile(current, false);
                var reloaded = host.Documents.Values.Single(d => d.FileName == current);
                // Value and time pairs must match in order, so both the values and the timestamps
                // of the two kept readings survive the save.
                Assert.Equal(old.GetAllReadings().Select(r => Tuple.Create(r.Reading, r.Time)), reloaded.GetAllReadings().Select(r => Tuple.Create(r.Reading, r.Time)));
                // The probe name written as 'Fridge' in the older file comes back upper-cased
                // after the round trip.
                Assert.Equal("FRIDGE", reloaded.RequestListOfProbes().Single().Name);
            }
        }

        /// <summary>
        /// Runs one SQL batch against a saved file outside the application, so its tables can be
        /// altered before it is reopened.
        /// </summary>
        static void Sql(string file, string text)
        {
            using (var connection = new SQLiteConnection("Data Source=" + file))
            {
                connection.Open();
                var command = connection.CreateCommand();
                command.CommandText = text;
                command.ExecuteNonQuery();
            }
        }

        [Fact]
        public void A_saved_file_whose_readings_table_holds_no_blob_opens()
        {
            using (var host = new Host())
            {
                // Start comes before AddProbeWithReadings in each test that adds probes, and it
                // gives an active document to save.
                host.Start();
                host.AddProbeWithReadings("SN1");
                var file = host.File("empty.msdb");
                host.Active.Save(file, false);
                // SaveReadings leaves the table empty when it has no reading bytes.
                Sql(file, "DELETE FROM readings");
                // The test passes when the file becomes the active document instead of failing on
                // the readings table that now has no rows.
                host.Controller.OpenFile(file, false);
                Assert.Equal(file, host.Active.FileName);
            }
        }

        [Fact]
        public void A_text_cell_that_is_no_number_is_no_reading_in_the_column_per_probe_layout()
        {
            using (var host = new Host())
            {
                host.Start();
                host.AddProbeWithReadings("SN1");
                int probe = host.Active.RequestListOfProbes().Single().iProbeID;
                var file = host.File("columns.msdb");
                host.Active.Save(file, false);
                // Replaces the readings table with the layout that has one text column per probe,
                // named by the probe's ID, and two rows: one numeric cell and one that is not a
                // number.
                Sql(file, "DROP TABLE readings; CREATE TABLE readings(time DATETIME, \"" + probe + "\" TEXT);" +
                    "INSERT INTO readings VALUES ('2024-05-01 12:00:00', '4.5'), ('2024-05-01 12:01:00', 'n/a');");
                // Only 4.5 is expected: the 'n/a' row yields no reading rather than an error.
                // Reopen is indexed by serial number, and its Item2 is compared with the values.
                Assert.Equal(new[] { 4.5m }, host.Reopen(file)["SN1"].Item2);
            }
        }

        [Fact]
        public void Each_probe_column_of_the_document_table_shows_its_own_probe()
        {
            using (var host = new Host())
            {
                host.Start();
                host.AddProbeWithReadings("SN1", 20m);
                host.AddProbeWithReadings("SN2", 30m);
                // Binds the proxy to the active document and reads its column descriptors, where
                // each probe column is named by the probe ID as text.
                var proxy = new MSDataViewer.AddInViews.Standard.DataTableProxyCollection(host.Active);
                var columns = proxy.GetItemProperties(null);
                foreach (var probe in host.Active.RequestListOfProbes())
                    Assert.Equal((object)probe.LastReading, columns[probe.iProbeID.ToString()].GetValue(proxy[0]));
            }
        }

        [Fact]
        public void A_file_that_is_not_a_studio_document_is_refused()
        {
            using (var host = new Host())
            {
                var file = host.File("other.msdb");
                using (var connection = new SQLiteConnection("Data Source=" + file))
                {
                    connection.Open();
                    var command = connection.CreateCommand();
                    // The file has a databaseInfo table with a fresh random GUID as its ID and no
                    // other tables.
                    command.CommandText = "CREATE TABLE databaseInfo(monitoringStudioID TEXT PRIMARY KEY); INSERT INTO databaseInfo VALUES ('" + Guid.NewGuid() + "');";
                    command.ExecuteNonQuery();
                }
                host.Controller.OpenFile(file, false);
                // No document is added, and the refusal is reported through a form entry starting
                // with 'Message '.
                Assert.Empty(host.Documents);
                Assert.Contains(host.Forms.Asked, a => a.StartsWith("Message "));
            }
        }

        [Fact]
        public void Stored_celsius_readings_are_shown_in_the_chosen_units_and_decimal_places()
        {
            using (var host = new Host())
            {
                host.Start();
                host.AddProbeWithReadings("SN1", 20m);
                // The format is fetched once before the units change, and the later asserts read
                // this same object, so each unit change must reach it.
                var format = (MSDataSource.AddInViews.Standard.IMSReadingFormat)host.Active.RequestDisplayFormat();
                var probe = host.Active.RequestListOfProbes().Single().iProbeID;

                // Fahrenheit with one decimal place: 20 × 9/5 + 32 = 68, shown as '68.0'.
                host.Controller.UpdateUnitsFromMainForm(TemperatureDisplayUnit.Fahrenheit, 1, null, null);
                Assert.Equal(68m, ((ReadingFormat2019)format).ConvertReading(MSDataSource.AddInViews.Standard.ProbeTypeClass.Temperature, 20m, true));
                Assert.StartsWith("68.0", format.FormatForDisplay(probe, 20m, true));

                host.Controller.UpdateUnitsFromMainForm(TemperatureDisplayUnit.Kelvin, 0, null, null);
                // Kelvin: 20 + 273.15 = 293.15. Zero decimal places do not round the converted
                // value itself.
                Assert.Equal(293.15m, ((ReadingFormat2019)format).ConvertReading(MSDataSource.AddInViews.Standard.ProbeTypeClass.Temperature, 20m, true));
                // The stored value itself stays in °C.
                Assert.Equal(20m, host.Active.GetAllReadings().Single().Reading);
            }
        }

        [Fact]
        public void A_wrapped_peak_reading_is_an_error_value()
        {
            // A Peak-type reading of 3 is wrapped as a historic reading with null as its third
            // argument.
            var peak = new Extension.Handlers.Reading.HistoricReading(DateTimeOffset.Now, new Extension.ReadingHandler.Reading(3m, Extension.ReadingHandler.ReadingType.Peak), null);
            // ToStandard(1) must turn it into an error value, not a reading of 3.
            Assert.True(peak.ToStandard(1).reading.IsErrorValue());
        }
    }
}
