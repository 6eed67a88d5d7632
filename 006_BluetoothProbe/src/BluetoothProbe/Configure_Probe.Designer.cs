namespace BluetoothProbe
{
    partial class Configure_Probe
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Configure_Probe));
            this.CancelConfiguration = new DevExpress.XtraEditors.SimpleButton();
            this.DoConfiguration = new DevExpress.XtraEditors.SimpleButton();
            this.tablePanel1 = new DevExpress.Utils.Layout.TablePanel();
            this.tablePanel2 = new DevExpress.Utils.Layout.TablePanel();
            this.Sensor1Name = new DevExpress.XtraEditors.TextEdit();
            this.numericUpDown1 = new DevExpress.XtraEditors.SpinEdit();
            this.Sensor1Trim = new DevExpress.XtraEditors.SpinEdit();
            this.Sensor1LowLimit = new DevExpress.XtraEditors.SpinEdit();
            this.Sensor1HighLimit = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel1)).BeginInit();
            this.tablePanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel2)).BeginInit();
            this.tablePanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Sensor1Name.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Sensor1Trim.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Sensor1LowLimit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Sensor1HighLimit.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // CancelConfiguration
            // 
            this.tablePanel2.SetColumn(this.CancelConfiguration, 1);
            resources.ApplyResources(this.CancelConfiguration, "CancelConfiguration");
            this.CancelConfiguration.Name = "CancelConfiguration";
            this.tablePanel2.SetRow(this.CancelConfiguration, 0);
            this.CancelConfiguration.Click += new System.EventHandler(this.button3_Click);
            // 
            // DoConfiguration
            // 
            this.tablePanel2.SetColumn(this.DoConfiguration, 0);
            resources.ApplyResources(this.DoConfiguration, "DoConfiguration");
            this.DoConfiguration.Name = "DoConfiguration";
            this.tablePanel2.SetRow(this.DoConfiguration, 0);
            this.DoConfiguration.Click += new System.EventHandler(this.button1_Click);
            // 
            // tablePanel1
            // 
            resources.ApplyResources(this.tablePanel1, "tablePanel1");
            this.tablePanel1.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 35F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 65F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 29F)});
            this.tablePanel1.Controls.Add(this.tablePanel2);
            this.tablePanel1.Controls.Add(this.Sensor1Name);
            this.tablePanel1.Controls.Add(this.numericUpDown1);
            this.tablePanel1.Controls.Add(this.Sensor1Trim);
            this.tablePanel1.Controls.Add(this.Sensor1LowLimit);
            this.tablePanel1.Controls.Add(this.Sensor1HighLimit);
            this.tablePanel1.Controls.Add(this.labelControl8);
            this.tablePanel1.Controls.Add(this.labelControl7);
            this.tablePanel1.Controls.Add(this.labelControl6);
            this.tablePanel1.Controls.Add(this.labelControl5);
            this.tablePanel1.Controls.Add(this.labelControl4);
            this.tablePanel1.Controls.Add(this.labelControl3);
            this.tablePanel1.Controls.Add(this.labelControl2);
            this.tablePanel1.Controls.Add(this.labelControl1);
            this.tablePanel1.Name = "tablePanel1";
            this.tablePanel1.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F)});
            // 
            // tablePanel2
            // 
            resources.ApplyResources(this.tablePanel2, "tablePanel2");
            this.tablePanel1.SetColumn(this.tablePanel2, 1);
            this.tablePanel2.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F)});
            this.tablePanel1.SetColumnSpan(this.tablePanel2, 2);
            this.tablePanel2.Controls.Add(this.CancelConfiguration);
            this.tablePanel2.Controls.Add(this.DoConfiguration);
            this.tablePanel2.Name = "tablePanel2";
            this.tablePanel1.SetRow(this.tablePanel2, 5);
            this.tablePanel2.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 26F)});
            // 
            // Sensor1Name
            // 
            this.tablePanel1.SetColumn(this.Sensor1Name, 1);
            this.tablePanel1.SetColumnSpan(this.Sensor1Name, 2);
            resources.ApplyResources(this.Sensor1Name, "Sensor1Name");
            this.Sensor1Name.Name = "Sensor1Name";
            this.tablePanel1.SetRow(this.Sensor1Name, 0);
            // 
            // numericUpDown1
            // 
            this.tablePanel1.SetColumn(this.numericUpDown1, 1);
            resources.ApplyResources(this.numericUpDown1, "numericUpDown1");
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("numericUpDown1.Properties.Buttons"))))});
            this.numericUpDown1.Properties.DisplayFormat.FormatString = "n2";
            this.numericUpDown1.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.numericUpDown1.Properties.EditFormat.FormatString = "n1";
            this.numericUpDown1.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.numericUpDown1.Properties.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDown1.Properties.MaskSettings.Set("mask", "n2");
            this.numericUpDown1.Properties.MaxValue = new decimal(new int[] {
            10,
            0,
            0,
            65536});
            this.numericUpDown1.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.tablePanel1.SetRow(this.numericUpDown1, 4);
            // 
            // Sensor1Trim
            // 
            this.tablePanel1.SetColumn(this.Sensor1Trim, 1);
            resources.ApplyResources(this.Sensor1Trim, "Sensor1Trim");
            this.Sensor1Trim.Name = "Sensor1Trim";
            this.Sensor1Trim.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("Sensor1Trim.Properties.Buttons"))))});
            this.Sensor1Trim.Properties.DisplayFormat.FormatString = "n1";
            this.Sensor1Trim.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.Sensor1Trim.Properties.EditFormat.FormatString = "n1";
            this.Sensor1Trim.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.Sensor1Trim.Properties.MaskSettings.Set("mask", "n1");
            this.Sensor1Trim.Properties.MaxValue = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.Sensor1Trim.Properties.MinValue = new decimal(new int[] {
            5,
            0,
            0,
            -2147483648});
            this.tablePanel1.SetRow(this.Sensor1Trim, 3);
            // 
            // Sensor1LowLimit
            // 
            this.tablePanel1.SetColumn(this.Sensor1LowLimit, 1);
            resources.ApplyResources(this.Sensor1LowLimit, "Sensor1LowLimit");
            this.Sensor1LowLimit.Name = "Sensor1LowLimit";
            this.Sensor1LowLimit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("Sensor1LowLimit.Properties.Buttons"))))});
            this.Sensor1LowLimit.Properties.DisplayFormat.FormatString = "n1";
            this.Sensor1LowLimit.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.Sensor1LowLimit.Properties.EditFormat.FormatString = "n1";
            this.Sensor1LowLimit.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.Sensor1LowLimit.Properties.MaskSettings.Set("mask", "n1");
            this.Sensor1LowLimit.Properties.MaxValue = new decimal(new int[] {
            1372,
            0,
            0,
            0});
            this.Sensor1LowLimit.Properties.MinValue = new decimal(new int[] {
            200,
            0,
            0,
            -2147483648});
            this.tablePanel1.SetRow(this.Sensor1LowLimit, 2);
            this.Sensor1LowLimit.ValueChanged += new System.EventHandler(this.Sensor1LowLimit_ValueChanged);
            // 
            // Sensor1HighLimit
            // 
            this.tablePanel1.SetColumn(this.Sensor1HighLimit, 1);
            resources.ApplyResources(this.Sensor1HighLimit, "Sensor1HighLimit");
            this.Sensor1HighLimit.Name = "Sensor1HighLimit";
            this.Sensor1HighLimit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("Sensor1HighLimit.Properties.Buttons"))))});
            this.Sensor1HighLimit.Properties.DisplayFormat.FormatString = "n1";
            this.Sensor1HighLimit.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.Sensor1HighLimit.Properties.EditFormat.FormatString = "n1";
            this.Sensor1HighLimit.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.Sensor1HighLimit.Properties.MaskSettings.Set("mask", "n1");
            this.Sensor1HighLimit.Properties.MaxValue = new decimal(new int[] {
            1372,
            0,
            0,
            0});
            this.Sensor1HighLimit.Properties.MinValue = new decimal(new int[] {
            200,
            0,
            0,
            -2147483648});
            this.tablePanel1.SetRow(this.Sensor1HighLimit, 1);
            this.Sensor1HighLimit.ValueChanged += new System.EventHandler(this.Sensor1HighLimit_ValueChanged);
            // 
            // labelControl8
            // 
            this.tablePanel1.SetColumn(this.labelControl8, 2);
            resources.ApplyResources(this.labelControl8, "labelControl8");
            this.labelControl8.Name = "labelControl8";
            this.tablePanel1.SetRow(this.labelControl8, 3);
            // 
            // labelControl7
            // 
            this.tablePanel1.SetColumn(this.labelControl7, 2);
            resources.ApplyResources(this.labelControl7, "labelControl7");
            this.labelControl7.Name = "labelControl7";
            this.tablePanel1.SetRow(this.labelControl7, 2);
            // 
            // labelControl6
            // 
            this.tablePanel1.SetColumn(this.labelControl6, 2);
            resources.ApplyResources(this.labelControl6, "labelControl6");
            this.labelControl6.Name = "labelControl6";
            this.tablePanel1.SetRow(this.labelControl6, 1);
            // 
            // labelControl5
            // 
            this.tablePanel1.SetColumn(this.labelControl5, 0);
            resources.ApplyResources(this.labelControl5, "labelControl5");
            this.labelControl5.Name = "labelControl5";
            this.tablePanel1.SetRow(this.labelControl5, 4);
            // 
            // labelControl4
            // 
            this.tablePanel1.SetColumn(this.labelControl4, 0);
            resources.ApplyResources(this.labelControl4, "labelControl4");
            this.labelControl4.Name = "labelControl4";
            this.tablePanel1.SetRow(this.labelControl4, 3);
            // 
            // labelControl3
            // 
            this.tablePanel1.SetColumn(this.labelControl3, 0);
            resources.ApplyResources(this.labelControl3, "labelControl3");
            this.labelControl3.Name = "labelControl3";
            this.tablePanel1.SetRow(this.labelControl3, 2);
            // 
            // labelControl2
            // 
            this.tablePanel1.SetColumn(this.labelControl2, 0);
            resources.ApplyResources(this.labelControl2, "labelControl2");
            this.labelControl2.Name = "labelControl2";
            this.tablePanel1.SetRow(this.labelControl2, 1);
            // 
            // labelControl1
            // 
            this.tablePanel1.SetColumn(this.labelControl1, 0);
            resources.ApplyResources(this.labelControl1, "labelControl1");
            this.labelControl1.Name = "labelControl1";
            this.tablePanel1.SetRow(this.labelControl1, 0);
            // 
            // Configure_Probe
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tablePanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.IconOptions.ShowIcon = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Configure_Probe";
            this.Load += new System.EventHandler(this.Configure_Duo_Load);
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel1)).EndInit();
            this.tablePanel1.ResumeLayout(false);
            this.tablePanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel2)).EndInit();
            this.tablePanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.Sensor1Name.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Sensor1Trim.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Sensor1LowLimit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Sensor1HighLimit.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private DevExpress.XtraEditors.SimpleButton CancelConfiguration;
        private DevExpress.XtraEditors.SimpleButton DoConfiguration;
        private DevExpress.Utils.Layout.TablePanel tablePanel2;
        private DevExpress.Utils.Layout.TablePanel tablePanel1;
        private DevExpress.XtraEditors.TextEdit Sensor1Name;
        private DevExpress.XtraEditors.SpinEdit numericUpDown1;
        private DevExpress.XtraEditors.SpinEdit Sensor1Trim;
        private DevExpress.XtraEditors.SpinEdit Sensor1LowLimit;
        private DevExpress.XtraEditors.SpinEdit Sensor1HighLimit;
        private DevExpress.XtraEditors.LabelControl labelControl8;
        private DevExpress.XtraEditors.LabelControl labelControl7;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl1;
    }
}
