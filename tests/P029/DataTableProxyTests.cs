/*
 * Tests DataTableProxyCollection against a fake IMSDocument whose rows store each cell as its type
 * plus text, so the proxy has to rebuild the values. Document lists three probes, two temperature
 * probes and one voltage probe. Its Inserted method raises a row-inserted ListChanged. The
 * statistics columns are read through negative column numbers. The last test packs records into
 * bytes by hand and checks how MassHistoricReadings groups and orders them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DataViewerPipelineCommon.Standard;
using MSDataViewer.AddInViews;
using MSDataViewer.AddInViews.Standard;
using TORLANOR.ThermaDataStudio.Extension.HostClasses;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P029
{
    /// <summary>
    /// Job 6: the proxy collection shows a document's rows, adds the statistics columns, and
    /// MassHistoricReadings decodes the packed readings.
    /// </summary>
    public class DataTableProxyTests
    {
        /// <summary>
        /// Mimics how a document stores a cell: the runtime type and a string. A DateTime goes
        /// through ToBinary, which keeps its ticks and kind. Other values use invariant culture, so
        /// 3.3 is never written as 3,3.
        /// </summary>
        class Value : IDataTableRowValue
        {
            public Value(object o) { ItemType = o.GetType(); ItemValue = o is DateTime d ? d.ToBinary().ToString() : Convert.ToString(o, System.Globalization.CultureInfo.InvariantCulture); }
            public Type ItemType { get; }
            public string ItemValue { get; }
        }

        class Row : IDataTableRow
        {
            readonly object[] cells;
            public Row(int id, params object[] cells) { RowId = id; this.cells = cells; }
            public int RowId { get; }
            /// <summary>
            /// A null cell gives a null value rather than a Value. Writes through the setter are
            /// discarded.
            /// </summary>
            public IDataTableRowValue this[int columnNo] { get => cells[columnNo] == null ? null : new Value(cells[columnNo]); set { } }
            /// <summary>
            /// The name is parsed as a column number, so "2" and index 2 give the same cell. A name
            /// that is not a number throws FormatException.
            /// </summary>
            public IDataTableRowValue this[string name] { get => this[int.Parse(name)]; set { } }
            public decimal? GetReadingForProbe(int p) => null;
            /// <summary>
            /// Column 0 holds the timestamp in every row these tests build.
            /// </summary>
            public IDataTableRowValue GetDateTime() => this[0];
        }

        class Probe : IProbeInformation
        {
            public Probe(int id, ProbeTypeClass c) { iProbeID = id; ProbeTypeClass = (int)c; }
            public int iProbeID { get; }
            public int ProbeTypeClass { get; }
            public string SerialNumber => null;
            public IProbeTypeInformation ProbeType => null;
            public decimal HighLimit { get; set; }
            public decimal LowLimit { get; set; }
            public DateTime LastCalibrationDate => DateTime.MinValue;
            public decimal LastReading { get; set; }
            public DateTime LastReadingTime { get; set; }
            public string Name { get; set; }
            public decimal Offset { get; set; }
            public bool ForceConnected => false;
            public int? SignalStrength => null;
            public int? BatteryLevel => null;
        }

        class Document : IMSDocument
        {
            public List<IDataTableRow> Rows = new List<IDataTableRow>();
            public Guid DocumentGuid => Guid.Empty;
            public bool IsReadOnly => false;
            public string FileNameTitleString => null;
            public event EventHandler<AlarmOccurredEventArgs> AlarmOccured;
            public event EventHandler<MSDataViewer.AddInViews.Standard.ListChangedEventArgs> ListChanged;
            public event EventHandler<NewReadingEventArgs> NewReadingOccured;
            public event EventHandler<ProbeInformationEventArgs> ProbeAdded, ProbeRemoved;
            public event EventHandler<ProbeUpdatedEventArgs> ProbeUpdated;
            public event EventHandler<ReloadDataViewerEventArgs> ReloadDataViewer;
            public event EventHandler<UpdateDisplayEventArgs> UpdateDisplayFormat;
            public IMSReadingFormat RequestDisplayFormat() => null;
            /// <summary>
            /// Probes 1 and 2 are temperature probes and probe 3 is a voltage probe. The rows below
            /// put probe n's value in cell n.
            /// </summary>
            public IList<IProbeInformation> RequestListOfProbes() => new IProbeInformation[] { new Probe(1, ProbeTypeClass.Temperature), new Probe(2, ProbeTypeClass.Temperature), new Probe(3, ProbeTypeClass.Voltage) };
            public IProbeInformation RequestProbeInformation(int iProbeID) => null;
            public int GetNumberOfRows() => Rows.Count;
            public IList<IDataTableColumn> GetColumnNames() => new IDataTableColumn[0];
            public IDataTableRow GetRow(int rowNo) => Rows[rowNo];
            public decimal?[] GetRowNative(ulong value) => null;
            public MassHistoricReadings GetAllReadings() => null;
            public IList<IMSReading> RequestReadingsBetweenTimesForProbe(DateTime start, DateTime end, int iProbeID) => null;
            public IList<IRowToReturn> RequestXReadingsBetweenTimes(DateTime start, DateTime end, int x) => null;
            public string GetAddInSettings(Guid addin) => null;
            public void SetAddInSettings(Guid AddIn, string settings) { }
            /// <summary>
            /// Callers add the row to Rows before calling this, so the proxy can fetch the new row
            /// when it reacts.
            /// </summary>
            public void Inserted(int row) => ListChanged?.Invoke(this, new Change(row));
        }

        class Change : MSDataViewer.AddInViews.Standard.ListChangedEventArgs
        {
            readonly int row;
            public Change(int row) { this.row = row; }
            /// <summary>
            /// Only insertion is simulated; oldIndex is -1 because the row had no earlier position.
            /// </summary>
            public override int ListChangedType => MSDataViewer.AddInViews.Standard.ListChangedType.RowInserted;
            public override int newIndex => row;
            public override int oldIndex => -1;
            public override string propertyName => string.Empty;
        }

        /// <summary>
        /// A fixed UTC instant. Cell 0 and the packed records both decode back to this value.
        /// </summary>
        static readonly DateTime Noon = new DateTime(2024, 3, 1, 12, 0, 0, DateTimeKind.Utc);

        [Fact]
        public void RowsAreRebuiltFromTheirTextAndTheStatisticsColumnsUseCorrectedReadings()
        {
            var document = new Document();
            // Cells 1 and 2 are text in the form PRC|reading|offset. Cell 3 is a plain decimal.
            document.Rows.Add(new Row(0, Noon, "PRC|20.5|-0.5", "PRC|24|0", 3.3m));
            var proxy = new DataTableProxyCollection(document);

            Assert.Equal(1, proxy.Count);
            var row = (DataTableProxyRow)proxy[0];
            // The stored ToBinary text comes back as the same DateTime.
            Assert.Equal(Noon, row[0]);
            var reading = Assert.IsType<ProbeReadingClass>(row[1]);
            Assert.Equal(20.5m, reading.Reading);
            Assert.Equal(-0.5m, reading.Offset);
            Assert.Equal(3.3m, row[3]);

            // -1..-4: max, min, average and spread of the temperature probes, offsets applied.
            Assert.Equal(24m, ((ProbeReadingClass)row[-1]).Reading);
            // The corrected readings are 20.5 + -0.5 = 20 and 24 + 0 = 24. That gives a maximum of
            // 24, a minimum of 20, an average of (20 + 24) / 2 = 22 and a spread of 24 - 20 = 4.
            Assert.Equal(20m, ((ProbeReadingClass)row[-2]).Reading);
            Assert.Equal(22m, ((ProbeReadingClass)row[-3]).Reading);
            Assert.Equal(4m, ((ProbeReadingClass)row[-4]).Reading);
            // No humidity probe; the voltage probe's plain decimal is no ProbeReadingClass.
            Assert.Null(row[-5]);
            Assert.Null(row[-9]);

            Assert.Equal(12, proxy.GetItemProperties(null).Count);
            // The statistics columns are exposed as properties named by their negative numbers as
            // text, and they are typed ProbeReadingClass.
            Assert.Equal(typeof(ProbeReadingClass), proxy.GetItemProperties(null)["-1"].PropertyType);
        }

        [Fact]
        public void DoubleModeFoldsTheOffsetIntoTheNumber()
        {
            var document = new Document();
            document.Rows.Add(new Row(0, Noon, "PRC|20.5|-0.5"));
            // This flag makes reading cells come back as plain numbers.
            var proxy = new DataTableProxyCollection(document) { ReturnDoubleNotProbeReadingClass = true };

            // The offset is folded into the number: 20.5 + -0.5 = 20.0, returned as a double.
            Assert.Equal(20.0, ((DataTableProxyRow)proxy[0])[1]);
        }

        [Fact]
        public void AnInsertedRowIsCountedAndPassedOnToBindings()
        {
            var document = new Document();
            document.Rows.Add(new Row(0, Noon, "PRC|1|0"));
            var proxy = new DataTableProxyCollection(document);
            Assert.Equal(1, proxy.Count);
            var changes = new List<System.ComponentModel.ListChangedEventArgs>();
            // The handler is subscribed after construction, so only notifications from the
            // insertion are captured.
            proxy.ListChanged += (s, e) => changes.Add(e);

            // The row goes into the document before Inserted is raised, so it can be fetched as
            // row 1.
            document.Rows.Add(new Row(1, Noon.AddMinutes(1), "PRC|2|0"));
            document.Inserted(1);

            Assert.Equal(2, proxy.Count);
            // The document's RowInserted becomes exactly one System.ComponentModel ItemAdded for
            // bindings.
            Assert.Equal(System.ComponentModel.ListChangedType.ItemAdded, Assert.Single(changes).ListChangedType);
            // Enumeration yields rows in document order, with RowIds 0 then 1.
            Assert.Equal(new[] { 0, 1 }, proxy.Cast<DataTableProxyRow>().Select(r => r.RowId));
        }

        [Fact]
        public void MassHistoricReadingsDecodesRecordsPerProbeInTimeOrder()
        {
            var bytes = new List<byte>();
            // Packs one 20-byte record in machine byte order: a 4-byte int probe id, an 8-byte
            // ToBinary time and an 8-byte currency value. The currency value is the decimal times
            // 10000, so 21.25 becomes 212500.
            void Add(int probe, DateTime time, decimal value)
            {
                bytes.AddRange(BitConverter.GetBytes(probe));
                bytes.AddRange(BitConverter.GetBytes(time.ToBinary()));
                bytes.AddRange(BitConverter.GetBytes(decimal.ToOACurrency(value)));
            }
            // Records are written out of time order and interleaved between probes, so the decoder
            // has to group them by probe and order them by time.
            Add(1, Noon.AddMinutes(1), 21.25m);
            Add(2, Noon, -3.5m);
            Add(1, Noon, 20m);

            var readings = new MassHistoricReadings(bytes.ToArray());

            Assert.Equal(new[] { 1, 2 }, readings.probeIDs.OrderBy(i => i));
            // Probe 1's records come back keyed by ascending time, even though the later one was
            // written first.
            Assert.Equal(new[] { Noon, Noon.AddMinutes(1) }, readings[1].Keys);
            Assert.Equal(new[] { 20m, 21.25m }, readings[1].Values);
            Assert.Equal(-3.5m, readings[2][Noon]);
            // An unknown probe id gives null, not an empty collection or an exception.
            Assert.Null(readings[7]);
        }
    }
}
