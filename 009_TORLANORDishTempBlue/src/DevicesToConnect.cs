/*
 * Shows a dialog that scans for Bluetooth LE adverts and lists each matching unit once, so the
 * user can pick one by its address. The constructor starts an active scan. Watcher_Received runs
 * off the UI thread, keeps adverts with a fixed local name and manufacturer company id, and
 * marshals onto the list through Invoke, where an item is added only if no existing item has the
 * same address. Clicking an item stores its address in SelectedAddress and sets DialogResult to
 * OK. Dispose stops the watcher, and the Stopped handler then detaches both handlers.
 */
using Windows.Devices.Bluetooth.Advertisement;
using TORLANOR.DishTempBlue.Properties;
using System;
using System.Drawing;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows.Forms;

namespace TORLANOR.DishTempBlue
{
    public class DevicesToConnect : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Used only to ask its audienceHost for the target audience, which picks each new item's
        /// icon.
        /// </summary>
        readonly DishTempBlueDataSource _dishTempBlueDataSource;
        readonly bool _isAlrivia;

        private System.ComponentModel.IContainer components;
        private ListView listView1;

        public DevicesToConnect(DishTempBlueDataSource dishTempBlueDataSource, bool isAlrivia)
        {
            _dishTempBlueDataSource = dishTempBlueDataSource;
            _isAlrivia = isAlrivia;
            InitializeComponent();
            StartBleWatcher();
            
            // The image order must match the indexes set in DishTempBlueSelectedItem: 0 for
            // listview_torlanor, 1 for listview_torsavio.
            listView1.LargeImageList = new ImageList() { ImageSize = new Size(70, 70) };
            listView1.LargeImageList.Images.Add(Resources.listview_torlanor);
            listView1.LargeImageList.Images.Add(Resources.listview_torsavio);
        }

        /// <summary>
        /// Null until an item is activated; the caller reads it after the dialog returns OK.
        /// </summary>
        public PhysicalAddress SelectedAddress { get; private set; }
        
        /// <summary>
        /// Dispose sets this to null, so it must not be touched after the form is disposed.
        /// </summary>
        internal BluetoothLEAdvertisementWatcher Blewatcher = new BluetoothLEAdvertisementWatcher();

        void StartBleWatcher()
        {
            // Active mode also requests scan responses, which can carry the local name tested in
            // Watcher_Received.
            Blewatcher.ScanningMode = BluetoothLEScanningMode.Active;

            Blewatcher.Received += Watcher_Received;
            Blewatcher.Stopped += Watcher_Stopped;

            Blewatcher.Start();
        }

        /// <summary>
        /// Detaching here lets the watcher drop its references to this form once scanning ends.
        /// </summary>
        private void Watcher_Stopped(BluetoothLEAdvertisementWatcher sender, BluetoothLEAdvertisementWatcherStoppedEventArgs args)
        {
            sender.Received -= Watcher_Received;
            sender.Stopped -= Watcher_Stopped;
        }

