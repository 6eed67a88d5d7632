using DataViewers.ActiveInstruments.Properties;
using DevExpress.XtraEditors;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DataViewers.ActiveInstruments
{
    partial class ActiveInstrumentsUserControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Timer timer1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolTip toolTip1;
        private ToolTip toolTip2;
        internal ColumnHeader sensorNameHeader;
        internal ColumnHeader SerialNumberHeader;
        internal ColumnHeader HighLimitHeader;
        internal ColumnHeader LowLimitHeader;
        internal ColumnHeader ReadingHeader;
        internal ColumnHeader LastUpdatedHeader;
        internal ColumnHeader NextUpdateInHeader;
        internal ColumnHeader AccessHeader;
        private ColumnHeader maxHeader;
        private ColumnHeader minHeader;
        internal ColumnHeader AutoArchiving;
        internal ColumnHeader BatteryLevelHeader;
        internal ColumnHeader SignalStrengthHeader;
        internal ColumnHeader configureHeader;
        private ListView2 listView1;
        internal ColumnHeader InstrumentNameHeader;
        internal ColumnHeader measurementIntervalHeader;
        internal ColumnHeader TransmissionIntervalHeader;
        private RoundedButton addControlsButton;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.lockObject != null)
            {
                try
                {
                    this.lockObject.Dispose();
                    this.lockObject = null;
                }
                catch { }
            }

            if (disposing && this.privateFonts != null)
            {
                privateFonts.Dispose();
                privateFonts = null;
            }

            if (disposing && _symbolFont != null)
            {
                _symbolFont.Dispose();
                _symbolFont = null;
            }

            if (disposing && _normalEntryFont != null)
            {
                _normalEntryFont.Dispose();
                _normalEntryFont = null;
            }

            if (disposing && _readingEntryFont != null)
            {
                _readingEntryFont.Dispose();
                _readingEntryFont = null;
            }

            if (disposing && _autoArchiving != null)
            {
                _autoArchiving.Dispose();
                _autoArchiving = null;
            }

            if (disposing && _win10Symbol != null)
            {
                _win10Symbol.Dispose();
                _win10Symbol = null;
            }

            if (disposing && _win10Small != null)
            {
                _win10Small.Dispose();
                _win10Small = null;
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ListViewGroup listViewGroup1 = new System.Windows.Forms.ListViewGroup("Active", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewGroup listViewGroup2 = new System.Windows.Forms.ListViewGroup("Late Instruments", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewGroup listViewGroup3 = new System.Windows.Forms.ListViewGroup("Removed", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewGroup listViewGroup4 = new System.Windows.Forms.ListViewGroup("Lost Instruments", System.Windows.Forms.HorizontalAlignment.Left);
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.toolTip2 = new System.Windows.Forms.ToolTip(this.components);
            this.addControlsButton = new DataViewers.ActiveInstruments.RoundedButton();
            this.listView1 = new DataViewers.ActiveInstruments.ListView2();
            this.sensorNameHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.InstrumentNameHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.SerialNumberHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.HighLimitHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.LowLimitHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.ReadingHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.LastUpdatedHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.NextUpdateInHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.AccessHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.AutoArchiving = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.BatteryLevelHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.SignalStrengthHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.measurementIntervalHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.TransmissionIntervalHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.maxHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.minHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.configureHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.ImageScalingSize = new System.Drawing.Size(28, 28);
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.ShowImageMargin = false;
            this.contextMenuStrip1.ShowItemToolTips = false;
            this.contextMenuStrip1.Size = new System.Drawing.Size(36, 4);
            // 
            // addControlsButton
            // 
            this.addControlsButton.Anchor = AnchorStyles.None;
            this.addControlsButton.BackColor = System.Drawing.Color.Transparent;
            this.addControlsButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.addControlsButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.addControlsButton.ForeColor = System.Drawing.Color.Transparent;
            this.addControlsButton.Image = Resources.RoundButton64;
            this.addControlsButton.Location = new System.Drawing.Point(1122, 363);
            this.addControlsButton.Name = "addControlsButton";
            this.addControlsButton.Size = new System.Drawing.Size(67, 67);
            this.addControlsButton.TabIndex = 2;
            this.addControlsButton.UseVisualStyleBackColor = false;
            this.addControlsButton.Click += new System.EventHandler(this.addControlsButton_Click);
            // 
            // listView1
            // 
            this.listView1.AllowColumnReorder = true;
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.sensorNameHeader,
            this.InstrumentNameHeader,
            this.SerialNumberHeader,
            this.HighLimitHeader,
            this.LowLimitHeader,
            this.ReadingHeader,
            this.LastUpdatedHeader,
            this.NextUpdateInHeader,
            this.AccessHeader,
            this.AutoArchiving,
            this.BatteryLevelHeader,
            this.SignalStrengthHeader,
            this.measurementIntervalHeader,
            this.TransmissionIntervalHeader,
            this.maxHeader,
            this.minHeader,
            this.configureHeader});
            this.listView1.Dock = DockStyle.Fill;
            this.listView1.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.listView1.FullRowSelect = true;
            listViewGroup1.Header = "Active";
            listViewGroup1.Name = "ActiveInstrumentGroup";
            listViewGroup2.Header = "Late Instruments";
            listViewGroup2.Name = "LateInstrumentsGroup";
            listViewGroup3.Header = "Removed";
            listViewGroup3.Name = "RemovedInstruments";
            listViewGroup4.Header = "Lost Instruments";
            listViewGroup4.Name = "ExpiredInstrumentsGroup";
            this.listView1.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
            listViewGroup1,
            listViewGroup2,
            listViewGroup3,
            listViewGroup4});
            this.listView1.HideSelection = false;
            this.listView1.Location = new System.Drawing.Point(0, 0);
            this.listView1.Name = "listView1";
            this.listView1.OwnerDraw = true;
            this.listView1.Size = new System.Drawing.Size(1211, 450);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.ColumnRightClick += new System.EventHandler<DataViewers.ActiveInstruments.ListView2.ColumnClickEventArgs2>(this.listView1_ColumnRightClick);
            this.listView1.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView1_ColumnClick);
            this.listView1.ColumnReordered += new System.Windows.Forms.ColumnReorderedEventHandler(this.listView1_ColumnReordered);
            this.listView1.ColumnWidthChanged += new System.Windows.Forms.ColumnWidthChangedEventHandler(this.listView1_ColumnWidthChanged);
            this.listView1.Layout += new System.Windows.Forms.LayoutEventHandler(this.listView1_Layout);
            this.listView1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.listView1_MouseClick);
            this.listView1.MouseHover += new System.EventHandler(this.listView1_MouseHover);
            this.listView1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.listView1_MouseMove);
            this.listView1.Resize += new System.EventHandler(this.listView1_Resize);
            // 
            // sensorNameHeader
            // 
            this.sensorNameHeader.Text = "Sensor Name";
            this.sensorNameHeader.Width = 103;
            // 
            // InstrumentNameHeader
            // 
            this.InstrumentNameHeader.Text = "Instrument Name";
            this.InstrumentNameHeader.Width = 130;
            // 
            // SerialNumberHeader
            // 
            this.SerialNumberHeader.Text = "Serial Number";
            this.SerialNumberHeader.Width = 110;
            // 
            // HighLimitHeader
            // 
            this.HighLimitHeader.Text = "High Limit";
            this.HighLimitHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.HighLimitHeader.Width = 86;
            // 
            // LowLimitHeader
            // 
            this.LowLimitHeader.Text = "Low Limit";
            this.LowLimitHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.LowLimitHeader.Width = 87;
            // 
            // ReadingHeader
            // 
            this.ReadingHeader.Text = "Reading";
            this.ReadingHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ReadingHeader.Width = 110;
            // 
            // LastUpdatedHeader
            // 
            this.LastUpdatedHeader.Text = "Last Updated";
            this.LastUpdatedHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.LastUpdatedHeader.Width = 130;
            // 
            // NextUpdateInHeader
            // 
            this.NextUpdateInHeader.Text = "Next Update in";
            this.NextUpdateInHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.NextUpdateInHeader.Width = 141;
            // 
            // AccessHeader
            // 
            this.AccessHeader.Text = "Access";
            this.AccessHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // AutoArchiving
            // 
            this.AutoArchiving.Text = "Auto Archiving";
            this.AutoArchiving.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.AutoArchiving.Width = 90;
            // 
            // BatteryLevelHeader
            // 
            this.BatteryLevelHeader.Text = "Battery Level";
            this.BatteryLevelHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.BatteryLevelHeader.Width = 79;
            // 
            // SignalStrengthHeader
            // 
            this.SignalStrengthHeader.Text = "Signal Strength";
            this.SignalStrengthHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.SignalStrengthHeader.Width = 100;
            // 
            // measurementIntervalHeader
            // 
            this.measurementIntervalHeader.Text = "Measurement Interval";
            this.measurementIntervalHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.measurementIntervalHeader.Width = 100;
            // 
            // TransmissionIntervalHeader
            // 
            this.TransmissionIntervalHeader.Text = "Transmission Interval";
            this.TransmissionIntervalHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.TransmissionIntervalHeader.Width = 100;
            // 
            // maxHeader
            // 
            this.maxHeader.Text = "Max Value";
            this.maxHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.maxHeader.Width = 87;
            // 
            // minHeader
            // 
            this.minHeader.Text = "Min Value";
            this.minHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.minHeader.Width = 86;
            // 
            // configureHeader
            // 
            this.configureHeader.Text = "Configure";
            // 
            // ActiveInstrumentsUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.addControlsButton);
            this.Controls.Add(this.listView1);
            this.Name = "ActiveInstrumentsUserControl";
            this.Size = new System.Drawing.Size(1211, 450);
            this.Load += new System.EventHandler(this.ActiveInstrumentsUserControl_Load);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
