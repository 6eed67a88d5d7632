/*
 * Builds an account-settings page in code. Each control is filled from Settings.Default when the
 * page is constructed and copied back by SaveChanges, so edits stay only in the controls until
 * SaveChanges runs. The legacy fields and the platform API key are all shown at once, whatever the
 * checkbox says; the checkbox only sets the stored ClickatellPlatform value.
 */
using System.Windows;
using System.Windows.Controls;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;

namespace ClickatellSMS
{
    /// <summary>
    /// Account page: the legacy interface's server, user, password and API id, or the platform
    /// interface's API key, and the sender shown on messages.
    /// </summary>
    public class SMSAccountDetails : UserControl
    {
        private readonly CheckBox platform = new CheckBox { Content = "Use the Clickatell platform (API key)" };
        private readonly TextBox url = new TextBox();
        private readonly TextBox user = new TextBox();
        private readonly PasswordBox password = new PasswordBox();
        private readonly TextBox api = new TextBox();
        private readonly TextBox apiKey = new TextBox();
        private readonly TextBox from = new TextBox();

        public SMSAccountDetails(IAlertViewerHost host)
        {
            platform.IsChecked = Properties.Settings.Default.ClickatellPlatform;
            url.Text = Properties.Settings.Default.ClickatellURL;
            user.Text = Properties.Settings.Default.ClickatellUser;
            // A PasswordBox keeps its text in Password rather than Text, so it is both set and
            // read through that property.
            password.Password = Properties.Settings.Default.ClickatellPassword;
            api.Text = Properties.Settings.Default.ClickatellAPI;
            apiKey.Text = Properties.Settings.Default.ClickatellAPIKey;
            from.Text = Properties.Settings.Default.ClickatellFromAddress;

            var panel = new StackPanel { Margin = new Thickness(8) };
            panel.Children.Add(platform);
            // Each pair adds a caption above its control, in this order. Typing the tuple element
            // as Control lets the TextBoxes and the PasswordBox share one loop.
            foreach (var pair in new (string, Control)[] { ("Server", url), ("User name", user), ("Password", password), ("API id", api), ("API key", apiKey), ("From", from) })
            {
                panel.Children.Add(new TextBlock { Text = pair.Item1, Margin = new Thickness(0, 6, 0, 0) });
                panel.Children.Add(pair.Item2);
            }
            Content = panel;
        }

        public void SaveChanges()
        {
            // IsChecked is a nullable bool. Comparing it to true stores false for both the
            // unchecked and the indeterminate state.
            Properties.Settings.Default.ClickatellPlatform = platform.IsChecked == true;
            Properties.Settings.Default.ClickatellURL = url.Text;
            Properties.Settings.Default.ClickatellUser = user.Text;
            Properties.Settings.Default.ClickatellPassword = password.Password;
            Properties.Settings.Default.ClickatellAPI = api.Text;
            Properties.Settings.Default.ClickatellAPIKey = apiKey.Text;
            Properties.Settings.Default.ClickatellFromAddress = from.Text;
        }
    }
}
