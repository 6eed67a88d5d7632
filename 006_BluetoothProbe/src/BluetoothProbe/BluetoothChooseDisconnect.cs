/*
 * Shows the connected probes by device name so the user can pick one to disconnect. Selecting an
 * item enables the button and stores that probe in SelectedItem. Clicking the button sets
 * DialogResult to OK, after which the caller reads SelectedItem.
 */
using DevExpress.Utils.Layout;
using DevExpress.XtraEditors;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TORLANOR.ThermaDataStudio.CommonInterfaces;
using InTheHand.Net;
using InTheHand.Net.Sockets;

namespace BluetoothProbe {
    internal class BluetoothChooseDisconnect : XtraForm {
        private IContainer components;
        private SimpleButton button1;
        private ListView listView1;
        private TablePanel tablePanel1;

        internal ConnectedProbe SelectedItem;
        /// <summary>
        /// Each probe is kept in its item's Tag, so selection maps straight back to the object,
        /// while the list shows only DeviceName.
        /// </summary>
        internal BluetoothChooseDisconnect(ConcurrentDictionary<BluetoothAddress, ConnectedProbe> bagOfProbes) {
            InitializeComponent();
            foreach (var kv in bagOfProbes.Values) {
                var item = new ListViewItem();
                item.Tag = kv;
                item.Text = kv.DeviceName;
                listView1.Items.Add(item);
            }
        }

        private void listView1_SelectedIndexChanged(object sender, EventArgs e) {
            button1.Enabled = listView1.SelectedItems.Count > 0;
            if (button1.Enabled) {
                // With several items selected, only the first one is taken.
                SelectedItem = listView1.SelectedItems[0].Tag as ConnectedProbe;
            }
        }

        private void button1_Click(object sender, EventArgs e) {
            // Setting DialogResult closes a form shown with ShowDialog.
            DialogResult = DialogResult.OK;
        }
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            button1 = new SimpleButton();
            listView1 = new ListView();
            tablePanel1 = new TablePanel();
            tablePanel1.BeginInit();
            tablePanel1.SuspendLayout();
            SuspendLayout();
            // 
            // button1
            // 
            button1.AutoSize = true;
            tablePanel1.SetColumn(button1, 0);
            button1.Dock = DockStyle.Fill;
            button1.Enabled = false;
            button1.Location = new Point(3, 174);
            button1.Name = "button1";
            tablePanel1.SetRow(button1, 1);
            button1.Size = new Size(326, 25);
            button1.TabIndex = 1;
            button1.Text = "Disconnect";
            button1.Click += button1_Click;
            // 
            // listView1
            // 
            tablePanel1.SetColumn(listView1, 0);
            listView1.Dock = DockStyle.Fill;
            listView1.HideSelection = false;
            listView1.Location = new Point(3, 3);
            listView1.Name = "listView1";
            tablePanel1.SetRow(listView1, 0);
            listView1.Size = new Size(326, 165);
            listView1.TabIndex = 2;
            listView1.UseCompatibleStateImageBehavior = false;
            listView1.View = View.List;
            listView1.SelectedIndexChanged += listView1_SelectedIndexChanged;
            // 
            // tablePanel1
            // 
            tablePanel1.Columns.AddRange(new TablePanelColumn[] { new TablePanelColumn(TablePanelEntityStyle.Relative, 100F) });
            tablePanel1.Controls.Add(listView1);
            tablePanel1.Controls.Add(button1);
            tablePanel1.Dock = DockStyle.Fill;
            tablePanel1.Location = new Point(0, 0);
            tablePanel1.Name = "tablePanel1";
            tablePanel1.Rows.AddRange(new TablePanelRow[] { new TablePanelRow(TablePanelEntityStyle.Absolute, 171F), new TablePanelRow(TablePanelEntityStyle.AutoSize, 26F) });
            tablePanel1.Size = new Size(332, 202);
            tablePanel1.TabIndex = 1;
            // 
            // BluetoothChooseDisconnect
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(332, 202);
            Controls.Add(tablePanel1);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "BluetoothChooseDisconnect";
            ShowIcon = false;
            Text = "Choose Probe to disconnect";
            tablePanel1.EndInit();
            tablePanel1.ResumeLayout(false);
            tablePanel1.PerformLayout();
            ResumeLayout(false);

        }
    }
}
