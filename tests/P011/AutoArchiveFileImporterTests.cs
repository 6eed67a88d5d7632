/*
 * Tests for the auto-archive file importer on SQLite files built here with the WiFi archive's two
 * tables. Key packs year, week, serial and sensor into one int through the importer's BitVector32
 * sections. MakeArchive writes one sensor row and the given readings under that key, optionally
 * password-protected. The tests open plain and protected archives through a real host, answering
 * the password prompt in advance, and check the documents that result. A theory checks how packed
 * keys unwrap into printed serials and sensor numbers.
 */
using System;
using System.Collections.Specialized;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using FileSupport.AutoArchive;
using TORLANOR.ThermaDataStudio.Extension;
using TORLANOR.ThermaDataStudio.Tests.P031;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P011
{
    public class AutoArchiveFileImporterTests
    {
        /// <summary>A serial/sensor key packed as the WiFi auto-archive stores it.</summary>
        internal static int Key(int year, int week, int serial, int sensor)
        {
            // Each section assignment masks the value into that section's bits, and Data returns
            // the packed 32-bit value.
            var key = new BitVector32(0);
            key[AutoArchiveFileImporter.snSectionYear] = year;
            key[AutoArchiveFileImporter.snSectionWeek] = week;
            key[AutoArchiveFileImporter.snSectionSerial] = serial;
            key[AutoArchiveFileImporter.snSectionSensor] = sensor;
            return key.Data;
        }

        /// <summary>An auto-archive file with the WiFi archive's two tables.</summary>
        internal static string MakeArchive(string file, string password, int key, string name, params (decimal value, string type, DateTime utc)[] readings)
        {
            // A null password leaves the file unencrypted. With pooling off, disposing the
            // connection closes the file before the importer opens it.
            var csb = new SQLiteConnectionStringBuilder { DataSource = file, Password = password, Pooling = false };
            using (var cn = new SQLiteConnection(csb.ToString()))
            {
                cn.Open();
                new SQLiteCommand("CREATE TABLE Readings(SerialNumberAndSensorNumber INTEGER (4) NOT NULL, Reading DECIMAL, ReadingType CHAR (1) DEFAULT C, ReadingDateTime DATETIME);" +
                                  "CREATE TABLE SensorInformation(SerialNumberAndSensorNumber INTEGER PRIMARY KEY, HighLimitInC DECIMAL, LowLimitInC DECIMAL, HighAlarmDisabled BOOLEAN, LowAlarmDisabled BOOLEAN, SensorType INTEGER (1), InputName CHAR(32), ReadingTrim DECIMAL, ReadingTrimSetAt DATETIME) WITHOUT ROWID;", cn).ExecuteNonQuery();
                // The sensor row has fixed limits of 8 and -30 °C, with the low alarm disabled.
                // Only the key and the input name vary.
                var sensor = new SQLiteCommand("INSERT INTO SensorInformation VALUES (@k, 8, -30, 0, 1, 1, @n, 0, @t)", cn);
                sensor.Parameters.AddWithValue("@k", key);
                sensor.Parameters.AddWithValue("@n", name);
                sensor.Parameters.AddWithValue("@t", new DateTime(2024, 1, 1));
                sensor.ExecuteNonQuery();
                // Every reading is stored under the same key, with its type letter and a UTC time.
                foreach (var reading in readings)
                {
                    var insert = new SQLiteCommand("INSERT INTO Readings VALUES (@k, @r, @y, @t)", cn);
                    insert.Parameters.AddWithValue("@k", key);
                    insert.Parameters.AddWithValue("@r", reading.value);
                    insert.Parameters.AddWithValue("@y", reading.type);
                    insert.Parameters.AddWithValue("@t", reading.utc);
                    insert.ExecuteNonQuery();
                }
            }
            return file;
        }

        [Fact]
        public void Open_imports_a_plain_archive_and_one_whose_password_the_user_types()
        {
            using (var host = new Host())
            {
                host.Start();
                var importer = FileSupportExtensions.Load<AutoArchiveFileImporter>(host);
                Assert.Equal("db", importer.SupportedFileTypes.Single().Extension);
                int key = Key(5, 12, 34, 2);
                var plain = MakeArchive(host.File("plain.db"), null, key, "Fridge", (4.5m, "C", new DateTime(2024, 5, 1, 10, 0, 0, DateTimeKind.Utc)), (5.5m, "C", new DateTime(2024, 5, 1, 10, 1, 0, DateTimeKind.Utc)));
                var locked = MakeArchive(host.File("locked.db"), "typed-secret", key, "Freezer", (-18m, "C", new DateTime(2024, 5, 2, 10, 0, 0, DateTimeKind.Utc)));
                // Document keys are captured first so the documents added by the two imports can
                // be told apart.
                var before = host.Documents.Keys.ToList();

                Assert.True(importer.OpenFile(Guid.Empty, plain, DateTimeOffset.MinValue, DateTimeOffset.MaxValue));
                // The answer is queued before OpenFile, so the password prompt the import raises
                // receives it.
                FileSupportExtensions.AnswerNextPrompt("typed-secret");
                Assert.True(importer.OpenFile(Guid.Empty, locked, DateTimeOffset.MinValue, DateTimeOffset.MaxValue));

                var added = host.Documents.Where(d => !before.Contains(d.Key)).Select(d => d.Value).ToList();
                Assert.Equal(2, added.Count);
                // Sorted so the check does not depend on import order: one document with two
                // readings, one with one.
                Assert.Equal(new long[] { 2, 1 }, added.Select(d => (long)d.NumberOfReadings).OrderByDescending(n => n).ToArray());
                Assert.Contains(added, d => d.RequestListOfProbes().Single().Name.Equals("Fridge", StringComparison.OrdinalIgnoreCase));
            }
        }

        [Fact]
        public void A_wrong_or_cancelled_password_opens_nothing()
        {
            using (var host = new Host())
            {
                host.Start();
                var importer = FileSupportExtensions.Load<AutoArchiveFileImporter>(host);
                var locked = MakeArchive(host.File("locked.db"), "right", Key(5, 12, 34, 1), "Freezer", (-18m, "C", new DateTime(2024, 5, 2, 10, 0, 0, DateTimeKind.Utc)));
                int before = host.Documents.Count;

                FileSupportExtensions.AnswerNextPrompt("wrong");
                Assert.False(importer.OpenFile(Guid.Empty, locked, DateTimeOffset.MinValue, DateTimeOffset.MaxValue));
                // An empty answer is the cancelled-prompt case; like a wrong password, it must add
                // no document.
                FileSupportExtensions.AnswerNextPrompt(string.Empty);
                Assert.False(importer.OpenFile(Guid.Empty, locked, DateTimeOffset.MinValue, DateTimeOffset.MaxValue));
                Assert.Equal(before, host.Documents.Count);
            }
        }

        [Theory]
        [InlineData(5, 12, 34, 2, "D20120034", SensorNumber.Sensor)]
        [InlineData(5, 12, 34, 1, "D20120034", SensorNumber.Logger)]
        [InlineData(60, 1, 34, 2, "D15010034", SensorNumber.Sensor)]
        public void Serial_keys_unwrap_to_the_printed_serial_and_sensor(int year, int week, int serial, int sensor, string printed, SensorNumber number)
        {
            // In D20120034 the week and serial show as 12 and 0034. Sensor 2 unwraps as Sensor and
            // sensor 1 as Logger.
            SerialKey key = AutoArchiveFileImporter.UnWrapSerialNumberFromDB(Key(year, week, serial, sensor));
            Assert.Equal(printed, key.ToSerialNumberString());
            Assert.Equal(number, key.SensorNumber);
        }
    }
}
