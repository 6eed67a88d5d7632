/*
 * Modal notice: the caller adds one line per device with AddDevice, each as "name - url", then
 * shows the form, and OK closes it.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace TORLANOR.BluetoothLE.Forms
{
    /// <summary>
    /// Tells the user which newly connected instruments have a firmware update, with where to get it.
    /// </summary>
    public partial class UpdateMessageBox : XtraForm
    {
        private ListBox listBox1;
        private SimpleButton button1;

        public UpdateMessageBox()
        {
            InitializeComponent();
        }

        public void AddDevice(string deviceName, string url)
        {
            listBox1.Items.Add(deviceName + " - " + url);
        }

        private void InitializeComponent()
        {
            this.listBox1 = new ListBox();
            this.button1 = new SimpleButton();
            this.SuspendLayout();
            this.listBox1.Location = new System.Drawing.Point(12, 12);
            this.listBox1.Size = new System.Drawing.Size(360, 108);
            this.button1.DialogResult = DialogResult.OK;
            this.button1.Location = new System.Drawing.Point(297, 128);
            this.button1.Size = new System.Drawing.Size(75, 24);
            this.button1.Text = "OK";
            this.ClientSize = new System.Drawing.Size(384, 164);
            this.Controls.Add(this.listBox1);
            this.Controls.Add(this.button1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Firmware updates available";
            this.ResumeLayout(false);
        }
    }
}
