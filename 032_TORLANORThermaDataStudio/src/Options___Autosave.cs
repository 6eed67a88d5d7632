/*
 * Options page that turns the auto-recover interval into a track bar position. ApplySettings runs
 * once from the constructor to load the settings, and GlobalOkButtonPressed writes them back.
 */
using System;
using System.Windows.Forms;
using TORLANOR.ThermaDataStudio.Standard;

namespace TORLANOR.ThermaDataStudio
{
    internal partial class Options___Autosave : DevExpress.XtraEditors.XtraUserControl
    {
        private readonly ApplicationSettings appSettings;
        /// <summary>
        /// Intervals in seconds, indexed by track bar position; position 3 means 10 seconds,
        /// position 10 means 1440.
        /// </summary>
        private readonly int[] _defaultValues = { 1, 2, 5, 10, 30, 60, 120, 180, 360, 720, 1440 };

        internal Options___Autosave(ApplicationSettings appSettings)
        {
            this.appSettings = appSettings;
            InitializeComponent();
            ApplySettings();

        }

        private void ApplySettings()
        {
            banner.Text = "Auto Recover";
            autosaveOnOffChechBox.Checked = appSettings.AutoSaveEnabled;
            for (int i = 0; i < _defaultValues.Length; i++)
            {
                // TotalSeconds is truncated, so 90.5 becomes 90. A rate matching no entry, such as
                // 45 seconds, leaves the designer's track bar value.
                if (_defaultValues[i] == (int)appSettings.AutoSaveRate.TotalSeconds)
                {
                    tbAutoRecoverInterval.Value = i;
                    break;
                }
            }
        }

        private void autosaveOnOffChechBox_CheckStateChanged(object sender, EventArgs e)
        {

        }

        public void GlobalOkButtonPressed()
        {
            appSettings.AutoSaveEnabled = autosaveOnOffChechBox.Checked;
            // Position is mapped back through the table, so position 6 stores 120 seconds.
            appSettings.AutoSaveRate = TimeSpan.FromSeconds(_defaultValues[tbAutoRecoverInterval.Value]);
        }
    }
}