        /// <summary>
        /// Invoked once a registered event occurs.
        /// Note that we need to reduce the work done within this event handler to ensure
        /// small advertising interval remains possible.  
        /// </summary>
        /// <param name="sender">The source of the event, i.e. our advertisement watcher</param>
        /// <param name="args">Advertisement data from a remote Bluetooth LE device.</param>
        void Watcher_Received(BluetoothLEAdvertisementWatcher sender, BluetoothLEAdvertisementReceivedEventArgs args)
        {
            // BluetoothAddress 0x0000AABBCCDDEEFF is byte-swapped on a little-endian host, and
            // GetBytes then yields 00 00 AA BB CC DD EE FF, so the eight-byte address prints as
            // 0000AABBCCDDEEFF.
            var address = new PhysicalAddress(BitConverter.GetBytes(IPAddress.NetworkToHostOrder((long)args.BluetoothAddress)));
            
            // The match is ordinal, so it is case-sensitive and exact.
            if (string.CompareOrdinal(args.Advertisement.LocalName, "TMW012BT") == 0)
            {
                foreach (var manufacturerData in args.Advertisement.ManufacturerData)
                {
                    // A device can be reached here more than once per advert, so the duplicate
                    // check below keeps it from being listed twice.
                    if (manufacturerData.CompanyId == 305)
                    {
                        // Scanning starts in the constructor, so adverts can arrive before the
                        // list's window handle exists. Invoke would fail then, so they are skipped
                        // and a later advert adds the unit.
                        if (!listView1.IsHandleCreated || IsDisposed)
                        {
                            // Handle not created yet or being disposed, don't do anything.
                            continue;
                        }

                        // Any failure, for example the form closing between the handle check and
                        // Invoke, drops only this advert.
                        try
                        {
                            // Invoke blocks the watcher thread until the UI thread has run the
                            // check and the add, so the list is only read and changed on the UI
                            // thread.
                            listView1.Invoke(new Action(() =>
                           {
                               if (!listView1.IsDisposed)
                               {
                                   var found = false;
                                   foreach (var item in listView1.Items)
                                   {
                                       if (item is DishTempBlueSelectedItem item1)
                                       {
                                           // Compares address values, not item references, so a
                                           // new PhysicalAddress for the same device still counts
                                           // as found.
                                           if (item1.Address.Equals(address))
                                               found = true;
                                       }
                                   }

                                   if (!found)
                                   {
                                       listView1.Items.Add(new DishTempBlueSelectedItem(address, _dishTempBlueDataSource.audienceHost.GetTargetAudience()));
                                   }
                               }
                           }));
                        }
                        catch
                        {
                            // ignored
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// List item that carries a device address; its icon and text are set once in the
        /// constructor.
        /// </summary>
        class DishTempBlueSelectedItem : ListViewItem
        {
            readonly PhysicalAddress address;
            public DishTempBlueSelectedItem(PhysicalAddress address, ThermaDataStudio.Help.TargetAudience audience)
            {
                this.address = address;
                if(audience == ThermaDataStudio.Help.TargetAudience.Alrivia)
                {
                    ImageIndex = 1;
                } else
                {
                    ImageIndex = 0;
                }
                // Text holds the same label that ToString builds: DishTemp Blue followed by
                // Right(12) of the address string.
                Text = ToString();
            }
            public PhysicalAddress Address { get { return address; } }

            public override string ToString()
            {
                return "DishTemp Blue " + address.ToString().Right(12);
            }
        }
        
        /// <summary>
        /// With OneClick activation, a single click fires this. Setting DialogResult closes the
        /// form when it is shown modally.
        /// </summary>
        private void listView1_ItemActivate(object sender, EventArgs e)
        {
            if (listView1.SelectedItems.Count > 0)
            {
                if (listView1.SelectedItems[0] is DishTempBlueSelectedItem item)
                {
                    SelectedAddress = item.Address;
                    DialogResult = DialogResult.OK;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // Calling Stop leads to Watcher_Stopped, which detaches the handlers. Nulling the
            // field means a second Dispose skips Stop.
            if (disposing && Blewatcher != null)
            {
                Blewatcher.Stop();
                Blewatcher = null;
            }
            
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a tile-view list that fills the client area, with single selection and hover
        /// selection, and hooks up ItemActivate.
        /// </summary>
        private void InitializeComponent()
        {
            this.listView1 = new ListView();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.Activation = ItemActivation.OneClick;
            this.listView1.Dock = DockStyle.Fill;
            this.listView1.Font = new Font("Segoe UI", 9F);
            this.listView1.HideSelection = false;
            this.listView1.HotTracking = true;
            this.listView1.HoverSelection = true;
            this.listView1.Location = new Point(0, 0);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.Size = new Size(299, 254);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = View.Tile;
            this.listView1.ItemActivate += new EventHandler(this.listView1_ItemActivate);
            // 
            // DevicesToConnect
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(299, 254);
            this.Controls.Add(this.listView1);
            this.IconOptions.ShowIcon = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DevicesToConnect";
            this.Text = "Choose DishTemp..";
            this.ResumeLayout(false);
        }
    }
}
