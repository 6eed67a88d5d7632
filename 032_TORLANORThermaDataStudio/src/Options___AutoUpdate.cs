/*
 * Options page that copies the auto-update and analytics flags from the shared ApplicationSettings
 * into two check boxes in the constructor, and writes them back in GlobalOKButtonPressed. When
 * IsRunningAsUWP is true, the auto-update box is hidden and that setting is neither read nor
 * written.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using TORLANOR.ThermaDataStudio.Standard;

namespace TORLANOR.ThermaDataStudio
{
    internal partial class Options___AutoUpdate : UserControl
    {
        private readonly ApplicationSettings settings;

        public Options___AutoUpdate(ApplicationSettings settings)
        {
            this.settings = settings;
            InitializeComponent();
            banner.Text = "Privacy";
            if (IsRunningAsUWP)
            {
                chkAutoUpdate.Visible = false;
            }
            else
            {
                chkAutoUpdate.Checked = settings.AutoUpdateEnabled;
            }
            chkAnalyticsOptIn.Checked = settings.AnalyticsEnabled;
        }

        internal void GlobalOKButtonPressed()
        {
            if (!IsRunningAsUWP)
            {
                settings.AutoUpdateEnabled = chkAutoUpdate.Checked;
            }
            settings.AnalyticsEnabled = chkAnalyticsOptIn.Checked;
        }

        public bool IsRunningAsUWP
        {
            get
            {
                // Any exception from the helper counts as not packaged, so the auto-update option
                // stays visible and saved.
                try
                {
                    return new DesktopBridge.Helpers().IsRunningAsUwp();
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        private void PrivacyButton_Click(object sender, EventArgs e)
        {
            // Opens the privacy page with the shell's default handler; the returned process object
            // is disposed at once.
            using (Process.Start("http://vendor.example/privacy"))
            {
            }
        }
    }
}
