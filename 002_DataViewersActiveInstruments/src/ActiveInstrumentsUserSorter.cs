/*
 * Orders rows of the active-instrument list for a list view. SetSortColumn records the chosen
 * column name and flips between ascending and descending when the same name is chosen twice; the
 * comparer then uses SortColumn and SortOrder for every pair. Both Compare overloads lead to the
 * typed one, which places disconnected rows below connected ones, then asks doCompare for a
 * column-specific order and negates it for descending. doCompare reads probe data from each row's
 * Tag and falls back to the row text when that data is missing.
 */
namespace DataViewers.ActiveInstruments
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using TORLANOR.ThermaDataStudio.CommonInterfaces4;

    using MSDataViewer.AddInViews;

    /// <summary>
    /// Class for sorting active instrument rows in device and sensor list.
    /// </summary>
    internal class ActiveInstrumentsUserSorter : IComparer, IComparer<ActiveInstrumentListViewItem>
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveInstrumentsUserSorter"/> class.
        /// </summary>
        public ActiveInstrumentsUserSorter()
        {
            // The defaults are ascending order and an empty column. An empty column matches no
            // case in doCompare, so rows sort by serial number until SetSortColumn is called, and
            // that first call never toggles the order.
            this.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            this.SortColumn = string.Empty;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets SortOrder
        /// </summary>
        public System.Windows.Forms.SortOrder SortOrder { get; set; }

        /// <summary>
        /// Gets or sets SortColumn
        /// </summary>
        public string SortColumn { get; set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Compare method
        /// </summary>
        /// <param name="x">Left handside object</param>
        /// <param name="y">Right handside object</param>
        /// <returns>Result of comparison of two objects</returns>
        public int Compare(object x, object y)
        {
            // A null argument and an object of another type both become null here, so either case
            // raises ArgumentNullException.
            var first = x as ActiveInstrumentListViewItem;
            var second = y as ActiveInstrumentListViewItem;

            if (first == null)
            {
                throw new ArgumentNullException("x");
            }

            if (second == null)
            {
                throw new ArgumentNullException("y");
            }

            return this.Compare(first, second);
        }

        /// <summary>
        /// Compare method
        /// </summary>
        /// <param name="x">Left handside object</param>
        /// <param name="y">Right handside object</param>
        /// <returns>Result of comparison of two objects</returns>
        public int Compare(ActiveInstrumentListViewItem x, ActiveInstrumentListViewItem y)
        {
            // disconnected items go to the bottom whatever the sort order
            if (x.IsDisconnected && !y.IsDisconnected)
            {
                // Disconnected rows are settled before the descending negation below, so they stay
                // at the bottom in both orders. When both rows are disconnected, neither check
                // applies and they are ordered like connected rows.
                return 1; 
            }

            if (y.IsDisconnected && !x.IsDisconnected)
            {
                return -1;
            }

            int compareResult = this.doCompare(x, y);

            // Descending is a plain sign flip of doCompare's result. Any other SortOrder value,
            // including None, keeps the ascending result.
            if (this.SortOrder == System.Windows.Forms.SortOrder.Descending)
            {
                return -1 * compareResult; 
            }

            return compareResult;
        }

        #endregion

        /// <summary>
        /// Do the comparison.
        /// </summary>
        /// <param name="x">First ActiveInstrumentListViewItem.</param>
        /// <param name="y">Second ActiveInstrumentListViewItem</param>
        /// <returns> Resulting int. </returns>
        private int doCompare(ActiveInstrumentListViewItem x, ActiveInstrumentListViewItem y)
        {
            // The IProbeInformation4 casts may be null even when the base casts succeed, so every
            // case that uses probeX2 or probeY2 checks them first.
            var probeX = x.Tag as IProbeInformation;
            var probeY = y.Tag as IProbeInformation;
            var probeX2 = x.Tag as IProbeInformation4;
            var probeY2 = y.Tag as IProbeInformation4;

            // Rows whose Tag carries no probe data are ordered by their displayed text, whatever
            // the column.
            if (probeX == null || probeY == null)
            {
                return string.CompareOrdinal(x.Text, y.Text);
            }

            // Each case maps a column name to the probe field it compares. Names not listed here,
            // including the empty default, fall through to the serial-number comparison at the
            // end.
            string colTag = this.SortColumn;
            switch (colTag)
            {
                case "HighLimitHeader":
                    return probeX.HighLimit.CompareTo(probeY.HighLimit);
                case "LowLimitHeader":
                    return probeX.LowLimit.CompareTo(probeY.LowLimit);
                case "sensorNameHeader":
                    return string.CompareOrdinal(x.Text, y.Text);
                case "serialNumberHeader":
                    return string.CompareOrdinal(probeX.SerialNumber, probeY.SerialNumber);
                case "ReadingHeader":
                    return probeX.LastReading.CompareTo(probeY.LastReading);
                case "LastUpdatedHeader":
                    return probeX.LastReadingTime.CompareTo(probeY.LastReadingTime);
                case "NextUpdateInHeader":
                    // Without IProbeInformation4 data on both rows there is no next-due time to
                    // compare, so the text decides.
                    if (probeX2 == null || probeY2 == null)
                    {
                        return string.CompareOrdinal(x.Text, y.Text);
                    }

                    if (probeX2.NextUpdateDue == null || probeY2.NextUpdateDue == null || probeX2.TransmissionInterval == null || probeY2.TransmissionInterval == null)
                    {
                        // When only one row has a next-due value, that row sorts after the other;
                        // when neither has it, the text decides.
                        if (probeX2.NextUpdateDue != null)
                        {
                            return 1;
                        }

                        if (probeY2.NextUpdateDue != null)
                        {
                            return -1;
                        }

                        return string.CompareOrdinal(x.Text, y.Text);
                    }

                    // Rows whose serial numbers share the same part before the first colon are
                    // ordered by whether x's serial contains ":1", which places x after y.
                    if (string.CompareOrdinal(probeX.SerialNumber.Substring(0, probeX.SerialNumber.IndexOf(":", StringComparison.OrdinalIgnoreCase)), probeY.SerialNumber.Substring(0, probeY.SerialNumber.IndexOf(":", StringComparison.OrdinalIgnoreCase))) == 0)
                    {
                        return probeX.SerialNumber.Contains(":1") ? 1 : -1;
                    }

                    // A reading time before the year 2000 puts that row after the other, before
                    // any time arithmetic is done.
                    if (probeX.LastReadingTime.Year < 2000)
                    {
                        return 1;
                    }

                    if (probeY.LastReadingTime.Year < 2000)
                    {
                        return -1;
                    }

                    // time left until the next transmission
                    var now = DateTime.Now;
                    // Time left is the last reading time plus the transmission interval, minus
                    // now. A negative value means the transmission is overdue.
                    var nextAx = probeX.LastReadingTime + probeX2.TransmissionInterval.Value - now;
                    var nextBy = probeY.LastReadingTime + probeY2.TransmissionInterval.Value - now;
                    
                    // move overdue times of less than a day forward by whole transmission intervals
                    if (nextAx < TimeSpan.Zero && nextAx > TimeSpan.FromDays(-1))
                    {
                        // Example: an interval of 10 minutes and a last reading 25 minutes ago
                        // give -15 minutes; two additions give +5 minutes, the time to the next
                        // expected slot. A row overdue by a day or more stays negative and so
                        // sorts first in ascending order.
                        while (nextAx < TimeSpan.Zero)
                        {
                            nextAx += probeX2.TransmissionInterval.Value;
                        }
                    }

                    if (nextBy < TimeSpan.Zero && nextBy > TimeSpan.FromDays(-1))
                    {
                        while (nextBy < TimeSpan.Zero)
                        {
                            nextBy += probeY2.TransmissionInterval.Value;
                        }
                    }

                    return nextAx.CompareTo(nextBy);
                case "AccessHeader":
                    // Missing IProbeInformation4 data or an empty Access string on either row
                    // falls back to the text order.
                    if (probeX2 == null || probeY2 == null || string.IsNullOrEmpty(probeX2.Access) || string.IsNullOrEmpty(probeY2.Access))
                    {
                        return string.CompareOrdinal(x.Text, y.Text);
                    }

                    return string.CompareOrdinal(probeX2.Access, probeY2.Access);
                case "AutoArchiving":
                    if (probeX2 == null || probeY2 == null || probeX2.IsAutoArchiving == null || probeY2.IsAutoArchiving == null)
                    {
                        return string.CompareOrdinal(x.Text, y.Text);
                    }

                    // Booleans compare false before true, so non-archiving rows come first in
                    // ascending order.
                    return probeX2.IsAutoArchiving.Value.CompareTo(probeY2.IsAutoArchiving.Value);
                case "BatteryLevelHeader":
                    // A missing battery level on either row falls back to the text order; the same
                    // rule holds for signal strength below.
                    if (probeX.BatteryLevel == null || probeY.BatteryLevel == null)
                    {
                        return string.CompareOrdinal(x.Text, y.Text);
                    }

                    return probeX.BatteryLevel.Value.CompareTo(probeY.BatteryLevel);
                case "SignalStrengthHeader":
                    if (probeX.SignalStrength == null || probeY.SignalStrength == null)
                    {
                        return string.CompareOrdinal(x.Text, y.Text);
                    }

                    return probeX.SignalStrength.Value.CompareTo(probeY.SignalStrength);
                case "InstrumentNameHeader":
                    if (probeX2 ==  null || probeY2 == null)
                    {
                        return string.CompareOrdinal(x.Text, y.Text);    
                    }

                    return string.CompareOrdinal(probeX2.InstrumentName, probeY2.InstrumentName);
                case "measurementIntervalHeader":
                    if (probeX2 == null || probeY2 == null || probeX2.MeasurementInterval == null || probeY2.MeasurementInterval == null)
                    {
                        return string.CompareOrdinal(x.Text, y.Text);
                    }

                    return probeX2.MeasurementInterval.Value.CompareTo(probeY2.MeasurementInterval.Value);
                case "TransmissionIntervalHeader":
                    if (probeX2 == null || probeY2 == null || probeX2.TransmissionInterval == null || probeY2.TransmissionInterval == null)
                    {
                        return string.CompareOrdinal(x.Text, y.Text);
                    }

                    return probeX2.TransmissionInterval.Value.CompareTo(probeY2.TransmissionInterval.Value);
            }

            // This is the fallback for any column name not handled above.
            return string.CompareOrdinal(probeX.SerialNumber, probeY.SerialNumber);
        }

        /// <summary>
        /// Sets which column should be sorted on.
        /// </summary>
        /// <param name="name">column Name</param>
        internal void SetSortColumn(string name)
        {
            // Null and empty names are both rejected.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            // toggle the sort order if this column has already been selected for sorting.
            if (string.CompareOrdinal(this.SortColumn, name) == 0)
            {
                // Example: with SortColumn "ReadingHeader" and ascending order,
                // SetSortColumn("ReadingHeader") gives descending. A following
                // SetSortColumn("LowLimitHeader") keeps descending, because choosing a new column
                // does not reset the order.
                this.SortOrder = this.SortOrder == System.Windows.Forms.SortOrder.Ascending ? System.Windows.Forms.SortOrder.Descending : System.Windows.Forms.SortOrder.Ascending;
            }

            this.SortColumn = name;
        }
    }
}
