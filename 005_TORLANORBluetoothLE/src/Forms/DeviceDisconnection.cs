/*
 * Lists every non-null instrument the data source holds in a checklist, and on the button click
 * asks the data source to disconnect the instrument of each checked entry before closing.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace TORLANOR.BluetoothLE.Forms
{
    public partial class DeviceDisconnection : XtraForm
    {
        private readonly ThermapenDataSource _dataSource;

        public DeviceDisconnection(ThermapenDataSource thermapenDataSource)
        {
            InitializeComponent();

            if (thermapenDataSource == null)
            {
                throw new ArgumentNullException(nameof(thermapenDataSource));
            }

            _dataSource = thermapenDataSource;

            SetupDeviceList();

            _dataSource.TrackScreenName("Disconnect from ble device");
        }

        /// <summary>
        /// Null values in ListOfInstruments are skipped, so they never reach the cast in
        /// button1_Click.
        /// </summary>
        private void SetupDeviceList()
        {
            foreach (ThermapenProbe i in _dataSource.ListOfInstruments.Values)
            {
                if (i != null)
                {
                    deviceListBox?.Items.Add(i);
                }

            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            foreach (ThermapenProbe item in deviceListBox.CheckedItems)
            {
                _dataSource.DisconnectDevice(item.Instrument);
            }

            deviceListBox.Dispose();
            Close();
        }
    }
}
