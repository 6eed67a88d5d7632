/*
 * Serves a data grid with the text, border thickness and background brush of each cell, where
 * display row 0 is the header and later rows map to document rows offset by Position. Reading
 * events only set a dirty flag, and a one-second timer turns them into one refresh, while list,
 * probe and format events refresh at once. When the document's add-in settings hold log info, the
 * constructor finds the first row of each log and builds scrollbar marks for it. Text lookups fill
 * a per-display-row cache that colour lookups read, so a cell gets limit colours only after its
 * row's text was requested since the last cache clear. Auto-scroll keeps the newest rows in view
 * until a Position set that the code itself did not make turns it off.
 */
using DataViewerPipelineCommon;
using TORLANOR.ThermaDataStudio;
using TORLANOR.ThermaDataStudio.DataWindow;
using MSDataViewer.AddInViews;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using static DataWindowX.RevisedDataWindow2;

namespace DataWindowX
{
	internal class RevisedDataWindowBackingObject : INotifyPropertyChanged, IDisposable
	{
		private int count;

		private IMSReadingFormat format;

		/// <summary>
		/// Index of the document row shown in display row 1; display row n shows document row n +
		/// position - 1.
		/// </summary>
		private int position;

		private int visibleRows;

		private readonly IMSDocument theView;

		private bool autoScroll;

		/// <summary>
		/// Set only while the code moves Position itself, so the Position setter can tell that move
		/// from a user scroll and keep auto-scroll on.
		/// </summary>
		private bool autoScrollingPosition;

		/// <summary>
		/// Keyed by display row, not document row, so it is cleared whenever the position or the
		/// data changes.
		/// </summary>
		readonly private ConcurrentDictionary<int, IDataTableRow> rowCache = new ConcurrentDictionary<int, IDataTableRow>();

		private Timer tt;

		/// <summary>
		/// Log number with its start and end times; null when the settings held no log info.
		/// </summary>
		private IList<KeyValuePair<int, Tuple<DateTime, DateTime>>> listOfLogs;

		/// <summary>
		/// Log number to the document row whose time matched that log's start time.
		/// </summary>
		private ConcurrentDictionary<int, int> listOfLogOffsets;

		/// <summary>
		/// Holds 0 or 1; it is a long so Interlocked can set and clear it across the event and
		/// timer threads.
		/// </summary>
		private long IsDirty;

		private List<DisplayLogStartItem> _scrollMarks;

		#region Timer handling for updates
		private void TimerExpired(object value)
		{
			// if flag was 1, reset that to 0 - signal that a refresh is being done.
			// if the flag wasn't 1, don't do any refresh work (which should be done ONLY when a data change event is received)
			if (Interlocked.Exchange(ref this.IsDirty, 0) == 1) {
				this.OnPropertyChanged("ScrollbarMarks");
				this.OnPropertyChanged("ViewPortSize");
				try {
					this.Count = this.theView.GetNumberOfRows();
				} catch 
				{
					// The flag is already cleared, so no further refresh runs here until another
					// reading event arrives.
					return;
				}
				this.rowCache.Clear();
				this.IndexPropertyChanged();
				if (this.autoScroll) {
					// E.g. 120 rows with 25 visible gives position 95, so display rows 1 to 25
					// show document rows 95 to 119; with fewer rows than fit it clamps to 0.
					int num = this.count - this.visibleRows;
					if (num < 0) {
						num = 0;
					}
					this.autoScrollingPosition = true;
					this.Position = num;
					this.autoScrollingPosition = false;
				}
			}
		}
		#endregion

		#region Internal functions

		/// <summary>
		/// Raises the marks change so a bound scrollbar reads ScrollbarMarks again.
		/// </summary>
		internal void LoadScrollPosition()
		{
			this.OnPropertyChanged("ScrollbarMarks");
		}

		#endregion

