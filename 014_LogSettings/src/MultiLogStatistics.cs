using static LogSettings.DataSummaryControl;
using MSDataViewer.AddInViews;
using MSDataViewer.Annotations;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Text;

namespace LogSettings
{
    /// <summary>
    /// Represents the statistics of multiple logs from a data logger
    /// </summary>
    public class MultiLogStatistics : INotifyPropertyChanged
    {
        #region internal stuff
        /// <summary>
        /// the log we're going to get the summary for
        /// </summary>
        private KeyValuePair<int, Tuple<DateTime, DateTime>> log;

        /// <summary>
        /// has basic information about the log (read from the old InformationFile.xml)
        /// </summary>
        private readonly TORLANOR.ThermaDataStudio.LogAdditionalInformation3 information;

        /// <summary>
        /// the format of the log
        /// </summary>
        private readonly IMSReadingFormat theFormat;

        /// <summary>
        /// Keep the summary statistics cached so we don't need to keep reprocessing the data
        /// </summary>
        private readonly ConcurrentDictionary<int, StatisticsCacheItem> statsCache = new ConcurrentDictionary<int, StatisticsCacheItem>();
        #endregion

        #region properties

        /// <summary>
        /// Gets the alarm summary title.
        /// </summary>
        /// <value>
        /// The alarm summary title.
        /// </value>
        public string AlarmSummaryTitle
        {
            get
            {
                return "Alarm Summary - Log " + log.Key.ToString();
            }
        }

        /// <summary>
        /// Gets the log summary title.
        /// </summary>
        /// <value>
        /// The log summary title.
        /// </value>
        public string LogSummaryTitle
        {
            get
            {
                return "Log Summary - Log " + log.Key.ToString();
            }
        }

        /// <summary>
        /// Gets the entry to show in index.
        /// </summary>
        /// <value>
        /// The entry to show in index.
        /// </value>
        public string EntryToShowInIndex
        {
            get
            {
                return log.Key.ToString();
            }
        }

        /// <summary>
        /// returns the first time in the log
        /// </summary>
        /// <value>
        /// The log started at.
        /// </value>
        public DateTime LogStartedAt
        {
            get { return log.Value.Item1; }
        }

        /// <summary>
        /// returns the final time in the log file
        /// </summary>
        /// <value>
        /// The log ended at.
        /// </value>
        public DateTime LogEndedAt
        {
            get { return log.Value.Item2; }
        }


        /// <summary>
        /// returns LogEndedAt - LogStartedAt
        /// </summary>
        /// <value>
        /// The duration of the log.
        /// </value>
        public TimeSpan LogDuration
        {
            get { return log.Value.Item2 - log.Value.Item1; }
        }


        /// <summary>
        /// returns the difference between two samples.  This may not be constant
        /// but we only show the average
        /// </summary>
        /// <value>
        /// The sample interval.
        /// </value>
        public TimeSpan SampleInterval
        {
            get
            {
                if (information != null)
                {
                    return TimeSpan.FromSeconds(information.RecordingIntervalInSeconds);
                }
                else
                {
                    // Without log information, one minute is assumed as the interval.
                    return TimeSpan.FromMinutes(1.0);
                }
            }
        }


        /// <summary>
        /// returns the duration divided by the sample interval
        /// </summary>
        /// <value>
        /// The number of samples.
        /// </value>
        public int NumberOfSamples
        {
            // The result is truncated toward zero. Example: a 2 hour log at 60 seconds gives 7200
            // / 60 = 120. A 90 second log gives 1.
            get { return (int)(LogDuration.TotalSeconds / SampleInterval.TotalSeconds); }
        }

