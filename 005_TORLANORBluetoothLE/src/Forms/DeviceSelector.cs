/*
 * Modal picker that lists the non-null instruments from the data source's ListOfInstruments; the
 * caller checks for DialogResult.Yes and reads the choice from comboBox1's selected item.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace TORLANOR.BluetoothLE.Forms
{
    /// <summary>
    /// Picks one of the connected instruments; closes with DialogResult.Yes and the choice in
    /// comboBox1.
    /// </summary>
    public partial class DeviceSelector : XtraForm
    {
        internal ComboBox comboBox1;
        private SimpleButton button1;

        public DeviceSelector(ThermapenDataSource thermapenDataSource)
        {
            if (thermapenDataSource == null)
            {
                throw new ArgumentNullException(nameof(thermapenDataSource));
            }

            InitializeComponent();

            // Null entries are skipped; the combo box shows each probe by its ToString.
            foreach (ThermapenProbe i in thermapenDataSource.ListOfInstruments.Values)
            {
                if (i != null)
                {
                    comboBox1.Items.Add(i);
                }
            }

            // The first entry is pre-selected so Select returns a choice; with no instruments
            // nothing is selected and SelectedItem stays null.
            if (comboBox1.Items.Count > 0)
            {
                comboBox1.SelectedIndex = 0;
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a modal form closes it.
            DialogResult = DialogResult.Yes;
        }

        private void InitializeComponent()
        {
            this.comboBox1 = new ComboBox();
            this.button1 = new SimpleButton();
            this.SuspendLayout();
            this.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox1.Location = new System.Drawing.Point(12, 12);
            this.comboBox1.Size = new System.Drawing.Size(260, 21);
            this.button1.Location = new System.Drawing.Point(197, 45);
            this.button1.Size = new System.Drawing.Size(75, 24);
            this.button1.Text = "Select";
            this.button1.Click += new EventHandler(this.button1_Click);
            this.ClientSize = new System.Drawing.Size(284, 81);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.button1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Select instrument";
            this.ResumeLayout(false);
        }
    }
}
