/*
 * Builds and drives a SciChart line graph of one document's sensor readings. The constructor makes
 * one data series and one line view model per instrument, then loads every reading from the host,
 * converting temperatures to the display unit and breaking lines at detected gaps. In live mode,
 * host batches are appended as they arrive. Full loads and live batches lock mapOfDataSeries,
 * because they can run on different threads. The view must supply callbacks (GetSuspendChart,
 * ZoomGraphToExtent, AxisBackingColor, GetAxisY1Width) and call DoneConstructing before
 * ViewUnloaded. The rest handles series selection and annotations, zoom modes, printing, clipboard
 * copy and colours saved to configuration.
 */
using TORLANOR.DataViewers.SciGraph.Dialogs;
using TORLANOR.ThermaDataStudio.Extension;
using TORLANOR.ThermaDataStudio.Extension.Gui;
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using TORLANOR.ThermaDataStudio.Extension.Handlers.Reading;
using TORLANOR.ThermaDataStudio.Extension.Handlers.Setting;
using TORLANOR.ThermaDataStudio.Extension.Handlers.UserControlMessages;
using TORLANOR.ThermaDataStudio.Extension.HostClasses;
using TORLANOR.ThermaDataStudio.Extension.Interfaces.Host;
using TORLANOR.ThermaDataStudio.Extension.Interfaces.Logger;
using TORLANOR.ThermaDataStudio.Extension.ReadingHandler;
using TORLANOR.ThermaDataStudio.Extension.Utils;
using TORLANOR.ThermaDataStudio.Extension.Utils.Logger;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using SciChart.Charting.ChartModifiers;
using SciChart.Charting.Common.Helpers;
using SciChart.Charting.HistoryManagers;
using SciChart.Charting.Model.ChartData;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Numerics.Calendars;
using SciChart.Charting.Numerics.TickProviders;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.Events;
using SciChart.Charting.Visuals.PointMarkers;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Charting.Visuals.RenderableSeries.Calculations;
using SciChart.Charting.ViewportManagers;
using SciChart.Core.Framework;
using SciChart.Data.Model;
using SciChart.Data.Numerics;
using SciChart.Drawing;
using SciChart.Drawing.Common;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Printing;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace TORLANOR.DataViewers.SciGraph
{
  internal partial class SciChartViewModel : INotifyPropertyChanged
  {
    /// <summary>
    /// Set only by the constructor, for read-only documents whose host supplies log ranges, to a
    /// MultiLogCalendar built from those ranges. Otherwise it stays null.
    /// </summary>
    public SciChart.Charting.Numerics.Calendars.IDiscontinuousDateTimeCalendar Calendar { get; set; }

    /// <summary>
    /// Taken from host.CurrentDocument at construction and used for every host query. Live batches
    /// tagged with any other document are ignored.
    /// </summary>
    private readonly System.Guid documentID;

    /// <summary>
    /// Callback to get the widthof the YAxis
    /// </summary>
    internal System.Func<double> GetAxisY1Width;
    /// <summary>
    /// Optional callback run by ZoomExtentsModifierDoubleClicked after time slicing and the
    /// manual-zoom flag are cleared. It is skipped when null.
    /// </summary>
    internal System.Action SelectAllDataInRadioButtons;

    /// <summary>
    /// Read by ExpanderBackground on every get, with no null check. It must be set before
    /// ExpanderBackground is raised, which happens in DoneConstructing and ChangeTheme.
    /// </summary>
    internal Func<Brush> AxisBackingColor;

    private IViewerExtensionHost host;
    /// <summary>
    /// True for a stored-document view. In that case live batches are ignored, data series do not
    /// accept unsorted data, log ranges are read from the host, and the theme names without the
    /// Live suffix are used.
    /// </summary>
    private readonly bool isReadOnly;
    private readonly IDisplayFormat displayFormat;
    private readonly BuildType build;
    private readonly IConfiguration appConfiguration;
    private readonly IConfiguration documentConfiguration;
    /// <summary>
    /// One data series per instrument key, filled by InnerAddInstrument. Full loads and live
    /// batches both lock this dictionary while appending to it.
    /// </summary>
    private Dictionary<SerialKey, IDataSeries<DateTime, double>> mapOfDataSeries = new Dictionary<SerialKey, IDataSeries<DateTime, double>>();
    /// <summary>
    /// Created once in the constructor. Its ParentSurface is the route to the chart surface and its
    /// axes for zooming, printing and copying, and its undo state tells ZoomToLastXMinutes whether
    /// the user has zoomed.
    /// </summary>
    private readonly IZoomHistoryManager zoomHistory;
    private bool needToAppendReadingsInLoad = true;

    /// <summary>
    /// Created in DoneConstructing and stopped in ViewUnloaded. Each tick moves the last-X-minutes
    /// window.
    /// </summary>
    private DispatcherTimer dispatcherTimer;
    /// <summary>
    /// Set once any humidity sensor is added and never cleared here. While set, AxisY2Width returns
    /// NaN instead of copying the first axis width.
    /// </summary>
    private bool humidityAxisInUse = false;

    /// <summary>
    /// Maps each log number to its start and end time, as read from the host in read-only mode. It
    /// is null when there is no such information, which hides the log controls and turns off log
    /// filtering.
    /// </summary>
    private IList<KeyValuePair<int, Tuple<DateTime, DateTime>>> listOfLogs = null;

    /// <summary>
    /// Must be called by the view after construction and before ViewUnloaded, because ViewUnloaded
    /// stops the timer created here. This DispatcherTimer constructor overload starts the timer at
    /// once, ticking every second on the given dispatcher.
    /// </summary>
    internal void DoneConstructing(Dispatcher d)
    {
      // The binding is setup directly on the chart.. this makes it possible to give Open/close focus to the
      // controls that appear on it.
      //
      // Notify the UI that things have chnaged
      OnPropertyChanged("ExpanderBackground");

      // To allow updating the graph to occur outside of the set timezone - otherwise timespan calculations fail
      dispatcherTimer = new DispatcherTimer(TimeSpan.FromSeconds(1), DispatcherPriority.Normal, DispatcherTimerCallback, d);
    }

    private bool _IsTwoOrMorePiecesOfDataLoaded = false;

    /// <summary>
    /// Recomputed after each full load and each live batch from the total point count over all
    /// series, NaN gap markers included. A change is raised only when the value actually flips.
    /// </summary>
    public bool IsTwoOrMorePiecesOfDataLoaded
    {
      get { return _IsTwoOrMorePiecesOfDataLoaded; }
      set
      {
        if (value != _IsTwoOrMorePiecesOfDataLoaded)
        {
          _IsTwoOrMorePiecesOfDataLoaded = value;
          OnPropertyChanged("IsTwoOrMorePiecesOfDataLoaded");
        }
      }
    }

    private System.Nullable<bool> _SelectAllItems;
    /// <summary>
    /// The setter shows or hides every series but does not store the value. The stored tri-state
    /// comes from UpdateSelectAllCheckbox, which each series' IsVisible change triggers. A null
    /// value changes nothing.
    /// </summary>
    public System.Nullable<bool> SelectAllItems
    {
      get
      {
        return _SelectAllItems;
      }
      set
      {
        if (value.HasValue)
        {
          if (value.Value)
          {
            foreach (SciChart.Charting.Model.ChartSeries.IRenderableSeriesViewModel i in this.RenderableSeriesViewModels)
            {
              i.IsVisible = true;
            }
          }
          else
          {
            foreach (SciChart.Charting.Model.ChartSeries.IRenderableSeriesViewModel i in this.RenderableSeriesViewModels)
            {
              i.IsVisible = false;
            }
          }
        }
      }
    }

    private System.Nullable<bool> _SelectAllLogs;

    private List<LogEnabledObject> _logsAvailable;
    /// <summary>
    /// The getter is computed from the log toggles, not from the stored field. It returns true when
    /// all logs are on, false when none are, and null when they are mixed or the toggle list has
    /// not been built yet. For example, 2 of 3 logs on gives null.
    /// </summary>
    public System.Nullable<bool> SelectAllLogs
    {
      get
      {
        if (_logsAvailable == null)
          return null;
        else
        {
          int onCount = 0;
          foreach (LogEnabledObject item in _logsAvailable)
          {
            if (item.State) onCount++;
          }

          if (onCount == _logsAvailable.Count)
          {
            return true;
          }
          else if (onCount == 0)
          {
            return false;
          }
          else
          {
            return null;
          }
        }
      }
      // Setting true or false flips every log's State. Each flip reloads the graph through
      // Leo_PropertyChanged, so n logs cause n reloads.
      set
      {
        _SelectAllLogs = value;
        OnPropertyChanged("SelectAllLogs");

        if (value.HasValue)
        {
          if (value.Value)
          {
            foreach (LogEnabledObject item in _logsAvailable)
            {
              item.State = true;
            }
          }
          else
          {
            foreach (LogEnabledObject item in _logsAvailable)
            {
              item.State = false;
            }
          }
        }
      }
    }

    private bool _ManualZoomAvailable;
    /// <summary>
    /// Always raises a change when set. Several methods write the backing field directly and raise
    /// the change themselves.
    /// </summary>
    public bool ManualZoomAvailable
    {
      get { return this._ManualZoomAvailable; }
      set
      {
        this._ManualZoomAvailable = value;
        this.OnPropertyChanged("ManualZoomAvailable");
      }
    }


    private bool _IsRollOverEnabled;
    /// <summary>
    /// SeriesSelectionChanged turns this on while any visible series is selected and off otherwise.
    /// </summary>
    public bool IsRollOverEnabled
    {
      get
      {
        return _IsRollOverEnabled;
      }
      set
      {
        if (_IsRollOverEnabled != value)
        {
          this._IsRollOverEnabled = value;
          OnPropertyChanged("IsRollOverEnabled");
        }
      }
    }
    private bool enableSelectedSeriesControls;

    private Action _ZoomGraphToExtent;
    /// <summary>
    /// Records that a load finished before the view supplied ZoomGraphToExtent, so the zoom still
    /// runs once when the callback arrives.
    /// </summary>
    private bool needToInvokeZoomGraphToExtent;
    private Theme _currentTheme;

    /// <summary>
    /// Setting a non-null callback runs it at once if a load finished earlier without one, then
    /// clears the pending flag. Setting null only clears the callback.
    /// </summary>
    public Action ZoomGraphToExtent
    {
      get { return _ZoomGraphToExtent; }
      set
      {
        _ZoomGraphToExtent = value;
        if (_ZoomGraphToExtent != null)
        {
          if (needToInvokeZoomGraphToExtent)
          {
            needToInvokeZoomGraphToExtent = false;
            _ZoomGraphToExtent();
          }
        }
      }
    }

    /// <summary>
    /// Without humidity sensors, returns the first Y axis width, raised to at least 37, so the
    /// second axis matches it; with humidity, NaN. The view raises the change through
    /// YAxis1_SizeChanged. Example: a first axis of 30 gives 37, one of 45 gives 45, and no
    /// callback gives 50.
    /// </summary>
    public double AxisY2Width
    {
      get
      {
        // Allows the y2 axis to come out if present
        if (humidityAxisInUse)
        {
          // comes out
          return Double.NaN;
        }
        else
        {
          if (GetAxisY1Width != null)
          {
            // hard to clearly know why 37, but that is what worked
            double y = GetAxisY1Width();

            // use this to not fail in the minimum constraints
            if (y < 37)
              y = 37;

            return y;
          }
          else
            return 50.0;
        }
      }
    }

    /// <summary>
    /// Wraps the full load in the suspension token from GetSuspendChart when the view supplies one,
    /// so the surface is not redrawn for each point. Without a callback or a token, the load runs
    /// unsuspended. The state argument is not used.
    /// </summary>
    private void AppendReadingsToGraph(object state)
    {
      Func<IDisposable> getSuspendChart = this.GetSuspendChart;
      if (getSuspendChart != null)
      {
        IDisposable d = getSuspendChart();
        if (d != null)
        {
          using (d)
          {
            AppendReadingsToGraphInner();
          }
        }
        else
          AppendReadingsToGraphInner();
      }
      else
        AppendReadingsToGraphInner();

      // Counts every point in every series, gap markers included, to decide whether two or more
      // points are loaded.
      int total = 0;
      foreach (KeyValuePair<SerialKey, IDataSeries<DateTime, double>> keyValuePair in mapOfDataSeries)
      {
        total += keyValuePair.Value.Count;
      }
      IsTwoOrMorePiecesOfDataLoaded = total >= 2;
    }

    /// <summary>
    /// Reads the Y axes through the surface's own dispatcher because they belong to the UI thread.
    /// Reports whether any of them has a valid visible range, and answers true when there is no
    /// surface yet.
    /// </summary>
    private bool IsAnySensorsSelected()
    {
      SciChartSurface surface = this.ZoomHistoryManager.ParentSurface as SciChartSurface;
      if(surface!=null)
      {
        bool rv = false;
        surface.Dispatcher.Invoke(()=> { 
        foreach (IAxis a in surface.YAxes)
        {
          if (a.HasValidVisibleRange)
          {
            rv = true;
          }
        }
        });
        return rv;
      }else
      return true;
    }

    private void AppendReadingsToGraphInner()
    {
      // Reads the whole document in one table, from DateTimeOffset.MinValue to MaxValue. Item1
      // holds the rows and Item2 describes the columns.
      Tuple<IList<IRowToReturn>, IRowToReturnColumnInformation[]> t = host.GetReadingsBetweenTable(documentID, DateTimeOffset.MinValue, DateTimeOffset.MaxValue);

      // Only a non-empty document updates ManualZoomAvailable. An empty one leaves it unchanged.
      if (t.Item1.Count > 0)
      {
        _ManualZoomAvailable = IsAnySensorsSelected();
        OnPropertyChanged("ManualZoomAvailable");
      }

      // The lock is taken per row, so live batches can interleave between rows instead of waiting
      // for the whole load to finish.
      foreach (IRowToReturn r in t.Item1)
      lock (mapOfDataSeries) // live readings arrive on another thread
      {
        // Column k of Item2 is read from Entries[k + 1], so i starts at 1 and advances once per
        // column. This includes columns whose sensor has no series here.
        int i = 1;
        foreach (IRowToReturnColumnInformation s in t.Item2)
        {
          IDataSeries<DateTime, double> ds;
          if (this.mapOfDataSeries.TryGetValue(s.ColumnRepresentsSensor, out ds))
          {
            decimal? t1 = r.Entries[i];
            if (t1.HasValue)
            {

              // For sensors that are out of range, don't add so much as a point
              // this way - it makes the line continues
              if (t1.Value > -2000)
              {
                // Log filtering applies only after LogsAvailable has built the toggle list. A
                // reading inside a disabled log's time span is skipped for this column, leaving no
                // point at all.
                if (_logsAvailable != null)
                if(this.IsInMultiLogDisabledLog(r.Time))
                {
                    continue;
                }

                // When a gap is detected, a NaN is added 500 ms before the reading. Series draw
                // NaN as gaps, so the line breaks there instead of joining across the missing
                // period.
                if (HasDetectedGap(s.ColumnRepresentsSensor, r.Time))
                {
                  // Append fault line
                  ds.Append(r.Time - TimeSpan.FromMilliseconds(500), new double[] { Double.NaN });
                }

                // Celsius columns are converted inline. Example: 20 °C shown in Fahrenheit becomes
                // 32 + 20 × 1.8 = 68, then is rounded to the display's decimal places.
                if (s.ColumnNativeIn == ReadingType.Temperature)
                {
                  // if data is in celcius, but we are displaying in fahrenheit, then convert
                  if (displayFormat.UnitToDisplayTemperatureIn == TemperatureDisplayUnit.Fahrenheit)
                  {
                    ds.Append(r.Time, new double[] { Math.Round(32 + ((double)t1.Value * 1.8), displayFormat.DecimalPlaces) });
                  }
                  else
                  {
                    ds.Append(r.Time, new double[] { Math.Round((double)t1.Value, displayFormat.DecimalPlaces) });
                  }
                }
                else if (s.ColumnNativeIn == ReadingType.TemperatureFahrenheit || s.ColumnNativeIn == ReadingType.EvaporatorProbe)
                {
                  // Fahrenheit and evaporator columns go through MakeChartValueForAxis, which
                  // converts them into the display unit and rounds them.
                  ds.Append(r.Time, new double[] { MakeChartValueForAxis(new TORLANOR.ThermaDataStudio.Extension.ReadingHandler.Reading(t1.Value, s.ColumnNativeIn)) });
                }
                else
                {
                  // Other columns are only rounded, never unit-converted.
                  ds.Append(r.Time, new double[] { Math.Round((double)t1.Value, displayFormat.DecimalPlaces) });
                }
              }
              else
              {
                // This allows the points outside the range to appear/disappear depending on what state this out of range
                // sensor is in
                ds.Append(r.Time, new double[] { Double.NaN });
              }
            }
          }
          i++;
        }
      }

      // If the view has not supplied the zoom callback yet, the zoom is deferred to the
      // ZoomGraphToExtent setter.
      if (this.ZoomGraphToExtent == null)
      {
        this.needToInvokeZoomGraphToExtent = true;
      }
      else
      {
        this.ZoomGraphToExtent();
      }

      needToAppendReadingsInLoad = false;
    }


    /// <summary>
    /// Both range ends are inclusive. A time that falls in several logs' spans counts as disabled
    /// if any of those logs is off. A time outside every span is never disabled. Needs both
    /// listOfLogs and the toggle list to exist.
    /// </summary>
    private bool IsInMultiLogDisabledLog(DateTime time)
    {
      foreach(var item in listOfLogs)
      {
        if(time >= item.Value.Item1 && time <= item.Value.Item2)
        {
          foreach(var l in _logsAvailable)
          {
            if(l.LogNo == item.Key)
            {
              if(!l.State)
              {
                return true;
              }
            }
          }
        }
      }
      return false;
    }

    /// <summary>
    /// The window last applied by ZoomToLastXMinutes, or -1 for none. When the requested window
    /// differs from this, zoom history is cleared so that following starts again.
    /// </summary>
    int effectiveScrollToLastXMinutes = -1;

    /// <summary>
    /// Holds, per sensor, the times of its latest readings (at most five), used by HasDetectedGap
    /// as a sliding window.
    /// </summary>
    private ConcurrentDictionary<SerialKey, List<DateTime>> gapDetectionCache = new ConcurrentDictionary<SerialKey, List<DateTime>>();

    /// <summary>
    /// Called on all streaming readings
    /// </summary>
    /// <param name="columnRepresentsSensor"></param>
    /// <param name="time"></param>
    /// <returns></returns>
    private bool HasDetectedGap(SerialKey columnRepresentsSensor, DateTime time)
    {
      // A sensor's first five readings only fill its window and never report a gap. After that,
      // the four intervals in the window are summed and divided by four to get an average interval
      // in whole seconds, at least 1. A gap is reported when the new time is more than three of
      // these intervals after the newest stored time. The oldest entry is then dropped and the new
      // time added.
      try
      {
        // lets consider reading rates x4 lower than average, and skip points until there are at least 5 points
        // to add to a list
        List<DateTime> ret;
        if (gapDetectionCache.TryGetValue(columnRepresentsSensor, out ret))
        {
          if (ret.Count >= 5)
          {
            // Calculate the average reading rate across the last 5 readings
            DateTime? previous = null;
            TimeSpan total = TimeSpan.Zero;

            foreach (DateTime d in ret)
            {
              if (previous.HasValue)
              {
                total += d - previous.Value;
                previous = d;
              }
              else
                previous = d;
            }

            // If the reading rate is for example 1/s, then we are allowing 3x this rate to go by.
            int sensorCalculatedGapDetectionRate = (int)(total.TotalSeconds / 4);

            // If we have too many points the the sensorCalculatedGapDetectionRate will be less than a second- this solves that.
            bool ret2 = false;
            // Example: stored times of 0, 10, 20, 30 and 40 s give 40 s in total and a 10 s
            // interval. A reading at 75 s is 35 s after 40 s, which is over 30 s, so a gap is
            // reported. Sub-second averages are raised to 1 s, so the threshold is never below 3
            // s.
            if (sensorCalculatedGapDetectionRate < 1) sensorCalculatedGapDetectionRate = 1;
            if ((time - ret[4]).TotalSeconds > sensorCalculatedGapDetectionRate * 3)
            {
              ret2 = true;
            }

            // The window slides even when a gap is found, so the next check uses the newest
            // spacing.
            ret.RemoveAt(0);
            ret.Add(time);

            return ret2;
          }
          else
          {
            ret.Add(time);
            return false;
          }
        }
        else
        {
          // The first reading seen for a sensor starts its window.
          List<DateTime> actualNewValue = new List<DateTime>();
          actualNewValue.Add(time);
          gapDetectionCache[columnRepresentsSensor] = actualNewValue;
          return false;
        }
      }
      catch (InvalidOperationException)
      {
        // An InvalidOperationException during the check is treated as no gap.
        return false;
      }
    }

    /// <summary>
    /// The requested window in minutes, or -1 for all data. Set by ScrollLastXMinutes and read on
    /// each timer tick and each live batch.
    /// </summary>
    private int scrollToLastXMinutes = -1;

    private double _Y1Opacity = 1;

    /// <summary>
    /// Dimmed to 0.3 while the selected series sits on the other axis, and 1 otherwise. Y2Opacity
    /// mirrors it.
    /// </summary>
    public double Y1Opacity
    {
      get { return _Y1Opacity; }
      set
      {
        _Y1Opacity = value;
        OnPropertyChanged("Y1Opacity");
      }
    }

    private double _Y2Opacity = 1;
    public double Y2Opacity
    {
      get { return _Y2Opacity; }
      set
      {
        _Y2Opacity = value;
        OnPropertyChanged("Y2Opacity");
      }
    }

    /// <summary>
    /// Only series that are both selected and visible count. With none, highlighting, roll-over,
    /// the selected-series controls and both annotation sets are reset. Otherwise selected lines
    /// are thickened and the others faded. If several are selected, the last one in the collection
    /// decides the annotations and axis opacities, because each overwrites the previous one.
    /// </summary>
    internal void SeriesSelectionChanged()
    {
      List<SciChart.Charting.Model.ChartSeries.IRenderableSeriesViewModel> lrs = new List<SciChart.Charting.Model.ChartSeries.IRenderableSeriesViewModel>();
      foreach (SciChart.Charting.Model.ChartSeries.IRenderableSeriesViewModel s in this.RenderableSeriesViewModels)
      {
        if (s.IsSelected)
        {
          if (s.IsVisible)
          {
            lrs.Add(s);
          }
        }
      }

      if (lrs.Count == 0)
      {
        // None are selected, so vibrant all
        this._ManualZoomAvailable = false;
        OnPropertyChanged("ManualZoomAvailable");
        EnableSelectedSeriesControls = false;
        IsRollOverEnabled = false;
        foreach (SciChart.Charting.Model.ChartSeries.IRenderableSeriesViewModel s in this.RenderableSeriesViewModels)
        {
          SciChart.Charting.Model.ChartSeries.LineRenderableSeriesViewModel l = s as LineRenderableSeriesViewModel;
          if (l != null)
          {
            l.StrokeThickness = 1;
            l.Opacity = 1.0;
            l.PointMarker = null;
          }
        }

        Y1Opacity = 1;
        Y2Opacity = 1;
        UpdateAnnotationsForMinMax(null);
        UpdateAnnotationsForLimits(null);
      }
      else if (lrs.Count > 0)
      {
        this._ManualZoomAvailable = true;
        OnPropertyChanged("ManualZoomAvailable");
        EnableSelectedSeriesControls = true;
        IsRollOverEnabled = true;
        foreach (SciChart.Charting.Model.ChartSeries.IRenderableSeriesViewModel s in this.RenderableSeriesViewModels)
        {
          SciChart.Charting.Model.ChartSeries.LineRenderableSeriesViewModel l = s as LineRenderableSeriesViewModel;
          if (l != null)
          {
            if (l.IsSelected)
            {
              UpdateAnnotationsForMinMax(l);
              UpdateAnnotationsForLimits(l);

              // A selected series on any axis other than the default one dims Y1 and keeps Y2
              // bright. A series on the default axis does the reverse.
              if (String.CompareOrdinal(l.YAxisId, "DefaultAxisId") != 0)
              {
                Y1Opacity = 0.3;
                Y2Opacity = 1;
              }
              else
              {
                Y1Opacity = 1;
                Y2Opacity = 0.3;
              }

              // Allow the markers to appear
              if (SelectedSeriesShowPoints)
              {
                l.PointMarker = new EllipsePointMarker
                {
                  Fill = l.Stroke.Value,
                  Stroke = Colors.White,
                  StrokeThickness = 2,
                  Width = 10,
                  Height = 10
                };
              }

              l.StrokeThickness = 3;
              l.Opacity = 1.0;
            }
            else
            {
              l.PointMarker = null;
              l.StrokeThickness = 1;
              // Unselected lines fade to 0.75 under the RemoteControl theme and to 0.5 under every
              // other theme.
              if (this._currentTheme == TORLANOR.ThermaDataStudio.Extension.Gui.Theme.RemoteControl)
              {
                l.Opacity = 0.75;
              }
              else
              {
                l.Opacity = 0.5;
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// NaN values hide the min/max lines. Values are set only for a given series with the option
    /// on, placed on that series' axis, and taken from the data series' YMax and YMin over all its
    /// loaded points.
    /// </summary>
    private void UpdateAnnotationsForMinMax(LineRenderableSeriesViewModel lrs)
    {
      if (lrs == null)
      {
        this.YAxisForAnnotations = "DefaultAxisId";
        this.MaxY1 = Double.NaN;
        this.MinY1 = Double.NaN;
      }
      else if (this.SelectedSeriesShowMinMax)
      {
        this.YAxisForAnnotations = lrs.YAxisId;
        this.MaxY1 = (double)lrs.DataSeries.YMax;
        this.MinY1 = (double)lrs.DataSeries.YMin;
      }
      else
      {
        this.YAxisForAnnotations = "DefaultAxisId";
        this.MaxY1 = Double.NaN;
        this.MinY1 = Double.NaN;
      }
    }

    // for the graph to zoom to the extent after the start of zoom to last x minutes
    public Func<IDisposable> GetSuspendChart { get; set; }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="host"> The host and all of its functions </param>
    /// <param name="isReadOnly"> Whether the graph is in readonly mode or not </param>
    /// <param name="appConfiguration"></param>
    /// <param name="documentConfiguration"></param>
    public SciChartViewModel(IViewerExtensionHost host, bool isReadOnly, IDisplayFormat displayFormat, BuildType build, IConfiguration appConfiguration, IConfiguration documentConfiguration, ILogger<SciChartViewModel> logger, ILogger diagLogger, Func<Guid,DateTime,DateTime, string> GetPrintableChartTitle)
    {
      this._diagLogger = diagLogger;
      this.getPrintableChartTitle = GetPrintableChartTitle;
      //
      // Create the zoom history manager
      // - this inserts itself into the DataContext of the SciChartSurface
      //   (refer to the wiki on GitHub https://github.com/ABTSoftware/SciChart.Demo.BindingAndMVVM)
      //   for details
      zoomHistory = new ZoomHistoryManager();

      // ZoomExtentsModifierDoubleClicked and ScrollLastXMinutes cast this back to
      // ScalingLimitedViewportManager to toggle time slicing, so it must stay this type.
      ViewportManager = new ScalingLimitedViewportManager();

      this.host = host;
      this.isReadOnly = isReadOnly;

      this.displayFormat = displayFormat;
      this.build = build;

      this.appConfiguration = appConfiguration;
      this.documentConfiguration = documentConfiguration;

      // Update the display format as the output document changes
      this.displayFormat.PropertyChanged += DisplayFormat_PropertyChanged;

      // Must be set before anything below queries the host.
      this.documentID = host.CurrentDocument;

      // Runs the date and time branch of the handler once, so the axis formats match the display
      // settings from the start. The unit branch, which reloads data, is not triggered here.
      DisplayFormat_PropertyChanged(this, new PropertyChangedEventArgs("TimeFormat"));
      DisplayFormat_PropertyChanged(this, new PropertyChangedEventArgs("DateFormat"));

      // In read-only mode, the host is asked by reflection for add-in information, when its
      // concrete type has a public GetAddInInformation method. The answer is JSON for a list of
      // log numbers, each paired with a start and end time.
      if (isReadOnly)
      {
        MethodInfo mi = this.host.GetType().GetMethod("GetAddInInformation", BindingFlags.Public | BindingFlags.Instance);

        if (mi != null)
        {
          string s = (string)mi.Invoke(this.host, new object[] { documentID, new Guid("{328E897C-4F38-4F9C-8F30-F497BF8C7F56}") });

          // A null or empty answer leaves listOfLogs null, which hides the log controls and turns
          // off log filtering.
          if (!string.IsNullOrEmpty(s))
          {
            listOfLogs = JsonConvert.DeserializeObject<IList<KeyValuePair<int, Tuple<DateTime, DateTime>>>>(s);
            this.Calendar = new MultiLogCalendar(listOfLogs);
          }
        }
      }

      // Y2Title stays empty until a humidity sensor is added.
      Y2Title = "";
      if (displayFormat.UnitToDisplayTemperatureIn == TemperatureDisplayUnit.Fahrenheit)
      {
        this.Y1Title = "Temperature (°F)";
      }
      else
      {
        this.Y1Title = "Temperature (°C)";
      }

      RenderableSeriesViewModels = new ObservableCollection<SciChart.Charting.Model.ChartSeries.IRenderableSeriesViewModel>();
      // Series are built for every instrument before any loading, because readings for a sensor
      // with no series are dropped.
      IReadOnlyDictionary<SerialKey, ISensorSettings> iss = this.host.GetListOfInstruments(documentID);

      // For each instrument
      foreach (KeyValuePair<SerialKey, ISensorSettings> keyValuePair in iss)
      {
        InnerAddInstrument(keyValuePair.Key, keyValuePair.Value);
      }

      // Documents with 20000 rows or more load later on this thread's dispatcher, so the
      // constructor returns before the readings are read, and the load runs on the same thread as
      // added sensors and unit changes. Smaller documents load here, on the constructor's thread.
      if (this.host.GetNumberOfRowsInDocument(documentID) < 20000)
      {
        AppendReadingsToGraph(this);
      }
      else
        Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => AppendReadingsToGraph(this)));
    
      // Sets the select-all state from the new series and runs SeriesSelectionChanged once to
      // reset highlighting.
      this.UpdateSelectAllCheckbox();
    }

    private Visibility _humidityVisible = Visibility.Collapsed;
    /// <summary>
    /// Visible only when there is more than one log. The setter ignores what it is given.
    /// </summary>
    public Visibility ShowLogsGroup
    {
      get
      {
        if(listOfLogs != null && listOfLogs.Count > 1)
        { 
          return Visibility.Visible;
        }
        else
        {
          return Visibility.Collapsed;
        }
      }
      set
      {

      }
    }

    /// <summary>
    /// Built on first read from listOfLogs. Each log starts on, is labelled "Log " plus its number,
    /// and is wired to Leo_PropertyChanged. It stays null without log data, and until it is built,
    /// loads apply no log filtering.
    /// </summary>
    public IList<LogEnabledObject> LogsAvailable
    {
      get
      {
        if(_logsAvailable==null)
        {
          if(listOfLogs!=null)
          {
            _logsAvailable = new List<LogEnabledObject>();

            int i = 1;
            foreach (KeyValuePair<int, Tuple<DateTime, DateTime>> item in listOfLogs)
            {
              LogEnabledObject l = new LogEnabledObject(true, item.Key, "Log " + item.Key.ToString());
              l.PropertyChanged += Leo_PropertyChanged;
              _logsAvailable.Add(l);
              i++;
            }
            OnPropertyChanged("SelectAllLogs");
          }
        }
        return _logsAvailable;
      }
      set
      {

      }
    }

    /// <summary>
    /// Any property change on a log toggle refreshes the select-all state and replays a unit
    /// change. That clears every series and reloads the whole document, so the disabled-log filter
    /// applies to all points.
    /// </summary>
    private void Leo_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      OnPropertyChanged("SelectAllLogs");

      DisplayFormat_PropertyChanged(sender, new PropertyChangedEventArgs("UnitToDisplayTemperatureIn"));
    }

    /// <summary>
    /// One toggle per log; State true shows that log's readings. The constructor sets properties
    /// before anyone can subscribe, so construction raises nothing observable.
    /// </summary>
    public class LogEnabledObject : INotifyPropertyChanged
    {
      private int _logNo;
      private string _description;
      private bool _state;

      public LogEnabledObject(bool state, int logno, string description)
      {
        this.LogNo = logno;
        this.State = state;
        this.Description = description;
      }
      public int LogNo
      {
        get
        {
          return _logNo;
        }
        set
        {
          _logNo = value;
          OnPropertyChanged("LogNo");
        }
      }
      public bool State
      {
        get
        {
          return _state;
        }
        set
        {
          _state = value;
          OnPropertyChanged("State");
        }
      }
      public string Description
      {
        get
        {
          return _description;
        }
        set
        {
          _description = value;
          OnPropertyChanged("Description");
        }
      }
      protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
      {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
      }

      public event PropertyChangedEventHandler PropertyChanged;
    }



    /// <summary>
    /// Animation frames are ignored. For ranges under a day, the title shows both ends in the
    /// axis's text format, or one value when both read the same. For example, a date-only format
    /// over 09:00 to 17:00 of one day shows a single date. Longer ranges show "Date/Time".
    /// </summary>
    internal void DateTimeAxis_VisibleRangeChanged(DateTimeAxis dateTimeAxis, VisibleRangeChangedEventArgs e)
    {

      if (!e.IsAnimating)
      {
        // should find out when the date time changes at the same time
        TimeSpan ts = ((DateTime)e.NewVisibleRange.Max - (DateTime)e.NewVisibleRange.Min);

        if (ts.Days < 1)
        {
          string minDate = ((DateTime)e.NewVisibleRange.Min).ToString(dateTimeAxis.TextFormatting);
          string maxDate = ((DateTime)e.NewVisibleRange.Max).ToString(dateTimeAxis.TextFormatting);
          if (String.CompareOrdinal(minDate, maxDate) == 0)
          {
            dateTimeAxis.AxisTitle = maxDate;
          }
          else
          {
            dateTimeAxis.AxisTitle = minDate + " - " + maxDate;
          }
        }
        else
        {
          dateTimeAxis.AxisTitle = "Date/Time";
        }
      }
    }

    /// <summary>
    /// A fixed five-second lower bound on the x span.
    /// </summary>
    public TimeSpan? MinimumXAxis
    {
      get
      {
        return TimeSpan.FromSeconds(5);		// Let's not let the user zoom >5secs on the graph
      }
    }

    /// <summary>
    /// Called to update the Name of the rendered series in chart
    /// </summary>
    /// <param name="sensorID"> The serial number of the logger that has had its settings updated </param>
    /// <remarks>
    /// </remarks>
    internal void SensorUpdated(SerialKey sensorID)
    {
      // Only the first series whose hover tag carries this key is renamed. If it is selected, the
      // selection is reapplied so its annotations follow the new settings. Unknown keys do
      // nothing.
      ISensorSettings value;

      if (this.host.GetListOfInstruments(this.documentID).TryGetValue(sensorID, out value))
      {
        foreach (SciChart.Charting.Model.ChartSeries.IRenderableSeriesViewModel rs in this.RenderableSeriesViewModels)
        {
          LineRenderableSeriesViewModel lrs = rs as LineRenderableSeriesViewModel;
          if (lrs != null)
          {
            ViewModelTagAdditionalInformation tag = lrs.Tag as ViewModelTagAdditionalInformation;
            if (tag != null)
            {
              if (tag.Key == sensorID)
              {
                rs.DataSeries.SeriesName = value.SensorName;
                if (rs.IsSelected)
                {
                  this.SeriesSelectionChanged();
                }
                break;
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Zoom Extentts from the modifier 
    /// </summary>
    internal void ZoomExtentsModifierDoubleClicked()
    {
      // The cast is unchecked and relies on the manager set in the constructor. Clearing time
      // slicing and the manual-zoom flag lets live batches zoom to extents again.
      var vpm = this.ViewportManager as ScalingLimitedViewportManager;
      vpm.IsDoingTimeSlices = false;
      this.manuallyZoomed = false;
      if (SelectAllDataInRadioButtons != null)
        SelectAllDataInRadioButtons();
    }

    /// <summary>
    /// Allows the graph to be unloaded normally
    /// </summary>
    internal void ViewUnloaded()
    {
      // Requires DoneConstructing to have created the timer first.
      dispatcherTimer.Stop();
    }

    /// <summary>
    /// Keeps the graph showing only the last number of minutes, or everything when -1 is given
    /// </summary>
    internal void ScrollLastXMinutes(int minutes)
    {
      // A value of -1 leaves time slicing, frees the x axis, zooms to extent and clears every
      // axis's visible range. Any other value starts time slicing and applies the window at once,
      // and the timer moves it afterwards. Axes are cast to DateTimeAxis and NumericAxis without
      // checks.
      scrollToLastXMinutes = minutes;
      if (minutes == -1)
      {
        (this.ViewportManager as ScalingLimitedViewportManager).IsDoingTimeSlices = false;
        zoomHistory.ParentSurface.XAxis.IsStaticAxis = false;
        ZoomGraphToExtent();
        ((DateTimeAxis)zoomHistory.ParentSurface.XAxis).VisibleRange = null;
        foreach (IAxis axis in zoomHistory.ParentSurface.YAxes)
        {
          NumericAxis numericAxis = (NumericAxis)axis;
          numericAxis.VisibleRange = null;
        }
      }
      else
      {
        (this.ViewportManager as ScalingLimitedViewportManager).IsDoingTimeSlices = true;
        ZoomToLastXMinutes();
        zoomHistory.ParentSurface.InvalidateElement();
      }
    }

    /// <summary>
    /// A new window size clears zoom history. While nothing can be undone, the x axis is pinned to
    /// the window ending now, and each Y axis gets its maximum range. Once the user zooms, CanUndo
    /// stops the following. Example: 15 minutes at 10:30 shows 10:15 to 10:30. Values of 0 or less
    /// reset the effective window to -1.
    /// </summary>
    private void ZoomToLastXMinutes()
    {
      if (scrollToLastXMinutes > 0)
      {
        if (effectiveScrollToLastXMinutes != scrollToLastXMinutes)
        {
          effectiveScrollToLastXMinutes = scrollToLastXMinutes;
          zoomHistory.ClearHistory();
        }

        // Only follow the latest readings while the user has not zoomed
        if (!zoomHistory.CanUndo())
        {
          if (zoomHistory.ParentSurface != null)
          {
            zoomHistory.ParentSurface.XAxis.IsStaticAxis = true;
            ((DateTimeAxis)zoomHistory.ParentSurface.XAxis).VisibleRange = new DateRange(DateTime.Now - TimeSpan.FromMinutes(scrollToLastXMinutes), DateTime.Now);
            foreach (IAxis axis in zoomHistory.ParentSurface.YAxes)
            {
              NumericAxis numericAxis = (NumericAxis)axis;
              numericAxis.VisibleRange = numericAxis.GetMaximumRange();
            }
          }
        }
      }
      else
      {
        effectiveScrollToLastXMinutes = -1;
      }
    }

    /// <summary>
    /// Returns silently without series or a zoom manager, and with a message when the first x axis
    /// has no data range. The selection is reapplied and the surface invalidated before export.
    /// </summary>
    internal void PrintPreview()
    {
      if (RenderableSeriesViewModels == null)
        return;

      if (ZoomHistoryManager == null)
        return;

      if ((ZoomHistoryManager.ParentSurface.XAxes[0] as DateTimeAxis).DataRange == null)
      {
        System.Windows.Forms.MessageBox.Show("Unable to Print Preview" + Environment.NewLine + Environment.NewLine + "Graph has no data");
        return;
      }

      try
      {
        SeriesSelectionChanged();
        ZoomHistoryManager.ParentSurface.InvalidateElement();

        PrintDialog printDialog = new PrintDialog();
        // The dialog is never shown here. It only supplies a landscape printable area to size the
        // page.
        printDialog.PrintTicket.PageOrientation = PageOrientation.Landscape;

        FixedDocument document = GetPrintableDocument(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight, ZoomHistoryManager.ParentSurface as SciChartSurface, getPrintableChartTitle, documentID);

        DocumentViewer viewer = new DocumentViewer { Document = document };
        // The viewer's Print command is routed to Print(), which opens a real print dialog and
        // rebuilds the page for the chosen printer.
        viewer.CommandBindings.Add(new CommandBinding(ApplicationCommands.Print, Print));

        // Hide the search bar of the viewer
        viewer.ApplyTemplate();
        // The template must be applied first, or FindName cannot find the find-toolbar part.
        ContentControl findToolBar = viewer.Template.FindName("PART_FindToolBarHost", viewer) as ContentControl;
        findToolBar.Visibility = Visibility.Collapsed;

        Window window = new Window();
        window.Content = viewer;
        window.Title = "Print Preview";
        window.Show();
      }
      catch (Exception ex)
      {
        // Any failure while building the preview is reported in a message box.
        System.Windows.Forms.MessageBox.Show("Unable to Print Preview" + Environment.NewLine + Environment.NewLine + ex.Message);
      }
    }

    private void Print(object sender, ExecutedRoutedEventArgs e)
    {
      Print();
    }

    /// <summary>
    /// A single-page print in which only the current page can be chosen. The document is built only
    /// after the user confirms, using that printer's printable area.
    /// </summary>
    internal void Print()
    {
      if ((ZoomHistoryManager.ParentSurface.XAxes[0] as DateTimeAxis).DataRange == null)
      {
        System.Windows.Forms.MessageBox.Show("Unable to Print" + Environment.NewLine + Environment.NewLine + "Graph has no data");
        return;
      }

      PrintDialog printDialog = new PrintDialog();
      printDialog.PageRangeSelection = PageRangeSelection.CurrentPage;
      printDialog.CurrentPageEnabled = true;
      printDialog.MinPage = 1;
      printDialog.MaxPage = 1;
      printDialog.UserPageRangeEnabled = false;
      printDialog.PrintTicket.PageOrientation = PageOrientation.Landscape;

      bool? result = printDialog.ShowDialog();
      if (result.HasValue && result.Value)
      {
        FixedDocument document = GetPrintableDocument(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight, ZoomHistoryManager.ParentSurface as SciChartSurface, getPrintableChartTitle, documentID);
        printDialog.PrintDocument(document.DocumentPaginator, "Graph");
      }
    }

    /// <summary>
    /// Temporarily restyles the live surface for export. The legend becomes vertical on the right,
    /// listing visible series without checkboxes; the title comes from the callback over the x data
    /// range; axis fonts drop to 10 points; and the print theme is applied. Afterwards the legend
    /// and fonts are set to fixed on-screen values (12 points, bottom right, legend hidden) and the
    /// title is cleared. Only the theme is restored from its saved name.
    /// </summary>
    private static FixedDocument GetPrintableDocument(double width, double height, SciChartSurface surface, Func<Guid, DateTime, DateTime, string> GetPrintableTitle, Guid documentID)
    {
      FixedDocument document = new FixedDocument();

      // Show a vertical legend of the visible series for printing
      foreach (IChartModifier modifier in (surface.ChartModifier as ModifierGroup).ChildModifiers)
      {
        LegendModifier legend = modifier as LegendModifier;
        if (legend != null)
        {
          legend.GetLegendDataFor = SourceMode.AllVisibleSeries;
          legend.LegendPlacement = LegendPlacement.Right;
          legend.ShowLegend = true;
          legend.Orientation = Orientation.Vertical;
          legend.ShowVisibilityCheckboxes = false;
          // The print legend template is looked up through the surface's resources.
          legend.LegendItemTemplate = (DataTemplate)surface.FindResource("PrintingSciChartLegendItemTemplate");
        }
      }

      // If the first x axis is not a DateTimeAxis, the title callback receives MinValue and
      // MaxValue.
      DateTime from = DateTime.MinValue;
      DateTime to = DateTime.MaxValue;
      DateTimeAxis dateTimeAxis = surface.XAxes[0] as DateTimeAxis;
      if (dateTimeAxis != null)
      {
        from = (DateTime)dateTimeAxis.DataRange.Min;
        to = (DateTime)dateTimeAxis.DataRange.Max;
      }
      surface.ChartTitle = GetPrintableTitle(documentID, from, to);

      foreach (IAxis axis in surface.XAxes)
      {
        DateTimeAxis xAxis = axis as DateTimeAxis;
        if (xAxis != null)
        {
          xAxis.TitleFontSize = 10;
          xAxis.FontSize = 10;
        }
      }

      foreach (IAxis axis in surface.YAxes)
      {
        NumericAxis yAxis = axis as NumericAxis;
        if (yAxis != null)
        {
          yAxis.TitleFontSize = 10;
          yAxis.FontSize = 10;
        }
      }

      string previousTheme = SciChart.Charting.ThemeManager.GetTheme(surface);
      SciChart.Charting.ThemeManager.SetTheme(surface, "BrightSparkPrint");
      // The bitmap is 50 units smaller than the printable area in each direction, then stretched
      // uniformly onto a full-size page with a 20-unit margin. Example: a 1056 × 816 area gives a
      // 1006 × 766 image.
      BitmapSource bitmap = surface.ExportToBitmapSource(false, new System.Windows.Size(width - 50, height - 50));
      SciChart.Charting.ThemeManager.SetTheme(surface, previousTheme);

      // Restore the on screen look
      foreach (IChartModifier modifier in (surface.ChartModifier as ModifierGroup).ChildModifiers)
      {
        LegendModifier legend = modifier as LegendModifier;
        if (legend != null)
        {
          legend.GetLegendDataFor = SourceMode.AllSeries;
          legend.LegendPlacement = LegendPlacement.BottomRight;
          legend.ShowLegend = false;
          legend.ShowVisibilityCheckboxes = true;
          legend.LegendItemTemplate = null;
        }
      }

      foreach (IAxis axis in surface.XAxes)
      {
        DateTimeAxis xAxis = axis as DateTimeAxis;
        if (xAxis != null)
        {
          xAxis.TitleFontSize = 12;
          xAxis.FontSize = 12;
        }
      }

      foreach (IAxis axis in surface.YAxes)
      {
        NumericAxis yAxis = axis as NumericAxis;
        if (yAxis != null)
        {
          yAxis.TitleFontSize = 12;
          yAxis.FontSize = 12;
        }
      }

      surface.ChartTitle = string.Empty;

      document.DocumentPaginator.PageSize = new System.Windows.Size(width, height);

      FixedPage page = new FixedPage();
      page.Width = document.DocumentPaginator.PageSize.Width;
      page.Height = document.DocumentPaginator.PageSize.Height;

      System.Windows.Controls.Image image = new System.Windows.Controls.Image();
      image.Source = bitmap;
      image.Stretch = Stretch.Uniform;
      image.Margin = new Thickness(20);
      page.Children.Add(image);

      PageContent content = new PageContent();
      ((IAddChild)content).AddChild(page);
      document.Pages.Add(content);

      return document;
    }

    /// <summary>
    /// Clears the selection before export and restores it in the finally block, so the image has no
    /// highlighting and the selection comes back even if export fails. If several series were
    /// selected, only the last one found is reselected.
    /// </summary>
    private void CopyToClipboard()
    {
      // Unselect the series so the copied picture looks like the normal graph
      SciChart.Charting.Model.ChartSeries.IRenderableSeriesViewModel selected = null;
      foreach (SciChart.Charting.Model.ChartSeries.IRenderableSeriesViewModel s in RenderableSeriesViewModels)
      {
        if (s.IsSelected)
        {
          selected = s;
          s.IsSelected = false;
        }
      }

      try
      {
        SeriesSelectionChanged();
        BitmapSource bitmap = ZoomHistoryManager.ParentSurface.ExportToBitmapSource();
        Clipboard.SetImage(bitmap);
      }
      finally
      {
        if (selected != null)
        {
          selected.IsSelected = true;
        }
        SeriesSelectionChanged();
      }
    }

    /// <summary>
    /// Index of the next palette colour. Past the palette limit it also seeds the random colour.
    /// </summary>
    int sensorNo = 0;

    /// <summary>
    /// Refreshes the min/max annotations for every selected line. With nothing selected, the
    /// previous NaN values stay.
    /// </summary>
    public bool SelectedSeriesShowMinMax
    {
      get { return _SelectedSeriesShowMinMax; }
      set
      {
        _SelectedSeriesShowMinMax = value;
        foreach (SciChart.Charting.Model.ChartSeries.IRenderableSeriesViewModel s in this.RenderableSeriesViewModels)
        {
          LineRenderableSeriesViewModel lrs = s as LineRenderableSeriesViewModel;
          if (lrs != null)
          {
            if (lrs.IsSelected)
            {
              UpdateAnnotationsForMinMax(lrs);
            }
          }
        }
        OnPropertyChanged("SelectedSeriesShowMinMax");
        OnPropertyChanged("HideMinMaxLine");
        OnPropertyChanged("HideLimitAnnotations");
      }
    }

    /// <summary>
    /// Refreshes the limit annotations for every selected line. With nothing selected, the previous
    /// values stay.
    /// </summary>
    public bool SelectedSeriesShowLimits
    {
      get { return _SelectedSeriesShowLimits; }
      set
      {
        _SelectedSeriesShowLimits = value;
        foreach (SciChart.Charting.Model.ChartSeries.IRenderableSeriesViewModel s in this.RenderableSeriesViewModels)
        {
          LineRenderableSeriesViewModel lrs = s as LineRenderableSeriesViewModel;
          if (lrs != null)
          {
            if (lrs.IsSelected)
            {
              UpdateAnnotationsForLimits(lrs);
            }
          }
        }
        OnPropertyChanged("SelectedSeriesShowLimits");
      }
    }

    /// <summary>
    /// The sensor is found through the data series' Tag, which is the SerialKey set in
    /// InnerAddInstrument. Its limits are converted to the display unit so they sit on the same
    /// scale as the line. A missing key, an unknown sensor or the option being off all give NaN on
    /// the default axis, which hides the lines.
    /// </summary>
    private void UpdateAnnotationsForLimits(LineRenderableSeriesViewModel lrs)
    {
      OnPropertyChanged("HideLimitAnnotations");

      if (lrs == null)
      {
        this.YAxisForLimitAnnotations = "DefaultAxisId";
        this.HighLimit = Double.NaN;
        this.LowLimit = Double.NaN;
      }
      else
      {
        // We actually need to lookup the limits off the logger and display them
        if (this.SelectedSeriesShowLimits)
        {
          // the serialkey object is a serialkey
          SerialKey sk = lrs.DataSeries.Tag as SerialKey;
          if (sk != null)
          {
            // can we locate the instrument
            IReadOnlyDictionary<SerialKey, ISensorSettings> loggers = this.host.GetListOfInstruments(this.documentID);
            ISensorSettings value;
            if (loggers.TryGetValue(sk, out value))
            {
              this.YAxisForLimitAnnotations = lrs.YAxisId;

              this.HighLimit = this.MakeChartValueForAxis(value.HighLimit);
              this.LowLimit = this.MakeChartValueForAxis(value.LowLimit);
            }
            else
            {
              this.YAxisForLimitAnnotations = "DefaultAxisId";
              this.HighLimit = Double.NaN;
              this.LowLimit = Double.NaN;
            }
          }
          else
          {
            this.YAxisForLimitAnnotations = "DefaultAxisId";
            this.HighLimit = Double.NaN;
            this.LowLimit = Double.NaN;
          }
        }
        else
        {
          this.YAxisForLimitAnnotations = "DefaultAxisId";
          this.HighLimit = Double.NaN;
          this.LowLimit = Double.NaN;
        }
      }
    }

    /// <summary>
    /// Needs to take a value in the native format of the input data
    /// Then convert it to display format (as its being charted)
    /// </summary>
    /// <param name="value"> Value to convert </param>
    /// <returns>  </returns>
    private double MakeChartValueForAxis(TORLANOR.ThermaDataStudio.Extension.ReadingHandler.Reading value)
    {
      // Values below -2000 give NaN, matching the load's treatment of out-of-range readings. Each
      // type is converted into the display unit and rounded to the display's decimal places.
      if (value.Value < -2000)
        return Double.NaN;
      else
      {
        switch (value.ReadingType)
        {
          case ReadingType.Temperature:
            {
              double temperature = (double)value.Value;

              if (displayFormat.UnitToDisplayTemperatureIn == TemperatureDisplayUnit.Fahrenheit)
              {
                temperature *= 1.8;
                temperature += 32;
              }

              temperature = Math.Round(temperature, displayFormat.DecimalPlaces);

              return temperature;
            }
          // Example: 68 °F shown in Celsius gives (68 − 32) / 1.8 = 20.
          case ReadingType.TemperatureFahrenheit:
            {
              double temperature = (double)value.Value;

              if (displayFormat.UnitToDisplayTemperatureIn == TemperatureDisplayUnit.Celsius)
              {
                temperature -= 32;
                temperature /= 1.8;
              }

              temperature = Math.Round(temperature, displayFormat.DecimalPlaces);

              return temperature;
            }
          // Subtracts the 273.15 Kelvin-to-Celsius offset first, then converts like a Celsius
          // value. Example: 293.15 gives 20 °C, or 68 °F.
          case ReadingType.EvaporatorProbe:
            {
              double temperature = (double)value.Value;
              temperature -= 273.15;

              if (displayFormat.UnitToDisplayTemperatureIn == TemperatureDisplayUnit.Fahrenheit)
              {
                temperature *= 1.8;
                temperature += 32;
              }

              temperature = Math.Round(temperature, displayFormat.DecimalPlaces);

              return temperature;
            }
          // Humidity ignores the temperature unit and is only rounded.
          case ReadingType.Humidity:
            {
              double humidity = (double)value.Value;
              humidity = Math.Round(humidity, displayFormat.DecimalPlaces);

              return humidity;
            }
          // Unknown reading types give NaN and are not plotted.
          default:
            return Double.NaN;
        }
      }
    }

    /// <summary>
    /// Limits start as NaN, so no limit lines show until a series is selected with limits turned
    /// on.
    /// </summary>
    private double _LowLimit = Double.NaN;
    private double _HighLimit = Double.NaN;
    public double LowLimit
    {
      get { return _LowLimit; }
      set { _LowLimit = value; OnPropertyChanged("LowLimit"); }
    }

    public double HighLimit
    {
      get { return _HighLimit; }
      set { _HighLimit = value; OnPropertyChanged("HighLimit"); }
    }

    /// <summary>
    /// NaN hides the min/max annotations. These values follow YAxisForAnnotations, which can point
    /// at the humidity axis.
    /// </summary>
    private double _MaxY1 = Double.NaN;
    private double _MinY1 = Double.NaN;
    public double MaxY1
    {
      get { return _MaxY1; }
      set { _MaxY1 = value; OnPropertyChanged("MaxY1"); }
    }

    public double MinY1
    {
      get { return _MinY1; }
      set { _MinY1 = value; OnPropertyChanged("MinY1"); }
    }

    /// <summary>
    /// The axis the min/max annotations bind to. It reverts to "DefaultAxisId" whenever annotations
    /// are cleared.
    /// </summary>
    private string _YAxisForAnnotations = "DefaultAxisId";
    public string YAxisForAnnotations
    {
      get { return _YAxisForAnnotations; }
      set
      {
        _YAxisForAnnotations = value;
        OnPropertyChanged("YAxisForAnnotations");
      }
    }

    private string _YAxisForLimitAnnotations = "DefaultAxisId";
    public string YAxisForLimitAnnotations
    {
      get { return _YAxisForLimitAnnotations; }
      set { _YAxisForLimitAnnotations = value; OnPropertyChanged("YAxisForLimitAnnotations"); }
    }

    /// <summary>
    /// Stays hidden unless the selected-series controls are enabled and the min/max option is on.
    /// Both setters raise this.
    /// </summary>
    public bool HideMinMaxLine
    {
      get { return !EnableSelectedSeriesControls || !_SelectedSeriesShowMinMax; }
    }

    public bool HideLimitAnnotations
    {
      get { return !EnableSelectedSeriesControls || !_SelectedSeriesShowLimits; }
    }

    /// <summary>
    /// Colours handed out in order to sensors with no configured colour. A sorted copy is offered
    /// in the colour picker.
    /// </summary>
    private static List<Color> probeColor = new List<Color>()
    {
      Colors.Black,
      Color.FromArgb(255, 255, 141, 20),
      Color.FromArgb(255, 0, 117, 0),
      Color.FromArgb(255, 0, 0, 255),
      Color.FromArgb(255, 117, 0, 117),
      Color.FromArgb(255, 0, 255, 0),
      Color.FromArgb(255, 255, 0, 255),
      Color.FromArgb(255, 0, 117, 117),
      Color.FromArgb(255, 255, 255, 0),
      Color.FromArgb(255, 117, 117, 117),
      Color.FromArgb(255, 0, 255, 255),
      Color.FromArgb(255, 0, 0, 117),
      Color.FromArgb(255, 117, 0, 0),
      Color.FromArgb(255, 255, 0, 0),
      Color.FromArgb(255, 117, 117, 0),
      Color.FromArgb(255, 184, 184, 184),
      Color.FromArgb(255, 255, 88, 61),
      Color.FromArgb(255, 255, 255, 172),
      Colors.MediumBlue,
      Colors.DarkViolet,
      Colors.Violet,
      Colors.Orange,
      Colors.Yellow,
      Colors.Pink,
      Color.FromArgb(255, 149, 62, 111),
      Color.FromArgb(255, 148, 31, 27),
      Color.FromArgb(255, 87, 92, 126),
      Color.FromArgb(255, 246, 87, 148),
      Color.FromArgb(255, 228, 47, 167),
      Color.FromArgb(255, 191, 121, 6),
      Color.FromArgb(255, 49, 200, 244),
      Color.FromArgb(255, 195, 254, 222),
      Color.FromArgb(255, 1, 54, 100),
      Color.FromArgb(255, 204, 66, 94),
      Color.FromArgb(255, 250, 44, 240),
      Color.FromArgb(255, 187, 43, 97),
      Color.FromArgb(255, 217, 252, 62),
      Color.FromArgb(255, 29, 79, 25),
      Color.FromArgb(255, 94, 125, 27),
      Color.FromArgb(255, 61, 205, 167),
      Color.FromArgb(255, 34, 110, 13),
      Color.FromArgb(255, 223, 63, 207),
      Color.FromArgb(255, 14, 6, 84),
      Color.FromArgb(255, 25, 59, 246),
      Color.FromArgb(255, 213, 146, 128),
      Color.FromArgb(255, 30, 89, 177),
      Color.FromArgb(255, 95, 165, 199),
      Color.FromArgb(255, 23, 126, 19),
      Color.FromArgb(255, 55, 72, 189),
      Color.FromArgb(255, 214, 244, 83),
      Color.FromArgb(255, 12, 121, 87),
      Color.FromArgb(255, 100, 229, 183),
      Color.FromArgb(255, 211, 127, 183),
      Color.FromArgb(255, 143, 230, 16),
      Color.FromArgb(255, 63, 50, 236),
      Color.FromArgb(255, 126, 234, 158),
      Color.FromArgb(255, 83, 82, 122),
      Color.FromArgb(255, 14, 209, 38),
      Color.FromArgb(255, 242, 34, 246),
      Color.FromArgb(255, 19, 190, 36),
      Color.FromArgb(255, 83, 184, 209),
      Color.FromArgb(255, 1, 148, 180),
      Color.FromArgb(255, 253, 99, 66),
      Color.FromArgb(255, 234, 128, 174),
      Color.FromArgb(255, 173, 139, 13),
      Color.FromArgb(255, 156, 255, 14),
      Color.FromArgb(255, 109, 29, 142),
      Color.FromArgb(255, 8, 90, 54),
      Color.FromArgb(255, 190, 59, 244),
      Color.FromArgb(255, 9, 59, 189),
      Color.FromArgb(255, 131, 175, 192),
      Color.FromArgb(255, 170, 216, 178),
      Color.FromArgb(255, 179, 15, 203),
      Color.FromArgb(255, 139, 17, 136),
      Color.FromArgb(255, 66, 234, 79),
      Color.FromArgb(255, 85, 80, 177),
      Color.FromArgb(255, 212, 112, 245),
      Color.FromArgb(255, 173, 245, 184),
      Color.FromArgb(255, 164, 228, 178),
      Color.FromArgb(255, 208, 167, 237),
      Color.FromArgb(255, 153, 210, 33),
      Color.FromArgb(255, 65, 189, 210),
      Color.FromArgb(255, 41, 136, 230),
      Color.FromArgb(255, 31, 91, 135),
      Color.FromArgb(255, 89, 89, 23),
      Color.FromArgb(255, 120, 23, 234),
      Color.FromArgb(255, 6, 198, 169),
      Color.FromArgb(255, 34, 208, 247),
      Color.FromArgb(255, 120, 186, 189),
      Color.FromArgb(255, 169, 143, 101),
      Color.FromArgb(255, 135, 130, 236),
      Color.FromArgb(255, 25, 104, 82),
      Color.FromArgb(255, 84, 123, 38),
      Color.FromArgb(255, 88, 225, 249),
      Color.FromArgb(255, 11, 18, 91),
      Color.FromArgb(255, 2, 108, 226),
      Color.FromArgb(255, 249, 116, 173),
      Color.FromArgb(255, 162, 53, 233),
      Color.FromArgb(255, 89, 173, 196),
      Color.FromArgb(255, 176, 210, 242),
      Color.FromArgb(255, 114, 233, 29),
      Color.FromArgb(255, 137, 56, 12),
      Color.FromArgb(255, 195, 159, 17),
      Color.FromArgb(255, 220, 7, 89),
      Color.FromArgb(255, 105, 86, 86),
      Color.FromArgb(255, 99, 13, 124),
      Color.FromArgb(255, 109, 124, 46),
      Color.FromArgb(255, 219, 207, 125),
      Color.FromArgb(255, 221, 97, 43),
      Color.FromArgb(255, 20, 100, 116),
      Color.FromArgb(255, 109, 198, 122),
      Color.FromArgb(255, 119, 200, 203),
      Color.FromArgb(255, 104, 152, 38),
      Color.FromArgb(255, 166, 160, 131),
      Color.FromArgb(255, 255, 128, 0),
      Color.FromArgb(255, 255, 0, 128),
      Color.FromArgb(255, 224, 163, 135),
    };

    /// <summary>
    /// Hover-tag data for one series. Name and type are fetched through the supplied delegates on
    /// every read, so both delegates must be set.
    /// </summary>
    public class ViewModelTagAdditionalInformation : INotifyPropertyChanged
    {
      private Func<SerialKey, ILoggerType> _GetInstrumentType;
      private Func<SerialKey, string> _GetInstrumentName;

      internal SerialKey Key
      {
        get
        {
          return key;
        }
      }

      public string InstrumentName
      {
        get
        {
          return _GetInstrumentName(key);
        }
        set
        {
          this.NotifyPropertyChanged("InstrumentName");
        }
      }

      /// <summary>
      /// Collapses the name row to zero pixels when there is no name. Row1Height does the same for
      /// the type.
      /// </summary>
      public GridLength Row0Height
      {
        get
        {
          if (String.IsNullOrEmpty(InstrumentName))
          {
            return new GridLength(0, GridUnitType.Pixel);
          }
          else
            return new GridLength(15);
        }
      }

      public GridLength Row1Height
      {
        get
        {
          if (String.IsNullOrEmpty(InstrumentType))
          {
            return new GridLength(0, GridUnitType.Pixel);
          }
          else
            return new GridLength(15);
        }
      }


      public string InstrumentType
      {
        get
        {
          return _GetInstrumentType(key).ModelTitle;
        }
        set
        {
          _InstrumentType = value;
          this.NotifyPropertyChanged("InstrumentType");
        }
      }

      private string _InstrumentName;
      private string _InstrumentType;
      private string _SerialNumber;

      private SerialKey key;
      private ISensorSettings value;

      public string SerialNumber
      {
        get { return _SerialNumber; }
        set
        {
          _SerialNumber = value;
          NotifyPropertyChanged("SerialNumber");
        }
      }

      public ViewModelTagAdditionalInformation(SerialKey key, ISensorSettings value, Func<SerialKey, ILoggerType> GetLoggerType, Func<SerialKey, string> GetInstrumentName)
      {
        this.key = key;
        this.value = value;
        this.SerialNumber = key.ToSerialNumberString();
        this._GetInstrumentType = GetLoggerType;
        this._GetInstrumentName = GetInstrumentName;
      }

      public event PropertyChangedEventHandler PropertyChanged;

      private void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
      {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
      }

      /// <summary>
      /// Raising every header property makes the bindings re-read the delegates, so the header
      /// reflects the current name and type.
      /// </summary>
      internal void BeingShown()
      {
        // The information for the header is only looked up when the annotation is shown, it is not cached

        NotifyPropertyChanged("SerialNumber");
        NotifyPropertyChanged("InstrumentType");
        NotifyPropertyChanged("InstrumentName");
        NotifyPropertyChanged("Row0Height");
        NotifyPropertyChanged("Row1Height");
      }
    }

    private ILogger _diagLogger;
    private readonly Func<Guid, DateTime, DateTime, string> getPrintableChartTitle;

    /// <summary>
    /// Clicking a legend label makes its series the only selected one and reapplies highlighting
    /// and annotations.
    /// </summary>
    internal void LegendTextMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      TextBlock fe = sender as TextBlock;
      if (fe != null)
      {
        Grid g = fe.Parent as Grid;
        if (g != null)
        {
          object sss = g.ToolTip;
        }
        XySeriesInfo sci = fe.DataContext as XySeriesInfo;
        if (sci != null)
        {
          foreach (SciChart.Charting.Model.ChartSeries.IRenderableSeriesViewModel r in RenderableSeriesViewModels)
          {
            r.IsSelected = false;
          }

          sci.RenderableSeries.IsSelected = true;
          this.SeriesSelectionChanged();
        }
      }
    }

    /// <summary>
    /// Clicking a legend marker opens the colour picker for that series.
    /// </summary>
    internal void LegendPointMarkerMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      FrameworkElement fe = sender as FrameworkElement;
      if (fe != null)
      {
        FastLineRenderableSeriesForMvvm d = fe.DataContext as FastLineRenderableSeriesForMvvm;
        if (d != null)
        {
          // Show the colour picker
          ShowColourChangerWPF(d);
        }
      }
    }

    /// <summary>
    /// App-specific saves write only the application configuration, so the line keeps its current
    /// colour, and series built later for this key use it when the document has no colour.
    /// File-specific saves recolour the line and write the document configuration. Both can be
    /// chosen together. The configuration key is the sensor key's string form.
    /// </summary>
    private void ShowColourChangerWPF(FastLineRenderableSeriesForMvvm ds)
    {
      var ced = new ColorPickerWindow(this, ds.Stroke, ds.DataSeries.SeriesName, build);
      var ret = ced.ShowDialog();

      if (ret != null && ret.Value)
      {
        SerialKey key = (ds.Tag as ViewModelTagAdditionalInformation).Key;

        if (ced.ColourSaveChoice.HasFlag(ColorPickerWindow.SaveColourAs.AppSpecific))
        {
          // set the file colour
          appConfiguration.GetSection("Graph").GetSection("Colours").GetSection(key.ToString()).Value = ced.SelectedColor.ToString();
        }

        if (ced.ColourSaveChoice.HasFlag(ColorPickerWindow.SaveColourAs.FileSpecific))
        {
          ds.Stroke = ced.SelectedColor;
          documentConfiguration.GetSection("Graph").GetSection("Colours").GetSection(key.ToString()).Value = ced.SelectedColor.ToString();
        }
      }
    }

    private void ShowColourChangerWindowsForms(FastLineRenderableSeriesForMvvm ds)
    {
      using (System.Windows.Forms.ColorDialog _colorDialog = new System.Windows.Forms.ColorDialog())
      {
        _colorDialog.Color = ColorHelpers.ToWinFormsColor(ds.Stroke);
        _colorDialog.AllowFullOpen = true;
        _colorDialog.SolidColorOnly = true;

        if (_colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
        {
          ds.Stroke = ColorHelpers.ToWPFColor(_colorDialog.Color);
        }
      }
    }

    /// <summary>
    /// Returns a fresh sorted copy on each read, so the palette order used for assignment is not
    /// changed. Hues within 0.01 of each other count as equal and are ordered by red, then green,
    /// then blue.
    /// </summary>
    public List<Color> AvailableColoursForColourPicker
    {
      get
      {
        List<Color> ret = new List<Color>();

        ret.AddRange(probeColor);

        ret.Sort((left, right) => 
        {
          float h1 = left.GetHue();
          float h2 = right.GetHue();

          if (Math.Abs(h1 - h2) > 0.01)
            return h1.CompareTo(h2);
          else if (left.R != right.R)
            return left.R.CompareTo(right.R);
          else if (left.G != right.G)
            return left.G.CompareTo(right.G);
          else if (left.B != right.B)
            return left.B.CompareTo(right.B);
          else
            return 0;
        });

        return ret;
      }
    }

    /// <summary>
    /// A key the host does not know adds nothing, but the select-all state is still recomputed.
    /// </summary>
    internal void SensorAdded(SerialKey sensorID)
    {
      // Find the sensor
      ISensorSettings value;

      if (this.host.GetListOfInstruments(this.documentID).TryGetValue(sensorID, out value))
      {
        InnerAddInstrument(sensorID, value);
      }

      this.UpdateSelectAllCheckbox();
    }

    private bool _SelectedSeriesShowMinMax = false;
    private bool _SelectedSeriesShowLimits = false;
    private bool _SelectedSeriesShowPoints;

    /// <summary>
    /// Only IsVisible changes matter here. They keep the select-all checkbox in step with the
    /// per-series checkboxes.
    /// </summary>
    private void NewViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "IsVisible")
      {
        UpdateSelectAllCheckbox();
      }
    }

    /// <summary>
    /// Writes the backing field directly, because the public setter would change every series. All
    /// visible gives true, none gives false, and anything else gives null. An empty collection
    /// counts as all visible.
    /// </summary>
    private void UpdateSelectAllCheckbox()
    {
      int countVisible = 0;

      foreach (SciChart.Charting.Model.ChartSeries.IRenderableSeriesViewModel rs in this.RenderableSeriesViewModels)
      {
        if (rs.IsVisible)
        {
          countVisible++;
        }
      }

      if (countVisible == this.RenderableSeriesViewModels.Count)
      {
        _SelectAllItems = true;
      }
      else
      {
        if (countVisible == 0)
        {
          _SelectAllItems = false;
        }
        else
        {
          _SelectAllItems = null;
        }
      }
      OnPropertyChanged("SelectAllItems");

      this.SeriesSelectionChanged();
    }

    private void InnerAddInstrument(SerialKey key, ISensorSettings value)
    {
      XyDataSeries<DateTime, double> ds = new XyDataSeries<DateTime, double>
      {
        SeriesName = value.SensorName
        ,
        AcceptsUnsortedData = isReadOnly ? false : true // In Read Only mode, this is probably the wrong setting for performance, however its required to display
        // Live data in order
      };

      // The data series Tag holds the raw key for limit lookup. The renderable series Tag holds
      // the hover information that SensorUpdated matches on.
      ds.Tag = key;

      var rs = new SciChart.Charting.Model.ChartSeries.LineRenderableSeriesViewModel
      {
        DataSeries = ds,
        DrawNaNAs = LineDrawMode.Gaps,
        ResamplingMode = ResamplingMode.Auto,
        StrokeThickness = 1,
        Stroke = GetColorForInstrument(key),
        Tag = MakeTagForHover(key, value),
        StyleKey = displayFormat.UnitToDisplayTemperatureIn == TemperatureDisplayUnit.Fahrenheit ? "DegreesFStyle" : "DegreesCStyle"
      };

      // Visibility changes feed UpdateSelectAllCheckbox through this handler.
      rs.PropertyChanged += NewViewModel_PropertyChanged;

      // Humidity series move to the second axis and turn on its title and visibility. Nothing here
      // turns them off again.
      if (value.SensorReadsIn == SensorReadsType.Humidity)
      {
        rs.StyleKey = "RelativeHumidityStyle";
        humidityAxisInUse = true;
        Y2Title = "Relative Humidity (%rh)";
        rs.YAxisId = "HumidityAxis";
        ShowHumidityAxis = Visibility.Visible;
      }

      RenderableSeriesViewModels.Add(rs);
      // Adding a key that is already in the map throws here.
      mapOfDataSeries.Add(key, ds);
    }

    /// <summary>
    /// Raises both the Visibility form and the bool form so bindings of either kind update.
    /// </summary>
    public Visibility ShowHumidityAxis
    {
      get
      {
        return _humidityVisible;
      }
      set
      {
        if (_humidityVisible != value)
        {
          _humidityVisible = value;
          OnPropertyChanged("ShowHumidityAxis");
          OnPropertyChanged("ShowHumidityAxisAsBool");
        }
      }
    }

    public bool ShowHumidityAxisAsBool
    {
      get
      {
        return ShowHumidityAxis == Visibility.Visible;
      }
    }

    /// <summary>
    /// The Guid of the Document that was supplied at construction time.
    /// </summary>
    public Guid DocumentID { get { return documentID; } }

    /// <summary>
    /// Each read returns a new, always-enabled command that runs CopyToClipboard.
    /// </summary>
    public System.Windows.Input.ICommand CopyCommand
    {
      get
      {
        return new AlwaysAvailableCommand(CopyToClipboard);
      }
    }
    /// <summary>
    /// CanExecute is always true and CanExecuteChanged is never raised.
    /// </summary>
    class AlwaysAvailableCommand : ICommand
    {
      private Action action;

      public AlwaysAvailableCommand(Action copyToClipboard)
      {
        action = copyToClipboard;
      }

      public event EventHandler CanExecuteChanged;

      public bool CanExecute(object parameter)
      {
        return true;
      }

      public void Execute(object parameter)
      {
        action();
      }
    }

    /// <summary>
    /// None and Document map to the bright theme and RemoteControl to the dark one, each with a
    /// Live variant for live graphs. Any other value leaves Theme unchanged but is still stored for
    /// fading, and the background is still refreshed.
    /// </summary>
    internal void ChangeTheme(Theme currentTheme)
    {
      this._currentTheme = currentTheme;

      switch (currentTheme)
      {
        case TORLANOR.ThermaDataStudio.Extension.Gui.Theme.None:
        case TORLANOR.ThermaDataStudio.Extension.Gui.Theme.Document:
          if (isReadOnly)
          {
            this.Theme = "BrightSpark";
          }
          else
          {
            this.Theme = "BrightSparkLive";
          }
          break;
        case TORLANOR.ThermaDataStudio.Extension.Gui.Theme.RemoteControl:
          if (isReadOnly)
          {
            this.Theme = "BlackSteel";
          }
          else
          {
            this.Theme = "BlackSteelLive";
          }
          break;
      }

      OnPropertyChanged("ExpanderBackground");
    }

    /// <summary>
    /// The things that would normally be drawn in WPF
    /// </summary>
    public ObservableCollection<SciChart.Charting.Model.ChartSeries.IRenderableSeriesViewModel> RenderableSeriesViewModels { get; set; }

    private string _theme;
    public string Theme
    {
      get { return _theme; }
      set { _theme = value; this.OnPropertyChanged("Theme"); }
    }

    private string _Y1Title;
    private string _Y2Title;

    public string Y1Title
    {
      get
      {
        return _Y1Title;
      }
      set
      {
        if (value != _Y1Title)
        {
          _Y1Title = value;
          OnPropertyChanged("Y1Title");
        }
      }
    }

    public string Y2Title
    {
      get
      {
        return _Y2Title;
      }
      set
      {
        if (value != _Y2Title)
        {
          _Y2Title = value;
          OnPropertyChanged("Y2Title");
        }
      }
    }

    public IViewportManager ViewportManager { get; set; }

    /// <summary>
    /// Each read returns a new command that zooms the viewport to its extents.
    /// </summary>
    public ICommand AppendDataCommand
    {
      get
      {
        return new ActionCommand(AppendData);
      }
    }

    private void AppendData()
    {
      ViewportManager.ZoomExtents();
    }

    #region

    /// <summary>
    /// Colours are chosen in this order: the document's saved colour, then the application's, then
    /// the palette for the first 100 sensors without one. After that, a random colour is seeded
    /// with sensorNo. Configured colours do not advance sensorNo. Stored strings must parse with
    /// ColorConverter.
    /// </summary>
    private System.Nullable<System.Windows.Media.Color> GetColorForInstrument(SerialKey key)
    {
      string preConfiguredFile = documentConfiguration.GetSection("Graph").GetSection("Colours").GetSection(key.ToString()).Value;
      if (preConfiguredFile != null)
      {
        return (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(preConfiguredFile);
      }

      string preConfigured = appConfiguration.GetSection("Graph").GetSection("Colours").GetSection(key.ToString()).Value;
      if (preConfigured != null)
      {
        return (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(preConfigured);
      }

      // at 100 series with random colours, we should probably start reusing the colours
      if (sensorNo < 100)
      {
        return probeColor[sensorNo++];
      }

      // Seeding with the counter makes the colour repeatable: the 101st unconfigured sensor always
      // gets the colour from seed 100.
      Random r = new Random(sensorNo++);
      return System.Windows.Media.Color.FromArgb(255, (byte)r.Next(0, 255), (byte)r.Next(0, 255), (byte)r.Next(0, 255));
    }

    #endregion

    public event PropertyChangedEventHandler PropertyChanged;

    protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Handles live batches from the host. Read-only graphs and other documents are ignored, but
    /// only after the zoom menu has been enabled. Each reading's time is converted to local time,
    /// and readings for sensors without a series are dropped.
    /// </summary>
    internal void NewDataForDocument(BatchOfDataEventArgs e)
    {
      if (!ManualZoomAvailable)
        ManualZoomAvailable = true;

      if (isReadOnly) return;

      if (e.DocumentID != documentID) return;

      using (this.GetSuspendChart())
      {
        // The lock is taken per reading, so a full load can interleave with a batch.
        foreach (HistoricReading hr in e.Readings)
        lock (mapOfDataSeries) // the document's load runs on the window's thread
        {
          IDataSeries<DateTime, double> ds;

          if (this.mapOfDataSeries.TryGetValue(hr.Serial, out ds))
          {
            // Because we are using the live graph, we need to be careful of having the TimeSpan < 10 and not include to much data
            // on the timescale. Not so far away sensors would dynamically stretch the graph
            // unless we ignore dynamic zoom extents on live data

            if (HasDetectedGap(hr.Serial, hr.DateTimeOffset.ToLocalTime().DateTime))
            {
              // Append fault line
              ds.Append(hr.DateTimeOffset.ToLocalTime().DateTime - TimeSpan.FromMilliseconds(500), new double[] { Double.NaN });
            }

            ds.Append(hr.DateTimeOffset.ToLocalTime().DateTime, new double[] { MakeChartValueForAxis(hr.Reading) });
          }
        }

        // Auto-zoom happens only in all-data mode, and only when the surface is still at its
        // extents and the user has not zoomed by hand. The check runs on the surface's dispatcher
        // because the batch may arrive on another thread.
        if (scrollToLastXMinutes == -1)
        {
          if (ZoomHistoryManager!=null)
          { 
            if (ZoomHistoryManager.ParentSurface != null)
            {
              DispatcherObject ret = ZoomHistoryManager.ParentSurface as DispatcherObject;
              if (ret != null)
              {
                  ret.Dispatcher.Invoke(() =>
                  {
                    if (ZoomHistoryManager.ParentSurface.ZoomState == ZoomStates.AtExtents && !manuallyZoomed)
                    {
                    if (ZoomGraphToExtent != null) ZoomGraphToExtent();
                  }
                  });
              }
            }
          }
        }
      }

      int total = 0;
      foreach (var item in mapOfDataSeries)
      {
        total += item.Value.Count;
      }
      IsTwoOrMorePiecesOfDataLoaded = total >= 2;
    }

    /// <summary>
    /// Runs every second: moves the last-X-minutes window if one is set, then invalidates the
    /// surface.
    /// </summary>
    private void DispatcherTimerCallback(object sender, EventArgs e)
    {
      bool ret = zoomHistory != null;
      if (ret == true)
      {
        ZoomToLastXMinutes();
        zoomHistory?.ParentSurface?.InvalidateElement();
      }
    }

    /// <summary>
    /// Live controls show only when the graph is not read-only.
    /// </summary>
    public Visibility LiveDataControlsVisible
    {
      get
      {
        if (isReadOnly)
        {
          return Visibility.Collapsed;
        }
        else
          return Visibility.Visible;
      }

    }

		/// <summary>
		/// These commands come straight from the zoom history. Undoing back to an empty history
		/// lets ZoomToLastXMinutes follow new readings again.
		/// </summary>
		public ICommand UndoZoomCommand
		{
			get
			{
				return zoomHistory.UndoCommand;
			}
		}

		public ICommand RedoZoomCommand
		{
			get
			{
				return zoomHistory.RedoCommand;
			}
		}

		/// <summary>
		/// Checks run in order and stop at the first failure with a message. The dialog's limits
		/// and starting selections are the full data ranges: x from the x axis, temperature from
		/// the first Y axis, and humidity from the second when it exists with data. On OK the
		/// chosen ranges become the visible ranges, and manuallyZoomed stops live batches from
		/// zooming to extents until a zoom-extents double-click.
		/// </summary>
		internal void ManualZoomRequested()
		{
			// at this point eh graph may not have intelligent default data in place or this is going to fail
			ManualZoomRequestWindow_Model zoomWindow = new ManualZoomRequestWindow_Model(this.displayFormat.UnitToDisplayTemperatureIn, this.ExpanderBackground);

			if (this.ZoomHistoryManager == null)
			{
				System.Windows.Forms.MessageBox.Show("Graph encountered an error - zoomHistoryManager was null");
				return;
			}

			if (this.ZoomHistoryManager.ParentSurface == null)
			{
				System.Windows.Forms.MessageBox.Show("Graph encountered an error - ParentSurface was null");
				return;
			}

			if (this.ZoomHistoryManager.ParentSurface.XAxis == null || this.ZoomHistoryManager.ParentSurface.XAxis.DataRange == null)
			{
				System.Windows.Forms.MessageBox.Show("Can't zoom graph until there is data to zoom upon");
				return;
			}

			if (zoomWindow.DateTimeAxis == null)
			{
				System.Windows.Forms.MessageBox.Show("Graph encountered an error - DateTimeAxis was null");
				return;
			}

			if (zoomWindow.TemperatureAxis == null)
			{
				System.Windows.Forms.MessageBox.Show("Graph encountered an error - TemperatureAxis was null");
				return;
			}

			if (zoomWindow.HumidityAxis == null)
			{
				System.Windows.Forms.MessageBox.Show("Graph encountered an error - HumidityAxis was null");
				return;
			}

			if (this.ZoomHistoryManager.ParentSurface.YAxes == null)
			{
				System.Windows.Forms.MessageBox.Show("Graph encountered an error - ParentSurface.YAxes was null");
				return;
			}

			if (this.ZoomHistoryManager.ParentSurface.YAxes.Count <= 0)
			{
				System.Windows.Forms.MessageBox.Show("Graph encountered an error - ParentSurface.YAxes was empty");
				return;
			}


			zoomWindow.DateTimeAxis.MaximumAxisValue = (DateTime)this.ZoomHistoryManager.ParentSurface.XAxis.DataRange.Max;
			zoomWindow.DateTimeAxis.MinimumAxisValue = (DateTime)this.ZoomHistoryManager.ParentSurface.XAxis.DataRange.Min;

			zoomWindow.DateTimeAxis.SelectedMaximumAxisValue = (DateTime)this.ZoomHistoryManager.ParentSurface.XAxis.DataRange.Max;
			zoomWindow.DateTimeAxis.SelectedMinimumAxisValue = (DateTime)this.ZoomHistoryManager.ParentSurface.XAxis.DataRange.Min;

			if (this.ZoomHistoryManager.ParentSurface.YAxes[0].DataRange != null)
			{
				zoomWindow.TemperatureAxis.MaximumAxisValue = (double)this.ZoomHistoryManager.ParentSurface.YAxes[0].DataRange.Max;
				zoomWindow.TemperatureAxis.MinimumAxisValue = (double)this.ZoomHistoryManager.ParentSurface.YAxes[0].DataRange.Min;

				zoomWindow.TemperatureAxis.SelectedMaximumAxisValue = (double)this.ZoomHistoryManager.ParentSurface.YAxes[0].DataRange.Max;
				zoomWindow.TemperatureAxis.SelectedMinimumAxisValue = (double)this.ZoomHistoryManager.ParentSurface.YAxes[0].DataRange.Min;

				zoomWindow.TemperatureAxisEnabled = Visibility.Visible;
			}
			else
			{
				zoomWindow.TemperatureAxisEnabled = Visibility.Collapsed;
			}

			// A second axis without a data range leaves HumidityAxisEnabled at the dialog model's
			// default.
			if (this.ZoomHistoryManager.ParentSurface.YAxes.Count > 1)
			{
				if (this.ZoomHistoryManager.ParentSurface.YAxes[1] != null)
				{
					if (this.ZoomHistoryManager.ParentSurface.YAxes[1].DataRange != null)
					{
						zoomWindow.HumidityAxis.MaximumAxisValue = (double)this.ZoomHistoryManager.ParentSurface.YAxes[1].DataRange.Max;
						zoomWindow.HumidityAxis.MinimumAxisValue = (double)this.ZoomHistoryManager.ParentSurface.YAxes[1].DataRange.Min;

						zoomWindow.HumidityAxis.SelectedMaximumAxisValue = (double)this.ZoomHistoryManager.ParentSurface.YAxes[1].DataRange.Max;
						zoomWindow.HumidityAxis.SelectedMinimumAxisValue = (double)this.ZoomHistoryManager.ParentSurface.YAxes[1].DataRange.Min;

						zoomWindow.HumidityAxisEnabled = Visibility.Visible;
					}
				}
			}
			else
			{
				zoomWindow.HumidityAxisEnabled = Visibility.Collapsed;
			}

			try
			{
				ManualZoomRequestWindow mzrw = new ManualZoomRequestWindow(zoomWindow);

				bool? x = mzrw.ShowDialog();

				if (x.HasValue && x.Value)
				{
					(this.ZoomHistoryManager.ParentSurface.XAxis as DateTimeAxis).VisibleRange = new SciChart.Data.Model.DateRange(zoomWindow.DateTimeAxis.SelectedMinimumAxisValue, zoomWindow.DateTimeAxis.SelectedMaximumAxisValue);
					this.ZoomHistoryManager.ParentSurface.YAxes[0].VisibleRange = new SciChart.Data.Model.DoubleRange(zoomWindow.TemperatureAxis.SelectedMinimumAxisValue, zoomWindow.TemperatureAxis.SelectedMaximumAxisValue);

					if (this.ZoomHistoryManager.ParentSurface.YAxes.Count > 1)
					{
						this.ZoomHistoryManager.ParentSurface.YAxes[1].VisibleRange = new SciChart.Data.Model.DoubleRange(zoomWindow.HumidityAxis.SelectedMinimumAxisValue, zoomWindow.HumidityAxis.SelectedMaximumAxisValue);
					}

					manuallyZoomed = true;
				}
			}
			catch (Exception)
			{
				// Failures in the dialog or bad values are swallowed. With a debugger attached,
				// execution breaks here first.
				if (Debugger.IsAttached)
				{
					Debugger.Break();
				}

				// if the user failed to add sensible values
			}
		}

    public string DisplayDateTimeAs
    {
      get
      {
        return _displayDateTimeAsOnAxis;
      }

      private set
      {
        _displayDateTimeAsOnAxis = value;
        OnPropertyChanged("DisplayDateTimeAs");
      }
    }

    public string DisplayTimeAsOnAxis
    {
      get
      {
        return _DisplayTimeAsOnAxis;
      }
      private set
      {
        _DisplayTimeAsOnAxis = value;
        OnPropertyChanged("DisplayTimeAsOnAxis");
      }
    }

    private string _displayDateTimeAsOnAxis = "dd MMM yyyy";
    private string _DisplayTimeAsOnAxis = "HH:mm:ss";
    private string _cursorTextFormattingOnAxis = "F";
    /// <summary>
    /// Set by a confirmed manual zoom and cleared by a zoom-extents double-click. While it is set,
    /// live batches do not zoom to extents.
    /// </summary>
    private bool manuallyZoomed;

    internal void YAxis1_SizeChanged()
    {
      OnPropertyChanged("AxisY2Width");
    }

    /// <summary>
    /// Also raises both Hide properties, because they are computed from this flag.
    /// </summary>
    public bool EnableSelectedSeriesControls
    {
      get { return enableSelectedSeriesControls; }
      set
      {
        if (enableSelectedSeriesControls != value)
        {
          enableSelectedSeriesControls = value;
          OnPropertyChanged("EnableSelectedSeriesControls");
          OnPropertyChanged("HideMinMaxLine");
          OnPropertyChanged("HideLimitAnnotations");
        }
      }
    }

    /// <summary>
    /// A unit change clears every series and reloads the whole document from the host inside one
    /// chart suspension, because stored points are already converted; temperature style keys are
    /// switched too. GetSuspendChart must be set by then. Log toggles reuse this branch to reapply
    /// filtering. Date or time format changes only rebuild the axis format strings.
    /// </summary>
    private void DisplayFormat_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "UnitToDisplayTemperatureIn")
      {
        if (displayFormat.UnitToDisplayTemperatureIn == TemperatureDisplayUnit.Fahrenheit)
        {
          this.Y1Title = "Temperature (°F)";
        }
        else
        {
          this.Y1Title = "Temperature (°C)";
        }

        using (this.GetSuspendChart())
        {
          foreach (IDataSeries<DateTime, double> s in this.mapOfDataSeries.Values)
          {
            s.Clear();
          }

          foreach (IRenderableSeriesViewModel s in this.RenderableSeriesViewModels)
          {
            // Only styles named for degrees are switched. Humidity styles are left alone.
            if (s.StyleKey.ToUpperInvariant().Contains("DEGREESFSTYLE") || s.StyleKey.ToUpperInvariant().Contains("DEGREESCSTYLE"))
            {
              s.StyleKey = displayFormat.UnitToDisplayTemperatureIn == TemperatureDisplayUnit.Fahrenheit ? "DegreesFStyle" : "DegreesCStyle";
            }
          }

          AppendReadingsToGraph(this);
        }
      }

      if (e.PropertyName == "DateFormat" || e.PropertyName == "TimeFormat")
      {
        // The date part is fixed. Example: a 12-hour setting gives the cursor format "dd MMM yyyy
        // hh:mm:ss tt".
        DisplayDateTimeAs = "dd MMM yyyy";
        if (displayFormat.TimeFormat == TORLANOR.ThermaDataStudio.Extension.Handlers.TimeFormat.Twelve)
        {
          DisplayTimeAsOnAxis = "hh:mm:ss tt";
        }
        else
        {
          DisplayTimeAsOnAxis = "HH:mm:ss";
        }

        CursorTextFormattingOnAxis = DisplayDateTimeAs + " " + DisplayTimeAsOnAxis;
      }
    }

    public string CursorTextFormattingOnAxis
    {
      get
      {
        return _cursorTextFormattingOnAxis;
      }
      private set
      {
        _cursorTextFormattingOnAxis = value;
        OnPropertyChanged("CursorTextFormattingOnAxis");
      }
    }

    /// <summary>
    /// Gets the brush to return to the bound panels to restore their original behaviour
    /// </summary>
    public System.Windows.Media.Brush ExpanderBackground
    {
      // Calls AxisBackingColor on every read, so that callback must be set before this is bound.
      get
      {
        return this.AxisBackingColor();
      }
    }

    /// <summary>
    /// Turning this on puts markers on selected lines and clears them elsewhere; turning it off
    /// clears all markers. Unlike SeriesSelectionChanged, it does not check visibility.
    /// </summary>
    public bool SelectedSeriesShowPoints
    {
      get { return _SelectedSeriesShowPoints; }
      set
      {
        _SelectedSeriesShowPoints = value;

        if (value)
        {
          foreach (SciChart.Charting.Model.ChartSeries.IRenderableSeriesViewModel s in this.RenderableSeriesViewModels)
          {
            SciChart.Charting.Model.ChartSeries.LineRenderableSeriesViewModel l = s as LineRenderableSeriesViewModel;
            if (l != null)
            {
              if (s.IsSelected)
              {
                l.PointMarker = new EllipsePointMarker
                {
                  Fill = l.Stroke.Value,
                  Stroke = Colors.White,
                  StrokeThickness = 2,
                  Width = 10,
                  Height = 10
                };
              }
              else
              {
                l.PointMarker = null;
              }
            }
          }
        }
        else
        {
          foreach (SciChart.Charting.Model.ChartSeries.IRenderableSeriesViewModel s in this.RenderableSeriesViewModels)
          {
            SciChart.Charting.Model.ChartSeries.LineRenderableSeriesViewModel l = s as LineRenderableSeriesViewModel;
            if (l != null)
            {
              l.PointMarker = null;
            }
          }
        }

        OnPropertyChanged("SelectedSeriesShowPoints");
      }
    }

    /// <summary>
    /// Exposes the manager created in the constructor. The view's surface attaches itself as its
    /// ParentSurface.
    /// </summary>
    public IZoomHistoryManager ZoomHistoryManager
    {
      get
      {
        return zoomHistory;
      }
    }

    /// <summary>
    /// Returns a fixed hint telling the user how to save a single log to a new file.
    /// </summary>
    public string multiLogInfo
    {
      get
      {
        StringBuilder sb = new StringBuilder();
        sb.Append("To save a single log to a new file, please choose File > Save As > Options");
        return sb.ToString();
      }
    }
  }
}