        /// <summary>
        /// returns the max value measured by any probe during the log
        /// </summary>
        /// <value>
        /// The maximum value.
        /// </value>
        public string MaxValue
        {
            get
            {
                // Each string property gives one entry per cached probe, each followed by a tab,
                // so an empty cache gives an empty string.
                StringBuilder listOfMax = new StringBuilder();
                foreach (KeyValuePair<int, StatisticsCacheItem> cacheItem in statsCache)
                {
                    // A probe with no valid readings keeps Maximum at decimal.MinValue, so it
                    // shows N/A. The value is shown only when Maximum is above -50 and Minimum is
                    // above -150.
                    if (cacheItem.Value.Maximum > (decimal)-50.0 && cacheItem.Value.Minimum > (decimal)-150.0)
                    {
                        listOfMax.Append(theFormat.FormatForDisplay(cacheItem.Value.ProbeID, cacheItem.Value.Maximum, true));
                    }
                    else
                    {
                        listOfMax.Append("N/A");
                    }
                    listOfMax.Append('\t');
                }
                return listOfMax.ToString();
            }
        }

        /// <summary>
        /// returns the min value measured by any probe during the log
        /// </summary>
        /// <value>
        /// The minimum value.
        /// </value>
        public string MinValue
        {
            get
            {
                StringBuilder listOfMin = new StringBuilder();
                foreach (KeyValuePair<int, StatisticsCacheItem> cacheItem in statsCache)
                {
                    // Same test as MaxValue, so both columns show N/A for the same probes.
                    if (cacheItem.Value.Maximum > (decimal)-50.0 && cacheItem.Value.Minimum > (decimal)-150.0)
                    {
                        listOfMin.Append(theFormat.FormatForDisplay(cacheItem.Value.ProbeID, cacheItem.Value.Minimum, true));
                    }
                    else
                    {
                        listOfMin.Append("N/A");
                    }
                    listOfMin.Append('\t');
                }
                return listOfMin.ToString();
            }
        }

        /// <summary>
        /// returns the average value measured by any probe during the log
        /// </summary>
        /// <value>
        /// The average value.
        /// </value>
        public string AvgValue
        {
            get
            {
                StringBuilder listOfAvg = new StringBuilder();
                foreach (KeyValuePair<int, StatisticsCacheItem> cacheItem in statsCache)
                {
                    // Shows N/A when there are no items, the sum is exactly zero, or the maximum
                    // is outside -40.5 to 125.5. Otherwise it shows Sum / NoItems. Example: a sum
                    // of 1234.5 over 10 items gives 123.45.
                    if (cacheItem.Value.NoItems == 0)
                    {
                        listOfAvg.Append("N/A");
                    }
                    else
                        if (cacheItem.Value.Sum == decimal.Zero)
                        {
                            listOfAvg.Append("N/A");
                        }
                        else
                            if (cacheItem.Value.Maximum > (decimal)125.5 || cacheItem.Value.Maximum < (decimal)-40.5)
                            {
                                listOfAvg.Append("N/A");
                            }
                            else
                            {
                                listOfAvg.Append(theFormat.FormatForDisplay(cacheItem.Value.ProbeID, cacheItem.Value.Sum / cacheItem.Value.NoItems, true));
                            }
                    listOfAvg.Append('\t');
                }
                return listOfAvg.ToString();
            }
        }

        /// <summary>
        /// returns a list of the upper alarm values
        /// </summary>
        /// <value>
        /// The high alarm value.
        /// </value>
        public string HighAlarmValue
        {
            get
            {
                StringBuilder listOfHighAlarmValues = new StringBuilder();
                foreach (KeyValuePair<int, StatisticsCacheItem> cacheItem in statsCache)
                {
                    // Limits below -5000, including the -5555.5 set for disabled alarms, show as
                    // "Disabled".
                    listOfHighAlarmValues.Append(cacheItem.Value.HighLimit < new decimal(-5000) ? "Disabled" : theFormat.FormatForDisplay(cacheItem.Value.ProbeID,cacheItem.Value.HighLimit, true));
                    listOfHighAlarmValues.Append('\t');
                }
                return listOfHighAlarmValues.ToString();
            }
        }