		#region Multilog support
		/// <summary>
		/// True only when more than one log is recorded.
		/// </summary>
		public bool IsMultiLog {
			get {
				if (listOfLogs == null) return false;
				return listOfLogs.Count > 1;
			}
		}

		public bool IsMultiLogPresent(int logNo)
		{
			if (listOfLogs == null) return false;
			foreach (var log in listOfLogs) {
				if (log.Key == logNo) {
					return true;
				}
			}
			return false;
		}
		#endregion

		#region IDocument3 methods

		public RevisedDataWindowBackingObject(IMSDocument view)
		{
			this.format = view.RequestDisplayFormat();
			// load data, if doc was mutlilogged
			string logInfo = view.GetAddInSettings(new Guid("{328E897C-4F38-4F9C-8F30-F497BF8C7F56}"));
			if (logInfo != null) {
				_scrollMarks = new List<DisplayLogStartItem>();
				listOfLogOffsets = new ConcurrentDictionary<int, int>();
				this.listOfLogs = JsonSerializer.Deserialize<IList<KeyValuePair<int, Tuple<DateTime, DateTime>>>>(logInfo);
				int l = view.GetNumberOfRows();
				{
					// Scans every row once; a row whose time equals a log's start records that row
					// as the log's offset and adds a mark, and a later equal row replaces the
					// offset and adds another mark.
					for (int row = 0; row < l; row++) {
						var o = view.GetRow(row);
						// The date/time item text is parsed as a tick count.
						DateTime dt = new DateTime(long.Parse(o.GetDateTime().ItemValue));
						if (listOfLogs != null) {
							foreach (var log in listOfLogs) {
								if (log.Value.Item1 == dt) {
									listOfLogOffsets[log.Key] = row;
									StringBuilder sb = new StringBuilder();
									sb.AppendLine("Log " + log.Key.ToString());
									sb.Append("Starts at: " + TimeServices.FormatDateTime(dt));
									_scrollMarks.Add(new DisplayLogStartItem(row, sb.ToString()));
								}
							}
						}
					}
				}
			}
			OnPropertyChanged("ScrollbarMarks");
			OnPropertyChanged("ViewPortSize");
			// First fires after one second, then every second.
			tt = new Timer(TimerExpired, this, 1000, 1000);
			this.count = 0;
			this.theView = view;
			this.theView.ListChanged += this.TheViewListChanged;
			this.theView.UpdateDisplayFormat += this.TheDocUpdateDisplayFormat;
			this.theView.ProbeUpdated += theView_ProbeUpdated;
			this.theView.NewReadingOccured += theView_NewReadingOccured;
		}

		/// <summary>
		/// Many readings within a second cost one refresh, done by TimerExpired.
		/// </summary>
		private void theView_NewReadingOccured(object sender, NewReadingEventArgs e)
		{
			// don't force refresh display, just queue it up. Note:  this is performed in another thread.  Need to synchronise with the timerthread
			Interlocked.Exchange(ref this.IsDirty, 1);
		}

		private void theView_ProbeUpdated(object sender, ProbeUpdatedEventArgs e)
		{
			this.ForceRefresh();
		}

		public IList<DisplayLogStartItem> ScrollbarMarks {
			get {
				return _scrollMarks;
			}
		}
		#endregion

