/*
 * WPF options page whose text is rebuilt every second by a DispatcherTimer. It shows the add-in's
 * assembly version, the count and names of the HID devices that match one vendor and product id
 * pair, and the result of the internet check passed in by the caller. The timer starts in the
 * constructor and stops only in Dispose, so the page keeps refreshing until it is disposed.
 */
using System;
using System.Text;
using System.Windows.Controls;
using System.Windows.Threading;
using MSDataSource.AddInViews;
using TORLANOR.GALLAVIA;

namespace TCLogger
{
    /// <summary>
    /// Options page showing the add-in's version, the TC loggers connected, and whether the
    /// internet can be reached; refreshed every second while shown.
    /// </summary>
    public class Options___Logger_Information : UserControl, IDisposable
    {
        private readonly IMSDataSourceHost2 host;
        /// <summary>
        /// Supplied by the caller and invoked on every tick on the UI thread, so a slow check
        /// stalls the page on each refresh.
        /// </summary>
        private readonly Func<bool> isConnectedToInternet;
        private readonly TextBlock information = new TextBlock { Margin = new System.Windows.Thickness(8) };
        private readonly DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };

        public Options___Logger_Information(IMSDataSourceHost2 host, Func<bool> isConnectedToInternet)
        {
            this.host = host;
            this.isConnectedToInternet = isConnectedToInternet;
            Content = information;
            timer.Tick += (sender, e) => UpdateInformation();
            timer.Start();
            // Filled at once, so the page is not blank for the first second.
            UpdateInformation();
        }

        private void UpdateInformation()
        {
            var sb = new StringBuilder();
            sb.AppendLine("TC Logger add-in version " + typeof(TCLoggerAddin).Assembly.GetName().Version);
            // Rescanned on every tick, so a logger being plugged in or removed shows within about
            // a second.
            var devices = HIDPort.GetActiveDevices(0x483, 0xa07b);
            sb.AppendLine("Loggers connected: " + devices.Count);
            foreach (var device in devices)
            {
                sb.AppendLine("  " + device.DisplayName);
            }
            sb.AppendLine(isConnectedToInternet() ? "Connected to the internet" : "Not connected to the internet");
            information.Text = sb.ToString();
        }

        /// <summary>
        /// Stopping the timer ends the ticks; the page is not refreshed after this.
        /// </summary>
        public void Dispose()
        {
            timer.Stop();
        }
    }
}
