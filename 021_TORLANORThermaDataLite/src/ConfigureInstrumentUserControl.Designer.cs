namespace TORLANOR.ThermaDataLite
{
    partial class ConfigureInstrumentUserControl
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            TORLANOR.ThermaDataStudio.MK1Logger2018Support.DummySensorTypeImplementation dummySensorTypeImplementation1 = new TORLANOR.ThermaDataStudio.MK1Logger2018Support.DummySensorTypeImplementation();
            TORLANOR.ThermaDataStudio.MK1Logger2018Support.DummySensorTypeImplementation dummySensorTypeImplementation2 = new TORLANOR.ThermaDataStudio.MK1Logger2018Support.DummySensorTypeImplementation();
            this.label15 = new DevExpress.XtraEditors.LabelControl();
            this.label4 = new DevExpress.XtraEditors.LabelControl();
            this.label11 = new DevExpress.XtraEditors.LabelControl();
            this.label12 = new DevExpress.XtraEditors.LabelControl();
            this.tempLabel = new DevExpress.XtraEditors.LabelControl();
            this.label16 = new DevExpress.XtraEditors.LabelControl();
            this.label17 = new DevExpress.XtraEditors.LabelControl();
            this.batteryMeter = new TORLANOR.ThermaDataStudio.Loggers.BatteryMeter.WinFormsBatteryMeter();
            this.label6 = new DevExpress.XtraEditors.LabelControl();
            this.totalLength = new DevExpress.XtraEditors.LabelControl();
            this.label3 = new DevExpress.XtraEditors.LabelControl();
            this.label2 = new DevExpress.XtraEditors.LabelControl();
            this.label1 = new DevExpress.XtraEditors.LabelControl();
            this.textBox1 = new DevExpress.XtraEditors.TextEdit();
            this.instructions1 = new DevExpress.XtraEditors.TextEdit();
            this.instruction2 = new DevExpress.XtraEditors.TextEdit();
            this.instructions3 = new DevExpress.XtraEditors.TextEdit();
            this.instructions5 = new DevExpress.XtraEditors.TextEdit();
            this.instructions7 = new DevExpress.XtraEditors.TextEdit();
            this.instructions4 = new DevExpress.XtraEditors.TextEdit();
            this.instructions6 = new DevExpress.XtraEditors.TextEdit();
            this.tablePanel1 = new DevExpress.Utils.Layout.TablePanel();
            this.tablePanel3 = new DevExpress.Utils.Layout.TablePanel();
            this.groupControl2 = new DevExpress.XtraEditors.GroupControl();
            this.tablePanel6 = new DevExpress.Utils.Layout.TablePanel();
            this.timeInterval = new DevExpress.XtraEditors.ComboBoxEdit();
            this.gbStoppingLogger = new DevExpress.XtraEditors.GroupControl();
            this.tpStoppingLogger = new DevExpress.Utils.Layout.TablePanel();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.rbStopAt = new System.Windows.Forms.RadioButton();
            this.rbStopAfter = new System.Windows.Forms.RadioButton();
            this.rbStopWhen = new System.Windows.Forms.RadioButton();
            this.tpStopAt = new DevExpress.Utils.Layout.TablePanel();
            this.stopTimePicker = new DevExpress.XtraEditors.DateEdit();
            this.label14 = new DevExpress.XtraEditors.LabelControl();
            this.tablePanel8 = new DevExpress.Utils.Layout.TablePanel();
            this.label8 = new DevExpress.XtraEditors.LabelControl();
            this.checkBox1 = new DevExpress.XtraEditors.CheckEdit();
            this.tpStopAfter = new DevExpress.Utils.Layout.TablePanel();
            this.numericUpDown1 = new DevExpress.XtraEditors.SpinEdit();
            this.label7 = new DevExpress.XtraEditors.LabelControl();
            this.label9 = new DevExpress.XtraEditors.LabelControl();
            this.gbStartingLogger = new DevExpress.XtraEditors.GroupControl();
            this.tpStartingLogger = new DevExpress.Utils.Layout.TablePanel();
            this.rbStartWhen = new System.Windows.Forms.RadioButton();
            this.rbStartAt = new System.Windows.Forms.RadioButton();
            this.rbStartDelay = new System.Windows.Forms.RadioButton();
            this.tpStartWhen = new DevExpress.Utils.Layout.TablePanel();
            this.delayLimit = new DevExpress.XtraEditors.SpinEdit();
            this.delayWhenSelector = new DevExpress.XtraEditors.ComboBoxEdit();
            this.gradientBox = new DevExpress.XtraEditors.ComboBoxEdit();
            this.tpStartAt = new DevExpress.Utils.Layout.TablePanel();
            this.startTimePicket = new DevExpress.XtraEditors.DateEdit();
            this.tpDelayUntil = new DevExpress.Utils.Layout.TablePanel();
            this.delaySelector = new DevExpress.XtraEditors.ComboBoxEdit();
            this.groupControl4 = new DevExpress.XtraEditors.GroupControl();
            this.tablePanel2 = new DevExpress.Utils.Layout.TablePanel();
            this.groupControl3 = new DevExpress.XtraEditors.GroupControl();
            this.xtraScrollableControl1 = new DevExpress.XtraEditors.XtraScrollableControl();
            this.tablePanel4 = new DevExpress.Utils.Layout.TablePanel();
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.tablePanel5 = new DevExpress.Utils.Layout.TablePanel();
            this.DisplayInput1High = new TORLANOR.ThermaDataStudio.MK1Logger2018Support.MK1LoggerNumericUpDown();
            this.DisplayInput1Low = new TORLANOR.ThermaDataStudio.MK1Logger2018Support.MK1LoggerNumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.textBox1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.instructions1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.instruction2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.instructions3.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.instructions5.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.instructions7.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.instructions4.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.instructions6.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel1)).BeginInit();
            this.tablePanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel3)).BeginInit();
            this.tablePanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl2)).BeginInit();
            this.groupControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel6)).BeginInit();
            this.tablePanel6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.timeInterval.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbStoppingLogger)).BeginInit();
            this.gbStoppingLogger.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tpStoppingLogger)).BeginInit();
            this.tpStoppingLogger.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tpStopAt)).BeginInit();
            this.tpStopAt.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.stopTimePicker.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.stopTimePicker.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel8)).BeginInit();
            this.tablePanel8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkBox1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tpStopAfter)).BeginInit();
            this.tpStopAfter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbStartingLogger)).BeginInit();
            this.gbStartingLogger.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tpStartingLogger)).BeginInit();
            this.tpStartingLogger.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tpStartWhen)).BeginInit();
            this.tpStartWhen.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.delayLimit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.delayWhenSelector.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gradientBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tpStartAt)).BeginInit();
            this.tpStartAt.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.startTimePicket.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.startTimePicket.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tpDelayUntil)).BeginInit();
            this.tpDelayUntil.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.delaySelector.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl4)).BeginInit();
            this.groupControl4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel2)).BeginInit();
            this.tablePanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl3)).BeginInit();
            this.groupControl3.SuspendLayout();
            this.xtraScrollableControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel4)).BeginInit();
            this.tablePanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel5)).BeginInit();
            this.tablePanel5.SuspendLayout();
            this.SuspendLayout();
            // 
            // label15
            // 
            this.label15.Appearance.Options.UseTextOptions = true;
            this.label15.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.label15.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.label15.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label15.Location = new System.Drawing.Point(0, 0);
            this.label15.Margin = new System.Windows.Forms.Padding(0);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(60, 23);
            this.label15.TabIndex = 3;
            this.label15.Text = "Start At";
            // 
            // label4
            // 
            this.label4.Appearance.Options.UseTextOptions = true;
            this.label4.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.label4.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.label4.Dock = System.Windows.Forms.DockStyle.Top;
            this.label4.Location = new System.Drawing.Point(0, 3);
            this.label4.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(27, 13);
            this.label4.TabIndex = 0;
            this.label4.Text = "Delay";
            // 
            // label11
            // 
            this.label11.Appearance.Options.UseTextOptions = true;
            this.label11.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.label11.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.label11.Dock = System.Windows.Forms.DockStyle.Top;
            this.label11.Location = new System.Drawing.Point(185, 3);
            this.label11.Margin = new System.Windows.Forms.Padding(5, 3, 0, 3);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(95, 13);
            this.label11.TabIndex = 6;
            this.label11.Text = " after button press.";
            // 
            // label12
            // 
            this.label12.Appearance.Options.UseTextOptions = true;
            this.label12.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.label12.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.label12.Dock = System.Windows.Forms.DockStyle.Top;
            this.label12.Location = new System.Drawing.Point(0, 3);
            this.label12.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(75, 13);
            this.label12.TabIndex = 0;
            this.label12.Text = "Temperature is ";
            // 
            // tempLabel
            // 
            this.tempLabel.Appearance.Options.UseTextOptions = true;
            this.tempLabel.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.tempLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.tempLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.tempLabel.Location = new System.Drawing.Point(263, 3);
            this.tempLabel.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.tempLabel.Name = "tempLabel";
            this.tempLabel.Size = new System.Drawing.Size(12, 13);
            this.tempLabel.TabIndex = 3;
            this.tempLabel.Text = "°C";
            // 
            // label16
            // 
            this.label16.Appearance.Options.UseTextOptions = true;
            this.label16.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.label16.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.tpStartWhen.SetColumn(this.label16, 0);
            this.label16.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label16.Location = new System.Drawing.Point(0, 26);
            this.label16.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.label16.Name = "label16";
            this.tpStartWhen.SetRow(this.label16, 1);
            this.label16.Size = new System.Drawing.Size(80, 14);
            this.label16.TabIndex = 4;
            this.label16.Text = "or when";
            // 
            // label17
            // 
            this.label17.Appearance.Options.UseTextOptions = true;
            this.label17.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.label17.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.tpStartWhen.SetColumn(this.label17, 2);
            this.tpStartWhen.SetColumnSpan(this.label17, 2);
            this.label17.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label17.Location = new System.Drawing.Point(175, 23);
            this.label17.Margin = new System.Windows.Forms.Padding(5, 0, 0, 3);
            this.label17.Name = "label17";
            this.tpStartWhen.SetRow(this.label17, 1);
            this.label17.Size = new System.Drawing.Size(216, 17);
            this.label17.TabIndex = 6;
            this.label17.Text = "elapses (whichevers first)";
            // 
            // batteryMeter
            // 
            this.batteryMeter.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.batteryMeter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.batteryMeter.Location = new System.Drawing.Point(5, 26);
            this.batteryMeter.LowBatteryThreshold = new decimal(new int[] { 30, 0, 0, 0 });
            this.batteryMeter.Margin = new System.Windows.Forms.Padding(0);
            this.batteryMeter.Maximum = new decimal(new int[] { 100, 0, 0, 0 });
            this.batteryMeter.Minimum = new decimal(new int[] { 0, 0, 0, 0 });
            this.batteryMeter.Name = "batteryMeter";
            this.batteryMeter.Size = new System.Drawing.Size(416, 11);
            this.batteryMeter.TabIndex = 0;
            this.batteryMeter.Value = new decimal(new int[] { 50, 0, 0, 0 });
            // 
            // label6
            // 
            this.label6.Appearance.Options.UseTextOptions = true;
            this.label6.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.label6.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.tablePanel6.SetColumn(this.label6, 0);
            this.label6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label6.Location = new System.Drawing.Point(3, 0);
            this.label6.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.label6.Name = "label6";
            this.tablePanel6.SetRow(this.label6, 0);
            this.label6.Size = new System.Drawing.Size(44, 23);
            this.label6.TabIndex = 0;
            this.label6.Text = "Every";
            // 
            // totalLength
            // 
            this.totalLength.Appearance.Options.UseTextOptions = true;
            this.totalLength.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.totalLength.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.totalLength.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.tablePanel6.SetColumn(this.totalLength, 2);
            this.totalLength.Dock = System.Windows.Forms.DockStyle.Fill;
            this.totalLength.Location = new System.Drawing.Point(233, 0);
            this.totalLength.Margin = new System.Windows.Forms.Padding(0);
            this.totalLength.Name = "totalLength";
            this.tablePanel6.SetRow(this.totalLength, 0);
            this.totalLength.Size = new System.Drawing.Size(183, 23);
            this.totalLength.TabIndex = 2;
            // 
            // label3
            // 
            this.label3.Appearance.Options.UseTextOptions = true;
            this.label3.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.label3.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.label3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label3.Location = new System.Drawing.Point(3, 42);
            this.label3.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(69, 22);
            this.label3.TabIndex = 4;
            this.label3.Text = "Under Alarm:";
            // 
            // label2
            // 
            this.label2.Appearance.Options.UseTextOptions = true;
            this.label2.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.label2.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label2.Location = new System.Drawing.Point(3, 21);
            this.label2.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(69, 21);
            this.label2.TabIndex = 3;
            this.label2.Text = "Over Alarm:";
            // 
            // label1
            // 
            this.label1.Appearance.Options.UseTextOptions = true;
            this.label1.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.label1.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(69, 21);
            this.label1.TabIndex = 0;
            this.label1.Text = "Name";
            // 
            // textBox1
            // 
            this.textBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox1.Location = new System.Drawing.Point(75, 0);
            this.textBox1.Margin = new System.Windows.Forms.Padding(0);
            this.textBox1.Name = "textBox1";
            this.textBox1.Properties.MaxLength = 31;
            this.textBox1.Size = new System.Drawing.Size(140, 20);
            this.textBox1.TabIndex = 1;
            this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            this.textBox1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox1_KeyPress);
            // 
            // instructions1
            // 
            this.tablePanel4.SetColumn(this.instructions1, 0);
            this.instructions1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.instructions1.Location = new System.Drawing.Point(0, 0);
            this.instructions1.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.instructions1.Name = "instructions1";
            this.instructions1.Properties.MaxLength = 50;
            this.tablePanel4.SetRow(this.instructions1, 0);
            this.instructions1.Size = new System.Drawing.Size(215, 20);
            this.instructions1.TabIndex = 0;
            this.instructions1.TextChanged += new System.EventHandler(this.instructions1_TextChanged);
            // 
            // instruction2
            // 
            this.tablePanel4.SetColumn(this.instruction2, 0);
            this.instruction2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.instruction2.Location = new System.Drawing.Point(0, 23);
            this.instruction2.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.instruction2.Name = "instruction2";
            this.instruction2.Properties.MaxLength = 50;
            this.tablePanel4.SetRow(this.instruction2, 1);
            this.instruction2.Size = new System.Drawing.Size(215, 20);
            this.instruction2.TabIndex = 1;
            this.instruction2.TextChanged += new System.EventHandler(this.instruction2_TextChanged);
            // 
            // instructions3
            // 
            this.tablePanel4.SetColumn(this.instructions3, 0);
            this.instructions3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.instructions3.Location = new System.Drawing.Point(0, 46);
            this.instructions3.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.instructions3.Name = "instructions3";
            this.instructions3.Properties.MaxLength = 50;
            this.tablePanel4.SetRow(this.instructions3, 2);
            this.instructions3.Size = new System.Drawing.Size(215, 20);
            this.instructions3.TabIndex = 2;
            this.instructions3.TextChanged += new System.EventHandler(this.instructions3_TextChanged);
            // 
            // instructions5
            // 
            this.tablePanel4.SetColumn(this.instructions5, 0);
            this.instructions5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.instructions5.Location = new System.Drawing.Point(0, 92);
            this.instructions5.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.instructions5.Name = "instructions5";
            this.instructions5.Properties.MaxLength = 50;
            this.tablePanel4.SetRow(this.instructions5, 4);
            this.instructions5.Size = new System.Drawing.Size(215, 20);
            this.instructions5.TabIndex = 4;
            this.instructions5.TextChanged += new System.EventHandler(this.instructions5_TextChanged);
            // 
            // instructions7
            // 
            this.tablePanel4.SetColumn(this.instructions7, 0);
            this.instructions7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.instructions7.Location = new System.Drawing.Point(0, 138);
            this.instructions7.Margin = new System.Windows.Forms.Padding(0);
            this.instructions7.Name = "instructions7";
            this.instructions7.Properties.MaxLength = 50;
            this.tablePanel4.SetRow(this.instructions7, 6);
            this.instructions7.Size = new System.Drawing.Size(215, 20);
            this.instructions7.TabIndex = 6;
            this.instructions7.TextChanged += new System.EventHandler(this.instructions7_TextChanged);
            // 
            // instructions4
            // 
            this.tablePanel4.SetColumn(this.instructions4, 0);
            this.instructions4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.instructions4.Location = new System.Drawing.Point(0, 69);
            this.instructions4.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.instructions4.Name = "instructions4";
            this.instructions4.Properties.MaxLength = 50;
            this.tablePanel4.SetRow(this.instructions4, 3);
            this.instructions4.Size = new System.Drawing.Size(215, 20);
            this.instructions4.TabIndex = 3;
            this.instructions4.TextChanged += new System.EventHandler(this.instructions4_TextChanged);
            // 
            // instructions6
            // 
            this.tablePanel4.SetColumn(this.instructions6, 0);
            this.instructions6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.instructions6.Location = new System.Drawing.Point(0, 115);
            this.instructions6.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.instructions6.Name = "instructions6";
            this.instructions6.Properties.MaxLength = 50;
            this.tablePanel4.SetRow(this.instructions6, 5);
            this.instructions6.Size = new System.Drawing.Size(215, 20);
            this.instructions6.TabIndex = 5;
            this.instructions6.TextChanged += new System.EventHandler(this.instructions6_TextChanged);
            // 
            // tablePanel1
            // 
            this.tablePanel1.AutoSize = true;
            this.tablePanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tablePanel1.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 230F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F)});
            this.tablePanel1.Controls.Add(this.tablePanel3);
            this.tablePanel1.Controls.Add(this.tablePanel2);
            this.tablePanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tablePanel1.Location = new System.Drawing.Point(0, 0);
            this.tablePanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tablePanel1.Name = "tablePanel1";
            this.tablePanel1.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F)});
            this.tablePanel1.Size = new System.Drawing.Size(656, 359);
            this.tablePanel1.TabIndex = 1;
            // 
            // tablePanel3
            // 
            this.tablePanel3.AutoSize = true;
            this.tablePanel3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tablePanel1.SetColumn(this.tablePanel3, 1);
            this.tablePanel3.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F)});
            this.tablePanel3.Controls.Add(this.groupControl2);
            this.tablePanel3.Controls.Add(this.gbStoppingLogger);
            this.tablePanel3.Controls.Add(this.gbStartingLogger);
            this.tablePanel3.Controls.Add(this.groupControl4);
            this.tablePanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tablePanel3.Location = new System.Drawing.Point(230, 0);
            this.tablePanel3.Margin = new System.Windows.Forms.Padding(0);
            this.tablePanel3.Name = "tablePanel3";
            this.tablePanel1.SetRow(this.tablePanel3, 0);
            this.tablePanel3.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 45F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 80F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 250F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F)});
            this.tablePanel3.Size = new System.Drawing.Size(426, 359);
            this.tablePanel3.TabIndex = 2;
            // 
            // groupControl2
            // 
            this.groupControl2.AutoSize = true;
            this.groupControl2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tablePanel3.SetColumn(this.groupControl2, 0);
            this.groupControl2.Controls.Add(this.tablePanel6);
            this.groupControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupControl2.Location = new System.Drawing.Point(0, 45);
            this.groupControl2.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.groupControl2.Name = "groupControl2";
            this.groupControl2.Padding = new System.Windows.Forms.Padding(3);
            this.tablePanel3.SetRow(this.groupControl2, 1);
            this.groupControl2.Size = new System.Drawing.Size(426, 54);
            this.groupControl2.TabIndex = 3;
            this.groupControl2.Text = "Interval between readings";
            // 
            // tablePanel6
            // 
            this.tablePanel6.AutoSize = true;
            this.tablePanel6.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tablePanel6.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 50F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F)});
            this.tablePanel6.Controls.Add(this.timeInterval);
            this.tablePanel6.Controls.Add(this.label6);
            this.tablePanel6.Controls.Add(this.totalLength);
            this.tablePanel6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tablePanel6.Location = new System.Drawing.Point(5, 26);
            this.tablePanel6.Margin = new System.Windows.Forms.Padding(0);
            this.tablePanel6.Name = "tablePanel6";
            this.tablePanel6.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 26F)});
            this.tablePanel6.Size = new System.Drawing.Size(416, 23);
            this.tablePanel6.TabIndex = 5;
            // 
            // timeInterval
            // 
            this.tablePanel6.SetColumn(this.timeInterval, 1);
            this.timeInterval.Location = new System.Drawing.Point(50, 3);
            this.timeInterval.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.timeInterval.Name = "timeInterval";
            this.timeInterval.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.timeInterval.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.tablePanel6.SetRow(this.timeInterval, 0);
            this.timeInterval.Size = new System.Drawing.Size(183, 20);
            this.timeInterval.TabIndex = 6;
            this.timeInterval.SelectedValueChanged += new System.EventHandler(this.TimeIntervalSelectedValueChanged);
            // 
            // gbStoppingLogger
            // 
            this.gbStoppingLogger.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tablePanel3.SetColumn(this.gbStoppingLogger, 0);
            this.gbStoppingLogger.Controls.Add(this.tpStoppingLogger);
            this.gbStoppingLogger.Dock = System.Windows.Forms.DockStyle.Top;
            this.gbStoppingLogger.Location = new System.Drawing.Point(0, 225);
            this.gbStoppingLogger.Margin = new System.Windows.Forms.Padding(0);
            this.gbStoppingLogger.Name = "gbStoppingLogger";
            this.gbStoppingLogger.Padding = new System.Windows.Forms.Padding(3);
            this.tablePanel3.SetRow(this.gbStoppingLogger, 3);
            this.gbStoppingLogger.Size = new System.Drawing.Size(426, 134);
            this.gbStoppingLogger.TabIndex = 4;
            this.gbStoppingLogger.Text = "Stopping Logger";
            // 
            // tpStoppingLogger
            // 
            this.tpStoppingLogger.AutoSize = true;
            this.tpStoppingLogger.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tpStoppingLogger.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 50F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F)});
            this.tpStoppingLogger.Controls.Add(this.labelControl1);
            this.tpStoppingLogger.Controls.Add(this.rbStopAt);
            this.tpStoppingLogger.Controls.Add(this.rbStopAfter);
            this.tpStoppingLogger.Controls.Add(this.rbStopWhen);
            this.tpStoppingLogger.Controls.Add(this.tpStopAt);
            this.tpStoppingLogger.Controls.Add(this.tablePanel8);
            this.tpStoppingLogger.Controls.Add(this.tpStopAfter);
            this.tpStoppingLogger.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tpStoppingLogger.Location = new System.Drawing.Point(5, 26);
            this.tpStoppingLogger.Margin = new System.Windows.Forms.Padding(0);
            this.tpStoppingLogger.Name = "tpStoppingLogger";
            this.tpStoppingLogger.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 20F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 20F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 40F)});
            this.tpStoppingLogger.Size = new System.Drawing.Size(416, 103);
            this.tpStoppingLogger.TabIndex = 3;
            // 
            // labelControl1
            // 
            this.tpStoppingLogger.SetColumn(this.labelControl1, 1);
            this.labelControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelControl1.Location = new System.Drawing.Point(25, 3);
            this.labelControl1.Name = "labelControl1";
            this.tpStoppingLogger.SetRow(this.labelControl1, 0);
            this.labelControl1.Size = new System.Drawing.Size(388, 13);
            this.labelControl1.TabIndex = 16;
            this.labelControl1.Text = "Stop when the logger is full.";
            // 
            // rbStopAt
            // 
            this.rbStopAt.AutoSize = true;
            this.tpStoppingLogger.SetColumn(this.rbStopAt, 0);
            this.rbStopAt.Dock = System.Windows.Forms.DockStyle.Top;
            this.rbStopAt.Location = new System.Drawing.Point(3, 49);
            this.rbStopAt.Margin = new System.Windows.Forms.Padding(3, 5, 5, 3);
            this.rbStopAt.Name = "rbStopAt";
            this.tpStoppingLogger.SetRow(this.rbStopAt, 2);
            this.rbStopAt.Size = new System.Drawing.Size(14, 13);
            this.rbStopAt.TabIndex = 15;
            this.rbStopAt.TabStop = true;
            this.rbStopAt.UseVisualStyleBackColor = true;
            this.rbStopAt.Click += new System.EventHandler(this.rbStopAt_Click);
            // 
            // rbStopAfter
            // 
            this.rbStopAfter.AutoSize = true;
            this.tpStoppingLogger.SetColumn(this.rbStopAfter, 0);
            this.rbStopAfter.Location = new System.Drawing.Point(3, 27);
            this.rbStopAfter.Margin = new System.Windows.Forms.Padding(3, 5, 5, 3);
            this.rbStopAfter.Name = "rbStopAfter";
            this.tpStoppingLogger.SetRow(this.rbStopAfter, 1);
            this.rbStopAfter.Size = new System.Drawing.Size(14, 13);
            this.rbStopAfter.TabIndex = 14;
            this.rbStopAfter.TabStop = true;
            this.rbStopAfter.UseVisualStyleBackColor = true;
            this.rbStopAfter.Click += new System.EventHandler(this.rbStopAfter_Click);
            // 
            // rbStopWhen
            // 
            this.rbStopWhen.AutoSize = true;
            this.tpStoppingLogger.SetColumn(this.rbStopWhen, 0);
            this.rbStopWhen.Location = new System.Drawing.Point(3, 5);
            this.rbStopWhen.Margin = new System.Windows.Forms.Padding(3, 5, 5, 3);
            this.rbStopWhen.Name = "rbStopWhen";
            this.tpStoppingLogger.SetRow(this.rbStopWhen, 0);
            this.rbStopWhen.Size = new System.Drawing.Size(14, 13);
            this.rbStopWhen.TabIndex = 7;
            this.rbStopWhen.TabStop = true;
            this.rbStopWhen.UseVisualStyleBackColor = true;
            this.rbStopWhen.Click += new System.EventHandler(this.rbStopWhen_Click);
            // 
            // tpStopAt
            // 
            this.tpStopAt.AutoSize = true;
            this.tpStopAt.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tpStoppingLogger.SetColumn(this.tpStopAt, 1);
            this.tpStopAt.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 80F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F)});
            this.tpStopAt.Controls.Add(this.stopTimePicker);
            this.tpStopAt.Controls.Add(this.label14);
            this.tpStopAt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tpStopAt.Location = new System.Drawing.Point(22, 44);
            this.tpStopAt.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.tpStopAt.Name = "tpStopAt";
            this.tpStoppingLogger.SetRow(this.tpStopAt, 2);
            this.tpStopAt.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F)});
            this.tpStopAt.Size = new System.Drawing.Size(394, 23);
            this.tpStopAt.TabIndex = 6;
            // 
            // stopTimePicker
            // 
            this.tpStopAt.SetColumn(this.stopTimePicker, 1);
            this.stopTimePicker.Dock = System.Windows.Forms.DockStyle.Fill;
            this.stopTimePicker.EditValue = new System.DateTime(2020, 12, 17, 15, 50, 6, 0);
            this.stopTimePicker.Location = new System.Drawing.Point(80, 0);
            this.stopTimePicker.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.stopTimePicker.Name = "stopTimePicker";
            this.stopTimePicker.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.stopTimePicker.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.stopTimePicker.Properties.DisplayFormat.FormatString = "";
            this.stopTimePicker.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.stopTimePicker.Properties.EditFormat.FormatString = "";
            this.stopTimePicker.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.stopTimePicker.Properties.MaskSettings.Set("mask", "");
            this.tpStopAt.SetRow(this.stopTimePicker, 0);
            this.stopTimePicker.Size = new System.Drawing.Size(314, 20);
            this.stopTimePicker.TabIndex = 7;
            this.stopTimePicker.DateTimeChanged += new System.EventHandler(this.StopTimePickerValueChanged);
            // 
            // label14
            // 
            this.label14.Appearance.Options.UseTextOptions = true;
            this.label14.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.label14.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.tpStopAt.SetColumn(this.label14, 0);
            this.label14.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label14.Location = new System.Drawing.Point(0, 0);
            this.label14.Margin = new System.Windows.Forms.Padding(0);
            this.label14.Name = "label14";
            this.tpStopAt.SetRow(this.label14, 0);
            this.label14.Size = new System.Drawing.Size(80, 23);
            this.label14.TabIndex = 2;
            this.label14.Text = "Stop at";
            // 
            // tablePanel8
            // 
            this.tablePanel8.AutoSize = true;
            this.tablePanel8.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tpStoppingLogger.SetColumn(this.tablePanel8, 1);
            this.tablePanel8.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 25F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F)});
            this.tablePanel8.Controls.Add(this.label8);
            this.tablePanel8.Controls.Add(this.checkBox1);
            this.tablePanel8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tablePanel8.Location = new System.Drawing.Point(22, 70);
            this.tablePanel8.Margin = new System.Windows.Forms.Padding(0);
            this.tablePanel8.Name = "tablePanel8";
            this.tpStoppingLogger.SetRow(this.tablePanel8, 3);
            this.tablePanel8.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F)});
            this.tablePanel8.Size = new System.Drawing.Size(394, 33);
            this.tablePanel8.TabIndex = 2;
            // 
            // label8
            // 
            this.label8.Appearance.Options.UseTextOptions = true;
            this.label8.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.label8.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.label8.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.tablePanel8.SetColumn(this.label8, 1);
            this.label8.Dock = System.Windows.Forms.DockStyle.Top;
            this.label8.Location = new System.Drawing.Point(25, 3);
            this.label8.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.label8.Name = "label8";
            this.tablePanel8.SetRow(this.label8, 1);
            this.label8.Size = new System.Drawing.Size(369, 26);
            this.label8.TabIndex = 13;
            this.label8.Text = "Also allow logger to be STOPPED by pressing and holding button for 5 seconds";
            // 
            // checkBox1
            // 
            this.checkBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkBox1.Location = new System.Drawing.Point(0, 0);
            this.checkBox1.Margin = new System.Windows.Forms.Padding(0);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Properties.Caption = "";
            this.checkBox1.Size = new System.Drawing.Size(25, 20);
            this.checkBox1.TabIndex = 12;
            // 
            // tpStopAfter
            // 
            this.tpStopAfter.AutoSize = true;
            this.tpStopAfter.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tpStoppingLogger.SetColumn(this.tpStopAfter, 1);
            this.tpStopAfter.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 80F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 90F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F)});
            this.tpStopAfter.Controls.Add(this.numericUpDown1);
            this.tpStopAfter.Controls.Add(this.label7);
            this.tpStopAfter.Controls.Add(this.label9);
            this.tpStopAfter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tpStopAfter.Location = new System.Drawing.Point(22, 21);
            this.tpStopAfter.Margin = new System.Windows.Forms.Padding(0);
            this.tpStopAfter.Name = "tpStopAfter";
            this.tpStoppingLogger.SetRow(this.tpStopAfter, 1);
            this.tpStopAfter.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F)});
            this.tpStopAfter.Size = new System.Drawing.Size(394, 23);
            this.tpStopAfter.TabIndex = 6;
            // 
            // numericUpDown1
            // 
            this.tpStopAfter.SetColumn(this.numericUpDown1, 1);
            this.numericUpDown1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.numericUpDown1.EditValue = new decimal(new int[] { 16000, 0, 0, 0 });
            this.numericUpDown1.Location = new System.Drawing.Point(80, 0);
            this.numericUpDown1.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.numericUpDown1.Properties.IsFloatValue = false;
            this.numericUpDown1.Properties.MaskSettings.Set("mask", "N00");
            this.numericUpDown1.Properties.MaxValue = new decimal(new int[] { 16000, 0, 0, 0 });
            this.numericUpDown1.Properties.MinValue = new decimal(new int[] { 3, 0, 0, 0 });
            this.tpStopAfter.SetRow(this.numericUpDown1, 0);
            this.numericUpDown1.Size = new System.Drawing.Size(90, 20);
            this.numericUpDown1.TabIndex = 7;
            this.numericUpDown1.ValueChanged += new System.EventHandler(this.NumericUpDown1ValueChanged);
            // 
            // label7
            // 
            this.label7.Appearance.Options.UseTextOptions = true;
            this.label7.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.label7.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.tpStopAfter.SetColumn(this.label7, 0);
            this.label7.Dock = System.Windows.Forms.DockStyle.Top;
            this.label7.Location = new System.Drawing.Point(0, 3);
            this.label7.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.label7.Name = "label7";
            this.tpStopAfter.SetRow(this.label7, 0);
            this.label7.Size = new System.Drawing.Size(80, 13);
            this.label7.TabIndex = 0;
            this.label7.Text = "Stop after";
            // 
            // label9
            // 
            this.label9.Appearance.Options.UseTextOptions = true;
            this.label9.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.label9.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.tpStopAfter.SetColumn(this.label9, 2);
            this.label9.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label9.Location = new System.Drawing.Point(170, 0);
            this.label9.Margin = new System.Windows.Forms.Padding(0);
            this.label9.Name = "label9";
            this.label9.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.tpStopAfter.SetRow(this.label9, 0);
            this.label9.Size = new System.Drawing.Size(224, 23);
            this.label9.TabIndex = 2;
            this.label9.Text = "readings.";
            // 
            // gbStartingLogger
            // 
            this.gbStartingLogger.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tablePanel3.SetColumn(this.gbStartingLogger, 0);
            this.gbStartingLogger.Controls.Add(this.tpStartingLogger);
            this.gbStartingLogger.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbStartingLogger.Location = new System.Drawing.Point(0, 102);
            this.gbStartingLogger.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.gbStartingLogger.Name = "gbStartingLogger";
            this.gbStartingLogger.Padding = new System.Windows.Forms.Padding(3);
            this.tablePanel3.SetRow(this.gbStartingLogger, 2);
            this.gbStartingLogger.Size = new System.Drawing.Size(426, 120);
            this.gbStartingLogger.TabIndex = 6;
            this.gbStartingLogger.Text = "Starting Logger";
            // 
            // tpStartingLogger
            // 
            this.tpStartingLogger.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tpStartingLogger.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 50F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F)});
            this.tpStartingLogger.Controls.Add(this.rbStartWhen);
            this.tpStartingLogger.Controls.Add(this.rbStartAt);
            this.tpStartingLogger.Controls.Add(this.rbStartDelay);
            this.tpStartingLogger.Controls.Add(this.tpStartWhen);
            this.tpStartingLogger.Controls.Add(this.tpStartAt);
            this.tpStartingLogger.Controls.Add(this.tpDelayUntil);
            this.tpStartingLogger.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tpStartingLogger.Location = new System.Drawing.Point(5, 26);
            this.tpStartingLogger.Name = "tpStartingLogger";
            this.tpStartingLogger.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 23F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 23F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 50F)});
            this.tpStartingLogger.Size = new System.Drawing.Size(416, 89);
            this.tpStartingLogger.TabIndex = 5;
            // 
            // rbStartWhen
            // 
            this.rbStartWhen.AutoSize = true;
            this.tpStartingLogger.SetColumn(this.rbStartWhen, 0);
            this.rbStartWhen.Dock = System.Windows.Forms.DockStyle.Top;
            this.rbStartWhen.Location = new System.Drawing.Point(3, 51);
            this.rbStartWhen.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.rbStartWhen.Name = "rbStartWhen";
            this.rbStartWhen.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.tpStartingLogger.SetRow(this.rbStartWhen, 2);
            this.rbStartWhen.Size = new System.Drawing.Size(19, 13);
            this.rbStartWhen.TabIndex = 7;
            this.rbStartWhen.TabStop = true;
            this.rbStartWhen.UseVisualStyleBackColor = true;
            this.rbStartWhen.Click += new System.EventHandler(this.rbStartWhen_Click);
            // 
            // rbStartAt
            // 
            this.rbStartAt.AutoSize = true;
            this.tpStartingLogger.SetColumn(this.rbStartAt, 0);
            this.rbStartAt.Dock = System.Windows.Forms.DockStyle.Top;
            this.rbStartAt.Location = new System.Drawing.Point(3, 28);
            this.rbStartAt.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.rbStartAt.Name = "rbStartAt";
            this.rbStartAt.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.tpStartingLogger.SetRow(this.rbStartAt, 1);
            this.rbStartAt.Size = new System.Drawing.Size(19, 13);
            this.rbStartAt.TabIndex = 6;
            this.rbStartAt.TabStop = true;
            this.rbStartAt.UseVisualStyleBackColor = true;
            this.rbStartAt.Click += new System.EventHandler(this.rbStartAt_Click);
            // 
            // rbStartDelay
            // 
            this.rbStartDelay.AutoSize = true;
            this.tpStartingLogger.SetColumn(this.rbStartDelay, 0);
            this.rbStartDelay.Dock = System.Windows.Forms.DockStyle.Top;
            this.rbStartDelay.Location = new System.Drawing.Point(3, 5);
            this.rbStartDelay.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.rbStartDelay.Name = "rbStartDelay";
            this.rbStartDelay.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.tpStartingLogger.SetRow(this.rbStartDelay, 0);
            this.rbStartDelay.Size = new System.Drawing.Size(19, 13);
            this.rbStartDelay.TabIndex = 5;
            this.rbStartDelay.TabStop = true;
            this.rbStartDelay.UseVisualStyleBackColor = true;
            this.rbStartDelay.Click += new System.EventHandler(this.rbStartDelay_Click);
            // 
            // tpStartWhen
            // 
            this.tpStartingLogger.SetColumn(this.tpStartWhen, 1);
            this.tpStartWhen.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 80F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 90F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 90F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 25F)});
            this.tpStartWhen.Controls.Add(this.delayLimit);
            this.tpStartWhen.Controls.Add(this.delayWhenSelector);
            this.tpStartWhen.Controls.Add(this.label12);
            this.tpStartWhen.Controls.Add(this.gradientBox);
            this.tpStartWhen.Controls.Add(this.tempLabel);
            this.tpStartWhen.Controls.Add(this.label16);
            this.tpStartWhen.Controls.Add(this.label17);
            this.tpStartWhen.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tpStartWhen.Location = new System.Drawing.Point(25, 46);
            this.tpStartWhen.Margin = new System.Windows.Forms.Padding(0);
            this.tpStartWhen.Name = "tpStartWhen";
            this.tpStartingLogger.SetRow(this.tpStartWhen, 2);
            this.tpStartWhen.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 23F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 23F)});
            this.tpStartWhen.Size = new System.Drawing.Size(391, 43);
            this.tpStartWhen.TabIndex = 4;
            // 
            // delayLimit
            // 
            this.tpStartWhen.SetColumn(this.delayLimit, 2);
            this.delayLimit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.delayLimit.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.delayLimit.Location = new System.Drawing.Point(170, 0);
            this.delayLimit.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.delayLimit.Name = "delayLimit";
            this.delayLimit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.delayLimit.Properties.DisplayFormat.FormatString = "f1";
            this.delayLimit.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.delayLimit.Properties.EditFormat.FormatString = "f1";
            this.delayLimit.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.delayLimit.Properties.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            this.delayLimit.Properties.MaskSettings.Set("mask", "f1");
            this.delayLimit.Properties.MaxValue = new decimal(new int[] { 85, 0, 0, 0 });
            this.delayLimit.Properties.MinValue = new decimal(new int[] { 40, 0, 0, -2147483648 });
            this.tpStartWhen.SetRow(this.delayLimit, 0);
            this.delayLimit.Size = new System.Drawing.Size(90, 20);
            this.delayLimit.TabIndex = 6;
            this.delayLimit.ValueChanged += new System.EventHandler(this.DelayValueChanged);
            // 
            // delayWhenSelector
            // 
            this.tpStartWhen.SetColumn(this.delayWhenSelector, 1);
            this.delayWhenSelector.Dock = System.Windows.Forms.DockStyle.Fill;
            this.delayWhenSelector.Location = new System.Drawing.Point(80, 23);
            this.delayWhenSelector.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.delayWhenSelector.Name = "delayWhenSelector";
            this.delayWhenSelector.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.delayWhenSelector.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.tpStartWhen.SetRow(this.delayWhenSelector, 1);
            this.delayWhenSelector.Size = new System.Drawing.Size(87, 20);
            this.delayWhenSelector.TabIndex = 8;
            // 
            // gradientBox
            // 
            this.tpStartWhen.SetColumn(this.gradientBox, 1);
            this.gradientBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gradientBox.Location = new System.Drawing.Point(80, 0);
            this.gradientBox.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
            this.gradientBox.Name = "gradientBox";
            this.gradientBox.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.gradientBox.Properties.Items.AddRange(new object[] {
            "below",
            "above"});
            this.gradientBox.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.tpStartWhen.SetRow(this.gradientBox, 0);
            this.gradientBox.Size = new System.Drawing.Size(87, 20);
            this.gradientBox.TabIndex = 7;
            this.gradientBox.SelectedIndexChanged += new System.EventHandler(this.DelayValueChanged);
            // 
            // tpStartAt
            // 
            this.tpStartAt.AutoSize = true;
            this.tpStartAt.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tpStartingLogger.SetColumn(this.tpStartAt, 1);
            this.tpStartAt.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 80F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F)});
            this.tpStartAt.Controls.Add(this.startTimePicket);
            this.tpStartAt.Controls.Add(this.label15);
            this.tpStartAt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tpStartAt.Location = new System.Drawing.Point(25, 23);
            this.tpStartAt.Margin = new System.Windows.Forms.Padding(0);
            this.tpStartAt.Name = "tpStartAt";
            this.tpStartingLogger.SetRow(this.tpStartAt, 1);
            this.tpStartAt.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F)});
            this.tpStartAt.Size = new System.Drawing.Size(391, 23);
            this.tpStartAt.TabIndex = 4;
            // 
            // startTimePicket
            // 
            this.tpStartAt.SetColumn(this.startTimePicket, 1);
            this.startTimePicket.Dock = System.Windows.Forms.DockStyle.Fill;
            this.startTimePicket.EditValue = new System.DateTime(2020, 12, 16, 16, 27, 15, 0);
            this.startTimePicket.Location = new System.Drawing.Point(80, 0);
            this.startTimePicket.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.startTimePicket.Name = "startTimePicket";
            this.startTimePicket.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.startTimePicket.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.startTimePicket.Properties.DisplayFormat.FormatString = "dd/MM/yyyy HH:mm:ss";
            this.startTimePicket.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.startTimePicket.Properties.EditFormat.FormatString = "dd/MM/yyyy HH:mm:ss";
            this.startTimePicket.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.startTimePicket.Properties.MaskSettings.Set("mask", "dd/MM/yyyy HH:mm:ss");
            this.tpStartAt.SetRow(this.startTimePicket, 0);
            this.startTimePicket.Size = new System.Drawing.Size(311, 20);
            this.startTimePicket.TabIndex = 6;
            // 
            // tpDelayUntil
            // 
            this.tpDelayUntil.AutoSize = true;
            this.tpDelayUntil.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tpStartingLogger.SetColumn(this.tpDelayUntil, 1);
            this.tpDelayUntil.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 80F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 100F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F)});
            this.tpDelayUntil.Controls.Add(this.label11);
            this.tpDelayUntil.Controls.Add(this.label4);
            this.tpDelayUntil.Controls.Add(this.delaySelector);
            this.tpDelayUntil.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tpDelayUntil.Location = new System.Drawing.Point(25, 0);
            this.tpDelayUntil.Margin = new System.Windows.Forms.Padding(0);
            this.tpDelayUntil.Name = "tpDelayUntil";
            this.tpStartingLogger.SetRow(this.tpDelayUntil, 0);
            this.tpDelayUntil.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F)});
            this.tpDelayUntil.Size = new System.Drawing.Size(391, 23);
            this.tpDelayUntil.TabIndex = 3;
            // 
            // delaySelector
            // 
            this.tpDelayUntil.SetColumn(this.delaySelector, 1);
            this.delaySelector.Dock = System.Windows.Forms.DockStyle.Fill;
            this.delaySelector.Location = new System.Drawing.Point(80, 0);
            this.delaySelector.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.delaySelector.Name = "delaySelector";
            this.delaySelector.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.delaySelector.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.tpDelayUntil.SetRow(this.delaySelector, 0);
            this.delaySelector.Size = new System.Drawing.Size(100, 20);
            this.delaySelector.TabIndex = 6;
            // 
            // groupControl4
            // 
            this.groupControl4.AutoSize = true;
            this.groupControl4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tablePanel3.SetColumn(this.groupControl4, 0);
            this.groupControl4.Controls.Add(this.batteryMeter);
            this.groupControl4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupControl4.Location = new System.Drawing.Point(0, 0);
            this.groupControl4.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.groupControl4.Name = "groupControl4";
            this.groupControl4.Padding = new System.Windows.Forms.Padding(3);
            this.tablePanel3.SetRow(this.groupControl4, 0);
            this.groupControl4.Size = new System.Drawing.Size(426, 42);
            this.groupControl4.TabIndex = 2;
            this.groupControl4.Text = "Battery Level";
            // 
            // tablePanel2
            // 
            this.tablePanel2.AutoSize = true;
            this.tablePanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tablePanel1.SetColumn(this.tablePanel2, 0);
            this.tablePanel2.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 5F)});
            this.tablePanel2.Controls.Add(this.groupControl3);
            this.tablePanel2.Controls.Add(this.groupControl1);
            this.tablePanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tablePanel2.Location = new System.Drawing.Point(0, 0);
            this.tablePanel2.Margin = new System.Windows.Forms.Padding(0);
            this.tablePanel2.Name = "tablePanel2";
            this.tablePanel1.SetRow(this.tablePanel2, 0);
            this.tablePanel2.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 100F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 193F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F)});
            this.tablePanel2.Size = new System.Drawing.Size(230, 359);
            this.tablePanel2.TabIndex = 2;
            // 
            // groupControl3
            // 
            this.groupControl3.AutoSize = true;
            this.groupControl3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tablePanel2.SetColumn(this.groupControl3, 0);
            this.groupControl3.Controls.Add(this.xtraScrollableControl1);
            this.groupControl3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupControl3.Location = new System.Drawing.Point(0, 100);
            this.groupControl3.Margin = new System.Windows.Forms.Padding(0);
            this.groupControl3.MinimumSize = new System.Drawing.Size(0, 102);
            this.groupControl3.Name = "groupControl3";
            this.groupControl3.Padding = new System.Windows.Forms.Padding(3);
            this.tablePanel2.SetRow(this.groupControl3, 1);
            this.groupControl3.Size = new System.Drawing.Size(225, 193);
            this.groupControl3.TabIndex = 3;
            this.groupControl3.Text = "Instructions";
            // 
            // xtraScrollableControl1
            // 
            this.xtraScrollableControl1.Controls.Add(this.tablePanel4);
            this.xtraScrollableControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xtraScrollableControl1.Location = new System.Drawing.Point(5, 26);
            this.xtraScrollableControl1.Name = "xtraScrollableControl1";
            this.xtraScrollableControl1.Size = new System.Drawing.Size(215, 162);
            this.xtraScrollableControl1.TabIndex = 2;
            // 
            // tablePanel4
            // 
            this.tablePanel4.AutoSize = true;
            this.tablePanel4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tablePanel4.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F)});
            this.tablePanel4.Controls.Add(this.instructions1);
            this.tablePanel4.Controls.Add(this.instructions7);
            this.tablePanel4.Controls.Add(this.instruction2);
            this.tablePanel4.Controls.Add(this.instructions6);
            this.tablePanel4.Controls.Add(this.instructions5);
            this.tablePanel4.Controls.Add(this.instructions3);
            this.tablePanel4.Controls.Add(this.instructions4);
            this.tablePanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tablePanel4.Location = new System.Drawing.Point(0, 0);
            this.tablePanel4.Margin = new System.Windows.Forms.Padding(0);
            this.tablePanel4.MaximumSize = new System.Drawing.Size(325, 0);
            this.tablePanel4.MinimumSize = new System.Drawing.Size(0, 161);
            this.tablePanel4.Name = "tablePanel4";
            this.tablePanel4.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 26F)});
            this.tablePanel4.Size = new System.Drawing.Size(215, 162);
            this.tablePanel4.TabIndex = 4;
            // 
            // groupControl1
            // 
            this.groupControl1.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.groupControl1.Appearance.Options.UseBackColor = true;
            this.groupControl1.AutoSize = true;
            this.groupControl1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tablePanel2.SetColumn(this.groupControl1, 0);
            this.groupControl1.Controls.Add(this.tablePanel5);
            this.groupControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupControl1.Location = new System.Drawing.Point(0, 0);
            this.groupControl1.Margin = new System.Windows.Forms.Padding(0, 0, 0, 5);
            this.groupControl1.Name = "groupControl1";
            this.groupControl1.Padding = new System.Windows.Forms.Padding(3);
            this.tablePanel2.SetRow(this.groupControl1, 0);
            this.groupControl1.Size = new System.Drawing.Size(225, 95);
            this.groupControl1.TabIndex = 2;
            this.groupControl1.Text = "Instrument";
            // 
            // tablePanel5
            // 
            this.tablePanel5.AutoSize = true;
            this.tablePanel5.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tablePanel5.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 35F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 65F)});
            this.tablePanel5.Controls.Add(this.label3);
            this.tablePanel5.Controls.Add(this.DisplayInput1High);
            this.tablePanel5.Controls.Add(this.label2);
            this.tablePanel5.Controls.Add(this.DisplayInput1Low);
            this.tablePanel5.Controls.Add(this.label1);
            this.tablePanel5.Controls.Add(this.textBox1);
            this.tablePanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tablePanel5.Location = new System.Drawing.Point(5, 26);
            this.tablePanel5.Margin = new System.Windows.Forms.Padding(0);
            this.tablePanel5.Name = "tablePanel5";
            this.tablePanel5.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 33.33333F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 33.33333F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 33.33333F)});
            this.tablePanel5.Size = new System.Drawing.Size(215, 64);
            this.tablePanel5.TabIndex = 4;
            // 
            // DisplayInput1High
            // 
            this.DisplayInput1High.AutoSize = true;
            this.DisplayInput1High.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tablePanel5.SetColumn(this.DisplayInput1High, 1);
            this.DisplayInput1High.DisplayUnits = TORLANOR.ThermaDataStudio.CommonInterfaces2.ReadingValueUnitsOrSpecialEnum.Celsius;
            this.DisplayInput1High.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DisplayInput1High.HighLimitCantGoAbove = null;
            this.DisplayInput1High.InputType = dummySensorTypeImplementation1;
            this.DisplayInput1High.Location = new System.Drawing.Point(75, 21);
            this.DisplayInput1High.LowLimitCantGoBelow = null;
            this.DisplayInput1High.Margin = new System.Windows.Forms.Padding(0);
            this.DisplayInput1High.Name = "DisplayInput1High";
            this.DisplayInput1High.nudMax = new decimal(new int[] { 85, 0, 0, 0 });
            this.DisplayInput1High.nudMin = new decimal(new int[] { 400, 0, 0, -2147418112 });
            this.tablePanel5.SetRow(this.DisplayInput1High, 1);
            this.DisplayInput1High.Size = new System.Drawing.Size(140, 21);
            this.DisplayInput1High.TabIndex = 9;
            this.DisplayInput1High.ValueChanged += new System.EventHandler(this.highAlarm1_ValueChanged);
            // 
            // DisplayInput1Low
            // 
            this.DisplayInput1Low.AutoSize = true;
            this.DisplayInput1Low.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tablePanel5.SetColumn(this.DisplayInput1Low, 1);
            this.DisplayInput1Low.DisplayUnits = TORLANOR.ThermaDataStudio.CommonInterfaces2.ReadingValueUnitsOrSpecialEnum.Celsius;
            this.DisplayInput1Low.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DisplayInput1Low.HighLimitCantGoAbove = null;
            this.DisplayInput1Low.InputType = dummySensorTypeImplementation2;
            this.DisplayInput1Low.Location = new System.Drawing.Point(75, 42);
            this.DisplayInput1Low.LowLimitCantGoBelow = null;
            this.DisplayInput1Low.Margin = new System.Windows.Forms.Padding(0);
            this.DisplayInput1Low.Name = "DisplayInput1Low";
            this.DisplayInput1Low.nudMax = new decimal(new int[] { 85, 0, 0, 0 });
            this.DisplayInput1Low.nudMin = new decimal(new int[] { 400, 0, 0, -2147418112 });
            this.tablePanel5.SetRow(this.DisplayInput1Low, 2);
            this.DisplayInput1Low.Size = new System.Drawing.Size(140, 22);
            this.DisplayInput1Low.TabIndex = 10;
            this.DisplayInput1Low.ValueChanged += new System.EventHandler(this.lowAlarm1_ValueChanged);
            // 
            // ConfigureInstrumentUserControl
            // 
            this.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tablePanel1);
            this.Name = "ConfigureInstrumentUserControl";
            this.Size = new System.Drawing.Size(656, 359);
            this.Load += new System.EventHandler(this.ConfigureInstrumentUserControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.textBox1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.instructions1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.instruction2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.instructions3.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.instructions5.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.instructions7.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.instructions4.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.instructions6.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel1)).EndInit();
            this.tablePanel1.ResumeLayout(false);
            this.tablePanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel3)).EndInit();
            this.tablePanel3.ResumeLayout(false);
            this.tablePanel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl2)).EndInit();
            this.groupControl2.ResumeLayout(false);
            this.groupControl2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel6)).EndInit();
            this.tablePanel6.ResumeLayout(false);
            this.tablePanel6.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.timeInterval.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbStoppingLogger)).EndInit();
            this.gbStoppingLogger.ResumeLayout(false);
            this.gbStoppingLogger.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tpStoppingLogger)).EndInit();
            this.tpStoppingLogger.ResumeLayout(false);
            this.tpStoppingLogger.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tpStopAt)).EndInit();
            this.tpStopAt.ResumeLayout(false);
            this.tpStopAt.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.stopTimePicker.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.stopTimePicker.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel8)).EndInit();
            this.tablePanel8.ResumeLayout(false);
            this.tablePanel8.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkBox1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tpStopAfter)).EndInit();
            this.tpStopAfter.ResumeLayout(false);
            this.tpStopAfter.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbStartingLogger)).EndInit();
            this.gbStartingLogger.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tpStartingLogger)).EndInit();
            this.tpStartingLogger.ResumeLayout(false);
            this.tpStartingLogger.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tpStartWhen)).EndInit();
            this.tpStartWhen.ResumeLayout(false);
            this.tpStartWhen.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.delayLimit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.delayWhenSelector.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gradientBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tpStartAt)).EndInit();
            this.tpStartAt.ResumeLayout(false);
            this.tpStartAt.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.startTimePicket.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.startTimePicket.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tpDelayUntil)).EndInit();
            this.tpDelayUntil.ResumeLayout(false);
            this.tpDelayUntil.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.delaySelector.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl4)).EndInit();
            this.groupControl4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel2)).EndInit();
            this.tablePanel2.ResumeLayout(false);
            this.tablePanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl3)).EndInit();
            this.groupControl3.ResumeLayout(false);
            this.xtraScrollableControl1.ResumeLayout(false);
            this.xtraScrollableControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel4)).EndInit();
            this.tablePanel4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.groupControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel5)).EndInit();
            this.tablePanel5.ResumeLayout(false);
            this.tablePanel5.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraEditors.LabelControl label1;
        private DevExpress.XtraEditors.TextEdit textBox1;
        private DevExpress.XtraEditors.LabelControl label6;
        private DevExpress.XtraEditors.LabelControl label15;
        private DevExpress.XtraEditors.TextEdit instructions1;
        private DevExpress.XtraEditors.TextEdit instruction2;
        private DevExpress.XtraEditors.TextEdit instructions3;
        private DevExpress.XtraEditors.TextEdit instructions5;
        private DevExpress.XtraEditors.TextEdit instructions7;
        private DevExpress.XtraEditors.TextEdit instructions4;
        private DevExpress.XtraEditors.TextEdit instructions6;
        private TORLANOR.ThermaDataStudio.MK1Logger2018Support.MK1LoggerNumericUpDown DisplayInput1Low;
        private TORLANOR.ThermaDataStudio.MK1Logger2018Support.MK1LoggerNumericUpDown DisplayInput1High;
        private DevExpress.XtraEditors.LabelControl label3;
        private DevExpress.XtraEditors.LabelControl label2;
        private DevExpress.XtraEditors.LabelControl label4;
        private DevExpress.XtraEditors.LabelControl label11;
        private DevExpress.XtraEditors.LabelControl label12;
        private DevExpress.XtraEditors.LabelControl tempLabel;
        private DevExpress.XtraEditors.LabelControl label16;
        private DevExpress.XtraEditors.LabelControl label17;
        private TORLANOR.ThermaDataStudio.Loggers.BatteryMeter.WinFormsBatteryMeter batteryMeter;
        private DevExpress.XtraEditors.LabelControl totalLength;
        private DevExpress.Utils.Layout.TablePanel tablePanel1;
        private DevExpress.Utils.Layout.TablePanel tablePanel3;
        private DevExpress.Utils.Layout.TablePanel tablePanel2;
        private DevExpress.XtraEditors.GroupControl groupControl3;
        private DevExpress.Utils.Layout.TablePanel tablePanel4;
        private DevExpress.XtraEditors.GroupControl groupControl1;
        private DevExpress.XtraEditors.GroupControl groupControl2;
        private DevExpress.Utils.Layout.TablePanel tablePanel5;
        private DevExpress.Utils.Layout.TablePanel tablePanel6;
        private DevExpress.XtraEditors.ComboBoxEdit timeInterval;
        private DevExpress.Utils.Layout.TablePanel tpStartAt;
        private DevExpress.Utils.Layout.TablePanel tpStartingLogger;
        private DevExpress.Utils.Layout.TablePanel tpStartWhen;
        private DevExpress.XtraEditors.ComboBoxEdit delayWhenSelector;
        private DevExpress.XtraEditors.ComboBoxEdit gradientBox;
        private DevExpress.Utils.Layout.TablePanel tpDelayUntil;
        private DevExpress.XtraEditors.ComboBoxEdit delaySelector;
        private DevExpress.XtraEditors.GroupControl groupControl4;
        private DevExpress.XtraEditors.SpinEdit delayLimit;
        private DevExpress.XtraEditors.DateEdit startTimePicket;
        private DevExpress.XtraEditors.GroupControl gbStartingLogger;
        private DevExpress.Utils.Layout.TablePanel tpStoppingLogger;
        private DevExpress.XtraEditors.GroupControl gbStoppingLogger;
        private DevExpress.XtraEditors.XtraScrollableControl xtraScrollableControl1;
        private System.Windows.Forms.RadioButton rbStartWhen;
        private System.Windows.Forms.RadioButton rbStartAt;
        private System.Windows.Forms.RadioButton rbStartDelay;
        private DevExpress.Utils.Layout.TablePanel tpStopAt;
        private DevExpress.XtraEditors.DateEdit stopTimePicker;
        private DevExpress.XtraEditors.LabelControl label14;
        private DevExpress.Utils.Layout.TablePanel tablePanel8;
        private DevExpress.XtraEditors.LabelControl label8;
        private DevExpress.XtraEditors.CheckEdit checkBox1;
        private DevExpress.Utils.Layout.TablePanel tpStopAfter;
        private DevExpress.XtraEditors.SpinEdit numericUpDown1;
        private DevExpress.XtraEditors.LabelControl label7;
        private DevExpress.XtraEditors.LabelControl label9;
        private System.Windows.Forms.RadioButton rbStopAt;
        private System.Windows.Forms.RadioButton rbStopAfter;
        private System.Windows.Forms.RadioButton rbStopWhen;
        private DevExpress.XtraEditors.LabelControl labelControl1;
    }
}
