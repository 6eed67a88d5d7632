/*
 * Tests the span viewer without its WPF screen. A helper creates the span view without running its
 * constructor, points it at a test document, and runs its private updater loop on a thread until
 * SpanText changes. It then stops the loop through a private quit flag. Two tests check which
 * readings count and how the span is formatted. The third follows the ribbon button's enabled
 * state as documents are added, activated and removed.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using SpanAddInWindow;
using TORLANOR.ThermaDataStudio.Tests.P002;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P018
{
    /// <summary>
    /// The span viewer below its WPF window: its ribbon button following the documents, and the
    /// span view's updater (max − min of the current readings) run on the view object itself.
    /// </summary>
    public class SpanTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test starts with an empty document.
        /// </summary>
        readonly Doc doc = new Doc();

        /// <summary>The span view without its WPF screen; its updater runs until the span shows.</summary>
        static string Span(Doc document, bool transparent = false)
        {
            // The constructor is skipped, so no WPF window is built and only the document set
            // below is available to the updater.
            var view = (SpanWindow)FormatterServices.GetUninitializedObject(typeof(SpanWindow));
            view.theDocument = document;
            string shown = null;
            view.PropertyChanged += (s, e) => { if (e.PropertyName == "SpanText") shown = view.SpanText; };
            // The updater loops, so it runs on its own thread while this one waits for the first
            // SpanText change.
            var updater = new Thread(() => Private.Call(view, "SpanWindowUpdater", new object[] { null }));
            updater.Start();
            // Waits at most 15 × 100 ms. If no span appears, null is returned, which the tests
            // read as nothing shown.
            for (int i = 0; i < 15 && shown == null; i++)
                Thread.Sleep(100);
            // Setting the private quit flag ends the loop so that Join returns.
            typeof(SpanWindow).GetField("UpdateThreadToQuit", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(view, true);
            updater.Join();
            return shown;
        }

        [Fact]
        public void Job7_SpanOfTheCurrentReadingsInDisplayUnits()
        {
            doc.Probes.Add(new Probe { iProbeID = 1, LastReading = 4.25m, MaximumNoDecimalPlaces = 1 });
            doc.Probes.Add(new Probe { iProbeID = 2, LastReading = 1.5m, MaximumNoDecimalPlaces = 2 });
            // Probe 3 (its type class) and probe 4 (an old reading time) are left out, so only
            // 4.25 and 1.5 count.
            doc.Probes.Add(new Probe { iProbeID = 3, LastReading = 50m, ProbeTypeClass = 2 });
            doc.Probes.Add(new Probe { iProbeID = 4, LastReading = -20m, LastReadingTime = new DateTime(2001, 1, 1) });
            // 4.25 − 1.5 = 2.75, shown rounded to 2.8 in two-decimal format. In Fahrenheit, 2.8 ×
            // 1.8 = 5.04, with no 32 added because the span is a difference.
            Assert.Equal((2.8m).ToString("000.00") + "°C", Span(doc));
            doc.Format.Fahrenheit = true;
            Assert.Equal((5.04m).ToString("000.00") + "°F", Span(doc));
        }

        [Fact]
        public void ReadingsOutsideTheLegalRangeDoNotCountAndNoValidProbeShowsNothing()
        {
            doc.Probes.Add(new Probe { iProbeID = 1, LastReading = 2500m });
            // 2500 lies outside the legal range, so no valid probe is left and nothing is shown.
            Assert.Null(Span(doc));
            doc.Probes.Add(new Probe { iProbeID = 2, LastReading = 3m });
            // A single valid reading gives a span of 0, shown with one decimal.
            Assert.Equal((0m).ToString("000.0") + "°C", Span(doc));
        }

        [Fact]
        public void TheButtonFollowsTheWritableDocuments()
        {
            var host = new ViewerHost();
            var viewer = new SpanAddIn.SpanAddIn();
            viewer.InitializeDataViewer(host);
            var button = viewer.Buttons.Single();
            Assert.Equal("Span Window", button.Text);
            Assert.Equal("&Home|&Views", button.Category);

            viewer.DocumentAdded(doc);
            // The button follows whichever document is active: enabled for this writable one,
            // disabled for the read-only one below.
            host.Activate(doc.DocumentGuid);
            Assert.True(button.Enabled);
            var readOnly = new Doc { IsReadOnly = true };
            viewer.DocumentAdded(readOnly);
            host.Activate(readOnly.DocumentGuid);
            Assert.False(button.Enabled);

            viewer.DocumentRemoved(doc.DocumentGuid);
            viewer.DocumentRemoved(readOnly.DocumentGuid);
            // With no documents left, the button stays disabled and its tooltip explains why.
            Assert.False(button.Enabled);
            Assert.StartsWith("This command is disabled", button.ToolTipBodyText);
        }
    }
}
