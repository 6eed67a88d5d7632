/*
 * Presents a dialog for renaming a probe and choosing its high limit, low limit and offset from
 * fixed drop-down lists. The constructor fills each combo box with stepped values built by
 * MakeComboItems. It converts the probe's cached settings through the reading format and
 * preselects the nearest item with SelectValue. Selection changes on the two limit combos rerun
 * CheckLimitsAreValid, which keeps OK enabled only while both limits are chosen and high exceeds
 * low. After an OK result, the caller reads the choices through GetSelectedHighLimit,
 * GetSelectedLowLimit, GetOffset and GetNewName; all but the name return null when nothing is
 * selected.
 */
using DevExpress.Utils.Layout;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using MSDataSource.AddInViews;
using System;
using System.Windows.Forms;

namespace LowCostUSBProbe
{
    /// <summary>
    /// Used to configure a serial number
    /// </summary>
    public class ConfigureUSBProbe : XtraForm
    {
        // Wrapper for the ComboBox items
        private class ComboBoxItem
        {
            private decimal value;
            private UnitsType units;

            /// <summary>
            /// Tag holds the value boxed as a decimal, and the Get methods unbox it with a decimal
            /// cast.
            /// </summary>
            public ComboBoxItem(decimal value, UnitsType units)
            {
                this.value = value;
                this.units = units;
                Tag = value;
            }

            /// <summary>
            /// Return the actual value
            /// </summary>
            public object Tag { get; set; }

            public override string ToString()
            {
                // Kelvin items show two decimals and all others one, matching the rounding in
                // MakeComboItems; e.g. -40 in Celsius prints as "-40.0 °C".
                if (units ==UnitsType.Kelvin)
                {
                    return value.ToString("##0.00") + " " + GetSuffix(units);
                }
                else
                {
                    return value.ToString("##0.0") + " " + GetSuffix(units);
                }
            }

            private string GetSuffix(UnitsType units)
            {
                switch (units)
                {
                    case UnitsType.Celsius:
                        return "°C";
                    case UnitsType.Fahrenheit:
                        return "°F";
                    case UnitsType.RelativeHumidity:
                        return "%RH";
                    case UnitsType.Kelvin:
                        return "K";
                    case UnitsType.Pressure:
                        return "V";
                    default:
                        return string.Empty;
                }
            }
        }

        private LowCostUSBProbeAddIn.CachedProbeInformation cpi;
        private string probeNo;

        private System.ComponentModel.IContainer components;
        private SimpleButton buttonX1;
        private SimpleButton buttonX2;
        private LabelControl labelX1;
        private LabelControl labelX2;
        private LabelControl labelX3;
        private LabelControl labelX4;
        private LabelControl labelX5;
        private LabelControl labelX6;
        private TextEdit textBoxX1;
        private TablePanel tablePanel1;
        private ComboBoxEdit trimCombo;
        private ComboBoxEdit lowLimitCombo;
        private ComboBoxEdit highLimitCombo;

        internal ConfigureUSBProbe(LowCostUSBProbeAddIn.CachedProbeInformation cpi, string probeNo, IMSReadingFormat rf, int probeID, string probeName)
        {
            this.cpi = cpi;
            this.probeNo = probeNo;

            InitializeComponent();


            labelX6.Text = probeNo;
            textBoxX1.Text = probeName;

            // The limit lists run from 125 down to -40, both passed through rf.ConvertReading, in
            // steps of 0.1 in the display units.
            MakeComboItems(highLimitCombo, rf.ConvertReading(ProbeTypeClass.TAg, 125.0M, true), rf.ConvertReading(ProbeTypeClass.TAg, -40.0M, true), 0.1M, rf.UnitsAsEnum);
            SelectValue(highLimitCombo, rf.ConvertReading(ProbeTypeClass.TAg, cpi.highLimit, true, false));

            MakeComboItems(lowLimitCombo, rf.ConvertReading(ProbeTypeClass.TAg, 125.0M, true), rf.ConvertReading(ProbeTypeClass.TAg, -40.0M, true), 0.1M, rf.UnitsAsEnum);
            SelectValue(lowLimitCombo, rf.ConvertReading(ProbeTypeClass.TAg, cpi.lowLimit, true, false));

            // The offset list is a fixed 5.4 to -5.4 range of 109 items that is not passed through
            // the conversion; only its rounding and suffix follow the units.
            MakeComboItems(trimCombo, 5.4M, -5.4M, 0.1M, rf.UnitsAsEnum);
            SelectValue(trimCombo, rf.ConvertReading(ProbeTypeClass.TAg, cpi.offset, true, true));

            // Selecting values above may already have fired the change handlers. This call sets
            // the OK button's state even if no selection changed.
            CheckLimitsAreValid();
        }

