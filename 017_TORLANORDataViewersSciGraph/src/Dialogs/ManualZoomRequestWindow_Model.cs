/*
 * Holds the bindable state for a dialog in which the user picks a zoom range on a date-time axis,
 * a temperature axis and a humidity axis. The constructor builds one generic axis model per axis,
 * each with a fixed minimum gap between the selected ends, and picks the temperature label format
 * from the display unit. Each axis model raises PropertyChanged both for the value that was set
 * and for the derived bounds that depend on it. A bound view can use these to keep the "from" and
 * "to" choices at least one gap apart. Two Visibility properties wrap boolean flags that show or
 * hide the temperature and humidity axes.
 */
using System;
using System.CodeDom;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using TORLANOR.ThermaDataStudio.Extension.Handlers;

namespace TORLANOR.DataViewers.SciGraph.Dialogs
{
    public class ManualZoomRequestWindow_Model : INotifyPropertyChanged
    {
        #region private fields
        private Brush _ExpanderBackground;
        private string _TemperatureAxisDisplayFormat;
        private bool _TemperatureAxisEnabled;
        private bool _HumidityAxisEnabled;
        #endregion



        #region constructor
        public ManualZoomRequestWindow_Model(TemperatureDisplayUnit unitToDisplayTemperatureIn, Brush background)
        {
            ExpanderBackground = background;
            // The minimum gap is one second for the time axis and 0.1 for each numeric axis.
            DateTimeAxis = new AxisModel<DateTime, TimeSpan>(TimeSpan.FromSeconds(1));
            TemperatureAxis = new AxisModel<double, double>(0.1);
            HumidityAxis = new AxisModel<double, double>(0.1);

            // Any unit other than Fahrenheit falls through to the Celsius format.
            if (unitToDisplayTemperatureIn == TemperatureDisplayUnit.Fahrenheit)
            {
                TemperatureAxisDisplayFormat = "###0.0 °F";
            }
            else
            {
                TemperatureAxisDisplayFormat = "###0.0 °C";
            }
        }
        #endregion

