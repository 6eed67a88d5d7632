namespace TORLANOR.StainlessSteelPro
{
    partial class ConfigureInstrumentUserControl
    {
        private System.ComponentModel.IContainer components = null;
        private void InitializeComponent()
        {
            TORLANOR.ThermaDataStudio.MK1Logger2018Support.DummySensorTypeImplementation dummySensorTypeImplementation1 = new TORLANOR.ThermaDataStudio.MK1Logger2018Support.DummySensorTypeImplementation();
            TORLANOR.ThermaDataStudio.MK1Logger2018Support.DummySensorTypeImplementation dummySensorTypeImplementation2 = new TORLANOR.ThermaDataStudio.MK1Logger2018Support.DummySensorTypeImplementation();
            this.tableLayoutPanel1 = new DevExpress.Utils.Layout.TablePanel();
            this.tableLayoutPanel2 = new DevExpress.Utils.Layout.TablePanel();
            this.groupBox1 = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel3 = new DevExpress.Utils.Layout.TablePanel();
            this.DisplayInput1Low = new TORLANOR.ThermaDataStudio.MK1Logger2018Support.MK1LoggerNumericUpDown();
            this.DisplayInput1High = new TORLANOR.ThermaDataStudio.MK1Logger2018Support.MK1LoggerNumericUpDown();
            this.label3 = new DevExpress.XtraEditors.LabelControl();
            this.label2 = new DevExpress.XtraEditors.LabelControl();
            this.label1 = new DevExpress.XtraEditors.LabelControl();
            this.textBox1 = new DevExpress.XtraEditors.TextEdit();
            this.OverAlarmEnabled = new DevExpress.XtraEditors.CheckEdit();
            this.UnderAlarmEnabled = new DevExpress.XtraEditors.CheckEdit();
            this.groupBox3 = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel11 = new DevExpress.Utils.Layout.TablePanel();
            this.instructions1 = new DevExpress.XtraEditors.TextEdit();
            this.instruction2 = new DevExpress.XtraEditors.TextEdit();
            this.instructions3 = new DevExpress.XtraEditors.TextEdit();
            this.instructions5 = new DevExpress.XtraEditors.TextEdit();
            this.instructions7 = new DevExpress.XtraEditors.TextEdit();
            this.instructions4 = new DevExpress.XtraEditors.TextEdit();
            this.instructions6 = new DevExpress.XtraEditors.TextEdit();
            this.tlpRight = new DevExpress.Utils.Layout.TablePanel();
            this.gbStartingLogger = new DevExpress.XtraEditors.GroupControl();
            this.tpStartingLogger = new DevExpress.Utils.Layout.TablePanel();
            this.rbStartWhen = new System.Windows.Forms.RadioButton();
            this.rbStartAt = new System.Windows.Forms.RadioButton();
            this.rbStartDelay = new System.Windows.Forms.RadioButton();
            this.tableLayoutPanel13 = new DevExpress.Utils.Layout.TablePanel();
            this.startTimePicket = new DevExpress.XtraEditors.DateEdit();
            this.label15 = new DevExpress.XtraEditors.LabelControl();
            this.tableLayoutPanel4 = new DevExpress.Utils.Layout.TablePanel();
            this.delaySelector = new DevExpress.XtraEditors.ComboBoxEdit();
            this.label4 = new DevExpress.XtraEditors.LabelControl();
            this.label11 = new DevExpress.XtraEditors.LabelControl();
            this.tableLayoutPanel5 = new DevExpress.Utils.Layout.TablePanel();
            this.delayLimit = new DevExpress.XtraEditors.SpinEdit();
            this.delayWhenSelector = new DevExpress.XtraEditors.ComboBoxEdit();
            this.gradientBox = new DevExpress.XtraEditors.ComboBoxEdit();
            this.label12 = new DevExpress.XtraEditors.LabelControl();
            this.tempLabel = new DevExpress.XtraEditors.LabelControl();
            this.label16 = new DevExpress.XtraEditors.LabelControl();
            this.label17 = new DevExpress.XtraEditors.LabelControl();
            this.groupBox4 = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel6 = new DevExpress.Utils.Layout.TablePanel();
            this.timeInterval = new DevExpress.XtraEditors.ComboBoxEdit();
            this.label6 = new DevExpress.XtraEditors.LabelControl();
            this.totalLength = new DevExpress.XtraEditors.LabelControl();
            this.gbStoppingLogger = new DevExpress.XtraEditors.GroupControl();
            this.allowStopOnButton = new DevExpress.Utils.Layout.TablePanel();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.rbStopAt = new System.Windows.Forms.RadioButton();
            this.rbStopAfter = new System.Windows.Forms.RadioButton();
            this.rbStopWhen = new System.Windows.Forms.RadioButton();
            this.tableLayoutPanel10 = new DevExpress.Utils.Layout.TablePanel();
            this.numericUpDown1 = new DevExpress.XtraEditors.SpinEdit();
            this.label7 = new DevExpress.XtraEditors.LabelControl();
            this.label9 = new DevExpress.XtraEditors.LabelControl();
            this.tableLayoutPanel12 = new DevExpress.Utils.Layout.TablePanel();
            this.stopTimePicker = new DevExpress.XtraEditors.DateEdit();
            this.label14 = new DevExpress.XtraEditors.LabelControl();
            this.groupBox2 = new DevExpress.XtraEditors.GroupControl();
            this.batteryMeter = new TORLANOR.ThermaDataStudio.Loggers.BatteryMeter.WinFormsBatteryMeter();
            ((System.ComponentModel.ISupportInitialize)(this.tableLayoutPanel1)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tableLayoutPanel2)).BeginInit();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox1)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tableLayoutPanel3)).BeginInit();
            this.tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textBox1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.OverAlarmEnabled.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.UnderAlarmEnabled.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox3)).BeginInit();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tableLayoutPanel11)).BeginInit();
            this.tableLayoutPanel11.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.instructions1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.instruction2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.instructions3.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.instructions5.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.instructions7.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.instructions4.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.instructions6.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tlpRight)).BeginInit();
            this.tlpRight.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gbStartingLogger)).BeginInit();
            this.gbStartingLogger.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tpStartingLogger)).BeginInit();
            this.tpStartingLogger.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tableLayoutPanel13)).BeginInit();
            this.tableLayoutPanel13.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.startTimePicket.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.startTimePicket.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableLayoutPanel4)).BeginInit();
            this.tableLayoutPanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.delaySelector.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableLayoutPanel5)).BeginInit();
            this.tableLayoutPanel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.delayLimit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.delayWhenSelector.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gradientBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox4)).BeginInit();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tableLayoutPanel6)).BeginInit();
            this.tableLayoutPanel6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.timeInterval.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbStoppingLogger)).BeginInit();
            this.gbStoppingLogger.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.allowStopOnButton)).BeginInit();
            this.allowStopOnButton.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tableLayoutPanel10)).BeginInit();
            this.tableLayoutPanel10.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableLayoutPanel12)).BeginInit();
            this.tableLayoutPanel12.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.stopTimePicker.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.stopTimePicker.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox2)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 230F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 100F)});
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2);
            this.tableLayoutPanel1.Controls.Add(this.tlpRight);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 100F)});
            this.tableLayoutPanel1.Size = new System.Drawing.Size(992, 336);
            this.tableLayoutPanel1.TabIndex = 0;
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.SetColumn(this.tableLayoutPanel2, 0);
            this.tableLayoutPanel2.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 100F)});
            this.tableLayoutPanel2.Controls.Add(this.groupBox1);
            this.tableLayoutPanel2.Controls.Add(this.groupBox3);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel1.SetRow(this.tableLayoutPanel2, 0);
            this.tableLayoutPanel2.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 100F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 193F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 100F)});
            this.tableLayoutPanel2.Size = new System.Drawing.Size(224, 330);
            this.tableLayoutPanel2.TabIndex = 0;
            this.groupBox1.AutoSize = true;
            this.tableLayoutPanel2.SetColumn(this.groupBox1, 0);
            this.groupBox1.Controls.Add(this.tableLayoutPanel3);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(0, 0, 0, 5);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(3);
            this.tableLayoutPanel2.SetRow(this.groupBox1, 0);
            this.groupBox1.Size = new System.Drawing.Size(224, 95);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.Text = "Instrument";
            this.tableLayoutPanel3.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 90F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 25F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 100F)});
            this.tableLayoutPanel3.Controls.Add(this.DisplayInput1Low);
            this.tableLayoutPanel3.Controls.Add(this.DisplayInput1High);
            this.tableLayoutPanel3.Controls.Add(this.label3);
            this.tableLayoutPanel3.Controls.Add(this.label2);
            this.tableLayoutPanel3.Controls.Add(this.label1);
            this.tableLayoutPanel3.Controls.Add(this.textBox1);
            this.tableLayoutPanel3.Controls.Add(this.OverAlarmEnabled);
            this.tableLayoutPanel3.Controls.Add(this.UnderAlarmEnabled);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(5, 26);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 33.33333F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 33.33333F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 33.33333F)});
            this.tableLayoutPanel3.Size = new System.Drawing.Size(214, 64);
            this.tableLayoutPanel3.TabIndex = 0;
            this.tableLayoutPanel3.SetColumn(this.DisplayInput1Low, 2);
            this.DisplayInput1Low.DisplayUnits = TORLANOR.ThermaDataStudio.CommonInterfaces2.ReadingValueUnitsOrSpecialEnum.C;
            this.DisplayInput1Low.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DisplayInput1Low.HighLimitCantGoAbove = null;
            this.DisplayInput1Low.InputType = dummySensorTypeImplementation1;
            this.DisplayInput1Low.Location = new System.Drawing.Point(115, 42);
            this.DisplayInput1Low.LowLimitCantGoBelow = null;
            this.DisplayInput1Low.Margin = new System.Windows.Forms.Padding(0);
            this.DisplayInput1Low.Name = "DisplayInput1Low";
            this.tableLayoutPanel3.SetRow(this.DisplayInput1Low, 2);
            this.DisplayInput1Low.Size = new System.Drawing.Size(99, 22);
            this.DisplayInput1Low.TabIndex = 10;
            this.DisplayInput1Low.ValueChanged += new System.EventHandler(this.lowAlarm1_ValueChanged);
            this.DisplayInput1High.AutoSize = true;
            this.DisplayInput1High.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel3.SetColumn(this.DisplayInput1High, 2);
            this.DisplayInput1High.DisplayUnits = TORLANOR.ThermaDataStudio.CommonInterfaces2.ReadingValueUnitsOrSpecialEnum.C;
            this.DisplayInput1High.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DisplayInput1High.HighLimitCantGoAbove = null;
            this.DisplayInput1High.InputType = dummySensorTypeImplementation2;
            this.DisplayInput1High.Location = new System.Drawing.Point(115, 21);
            this.DisplayInput1High.LowLimitCantGoBelow = null;
            this.DisplayInput1High.Margin = new System.Windows.Forms.Padding(0);
            this.DisplayInput1High.Name = "DisplayInput1High";
            this.tableLayoutPanel3.SetRow(this.DisplayInput1High, 1);
            this.DisplayInput1High.Size = new System.Drawing.Size(99, 21);
            this.DisplayInput1High.TabIndex = 9;
            this.DisplayInput1High.ValueChanged += new System.EventHandler(this.highAlarm1_ValueChanged);
            this.label3.Appearance.Options.UseTextOptions = true;
            this.label3.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.label3.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.tableLayoutPanel3.SetColumn(this.label3, 0);
            this.label3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label3.Location = new System.Drawing.Point(3, 42);
            this.label3.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.label3.Name = "label3";
            this.tableLayoutPanel3.SetRow(this.label3, 2);
            this.label3.Size = new System.Drawing.Size(84, 22);
            this.label3.TabIndex = 4;
            this.label3.Text = "Under Alarm:";
            this.label2.Appearance.Options.UseTextOptions = true;
            this.label2.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.label2.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.tableLayoutPanel3.SetColumn(this.label2, 0);
            this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label2.Location = new System.Drawing.Point(3, 21);
            this.label2.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.label2.Name = "label2";
            this.tableLayoutPanel3.SetRow(this.label2, 1);
            this.label2.Size = new System.Drawing.Size(84, 21);
            this.label2.TabIndex = 3;
            this.label2.Text = "Over Alarm:";
            this.label1.Appearance.Options.UseTextOptions = true;
            this.label1.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.label1.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.tableLayoutPanel3.SetColumn(this.label1, 0);
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.label1.Name = "label1";
            this.tableLayoutPanel3.SetRow(this.label1, 0);
            this.label1.Size = new System.Drawing.Size(84, 21);
            this.label1.TabIndex = 0;
            this.label1.Text = "Name";
            this.tableLayoutPanel3.SetColumn(this.textBox1, 1);
            this.tableLayoutPanel3.SetColumnSpan(this.textBox1, 2);
            this.textBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox1.Location = new System.Drawing.Point(90, 0);
            this.textBox1.Margin = new System.Windows.Forms.Padding(0);
            this.textBox1.Name = "textBox1";
            this.textBox1.Properties.MaxLength = 31;
            this.tableLayoutPanel3.SetRow(this.textBox1, 0);
            this.textBox1.Size = new System.Drawing.Size(124, 20);
            this.textBox1.TabIndex = 1;
            this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            this.textBox1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox1_KeyPress);
            this.tableLayoutPanel3.SetColumn(this.OverAlarmEnabled, 1);
            this.OverAlarmEnabled.Dock = System.Windows.Forms.DockStyle.Fill;
            this.OverAlarmEnabled.EditValue = true;
            this.OverAlarmEnabled.Location = new System.Drawing.Point(90, 21);
            this.OverAlarmEnabled.Margin = new System.Windows.Forms.Padding(0);
            this.OverAlarmEnabled.Name = "OverAlarmEnabled";
            this.OverAlarmEnabled.Properties.Caption = "";
            this.tableLayoutPanel3.SetRow(this.OverAlarmEnabled, 1);
            this.OverAlarmEnabled.Size = new System.Drawing.Size(25, 21);
            this.OverAlarmEnabled.TabIndex = 11;
            this.OverAlarmEnabled.CheckedChanged += new System.EventHandler(this.overAlarm1Enable_CheckedChanged);
            this.tableLayoutPanel3.SetColumn(this.UnderAlarmEnabled, 1);
            this.UnderAlarmEnabled.Dock = System.Windows.Forms.DockStyle.Fill;
            this.UnderAlarmEnabled.EditValue = true;
            this.UnderAlarmEnabled.Location = new System.Drawing.Point(90, 42);
            this.UnderAlarmEnabled.Margin = new System.Windows.Forms.Padding(0);
            this.UnderAlarmEnabled.Name = "UnderAlarmEnabled";
            this.UnderAlarmEnabled.Properties.Caption = "";
            this.tableLayoutPanel3.SetRow(this.UnderAlarmEnabled, 2);
            this.UnderAlarmEnabled.Size = new System.Drawing.Size(25, 22);
            this.UnderAlarmEnabled.TabIndex = 12;
            this.UnderAlarmEnabled.CheckedChanged += new System.EventHandler(this.underAlarm1Enable_CheckedChanged);
            this.groupBox3.AutoSize = true;
            this.groupBox3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel2.SetColumn(this.groupBox3, 0);
            this.groupBox3.Controls.Add(this.tableLayoutPanel11);
            this.groupBox3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox3.Location = new System.Drawing.Point(0, 100);
            this.groupBox3.Margin = new System.Windows.Forms.Padding(0);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Padding = new System.Windows.Forms.Padding(3);
            this.tableLayoutPanel2.SetRow(this.groupBox3, 1);
            this.groupBox3.Size = new System.Drawing.Size(224, 193);
            this.groupBox3.TabIndex = 4;
            this.groupBox3.Text = "Instructions";
            this.tableLayoutPanel11.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 100F)});
            this.tableLayoutPanel11.Controls.Add(this.instructions1);
            this.tableLayoutPanel11.Controls.Add(this.instruction2);
            this.tableLayoutPanel11.Controls.Add(this.instructions3);
            this.tableLayoutPanel11.Controls.Add(this.instructions5);
            this.tableLayoutPanel11.Controls.Add(this.instructions7);
            this.tableLayoutPanel11.Controls.Add(this.instructions4);
            this.tableLayoutPanel11.Controls.Add(this.instructions6);
            this.tableLayoutPanel11.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel11.Location = new System.Drawing.Point(5, 26);
            this.tableLayoutPanel11.Name = "tableLayoutPanel11";
            this.tableLayoutPanel11.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 14.28571F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 14.28571F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 14.28571F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 14.28571F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 14.28571F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 14.28571F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 14.28571F)});
            this.tableLayoutPanel11.Size = new System.Drawing.Size(214, 162);
            this.tableLayoutPanel11.TabIndex = 0;
            this.tableLayoutPanel11.SetColumn(this.instructions1, 0);
            this.instructions1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.instructions1.Location = new System.Drawing.Point(0, 0);
            this.instructions1.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.instructions1.Name = "instructions1";
            this.instructions1.Properties.MaxLength = 50;
            this.tableLayoutPanel11.SetRow(this.instructions1, 0);
            this.instructions1.Size = new System.Drawing.Size(214, 20);
            this.instructions1.TabIndex = 0;
            this.instructions1.TextChanged += new System.EventHandler(this.instructions1_TextChanged);
            this.tableLayoutPanel11.SetColumn(this.instruction2, 0);
            this.instruction2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.instruction2.Location = new System.Drawing.Point(0, 23);
            this.instruction2.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.instruction2.Name = "instruction2";
            this.instruction2.Properties.MaxLength = 50;
            this.tableLayoutPanel11.SetRow(this.instruction2, 1);
            this.instruction2.Size = new System.Drawing.Size(214, 20);
            this.instruction2.TabIndex = 1;
            this.instruction2.TextChanged += new System.EventHandler(this.instruction2_TextChanged);
            this.tableLayoutPanel11.SetColumn(this.instructions3, 0);
            this.instructions3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.instructions3.Location = new System.Drawing.Point(0, 46);
            this.instructions3.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.instructions3.Name = "instructions3";
            this.instructions3.Properties.MaxLength = 50;
            this.tableLayoutPanel11.SetRow(this.instructions3, 2);
            this.instructions3.Size = new System.Drawing.Size(214, 20);
            this.instructions3.TabIndex = 2;
            this.instructions3.TextChanged += new System.EventHandler(this.instructions3_TextChanged);
            this.tableLayoutPanel11.SetColumn(this.instructions5, 0);
            this.instructions5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.instructions5.Location = new System.Drawing.Point(0, 92);
            this.instructions5.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.instructions5.Name = "instructions5";
            this.instructions5.Properties.MaxLength = 50;
            this.tableLayoutPanel11.SetRow(this.instructions5, 4);
            this.instructions5.Size = new System.Drawing.Size(214, 20);
            this.instructions5.TabIndex = 4;
            this.instructions5.TextChanged += new System.EventHandler(this.instructions5_TextChanged);
            this.tableLayoutPanel11.SetColumn(this.instructions7, 0);
            this.instructions7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.instructions7.Location = new System.Drawing.Point(0, 138);
            this.instructions7.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.instructions7.Name = "instructions7";
            this.instructions7.Properties.MaxLength = 50;
            this.tableLayoutPanel11.SetRow(this.instructions7, 6);
            this.instructions7.Size = new System.Drawing.Size(214, 20);
            this.instructions7.TabIndex = 6;
            this.instructions7.TextChanged += new System.EventHandler(this.instructions7_TextChanged);
            this.tableLayoutPanel11.SetColumn(this.instructions4, 0);
            this.instructions4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.instructions4.Location = new System.Drawing.Point(0, 69);
            this.instructions4.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.instructions4.Name = "instructions4";
            this.instructions4.Properties.MaxLength = 50;
            this.tableLayoutPanel11.SetRow(this.instructions4, 3);
            this.instructions4.Size = new System.Drawing.Size(214, 20);
            this.instructions4.TabIndex = 3;
            this.instructions4.TextChanged += new System.EventHandler(this.instructions4_TextChanged);
            this.tableLayoutPanel11.SetColumn(this.instructions6, 0);
            this.instructions6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.instructions6.Location = new System.Drawing.Point(0, 115);
            this.instructions6.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.instructions6.Name = "instructions6";
            this.instructions6.Properties.MaxLength = 50;
            this.tableLayoutPanel11.SetRow(this.instructions6, 5);
            this.instructions6.Size = new System.Drawing.Size(214, 20);
            this.instructions6.TabIndex = 5;
            this.instructions6.TextChanged += new System.EventHandler(this.instructions6_TextChanged);
            this.tlpRight.AutoSize = true;
            this.tlpRight.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.SetColumn(this.tlpRight, 1);
            this.tlpRight.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 100F)});
            this.tlpRight.Controls.Add(this.gbStartingLogger);
            this.tlpRight.Controls.Add(this.groupBox4);
            this.tlpRight.Controls.Add(this.gbStoppingLogger);
            this.tlpRight.Controls.Add(this.groupBox2);
            this.tlpRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpRight.Location = new System.Drawing.Point(233, 3);
            this.tlpRight.Name = "tlpRight";
            this.tableLayoutPanel1.SetRow(this.tlpRight, 0);
            this.tlpRight.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 45F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 75F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 250F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 100F)});
            this.tlpRight.Size = new System.Drawing.Size(756, 330);
            this.tlpRight.TabIndex = 1;
            this.gbStartingLogger.AutoSize = true;
            this.gbStartingLogger.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpRight.SetColumn(this.gbStartingLogger, 0);
            this.gbStartingLogger.Controls.Add(this.tpStartingLogger);
            this.gbStartingLogger.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbStartingLogger.Location = new System.Drawing.Point(0, 102);
            this.gbStartingLogger.Margin = new System.Windows.Forms.Padding(0, 0, 0, 5);
            this.gbStartingLogger.Name = "gbStartingLogger";
            this.gbStartingLogger.Padding = new System.Windows.Forms.Padding(3);
            this.tlpRight.SetRow(this.gbStartingLogger, 2);
            this.gbStartingLogger.Size = new System.Drawing.Size(756, 123);
            this.gbStartingLogger.TabIndex = 1;
            this.gbStartingLogger.Text = "Starting Logger";
            this.tpStartingLogger.AutoSize = true;
            this.tpStartingLogger.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tpStartingLogger.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 25F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 100F)});
            this.tpStartingLogger.Controls.Add(this.rbStartWhen);
            this.tpStartingLogger.Controls.Add(this.rbStartAt);
            this.tpStartingLogger.Controls.Add(this.rbStartDelay);
            this.tpStartingLogger.Controls.Add(this.tableLayoutPanel13);
            this.tpStartingLogger.Controls.Add(this.tableLayoutPanel4);
            this.tpStartingLogger.Controls.Add(this.tableLayoutPanel5);
            this.tpStartingLogger.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tpStartingLogger.Location = new System.Drawing.Point(5, 26);
            this.tpStartingLogger.Name = "tpStartingLogger";
            this.tpStartingLogger.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 23F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 23F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F)});
            this.tpStartingLogger.Size = new System.Drawing.Size(746, 92);
            this.tpStartingLogger.TabIndex = 0;
            this.rbStartWhen.AutoSize = true;
            this.tpStartingLogger.SetColumn(this.rbStartWhen, 0);
            this.rbStartWhen.Dock = System.Windows.Forms.DockStyle.Top;
            this.rbStartWhen.Location = new System.Drawing.Point(3, 51);
            this.rbStartWhen.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.rbStartWhen.Name = "rbStartWhen";
            this.rbStartWhen.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.tpStartingLogger.SetRow(this.rbStartWhen, 2);
            this.rbStartWhen.Size = new System.Drawing.Size(19, 13);
            this.rbStartWhen.TabIndex = 25;
            this.rbStartWhen.TabStop = true;
            this.rbStartWhen.UseVisualStyleBackColor = true;
            this.rbStartWhen.Click += new System.EventHandler(this.rbStartWhen_Click);
            this.rbStartAt.AutoSize = true;
            this.tpStartingLogger.SetColumn(this.rbStartAt, 0);
            this.rbStartAt.Location = new System.Drawing.Point(3, 29);
            this.rbStartAt.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.rbStartAt.Name = "rbStartAt";
            this.rbStartAt.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.tpStartingLogger.SetRow(this.rbStartAt, 1);
            this.rbStartAt.Size = new System.Drawing.Size(19, 13);
            this.rbStartAt.TabIndex = 24;
            this.rbStartAt.TabStop = true;
            this.rbStartAt.UseVisualStyleBackColor = true;
            this.rbStartAt.Click += new System.EventHandler(this.rbStartAt_Click);
            this.rbStartDelay.AutoSize = true;
            this.tpStartingLogger.SetColumn(this.rbStartDelay, 0);
            this.rbStartDelay.Dock = System.Windows.Forms.DockStyle.Top;
            this.rbStartDelay.Location = new System.Drawing.Point(3, 5);
            this.rbStartDelay.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.rbStartDelay.Name = "rbStartDelay";
            this.rbStartDelay.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.tpStartingLogger.SetRow(this.rbStartDelay, 0);
            this.rbStartDelay.Size = new System.Drawing.Size(19, 13);
            this.rbStartDelay.TabIndex = 23;
            this.rbStartDelay.TabStop = true;
            this.rbStartDelay.UseVisualStyleBackColor = true;
            this.rbStartDelay.Click += new System.EventHandler(this.rbStartDelay_Click);
            this.tpStartingLogger.SetColumn(this.tableLayoutPanel13, 1);
            this.tableLayoutPanel13.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 80F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 100F)});
            this.tableLayoutPanel13.Controls.Add(this.startTimePicket);
            this.tableLayoutPanel13.Controls.Add(this.label15);
            this.tableLayoutPanel13.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel13.Location = new System.Drawing.Point(25, 23);
            this.tableLayoutPanel13.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel13.Name = "tableLayoutPanel13";
            this.tpStartingLogger.SetRow(this.tableLayoutPanel13, 1);
            this.tableLayoutPanel13.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 50F)});
            this.tableLayoutPanel13.Size = new System.Drawing.Size(721, 23);
            this.tableLayoutPanel13.TabIndex = 7;
            this.tableLayoutPanel13.SetColumn(this.startTimePicket, 1);
            this.startTimePicket.Dock = System.Windows.Forms.DockStyle.Fill;
            this.startTimePicket.EditValue = new System.DateTime(2020, 9, 24, 8, 48, 2, 522);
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
            this.startTimePicket.Properties.MinValue = new System.DateTime(1753, 1, 1, 0, 0, 0, 0);
            this.tableLayoutPanel13.SetRow(this.startTimePicket, 0);
            this.startTimePicket.Size = new System.Drawing.Size(641, 20);
            this.startTimePicket.TabIndex = 4;
            this.label15.Appearance.Options.UseTextOptions = true;
            this.label15.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.label15.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.tableLayoutPanel13.SetColumn(this.label15, 0);
            this.label15.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label15.Location = new System.Drawing.Point(0, 0);
            this.label15.Margin = new System.Windows.Forms.Padding(0);
            this.label15.Name = "label15";
            this.tableLayoutPanel13.SetRow(this.label15, 0);
            this.label15.Size = new System.Drawing.Size(80, 23);
            this.label15.TabIndex = 3;
            this.label15.Text = "Start At";
            this.tpStartingLogger.SetColumn(this.tableLayoutPanel4, 1);
            this.tableLayoutPanel4.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 80F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 100F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 100F)});
            this.tableLayoutPanel4.Controls.Add(this.delaySelector);
            this.tableLayoutPanel4.Controls.Add(this.label4);
            this.tableLayoutPanel4.Controls.Add(this.label11);
            this.tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel4.Location = new System.Drawing.Point(25, 0);
            this.tableLayoutPanel4.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tpStartingLogger.SetRow(this.tableLayoutPanel4, 0);
            this.tableLayoutPanel4.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 47.91667F)});
            this.tableLayoutPanel4.Size = new System.Drawing.Size(721, 23);
            this.tableLayoutPanel4.TabIndex = 21;
            this.tableLayoutPanel4.SetColumn(this.delaySelector, 1);
            this.delaySelector.Location = new System.Drawing.Point(80, 0);
            this.delaySelector.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.delaySelector.Name = "delaySelector";
            this.delaySelector.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.tableLayoutPanel4.SetRow(this.delaySelector, 0);
            this.delaySelector.Size = new System.Drawing.Size(100, 20);
            this.delaySelector.TabIndex = 7;
            this.tableLayoutPanel4.SetColumn(this.label4, 0);
            this.label4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label4.Location = new System.Drawing.Point(0, 0);
            this.label4.Margin = new System.Windows.Forms.Padding(0);
            this.label4.Name = "label4";
            this.tableLayoutPanel4.SetRow(this.label4, 0);
            this.label4.Size = new System.Drawing.Size(80, 23);
            this.label4.TabIndex = 0;
            this.label4.Text = "Delay";
            this.label11.Appearance.Options.UseTextOptions = true;
            this.label11.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.label11.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.tableLayoutPanel4.SetColumn(this.label11, 2);
            this.label11.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label11.Location = new System.Drawing.Point(182, 0);
            this.label11.Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.label11.Name = "label11";
            this.tableLayoutPanel4.SetRow(this.label11, 0);
            this.label11.Size = new System.Drawing.Size(539, 23);
            this.label11.TabIndex = 6;
            this.label11.Text = " after pressing start in Studio.";
            this.tableLayoutPanel5.AutoSize = true;
            this.tableLayoutPanel5.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tpStartingLogger.SetColumn(this.tableLayoutPanel5, 1);
            this.tableLayoutPanel5.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 80F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 90F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 90F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 25F)});
            this.tableLayoutPanel5.Controls.Add(this.delayLimit);
            this.tableLayoutPanel5.Controls.Add(this.delayWhenSelector);
            this.tableLayoutPanel5.Controls.Add(this.gradientBox);
            this.tableLayoutPanel5.Controls.Add(this.label12);
            this.tableLayoutPanel5.Controls.Add(this.tempLabel);
            this.tableLayoutPanel5.Controls.Add(this.label16);
            this.tableLayoutPanel5.Controls.Add(this.label17);
            this.tableLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel5.Location = new System.Drawing.Point(25, 46);
            this.tableLayoutPanel5.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            this.tpStartingLogger.SetRow(this.tableLayoutPanel5, 2);
            this.tableLayoutPanel5.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 23F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 23F)});
            this.tableLayoutPanel5.Size = new System.Drawing.Size(721, 46);
            this.tableLayoutPanel5.TabIndex = 22;
            this.tableLayoutPanel5.SetColumn(this.delayLimit, 2);
            this.delayLimit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.delayLimit.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.delayLimit.Location = new System.Drawing.Point(170, 0);
            this.delayLimit.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.delayLimit.Name = "delayLimit";
            this.delayLimit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.delayLimit.Properties.DisplayFormat.FormatString = "f1";
            this.delayLimit.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.delayLimit.Properties.EditFormat.FormatString = "f1";
            this.delayLimit.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.delayLimit.Properties.MaskSettings.Set("mask", "f1");
            this.delayLimit.Properties.MaxValue = new decimal(new int[] {
            125,
            0,
            0,
            0});
            this.delayLimit.Properties.MinValue = new decimal(new int[] {
            20,
            0,
            0,
            -2147483648});
            this.tableLayoutPanel5.SetRow(this.delayLimit, 0);
            this.delayLimit.Size = new System.Drawing.Size(90, 20);
            this.delayLimit.TabIndex = 11;
            this.delayLimit.EditValueChanged += new System.EventHandler(this.DelayValueChanged);
            this.tableLayoutPanel5.SetColumn(this.delayWhenSelector, 1);
            this.delayWhenSelector.Dock = System.Windows.Forms.DockStyle.Fill;
            this.delayWhenSelector.Location = new System.Drawing.Point(80, 23);
            this.delayWhenSelector.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.delayWhenSelector.Name = "delayWhenSelector";
            this.delayWhenSelector.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.tableLayoutPanel5.SetRow(this.delayWhenSelector, 1);
            this.delayWhenSelector.Size = new System.Drawing.Size(87, 20);
            this.delayWhenSelector.TabIndex = 10;
            this.tableLayoutPanel5.SetColumn(this.gradientBox, 1);
            this.gradientBox.Location = new System.Drawing.Point(80, 0);
            this.gradientBox.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
            this.gradientBox.Name = "gradientBox";
            this.gradientBox.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.gradientBox.Properties.Items.AddRange(new object[] {
            "below",
            "above"});
            this.tableLayoutPanel5.SetRow(this.gradientBox, 0);
            this.gradientBox.Size = new System.Drawing.Size(87, 20);
            this.gradientBox.TabIndex = 9;
            this.gradientBox.SelectedValueChanged += new System.EventHandler(this.DelayValueChanged);
            this.tableLayoutPanel5.SetColumn(this.label12, 0);
            this.label12.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label12.Location = new System.Drawing.Point(0, 0);
            this.label12.Margin = new System.Windows.Forms.Padding(0);
            this.label12.Name = "label12";
            this.tableLayoutPanel5.SetRow(this.label12, 0);
            this.label12.Size = new System.Drawing.Size(80, 23);
            this.label12.TabIndex = 0;
            this.label12.Text = "Temperature is";
            this.tempLabel.Appearance.Options.UseTextOptions = true;
            this.tempLabel.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.tempLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.tableLayoutPanel5.SetColumn(this.tempLabel, 3);
            this.tempLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tempLabel.Location = new System.Drawing.Point(263, 0);
            this.tempLabel.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.tempLabel.Name = "tempLabel";
            this.tableLayoutPanel5.SetRow(this.tempLabel, 0);
            this.tempLabel.Size = new System.Drawing.Size(458, 23);
            this.tempLabel.TabIndex = 3;
            this.tempLabel.Text = "°C";
            this.tableLayoutPanel5.SetColumn(this.label16, 0);
            this.label16.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label16.Location = new System.Drawing.Point(0, 26);
            this.label16.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.label16.Name = "label16";
            this.tableLayoutPanel5.SetRow(this.label16, 1);
            this.label16.Size = new System.Drawing.Size(80, 17);
            this.label16.TabIndex = 4;
            this.label16.Text = "or when";
            this.label17.Appearance.Options.UseTextOptions = true;
            this.label17.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.label17.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.tableLayoutPanel5.SetColumn(this.label17, 2);
            this.tableLayoutPanel5.SetColumnSpan(this.label17, 2);
            this.label17.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label17.Location = new System.Drawing.Point(175, 26);
            this.label17.Margin = new System.Windows.Forms.Padding(5, 3, 0, 3);
            this.label17.Name = "label17";
            this.tableLayoutPanel5.SetRow(this.label17, 1);
            this.label17.Size = new System.Drawing.Size(546, 17);
            this.label17.TabIndex = 6;
            this.label17.Text = "elapses (whichevers first)";
            this.groupBox4.AutoSize = true;
            this.groupBox4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpRight.SetColumn(this.groupBox4, 0);
            this.groupBox4.Controls.Add(this.tableLayoutPanel6);
            this.groupBox4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox4.Location = new System.Drawing.Point(0, 45);
            this.groupBox4.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Padding = new System.Windows.Forms.Padding(3);
            this.tlpRight.SetRow(this.groupBox4, 1);
            this.groupBox4.Size = new System.Drawing.Size(756, 54);
            this.groupBox4.TabIndex = 3;
            this.groupBox4.Text = "Interval between readings";
            this.tableLayoutPanel6.AutoSize = true;
            this.tableLayoutPanel6.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel6.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 50F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 50F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 50F)});
            this.tableLayoutPanel6.Controls.Add(this.timeInterval);
            this.tableLayoutPanel6.Controls.Add(this.label6);
            this.tableLayoutPanel6.Controls.Add(this.totalLength);
            this.tableLayoutPanel6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel6.Location = new System.Drawing.Point(5, 26);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            this.tableLayoutPanel6.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 23F)});
            this.tableLayoutPanel6.Size = new System.Drawing.Size(746, 23);
            this.tableLayoutPanel6.TabIndex = 0;
            this.tableLayoutPanel6.SetColumn(this.timeInterval, 1);
            this.timeInterval.Location = new System.Drawing.Point(50, 0);
            this.timeInterval.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.timeInterval.Name = "timeInterval";
            this.timeInterval.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.timeInterval.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.tableLayoutPanel6.SetRow(this.timeInterval, 0);
            this.timeInterval.Size = new System.Drawing.Size(348, 20);
            this.timeInterval.TabIndex = 3;
            this.timeInterval.SelectedIndexChanged += new System.EventHandler(this.TimeIntervalSelectedValueChanged);
            this.label6.Appearance.Options.UseTextOptions = true;
            this.label6.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.label6.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.tableLayoutPanel6.SetColumn(this.label6, 0);
            this.label6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label6.Location = new System.Drawing.Point(3, 0);
            this.label6.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.label6.Name = "label6";
            this.tableLayoutPanel6.SetRow(this.label6, 0);
            this.label6.Size = new System.Drawing.Size(44, 23);
            this.label6.TabIndex = 0;
            this.label6.Text = "Every";
            this.totalLength.Appearance.Options.UseTextOptions = true;
            this.totalLength.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.totalLength.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.totalLength.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.totalLength.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.tableLayoutPanel6.SetColumn(this.totalLength, 2);
            this.totalLength.Dock = System.Windows.Forms.DockStyle.Fill;
            this.totalLength.Location = new System.Drawing.Point(398, 0);
            this.totalLength.Margin = new System.Windows.Forms.Padding(0);
            this.totalLength.Name = "totalLength";
            this.tableLayoutPanel6.SetRow(this.totalLength, 0);
            this.totalLength.Size = new System.Drawing.Size(348, 23);
            this.totalLength.TabIndex = 2;
            this.totalLength.Text = "label5";
            this.gbStoppingLogger.AutoSize = true;
            this.gbStoppingLogger.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpRight.SetColumn(this.gbStoppingLogger, 0);
            this.gbStoppingLogger.Controls.Add(this.allowStopOnButton);
            this.gbStoppingLogger.Dock = System.Windows.Forms.DockStyle.Top;
            this.gbStoppingLogger.Location = new System.Drawing.Point(0, 230);
            this.gbStoppingLogger.Margin = new System.Windows.Forms.Padding(0);
            this.gbStoppingLogger.Name = "gbStoppingLogger";
            this.gbStoppingLogger.Padding = new System.Windows.Forms.Padding(3);
            this.tlpRight.SetRow(this.gbStoppingLogger, 3);
            this.gbStoppingLogger.Size = new System.Drawing.Size(756, 100);
            this.gbStoppingLogger.TabIndex = 2;
            this.gbStoppingLogger.Text = "Stopping Logger";
            this.allowStopOnButton.AutoSize = true;
            this.allowStopOnButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.allowStopOnButton.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 100F)});
            this.allowStopOnButton.Controls.Add(this.labelControl1);
            this.allowStopOnButton.Controls.Add(this.rbStopAt);
            this.allowStopOnButton.Controls.Add(this.rbStopAfter);
            this.allowStopOnButton.Controls.Add(this.rbStopWhen);
            this.allowStopOnButton.Controls.Add(this.tableLayoutPanel10);
            this.allowStopOnButton.Controls.Add(this.tableLayoutPanel12);
            this.allowStopOnButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.allowStopOnButton.Location = new System.Drawing.Point(5, 26);
            this.allowStopOnButton.Name = "allowStopOnButton";
            this.allowStopOnButton.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 23F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 23F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 23F)});
            this.allowStopOnButton.Size = new System.Drawing.Size(746, 69);
            this.allowStopOnButton.TabIndex = 1;
            this.allowStopOnButton.SetColumn(this.labelControl1, 1);
            this.labelControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelControl1.Location = new System.Drawing.Point(25, 5);
            this.labelControl1.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.labelControl1.Name = "labelControl1";
            this.allowStopOnButton.SetRow(this.labelControl1, 0);
            this.labelControl1.Size = new System.Drawing.Size(718, 13);
            this.labelControl1.TabIndex = 16;
            this.labelControl1.Text = "Stop when the logger is full.";
            this.rbStopAt.AutoSize = true;
            this.allowStopOnButton.SetColumn(this.rbStopAt, 0);
            this.rbStopAt.Dock = System.Windows.Forms.DockStyle.Top;
            this.rbStopAt.Enabled = false;
            this.rbStopAt.Location = new System.Drawing.Point(3, 51);
            this.rbStopAt.Margin = new System.Windows.Forms.Padding(3, 5, 5, 3);
            this.rbStopAt.Name = "rbStopAt";
            this.allowStopOnButton.SetRow(this.rbStopAt, 2);
            this.rbStopAt.Size = new System.Drawing.Size(14, 13);
            this.rbStopAt.TabIndex = 15;
            this.rbStopAt.TabStop = true;
            this.rbStopAt.UseVisualStyleBackColor = true;
            this.rbStopAt.Click += new System.EventHandler(this.rbStopAt_Click);
            this.rbStopAfter.AutoSize = true;
            this.allowStopOnButton.SetColumn(this.rbStopAfter, 0);
            this.rbStopAfter.Location = new System.Drawing.Point(3, 29);
            this.rbStopAfter.Margin = new System.Windows.Forms.Padding(3, 5, 5, 3);
            this.rbStopAfter.Name = "rbStopAfter";
            this.allowStopOnButton.SetRow(this.rbStopAfter, 1);
            this.rbStopAfter.Size = new System.Drawing.Size(14, 13);
            this.rbStopAfter.TabIndex = 14;
            this.rbStopAfter.TabStop = true;
            this.rbStopAfter.UseVisualStyleBackColor = true;
            this.rbStopAfter.Click += new System.EventHandler(this.rbStopAfter_Click);
            this.rbStopWhen.AutoSize = true;
            this.allowStopOnButton.SetColumn(this.rbStopWhen, 0);
            this.rbStopWhen.Location = new System.Drawing.Point(3, 6);
            this.rbStopWhen.Margin = new System.Windows.Forms.Padding(3, 5, 5, 3);
            this.rbStopWhen.Name = "rbStopWhen";
            this.allowStopOnButton.SetRow(this.rbStopWhen, 0);
            this.rbStopWhen.Size = new System.Drawing.Size(14, 13);
            this.rbStopWhen.TabIndex = 13;
            this.rbStopWhen.TabStop = true;
            this.rbStopWhen.UseVisualStyleBackColor = true;
            this.rbStopWhen.Click += new System.EventHandler(this.rbStopWhen_Click);
            this.allowStopOnButton.SetColumn(this.tableLayoutPanel10, 1);
            this.tableLayoutPanel10.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 80F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 90F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 100F)});
            this.tableLayoutPanel10.Controls.Add(this.numericUpDown1);
            this.tableLayoutPanel10.Controls.Add(this.label7);
            this.tableLayoutPanel10.Controls.Add(this.label9);
            this.tableLayoutPanel10.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel10.Location = new System.Drawing.Point(22, 23);
            this.tableLayoutPanel10.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel10.Name = "tableLayoutPanel10";
            this.allowStopOnButton.SetRow(this.tableLayoutPanel10, 1);
            this.tableLayoutPanel10.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 100F)});
            this.tableLayoutPanel10.Size = new System.Drawing.Size(724, 23);
            this.tableLayoutPanel10.TabIndex = 10;
            this.numericUpDown1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel10.SetColumn(this.numericUpDown1, 1);
            this.numericUpDown1.EditValue = new decimal(new int[] {
            16000,
            0,
            0,
            0});
            this.numericUpDown1.Location = new System.Drawing.Point(80, 0);
            this.numericUpDown1.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.numericUpDown1.Properties.DisplayFormat.FormatString = "f0";
            this.numericUpDown1.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.numericUpDown1.Properties.EditFormat.FormatString = "f0";
            this.numericUpDown1.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.numericUpDown1.Properties.MaskSettings.Set("mask", "f0");
            this.numericUpDown1.Properties.MaxValue = new decimal(new int[] {
            16000,
            0,
            0,
            0});
            this.numericUpDown1.Properties.MinValue = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.tableLayoutPanel10.SetRow(this.numericUpDown1, 0);
            this.numericUpDown1.Size = new System.Drawing.Size(90, 20);
            this.numericUpDown1.TabIndex = 3;
            this.numericUpDown1.EditValueChanged += new System.EventHandler(this.NumericUpDown1ValueChanged);
            this.tableLayoutPanel10.SetColumn(this.label7, 0);
            this.label7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label7.Location = new System.Drawing.Point(0, 0);
            this.label7.Margin = new System.Windows.Forms.Padding(0);
            this.label7.Name = "label7";
            this.tableLayoutPanel10.SetRow(this.label7, 0);
            this.label7.Size = new System.Drawing.Size(80, 23);
            this.label7.TabIndex = 0;
            this.label7.Text = "Stop after";
            this.label9.Appearance.Options.UseTextOptions = true;
            this.label9.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.label9.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.tableLayoutPanel10.SetColumn(this.label9, 2);
            this.label9.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label9.Location = new System.Drawing.Point(175, 0);
            this.label9.Margin = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.label9.Name = "label9";
            this.tableLayoutPanel10.SetRow(this.label9, 0);
            this.label9.Size = new System.Drawing.Size(549, 23);
            this.label9.TabIndex = 2;
            this.label9.Text = "readings.";
            this.allowStopOnButton.SetColumn(this.tableLayoutPanel12, 1);
            this.tableLayoutPanel12.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 80F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 100F)});
            this.tableLayoutPanel12.Controls.Add(this.stopTimePicker);
            this.tableLayoutPanel12.Controls.Add(this.label14);
            this.tableLayoutPanel12.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel12.Location = new System.Drawing.Point(22, 46);
            this.tableLayoutPanel12.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel12.Name = "tableLayoutPanel12";
            this.allowStopOnButton.SetRow(this.tableLayoutPanel12, 2);
            this.tableLayoutPanel12.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 50F)});
            this.tableLayoutPanel12.Size = new System.Drawing.Size(724, 23);
            this.tableLayoutPanel12.TabIndex = 11;
            this.tableLayoutPanel12.SetColumn(this.stopTimePicker, 1);
            this.stopTimePicker.Dock = System.Windows.Forms.DockStyle.Fill;
            this.stopTimePicker.EditValue = new System.DateTime(2020, 9, 24, 8, 50, 44, 112);
            this.stopTimePicker.Enabled = false;
            this.stopTimePicker.Location = new System.Drawing.Point(80, 0);
            this.stopTimePicker.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.stopTimePicker.Name = "stopTimePicker";
            this.stopTimePicker.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.stopTimePicker.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.stopTimePicker.Properties.DisplayFormat.FormatString = "dd/MM/yyyy HH:mm:ss";
            this.stopTimePicker.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.stopTimePicker.Properties.EditFormat.FormatString = "dd/MM/yyyy HH:mm:ss";
            this.stopTimePicker.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.stopTimePicker.Properties.MaskSettings.Set("mask", "dd/MM/yyyy HH:mm:ss");
            this.stopTimePicker.Properties.MinValue = new System.DateTime(1753, 1, 1, 0, 0, 0, 0);
            this.tableLayoutPanel12.SetRow(this.stopTimePicker, 0);
            this.stopTimePicker.Size = new System.Drawing.Size(644, 20);
            this.stopTimePicker.TabIndex = 3;
            this.stopTimePicker.DateTimeChanged += new System.EventHandler(this.stopTimePicker_DateTimeChanged);
            this.tableLayoutPanel12.SetColumn(this.label14, 0);
            this.label14.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label14.Location = new System.Drawing.Point(0, 0);
            this.label14.Margin = new System.Windows.Forms.Padding(0);
            this.label14.Name = "label14";
            this.tableLayoutPanel12.SetRow(this.label14, 0);
            this.label14.Size = new System.Drawing.Size(80, 23);
            this.label14.TabIndex = 2;
            this.label14.Text = "Stop at";
            this.groupBox2.AutoSize = true;
            this.groupBox2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpRight.SetColumn(this.groupBox2, 0);
            this.groupBox2.Controls.Add(this.batteryMeter);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox2.Location = new System.Drawing.Point(0, 0);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(3);
            this.tlpRight.SetRow(this.groupBox2, 0);
            this.groupBox2.Size = new System.Drawing.Size(756, 42);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.Text = "Battery Level";
            this.batteryMeter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.batteryMeter.Location = new System.Drawing.Point(5, 26);
            this.batteryMeter.LowBatteryThreshold = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.batteryMeter.Margin = new System.Windows.Forms.Padding(0);
            this.batteryMeter.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.batteryMeter.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.batteryMeter.Name = "batteryMeter";
            this.batteryMeter.Size = new System.Drawing.Size(746, 11);
            this.batteryMeter.TabIndex = 0;
            this.batteryMeter.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ConfigureInstrumentUserControl";
            this.Size = new System.Drawing.Size(992, 336);
            this.Load += new System.EventHandler(this.ConfigureInstrumentUserControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.tableLayoutPanel1)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tableLayoutPanel2)).EndInit();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox1)).EndInit();
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tableLayoutPanel3)).EndInit();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textBox1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.OverAlarmEnabled.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.UnderAlarmEnabled.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox3)).EndInit();
            this.groupBox3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tableLayoutPanel11)).EndInit();
            this.tableLayoutPanel11.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.instructions1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.instruction2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.instructions3.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.instructions5.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.instructions7.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.instructions4.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.instructions6.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tlpRight)).EndInit();
            this.tlpRight.ResumeLayout(false);
            this.tlpRight.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gbStartingLogger)).EndInit();
            this.gbStartingLogger.ResumeLayout(false);
            this.gbStartingLogger.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tpStartingLogger)).EndInit();
            this.tpStartingLogger.ResumeLayout(false);
            this.tpStartingLogger.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tableLayoutPanel13)).EndInit();
            this.tableLayoutPanel13.ResumeLayout(false);
            this.tableLayoutPanel13.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.startTimePicket.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.startTimePicket.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableLayoutPanel4)).EndInit();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.delaySelector.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableLayoutPanel5)).EndInit();
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.delayLimit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.delayWhenSelector.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gradientBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox4)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tableLayoutPanel6)).EndInit();
            this.tableLayoutPanel6.ResumeLayout(false);
            this.tableLayoutPanel6.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.timeInterval.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbStoppingLogger)).EndInit();
            this.gbStoppingLogger.ResumeLayout(false);
            this.gbStoppingLogger.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.allowStopOnButton)).EndInit();
            this.allowStopOnButton.ResumeLayout(false);
            this.allowStopOnButton.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tableLayoutPanel10)).EndInit();
            this.tableLayoutPanel10.ResumeLayout(false);
            this.tableLayoutPanel10.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableLayoutPanel12)).EndInit();
            this.tableLayoutPanel12.ResumeLayout(false);
            this.tableLayoutPanel12.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.stopTimePicker.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.stopTimePicker.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox2)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        private DevExpress.Utils.Layout.TablePanel tableLayoutPanel1;
        private DevExpress.Utils.Layout.TablePanel tableLayoutPanel2;
        private DevExpress.XtraEditors.GroupControl groupBox1;
        private DevExpress.Utils.Layout.TablePanel tableLayoutPanel3;
        private DevExpress.XtraEditors.LabelControl label1;
        private DevExpress.XtraEditors.TextEdit textBox1;
        private DevExpress.XtraEditors.GroupControl groupBox4;
        private DevExpress.Utils.Layout.TablePanel tableLayoutPanel6;
        private DevExpress.XtraEditors.LabelControl label6;
        private DevExpress.Utils.Layout.TablePanel tlpRight;
        private DevExpress.XtraEditors.GroupControl gbStartingLogger;
        private DevExpress.Utils.Layout.TablePanel tpStartingLogger;
        private DevExpress.XtraEditors.GroupControl gbStoppingLogger;
        private DevExpress.Utils.Layout.TablePanel allowStopOnButton;
        private DevExpress.Utils.Layout.TablePanel tableLayoutPanel10;
        private DevExpress.XtraEditors.LabelControl label7;
        private DevExpress.XtraEditors.LabelControl label9;
        private DevExpress.Utils.Layout.TablePanel tableLayoutPanel12;
        private DevExpress.XtraEditors.LabelControl label14;
        private DevExpress.Utils.Layout.TablePanel tableLayoutPanel13;
        private DevExpress.XtraEditors.LabelControl label15;
        private DevExpress.XtraEditors.GroupControl groupBox3;
        private DevExpress.Utils.Layout.TablePanel tableLayoutPanel11;
        private DevExpress.XtraEditors.TextEdit instructions1;
        private DevExpress.XtraEditors.TextEdit instruction2;
        private DevExpress.XtraEditors.TextEdit instructions3;
        private DevExpress.XtraEditors.TextEdit instructions5;
        private DevExpress.XtraEditors.TextEdit instructions4;
        private DevExpress.XtraEditors.TextEdit instructions6;
        private TORLANOR.ThermaDataStudio.MK1Logger2018Support.MK1LoggerNumericUpDown DisplayInput1Low;
        private TORLANOR.ThermaDataStudio.MK1Logger2018Support.MK1LoggerNumericUpDown DisplayInput1High;
        private DevExpress.XtraEditors.LabelControl label3;
        private DevExpress.XtraEditors.LabelControl label2;
        private DevExpress.Utils.Layout.TablePanel tableLayoutPanel4;
        private DevExpress.XtraEditors.LabelControl label4;
        private DevExpress.XtraEditors.LabelControl label11;
        private DevExpress.Utils.Layout.TablePanel tableLayoutPanel5;
        private DevExpress.XtraEditors.LabelControl label12;
        private DevExpress.XtraEditors.LabelControl tempLabel;
        private DevExpress.XtraEditors.LabelControl label16;
        private DevExpress.XtraEditors.LabelControl label17;
        private DevExpress.XtraEditors.GroupControl groupBox2;
        private TORLANOR.ThermaDataStudio.Loggers.BatteryMeter.WinFormsBatteryMeter batteryMeter;
        private DevExpress.XtraEditors.LabelControl totalLength;
        private System.Windows.Forms.RadioButton rbStartWhen;
        private System.Windows.Forms.RadioButton rbStartAt;
        private System.Windows.Forms.RadioButton rbStartDelay;
        private System.Windows.Forms.RadioButton rbStopAt;
        private System.Windows.Forms.RadioButton rbStopAfter;
        private System.Windows.Forms.RadioButton rbStopWhen;
        private DevExpress.XtraEditors.SpinEdit numericUpDown1;
        private DevExpress.XtraEditors.CheckEdit OverAlarmEnabled;
        private DevExpress.XtraEditors.CheckEdit UnderAlarmEnabled;
        private DevExpress.XtraEditors.DateEdit stopTimePicker;
        private DevExpress.XtraEditors.ComboBoxEdit timeInterval;
        private DevExpress.XtraEditors.ComboBoxEdit gradientBox;
        private DevExpress.XtraEditors.ComboBoxEdit delayWhenSelector;
        private DevExpress.XtraEditors.ComboBoxEdit delaySelector;
        private DevExpress.XtraEditors.SpinEdit delayLimit;
        private DevExpress.XtraEditors.DateEdit startTimePicket;
        private DevExpress.XtraEditors.TextEdit instructions7;
        private DevExpress.XtraEditors.LabelControl labelControl1;
    }
}
