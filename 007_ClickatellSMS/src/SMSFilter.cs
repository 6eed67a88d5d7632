/*
 * Builds a per-probe alarm filter page from the host's probe list and the filter strings stored in
 * the current user's registry. Each probe becomes an SMSFilterItem parsed from its stored string,
 * shown as a row of four checkboxes bound to the item plus a delay box. Edits change only the
 * items in memory. SaveChanges writes each item's string back under its serial number.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Microsoft.Win32;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;

namespace ClickatellSMS
{
    /// <summary>
    /// Filter page: per probe, which alarm changes send a message and how long to wait first.
    /// Stored per serial number under the key AlarmOccured reads.
    /// </summary>
    public class SMSFilter : UserControl
    {
        private const string FiltersKey = @"Software\TORLANOR Ltd\ThermaData Studio\SMS\Filters";
        private readonly List<SMSFilterItem> items = new List<SMSFilterItem>();

        public SMSFilter(IAlertViewerHost host, ClickatellSMSSupport owner)
        {
            var panel = new StackPanel { Margin = new Thickness(8) };
            // CreateSubKey opens the key or creates it. On a first run the key is empty, so every
            // probe starts from the empty-string default.
            using (RegistryKey rkFilters = Registry.CurrentUser.CreateSubKey(FiltersKey))
            {
                foreach (IProbeInformation probe in host.RequestListOfProbes())
                {
                    var item = new SMSFilterItem(probe.SerialNumber, (string)rkFilters.GetValue(probe.SerialNumber, string.Empty), probe.Name);
                    items.Add(item);
                    var row = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 2, 0, 2) };
                    row.Children.Add(new TextBlock { Text = item.DisplayName, Width = 160 });
                    foreach (var flag in new[] { ("Enter high", nameof(SMSFilterItem.EnterHighLimit)), ("Enter low", nameof(SMSFilterItem.EnterLowLimit)), ("Leave high", nameof(SMSFilterItem.LeaveHighLimit)), ("Leave low", nameof(SMSFilterItem.LeaveLowLimit)) })
                    {
                        var box = new CheckBox { Content = flag.Item1, Margin = new Thickness(4, 0, 4, 0), DataContext = item };
                        // IsChecked binds two-way by default, so ticking a box sets the matching
                        // property on the item given as DataContext.
                        box.SetBinding(CheckBox.IsCheckedProperty, new Binding(flag.Item2));
                        row.Children.Add(box);
                    }
                    row.Children.Add(new TextBlock { Text = "Delay (min)", Margin = new Thickness(8, 0, 4, 0) });
                    var delay = new TextBox { Width = 50, Text = item.DelayAlarmBy.TotalMinutes.ToString() };
                    // The text is parsed when the box loses focus. "2.5" gives 2.5 minutes, while
                    // "-3", "0" or non-numeric text gives TimeSpan.Zero, though the box keeps
                    // showing what was typed.
                    delay.LostFocus += (s, e) => item.DelayAlarmBy = double.TryParse(delay.Text, out double minutes) && minutes > 0 ? TimeSpan.FromMinutes(minutes) : TimeSpan.Zero;
                    row.Children.Add(delay);
                    panel.Children.Add(row);
                }
            }
            Content = new ScrollViewer { Content = panel };
        }

        public void SaveChanges()
        {
            using (RegistryKey rkFilters = Registry.CurrentUser.CreateSubKey(FiltersKey))
            {
                foreach (SMSFilterItem item in items)
                {
                    // Only the listed probes are overwritten. Values stored under serial numbers
                    // of probes not in the current list are left as they were.
                    rkFilters.SetValue(item.SerialNumber, item.GetRegistryString());
                }
            }
        }
    }
}