        private void CheckLimitsAreValid()
        {
            // If either selection is null, the lifted comparison is false, so OK stays disabled.
            buttonX1.Enabled = GetSelectedHighLimit() > GetSelectedLowLimit() && GetSelectedHighLimit() !=null && GetSelectedLowLimit() != null ;
        }

        public decimal? GetSelectedHighLimit()
        {
            var item = this.highLimitCombo.SelectedItem as ComboBoxItem;
            if (item == null)
                return null;
            return (decimal)item.Tag;
        }

        public decimal? GetSelectedLowLimit()
        {
            var item = this.lowLimitCombo.SelectedItem as ComboBoxItem;
            if (item == null)
                return null;
            return (decimal)item.Tag;
        }

        public string GetNewName()
        {
            return textBoxX1.Text;
        }

        public decimal? GetOffset()
        {
            var item = this.trimCombo.SelectedItem as ComboBoxItem;
            if (item == null)
                return null;
            return (decimal)item.Tag;
        }

        /// <summary>
        /// Compare with precision only to 0.1 of a unit
        /// </summary>

        private void SelectValue(ComboBoxEdit comboBox, decimal value)
        {

            foreach (var item in comboBox.Properties.Items)
            {
                var cbi = item as ComboBoxItem;
                if (cbi != null)
                {
                    // Matches any item within 0.1 of the value. The loop keeps going, so the last
                    // match wins: for 20.04, 20.1 matches and then 20.0 replaces it. If nothing
                    // matches, the selection is left as it was.
                    if ((decimal)cbi.Tag - value < 0.1M && (decimal)cbi.Tag - value > -0.1M)
                    {
                        comboBox.SelectedItem = item;
                    }
                }
            }
        }
        private void MakeComboItems(ComboBoxEdit comboBox, decimal maxValue, decimal minValue, decimal step, UnitsType units)
        {
            // Items are listed from high to low. Each rounded value is written back to the loop
            // variable, so the next step starts from it. With bounds 125.0 and -40.0, decimal
            // steps of 0.1 reach -40.0 exactly, giving 1651 items.
            for (decimal item = maxValue; item >= minValue; item -= step)
            {
                if (units == UnitsType.Kelvin)
                {
                    item = Decimal.Round(item, 2, MidpointRounding.AwayFromZero);
                }
                else
                {
                    item = Decimal.Round(item, 1, MidpointRounding.AwayFromZero);
                }

                comboBox.Properties.Items.Add(new ComboBoxItem(item, units));
            }
        }

        private void buttonX1_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        private void highLimitCombo_SelectedValueChanged(object sender, EventArgs e)
        {
            CheckLimitsAreValid();
        }

