/*
 * Carries a battery value as an attached int property on a WindowsFormsHost and pushes each change
 * to the hosted WinForms battery meter. Setting the property through SetValue fires the change
 * callback, which copies the new value into the meter only when the host's child is a
 * WinFormsBatteryMeter2; any other host just stores the number.
 */
using System.Diagnostics.CodeAnalysis;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Forms.Integration;

namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
    /// <summary>
    /// Attached property to bind the current battery meter host to.
    /// </summary>
    [SuppressMessage("Major Code Smell", "S3904:Assembly-level System.CLSCompliantAttribute should be added", Justification = "Not needed, this is internal only.")]
    [ExcludeFromCodeCoverage]
    public static class BatteryMeterHostMap
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.RegisterAttached("Value", typeof(int), typeof(BatteryMeterHostMap),
                new PropertyMetadata(PropertyChanged));

        private static void PropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is WindowsFormsHost host)
            {
                if (host.Child is WinFormsBatteryMeter2 meter)
                {
                    if (e.NewValue != null)
                        meter.Value = Convert.ToInt32(e.NewValue, CultureInfo.InvariantCulture);
                }
            }
        }

        public static int GetValue(WindowsFormsHost o)
        {
            if (o == null)
                throw new ArgumentNullException(nameof(o));

            return (int)o.GetValue(ValueProperty);
        }

        public static void SetValue(WindowsFormsHost o, string value)
        {
            if (o == null)
                throw new ArgumentNullException(nameof(o));

            // The string is parsed with the invariant culture, so "75" becomes 75; text that is
            // not an integer throws before anything is stored.
            o.SetValue(ValueProperty, Convert.ToInt32(value, CultureInfo.InvariantCulture));
        }
    }
}