        /// <summary>
        /// returns telling if any over alarms were detected
        /// </summary>
        /// <value>
        /// The over alarms found.
        /// </value>
        public string OverAlarmsFound
        {
            get
            {
                StringBuilder listOfOverAlarms = new StringBuilder();
                foreach (KeyValuePair<int, StatisticsCacheItem> cacheItem in statsCache)
                {
                    // An alarm still open at the end of the log counts as Yes even though it was
                    // never closed.
                    if (cacheItem.Value.OverAlarms.Count > 0 || cacheItem.Value.OngoingHighAlarm != null)
                    {
                        listOfOverAlarms.Append("Yes");
                    }
                    else
                    {
                        listOfOverAlarms.Append("No");
                    }
                    listOfOverAlarms.Append('\t');
                }
                return listOfOverAlarms.ToString();
            }
        }

        /// <summary>
        /// returns the number of over alarms
        /// </summary>
        /// <value>
        /// The no over alarms.
        /// </value>
        public string NoOverAlarms
        {
            get
            {
                StringBuilder listOfOverAlarms = new StringBuilder();
                foreach (KeyValuePair<int, StatisticsCacheItem> cacheItem in statsCache)
                {
                    int noAlarms = cacheItem.Value.OverAlarms.Count;
                    // An alarm still open at the end of the log adds one to the count of closed
                    // alarms.
                    if (cacheItem.Value.OngoingHighAlarm != null)
                    {
                        noAlarms++;
                    }
                    listOfOverAlarms.Append(noAlarms);
                    listOfOverAlarms.Append('\t');
                }
                return listOfOverAlarms.ToString();
            }
        }


        /// <summary>
        /// returns the lower alarm threshold values
        /// </summary>
        /// <value>
        /// The low alarm level.
        /// </value>
        public string LowAlarmLevel
        {
            get
            {
                StringBuilder listOfLowAlarmValues = new StringBuilder();
                foreach (KeyValuePair<int, StatisticsCacheItem> cacheItem in statsCache)
                {
                    listOfLowAlarmValues.Append(cacheItem.Value.LowLimit < new decimal(-5000) ? "Disabled" : theFormat.FormatForDisplay(cacheItem.Value.ProbeID, cacheItem.Value.LowLimit, true));
                    listOfLowAlarmValues.Append('\t');
                }
                return listOfLowAlarmValues.ToString();
            }
        }

        /// <summary>
        /// returns if any under alarms were found during the log
        /// </summary>
        /// <value>
        /// The under alarm found.
        /// </value>
        public string UnderAlarmFound
        {
            get
            {
                StringBuilder listOfOverAlarms = new StringBuilder();
                foreach (KeyValuePair<int, StatisticsCacheItem> cacheItem in statsCache)
                {
                    if (cacheItem.Value.UnderAlarms.Count > 0 || cacheItem.Value.OngoingLowAlarm != null)
                    {
                        listOfOverAlarms.Append("Yes");
                    }
                    else
                    {
                        listOfOverAlarms.Append("No");
                    }
                    listOfOverAlarms.Append('\t');
                }
                return listOfOverAlarms.ToString();
            }
        }

        /// <summary>
        /// returns the number of under alarms
        /// </summary>
        /// <value>
        /// The no under alarms.
        /// </value>
        public string NoUnderAlarms
        {
            get
            {
                StringBuilder listOfOverAlarms = new StringBuilder();
                foreach (KeyValuePair<int, StatisticsCacheItem> cacheItem in statsCache)
                {
                    int noAlarms = cacheItem.Value.UnderAlarms.Count;
                    if (cacheItem.Value.OngoingLowAlarm != null)
                    {
                        noAlarms++;
                    }
                    listOfOverAlarms.Append(noAlarms);
                    listOfOverAlarms.Append('\t');
                }
                return listOfOverAlarms.ToString();
            }
        }
        #endregion