		/// <summary>
		/// rowNo is a display row with 0 as the header; lid picks the column: 0 is date/time, -25
		/// the log number, positive ids are probes, and other negative ids are statistics. Any
		/// exception yields an empty string, even for border and colour requests.
		/// </summary>
		public object this[int rowNo, int lid, InformationRequested type]
		{
			get {
				try {
					switch (type) {
						case InformationRequested.border:
							// Rows past count get no border; rowNo equal to count still gets one.
							if (rowNo > this.count)
							{
								return new Thickness(0, 0, 0, 0);
							}
							return new Thickness(0, 0, 0.5, 0.5);
						case InformationRequested.text:
							if (rowNo > this.count)
							{
								return string.Empty;
							}
							if (rowNo == 0)
							{
								if (lid == 0)
								{
									return "Date/Time";
								}
								if (lid == -25)
								{
									return "Log #";
								}
								// Header shows the probe name, or the serial number when the name
								// is empty.
								IProbeInformation probeInformation = this.theView.RequestProbeInformation(lid);
								if (!string.IsNullOrEmpty(probeInformation.Name)) {
									return probeInformation.Name;
								}
								return probeInformation.SerialNumber;
							} else 
							{
								IDataTableRow row;
								try {
									var o = this.theView.GetNumberOfRows();
									// E.g. position 95 and rowNo 1 read document row 95; an index
									// at or past the row count gives an empty cell.
									if (o <= rowNo + this.position - 1) {
										return string.Empty;
									}
									row = this.theView.GetRow(rowNo + this.position - 1);
									// TryAdd keeps an existing entry; this is the only place the
									// cache is filled.
									rowCache.TryAdd(rowNo, row);
								} catch (ArgumentOutOfRangeException) {
									return string.Empty;
								}
								IDataTableRowValue value = null;
								if (lid > 0)
								{
									// A missing reading throws on .Value, and the outer catch
									// makes the cell empty.
									decimal num = row.GetReadingForProbe(lid).Value;
									return this.format.FormatForDisplay(lid, num, true);
								}
								if (lid == -25)
								{
									if (listOfLogs != null) {
										var dt = row.GetDateTime();
										if (dt.ItemType== typeof(DateTime)) {
											DateTime dateTime = new DateTime(long.Parse(dt.ItemValue));
											foreach (var log in listOfLogs) {
												// The first log whose start..end range holds the
												// row's time wins; e.g. RowId 130 in log 3 with
												// offset 100 shows "3 / 31".
												if (dateTime >= log.Value.Item1 && dateTime <= log.Value.Item2) {
													return log.Key.ToString() + " / " + (row.RowId + 1 - listOfLogOffsets[log.Key]).ToString();
												}
											}
										}
									}
									// Without a matching log the column shows the 1-based row id.
									return (row.RowId + 1).ToString();
								}
								else if (lid == 0)
								{
									value = row.GetDateTime();
								}
								else
								{
									decimal? num = GenerateStatistic(row, (SpecialProbeItemIDs)lid);
									if (num.HasValue)
									{
										SpecialProbeItemIDs specialProbeItemIDs = (SpecialProbeItemIDs)lid;
										// Span statistics pass an extra flag to the formatter.
										if (specialProbeItemIDs == SpecialProbeItemIDs.TemperatureSpan || specialProbeItemIDs == SpecialProbeItemIDs.HumiditySpan || specialProbeItemIDs == SpecialProbeItemIDs.VoltageSpan) {
											return this.format.FormatForDisplay(lid, num.Value, true, true);
										}
										return this.format.FormatForDisplay(lid, num.Value, true);
									}
									return string.Empty;
								}
								// Only the date/time column reaches here, with value from
								// GetDateTime.
								if (value.ItemType == typeof(DateTime))
								{
									return TimeServices.FormatDateTime(DateTime.FromBinary(long.Parse(value.ItemValue)));
								}
								if (value.ItemType == typeof(string))
								{
									ProbeReadingClass probeReadingClass = (ProbeReadingClass)ProbeReadingClass.Parse(value.ItemValue);
									return this.format.FormatForDisplay(lid, probeReadingClass.Reading + probeReadingClass.Offset, true);
								}
								if (value.ItemType == typeof(decimal))
								{
									decimal num2 = decimal.Parse(value.ItemValue);
									// Decimal values above 10000 are shown as empty.
									if (num2 > 10000m)
									{
										return string.Empty;
									}
									return this.format.FormatForDisplay(lid, num2, true);
								}
								else
								{
									if (value.ItemType.FullName != typeof(ProbeReadingClass).FullName)
									{
										return string.Empty;
									}
									ProbeReadingClass probeReadingClass = (ProbeReadingClass)ProbeReadingClass.Parse(value.ItemValue);
									return this.format.FormatForDisplay(lid, probeReadingClass.Reading + probeReadingClass.Offset, true);
								}
							}
						// Header cells never have a cached row, so they fall through to black
						// unless past count.
						case InformationRequested.backColour:
							if (rowNo > this.count)
							{
								return Brushes.White;
							}
							if (lid == 0)
							{
								return Brushes.Black;
							}
							if (lid == -25)
							{
								return Brushes.Black;
							}
							IDataTableRow row2;
							// Only cached rows get limit colours: red at or above the high limit,
							// blue at or below the low limit.
							if (this.rowCache.TryGetValue(rowNo, out row2))
							{
								if (lid < 0)
								{
									IProbeInformation probeInformation2 = this.theView.RequestProbeInformation(lid);
									decimal? num3 = GenerateStatistic(row2, (SpecialProbeItemIDs)lid);
									if (num3.HasValue)
									{
										if (num3.Value >= probeInformation2.HighLimit)
										{
											return Brushes.Red;
										}
										if (num3.Value <= probeInformation2.LowLimit)
										{
											return Brushes.Blue;
										}
									}
									return Brushes.Black;
								}
								decimal? reading = row2.GetReadingForProbe(lid);
								if (!reading.HasValue)
								{
									return Brushes.White;
								}
								decimal value2 = reading.Value;
								// decimal.MinValue is never compared against limits and gives
								// black.
								if (value2 > decimal.MinValue)
								{
									IProbeInformation probeInformation3 = this.theView.RequestProbeInformation(lid);
									// IProbeInformation2 can disable either limit; a disabled
									// limit never colours the cell.
									if (probeInformation3 is IProbeInformation2 pi2) {
										if (!pi2.HighLimitDisabled && value2 >= probeInformation3.HighLimit) {
											return Brushes.Red;
										}
										if (!pi2.LowLimitDisabled && value2 <= probeInformation3.LowLimit) {
											return Brushes.Blue;
										}
									} else {
										if (value2 >= probeInformation3.HighLimit) {
											return Brushes.Red;
										}
										if (value2 <= probeInformation3.LowLimit) {
											return Brushes.Blue;
										}
									}
									return Brushes.Black;
								}
							}
							return Brushes.Black;
						default:
							return string.Empty;
					}
				} catch (Exception) {
					return string.Empty;
				}
			}
		}		

