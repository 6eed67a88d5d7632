/*
 * Dialog that lets the user enter a high temperature limit in the active units and returns it in
 * Celsius. The constructor converts the stored Celsius limit for display and sets the spin box
 * bounds. Clicking Apply converts the entry back to Celsius and closes with OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Layout;
using DevExpress.Utils.Svg;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using MSDataSource.AddInViews;

namespace TORLANOR.DishTempBlue {
    public class SetHighLimit : XtraForm {
        private readonly UnitsType units;

        private IContainer components;
        private SimpleButton ApplyHighLimit;
        private LabelControl label1;
        private LabelControl unitsLabel;
        private TablePanel tablePanel1;
        private SpinEdit numericUpDown1;
        private LabelControl labelControl1;

        public decimal nudMax {
            get => numericUpDown1.Properties.MaxValue;
            set => numericUpDown1.Properties.MaxValue = value;
        }

        public decimal nudMin {
            get => numericUpDown1.Properties.MinValue;
            set => numericUpDown1.Properties.MinValue = value;
        }

        public SetHighLimit(UnitsType units, decimal currentLimitInC) {
            this.units = units;

            InitializeComponent();
            bool unitsIsF = units == UnitsType.uFahrenheit;

            // The Fahrenheit bounds match 0–90 °C, since 90 × 1.8 + 32 = 194.
            nudMin = unitsIsF ? 32.0m : 0.0m;
            nudMax = unitsIsF ? 194.0m : 90.0m;

            // A 60 °C limit is shown as 60 × 1.8 + 32 = 140 °F.
            numericUpDown1.SetWithinBounds(unitsIsF ? currentLimitInC * 1.8m + 32.0m : currentLimitInC);
            unitsLabel.Text = unitsIsF ? Properties.Resources.Fahrenheit : Properties.Resources.Celsius;
        }

        /// <summary>
        /// Always in Celsius; stays 0 unless Apply is clicked.
        /// </summary>
        public decimal NewLimit { get; set; }

        private void ApplyHighLimit_Click(object sender, EventArgs e) {
            // Converts back to Celsius, e.g. (140 − 32) / 1.8 = 60; setting DialogResult ends a
            // ShowDialog call with OK.
            NewLimit = units == UnitsType.uFahrenheit ? (numericUpDown1.Value - 32.0m) / 1.8m : numericUpDown1.Value;
            DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SetHighLimit));
            ApplyHighLimit = new SimpleButton();
            label1 = new LabelControl();
            unitsLabel = new LabelControl();
            tablePanel1 = new TablePanel();
            labelControl1 = new LabelControl();
            numericUpDown1 = new SpinEdit();
            ((ISupportInitialize)tablePanel1).BeginInit();
            tablePanel1.SuspendLayout();
            ((ISupportInitialize)numericUpDown1.Properties).BeginInit();
            SuspendLayout();
            //
            // ApplyHighLimit
            //
            tablePanel1.SetColumn(ApplyHighLimit, 2);
            ApplyHighLimit.Location = new Point(203, 69);
            ApplyHighLimit.Name = "ApplyHighLimit";
            tablePanel1.SetRow(ApplyHighLimit, 2);
            ApplyHighLimit.Size = new Size(184, 24);
            ApplyHighLimit.TabIndex = 1;
            ApplyHighLimit.Text = "Apply";
            ApplyHighLimit.Click += new EventHandler(ApplyHighLimit_Click);
            //
            // label1
            //
            label1.Appearance.Options.UseTextOptions = true;
            label1.Appearance.TextOptions.HAlignment = HorzAlignment.Far;
            label1.Appearance.TextOptions.VAlignment = VertAlignment.Center;
            tablePanel1.SetColumn(label1, 1);
            label1.Location = new Point(13, 42);
            label1.Name = "label1";
            tablePanel1.SetRow(label1, 1);
            label1.Size = new Size(49, 13);
            label1.TabIndex = 1;
            label1.Text = "High Limit:";
            //
            // unitsLabel
            //
            unitsLabel.Appearance.Options.UseTextOptions = true;
            unitsLabel.Appearance.TextOptions.HAlignment = HorzAlignment.Near;
            unitsLabel.Appearance.TextOptions.VAlignment = VertAlignment.Center;
            tablePanel1.SetColumn(unitsLabel, 3);
            unitsLabel.Location = new Point(393, 42);
            unitsLabel.Name = "unitsLabel";
            tablePanel1.SetRow(unitsLabel, 1);
            unitsLabel.Size = new Size(12, 13);
            unitsLabel.TabIndex = 0;
            unitsLabel.Text = "°C";
            //
            // tablePanel1
            //
            tablePanel1.Columns.AddRange(new TablePanelColumn[] {
                new TablePanelColumn(TablePanelEntityStyle.Absolute, 10f),
                new TablePanelColumn(TablePanelEntityStyle.Relative, 50f),
                new TablePanelColumn(TablePanelEntityStyle.Relative, 50f),
                new TablePanelColumn(TablePanelEntityStyle.Absolute, 31f),
                new TablePanelColumn(TablePanelEntityStyle.Absolute, 10f)
            });
            tablePanel1.Controls.Add(labelControl1);
            tablePanel1.Controls.Add(numericUpDown1);
            tablePanel1.Controls.Add(unitsLabel);
            tablePanel1.Controls.Add(label1);
            tablePanel1.Controls.Add(ApplyHighLimit);
            tablePanel1.Dock = DockStyle.Fill;
            tablePanel1.Location = new Point(0, 0);
            tablePanel1.Name = "tablePanel1";
            tablePanel1.Rows.AddRange(new TablePanelRow[] {
                new TablePanelRow(TablePanelEntityStyle.AutoSize, 26f),
                new TablePanelRow(TablePanelEntityStyle.Relative, 100f),
                new TablePanelRow(TablePanelEntityStyle.Absolute, 30f),
                new TablePanelRow(TablePanelEntityStyle.Absolute, 5f)
            });
            tablePanel1.Size = new Size(431, 101);
            tablePanel1.TabIndex = 2;
            //
            // labelControl1
            //
            labelControl1.AllowHtmlString = true;
            labelControl1.Appearance.BackColor = Color.FromArgb(255, 230, 162);
            labelControl1.Appearance.BorderColor = Color.FromArgb(238, 147, 17);
            labelControl1.Appearance.Options.UseBackColor = true;
            labelControl1.Appearance.Options.UseBorderColor = true;
            labelControl1.AutoSizeMode = LabelAutoSizeMode.None;
            labelControl1.BorderStyle = BorderStyles.Simple;
            tablePanel1.SetColumn(labelControl1, 0);
            tablePanel1.SetColumnSpan(labelControl1, 5);
            labelControl1.ImageAlignToText = ImageAlignToText.LeftCenter;
            labelControl1.ImageOptions.Alignment = ContentAlignment.MiddleLeft;
            labelControl1.ImageOptions.SvgImage = (SvgImage)resources.GetObject("labelControl1.ImageOptions.SvgImage");
            labelControl1.ImageOptions.SvgImageSize = new Size(20, 20);
            labelControl1.IndentBetweenImageAndText = 10;
            labelControl1.Location = new Point(0, 0);
            labelControl1.Margin = new Padding(0);
            labelControl1.Name = "labelControl1";
            labelControl1.Padding = new Padding(10, 5, 10, 5);
            tablePanel1.SetRow(labelControl1, 0);
            labelControl1.Size = new Size(431, 32);
            labelControl1.TabIndex = 3;
            labelControl1.Text = "High Limit applied will only be valid on <b>this</b> machine.";
            //
            // numericUpDown1
            //
            tablePanel1.SetColumn(numericUpDown1, 2);
            numericUpDown1.EditValue = 0m;
            numericUpDown1.Location = new Point(203, 39);
            numericUpDown1.Name = "numericUpDown1";
            numericUpDown1.Properties.Buttons.AddRange(new EditorButton[] {
                new EditorButton(ButtonPredefines.Combo)
            });
            numericUpDown1.Properties.DisplayFormat.FormatString = "f1";
            numericUpDown1.Properties.DisplayFormat.FormatType = FormatType.Numeric;
            numericUpDown1.Properties.EditFormat.FormatString = "f1";
            numericUpDown1.Properties.EditFormat.FormatType = FormatType.Numeric;
            numericUpDown1.Properties.MaxValue = 90m;
            tablePanel1.SetRow(numericUpDown1, 1);
            numericUpDown1.Size = new Size(184, 20);
            numericUpDown1.TabIndex = 2;
            //
            // SetHighLimit
            //
            AcceptButton = ApplyHighLimit;
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(431, 101);
            Controls.Add(tablePanel1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            IconOptions.ShowIcon = false;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SetHighLimit";
            Text = "Set High Limit";
            ((ISupportInitialize)tablePanel1).EndInit();
            tablePanel1.ResumeLayout(false);
            tablePanel1.PerformLayout();
            ((ISupportInitialize)numericUpDown1.Properties).EndInit();
            ResumeLayout(false);
        }
    }
}