        #region constructor
        /// <summary>
        /// populate the properties based on the log being given
        /// </summary>
        /// <param name="log">the log to show the summary for</param>
        /// <param name="listOfProbes">the probes that logged the data</param>
        /// <param name="information">has basic information about the log (read from the old InformationFile.xml)</param>
        /// <param name="getRowsBetween">function to get read shared from the data logger</param>
        /// <param name="theFormat">the format of the log</param>
        public MultiLogStatistics(KeyValuePair<int, Tuple<DateTime, DateTime>> log, IList<IProbeInformation> listOfProbes, TORLANOR.ThermaDataStudio.LogAdditionalInformation3 information, Func<DateTime, DateTime, int, IList<IMSReading>> getRowsBetween, IMSReadingFormat theFormat)
        {
            this.log = log;
            this.information = information;
            this.theFormat = theFormat;

            foreach (IProbeInformation probe in listOfProbes)
            {
                // Only displayable probe types get a cache entry. Other probes are then skipped in
                // the reading loop by the ContainsKey check.
                if (((ProbeTypeClass)probe.ProbeTypeClass).IsDisplayable())
                {
                    bool highDisabled = false;
                    bool lowDisabled = false;

                    // AlarmDisabled sets both directions, and the per-direction flags are applied
                    // afterwards to override it. Example: AlarmDisabled true with
                    // HighAlarmDisabled false leaves high enabled and low disabled.
                    if (information?.AlarmDisabled != null && (information.AlarmDisabled.TryGetValue(probe.iProbeID, out bool flag) == true))
                    {
                        highDisabled = flag;
                        lowDisabled = flag;
                    }
                    if (information?.HighAlarmDisabled != null && (information.HighAlarmDisabled.TryGetValue(probe.iProbeID, out bool valueH) == true))
                    {
                        highDisabled = valueH;
                    }
                    if (information?.LowAlarmDisabled != null && (information.LowAlarmDisabled.TryGetValue(probe.iProbeID, out bool valueL) == true))
                    {
                        lowDisabled = valueL;
                    }

                    // The disabled sentinel is new decimal(55555, 0, 0, true, 1), which is -5555.5
                    // (55555 with one decimal place, negative). It sits below the -5000 cut-off
                    // that the alarm checks and the HighAlarmValue and LowAlarmLevel properties
                    // test. TryAdd keeps the first entry for a repeated probe ID, so later probes
                    // with that ID and their limits are ignored.
                    statsCache.TryAdd(probe.iProbeID, new StatisticsCacheItem(probe.iProbeID, probe.Name, theFormat, probe.SerialNumber) { Maximum = decimal.MinValue, //this is an impossibly low number so it will get overwritten
                                Minimum = decimal.MaxValue, //this is an impossibly high number so it will get overwritten
                                NoItems = 0, OverAlarms = new List<StatisticsCacheItem.Alarms>(), UnderAlarms = new List<StatisticsCacheItem.Alarms>(),
                        Sum = decimal.Zero, HighLimit = highDisabled == true ? (new decimal(55555, 0, 0, true, 1)) : probe.HighLimit, LowLimit = lowDisabled == true ? (new decimal(55555, 0, 0, true, 1)) : probe.LowLimit }
                        );
                }
            }

            //now run the datareader and get statistics
            IList<IProbeInformation> pis = listOfProbes;
            foreach (KeyValuePair<int, StatisticsCacheItem> cacheItem in statsCache)
            {
                // Rows are fetched per probe ID over the whole log window from start to end.
                IList<IMSReading> rows = getRowsBetween(log.Value.Item1, log.Value.Item2, cacheItem.Key );
                //now start going through the rows to get the statistics
                foreach (IMSReading row in rows)
                {
                    DateTime time = row.Time;
                    DateTime highLogTime = DateTime.MinValue;
                    //read I know there are several for the same time (actually n times)
                    foreach (IProbeInformation probe in pis)
                    {
                        if (statsCache.ContainsKey(probe.iProbeID))
                        {
                            // A row with no reading is skipped without moving LastItemProcessed.
                            Nullable<decimal> possibleValue = row.Reading;
                            if (possibleValue.HasValue)
                            {
                                decimal value2 = possibleValue.Value;
                                // Only rows later than the last processed time are used. Equal or
                                // earlier timestamps are skipped, so a row seen again on a later
                                // pass of the probe loop is not counted twice. Example: rows at
                                // 10:00, 10:00 and 10:01 give two items, not three.
                                if (time > cacheItem.Value.LastItemProcessed) //only if this is true do need to calculate the values
                                {
                                    if (time > highLogTime)
                                    {
                                        highLogTime = time;
                                    }
                                    if (value2 > (decimal)-205.0 && value2 < (decimal)1377.0)
                                    {
                                        cacheItem.Value.NoItems += 1;
                                        //find max, mind and mean
                                        if (value2 > cacheItem.Value.Maximum)
                                        {
                                            cacheItem.Value.Maximum = value2;
                                        }
                                        if (value2 < cacheItem.Value.Minimum)
                                        {
                                            cacheItem.Value.Minimum = value2;
                                        }

                                        cacheItem.Value.Sum += value2;

                                        //alarm checking done here
                                        bool HighLimitPresent = cacheItem.Value.HighLimit > new decimal(-5000);
                                        // The low limit is checked first, so a value meeting both
                                        // limits is treated as low. A value equal to the low limit
                                        // counts as low (<=), and one equal to the high limit
                                        // counts as high (>=).
                                        if (cacheItem.Value.LowLimit > new decimal(-5000) && value2 <= cacheItem.Value.LowLimit)
                                        {
                                            //in low alarm
                                            if (cacheItem.Value.InLowAlarm == false)
                                            {
                                                //we were not already in alarm
                                                if (cacheItem.Value.InHighAlarm == true)//if this occurs in a profiled plot the initial zero points are lower than the low
                                                //threshold and do not reset the alarm this sets the alarm type to under only once
                                                //it needs to be sent to analysis so this will not break analysis
                                                {
                                                    // interval is the gap between the previous processed
                                                    // reading and this one, not the length of the alarm.
                                                    // Example: previous reading 10:05 and this one 10:06
                                                    // give one minute.
                                                    MultiLogStatistics.GenerateOverAlarm(cacheItem.Value, cacheItem.Value.LastItemProcessed, time - cacheItem.Value.LastItemProcessed);
                                                    cacheItem.Value.InHighAlarm = false;
                                                }
                                                // AlarmStartedAt must be set after the closing alarm
                                                // is generated. GenerateOverAlarm reads
                                                // AlarmStartedAt as the start of the alarm it
                                                // records, so swapping the order would record the
                                                // new start instead.
                                                cacheItem.Value.AlarmStartedAt = time;
                                                cacheItem.Value.InLowAlarm = true;
                                            }
                                            else
                                            {
                                                //we were already in alarm so nothing to do
                                            }
                                        }
                                        else if (HighLimitPresent)
                                        {
                                            if (value2 >= cacheItem.Value.HighLimit)
                                            {
                                                //in high alarm
                                                if (cacheItem.Value.InHighAlarm == false)
                                                {
                                                    //we were not already in alarm
                                                    if (cacheItem.Value.InLowAlarm == true)//if this occurs in a profiled plot the initial zero points are lower than the low
                                                    //threshold and do not reset the alarm this sets the alarm type to under only once
                                                    //it needs to be sent to analysis so this will not break analysis
                                                    {
                                                        // The under alarm is closed before AlarmStartedAt is
                                                        // overwritten just below, for the same reason as in
                                                        // the low branch.
                                                        MultiLogStatistics.GenerateUnderAlarm(cacheItem.Value, cacheItem.Value.LastItemProcessed, time - cacheItem.Value.LastItemProcessed);
                                                        cacheItem.Value.InLowAlarm = false;
                                                    }
                                                    cacheItem.Value.InHighAlarm = true;
                                                    cacheItem.Value.AlarmStartedAt = time;
                                                }
                                                else
                                                {
                                                    //was already in an alarm so nothing to do
                                                }
                                            }
                                            else
                                            {
                                                //not in any alarm
                                                if (cacheItem.Value.InHighAlarm == true)
                                                {
                                                    MultiLogStatistics.GenerateOverAlarm(cacheItem.Value, cacheItem.Value.LastItemProcessed, time - cacheItem.Value.LastItemProcessed);
                                                    cacheItem.Value.InHighAlarm = false;
                                                }

                                                if (cacheItem.Value.InLowAlarm == true)
                                                {
                                                    MultiLogStatistics.GenerateUnderAlarm(cacheItem.Value, cacheItem.Value.LastItemProcessed, time - cacheItem.Value.LastItemProcessed);
                                                    cacheItem.Value.InLowAlarm = false;
                                                }
                                            }
                                        }
                                        else if (cacheItem.Value.InLowAlarm==true)
                                        {
                                            MultiLogStatistics.GenerateUnderAlarm(cacheItem.Value, cacheItem.Value.LastItemProcessed, time - cacheItem.Value.LastItemProcessed);
                                            cacheItem.Value.InLowAlarm = false;
                                        }
                                    }

                                    // highLogTime equals this row's time here, because this block
                                    // runs only when time is later than LastItemProcessed.
                                    cacheItem.Value.LastItemProcessed = highLogTime;
                                    // After the last row, a non-null Ongoing value means that
                                    // alarm was still open when the log ended, and it holds the
                                    // alarm's start time.
                                    if (cacheItem.Value.InHighAlarm)
                                    {
                                        cacheItem.Value.OngoingHighAlarm = cacheItem.Value.AlarmStartedAt;
                                        cacheItem.Value.OngoingLowAlarm = null;
                                    }
                                    else if (cacheItem.Value.InLowAlarm)
                                    {
                                        cacheItem.Value.OngoingHighAlarm = null;
                                        cacheItem.Value.OngoingLowAlarm = cacheItem.Value.AlarmStartedAt;
                                    }
                                    else
                                    {
                                        cacheItem.Value.OngoingLowAlarm = null;
                                        cacheItem.Value.OngoingHighAlarm = null;
                                    }
                                    // The colour turns red once any probe has a closed alarm or
                                    // is still in alarm, and stays black otherwise. No handler can be
                                    // attached during construction, so these assignments raise no
                                    // events yet.
                                    if (cacheItem.Value.OverAlarms.Count > 0 || cacheItem.Value.UnderAlarms.Count > 0 || cacheItem.Value.InHighAlarm || cacheItem.Value.InLowAlarm)
                                    {
                                        AlarmForegroundColour = Color.Red;
                                    }
                                    else if (AlarmForegroundColour != Color.Red)
                                    {
                                        AlarmForegroundColour = Color.Black;
                                    }

                                    statsCache[cacheItem.Key] = cacheItem.Value;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Generates the over alarm.
        /// </summary>
        /// <param name="cache">The cache.</param>
        /// <param name="time">The time.</param>
        /// <param name="interval">The interval.</param>
        internal static void GenerateOverAlarm(StatisticsCacheItem cache, DateTime time, TimeSpan interval)
        {
            // alarmStarted comes from cache.AlarmStartedAt, so callers must call this before they
            // move AlarmStartedAt to the next alarm. alarmEnded is the time passed in, which
            // callers give as the last processed reading before the change.
            cache.OverAlarms.Add(new StatisticsCacheItem.Alarms{ alarmEnded = time,alarmStarted=cache.AlarmStartedAt, interval = interval });
        }

        /// <summary>
        /// Generates the under alarm.
        /// </summary>
        /// <param name="cache">The cache.</param>
        /// <param name="time">The time.</param>
        /// <param name="interval">The interval.</param>
        internal static void GenerateUnderAlarm(StatisticsCacheItem cache, DateTime time, TimeSpan interval)
        {
            cache.UnderAlarms.Add(new StatisticsCacheItem.Alarms{ alarmEnded = time, alarmStarted = cache.AlarmStartedAt,interval = interval });
        }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        private Color _AlarmForegroundColour = Color.Black;
        /// <summary>
        /// Raises PropertyChanged named "AlarmForegroundColour" on every set, even when the colour
        /// is unchanged.
        /// </summary>
        public Color AlarmForegroundColour { get { return _AlarmForegroundColour; } set { _AlarmForegroundColour = value; OnPropertyChanged(); } }


        protected void OnPropertyChanged([CallerMemberName]string name = null)
        {
            // With no subscribers nothing is invoked.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }


    }
}
