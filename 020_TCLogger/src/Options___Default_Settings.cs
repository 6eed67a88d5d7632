/*
 * WPF options page that lists the names of the stored defaults from DefaultsManager. A button
 * opens the WinForms DefaultsDisplayForm as a modal dialog over the host's window. The list is
 * filled when the page is created and refilled after the dialog closes, so adds and deletes made
 * there show up.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MSDataSource.AddInViews;

namespace TCLogger
{
    /// <summary>
    /// Options page listing the stored logger defaults, with the way to change them.
    /// </summary>
    public class Options___Default_Settings : UserControl
    {
        private readonly IMSDataSourceHost2 host;
        private readonly ListBox defaults = new ListBox { MinHeight = 200 };

        public Options___Default_Settings(IMSDataSourceHost2 host)
        {
            this.host = host;
            var configure = new Button { Content = "Configure Defaults...", HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(0, 8, 0, 0) };
            configure.Click += (sender, e) => ConfigureDefaults();
            var panel = new StackPanel { Margin = new Thickness(8) };
            panel.Children.Add(new TextBlock { Text = "Stored defaults that can be sent to a TC logger:" });
            panel.Children.Add(defaults);
            panel.Children.Add(configure);
            Content = panel;
            FillList();
        }

        private void FillList()
        {
            // Each call assigns a fresh list, a snapshot of the names rather than a live view, so
            // it must be called again after any change.
            defaults.ItemsSource = DefaultsManager.DefaultSettings.Select(s => s.SettingName).ToList();
        }

        private void ConfigureDefaults()
        {
            using (var defaultsForm = new DefaultsDisplayForm(host))
            {
                // Win32WindowWrapper presents the host's window handle as the owner, so the
                // WinForms dialog centres on the WPF host and stays modal to it. The using block
                // disposes the form once it closes.
                defaultsForm.ShowDialog(new Win32WindowWrapper(host.GetHandle()));
            }
            FillList();
        }
    }
}