		/// <summary>
		/// Sets Position to the log's first row, so it becomes display row 1; unknown log numbers
		/// are ignored.
		/// </summary>
		internal void ScrollToStartOgLogNo(int key)
		{
			if (listOfLogOffsets.TryGetValue(key, out int value)) {
				this.ScrollToRow(value);
			}
		}

		private void OnPropertyChanged(string value)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(value));
			}
		}

		/// <summary>
		/// Returns the scroll range rather than the row total once rows exceed the view; e.g. 120
		/// rows and 25 visible give 95, the same as the auto-scroll position.
		/// </summary>
		public int Count {
			get {
				if (this.count <= this.visibleRows) {
					return this.count;
				}
				return this.count - this.visibleRows;
			}
			set {
				this.count = value;
				this.OnPropertyChanged("Count");
				this.OnPropertyChanged("ScrollbarMarks");
				// Cells and viewport are renotified here only while every row fits in the view.
				if (value <= this.visibleRows) {
					if (value >= this.position && value <= this.position + this.visibleRows) {
						this.IndexPropertyChanged();
					}
					this.OnPropertyChanged("ViewPortSize");
				}
			}
		}

		public int Position {
			get {
				this.DebugScroll();
				return this.position;
			}
			set {
				// A set made while autoScrollingPosition is false counts as a user scroll and
				// turns auto-scroll off.
				if (!this.autoScrollingPosition && this.autoScroll) {
					this.AutoScroll = false;
				}
				this.rowCache.Clear();
				this.position = value;
				this.IndexPropertyChanged();
				this.OnPropertyChanged("Position");
			}
		}

		/// <summary>
		/// E.g. 120 rows and 25 visible give 120*25/95, about 31.58; when every row fits it returns
		/// double.MaxValue, and a negative visibleRows gives 0.
		/// </summary>
		public double ViewPortSize {
			get {
				double num = this.count;
				if (this.visibleRows < 0)
				{
					return 0;
				}
				if (this.visibleRows < num)
				{
					return num * (double)this.visibleRows / (num - (double)this.visibleRows);
				}
				return double.MaxValue;
			}
		}

		public int VisibleRows {
			get {
				return this.visibleRows;
			}
			set {
				this.visibleRows = value;
				this.OnPropertyChanged("VisibleRows");
				this.OnPropertyChanged("ViewPortSize");
			}
		}

		public bool AutoScroll
		{
			get {
				return this.autoScroll;
			}
			set {
				if (value != this.autoScroll)
				{
					this.autoScroll = value;
					this.OnPropertyChanged("AutoScroll");
				}
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// An empty property name means all properties changed, which makes bindings read every
		/// indexer cell again.
		/// </summary>
		private void IndexPropertyChanged()
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(string.Empty));
			}
		}

		private void TheDocUpdateDisplayFormat(object sender, UpdateDisplayEventArgs e)
		{
			this.format = e.displayFormat;
			this.ForceRefresh();
		}

		private void TheViewListChanged(object sender, MSDataViewer.AddInViews.Standard.ListChangedEventArgs e)
		{
			// Type 0 is ignored; any other type refreshes the count, and the cells only when
			// newIndex falls within position..position+visibleRows.
			if (e.ListChangedType != 0)
			{
				this.rowCache.Clear();
				this.Count = this.theView.GetNumberOfRows();
				if (e.newIndex >= this.position && e.newIndex <= this.position + this.visibleRows)
				{
					this.IndexPropertyChanged();
				}
				if (this.autoScroll)
				{
					int num = this.count - this.visibleRows;
					if (num < 0)
					{
						num = 0;
					}
					this.autoScrollingPosition = true;
					this.Position = num;
					this.autoScrollingPosition = false;
				}
			}
		}

		private void DebugScroll()
		{
		}

		/// <summary>
		/// minValue ends as the largest reading and maxValue as the smallest, so Max returns
		/// minValue, Min returns maxValue and Span is their difference; e.g. 20.5, 22.0 and 19.5
		/// give Max 22.0, Min 19.5, Span 2.5 and Ave about 20.67.
		/// </summary>
		private decimal? GenerateStatistic(IDataTableRow row, SpecialProbeItemIDs lid) {
			decimal minValue = decimal.MinValue;
			decimal maxValue = decimal.MaxValue;
			decimal d = 0.0m;
			int num = 0;
			var pc = ProbeTypeClass.Other;
			switch (lid) {
				case SpecialProbeItemIDs.TemperatureSpan:
				case SpecialProbeItemIDs.TemperatureAve:
				case SpecialProbeItemIDs.TemperatureMin:
				case SpecialProbeItemIDs.TemperatureMax:
				pc = ProbeTypeClass.Temperature;
				break;
				case SpecialProbeItemIDs.HumiditySpan:
				case SpecialProbeItemIDs.HumidityAve:
				case SpecialProbeItemIDs.HumidityMin:
				case SpecialProbeItemIDs.HumidityMax:
				pc = ProbeTypeClass.Humidity;
				break;
				case SpecialProbeItemIDs.VoltageSpan:
				case SpecialProbeItemIDs.VoltageAve:
				case SpecialProbeItemIDs.VoltageMin:
				case SpecialProbeItemIDs.VoltageMax:
				pc = ProbeTypeClass.ExternalVoltage;
				break;
			}
			// Ids outside the twelve statistic ids return null before the probe list is read.
			if (pc == ProbeTypeClass.Other) return null;
			var probeInfos = this.theView.RequestListOfProbes();
			foreach (var pi in probeInfos) {
				if (pi.ProbeTypeClass == (int)pc) {
					var v = row[pi.iProbeID.ToString()];
					if (v != null) {
						if (v.ItemType == typeof(ProbeReadingClass))
						{
							var pr_value = (ProbeReadingClass)ProbeReadingClass.Parse(v.ItemValue);
							decimal j = pr_value.Offset + pr_value.Reading;
							if (j > minValue) minValue = j;
							if (j < maxValue) maxValue = j;
							d += j;
							num++;
						}
						if (v.ItemType == typeof(decimal))
						{
							decimal j;
							if (decimal.TryParse(v.ItemValue, out j)) {
								// Decimal readings count only when strictly between -200 and 5000.
								if (j < 5000 && j > -200) {
									if (j > minValue) minValue = j;
									if (j < maxValue) maxValue = j;
									d += j;
									num++;
								}
							}
						}
						if (v.ItemType == typeof(double))
						{
							double dblValue;
							if (double.TryParse(v.ItemValue, out dblValue)) {
								decimal j = (decimal)dblValue;
								if (j > minValue) minValue = j;
								if (j < maxValue) maxValue = j;
								d += j;
								num++;
							}
						}
						if (v.ItemType == typeof(string))
						{
							string[] array = v.ItemValue.Split('|');
							// A string not of the form PRC|value|x makes the whole statistic null;
							// otherwise the middle part is the reading.
							if (array.Length != 3 || string.Compare(array[0], "PRC", StringComparison.OrdinalIgnoreCase) != 0) return null;
							decimal j = decimal.Parse(array[1]);
							if (j > minValue) minValue = j;
							if (j < maxValue) maxValue = j;
							d += j;
							num++;
						}
					}
				}
			}
			// Null when no probe of the class had a usable reading, which avoids dividing by zero.
			if (num == 0) return null;

			switch (lid) {
				case SpecialProbeItemIDs.VoltageMax:
				case SpecialProbeItemIDs.HumidityMax:
				case SpecialProbeItemIDs.TemperatureMax:
				return minValue;
				case SpecialProbeItemIDs.VoltageMin:
				case SpecialProbeItemIDs.HumidityMin:
				case SpecialProbeItemIDs.TemperatureMin:
				return maxValue;
				case SpecialProbeItemIDs.VoltageAve:
				case SpecialProbeItemIDs.HumidityAve:
				case SpecialProbeItemIDs.TemperatureAve:
				return d / num;
				case SpecialProbeItemIDs.VoltageSpan:
				case SpecialProbeItemIDs.HumiditySpan:
				case SpecialProbeItemIDs.TemperatureSpan:
				return minValue - maxValue;
				default:
				return null;
			}
		}

		/// <summary>
		/// Drops cached rows and makes every cell read again; probe and display-format events use
		/// it.
		/// </summary>
		internal void ForceRefresh()
		{
			this.rowCache.Clear();
			this.IndexPropertyChanged();
		}

		public void Dispose()
		{
			// Stops the timer and detaches the four handlers the constructor attached.
			this.tt?.Dispose();
			this.theView.NewReadingOccured -= this.theView_NewReadingOccured;
			this.theView.ProbeUpdated -= this.theView_ProbeUpdated;
			this.theView.UpdateDisplayFormat -= this.TheDocUpdateDisplayFormat;
			this.theView.ListChanged -= this.TheViewListChanged;
		}

		public enum InformationRequested
		{
			Unknown,
			border,
			backColour,
			text
		}

		/// <summary>
		/// The fraction is dropped, e.g. 42.7 becomes 42, and auto-scroll, if on, stays on.
		/// </summary>
		internal void ScrollToRow(double position)
		{
			this.autoScrollingPosition = true;
			this.Position = (int)position;
			this.autoScrollingPosition = false;
		}
	}
}
