/*
 * Shows the logger settings editor in a dialog. The embedded configuration control is seeded first
 * with the host, then with the support object's settings, the instrument type and the battery
 * level. A combo box lists the designer's placeholder item followed by each non-null entry of
 * DefaultsManager.Items, and choosing an entry after the placeholder reloads the control from it.
 * The caller reads Settings once the dialog closes with OK.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using MSDataSource.AddInViews;
using DevExpress.LookAndFeel;

namespace TORLANOR.ThermaDataLite
{
    partial class SettingsDialog : XtraForm
    {
        /// <summary>
        /// Kept so a later defaults selection can re-initialise the control with the same
        /// instrument type and battery level.
        /// </summary>
        private readonly IMSReadingFormat2 _format;
        private readonly GetSettingsSupportObject _sso;
        private readonly ILoggerType _instrumentType;

        //*****************************************************************************
        //Public Contructors
        //*****************************************************************************

        public SettingsDialog(GetSettingsSupportObject sso,
                              IMSReadingFormat2 format,
                              IMSDataSourceHost theHost,
                              ILoggerType  instrumentType)
        {
            _sso = sso;
            _instrumentType = instrumentType;
                _format = format;

            // Must precede the Initialise calls, because the designer code creates
            // configureInstrumentUserControl1.
            InitializeComponent();
            configureInstrumentUserControl1.Initialise(theHost);

            configureInstrumentUserControl1.Initialise(sso, instrumentType, sso.ConfigurationInformation.BatteryLevelPercentage);

            // Index 0 is the designer's "Get Defaults" placeholder, which the selection handler
            // ignores.
            GetDefaults.SelectedIndex = 0;
            foreach (var wrapper in DefaultsManager.Items)
            {
                if (null != wrapper)
                {
                    GetDefaults.Properties.Items.Add(wrapper);
                }
            }
            
            // A count below 2 means only the placeholder is present, so there is nothing to
            // choose.
            if(GetDefaults.Properties.Items.Count < 2)
            {
                GetDefaults.Enabled = false;
            }
        }

        /// <summary>
        /// Gets the settings that will be applied to the instrument 
        /// </summary>
        public IWriteableLoggerSettings Settings =>  configureInstrumentUserControl1?.Settings;


        //*****************************************************************************
        //Event Handlers
        //*****************************************************************************
        private void button2_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Asks for confirmation before sending, as this clears the data on the device
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            // Fb 11169 Confirm erasure of settings
            if(XtraMessageBox.Show("This will CLEAR ALL DATA on the device. Do you want to continue?", "Send Settings",
                                   MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                // Setting DialogResult on a modal form closes it. Cancelling the confirmation
                // leaves the dialog open.
                DialogResult = DialogResult.OK;
            }
        }

        private void GetDefaults_SelectedValueChanged(object sender, EventArgs e)
        {
            var wrapper = ((ComboBoxEdit)sender).SelectedItem as ILoggerSettings;
            // Skips the placeholder at index 0. The battery level still comes from the connected
            // device's configuration information, not from the chosen defaults.
            if (((ComboBoxEdit)sender).SelectedIndex != 0)
            {
                configureInstrumentUserControl1.Initialise(wrapper, _instrumentType, _sso.ConfigurationInformation.BatteryLevelPercentage);
            }
        }
    }
}
