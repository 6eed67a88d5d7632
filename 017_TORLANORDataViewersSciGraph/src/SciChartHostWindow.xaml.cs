/*
 * Code-behind for a document's graph control: it passes chart events and user input to the view
 * model and gives the view model delegates that reach back into the view. Most handlers forward
 * straight to a view-model method. Delegates that the model calls to touch the UI go through the
 * control's Dispatcher. SciChart_Loaded hands that dispatcher to the model, and
 * UserControl_Unloaded tells the model the view is gone. Legend tooltips are filled in when their
 * labels become visible, using tag information attached to each series.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.ChartModifiers;
using SciChart.Charting;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Model.ChartData;
using System.Windows.Input;
using SciChart.Charting.Visuals.Events;
using System.Windows.Media.Effects;

namespace TORLANOR.DataViewers.SciGraph
{
    /// <summary>
    /// Interaction logic for SciChartHostWindow.xaml</summary>
    public partial class SciChartHostWindow : UserControl
    {
        private readonly SciChartViewModel model;

        private readonly Guid _controlID;

        internal SciChartViewModel ViewModel => model;

        public Guid ControlID => _controlID;

        /// <summary>
        /// The graph of one document: the view model's chart managers go to the surface, and the
        /// view model gets the window's callbacks (axis width and colour, zoom, suspending drawing).
        /// </summary>
        internal SciChartHostWindow(SciChartViewModel model)
        {
            this.model = model;
            _controlID = Guid.NewGuid();
            InitializeComponent();
            DataContext = model;

            // The surface uses the view model's zoom history and viewport manager, so their state
            // stays with the model.
            SciChart.ZoomHistoryManager = model.ZoomHistoryManager;
            SciChart.ViewportManager = model.ViewportManager;
            // This modifier is appended to the group declared for the surface, and the cast
            // expects ChartModifier to be a ModifierGroup. A double-click on the chart then
            // reaches the model through NotifyZoomExtentsModifier_OnUserZoomExtents.
            var zoomExtentsModifier = new NotifyZoomExtentsModifier();
            zoomExtentsModifier.OnUserZoomExtents += NotifyZoomExtentsModifier_OnUserZoomExtents;
            ((ModifierGroup)SciChart.ChartModifier).ChildModifiers.Add(zoomExtentsModifier);

            model.GetAxisY1Width = GetAxisY1ActualWidth;
            model.AxisBackingColor = GetAxisBackingColor;
            model.SelectAllDataInRadioButtons = SelectAllDataInRadioButtons;
            // SuspendUpdates returns a disposable token, and chart drawing stays suspended until
            // the model disposes what this delegate gave it.
            model.GetSuspendChart = () => SciChart.SuspendUpdates();
            model.ZoomGraphToExtent = ZoomExtents;
        }

        private void SelectAllDataInRadioButtons()
        {
            // BeginInvoke queues the change without waiting, so the model's call returns before
            // the radio button is checked.
            this.Dispatcher.BeginInvoke(new Action(() => AllDataRadioButton.IsChecked = true));
        }

        private void ZoomExtents()
        {
            // Invoke blocks the calling thread until the chart has zoomed to extents on the UI
            // thread.
            this.Dispatcher.Invoke(() => { this.SciChart.ZoomExtents(); });
        }

        private void SeriesSelectionModifier_SelectionChanged(object sender, EventArgs e)
        {
            model.SeriesSelectionChanged();
        }

        private double GetAxisY1ActualWidth()
        {
            // The expander's width is subtracted from the axis width.
            return yaxis1.ActualWidth - mainExpander.ActualWidth;
        }

        private void Yaxis1_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            model.YAxis1_SizeChanged();
        }

        private Brush GetAxisBackingColor()
        {
            return ThemeManager.ThemeProvider.SciChartBackground;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }


        private void PointMarker_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            model.LegendPointMarkerMouseLeftButtonDown(sender, e);
            // Marking the event handled stops it bubbling on to parent elements.
            e.Handled = true;
        }

        private void ScrollLastXMinutes(object sender, RoutedEventArgs e)
        {
            if (sender is RadioButton radioButton)
            {
                if (radioButton.Tag != null)
                {
                    // The radio button's Tag holds a whole number: a Tag of "30" calls
                    // ScrollLastXMinutes(30), while a Tag that is not an integer does nothing.
                    var resultCon = int.TryParse(radioButton.Tag.ToString(), out var result);


                    if (resultCon)
                        if (model != null)
                            this.Dispatcher.Invoke(() => model.ScrollLastXMinutes(result));
                }
            }
        }

        private void SciChart_Loaded(object sender, RoutedEventArgs e)
        {
            // The model receives the UI dispatcher only once the chart has loaded.
            model.DoneConstructing(this.Dispatcher);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            model.ViewUnloaded();
        }

        private void PointMarker_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            model.LegendTextMouseLeftButtonDown(sender, e);
        }

        private void ManualZoom(object sender, RoutedEventArgs e)
        {
            if (model != null)
            {
                // Any exception from the manual-zoom request is shown in a message box rather than
                // propagated.
                try
                {
                    model.ManualZoomRequested();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Caught error showing manual zoom " + ex.ToString());
                }
            }
            else
            {
                MessageBox.Show("Graph encountered an error - model was null");
            }

        }

        private void DateTimeAxis_VisibleRangeChanged(object sender, VisibleRangeChangedEventArgs e)
        {
            model.DateTimeAxis_VisibleRangeChanged(sender as DateTimeAxis, e);
        }

        private void Label_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only a change to visible has an effect; a label being hidden is left alone.
            if (e.NewValue is bool)
            {
                var visible = (bool)e.NewValue;
                if (visible)
                {
                    var ctxt = (sender as Label).DataContext;
                    if (ctxt != null)
                    {
                        // A label bound directly to tag information just tells that information it
                        // is being shown.
                        if (ctxt is SciChartViewModel.ViewModelTagAdditionalInformation viewModelCtxt)
                            viewModelCtxt.BeingShown();

                        if (ctxt is XySeriesInfo traceCtxt)
                        {
                            // For a trace tooltip, the information comes from the series' Tag, and
                            // the label's parent Grid has its rows sized and its labels filled
                            // from it.
                            var traceSeries = traceCtxt.RenderableSeries as FastLineRenderableSeriesForMvvm;
                            var tagInfo = traceSeries.Tag as SciChartViewModel.ViewModelTagAdditionalInformation;
                            if (tagInfo != null)
                            {
                                var toolTipGrid = (Grid)(sender as Label).Parent;
                                tagInfo.BeingShown();
                                foreach (RowDefinition rowDef in toolTipGrid.RowDefinitions) 
                                {
                                    // Rows and labels are matched by substring of their Name, so
                                    // only a row whose name contains Row0 or Row1, or a label
                                    // whose name contains one of the three keys, is updated.
                                    if (rowDef.Name.Contains("Row0"))
                                        rowDef.Height = tagInfo.Row0Height;
                                    if (rowDef.Name.Contains("Row1"))
                                        rowDef.Height = tagInfo.Row1Height;
                                }

                                foreach (Control control in toolTipGrid.Children)
                                {
                                    if (control is Label theLabel)
                                    {
                                        if (theLabel.Name.Contains("ToolTipSerialNumber"))
                                            theLabel.Content = tagInfo.SerialNumber;
                                        if (theLabel.Name.Contains("ToolTipInstrumentType"))
                                            theLabel.Content = tagInfo.InstrumentType;
                                        if (theLabel.Name.Contains("ToolTipInstrumentName"))
                                            theLabel.Content = tagInfo.InstrumentName;
                                    }
                                }

                            }
                        }
                    }

                }


            }
        }


        private void NotifyZoomExtentsModifier_OnUserZoomExtents(object sender, EventArgs e)
        {
            model.ZoomExtentsModifierDoubleClicked();
        }
    }
}
