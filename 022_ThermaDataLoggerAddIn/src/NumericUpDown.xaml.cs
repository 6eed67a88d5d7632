/*
 * Spin-box user control holding a decimal Value. The dependency property coerces each assigned
 * value into the range from Minimum to Maximum. Its change callback then turns the old and new
 * values into a bubbling ValueChanged routed event. The up and down buttons step Value by one
 * through the same path.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ThermaDataLoggerAddIn {
    /// <summary>
    /// NumericUpDown
    /// <para>Hopefully an improvement on the clunky and inflexible Microsoft NumericUpDown</para>
    /// 
    /// </summary>
    public partial class NumericUpDown : UserControl {
        /// <summary>
        /// Defaults to zero. CoerceValue runs before OnValueChanged, so listeners only ever see
        /// clamped values.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(decimal), typeof(NumericUpDown),
                new FrameworkPropertyMetadata(decimal.Zero, OnValueChanged, CoerceValue));

        public static readonly RoutedEvent ValueChangedEvent =
            EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble,
                typeof(RoutedPropertyChangedEventHandler<decimal>), typeof(NumericUpDown));

        public NumericUpDown() {
            InitializeComponent();

            // Minimum and Maximum are plain properties, so changing them does not re-coerce the
            // current Value. A new range applies only from the next assignment.
            Maximum = 100;
            Minimum = decimal.Zero;
        }

        public decimal Value {
            get { return (decimal)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public decimal Maximum { get; set; }
        public decimal Minimum { get; set; }

        private static object CoerceValue(DependencyObject element, object value) {
            decimal newValue = (decimal)value;
            NumericUpDown numUpDown = (NumericUpDown)element;
            // With the defaults of 0 and 100, an assigned 150 becomes 100 and -3 becomes 0.
            newValue = Math.Max(numUpDown.Minimum, Math.Min(numUpDown.Maximum, newValue));
            return newValue;
        }

        private static void OnValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
            NumericUpDown numUpDown = (NumericUpDown)obj;

            RoutedPropertyChangedEventArgs<decimal> e = new RoutedPropertyChangedEventArgs<decimal>((decimal)args.OldValue,
                (decimal)args.NewValue, ValueChangedEvent);

            numUpDown.OnValueChanged(e);
        }

        public event RoutedPropertyChangedEventHandler<decimal> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        protected virtual void OnValueChanged(RoutedPropertyChangedEventArgs<decimal> args) {
            RaiseEvent(args);
        }

        private void upButton_Click(object sender, EventArgs e) {
            // At Maximum the increment is coerced back to the unchanged value, so WPF raises no
            // ValueChanged event.
            Value++;
        }

        private void downButton_Click(object sender, EventArgs e) {
            Value--;
        }
    }
}