        #region Public Properties
        public Brush ExpanderBackground
        {
            get => _ExpanderBackground;
            set
            {
                _ExpanderBackground = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// These three are plain auto-properties, so assigning a new axis after construction raises
        /// no change notification.
        /// </summary>
        public AxisModel<DateTime, TimeSpan> DateTimeAxis { get; set; }
        public AxisModel<double, double> TemperatureAxis { get; set; }
        public AxisModel<double, double> HumidityAxis { get; set; }

        public string TemperatureAxisDisplayFormat
        {
            get => _TemperatureAxisDisplayFormat;
            set
            {
                _TemperatureAxisDisplayFormat = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// The setter maps Hidden to false just like Collapsed, so setting Hidden reads back as
        /// Collapsed. Both flags start false, so both axes stay collapsed until a setter receives
        /// Visible.
        /// </summary>
        public Visibility HumidityAxisEnabled
        {
            get
            {
                return _HumidityAxisEnabled == true ? Visibility.Visible : Visibility.Collapsed;
            }
            set
            {
                if (value == Visibility.Visible)
                {
                    _HumidityAxisEnabled = true;
                }
                else
                {
                    _HumidityAxisEnabled = false;
                }
                NotifyPropertyChanged();
            }
        }
        public Visibility TemperatureAxisEnabled
        {
            get
            {
                return _TemperatureAxisEnabled == true ? Visibility.Visible : Visibility.Collapsed;
            }
            set
            {
                if (value == Visibility.Visible)
                {
                    _TemperatureAxisEnabled = true;
                }
                else
                {
                    _TemperatureAxisEnabled = false;
                }
                NotifyPropertyChanged();
            }
        }

        #endregion

        #region events
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName supplies the calling property's name, so setters can call this without
        /// arguments.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion



        #region Inner Classes
        /// <summary>
        /// Range state for one axis, where T is the axis value type and Z is the type of the gap
        /// between two values. The comparisons and the arithmetic on minDifference run through
        /// dynamic, so the constructor accepts only the pairs (DateTime, TimeSpan) and (double,
        /// double). Any other pair throws after the field is assigned.
        /// </summary>
        public class AxisModel<T, Z> : INotifyPropertyChanged where T: IComparable
        {
            public AxisModel(Z minDifference)
            {
                this.minDifference = minDifference;

                if (typeof(T) == typeof(DateTime) && typeof(Z) == typeof(TimeSpan))
                    return;
                if (typeof(T) == typeof(double) && typeof(Z) == typeof(double))
                    return;
                throw new InvalidOperationException("Generic types don't support the methods we need");
            }

            #region events
            private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
            #endregion

            #region public events
            public event PropertyChangedEventHandler PropertyChanged;
            #endregion

            #region private properties
            private T _MinimumAxisValue;
            private T _MaximumAxisValue;
            private T _SelectedMinimumAxisValue;
            private T _SelectedMaximumAxisValue;
            /// <summary>
            /// The smallest allowed distance between the selected minimum and the selected maximum.
            /// </summary>
            private readonly Z minDifference;
            #endregion

            #region properties
            public T MinimumAxisValue
            {
                get => _MinimumAxisValue;
                set
                {
                    _MinimumAxisValue = value;
                    NotifyPropertyChanged();
                }
            }
            public T MaximumAxisValue
            {
                get => _MaximumAxisValue;
                set
                {
                    _MaximumAxisValue = value;
                    NotifyPropertyChanged();
                }
            }

            /// <summary>
            /// Upper limit for the "from" choice: the selected maximum minus the gap, capped at the
            /// full-range maximum. With a selected maximum of 50, a gap of 0.1 and a maximum of 60,
            /// the result is 49.9.
            /// </summary>
            public T From_MaxAxisValue
            {
                get
                {
                    dynamic temp = _SelectedMaximumAxisValue - (dynamic)minDifference;
                    if (temp < _MaximumAxisValue)
                    {
                        return (T)temp;
                    }
                    return _MaximumAxisValue;
                }
            }

            /// <summary>
            /// Lower limit for the "to" choice: the selected minimum plus the gap, floored at the
            /// full-range minimum. It reads the clamping property rather than the field, so the
            /// clamp below runs first. A selected minimum of 20 gives 20.1.
            /// </summary>
            public T To_MinAxisValue
            {
                get
                {
                    dynamic temp = SelectedMinimumAxisValue + (dynamic)minDifference;
                    if (temp > _MinimumAxisValue)
                    {
                        return (T)temp;
                    }
                    return _MinimumAxisValue;
                }
            }

            public T SelectedMinimumAxisValue
            {
                // Reading this getter can change state. If the stored minimum lies within one gap
                // of the selected maximum, or above it, it is lowered to that maximum minus the
                // gap without any notification. With a maximum of 30 and a stored 35, it becomes
                // 29.9.
                get
                {
                    dynamic temp = _SelectedMaximumAxisValue - (dynamic)minDifference;
                    if (_SelectedMinimumAxisValue > temp)
                    {
                        _SelectedMinimumAxisValue = (T)temp;
                    }
                    return _SelectedMinimumAxisValue;
                }
                set
                {
                    _SelectedMinimumAxisValue = value;
                    NotifyPropertyChanged();
                    NotifyPropertyChanged(nameof(To_MinAxisValue));
                    // Raising a change for the opposite end makes bound views re-read both values,
                    // which is what triggers the clamp after a minimum is entered.
                    NotifyPropertyChanged(nameof(SelectedMaximumAxisValue));
                }
            }
            public T SelectedMaximumAxisValue
            {
                get => _SelectedMaximumAxisValue;
                set
                {
                    _SelectedMaximumAxisValue = value;
                    NotifyPropertyChanged();
                    NotifyPropertyChanged(nameof(From_MaxAxisValue));
                    // Re-notifying the minimum makes views re-read it through the clamping getter,
                    // so a lowered maximum pulls the minimum down with it.
                    NotifyPropertyChanged(nameof(SelectedMinimumAxisValue));
                }
            }

            #endregion
        }
        #endregion
    }
}
