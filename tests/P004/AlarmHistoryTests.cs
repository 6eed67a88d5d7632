/*
 * Exercises the alarm history viewer without its window. Each test builds a ViewerHost and a
 * document with one probe, initialises the viewer on the host and adds the document. Alarms raised
 * on a document are read back through the private documentAlarmsMap, keyed by document guid; its
 * collections hold the rows the window binds to. RemoveRowFromCache is called by reflection, as a
 * row's clear button would call it.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Concurrent;
using System.Linq;
using TORLANOR.ThermaDataStudio.AlarmHistory;
using TORLANOR.ThermaDataStudio.Tests.P002;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P004
{
    /// <summary>
    /// The alarm history viewer below its WPF window: the rows it records per document, which the
    /// window binds to, and the clear a row's button asks for.
    /// </summary>
    public class AlarmHistoryTests
    {
        readonly ViewerHost host = new ViewerHost();
        readonly Doc doc = new Doc();
        readonly AlarmHistoryDataViewer viewer = new AlarmHistoryDataViewer();

        public AlarmHistoryTests()
        {
            // The last reading of 9 and offset of -0.5 give the 8.5 in the alarm text below: 9 +
            // (-0.5) = 8.5.
            doc.Probes.Add(new Probe { iProbeID = 1, Name = "Freezer", SerialNumber = "A16501234:1", LastReading = 9m, Offset = -0.5m });
            viewer.InitializeDataViewer(host);
            viewer.DocumentAdded(doc);
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException for a document with no entry, so the removal
        /// test checks ContainsKey instead.
        /// </summary>
        ObservableCollection<DocumentAlarmStorage> History(Doc d) =>
            ((ConcurrentDictionary<Guid, ObservableCollectionEx<DocumentAlarmStorage>>)Private.Get(viewer, "documentAlarmsMap"))[d.DocumentGuid];

        [Fact]
        public void Job5_AlarmsAreRecordedPerDocumentAndARowClears()
        {
            Assert.True(viewer.Buttons.Single().Enabled);
            doc.RaiseAlarm(new Alarm { Id = 1, High = true });
            // The same alarm id with a different flag adds a second row rather than replacing the
            // first.
            doc.RaiseAlarm(new Alarm { Id = 1, LeftHigh = true });
            var other = new Doc();
            other.Probes.Add(new Probe { iProbeID = 1, Name = "Chiller" });
            viewer.DocumentAdded(other);
            // The other document's alarm goes only to its own list, so doc still holds two rows.
            other.RaiseAlarm(new Alarm { Id = 1, Low = true });

            var rows = History(doc);
            Assert.Equal(2, rows.Count);
            Assert.StartsWith("The probe Freezer has entered high alarm. Last reading was 8.5°C at ", rows[0].AlarmText);
            Assert.Equal("A16501234:1", rows[0].SerialNumber);
            Assert.Single(History(other));

            // The row is passed as a new object built from its values, and the matching row is
            // removed, so removal matches rows by value rather than by reference.
            Private.Call(viewer, "RemoveRowFromCache", new DocumentAlarmStorage(rows[0].SerialNumber, rows[0].ProbeName, rows[0].AlarmText, doc.DocumentGuid));
            // Splitting "The probe Freezer has left high alarm. Last ..." on "has " and "." leaves
            // "left high alarm" as the second piece.
            Assert.Equal("left high alarm", Assert.Single(History(doc)).AlarmText.Split(new[] { "has ", "." }, StringSplitOptions.None)[1]);
        }

        [Fact]
        public void TheLaterFlagWinsAndOnlyWritableActiveDocumentsEnableTheButton()
        {
            doc.RaiseAlarm(new Alarm { Id = 1, High = true, LeftLow = true });
            // With High and LeftLow both set, one row is recorded, and it carries the left-low
            // wording.
            Assert.Contains("has left low alarm.", History(doc).Single().AlarmText);

            var readOnly = new Doc { IsReadOnly = true };
            viewer.DocumentAdded(readOnly);
            // A read-only document disables the button. Activating doc enables it again, and
            // Guid.Empty, meaning no active document, disables it.
            Assert.False(viewer.Buttons.Single().Enabled);
            host.Activate(doc.DocumentGuid);
            Assert.True(viewer.Buttons.Single().Enabled);
            host.Activate(Guid.Empty);
            Assert.False(viewer.Buttons.Single().Enabled);

            viewer.DocumentRemoved(doc.DocumentGuid);
            // After removal, an alarm on the document does not recreate its entry.
            doc.RaiseAlarm(new Alarm { Id = 1, High = true });
            Assert.False(((ConcurrentDictionary<Guid, ObservableCollectionEx<DocumentAlarmStorage>>)Private.Get(viewer, "documentAlarmsMap")).ContainsKey(doc.DocumentGuid));
        }
    }
}
