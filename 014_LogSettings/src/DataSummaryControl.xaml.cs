/*
 * Shows a summary of a loaded logging document in a WPF control, and can print or preview the
 * selected tab. The summary covers log start, end, duration, sample interval and sample count,
 * each probe's maximum, minimum, mean and alarm counts, alarm tables, logger details and user
 * notes. On the first Loaded, a BackgroundWorker runs UpdateStatistics. That method walks every
 * document row and folds each probe's readings into a StatisticsCacheItem in statsCache, opening
 * and closing over and under alarms as readings cross the probe limits. Only after that pass is
 * NewReadingOccured subscribed, so live readings then extend the same cache one at a time. The
 * bound properties are computed on demand from statsCache, theProxy and the settings object, and
 * PropertyChanged is raised for them by hand after each update. Unloaded detaches the document
 * events and Reattach restores them, while Unloaded, Dispose and the Notes setter write the
 * settings back to the document.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Text.Json;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using DataViewerPipelineCommon;
using TORLANOR.ThermaDataStudio;
using MSDataViewer.AddInViews;
using LogSummary;
using MethodInvoker = System.Windows.Forms.MethodInvoker;

namespace LogSettings
{
    [SuppressMessage("ReSharper", "ExplicitCallerInfoArgument")]
    public partial class DataSummaryControl : IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Identifies this control to its owner; it is handed back through updateFormTitle and
        /// exposed through ControlID.
        /// </summary>
        private readonly Guid controlID;
        /// <summary>
        /// Source of rows, probe descriptions, add-in settings and change events; every statistic
        /// shown is read through this reference.
        /// </summary>
        private readonly IMSDocument theDocument;
        /// <summary>
        /// Row view over the document; the log time properties read column 0 of its first and last
        /// rows and cast it to DateTime.
        /// </summary>
        private readonly IList<DataTableProxyRow> theProxy;
        /// <summary>
        /// Not readonly because TheDocument_UpdateDisplayFormat replaces it and then pushes the new
        /// format into every StatisticsCacheItem.
        /// </summary>
        private IMSReadingFormat theFormat;
        /// <summary>
        /// Drives AlarmForegroundColour; it is recomputed from the alarm state of the cache items
        /// during each statistics pass and each live reading.
        /// </summary>
        private bool alarmHasOccurred;
        /// <summary>
        /// Settings object deserialized from the document's add-in settings; its serialized form is
        /// written back by the Notes setter, Unloaded and Dispose.
        /// </summary>
        private readonly LogAdditionalInformation3 information;
        /// <summary>
        /// Runs the full statistics scan off the UI thread; cancellation and progress reporting are
        /// both switched on in the constructor.
        /// </summary>
        readonly BackgroundWorker _backgroundWorker;
        /// <summary>
        /// Notes compares the upper-cased notes text against this value, so it has to stay upper
        /// case for the match to succeed.
        /// </summary>
        public static string InstrumentNameInNotesPrefix = "INSTRUMENT NAME: ";
        /// <summary>
        /// Stays null when the document has no multi-log setting; each entry pairs a log number
        /// with a start and end time.
        /// </summary>
        readonly IList<KeyValuePair<int, Tuple<DateTime, DateTime>>> listOfLogs;
        /// <summary>
        /// Filled only when listOfLogs holds more than one entry; otherwise it stays empty.
        /// </summary>
        readonly List<MultiLogStatistics> multiLogStatistics = new List<MultiLogStatistics>();
        /// <summary>
        /// Ten display rows bound to itemsGrid; each row is one statistic and its indexer takes a
        /// probe id for the column.
        /// </summary>
        readonly ObservableCollection<SummaryDisplayObject> oc;
        /// <summary>
        /// Called through the dispatcher with ControlID and FormTitle when the document reloads.
        /// </summary>
        private readonly RequestFormTitleUpdatingDelegate updateFormTitle;

        /// <summary>
        /// Initializes a form with the reference to the underlying data
        /// </summary>
        /// <param name="controlID">Guid which links the form to its owning tab</param>
        /// <param name="document">A reference to the loaded data</param>
        /// <param name="uft">A delegate that can be called to update the form title as the data is enlarged</param>
        public DataSummaryControl(Guid controlID, IMSDocument document, RequestFormTitleUpdatingDelegate uft)
        {
            // The printed page uses its own fonts in GenerateTextBlock; these settings only affect
            // the control on screen.
            FontFamily = new FontFamily("Segoe UI");
            FontSize = 12;
            blackBrush = new SolidColorBrush(Colors.Black);
            redBrush = new SolidColorBrush(Colors.Red);
            // Reads the settings stored under the LogAdditionalInformation key so notes, trims,
            // disabled alarms and the recording interval are available to the properties below.
            information = new LogAdditionalInformation3(document.GetAddInSettings(SpecialGuids.LogAdditionalInformation));
            alarmHasOccurred = false;

            this.controlID = controlID;
            // The worker must report progress for prog1 and accept cancellation for Dispose.
            _backgroundWorker = new BackgroundWorker { WorkerSupportsCancellation = true, WorkerReportsProgress = true };
            _backgroundWorker.ProgressChanged += BackgroundWorker_ProgressChanged;
            _backgroundWorker.DoWork += BackgroundWorker_DoWork;
            // The first scan starts from Loaded rather than here, because it touches itemsGrid and
            // tabControl1, which need the control built.
            Loaded += DataSummaryControl_Loaded;

            theDocument = document;
            // NewReadingOccured is deliberately not subscribed here; BackgroundWorker_DoWork adds
            // it after the full scan, so live readings are not counted before the baseline exists.
            theDocument.ReloadDataViewer += TheDocument_ReloadDataViewer;
            theProxy = new DataTableProxyCollection(document);
            theDocument.UpdateDisplayFormat += TheDocument_UpdateDisplayFormat;
            Unloaded += DataSummaryControl_Unloaded;
            // The current format is taken once and given to the MultiLogStatistics objects and to
            // every cache item created later.
            theFormat = theDocument.RequestDisplayFormat();
            // Starting at MinValue makes the one-second throttle in UpdateStatistics let the first
            // pass through.
            lastStatUpdate = DateTime.MinValue;
            oc = new ObservableCollection<SummaryDisplayObject>();
            // Creates rows for items 1 to 10, matching the cases handled by GetHeadingText and
            // GetItemString.
            for (int i = 1; i < 11; i++)
            {
                oc.Add(new SummaryDisplayObject(statsCache, i));
            }

            updateFormTitle = uft;

            // try to find multi logger settings, if present we are in that mode
            string value = theDocument.GetAddInSettings(new Guid("{328E897C-4F38-4F9C-8F30-F497BF8C7F56}"));
            // A null value means the document has no multi-log setting; listOfLogs then stays null
            // and IsMultiLog reports false.
            if(value != null)
            {
                // The JSON holds a list of log number to start/end time pairs.
                listOfLogs = JsonSerializer.Deserialize<IList<KeyValuePair<int, Tuple<DateTime, DateTime>>>>(value);
                // A list with a single log is treated like an ordinary log, so no
                // MultiLogStatistics objects are built for it.
                if (listOfLogs != null && listOfLogs.Count > 1)
                {
                    foreach(var logDetail in listOfLogs)
                    {
                        // Each log gets its own statistics object built from the probe list, the
                        // settings, a delegate that fetches one probe's readings between two
                        // times, and the current format.
                        multiLogStatistics.Add(new MultiLogStatistics(logDetail,
                            document.RequestListOfProbes(),
                            information,
                            document.RequestReadingsBetweenTimesForProbe,
                            theFormat));
                    }
                }
            }
            // Must run before itemsGrid is used on the next line, since the XAML creates the named
            // elements.
            InitializeComponent();
            itemsGrid.ItemsSource = oc;
            // ProbeUpdated is subscribed only here and removed only in Dispose, so it stays
            // attached across Unloaded and Reattach.
            theDocument.ProbeUpdated += TheDocument_ProbeUpdated;
        }

        /// <summary>
        /// True only when at least two logs are listed; a missing or single-entry list counts as a
        /// single log.
        /// </summary>
        public bool IsMultiLog
        {
            get
            {
                if (listOfLogs == null)
                {
                    return false;
                }
                return listOfLogs.Count > 1;
            }
        }

        /// <summary>
        /// Reports whether any listed log has this number; it works for a single-entry list too,
        /// unlike IsMultiLog, and returns false when no list was read.
        /// </summary>
        public bool IsMultiLogPresent(int logNo)
        {
            if (listOfLogs == null)
            {
                return false;
            }
            if(listOfLogs.Any(l=>l.Key==logNo))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Exposes the same list instance that the constructor filled, not a copy.
        /// </summary>
        public List<MultiLogStatistics> MultiLogStatistics 
        {
            get { return multiLogStatistics; }
        }

        /// <summary>
        /// Returns null when no per-log statistics were built, i.e. whenever IsMultiLog is false.
        /// </summary>
        public MultiLogStatistics MultiLogStatisticsFirstItem
        {
            get
            {
                if (multiLogStatistics == null || multiLogStatistics.Count < 1)
                {
                    return null;
                }
                return multiLogStatistics[0];
            }
        }


        /// <summary>
        /// Once ShowTabs has collapsed prog1, later progress reports, including the final 100, no
        /// longer change anything on screen.
        /// </summary>
        private void BackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (prog1.Visibility == Visibility.Visible)
            {
                prog1.Value = e.ProgressPercentage;
            }
        }

        /// <summary>
        /// Detaches itself first so that reloading the control never starts a second full scan from
        /// here.
        /// </summary>
        private void DataSummaryControl_Loaded(object sender, RoutedEventArgs e)
        {
            Loaded -= DataSummaryControl_Loaded;

            _backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Applies one live reading to its probe's cache entry. Unlike the full scan there is no
        /// reading range filter and no timestamp check, and alarms are closed at this reading's
        /// time with zero interval. Example: high limit 8.0, reading 9.0 at 10:00 opens a high
        /// alarm from 10:00; a reading of 7.0 at 10:05 records an over alarm from 10:00 to 10:05
        /// and clears InHighAlarm.
        /// </summary>
        private void TheDocument_NewReadingOccured(object sender, NewReadingEventArgs e)
        {
            // Readings for probes without a cache entry, such as non-displayable probes, are
            // ignored.
            if (statsCache.TryGetValue(e.iProbeID, out var cache))
            {

                if (e.reading > cache.Maximum)
                {
                    cache.Maximum = e.reading;
                }
                if (e.reading < cache.Minimum)
                {
                    cache.Minimum = e.reading;
                }
                cache.Sum += e.reading;
                cache.NoItems += 1;
                // The low check comes first, so a reading that meets both limits counts as low.
                // Any limit at or below -5000 is treated as disabled.
                if (cache.LowLimit > -5000.0M && e.reading <= cache.LowLimit)
                {
                    // An alarm that is already active keeps its original start time; only the
                    // change into alarm records a new one.
                    if (!cache.InLowAlarm)
                    {
                        if (cache.InHighAlarm)
                        {
                            // Switching straight from high to low closes the high alarm at this
                            // reading's time before the low alarm starts.
                            GenerateOverAlarm(ref cache, e.time, TimeSpan.Zero);
                            cache.InHighAlarm = false;
                        }
                        // AlarmStartedAt must be overwritten only after the previous alarm has
                        // been recorded, because Generate*Alarm reads it as the start time.
                        cache.AlarmStartedAt = e.time;
                        cache.InLowAlarm = true;
                    }
                }
                else if (cache.HighLimit > -5000.0M && e.reading >= cache.HighLimit)
                {
                    if (!cache.InHighAlarm)
                    {
                        if (cache.InLowAlarm)
                        {
                            GenerateUnderAlarm(ref cache, e.time, TimeSpan.Zero);
                            cache.InLowAlarm = false;
                        }
                        cache.InHighAlarm = true;
                        cache.AlarmStartedAt = e.time;
                    }
                }
                else
                {
                    // A reading between the limits ends whichever alarm is active.
                    if (cache.InHighAlarm)
                    {
                        GenerateOverAlarm(ref cache, e.time, TimeSpan.Zero);
                        cache.InHighAlarm = false;
                    }
                    if (cache.InLowAlarm)
                    {
                        GenerateUnderAlarm(ref cache, e.time, TimeSpan.Zero);
                        cache.InLowAlarm = false;
                    }
                }

                // LastItemProcessed only moves forward, so an older reading does not make the full
                // scan re-count later rows.
                if (e.time > cache.LastItemProcessed)
                {
                    cache.LastItemProcessed = e.time;
                }

                // The Ongoing fields mirror the active state with its start time; the
                // NoOverAlarms, UnderAlarmFound and AlarmsText properties read them rather than
                // the flags.
                if (cache.InHighAlarm)
                {
                    cache.OngoingHighAlarm = cache.AlarmStartedAt;
                    cache.OngoingLowAlarm = null;
                }
                else if (cache.InLowAlarm)
                {
                    cache.OngoingHighAlarm = null;
                    cache.OngoingLowAlarm = cache.AlarmStartedAt;
                }
                else
                {
                    cache.OngoingLowAlarm = null;
                    cache.OngoingHighAlarm = null;
                }

                // The flag is set when this probe has any closed or active alarm; it is not
                // cleared here.
                if (cache.OverAlarms.Count > 0 || cache.UnderAlarms.Count > 0 || cache.InHighAlarm || cache.InLowAlarm)
                {
                    alarmHasOccurred = true;
                }

                // StatisticsCacheItem is a class, so this stores the same object that was just
                // updated.
                statsCache[e.iProbeID] = cache;

                // These aggregate properties are recomputed from statsCache when bindings re-read
                // them; LogStartedAt and LogTitle are not raised here, unlike at the end of
                // UpdateStatistics.
                OnPropertyChanged("LogEndedAt");
                OnPropertyChanged("LogDuration");
                OnPropertyChanged("SampleInterval");
                OnPropertyChanged("NumberOfSamples");
                OnPropertyChanged("MaxValue");
                OnPropertyChanged("MinValue");
                OnPropertyChanged("AvgValue");
                OnPropertyChanged("HighAlarmValue");
                OnPropertyChanged("OverAlarmsFound");
                OnPropertyChanged("NoOverAlarms");
                OnPropertyChanged("LowAlarmLevel");
                OnPropertyChanged("UnderAlarmFound");
                OnPropertyChanged("NoUnderAlarms");
                OnPropertyChanged("OverAlarmsText");
                OnPropertyChanged("UnderAlarmsText");
                OnPropertyChanged("AlarmForegroundColour");
                // Re-subscribing lets the rows pick up cache entries added since the last call;
                // SubscribeForEvents removes before adding, so repeated calls leave one handler.
                foreach (SummaryDisplayObject d in oc)
                {
                    d.SubscribeForEvents();
                }
                // Blocks the raising thread until the tab visibility has been updated on the UI
                // thread.
                tabControl1.Dispatcher.Invoke(UpdateSummaryTab);
            }
        }

        /// <summary>
        /// Applies a changed probe description to its cache entry and grid column header.
        /// UpdateDetails takes HighLimit and LowLimit straight from the probe information, without
        /// the disabled-alarm overrides applied in UpdateStatistics.
        /// </summary>
        private void TheDocument_ProbeUpdated(object sender, ProbeUpdatedEventArgs e)
        {
            if (statsCache.TryGetValue(e.newProbeInformation.iProbeID, out StatisticsCacheItem cache))
            {
                cache.UpdateDetails(e.newProbeInformation);
            }
            if(mapOfColumns.TryGetValue(e.newProbeInformation.iProbeID, out DataGridColumn dgtc))
            {
                // Column headers belong to the UI thread, so the rename goes through the column's
                // dispatcher.
                dgtc.Dispatcher.Invoke(() => { dgtc.Header = e.newProbeInformation.Name; });
            }
        }

        public void Print()
        {
            // All pages are selected by default, and the user may choose a page range.
            PrintDialog pDialog = new PrintDialog { PageRangeSelection = PageRangeSelection.AllPages, UserPageRangeEnabled = true };

            bool? show = pDialog.ShowDialog();
            // ShowDialog returns a nullable bool; cancel and close give false or null, and nothing
            // is printed then.
            if (show == true)
            {
                IDocumentPaginatorSource idpSource = GeneratePrintDocument();
                // LogTitle is passed as the print job description, so a multi-serial log prints as
                // "N/A".
                pDialog.PrintDocument(idpSource.DocumentPaginator, LogTitle);
            }
        }

        /// <summary>
        /// Builds a document for whichever tab is selected. Tab tag 4, the per-probe table, gets
        /// one page per seven probes: 15 probes give (15 + 6) / 7 = 3 pages, and 0 probes give 0,
        /// raised to 1. Every other tag gives one page.
        /// </summary>
        private IDocumentPaginatorSource GeneratePrintDocument()
        {
            // Create a FixedDocument
            FixedDocument fixedDoc = new FixedDocument();
            // Letter sized pages
            fixedDoc.DocumentPaginator.PageSize = new Size(816, 1056);

            int numPages = 1;
            // Each TabItem needs a Tag string holding an integer; the selected item must be a
            // TabItem, or the cast fails.
            int ttag = int.Parse((string)((TabItem)tabControl1.SelectedItem).Tag);
            switch (ttag)
            {
                case 4:
                    numPages = (statsCache.Count + 6) / 7;
                    if (numPages < 1)
                    {
                        numPages = 1;
                    }
                    break;
            }

            // Every page repeats the two headings and then adds the grid CreateVisual builds for
            // that page number.
            for (int pageNo = 0; pageNo < numPages; pageNo++)
            {
                // Create a PageContent
                PageContent pageContent = new PageContent();

                FixedPage fixedPage = new FixedPage
                {
                    Width = 816,
                    Height = 1056
                };

                // Add panel inside the page, containing text block
                StackPanel pageContent0 = new StackPanel
                {
                    Width = 816,
                    HorizontalAlignment = HorizontalAlignment.Center
                };

                TextBlock heading1 = new TextBlock
                {
                    FontSize = 16,
                    FontWeight = FontWeights.Bold,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    Margin = new Thickness(0, 10, 0, 10),
                    Text = "Data Summary Report @ " + GetDateTimeString(DateTime.Now)
                };
                pageContent0.Children.Add(heading1);

                // Adds the document's file name title as a second heading.
                if (theDocument != null)
                {
                    TextBlock heading2 = new TextBlock
                    {
                        FontSize = 16,
                        FontWeight = FontWeights.Bold,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        Margin = new Thickness(0, 10, 0, 10),
                        Text = theDocument.FileNameTitleString
                    };
                    pageContent0.Children.Add(heading2);
                }

                UIElement visualize = CreateVisual(pageNo);
                pageContent0.Children.Add(visualize);

                FixedPage.SetLeft(pageContent0, 0);
                FixedPage.SetTop(pageContent0, 0);
                fixedPage.Children.Add(pageContent0);

                // The page is not part of a visible window, so layout is forced here to give its
                // children sizes before pagination.
                fixedPage.Arrange(new Rect(new Point(), new Size(816, 1056)));
                fixedPage.UpdateLayout();
                // Add the FixedPage into the PageContent
                ((IAddChild)pageContent).AddChild(fixedPage);

                // Add the PageContent into the FixedDocument
                fixedDoc.Pages.Add(pageContent);
            }

            return fixedDoc;
        }

        /// <summary>
        /// Builds the printable grid for the selected tab. Tag 1 is the summary prompts with their
        /// values, 2 the over and under alarm tables, 3 the additional information and notes, and 4
        /// the per-probe table for the given page. Any other tag returns an empty grid.
        /// </summary>
        private UIElement CreateVisual(int pageNo)
        {
            // Create a grid
            Grid visual = new Grid
            {
                Margin = new Thickness(40, 40, 40, 40),
                ClipToBounds = true,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Top
            };

            int ttag = int.Parse((string)((TabItem)tabControl1.SelectedItem).Tag);
            switch (ttag)
            {
                case 1:
                    // Define 2 columns
                    for (int i = 0; i < 2; i++)
                    {
                        ColumnDefinition gridCol1 = new ColumnDefinition { Width = new GridLength(1.0, GridUnitType.Star) };
                        visual.ColumnDefinitions.Add(gridCol1);
                    }

                    // Define 19 rows
                    for (int i = 0; i < 19; i++)
                    {
                        RowDefinition gridRow1 = new RowDefinition { Height = new GridLength(1.0, GridUnitType.Star) };
                        visual.RowDefinitions.Add(gridRow1);
                    }

                    // Bold headings span both columns; the two-part rows put the prompt in column
                    // 0 and the value in column 1.
                    GenerateTextBlock(LogSummary.Forms.DataSummary.LogTitle, ref visual, 0, 0, true);
                    GenerateTextBlock(LogTitle, ref visual, 0, 1, false);
                    GenerateTextBlock(LogSummary.Forms.DataSummary.DataSummaryGroupBoxTitle, ref visual, 0, 2, true);
                    GenerateTwoPartRow(ref visual, 3, LogSummary.Forms.DataSummary.LogStartedAtPrompt, LogStartedAt);
                    GenerateTwoPartRow(ref visual, 4, LogSummary.Forms.DataSummary.LogEndedAtPrompt, LogEndedAt);
                    GenerateTwoPartRow(ref visual, 5, LogSummary.Forms.DataSummary.LogDurationPrompt, LogDuration);
                    GenerateTwoPartRow(ref visual, 6, LogSummary.Forms.DataSummary.SampleIntervalPrompt, SampleInterval);
                    GenerateTwoPartRow(ref visual, 7, LogSummary.Forms.DataSummary.NoOfSamplesPrompt, NumberOfSamples);
                    GenerateTwoPartRow(ref visual, 8, LogSummary.Forms.DataSummary.MaxPrompt, MaxValue);
                    GenerateTwoPartRow(ref visual, 9, LogSummary.Forms.DataSummary.MinPrompt, MinValue);
                    GenerateTwoPartRow(ref visual, 10, LogSummary.Forms.DataSummary.MeanAvgPrompt, AvgValue);
                    GenerateTextBlock(LogSummary.Forms.DataSummary.AlarmSummary, ref visual, 0, 11, true);
                    // The alarm rows take AlarmForegroundColour, so they print red once any alarm
                    // exists.
                    GenerateTwoPartRow(ref visual, 12, LogSummary.Forms.DataSummary.HighAlarmLevelPrompt, HighAlarmValue, AlarmForegroundColour);
                    GenerateTwoPartRow(ref visual, 13, LogSummary.Forms.DataSummary.OverAlarmFoundPrompt, OverAlarmsFound, AlarmForegroundColour);
                    GenerateTwoPartRow(ref visual, 14, LogSummary.Forms.DataSummary.NoOverAlarmsFoundPrompt, NoOverAlarms, AlarmForegroundColour);
                    // Row 15 is left empty to separate the over-alarm block from the under-alarm
                    // block.
                    GenerateTwoPartRow(ref visual, 16, LogSummary.Forms.DataSummary.LowAlarmLevelPrompt, LowAlarmLevel, AlarmForegroundColour);
                    GenerateTwoPartRow(ref visual, 17, LogSummary.Forms.DataSummary.UnderAlarmsFoundPrompt, UnderAlarmFound, AlarmForegroundColour);
                    GenerateTwoPartRow(ref visual, 18, LogSummary.Forms.DataSummary.NoUnderAlarmsPrompt, NoUnderAlarms, AlarmForegroundColour);
                    break;
                case 2:
                    // Define 1 columns
                    for (int i = 0; i < 1; i++)
                    {
                        ColumnDefinition gridCol1 = new ColumnDefinition { Width = new GridLength(1.0, GridUnitType.Star) };
                        visual.ColumnDefinitions.Add(gridCol1);
                    }

                    // Define 4 rows
                    for (int i = 0; i < 4; i++)
                    {
                        RowDefinition gridRow1 = new RowDefinition { Height = new GridLength(1.0, GridUnitType.Star) };
                        visual.RowDefinitions.Add(gridRow1);
                    }

                    GenerateTextBlock(LogSummary.Forms.DataSummary.OverTemperatureAlarmsGroupBoxTitle, ref visual, 0, 0, true);
                    GenerateTextBlock(OverAlarmsText, ref visual, 0, 1, false);
                    GenerateTextBlock(LogSummary.Forms.DataSummary.UnderTemperatureAlarmsGroupBoxTitle, ref visual, 0, 2, true);
                    GenerateTextBlock(UnderAlarmsText, ref visual, 0, 3, false);
                    break;
                case 3:
                    // Define 1 columns
                    for (int i = 0; i < 1; i++)
                    {
                        ColumnDefinition gridCol1 = new ColumnDefinition { Width = new GridLength(1.0, GridUnitType.Star) };
                        visual.ColumnDefinitions.Add(gridCol1);
                    }

                    // Define 4 rows
                    for (int i = 0; i < 4; i++)
                    {
                        RowDefinition gridRow1 = new RowDefinition { Height = new GridLength(1.0, GridUnitType.Star) };
                        visual.RowDefinitions.Add(gridRow1);
                    }

                    GenerateTextBlock(LogSummary.Forms.DataSummary.AdditionalInformationGroupBoxTitle, ref visual, 0, 0, true);
                    GenerateTextBlock(AdditionalInformation, ref visual, 0, 1, false);
                    GenerateTextBlock(LogSummary.Forms.DataSummary.UserNotesGroupBoxTitle, ref visual, 0, 2, true);
                    GenerateTextBlock(Notes, ref visual, 0, 3, false);
                    break;
                case 4:
                    // The label column is twice as wide as each probe column added below.
                    ColumnDefinition gridCol = new ColumnDefinition { Width = new GridLength(2.0, GridUnitType.Star) };
                    visual.ColumnDefinitions.Add(gridCol);
                    // limitPerPage is the exclusive end index into the probe array, capped at the
                    // probe count. Example: 10 probes on page 1 gives 14, capped to 10, so indexes
                    // 7 to 9 are printed.
                    int limitPerPage = pageNo * 7 + 7;
                    if (limitPerPage == 0)
                    {
                        limitPerPage = 7;
                    }
                    if (limitPerPage > statsCache.Count)
                    {
                        limitPerPage = statsCache.Count;
                    }

                    // One column per probe printed on this page; for the page above that is 10 - 7
                    // = 3 columns.
                    for (int i = 0; i < limitPerPage - (pageNo * 7); i++)
                    {
                        gridCol = new ColumnDefinition { Width = new GridLength(1.0, GridUnitType.Star) };
                        visual.ColumnDefinitions.Add(gridCol);
                    }

                    // Define 13 rows
                    for (int i = 0; i < 13; i++)
                    {
                        RowDefinition gridRow1 = new RowDefinition { Height = new GridLength(1.0, GridUnitType.Star) };
                        visual.RowDefinitions.Add(gridRow1);
                    }

                    // GenerateTextBlock takes the column before the row, so labels go down column
                    // 0, one per grid row.
                    GenerateTextBlock("Probe Name:", ref visual, 0, 0, true);
                    GenerateTextBlock("Serial No:", ref visual, 0, 1, true);
                    GenerateTextBlock(SummaryDisplayObject.GetHeadingText(1), ref visual, 0, 2, true);
                    GenerateTextBlock(SummaryDisplayObject.GetHeadingText(2), ref visual, 0, 3, true);
                    GenerateTextBlock(SummaryDisplayObject.GetHeadingText(3), ref visual, 0, 4, true);
                    GenerateTextBlock(SummaryDisplayObject.GetHeadingText(4), ref visual, 0, 5, true);
                    GenerateTextBlock(SummaryDisplayObject.GetHeadingText(5), ref visual, 0, 6, true);
                    GenerateTextBlock(SummaryDisplayObject.GetHeadingText(6), ref visual, 0, 7, true);
                    GenerateTextBlock(SummaryDisplayObject.GetHeadingText(7), ref visual, 0, 8, true);
                    GenerateTextBlock(SummaryDisplayObject.GetHeadingText(8), ref visual, 0, 9, true);
                    GenerateTextBlock(SummaryDisplayObject.GetHeadingText(9), ref visual, 0, 10, true);
                    GenerateTextBlock(SummaryDisplayObject.GetHeadingText(10), ref visual, 0, 11, true);
                    // Heading 11 has no case in GetHeadingText and prints as an empty label.
                    GenerateTextBlock(SummaryDisplayObject.GetHeadingText(11), ref visual, 0, 12, true);

                    // Despite its name, this counts grid columns: the first probe on the page goes
                    // in column 1, next to the labels.
                    int row = 1;
                    // Item 0 has no statistic of its own; the object is used only for
                    // GetItemString with an explicit item number. Disposing it removes a handler
                    // it never added, which does nothing.
                    using (SummaryDisplayObject sd = new SummaryDisplayObject(statsCache, 0))
                    {
                        // The snapshot keeps paging indexes stable while other threads update the
                        // dictionary; its order follows the dictionary's enumeration, not probe
                        // id.
                        KeyValuePair<int, StatisticsCacheItem>[] cacheAsArray = statsCache.ToArray();
                        for (int i = pageNo * 7; i < limitPerPage; i++)
                        {
                            KeyValuePair<int, StatisticsCacheItem> kvp = cacheAsArray[i];
                            GenerateTextBlock(kvp.Value.ProbeName, ref visual, row, 0, false);
                            GenerateTextBlock(kvp.Value.SerialNumber, ref visual, row, 1, false);
                            // Each statistic is written into the probe's column at the row
                            // matching its label.
                            GenerateTextBlock(sd.GetItemString(1, kvp.Key), ref visual, row, 2, false);
                            GenerateTextBlock(sd.GetItemString(2, kvp.Key), ref visual, row, 3, false);
                            GenerateTextBlock(sd.GetItemString(3, kvp.Key), ref visual, row, 4, false);
                            GenerateTextBlock(sd.GetItemString(4, kvp.Key), ref visual, row, 5, false);
                            GenerateTextBlock(sd.GetItemString(5, kvp.Key), ref visual, row, 6, false);
                            GenerateTextBlock(sd.GetItemString(6, kvp.Key), ref visual, row, 7, false);
                            GenerateTextBlock(sd.GetItemString(7, kvp.Key), ref visual, row, 8, false);
                            GenerateTextBlock(sd.GetItemString(8, kvp.Key), ref visual, row, 9, false);
                            GenerateTextBlock(sd.GetItemString(9, kvp.Key), ref visual, row, 10, false);
                            GenerateTextBlock(sd.GetItemString(10, kvp.Key), ref visual, row, 11, false);
                            GenerateTextBlock(sd.GetItemString(11, kvp.Key), ref visual, row, 12, false);
                            row++;
                        }
                    }

                    break;
            }

            return visual;
        }

        /// <summary>
        /// Uses black text, for rows that should not change colour with the alarm state.
        /// </summary>
        private void GenerateTwoPartRow(ref Grid grid, int rowNumber, string value1, string value2)
        {
            GenerateTwoPartRow(ref grid, rowNumber, value1, value2, blackBrush);
        }

        /// <summary>
        /// Puts the prompt in column 0 and its value in column 1 of the given row.
        /// </summary>
        private static void GenerateTwoPartRow(ref Grid grid, int rowNumber, string value1, string value2, Brush fontColor)
        {
            GenerateTextBlock(value1, ref grid, 0, rowNumber, false, fontColor);
            GenerateTextBlock(value2, ref grid, 1, rowNumber, false, fontColor);
        }

        /// <summary>
        /// Uses black text, for headings and values that should not change colour with the alarm
        /// state.
        /// </summary>
        private void GenerateTextBlock(string value, ref Grid grid, int column, int row, bool isBold)
        {
            GenerateTextBlock(value, ref grid, column, row, isBold, blackBrush);
        }

        /// <summary>
        /// Bold blocks are 12-point Lucida Console and span two columns; normal blocks are 10-point
        /// in the inherited font. Both are placed by column first, then row.
        /// </summary>
        private static void GenerateTextBlock(string value, ref Grid grid, int column, int row, bool isBold, Brush fontColor)
        {
            TextBlock textBlock;
            if (isBold)
            {
                textBlock = new TextBlock
                {
                    Foreground = fontColor,
                    FontFamily = new FontFamily("Lucida Console"),
                    FontSize = 12,
                    FontWeight = FontWeights.Bold,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Margin = new Thickness(10, 10, 10, 10),
                    Text = value
                };
            }
            else
            {
                textBlock = new TextBlock
                {
                    Foreground = fontColor,
                    FontSize = 10,
                    FontWeight = FontWeights.Normal,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Margin = new Thickness(10, 10, 10, 10),
                    Text = value
                };
            }

            if (textBlock == null)
            {
                return;
            }

            if (isBold)
            {
                Grid.SetColumnSpan(textBlock, 2);
            }

            Grid.SetColumn(textBlock, column);
            Grid.SetRow(textBlock, row);
            grid.Children.Add(textBlock);
        }

        /// <summary>
        /// Shows the same generated document as Print, so it also follows the selected tab. The
        /// window is modal and titled with LogTitle.
        /// </summary>
        public void PrintPreview()
        {
            Window w = new Window();
            DocumentViewer dv = new DocumentViewer { Document = GeneratePrintDocument() };
            w.Content = dv;
            w.Title = LogTitle;
            w.ShowDialog();
        }

        /// <summary>
        /// Builds the additional-information text line by line: logger type and serial, trims per
        /// probe, acquisition and clock times with their UTC offsets, capture units, reading gaps,
        /// and a flat-battery note. Sections with no data are left out.
        /// </summary>
        public string AdditionalInformation
        {
            get
            {
                if (information==null)
                {
                    return string.Empty;
                }

                StringBuilder sb = new StringBuilder();
                if (!string.IsNullOrEmpty(information.LoggerType))
                {
                    sb.Append("Logger Type: ");
                    sb.AppendLine(information.LoggerType);
                }

                if (!string.IsNullOrEmpty(information.LoggerSerialNumber))
                {
                    sb.Append("Logger Serial Number: ");
                    sb.AppendLine(information.LoggerSerialNumber);
                }

                // Trim keys are zero-based while probe ids start one higher, so key 0 describes
                // probe 1. readingTrimsSetAt uses the same zero-based key.
                foreach(KeyValuePair<int,decimal> kvp in information.readingTrims)
                {
                    IProbeInformation probeInformation = theDocument.RequestProbeInformation(kvp.Key+1);
                    if(probeInformation!=null)
                    {
                        sb.Append(probeInformation.Name);
                        sb.Append(" Reading Trim offset = ");
                        sb.Append(theFormat.FormatForDisplay(kvp.Key + 1, kvp.Value, true, true));
                        if(information.readingTrimsSetAt.ContainsKey(kvp.Key))
                        {
                            sb.Append(" as set on ");
                            sb.Append(GetDateTimeString(information.readingTrimsSetAt[kvp.Key]));
                        }
                        sb.AppendLine(".");
                    }
                }

                // DateTimeOffset.MinValue marks an acquisition time that was never set.
                if (information.AcquisitionTime > DateTimeOffset.MinValue)
                {
                    sb.Append("Acquired on " + GetDateTimeString(information.AcquisitionTime.DateTime));
                    sb.Append(", UTC");
                    // A negative offset's ToString already begins with '-', so only zero or
                    // positive offsets get a '+'. An offset of one hour prints as "UTC+01:00:00".
                    if (information.AcquisitionTime.Offset.TotalSeconds >= 0)
                    {
                        sb.Append('+');
                    }
                    sb.AppendLine(information.AcquisitionTime.Offset.ToString());
                }

                if (information.LoggerInternalClockAtAcquisition > DateTimeOffset.MinValue)
                {
                    sb.Append("When logger internal clock read ");
                    sb.AppendLine(GetDateTimeString(information.LoggerInternalClockAtAcquisition.DateTime));
                    sb.Append("The logger time was synchronised to a PC with a timezone setting of UTC");
                    if (information.LoggerInternalClockAtAcquisition.Offset.TotalSeconds >= 0)
                    {
                        sb.Append('+');
                    }
                    sb.AppendLine(information.LoggerInternalClockAtAcquisition.Offset.ToString());
                }

                // UNKNOWN leaves out the units line; any other value is named by MakeString.
                if (information.LogAcquiredByDeviceIn != LogAdditionalInformationAcquiredIn.UNKNOWN)
                {
                    sb.Append("Log Captured (by logger) in ");
                    sb.AppendLine(MakeString(information.LogAcquiredByDeviceIn));
                }

                // time gaps
                // scan the points and report where the gap between readings grows to more than three times the previous gap
                IList<TORLANOR.ThermaDataStudio.Extension.HostClasses.IRowToReturn> readings = null;
                // For each probe, finds places where the time between two readings is more than
                // three times the gap before it. Example: readings at 10:00, 10:01, 10:02 and
                // 10:10 compare 60 s against 3 × 60 s at 10:02 (no report), then 480 s against 180
                // s at 10:10, reporting 10:02 to 10:10 (00:08:00).
                foreach (IProbeInformation probeInformation in theDocument.RequestListOfProbes())
                {
                    DateTime last = DateTime.MinValue;
                    DateTime outerLast = DateTime.MinValue;
                    string start = string.Empty;
                    string end = string.Empty;
                    // The prefix and suffix depend on the probe type name; a later match replaces
                    // an earlier one, and with no match the line starts with the bare probe name.
                    if(probeInformation.ProbeType.TypeName.Contains("RF"))
                    {
                        start = "Logger ";
                        end = " - out of transmission range";
                    }
                    if(probeInformation.ProbeType.TypeName.Contains("USB"))
                    {
                        start = "Probe ";
                        end = " - was disconnected";
                    }
                    if (probeInformation.ProbeType.TypeName.Contains("Bluetooth"))
                    {
                        start = "Probe ";
                        end = " - was disconnected";
                    }

                    // All rows are fetched once, for the first probe, and reused for every later
                    // probe.
                    if (readings == null)
                    {
                        readings = theDocument.RequestXReadingsBetweenTimes(DateTime.MinValue, DateTime.MaxValue,
                            int.MaxValue);
                    }
                    foreach(RowToReturn row in readings)
                    {
                        // Rows where this probe has no reading are skipped, so gaps are measured
                        // only between this probe's own readings.
                        if (row.entries[probeInformation.iProbeID].HasValue)
                        {
                            // The first two readings only fill the window; comparisons start with
                            // the third.
                            if (last == DateTime.MinValue)
                            {
                                last = row.time;
                            }
                            else if (outerLast == DateTime.MinValue)
                            {
                                outerLast = row.time;
                            }
                            else
                            {
                                if ((row.time - outerLast).TotalSeconds > (outerLast - last).TotalSeconds * 3)
                                {
                                    // A zero previous interval, from two readings with the same
                                    // time, would make any later gap exceed three times zero, so
                                    // it is not reported.
                                    if ((outerLast - last).TotalSeconds > 0)
                                    {
                                        TimeSpan gap = row.time - outerLast;
                                        sb.AppendLine(start + probeInformation.Name + end + " from " +
                                                      TimeServices.FormatDateTime(outerLast) + " to " +
                                                      TimeServices.FormatDateTime(row.time) + " (" +
                                                      gap.Hours.ToString("00") + ":" +
                                                      gap.Minutes.ToString("00") + ":" +
                                                      gap.Seconds.ToString("00") + ")");
                                    }
                                }
                                // Slides the window so that the next comparison uses the interval
                                // that ends at this reading.
                                last = outerLast;
                                outerLast = row.time;
                            }
                        }
                    }
                }

                // The flat-battery note, when set, is always the last line.
                if (information!=null && information.LogStoppedDueToFlatBattery)
                {
                    sb.AppendLine("Logging was stopped due to a flat battery.");
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Names the units the logger captured in; anything other than FAHRENHEIT, including
        /// unlisted values, comes out as "Celsius".
        /// </summary>
        private static string MakeString(LogAdditionalInformationAcquiredIn value)
        {
            switch (value)
            {
                case LogAdditionalInformationAcquiredIn.CELSIUS:
                    return "Celsius";
                case LogAdditionalInformationAcquiredIn.FAHRENHEIT:
                    return "Fahrenheit";
                default:
                    return "Celsius";
            }
        }

        /// <summary>
        /// Returns the user notes. When the notes start with the instrument-name prefix, in any
        /// letter case, the first line is split off into InstrumentName and only the remaining
        /// lines are returned. Example: "Instrument name: Fridge 3\r\nChecked daily" sets
        /// InstrumentName to "Fridge 3" and returns "Checked daily" with a trailing newline.
        /// </summary>
        public string Notes
        {
            get
            {
                if (information == null)
                {
                    return string.Empty;
                }
                if(string.IsNullOrEmpty(information.Notes))
                {
                    return string.Empty;
                }
                if (information.Notes.ToUpperInvariant().StartsWith(InstrumentNameInNotesPrefix))
                {
                    // Accepts CRLF, CR or LF line ends.
                    string[] lines = Regex.Split(information.Notes, "\r\n|\r|\n");
                    // "E: " first occurs at the end of the prefix. In "INSTRUMENT NAME: Fridge 3"
                    // it is at index 14, so the name starts at index 17. Reading Notes also raises
                    // InstrumentName and LogTitleTitle change notifications through that setter.
                    InstrumentName = lines[0].Substring(lines[0].ToUpperInvariant().IndexOf("E: ")+3);
                    // A notes text that holds only the instrument line gives empty notes.
                    if(lines.Length < 2)
                    {
                        return string.Empty;
                    }
                    StringBuilder sb = new StringBuilder();
                    for(int x = 1;x<lines.Length;x++)
                    {
                        sb.AppendLine(lines[x]);
                    }
                    return sb.ToString();
                }
                return information.Notes;
            }

            // Rebuilds the prefix line when an instrument name is known, so that the next get
            // splits out the same name. The settings are saved to the document straight away.
            set
            {
                if (string.IsNullOrEmpty(InstrumentName))
                {
                    information.Notes = value;
                }
                else
                {
                    information.Notes = InstrumentNameInNotesPrefix + InstrumentName + Environment.NewLine + value;
                }

                theDocument.SetAddInSettings(SpecialGuids.LogAdditionalInformation, information.Serialize());
            }
        }

        /// <summary>
        /// LogTitleTitle depends on this value, so its change is raised here as well.
        /// </summary>
        public string InstrumentName
        {
            get => _instrumentName;

            set
            {
                _instrumentName = value;
                OnPropertyChanged("InstrumentName");
                OnPropertyChanged("LogTitleTitle");
            }
        }

        // ReSharper disable once InconsistentNaming
        private void XUpdateDisplayFormat()
        {
            // Marking the thread as background lets the process exit while it is still polling.
            Thread.CurrentThread.IsBackground = true;
            // Polls until the running scan ends, because RunWorkerAsync cannot start while the
            // worker is busy.
            while(_backgroundWorker.IsBusy)
            {
                Thread.Sleep(10);
                Thread.Sleep(0);
            }
            // The restart runs on the UI thread. If another caller restarted the worker first,
            // RunWorkerAsync throws InvalidOperationException, which is ignored because a scan is
            // then already running.
            Dispatcher.Invoke(() =>
            {
                try
                {
                    _backgroundWorker.RunWorkerAsync();
                }
                catch (InvalidOperationException)
                {
                    // do nothing!
                }
            });
        }

        /// <summary>
        /// Refreshes every display row and cache item for a new reading format, then reruns the
        /// scan. The rerun counts only rows newer than each probe's LastItemProcessed, and within a
        /// second of the last pass it does nothing, so mainly the property notifications are
        /// refreshed.
        /// </summary>
        private void TheDocument_UpdateDisplayFormat(object sender, UpdateDisplayEventArgs e)
        {
            foreach (SummaryDisplayObject d in oc)
            {
                d.RefreshAll();
            }
            OnPropertyChanged("AdditionalInformation");
            theFormat = e.displayFormat;
            foreach (KeyValuePair<int, StatisticsCacheItem> pair in statsCache)
            {
                pair.Value.UpdateReadingFormat(theFormat);
            }
            // When a scan is already running, a separate thread waits for it to finish so that
            // this handler does not block.
            if (_backgroundWorker.IsBusy)
            {
                new Thread(XUpdateDisplayFormat).Start();
            }
            else
            {
                _backgroundWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Saves the settings and detaches the document events while the control is not shown, then
        /// arms Reattach for the next Loaded. ProbeUpdated stays attached.
        /// </summary>
        private void DataSummaryControl_Unloaded(object sender, RoutedEventArgs e)
        {
            theDocument.SetAddInSettings(SpecialGuids.LogAdditionalInformation, information.Serialize());
            Unloaded -= DataSummaryControl_Unloaded;
            theDocument.NewReadingOccured -= TheDocument_NewReadingOccured;
            theDocument.UpdateDisplayFormat -= TheDocument_UpdateDisplayFormat;
            theDocument.ReloadDataViewer -= TheDocument_ReloadDataViewer;
            // Loaded is used again for Reattach; the original Loaded handler removed itself on
            // first use, so the full scan is not restarted.
            Loaded += DataSummaryControl_Reattach;
        }

        /// <summary>
        /// Restores the document events removed by Unloaded, and re-arms Unloaded for the next
        /// time.
        /// </summary>
        private void DataSummaryControl_Reattach(object sender, RoutedEventArgs e)
        {
            Loaded -= DataSummaryControl_Reattach;
            // Removing first keeps the live-reading handler to a single subscription, since
            // BackgroundWorker_DoWork may already have added it.
            theDocument.NewReadingOccured -= TheDocument_NewReadingOccured;
            theDocument.NewReadingOccured += TheDocument_NewReadingOccured;
            theDocument.UpdateDisplayFormat += TheDocument_UpdateDisplayFormat;
            theDocument.ReloadDataViewer += TheDocument_ReloadDataViewer;
            Unloaded += DataSummaryControl_Unloaded;
        }
        /// <summary>
        /// Tells every display row to re-read all columns, raises FormTitle with the document as
        /// the event source, then asks the owner to update its title.
        /// </summary>
        private void TheDocument_ReloadDataViewer(object sender, ReloadDataViewerEventArgs e)
        {
            foreach(SummaryDisplayObject od in oc)
            {
                od.RefreshAll();
            }
            PropertyChanged?.Invoke(sender, new PropertyChangedEventArgs("FormTitle"));
            // ReSharper disable once ExplicitCallerInfoArgument
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new MethodInvoker(() => updateFormTitle(ControlID, FormTitle)));
        }

        #region TheObservedObject
        
        /// <summary>
        /// One row of the per-probe grid. item chooses the statistic, and the indexer returns that
        /// statistic for the probe id in the column binding. Any change on a subscribed cache item
        /// raises PropertyChanged with an empty name, which WPF treats as all properties changed,
        /// so the whole row re-reads.
        /// </summary>
        private class SummaryDisplayObject : IDisposable, INotifyPropertyChanged
        {
            private readonly int item;
            /// <summary>
            /// The same dictionary instance as the control's statsCache, so the rows see entries
            /// added after they were created.
            /// </summary>
            private readonly ConcurrentDictionary<int, StatisticsCacheItem> dict;

            public static Brush ColumnHeaderColour => SystemColors.ControlBrush;

            internal SummaryDisplayObject(ConcurrentDictionary<int, StatisticsCacheItem> dictionary, int iid)
            {
                item = iid;
                dict = dictionary;
            }

            /// <summary>
            /// Removing before adding keeps one handler per cache item however often this runs;
            /// entries added later are picked up on the next call.
            /// </summary>
            internal void SubscribeForEvents()
            {
                foreach (var v in dict)
                {
                    v.Value.PropertyChanged -= Value_PropertyChanged;
                    v.Value.PropertyChanged += Value_PropertyChanged;
                }
            }

            private void Value_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
            }

            /// <summary>
            /// Labels for statistics 1 to 10; any other number, including 0 and 11, gives an empty
            /// string.
            /// </summary>
            internal static string GetHeadingText(int value)
            {
                switch (value)
                {
                    case 1:
                        return "No of Samples:";
                    case 2:
                        return "Max:";
                    case 3:
                        return "Min:";
                    case 4:
                        return "Mean Avg:";
                    case 5:
                        return "High Alarm Level:";
                    case 6:
                        return "High Alarm found:";
                    case 7:
                        return "No. of over alarms:";
                    case 8:
                        return "Low Alarm Level:";
                    case 9:
                        return "Low Alarm found:";
                    case 10:
                        return "No. of under alarms";
                    default:
                        return string.Empty;
                }
            }

            /// <summary>
            /// The grid column bindings pass the probe id; -1 asks for the row's heading instead.
            /// </summary>
            public string this[int probeID]
            {
                get
                {
                    if (probeID == -1)
                    {
                        return GetHeadingText(item);
                    }
                    return GetItemString(item, probeID);
                }
            }

            /// <summary>
            /// The item parameter hides the field, which lets printing ask for any statistic
            /// through one object. An unknown probe id or item number gives an empty string.
            /// </summary>
            internal string GetItemString(int item, int probeID)
            {
                if (dict.TryGetValue(probeID, out StatisticsCacheItem value))
                {
                    switch (item)
                    {
                        case 1:
                            return value.NoItemsString;
                        case 2:
                            return value.MaximumString;
                        case 3:
                            return value.MinimumString;
                        case 4:
                            return value.AverageString;
                        case 5:
                            return value.HighLimitString;
                        case 6:
                            return value.HighAlarmFound;
                        case 7:
                            return value.OverAlarmsString;
                        case 8:
                            return value.LowLimitString;
                        case 9:
                            return value.LowAlarmFound;
                        case 10:
                            return value.UnderAlarmsString;
                        default:
                            return string.Empty;
                    }
                }
                return string.Empty;
            }

            /// <summary>
            /// Unhooks only from the entries present at the moment; the dictionary itself is left
            /// untouched.
            /// </summary>
            public void Dispose()
            {
                foreach (var v in dict)
                {
                    v.Value.PropertyChanged -= Value_PropertyChanged;
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// An empty property name makes bound columns re-read every value of this row.
            /// </summary>
            internal void RefreshAll()
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
            }
        }

        #endregion


        #region stats cache

        /// <summary>
        /// Lets AddColumn be passed to Dispatcher.Invoke with the probe as argument and the new
        /// column returned.
        /// </summary>
        private delegate DataGridColumn AddColumnDelegate(IProbeInformation probeInformation);

        /// <summary>
        /// Keyed by probe id. Written by the scan on the worker thread and by the document event
        /// handlers, and read by UI bindings and printing, hence the concurrent dictionary.
        /// </summary>
        private readonly ConcurrentDictionary<int, StatisticsCacheItem> statsCache = new ConcurrentDictionary<int, StatisticsCacheItem>();

        /// <summary>
        /// Time of the last pass that was not throttled; UpdateStatistics skips passes within one
        /// second of it.
        /// </summary>
        private DateTime lastStatUpdate;

        /// <summary>
        /// Running statistics and alarm state for one probe. Maximum starts at decimal.MinValue and
        /// Minimum at decimal.MaxValue, and both show as "N/A" until a reading replaces them; a
        /// limit below -5000 shows as "Disabled". The item listens to its own PropertyChanged and
        /// re-raises the matching display-string names, so subscribers see both the raw and the
        /// formatted property change.
        /// </summary>
        internal class StatisticsCacheItem : INotifyPropertyChanged, IDisposable
        {
            /// <summary>
            /// Used by every formatted string below; UpdateReadingFormat replaces it.
            /// </summary>
            private IMSReadingFormat format;
            private readonly string serialNumber;
            private string probeName;
            /// <summary>
            /// Start time of the active high alarm, or null when none is active; kept in step with
            /// InHighAlarm by the scan and the live-reading handler.
            /// </summary>
            internal DateTime? OngoingHighAlarm;
            internal DateTime? OngoingLowAlarm;
            private decimal maximum;
            private decimal minimum;
            private decimal sum;
            private ulong noItems;
            private decimal highLimit;
            private decimal lowLimit;
            /// <summary>
            /// Null until assigned; UpdateStatistics gives each new item empty lists, and the count
            /// properties below depend on that.
            /// </summary>
            private List<Alarms> overAlarms;
            private List<Alarms> underAlarms;
            private bool inHighAlarm;
            private bool inLowAlarm;
            private DateTime alarmStartedAt;
            private int probeID;
            /// <summary>
            /// Time of the newest row counted for this probe; the full scan skips rows at or before
            /// it, so reruns add only new rows.
            /// </summary>
            public DateTime LastItemProcessed;

            public StatisticsCacheItem(int probeID, string probeName, IMSReadingFormat format, string serialNumber)
            {
                this.serialNumber = serialNumber;
                ProbeName = probeName;
                this.probeID = probeID;
                // Self-subscription that maps raw property names to display names; Dispose removes
                // it.
                PropertyChanged += StatisticsCacheItem_PropertyChanged;
                this.format = format;
                LastItemProcessed = DateTime.MinValue;
            }

            private void OnPropertyChanged( string value)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(value));
            }

            /// <summary>
            /// Raises every display string, since the formatted ones change with the format even
            /// though the numbers do not.
            /// </summary>
            public void UpdateReadingFormat(IMSReadingFormat newFormat)
            {
                format = newFormat;
                OnPropertyChanged("MaximumString");
                OnPropertyChanged("MinimumString");
                OnPropertyChanged("NoItemsString");
                OnPropertyChanged("OverAlarmsString");
                OnPropertyChanged("UnderAlarmsString");
                OnPropertyChanged("LowLimitString");
                OnPropertyChanged("LowAlarmFound");
                OnPropertyChanged("HighAlarmFound");
                OnPropertyChanged("HighLimitString");
                OnPropertyChanged("AverageString");
            }

            public string SerialNumber => serialNumber;

            /// <summary>
            /// Counts the active alarm along with the closed ones: two closed alarms plus one
            /// active give "3".
            /// </summary>
            public string OverAlarmsString
            {
                get
                {
                    if (inHighAlarm)
                    {
                        return (overAlarms.Count + 1).ToString();
                    }
                    return overAlarms.Count.ToString();
                }
            }

            public string UnderAlarmsString
            {
                get
                {
                    if (inLowAlarm)
                    {
                        return (underAlarms.Count + 1).ToString();
                    }
                    return underAlarms.Count.ToString();
                }
            }

            /// <summary>
            /// The derived names raised here have no case of their own, so re-entering this handler
            /// does not loop.
            /// </summary>
            private void StatisticsCacheItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "NoItems":
                        OnPropertyChanged("NoItemsString");
                        break;

                    case "Maximum":
                        OnPropertyChanged("MaximumString");
                        break;

                    case "Minimum":
                        OnPropertyChanged("MinimumString");
                        break;

                    // The average depends on Sum, so a change to Sum refreshes AverageString.
                    case "Sum":
                        OnPropertyChanged("AverageString");
                        break;
                    case "HighLimit":
                        OnPropertyChanged("HighLimitString");
                        break;

                    case "LowLimit":
                        OnPropertyChanged("LowLimitString");
                        break;

                    case "UnderAlarms":
                        OnPropertyChanged("LowAlarmFound");
                        OnPropertyChanged("UnderAlarmsString");
                        break;

                    case "InLowAlarm":
                        OnPropertyChanged("LowAlarmFound");
                        OnPropertyChanged("UnderAlarmsString");
                        break;

                    case "OverAlarms":
                        OnPropertyChanged("HighAlarmFound");
                        OnPropertyChanged("OverAlarmsString");
                        break;

                    case "InHighAlarm":
                        OnPropertyChanged("HighAlarmFound");
                        OnPropertyChanged("OverAlarmsString");
                        break;
                }
            }

            /// <summary>
            /// "Yes" when any over alarm was closed or one is still active.
            /// </summary>
            public string HighAlarmFound
            {
                get
                {
                    if ((overAlarms.Count > 0) || inHighAlarm)
                    {
                        return "Yes";
                    }
                    return "No";
                }
            }

            public string LowAlarmFound
            {
                get
                {
                    if ((underAlarms.Count > 0) || inLowAlarm)
                    {
                        return "Yes";
                    }
                    return "No";
                }
            }

            public string ProbeName
            {
                get => probeName;
                set
                {
                    probeName = value;
                    OnPropertyChanged("ProbeName");
                }
            }

            internal decimal Maximum
            {
                get => maximum;
                set
                {
                    maximum = value;
                    OnPropertyChanged("Maximum");
                }
            }

            /// <summary>
            /// The decimal.MinValue start value means no reading has been counted yet.
            /// </summary>
            public string MaximumString
            {
                get
                {
                    if (Maximum == decimal.MinValue)
                    {
                        return "N/A";
                    }
                    return format.FormatForDisplay(probeID, Maximum, true);
                }
            }

            /// <summary>
            /// The decimal.MaxValue start value means no reading has been counted yet.
            /// </summary>
            public string MinimumString
            {
                get
                {
                    if (Minimum == decimal.MaxValue)
                    {
                        return "N/A";
                    }
                    return format.FormatForDisplay(probeID, Minimum, true);
                }
            }

            /// <summary>
            /// Mean of the counted readings: Sum 45.0 over 6 items gives 7.5 before formatting.
            /// With no items it is "N/A", which avoids dividing by zero.
            /// </summary>
            public string AverageString
            {
                get
                {
                    if (NoItems > 0)
                    {
                        return format.FormatForDisplay(probeID, Sum / noItems, true);
                    }
                    return "N/A";
                }
            }

            internal decimal Minimum
            {
                get => minimum;
                set
                {
                    minimum = value;
                    OnPropertyChanged("Minimum");
                }
            }

            internal decimal Sum
            {
                get => sum;
                set
                {
                    sum = value;
                    OnPropertyChanged("Sum");
                }
            }

            internal ulong NoItems
            {
                get => noItems;
                set
                {
                    noItems = value;
                    OnPropertyChanged("NoItems");
                }
            }

            /// <summary>
            /// A plain count, not passed through the reading format.
            /// </summary>
            public string NoItemsString => noItems.ToString();

            /// <summary>
            /// The -5555.5 that UpdateStatistics stores for a disabled alarm falls below the -5000
            /// threshold and shows as "Disabled".
            /// </summary>
            public string HighLimitString
            {
                get
                {
                    if (HighLimit < -5000.0M)
                    {
                        return "Disabled";
                    }
                    return format.FormatForDisplay(probeID, HighLimit, true);
                }
            }

            public string LowLimitString
            {
                get
                {
                    if (LowLimit < -5000.0M)
                    {
                        return "Disabled";
                    }
                    return format.FormatForDisplay(probeID, LowLimit, true);
                }
            }

            internal decimal HighLimit
            {
                get => highLimit;
                set
                {
                    highLimit = value;
                    OnPropertyChanged("HighLimit");
                }
            }

            internal decimal LowLimit
            {
                get => lowLimit;
                set
                {
                    lowLimit = value;
                    OnPropertyChanged("LowLimit");
                }
            }

            internal List<Alarms> OverAlarms
            {
                get => overAlarms;
                set
                {
                    overAlarms = value;
                    OnPropertyChanged("OverAlarms");
                }
            }

            internal List<Alarms> UnderAlarms
            {
                get => underAlarms;
                set
                {
                    underAlarms = value;
                    OnPropertyChanged("UnderAlarms");
                }
            }

            /// <summary>
            /// Raises OverAlarmsString directly as well as through the self-handler, because the
            /// active alarm is included in that count.
            /// </summary>
            internal bool InHighAlarm
            {
                get => inHighAlarm;
                set
                {
                    inHighAlarm = value;
                    OnPropertyChanged("InHighAlarm");
                    OnPropertyChanged("OverAlarmsString");
                }
            }

            internal bool InLowAlarm
            {
                get => inLowAlarm;
                set
                {
                    inLowAlarm = value;
                    OnPropertyChanged("InLowAlarm");
                    OnPropertyChanged("UnderAlarmsString");
                }
            }

            internal DateTime AlarmStartedAt
            {
                get => alarmStartedAt;
                set
                {
                    alarmStartedAt = value;
                    OnPropertyChanged("AlarmStartedAt");
                }
            }

            internal int ProbeID
            {
                get => probeID;
                set
                {
                    probeID = value;
                    OnPropertyChanged("ProbeID");
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;

            public void Dispose()
            {
                PropertyChanged -= StatisticsCacheItem_PropertyChanged;
            }

            /// <summary>
            /// Copies the new limits and name; each setter raises its own change, so the limit
            /// strings and the grid row refresh.
            /// </summary>
            internal void UpdateDetails(IProbeInformation iProbeInformation)
            {
                HighLimit = iProbeInformation.HighLimit;
                LowLimit = iProbeInformation.LowLimit;
                ProbeName = iProbeInformation.Name;
            }

            /// <summary>
            /// One closed alarm. alarmEnded is DateTime.MinValue for alarms made by the Unfinished
            /// helpers; interval is used by AlarmsText when the end and start times are equal.
            /// </summary>
            internal struct Alarms
            {
                internal DateTime alarmStarted;
                internal DateTime alarmEnded;
                internal TimeSpan interval;
            }
        }
        #endregion

        /// <summary>
        /// A property to expose the Control's guid
        /// Used to link the form and the relevant document tab together
        /// </summary>
        internal Guid ControlID => controlID;

        /// <summary>
        /// A property to expose the guid of the document this control is bound to
        /// Used to link the form and the relevant document tab together
        /// </summary>
        internal Guid DocumentID => theDocument.DocumentGuid;

        /// <summary>
        /// The title of the data summary form
        /// The filename
        /// </summary>
        internal string FormTitle => "Data Summary - " + theDocument.FileNameTitleString;

        /// <summary>
        /// The label changes to "Instrument Title" once an instrument name is known from the notes.
        /// </summary>
        public string LogTitleTitle
        {
            get
            {
                if (!string.IsNullOrEmpty(InstrumentName))
                {
                    return "Instrument Title";
                }

                return "Log Title";
            }
        }

        /// <summary>
        /// Set only when every probe shares one serial number. The instrument name wins; otherwise
        /// the name of the first probe the dictionary enumerates is used. An empty cache or
        /// differing serials give "N/A".
        /// </summary>
        public string LogTitle
        {
            get
            {
                if (IsSingleLogger)
                {
                    if (string.IsNullOrEmpty(InstrumentName))
                    {
                        // title = probe name if there is only one
                        if (!statsCache.IsEmpty)
                        {
                            KeyValuePair<int, StatisticsCacheItem> kvp = statsCache.First();
                            return kvp.Value.ProbeName;
                        }
                    }
                    else
                    {
                        return InstrumentName;
                    }
                }
                return "N/A";
            }
        }

        /// <summary>
        /// Compares serial numbers after cutting each at its first colon, ignoring letter case;
        /// empty serials are skipped. "A12:1" and "a12:2" agree, while "A12:1" and "B7:1" do not.
        /// With no probes or no serials the result is true.
        /// </summary>
        public bool IsSingleLogger
        {
            get
            {
                string first = string.Empty;
                foreach (KeyValuePair<int, StatisticsCacheItem> kvp in statsCache)
                {
                    if (string.IsNullOrEmpty(first))
                    {
                        if (!string.IsNullOrEmpty(StripColonSuffix(kvp.Value.SerialNumber)))
                        {
                            first = StripColonSuffix(kvp.Value.SerialNumber);
                        }
                    }
                    else if (!string.IsNullOrEmpty(StripColonSuffix(kvp.Value.SerialNumber)))
                    {
                        if (string.Compare(StripColonSuffix(kvp.Value.SerialNumber), first, StringComparison.OrdinalIgnoreCase)!=0)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// "A12:3" becomes "A12", and a value without a colon is returned unchanged. The value must
        /// not be null, since Contains would throw.
        /// </summary>
        private static string StripColonSuffix(string value)
        {
            if(!value.Contains(":"))
            {
                return value;
            }
            return value.Substring(0, value.IndexOf(":", StringComparison.Ordinal));
        }

        private string _instrumentName;

        /// <summary>
        /// Red once any probe has a closed or active alarm, black otherwise.
        /// </summary>
        public Brush AlarmForegroundColour
        {
            get
            {
                if (!alarmHasOccurred)
                {
                    return blackBrush;
                }
                return redBrush;
            }
        }

        /// <summary>
        /// Created once in the constructor and shared by the screen and the printed page.
        /// </summary>
        private readonly Brush blackBrush;
        private readonly Brush redBrush;

        /// <summary>
        /// Keeps date formatting in one place for the screen, print and text reports.
        /// </summary>
        private static string GetDateTimeString(DateTime value)
        {
            return DataViewerPipelineCommon.TimeServices.FormatDateTime(value);
        }

        /// <summary>
        /// Joins the non-zero days, hours, minutes and seconds with the localized comma-space and
        /// unit strings. Seconds also appear when the whole span is under a minute, so a zero span
        /// still prints as 0 seconds. Example: 1 day, 2 hours, 0 minutes and 5 seconds prints the
        /// day, hour and second parts only.
        /// </summary>
        private static string GetDurationString(TimeSpan value)
        {
            StringBuilder sb = new StringBuilder();
            if (value.Days > 0)
            {
                sb.Append(value.Days);
                sb.Append(' ');
                sb.Append(LogSummary.Forms.DataSummary.Days_Short);
            }

            if (value.Hours > 0)
            {
                if (sb.ToString().Length > 0)
                {
                    sb.Append(LogSummary.Forms.DataSummary.CommaSpace);
                }
                sb.Append(value.Hours);
                sb.Append(' ');
                sb.Append(LogSummary.Forms.DataSummary.Hours_Short);
            }

            if (value.Minutes > 0)
            {
                if (sb.ToString().Length > 0)
                {
                    sb.Append(LogSummary.Forms.DataSummary.CommaSpace);
                }
                sb.Append(value.Minutes);
                sb.Append(' ');
                sb.Append(LogSummary.Forms.DataSummary.Minutes_Short);
            }

            if ((value.Seconds != 0) || (value.TotalSeconds < 60))
            {
                if (sb.ToString().Length > 0)
                {
                    sb.Append(LogSummary.Forms.DataSummary.CommaSpace);
                }
                sb.Append(value.Seconds);
                sb.Append(' ');
                sb.Append(LogSummary.Forms.DataSummary.Seconds_Short);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Time of the first row, formatted. No proxy gives an empty string, while no rows or any
        /// failure reading the row gives "N/A".
        /// </summary>
        public string LogStartedAt
        {
            get
            {
                if (theProxy == null)
                {
                    return string.Empty;
                }
                else
                {
                    try
                    {
                        if (theProxy.Count == 0)
                        {
                            return "N/A";
                        }

                        return GetDateTimeString((DateTime)theProxy[0][0]);
                    }
                    catch (Exception)
                    {
                        return "N/A";
                    }
                }
            }
        }

        /// <summary>
        /// Time of the last row, formatted. A null last row gives an empty string, and any
        /// exception gives "N/A".
        /// </summary>
        public string LogEndedAt
        {
            get
            {
                if (theProxy == null)
                {
                    return string.Empty;
                }
                else
                {
                    try
                    {
                        if (theProxy.Count == 0)
                        {
                            return "N/A";
                        }
                        DataTableProxyRow dtr = (theProxy[theProxy.Count - 1]);
                        if (dtr == null)
                        {
                            return string.Empty;
                        }

                        return GetDateTimeString((DateTime)dtr[0]);
                    }
                    catch (Exception)
                    {
                        return "N/A";
                    }
                }
            }
        }

        /// <summary>
        /// Difference between the first and last row times, written by GetDurationString. Any
        /// failure gives "N/A".
        /// </summary>
        public string LogDuration
        {
            get
            {
                if (theProxy == null)
                {
                    return string.Empty;
                }
                else
                {
                    try
                    {
                        if (theProxy.Count == 0)
                        {
                            return "N/A";
                        }

                        DateTime start = (DateTime)theProxy[0][0];
                        DateTime end = (DateTime)theProxy[theProxy.Count - 1][0];
                        return GetDurationString(end - start);
                    }
                    catch (Exception)
                    {
                        return "N/A";
                    }
                }
            }
        }

        /// <summary>
        /// Uses the interval stored in the settings when it is positive. Otherwise, with more than
        /// 51 rows, it compares three gaps: the last pair, rows 1 and 2, and the pair after the
        /// midpoint; the first two that agree decide the result. Example: 101 rows gives iCount 100
        /// and uses pairs (99,100), (1,2) and (51,52). With 2 to 51 rows the last gap is used, and
        /// fewer give "N/A".
        /// </summary>
        public string SampleInterval
        {
            get
            {
                if (theProxy == null)
                {
                    return string.Empty;
                }

                if (information.RecordingIntervalInSeconds > 0)
                {
                    return GetDurationString(TimeSpan.FromSeconds(information.RecordingIntervalInSeconds));
                }

                try
                {
                    int iCount = theProxy.Count - 1;
                    if (iCount > 50)
                    {
                        DateTime t1 = (DateTime)theProxy[iCount - 1][0];
                        DateTime t2 = (DateTime)theProxy[iCount][0];
                        TimeSpan ts1 = t2 - t1;
                        t1 = (DateTime)theProxy[1][0];
                        t2 = (DateTime)theProxy[2][0];
                        TimeSpan ts2 = t2 - t1;
                        t1 = (DateTime)theProxy[(iCount / 2) + 1][0];
                        t2 = (DateTime)theProxy[(iCount / 2) + 2][0];
                        TimeSpan ts3 = t2 - t1;
                        if (ts2 == ts3)
                        {
                            return GetDurationString(ts2);
                        }

                        if (ts2 == ts1)
                        {
                            return GetDurationString(ts2);
                        }

                        if (ts3 == ts1)
                        {
                            return GetDurationString(ts3);
                        }

                        // All three sampled gaps differ, so no interval is claimed.
                        return "N/A";
                    }

                    if (iCount > 0)
                    {
                        DateTime t1 = (DateTime)theProxy[iCount - 1][0];
                        DateTime t2 = (DateTime)theProxy[iCount][0];
                        TimeSpan ts1 = t2 - t1;
                        return GetDurationString(ts1);
                    }

                    return "N/A";
                }
                catch (Exception)
                {
                    return "N/A";
                }
            }
        }

        /// <summary>
        /// Number of rows in the proxy, counting rows that have no readings.
        /// </summary>
        public string NumberOfSamples
        {
            get
            {
                if (theProxy == null)
                {
                    return string.Empty;
                }

                return theProxy.Count.ToString();
            }
        }

        /// <summary>
        /// One tab-terminated entry per probe, in dictionary order. A probe shows "N/A" unless its
        /// Maximum is above -50 and its Minimum above -150; the decimal.MinValue start value fails
        /// the first test, so probes with no readings show "N/A".
        /// </summary>
        public string MaxValue
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                foreach (KeyValuePair<int, StatisticsCacheItem> pair in statsCache)
                {
                    if ((pair.Value.Maximum > -50.0M) && (pair.Value.Minimum > -150.0M))
                    {
                        sb.Append(theFormat.FormatForDisplay(pair.Value.ProbeID, pair.Value.Maximum, true));
                    }
                    else
                    {
                        sb.Append("N/A");
                    }
                    sb.Append('\t');
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Same filter and ordering as MaxValue, but it writes the minimum.
        /// </summary>
        public string MinValue
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                foreach (KeyValuePair<int, StatisticsCacheItem> pair in statsCache)
                {
                    if ((pair.Value.Maximum > -50.0M) && (pair.Value.Minimum > -150.0M))
                    {
                        sb.Append(theFormat.FormatForDisplay(pair.Value.ProbeID, pair.Value.Minimum, true));
                    }
                    else
                    {
                        sb.Append("N/A");
                    }
                    sb.Append('\t');
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// "N/A" when no readings were counted, when the sum is exactly zero, or when the maximum
        /// lies outside -40.5 to 125.5. Otherwise it writes Sum divided by the reading count.
        /// </summary>
        public string AvgValue
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                foreach (KeyValuePair<int, StatisticsCacheItem> pair in statsCache)
                {
                    if (pair.Value.NoItems == 0)
                    {
                        sb.Append("N/A");
                    }
                    else if (pair.Value.Sum == 0)
                    {
                        sb.Append("N/A");
                    }
                    else if ((pair.Value.Maximum > 125.5M) || (pair.Value.Maximum < -40.5M))
                    {
                        sb.Append("N/A");
                    }
                    else
                    {
                        sb.Append(theFormat.FormatForDisplay(pair.Value.ProbeID, pair.Value.Sum / pair.Value.NoItems , true));
                    }
                    sb.Append('\t');
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Tab-separated per-probe high limits; a limit below -5000 prints "Disabled".
        /// </summary>
        public string HighAlarmValue
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                foreach (KeyValuePair<int, StatisticsCacheItem> pair in statsCache)
                {
                    if(pair.Value.HighLimit < -5000)
                    {
                        sb.Append("Disabled");
                    }
                    else
                    {
                        sb.Append(theFormat.FormatForDisplay(pair.Value.ProbeID, pair.Value.HighLimit, true));
                    }
                    sb.Append('\t');
                }
                return sb.ToString();
            }
        }
        
        /// <summary>
        /// Closed over alarms plus one when a high alarm is still active: two closed alarms with
        /// one active give 3.
        /// </summary>
        public string NoOverAlarms
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                foreach (KeyValuePair<int, StatisticsCacheItem> pair in statsCache)
                {
                    int noOfAlarms = pair.Value.OverAlarms.Count;
                    if (pair.Value.OngoingHighAlarm.HasValue)
                    {
                        noOfAlarms++;
                    }
                    sb.Append(noOfAlarms);
                    sb.Append('\t');
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// "Yes" for a probe with any closed over alarm or an active one, tab-separated per probe.
        /// </summary>
        public string OverAlarmsFound
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                foreach (KeyValuePair<int, StatisticsCacheItem> pair in statsCache)
                {
                    if ((pair.Value.OverAlarms.Count > 0) || pair.Value.OngoingHighAlarm.HasValue)
                    {
                        sb.Append("Yes");
                    }
                    else
                    {
                        sb.Append("No");
                    }
                    sb.Append('\t');
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Tab-separated per-probe low limits; a limit below -5000 prints "Disabled".
        /// </summary>
        public string LowAlarmLevel
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                foreach (KeyValuePair<int, StatisticsCacheItem> pair in statsCache)
                {
                    if(pair.Value.LowLimit < -5000)
                    {
                        sb.Append("Disabled");
                    }
                    else
                    {
                        sb.Append(theFormat.FormatForDisplay(pair.Value.ProbeID, pair.Value.LowLimit, true));
                    }
                    sb.Append('\t');
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// "Yes" for a probe with any closed under alarm or an active one, tab-separated per probe.
        /// </summary>
        public string UnderAlarmFound
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                foreach (KeyValuePair<int, StatisticsCacheItem> pair in statsCache)
                {
                    if ((pair.Value.UnderAlarms.Count > 0) || pair.Value.OngoingLowAlarm.HasValue)
                    {
                        sb.Append("Yes");
                    }
                    else
                    {
                        sb.Append("No");
                    }
                    sb.Append('\t');
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Closed under alarms plus one when a low alarm is still active.
        /// </summary>
        public string NoUnderAlarms
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                foreach (KeyValuePair<int, StatisticsCacheItem> pair in statsCache)
                {
                    int noOfAlarms = pair.Value.UnderAlarms.Count;
                    if (pair.Value.OngoingLowAlarm.HasValue)
                    {
                        noOfAlarms++;
                    }
                    sb.Append(noOfAlarms);
                    sb.Append('\t');
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Builds a fixed-width text table of alarms from two selectors, one for the active-alarm
        /// start and one for the closed-alarm list. It holds a header, a rule, closed alarms sorted
        /// by start time, active alarms, another rule and a total duration per probe. The date and
        /// duration columns are 25 characters each, and the name column widens to fit the longest
        /// probe name.
        /// </summary>
        private string AlarmsText(Func<StatisticsCacheItem,DateTime?> getOngoingAlarm, 
            Func<StatisticsCacheItem, List<StatisticsCacheItem.Alarms>> getAlarmsToEnumerate)
        {
            // The rule is 50 characters plus the longest probe name: a 12-character name gives 62
            // dashes and a name column of 12.
            int numeratorWidth = 50;

            Dictionary<int, TimeSpan> total = new Dictionary<int, TimeSpan>();

            StringBuilder data = new StringBuilder();
            string value = "Date/Time";
            value = value.PadRight(25);
            data.Append(value);
            value = "Duration";
            value = value.PadRight(25);
            data.Append(value);
            value = "Input";
            value = value.PadRight(25);
            data.AppendLine(value);

            foreach (KeyValuePair<int, StatisticsCacheItem> pair in statsCache)
            {
                if (50 + pair.Value.ProbeName.Length > numeratorWidth)
                {
                    numeratorWidth = 50 + pair.Value.ProbeName.Length;
                }
            }
            data.AppendLine(string.Empty.PadRight(numeratorWidth, '-'));

            SortedDictionary<DateTime, string> sortedList = new SortedDictionary<DateTime, string>();
            // collect all values, store in a dictionary with date time as the key and a sorted enumeration
            foreach (KeyValuePair<int, StatisticsCacheItem> pair in statsCache)
            {
                foreach (StatisticsCacheItem.Alarms alarm in getAlarmsToEnumerate(pair.Value))
                {
                    // The duration is end minus start; when those are equal, as for a
                    // single-reading alarm, the stored interval between readings is used instead.
                    TimeSpan ts = alarm.alarmEnded - alarm.alarmStarted;
                    if (ts == TimeSpan.Zero)
                    {
                        ts = alarm.interval;
                    }
                    // ReSharper disable once ExplicitCallerInfoArgument
                    CreateOrAdd(total, pair.Key, ts);
                    StringBuilder sb = new StringBuilder();
                    value = GetDateTimeString(alarm.alarmStarted);
                    value = value.PadRight(25);
                    sb.Append(value);
                    value = GetDurationString(ts);
                    value = value.PadRight(25);
                    sb.Append(value);
                    value = pair.Value.ProbeName;
                    value = value.PadRight(numeratorWidth - 50);
                    sb.Append(value);
                    // Alarms that start at the same moment would clash as keys, so the later one
                    // is shifted by as many milliseconds as the list already holds: with three
                    // entries, a second 10:00 alarm sorts as 10:00:00.003.
                    if (!sortedList.ContainsKey(alarm.alarmStarted))
                    {
                        sortedList.Add(alarm.alarmStarted, sb.ToString());
                    }
                    else
                    {
                        sortedList.Add(alarm.alarmStarted + TimeSpan.FromMilliseconds(sortedList.Count), sb.ToString());
                    }
                    sb.AppendLine(string.Empty);
                }
            }

            bool ongoingalarms = false;
            foreach (KeyValuePair<int, StatisticsCacheItem> pair in statsCache)
            {
                if(getOngoingAlarm(pair.Value).HasValue)
                {
                    ongoingalarms = true;
                }
            }
            // With neither closed nor active alarms the table ends after the header and rule, with
            // no totals.
            if(sortedList.Count==0 && !ongoingalarms)
            {
                data.AppendLine("No alarms to display"); 
                return data.ToString();
            }

            // data stored, now output
            foreach (KeyValuePair<DateTime, string> pair in sortedList)
            {
                data.AppendLine(pair.Value);
            }

            // Active alarms print after the closed ones with "ongoing" in place of a duration, in
            // dictionary order rather than by time.
            if(ongoingalarms)
            {
                // ongoing alarms
                foreach (KeyValuePair<int, StatisticsCacheItem> pair in statsCache)
                {
                    DateTime? op = getOngoingAlarm(pair.Value);
                    if (op.HasValue)
                    {
                        StringBuilder sb = new StringBuilder();
                        value = GetDateTimeString(op.Value);
                        value = value.PadRight(25);
                        sb.Append(value);
                        value = "ongoing";
                        value = value.PadRight(25);
                        sb.Append(value);

                        value = pair.Value.ProbeName;
                        value = value.PadRight(numeratorWidth - 50);
                        sb.AppendLine(value);
                        data.Append(sb.ToString());
                    }
                }
            }

            data.AppendLine(string.Empty.PadRight(numeratorWidth, '-'));

            // One total line per probe that has closed alarms; the probe's name is looked up by
            // id.
            foreach (KeyValuePair<int, TimeSpan> row in total)
            {
                StringBuilder sb = new StringBuilder();
                value = "Total Alarm Duration ";
                value = value.PadRight(25);
                sb.Append(value);
                value = GetDurationString(row.Value);
                value = value.PadRight(25);
                sb.Append(value);

                foreach (KeyValuePair<int, StatisticsCacheItem> pair in statsCache)
                {
                    if (pair.Key == row.Key)
                    {
                        value = pair.Value.ProbeName;
                        value = value.PadRight(numeratorWidth - 50);
                        sb.AppendLine(value);
                        break;
                    }
                }
                // When any probe has an active alarm, every total line carries this note, because
                // active alarms are not in the sums.
                if(ongoingalarms)
                {
                    sb.AppendLine("(there are ongoing alarms not reflected in this total)");
                }

                data.Append(sb.ToString());
            }

            return data.ToString();
        }

        /// <summary>
        /// Selector that makes AlarmsText report high alarms.
        /// </summary>
        private DateTime? GetOngoingHighAlarm(StatisticsCacheItem source)
        {
            return source.OngoingHighAlarm;
        }

        /// <summary>
        /// Selector that returns the probe's list of closed over alarms.
        /// </summary>
        private List<StatisticsCacheItem.Alarms> GetOverAlarms(StatisticsCacheItem source)
        {
            return source.OverAlarms;
        }

        /// <summary>
        /// The over-alarm table, built from each probe's closed over alarms and its active high
        /// alarm.
        /// </summary>
        public string OverAlarmsText
        {
            get
            {
                return AlarmsText(GetOngoingHighAlarm, GetOverAlarms);
            }
        }

        /// <summary>
        /// Adds the duration to the probe's running total, creating the total the first time the
        /// probe is seen.
        /// </summary>
        private static void CreateOrAdd(Dictionary<int, TimeSpan> total, int key, TimeSpan timeSpan)
        {
            if (total.TryGetValue(key, out TimeSpan outp))
            {
                // we've used it before, add on time and store
                total[key] = outp + timeSpan;
            }
            else
            {
                // we've never seen this item before, start the count
                total.Add(key, timeSpan);
            }
        }

        /// <summary>
        /// Selector that makes AlarmsText report low alarms.
        /// </summary>
        private DateTime? GetOngoingLowAlarm(StatisticsCacheItem source)
        {
            return source.OngoingLowAlarm;
        }

        /// <summary>
        /// Selector that returns the probe's list of closed under alarms.
        /// </summary>
        private List<StatisticsCacheItem.Alarms> GetUnderAlarms(StatisticsCacheItem source)
        {
            return source.UnderAlarms;
        }

        /// <summary>
        /// The under-alarm table, built from each probe's closed under alarms and its active low
        /// alarm.
        /// </summary>
        public string UnderAlarmsText
        {
            get
            {
                return AlarmsText(GetOngoingLowAlarm, GetUnderAlarms);
            }
        }

        /// <summary>
        /// Records an under alarm that has no end yet: alarmEnded is DateTime.MinValue and the
        /// interval is zero.
        /// </summary>
        internal static void GenerateUnfinishedUnderAlarm(ref StatisticsCacheItem cache)
        {
            cache.UnderAlarms.Add(new StatisticsCacheItem.Alarms
            {
                alarmEnded = DateTime.MinValue,
                alarmStarted = cache.AlarmStartedAt
            });
        }

        /// <summary>
        /// Records a closed under alarm from AlarmStartedAt to time, so it must run before
        /// AlarmStartedAt is overwritten for a new alarm.
        /// </summary>
        internal static void GenerateUnderAlarm(ref StatisticsCacheItem cache, DateTime time, TimeSpan interval)
        {
            cache.UnderAlarms.Add(new StatisticsCacheItem.Alarms
            {
                alarmEnded = time,
                alarmStarted = cache.AlarmStartedAt,
                interval = interval
            });
        }

        /// <summary>
        /// Records a closed over alarm from AlarmStartedAt to time, with the gap to the next
        /// reading as its interval.
        /// </summary>
        internal static void GenerateOverAlarm(ref StatisticsCacheItem cache, DateTime time, TimeSpan interval)
        {
            cache.OverAlarms.Add(new StatisticsCacheItem.Alarms
            {
                alarmEnded = time,
                alarmStarted = cache.AlarmStartedAt,
                interval = interval
            });
        }

        /// <summary>
        /// Records an over alarm that has no end yet: alarmEnded is DateTime.MinValue and the
        /// interval is zero.
        /// </summary>
        internal static void GenerateUnfinishedOverAlarm(ref StatisticsCacheItem cache)
        {
            cache.OverAlarms.Add(new StatisticsCacheItem.Alarms
            {
                alarmEnded = DateTime.MinValue,
                alarmStarted = cache.AlarmStartedAt
            });
        }

        /// <summary>
        /// Must run on the UI thread. The binding path "[id]" calls the SummaryDisplayObject
        /// indexer with the probe id, so each row fills this column with its statistic for that
        /// probe.
        /// </summary>
        private DataGridColumn AddColumn(IProbeInformation probeInformation)
        {
            DataGridTextColumn col;
            col = new DataGridTextColumn
            {
                Header = probeInformation.Name,
                Binding = new Binding("[" + probeInformation.iProbeID + "]")
                {
                    Mode = BindingMode.OneWay
                },
                CanUserReorder = true,
                CanUserResize = true,
                CanUserSort = false
            };
            itemsGrid.Columns.Add(col);
            return col;
        }

        /// <summary>
        /// One grid column per probe id; it prevents duplicate columns on reruns and lets
        /// ProbeUpdated rename a header.
        /// </summary>
        private readonly ConcurrentDictionary<int, DataGridColumn> mapOfColumns = new ConcurrentDictionary<int, DataGridColumn>();

        /// <summary>
        /// Runs the scan on the worker thread and then shows the tabs. It then subscribes to live
        /// readings, removing first so reruns do not add a second handler, and reports completion.
        /// </summary>
        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (sender is BackgroundWorker worker)
            {
                UpdateStatistics(worker);
                Dispatcher.Invoke((Action)ShowTabs);
                theDocument.NewReadingOccured -= TheDocument_NewReadingOccured;
                theDocument.NewReadingOccured += TheDocument_NewReadingOccured;
                worker.ReportProgress(100);
            }
        }

        /// <summary>
        /// Replaces the placeholder text and progress bar with the tabs once the first scan is
        /// done.
        /// </summary>
        private void ShowTabs()
        {
            textBox1.Visibility = Visibility.Collapsed;
            tabControl1.Visibility = Visibility.Visible;
            prog1.Visibility = Visibility.Collapsed;
        }

        // ReSharper disable once RedundantAssignment
        private void UpdateStatistics(BackgroundWorker bw = null)
        {
            // give other processing (e.g. graph loading and display) a head start
            Thread.Sleep(100);

            // Cleared here and set again below from the alarm state of the cache items.
            alarmHasOccurred = false;
            TimeSpan delta = DateTime.Now - lastStatUpdate;
            // Any pass within one second of the last completed one returns without doing work: a
            // format change 0.5 s after a scan only refreshes what the handler itself raised.
            if (delta.TotalSeconds <= 1.0)
            {
                return; // updated in last second - don't update too often
            }
            lastStatUpdate = DateTime.Now;

            IList<IProbeInformation> theProbes = null;
            // A disposed document is taken to mean the application is closing, so the pass is
            // abandoned.
            try
            {
                theProbes = theDocument.RequestListOfProbes();
            }
            catch (ObjectDisposedException)
            {
                // closing down
                return;
            }
            foreach (IProbeInformation probeInformation in theProbes)
            {
                // Only displayable probes get a column and a cache entry; the others are skipped
                // later because they have no cache entry.
                if (probeInformation.ProbeTypeClass.IsDisplayable())
                {
                    if (!mapOfColumns.ContainsKey(probeInformation.iProbeID))
                    {
                        if (itemsGrid != null)
                        {
                            AddColumnDelegate add = AddColumn;
                            // Adds the column on the UI thread and returns it; the map entry is
                            // recorded here on the worker thread.
                            DataGridColumn dgtc = (DataGridColumn)itemsGrid.Dispatcher.Invoke(add, probeInformation);
                            mapOfColumns[probeInformation.iProbeID] = dgtc;
                        }
                    }
                    bool overAllDisabled = false;
                    bool alarmDisabled = false;
                    // AlarmDisabled turns off both limits. HighAlarmDisabled then overrides the
                    // high setting and LowAlarmDisabled the low one: AlarmDisabled true with
                    // HighAlarmDisabled false leaves the high limit active and the low limit
                    // disabled.
                    if (information.AlarmDisabled != null && information.AlarmDisabled.TryGetValue(probeInformation.iProbeID, out bool disabled))
                    {
                        overAllDisabled = disabled;
                        alarmDisabled = disabled;
                    }

                    if (information.HighAlarmDisabled != null && information.HighAlarmDisabled.TryGetValue(probeInformation.iProbeID, out bool disabled1))
                    {
                        overAllDisabled = disabled1;
                    }

                    if (information.LowAlarmDisabled != null && information.LowAlarmDisabled.TryGetValue(probeInformation.iProbeID, out bool disabled2))
                    {
                        alarmDisabled = disabled2;
                    }

                    // TryAdd keeps an existing entry, so reruns keep their accumulated statistics
                    // and only new probes start empty. A disabled limit is stored as -5555.5,
                    // below the -5000 threshold used in the alarm checks.
                    statsCache.TryAdd(probeInformation.iProbeID, new StatisticsCacheItem(probeInformation.iProbeID, probeInformation.Name, theFormat, probeInformation.SerialNumber)
                        {
                            Maximum = decimal.MinValue,
                            Minimum = decimal.MaxValue,
                            NoItems = 0,
                            OverAlarms = new List<StatisticsCacheItem.Alarms>(),
                            UnderAlarms = new List<StatisticsCacheItem.Alarms>(),
                            Sum = 0,
                            HighLimit = overAllDisabled? -5555.5M : probeInformation.HighLimit,
                            LowLimit = alarmDisabled? -5555.5M : probeInformation.LowLimit
                        });
                }
            }

            // Cancellation is checked once here, not inside the row loop below.
            if (_backgroundWorker.CancellationPending)
            {
                return;
            }

            IList<IProbeInformation> listOfProbes = theDocument.RequestListOfProbes();
            ulong totalRows = (ulong)theDocument.GetNumberOfRows();
            // Progress is reported every one percent of rows: 250 rows give a step of 2, and fewer
            // than 100 rows give a step of 1.
            ulong onePercent = totalRows / 100;
            ulong subCounter = 0;

            // lower limit of 1
            if (onePercent < 1)
            {
                onePercent = 1;
            }

            for (ulong rows = 0; rows < totalRows; rows++)
            {
                subCounter++;

                // one % - let the caller know...
                if (subCounter >= onePercent)
                {
                    subCounter = 0;
                    if ((bw != null) && (totalRows > 0))
                    {
                        // Percent of rows started so far: row index 50 of 200 reports 25.
                        int percentDone = (int)(((double)rows / (double)totalRows) * 100.0);
                        bw.ReportProgress(percentDone);
                    }
                }

                // Element 0 of the row holds the time as an OLE Automation date, and probe values
                // sit at their id plus one.
                decimal?[] items = theDocument.GetRowNative(rows);
                DateTime time = DateTime.FromOADate((double)items[0].Value);
                DateTime latestPoint = DateTime.MinValue;
                foreach (IProbeInformation probeInformation in listOfProbes)
                {
                    // Probes whose value index falls outside this row are skipped.
                    if ((probeInformation.iProbeID + 1) < items.Length)
                    {
                        if (!statsCache.ContainsKey(probeInformation.iProbeID))
                        {
                            // no statistics entry for this probe
                            continue;
                        }

                        StatisticsCacheItem cache = statsCache[probeInformation.iProbeID];
                        decimal? testReading = items[probeInformation.iProbeID+1];
                        if (testReading.HasValue)
                        {
                            decimal reading = testReading.Value;

                            // Only rows newer than the probe's last counted time are used, which
                            // makes reruns incremental; a row with the same time as the last
                            // counted one is skipped.
                            if (time > cache.LastItemProcessed)
                            {
                                if(time>latestPoint)
                                {
                                    latestPoint = time;
                                }
                                // Readings outside -205 to 1377, exclusive, still advance
                                // LastItemProcessed but change neither the statistics nor the
                                // alarm state.
                                if (reading > -205M && reading < 1377M)
                                {
                                    cache.NoItems += 1;
                                    if (reading > cache.Maximum)
                                    {
                                        cache.Maximum = reading;
                                    }
                                    if (reading < cache.Minimum)
                                    {
                                        cache.Minimum = reading;
                                    }
                                    cache.Sum += reading;
                                    bool overHighAlarmEnabled = cache.HighLimit > -5000.0M;
                                    // The low check comes first, and the limits themselves count
                                    // as in alarm (<= and >=).
                                    if (cache.LowLimit > -5000.0M && reading <= cache.LowLimit)
                                    {
                                        if (!cache.InLowAlarm)
                                        {
                                            if (cache.InHighAlarm)
                                            {
                                                // A closing alarm ends at the previous counted
                                                // reading and records the gap to this one as its
                                                // interval. Example: high readings at 10:00 and
                                                // 10:05, then a normal one at 10:10, give an alarm
                                                // from 10:00 to 10:05 with a 5-minute interval. A
                                                // single high reading at 10:00 followed by a normal
                                                // one at 10:05 gives equal start and end times, so
                                                // AlarmsText uses the 5-minute interval.
                                                GenerateOverAlarm(ref cache, cache.LastItemProcessed, time-cache.LastItemProcessed);
                                                cache.InHighAlarm = false;
                                            }
                                            cache.AlarmStartedAt = time;
                                            cache.InLowAlarm = true;
                                        }
                                    }
                                    else if (overHighAlarmEnabled)
                                    {
                                        if (reading >= cache.HighLimit)
                                        {
                                            if (!cache.InHighAlarm)
                                            {
                                                if (cache.InLowAlarm)
                                                {
                                                    GenerateUnderAlarm(ref cache, cache.LastItemProcessed, time-cache.LastItemProcessed);
                                                    cache.InLowAlarm = false;
                                                }
                                                cache.InHighAlarm = true;
                                                cache.AlarmStartedAt = time;
                                            }
                                        }
                                        else
                                        {
                                            if (cache.InHighAlarm)
                                            {
                                                GenerateOverAlarm(ref cache, cache.LastItemProcessed, time - cache.LastItemProcessed);
                                                cache.InHighAlarm = false;
                                            }

                                            if (cache.InLowAlarm)
                                            {
                                                GenerateUnderAlarm(ref cache, cache.LastItemProcessed, time - cache.LastItemProcessed);
                                                cache.InLowAlarm = false;
                                            }
                                        }
                                    }
                                    else if (cache.InLowAlarm)
                                    {
                                        GenerateUnderAlarm(ref cache, cache.LastItemProcessed, time - cache.LastItemProcessed);
                                        cache.InLowAlarm = false;
                                    }
                                }

                                // latestPoint was set to this row's time above, so this advances
                                // the probe's last counted time to the current row.
                                cache.LastItemProcessed = latestPoint;
                                // Mirrors the active alarm and its start time into the Ongoing
                                // fields read by the count and table properties.
                                if (cache.InHighAlarm)
                                {
                                    cache.OngoingHighAlarm = cache.AlarmStartedAt;
                                    cache.OngoingLowAlarm = null;
                                }
                                else if (cache.InLowAlarm)
                                {
                                    cache.OngoingHighAlarm = null;
                                    cache.OngoingLowAlarm = cache.AlarmStartedAt;
                                }
                                else
                                {
                                    cache.OngoingLowAlarm = null;
                                    cache.OngoingHighAlarm = null;
                                }

                                if ((cache.OverAlarms.Count > 0) || (cache.UnderAlarms.Count > 0) || cache.InHighAlarm || cache.InLowAlarm)
                                {
                                    alarmHasOccurred = true;
                                }

                                // Stores the same object again; the cache entry was already
                                // updated in place.
                                statsCache[probeInformation.iProbeID] = cache;
                            }
                        }
                    }
                }
            }

            // Recomputes the alarm flag over every probe, including probes that had no new rows in
            // this pass.
            foreach (KeyValuePair<int, StatisticsCacheItem> pair in statsCache)
            {
                if ((pair.Value.OverAlarms.Count > 0) || (pair.Value.UnderAlarms.Count > 0) || pair.Value.InHighAlarm || pair.Value.InLowAlarm)
                {
                    alarmHasOccurred = true;
                }
            }

            // In read-only mode, active alarms become closed ones ending at the probe's last
            // counted time, with zero interval, and the active state is cleared.
            if(theDocument.IsReadOnly)
            {
                // when in read-only mode - we cannot expect a SetRow call to force ending off the sums, so we force the matter here
                foreach (KeyValuePair<int, StatisticsCacheItem> pair in statsCache)
                {
                    if (pair.Value.OngoingHighAlarm.HasValue)
                    {
                        pair.Value.OverAlarms.Add(new StatisticsCacheItem.Alarms
                            { alarmEnded = pair.Value.LastItemProcessed, alarmStarted = pair.Value.OngoingHighAlarm.Value });
                        pair.Value.OngoingHighAlarm = null;
                        pair.Value.InHighAlarm = false;
                    }
                    if (pair.Value.OngoingLowAlarm.HasValue)
                    {
                        pair.Value.UnderAlarms.Add(new StatisticsCacheItem.Alarms
                            { alarmEnded = pair.Value.LastItemProcessed, alarmStarted = pair.Value.OngoingLowAlarm.Value });
                        pair.Value.OngoingLowAlarm = null;
                        pair.Value.InLowAlarm = false;
                    }
                }
            }

            // Notifies every bound summary property after the pass, then re-subscribes the grid
            // rows so that entries added in this pass raise row updates.
            OnPropertyChanged("LogStartedAt");
            OnPropertyChanged("LogEndedAt");
            OnPropertyChanged("LogTitle");
            OnPropertyChanged("LogDuration");
            OnPropertyChanged("SampleInterval");
            OnPropertyChanged("NumberOfSamples");
            OnPropertyChanged("MaxValue");
            OnPropertyChanged("MinValue");
            OnPropertyChanged("AvgValue");
            OnPropertyChanged("HighAlarmValue");
            OnPropertyChanged("OverAlarmsFound");
            OnPropertyChanged("NoOverAlarms");
            OnPropertyChanged("LowAlarmLevel");
            OnPropertyChanged("UnderAlarmFound");
            OnPropertyChanged("NoUnderAlarms");
            OnPropertyChanged("OverAlarmsText");
            OnPropertyChanged("UnderAlarmsText");
            OnPropertyChanged("AlarmForegroundColour");
            foreach(SummaryDisplayObject d in oc)
            {
                d.SubscribeForEvents();
            }
            // Blocks the worker until the tab visibility is updated on the UI thread.
            tabControl1.Dispatcher.Invoke(UpdateSummaryTab);
        }

        /// <summary>
        /// Raises change notifications for this control's own bound properties.
        /// </summary>
        private void OnPropertyChanged(string p)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(p));
        }

        /// <summary>
        /// Chooses the visible tabs: the multi-log tab only for a multi-log document, and the
        /// single-logger or per-probe summary depending on whether all serials match. If nothing is
        /// selected, or the selected tab is now hidden, the matching summary tab is selected.
        /// </summary>
        private void UpdateSummaryTab()
        {
            if(IsMultiLog)
            {
                dataSummaryTab.Visibility = IsSingleLogger ? Visibility.Visible : Visibility.Collapsed;
                DataSummary2Tab.Visibility = IsSingleLogger ? Visibility.Collapsed : Visibility.Visible;
                MultilogSummaryTab.Visibility = Visibility.Visible;
            }
            else
            {
                MultilogSummaryTab.Visibility = Visibility.Collapsed;
                dataSummaryTab.Visibility = IsSingleLogger ? Visibility.Visible : Visibility.Collapsed;
                DataSummary2Tab.Visibility = IsSingleLogger ? Visibility.Collapsed : Visibility.Visible;
            }

            if(tabControl1.SelectedItem==null)
            {
                tabControl1.SelectedItem = IsSingleLogger ? dataSummaryTab : DataSummary2Tab;
            }
            else
            {
                if (((TabItem)tabControl1.SelectedItem).Visibility != Visibility.Visible)
                {
                    // hidden the selected tab, pick another
                    tabControl1.SelectedItem = IsSingleLogger ? dataSummaryTab : DataSummary2Tab;
                }
            }

        }

        #region IDisposable implementation
        /// <summary>
        /// Raised by OnPropertyChanged for the control's bound properties.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Runs the cleanup and skips finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Saves the settings and asks the worker to cancel, which it notices only at its single
        /// check point. It then unhooks every worker, document and Loaded/Unloaded handler this
        /// control attached.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                theDocument.SetAddInSettings(SpecialGuids.LogAdditionalInformation, information.Serialize());
                _backgroundWorker.CancelAsync();
                _backgroundWorker.ProgressChanged -= BackgroundWorker_ProgressChanged;
                _backgroundWorker.DoWork -= BackgroundWorker_DoWork;
                theDocument.ProbeUpdated -= TheDocument_ProbeUpdated;
                theDocument.ReloadDataViewer -= TheDocument_ReloadDataViewer;
                theDocument.NewReadingOccured -= TheDocument_NewReadingOccured;
                theDocument.UpdateDisplayFormat -= TheDocument_UpdateDisplayFormat;
                Unloaded -= DataSummaryControl_Unloaded;
                Loaded -= DataSummaryControl_Reattach;
            }

            // no unmanaged resources to release otherwise they'd go here.
        }
        #endregion
        #region delegates
        /// <summary>
        /// Callback the owner supplies to receive the control id and new title.
        /// </summary>
        public delegate void RequestFormTitleUpdatingDelegate(Guid controlID, string title);
        #endregion

        /// <summary>
        /// Clears any selection straight away, so rows in the summary grid cannot stay selected.
        /// </summary>
        private void ItemsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            e.Handled = true;
            itemsGrid.SelectedItem = null;
        }
    }
}