        private void lowLimitCombo_SelectedValueChanged(object sender, EventArgs e)
        {
            CheckLimitsAreValid();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.textBoxX1 = new TextEdit();
            this.buttonX1 = new SimpleButton();
            this.buttonX2 = new SimpleButton();
            this.labelX1 = new LabelControl();
            this.labelX2 = new LabelControl();
            this.labelX3 = new LabelControl();
            this.labelX4 = new LabelControl();
            this.labelX5 = new LabelControl();
            this.labelX6 = new LabelControl();
            this.tablePanel1 = new TablePanel();
            this.trimCombo = new ComboBoxEdit();
            this.lowLimitCombo = new ComboBoxEdit();
            this.highLimitCombo = new ComboBoxEdit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxX1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel1)).BeginInit();
            this.tablePanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trimCombo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lowLimitCombo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.highLimitCombo.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // textBoxX1
            // 
            this.tablePanel1.SetColumn(this.textBoxX1, 2);
            this.tablePanel1.SetColumnSpan(this.textBoxX1, 2);
            this.textBoxX1.Dock = DockStyle.Fill;
            this.textBoxX1.Location = new System.Drawing.Point(149, 38);
            this.textBoxX1.Name = "textBoxX1";
            this.tablePanel1.SetRow(this.textBoxX1, 2);
            this.textBoxX1.Size = new System.Drawing.Size(271, 20);
            this.textBoxX1.TabIndex = 8;
            // 
            // buttonX1
            // 
            this.buttonX1.AccessibleRole = AccessibleRole.PushButton;
            this.tablePanel1.SetColumn(this.buttonX1, 2);
            this.buttonX1.DialogResult = DialogResult.OK;
            this.buttonX1.Dock = DockStyle.Fill;
            this.buttonX1.Location = new System.Drawing.Point(149, 158);
            this.buttonX1.Margin = new Padding(3, 3, 4, 3);
            this.buttonX1.Name = "buttonX1";
            this.tablePanel1.SetRow(this.buttonX1, 6);
            this.buttonX1.Size = new System.Drawing.Size(129, 24);
            this.buttonX1.TabIndex = 0;
            this.buttonX1.Text = "OK";
            this.buttonX1.Click += new EventHandler(this.buttonX1_Click);
            // 
            // buttonX2
            // 
            this.buttonX2.AccessibleRole = AccessibleRole.PushButton;
            this.tablePanel1.SetColumn(this.buttonX2, 3);
            this.buttonX2.DialogResult = DialogResult.Cancel;
            this.buttonX2.Dock = DockStyle.Fill;
            this.buttonX2.Location = new System.Drawing.Point(287, 158);
            this.buttonX2.Margin = new Padding(4, 3, 3, 3);
            this.buttonX2.Name = "buttonX2";
            this.tablePanel1.SetRow(this.buttonX2, 6);
            this.buttonX2.Size = new System.Drawing.Size(133, 24);
            this.buttonX2.TabIndex = 1;
            this.buttonX2.Text = "Cancel";
            // 
            // labelX1
            // 
            this.tablePanel1.SetColumn(this.labelX1, 1);
            this.labelX1.Dock = DockStyle.Fill;
            this.labelX1.Location = new System.Drawing.Point(13, 8);
            this.labelX1.Name = "labelX1";
            this.tablePanel1.SetRow(this.labelX1, 1);
            this.labelX1.Size = new System.Drawing.Size(130, 24);
            this.labelX1.TabIndex = 2;
            this.labelX1.Text = "Serial Number:";
            // 
            // labelX2
            // 
            this.tablePanel1.SetColumn(this.labelX2, 1);
            this.labelX2.Dock = DockStyle.Fill;
            this.labelX2.Location = new System.Drawing.Point(13, 38);
            this.labelX2.Name = "labelX2";
            this.tablePanel1.SetRow(this.labelX2, 2);
            this.labelX2.Size = new System.Drawing.Size(130, 24);
            this.labelX2.TabIndex = 3;
            this.labelX2.Text = "Title:";
            // 
            // labelX3
            // 
            this.tablePanel1.SetColumn(this.labelX3, 1);
            this.labelX3.Dock = DockStyle.Fill;
            this.labelX3.Location = new System.Drawing.Point(13, 68);
            this.labelX3.Name = "labelX3";
            this.tablePanel1.SetRow(this.labelX3, 3);
            this.labelX3.Size = new System.Drawing.Size(130, 24);
            this.labelX3.TabIndex = 4;
            this.labelX3.Text = "High Limit:";
            // 
            // labelX4
            // 
            this.tablePanel1.SetColumn(this.labelX4, 1);
            this.labelX4.Dock = DockStyle.Fill;
            this.labelX4.Location = new System.Drawing.Point(13, 98);
            this.labelX4.Name = "labelX4";
            this.tablePanel1.SetRow(this.labelX4, 4);
            this.labelX4.Size = new System.Drawing.Size(130, 24);
            this.labelX4.TabIndex = 5;
            this.labelX4.Text = "Low Limit:";
            // 
            // labelX5
            // 
            this.tablePanel1.SetColumn(this.labelX5, 1);
            this.labelX5.Dock = DockStyle.Fill;
            this.labelX5.Location = new System.Drawing.Point(13, 128);
            this.labelX5.Name = "labelX5";
            this.tablePanel1.SetRow(this.labelX5, 5);
            this.labelX5.Size = new System.Drawing.Size(130, 24);
            this.labelX5.TabIndex = 6;
            this.labelX5.Text = "Offset:";
            // 
            // labelX6
            // 
            this.tablePanel1.SetColumn(this.labelX6, 2);
            this.labelX6.Dock = DockStyle.Fill;
            this.labelX6.Location = new System.Drawing.Point(149, 8);
            this.labelX6.Name = "labelX6";
            this.tablePanel1.SetRow(this.labelX6, 1);
            this.labelX6.Size = new System.Drawing.Size(130, 24);
            this.labelX6.TabIndex = 7;
            this.labelX6.Text = "labelX6";
            // 
            // tablePanel1
            // 
            this.tablePanel1.AutoSize = true;
            this.tablePanel1.Columns.AddRange(new TablePanelColumn[] {
                new TablePanelColumn(TablePanelEntityStyle.Absolute, 10F),
                new TablePanelColumn(TablePanelEntityStyle.Relative, 33F),
                new TablePanelColumn(TablePanelEntityStyle.Relative, 33F),
                new TablePanelColumn(TablePanelEntityStyle.Relative, 34F),
                new TablePanelColumn(TablePanelEntityStyle.Absolute, 10F)});
            this.tablePanel1.Controls.Add(this.trimCombo);
            this.tablePanel1.Controls.Add(this.lowLimitCombo);
            this.tablePanel1.Controls.Add(this.highLimitCombo);
            this.tablePanel1.Controls.Add(this.textBoxX1);
            this.tablePanel1.Controls.Add(this.labelX6);
            this.tablePanel1.Controls.Add(this.labelX1);
            this.tablePanel1.Controls.Add(this.buttonX2);
            this.tablePanel1.Controls.Add(this.labelX2);
            this.tablePanel1.Controls.Add(this.buttonX1);
            this.tablePanel1.Controls.Add(this.labelX3);
            this.tablePanel1.Controls.Add(this.labelX5);
            this.tablePanel1.Controls.Add(this.labelX4);
            this.tablePanel1.Dock = DockStyle.Fill;
            this.tablePanel1.Location = new System.Drawing.Point(0, 0);
            this.tablePanel1.Name = "tablePanel1";
            this.tablePanel1.Rows.AddRange(new TablePanelRow[] {
                new TablePanelRow(TablePanelEntityStyle.Absolute, 5F),
                new TablePanelRow(TablePanelEntityStyle.Relative, 16.7F),
                new TablePanelRow(TablePanelEntityStyle.Relative, 16.7F),
                new TablePanelRow(TablePanelEntityStyle.Relative, 16.7F),
                new TablePanelRow(TablePanelEntityStyle.Relative, 16.7F),
                new TablePanelRow(TablePanelEntityStyle.Relative, 16.7F),
                new TablePanelRow(TablePanelEntityStyle.Relative, 16.7F),
                new TablePanelRow(TablePanelEntityStyle.Absolute, 5F)});
            this.tablePanel1.Size = new System.Drawing.Size(433, 188);
            this.tablePanel1.TabIndex = 1;
            // 
            // trimCombo
            // 
            this.tablePanel1.SetColumn(this.trimCombo, 2);
            this.tablePanel1.SetColumnSpan(this.trimCombo, 2);
            this.trimCombo.Dock = DockStyle.Fill;
            this.trimCombo.Location = new System.Drawing.Point(149, 128);
            this.trimCombo.Name = "trimCombo";
            this.trimCombo.Properties.Buttons.AddRange(new EditorButton[] {
                new EditorButton(ButtonPredefines.Combo)});
            this.tablePanel1.SetRow(this.trimCombo, 5);
            this.trimCombo.Size = new System.Drawing.Size(271, 20);
            this.trimCombo.TabIndex = 11;
            // 
            // lowLimitCombo
            // 
            this.tablePanel1.SetColumn(this.lowLimitCombo, 2);
            this.tablePanel1.SetColumnSpan(this.lowLimitCombo, 2);
            this.lowLimitCombo.Dock = DockStyle.Fill;
            this.lowLimitCombo.Location = new System.Drawing.Point(149, 98);
            this.lowLimitCombo.Name = "lowLimitCombo";
            this.lowLimitCombo.Properties.Buttons.AddRange(new EditorButton[] {
                new EditorButton(ButtonPredefines.Combo)});
            this.tablePanel1.SetRow(this.lowLimitCombo, 4);
            this.lowLimitCombo.Size = new System.Drawing.Size(271, 20);
            this.lowLimitCombo.TabIndex = 10;
            this.lowLimitCombo.SelectedValueChanged += new EventHandler(this.lowLimitCombo_SelectedValueChanged);
            // 
            // highLimitCombo
            // 
            this.tablePanel1.SetColumn(this.highLimitCombo, 2);
            this.tablePanel1.SetColumnSpan(this.highLimitCombo, 2);
            this.highLimitCombo.Dock = DockStyle.Fill;
            this.highLimitCombo.Location = new System.Drawing.Point(149, 68);
            this.highLimitCombo.Name = "highLimitCombo";
            this.highLimitCombo.Properties.Buttons.AddRange(new EditorButton[] {
                new EditorButton(ButtonPredefines.Combo)});
            this.tablePanel1.SetRow(this.highLimitCombo, 3);
            this.highLimitCombo.Size = new System.Drawing.Size(271, 20);
            this.highLimitCombo.TabIndex = 9;
            this.highLimitCombo.SelectedValueChanged += new EventHandler(this.highLimitCombo_SelectedValueChanged);
            // 
            // ConfigureUSBProbe
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(433, 188);
            this.Controls.Add(this.tablePanel1);
            this.DoubleBuffered = true;
            this.IconOptions.ShowIcon = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfigureUSBProbe";
            this.Text = "USB Probe Configuration";
            ((System.ComponentModel.ISupportInitialize)(this.textBoxX1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel1)).EndInit();
            this.tablePanel1.ResumeLayout(false);
            this.tablePanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trimCombo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lowLimitCombo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.highLimitCombo.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    } 
}
