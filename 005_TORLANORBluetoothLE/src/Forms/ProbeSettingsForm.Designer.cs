using DevExpress.XtraEditors;
using DevExpress.XtraWizard;
using TORLANOR.BluetoothLEProducts;
using MSDataSource.AddInViews;
using static TORLANOR.BluetoothLEProducts.ThermaPenBlueInstrument;

namespace TORLANOR.BluetoothLE.Forms
{
    partial class ProbeSettingsForm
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
            wizardPage3 = new DevExpress.XtraWizard.WizardPage();
            tableLayoutPanel3 = new DevExpress.Utils.Layout.TablePanel();
            groupBox5 = new DevExpress.XtraEditors.GroupControl();
            tableLayoutPanel7 = new DevExpress.Utils.Layout.TablePanel();
            label12 = new DevExpress.XtraEditors.LabelControl();
            intervalText = new DevExpress.XtraEditors.LabelControl();
            label16 = new DevExpress.XtraEditors.LabelControl();
            emLabel = new DevExpress.XtraEditors.LabelControl();
            groupBox1 = new DevExpress.XtraEditors.GroupControl();
            tableLayoutPanel4 = new DevExpress.Utils.Layout.TablePanel();
            label8 = new DevExpress.XtraEditors.LabelControl();
            label9 = new DevExpress.XtraEditors.LabelControl();
            label10 = new DevExpress.XtraEditors.LabelControl();
            label11 = new DevExpress.XtraEditors.LabelControl();
            finS1Name = new DevExpress.XtraEditors.LabelControl();
            finS1HighAlarm = new DevExpress.XtraEditors.LabelControl();
            label14 = new DevExpress.XtraEditors.LabelControl();
            finS2Name = new DevExpress.XtraEditors.LabelControl();
            finS2HighAlarm = new DevExpress.XtraEditors.LabelControl();
            finS1LowAlarm = new DevExpress.XtraEditors.LabelControl();
            finS2LowAlarm = new DevExpress.XtraEditors.LabelControl();
            wizardPage4 = new DevExpress.XtraWizard.WizardPage();
            tableLayoutPanel5 = new DevExpress.Utils.Layout.TablePanel();
            groupBox2 = new DevExpress.XtraEditors.GroupControl();
            tableLayoutPanel1 = new DevExpress.Utils.Layout.TablePanel();
            sensor1Low = new DevExpress.XtraEditors.SpinEdit();
            sensor1High = new DevExpress.XtraEditors.SpinEdit();
            sensor1LowSwitch = new DevExpress.XtraEditors.ToggleSwitch();
            sensor1HighSwitch = new DevExpress.XtraEditors.ToggleSwitch();
            label1 = new DevExpress.XtraEditors.LabelControl();
            sensor1Name = new DevExpress.XtraEditors.TextEdit();
            label2 = new DevExpress.XtraEditors.LabelControl();
            label3 = new DevExpress.XtraEditors.LabelControl();
            groupBox3 = new DevExpress.XtraEditors.GroupControl();
            tableLayoutPanel2 = new DevExpress.Utils.Layout.TablePanel();
            sensor2Low = new DevExpress.XtraEditors.SpinEdit();
            sensor2High = new DevExpress.XtraEditors.SpinEdit();
            sensor2LowSwitch = new DevExpress.XtraEditors.ToggleSwitch();
            sensor2HighSwitch = new DevExpress.XtraEditors.ToggleSwitch();
            label4 = new DevExpress.XtraEditors.LabelControl();
            sensor2Name = new DevExpress.XtraEditors.TextEdit();
            label5 = new DevExpress.XtraEditors.LabelControl();
            label6 = new DevExpress.XtraEditors.LabelControl();
            groupBox4 = new DevExpress.XtraEditors.GroupControl();
            tableLayoutPanel6 = new DevExpress.Utils.Layout.TablePanel();
            emissivityText = new DevExpress.XtraEditors.SpinEdit();
            updateIntervalUpDown = new DevExpress.XtraEditors.SpinEdit();
            sensor2EnabledSwitch = new DevExpress.XtraEditors.ToggleSwitch();
            label7 = new DevExpress.XtraEditors.LabelControl();
            label15 = new DevExpress.XtraEditors.LabelControl();
            label13 = new DevExpress.XtraEditors.LabelControl();
            resetButton = new DevExpress.XtraEditors.SimpleButton();
            wizard1 = new DevExpress.XtraWizard.WizardControl();
            wizardPage3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)tableLayoutPanel3).BeginInit();
            tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)groupBox5).BeginInit();
            groupBox5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)tableLayoutPanel7).BeginInit();
            tableLayoutPanel7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)groupBox1).BeginInit();
            groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)tableLayoutPanel4).BeginInit();
            tableLayoutPanel4.SuspendLayout();
            wizardPage4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)tableLayoutPanel5).BeginInit();
            tableLayoutPanel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)groupBox2).BeginInit();
            groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)tableLayoutPanel1).BeginInit();
            tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)sensor1Low.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)sensor1High.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)sensor1LowSwitch.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)sensor1HighSwitch.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)sensor1Name.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)groupBox3).BeginInit();
            groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)tableLayoutPanel2).BeginInit();
            tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)sensor2Low.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)sensor2High.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)sensor2LowSwitch.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)sensor2HighSwitch.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)sensor2Name.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)groupBox4).BeginInit();
            groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)tableLayoutPanel6).BeginInit();
            tableLayoutPanel6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)emissivityText.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)updateIntervalUpDown.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)sensor2EnabledSwitch.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)wizard1).BeginInit();
            wizard1.SuspendLayout();
            SuspendLayout();
            // 
            // wizardPage3
            // 
            wizardPage3.Controls.Add(tableLayoutPanel3);
            wizardPage3.DescriptionText = "Confirm new device settings.";
            wizardPage3.Name = "wizardPage3";
            wizardPage3.Size = new System.Drawing.Size(598, 325);
            wizardPage3.Text = "Update Settings";
            // 
            // tableLayoutPanel3
            // 
            tableLayoutPanel3.AutoSize = true;
            tableLayoutPanel3.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] { new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 20F), new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F), new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 20F) });
            tableLayoutPanel3.Controls.Add(groupBox5);
            tableLayoutPanel3.Controls.Add(groupBox1);
            tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel3.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel3.Name = "tableLayoutPanel3";
            tableLayoutPanel3.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] { new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F), new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 9F), new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F), new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 24F) });
            tableLayoutPanel3.Size = new System.Drawing.Size(598, 325);
            tableLayoutPanel3.TabIndex = 0;
            // 
            // groupBox5
            // 
            groupBox5.AutoSize = true;
            tableLayoutPanel3.SetColumn(groupBox5, 1);
            groupBox5.Controls.Add(tableLayoutPanel7);
            groupBox5.Dock = System.Windows.Forms.DockStyle.Fill;
            groupBox5.Location = new System.Drawing.Point(23, 158);
            groupBox5.Name = "groupBox5";
            tableLayoutPanel3.SetRow(groupBox5, 2);
            groupBox5.Size = new System.Drawing.Size(552, 140);
            groupBox5.TabIndex = 1;
            groupBox5.Text = "Instrument Settings";
            // 
            // tableLayoutPanel7
            // 
            tableLayoutPanel7.AutoSize = true;
            tableLayoutPanel7.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] { new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 20F), new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 20F), new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 20F), new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 40F) });
            tableLayoutPanel7.Controls.Add(label12);
            tableLayoutPanel7.Controls.Add(intervalText);
            tableLayoutPanel7.Controls.Add(label16);
            tableLayoutPanel7.Controls.Add(emLabel);
            tableLayoutPanel7.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel7.Location = new System.Drawing.Point(2, 23);
            tableLayoutPanel7.Name = "tableLayoutPanel7";
            tableLayoutPanel7.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] { new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 12.5F), new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 12.5F), new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F) });
            tableLayoutPanel7.Size = new System.Drawing.Size(548, 115);
            tableLayoutPanel7.TabIndex = 2;
            // 
            // label12
            // 
            label12.Appearance.Font = new System.Drawing.Font("Tahoma", 8.142858F, System.Drawing.FontStyle.Bold);
            label12.Appearance.Options.UseFont = true;
            label12.Appearance.Options.UseTextOptions = true;
            label12.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            label12.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            tableLayoutPanel7.SetColumn(label12, 0);
            label12.Dock = System.Windows.Forms.DockStyle.Fill;
            label12.Location = new System.Drawing.Point(3, 3);
            label12.Name = "label12";
            tableLayoutPanel7.SetRow(label12, 0);
            label12.Size = new System.Drawing.Size(104, 13);
            label12.TabIndex = 0;
            label12.Text = "Update Interval : ";
            // 
            // intervalText
            // 
            intervalText.Appearance.Options.UseTextOptions = true;
            intervalText.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            intervalText.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            tableLayoutPanel7.SetColumn(intervalText, 1);
            intervalText.Dock = System.Windows.Forms.DockStyle.Fill;
            intervalText.Location = new System.Drawing.Point(113, 3);
            intervalText.Name = "intervalText";
            tableLayoutPanel7.SetRow(intervalText, 0);
            intervalText.Size = new System.Drawing.Size(104, 13);
            intervalText.TabIndex = 4;
            // 
            // label16
            // 
            label16.Appearance.Font = new System.Drawing.Font("Tahoma", 8.142858F, System.Drawing.FontStyle.Bold);
            label16.Appearance.Options.UseFont = true;
            label16.Appearance.Options.UseTextOptions = true;
            label16.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            label16.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            tableLayoutPanel7.SetColumn(label16, 0);
            label16.Dock = System.Windows.Forms.DockStyle.Fill;
            label16.Location = new System.Drawing.Point(3, 22);
            label16.Name = "label16";
            tableLayoutPanel7.SetRow(label16, 1);
            label16.Size = new System.Drawing.Size(104, 13);
            label16.TabIndex = 5;
            label16.Text = "Emissivity : ";
            // 
            // emLabel
            // 
            emLabel.Appearance.Options.UseTextOptions = true;
            emLabel.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            emLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            tableLayoutPanel7.SetColumn(emLabel, 1);
            emLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            emLabel.Location = new System.Drawing.Point(113, 22);
            emLabel.Name = "emLabel";
            tableLayoutPanel7.SetRow(emLabel, 1);
            emLabel.Size = new System.Drawing.Size(104, 13);
            emLabel.TabIndex = 6;
            // 
            // groupBox1
            // 
            groupBox1.AutoSize = true;
            tableLayoutPanel3.SetColumn(groupBox1, 1);
            groupBox1.Controls.Add(tableLayoutPanel4);
            groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            groupBox1.Location = new System.Drawing.Point(23, 3);
            groupBox1.Name = "groupBox1";
            tableLayoutPanel3.SetRow(groupBox1, 0);
            groupBox1.Size = new System.Drawing.Size(552, 140);
            groupBox1.TabIndex = 0;
            groupBox1.Text = "Sensor Settings";
            // 
            // tableLayoutPanel4
            // 
            tableLayoutPanel4.AutoSize = true;
            tableLayoutPanel4.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] { new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 20F), new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 20F), new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 20F), new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 40F) });
            tableLayoutPanel4.Controls.Add(label8);
            tableLayoutPanel4.Controls.Add(label9);
            tableLayoutPanel4.Controls.Add(label10);
            tableLayoutPanel4.Controls.Add(label11);
            tableLayoutPanel4.Controls.Add(finS1Name);
            tableLayoutPanel4.Controls.Add(finS1HighAlarm);
            tableLayoutPanel4.Controls.Add(label14);
            tableLayoutPanel4.Controls.Add(finS2Name);
            tableLayoutPanel4.Controls.Add(finS2HighAlarm);
            tableLayoutPanel4.Controls.Add(finS1LowAlarm);
            tableLayoutPanel4.Controls.Add(finS2LowAlarm);
            tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel4.Location = new System.Drawing.Point(2, 23);
            tableLayoutPanel4.Name = "tableLayoutPanel4";
            tableLayoutPanel4.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] { new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 12.5F), new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 12.5F), new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 12.5F), new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 12.5F), new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 25F) });
            tableLayoutPanel4.Size = new System.Drawing.Size(548, 115);
            tableLayoutPanel4.TabIndex = 2;
            // 
            // label8
            // 
            label8.Appearance.Font = new System.Drawing.Font("Tahoma", 8.142858F, System.Drawing.FontStyle.Bold);
            label8.Appearance.Options.UseFont = true;
            label8.Appearance.Options.UseTextOptions = true;
            label8.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            label8.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            tableLayoutPanel4.SetColumn(label8, 0);
            label8.Dock = System.Windows.Forms.DockStyle.Fill;
            label8.Location = new System.Drawing.Point(3, 22);
            label8.Name = "label8";
            tableLayoutPanel4.SetRow(label8, 1);
            label8.Size = new System.Drawing.Size(104, 13);
            label8.TabIndex = 0;
            label8.Text = "Name";
            // 
            // label9
            // 
            label9.Appearance.Font = new System.Drawing.Font("Tahoma", 8.142858F, System.Drawing.FontStyle.Bold);
            label9.Appearance.Options.UseFont = true;
            label9.Appearance.Options.UseTextOptions = true;
            label9.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            label9.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            tableLayoutPanel4.SetColumn(label9, 0);
            label9.Dock = System.Windows.Forms.DockStyle.Fill;
            label9.Location = new System.Drawing.Point(3, 41);
            label9.Name = "label9";
            tableLayoutPanel4.SetRow(label9, 2);
            label9.Size = new System.Drawing.Size(104, 13);
            label9.TabIndex = 1;
            label9.Text = "High Alarm";
            // 
            // label10
            // 
            label10.Appearance.Font = new System.Drawing.Font("Tahoma", 8.142858F, System.Drawing.FontStyle.Bold);
            label10.Appearance.Options.UseFont = true;
            label10.Appearance.Options.UseTextOptions = true;
            label10.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            label10.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            tableLayoutPanel4.SetColumn(label10, 0);
            label10.Dock = System.Windows.Forms.DockStyle.Fill;
            label10.Location = new System.Drawing.Point(3, 60);
            label10.Name = "label10";
            tableLayoutPanel4.SetRow(label10, 3);
            label10.Size = new System.Drawing.Size(104, 13);
            label10.TabIndex = 2;
            label10.Text = "Low Alarm";
            // 
            // label11
            // 
            label11.Appearance.Font = new System.Drawing.Font("Tahoma", 8.142858F, System.Drawing.FontStyle.Bold);
            label11.Appearance.Options.UseFont = true;
            label11.Appearance.Options.UseTextOptions = true;
            label11.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            label11.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            tableLayoutPanel4.SetColumn(label11, 1);
            label11.Dock = System.Windows.Forms.DockStyle.Fill;
            label11.Location = new System.Drawing.Point(113, 3);
            label11.Name = "label11";
            tableLayoutPanel4.SetRow(label11, 0);
            label11.Size = new System.Drawing.Size(104, 13);
            label11.TabIndex = 3;
            label11.Text = "Sensor 1";
            // 
            // finS1Name
            // 
            finS1Name.Appearance.Options.UseTextOptions = true;
            finS1Name.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            finS1Name.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            tableLayoutPanel4.SetColumn(finS1Name, 1);
            finS1Name.Dock = System.Windows.Forms.DockStyle.Fill;
            finS1Name.Location = new System.Drawing.Point(113, 22);
            finS1Name.Name = "finS1Name";
            tableLayoutPanel4.SetRow(finS1Name, 1);
            finS1Name.Size = new System.Drawing.Size(104, 13);
            finS1Name.TabIndex = 4;
            // 
            // finS1HighAlarm
            // 
            finS1HighAlarm.Appearance.Options.UseTextOptions = true;
            finS1HighAlarm.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            finS1HighAlarm.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            tableLayoutPanel4.SetColumn(finS1HighAlarm, 1);
            finS1HighAlarm.Dock = System.Windows.Forms.DockStyle.Fill;
            finS1HighAlarm.Location = new System.Drawing.Point(113, 41);
            finS1HighAlarm.Name = "finS1HighAlarm";
            tableLayoutPanel4.SetRow(finS1HighAlarm, 2);
            finS1HighAlarm.Size = new System.Drawing.Size(104, 13);
            finS1HighAlarm.TabIndex = 5;
            // 
            // label14
            // 
            label14.Appearance.Font = new System.Drawing.Font("Tahoma", 8.142858F, System.Drawing.FontStyle.Bold);
            label14.Appearance.Options.UseFont = true;
            label14.Appearance.Options.UseTextOptions = true;
            label14.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            label14.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            tableLayoutPanel4.SetColumn(label14, 2);
            label14.Dock = System.Windows.Forms.DockStyle.Fill;
            label14.Location = new System.Drawing.Point(222, 3);
            label14.Name = "label14";
            tableLayoutPanel4.SetRow(label14, 0);
            label14.Size = new System.Drawing.Size(104, 13);
            label14.TabIndex = 6;
            label14.Text = "Sensor 2";
            // 
            // finS2Name
            // 
            finS2Name.Appearance.Options.UseTextOptions = true;
            finS2Name.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            finS2Name.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            tableLayoutPanel4.SetColumn(finS2Name, 2);
            finS2Name.Dock = System.Windows.Forms.DockStyle.Fill;
            finS2Name.Location = new System.Drawing.Point(222, 22);
            finS2Name.Name = "finS2Name";
            tableLayoutPanel4.SetRow(finS2Name, 1);
            finS2Name.Size = new System.Drawing.Size(104, 13);
            finS2Name.TabIndex = 7;
            // 
            // finS2HighAlarm
            // 
            finS2HighAlarm.Appearance.Options.UseTextOptions = true;
            finS2HighAlarm.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            finS2HighAlarm.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            tableLayoutPanel4.SetColumn(finS2HighAlarm, 2);
            finS2HighAlarm.Dock = System.Windows.Forms.DockStyle.Fill;
            finS2HighAlarm.Location = new System.Drawing.Point(222, 41);
            finS2HighAlarm.Name = "finS2HighAlarm";
            tableLayoutPanel4.SetRow(finS2HighAlarm, 2);
            finS2HighAlarm.Size = new System.Drawing.Size(104, 13);
            finS2HighAlarm.TabIndex = 8;
            // 
            // finS1LowAlarm
            // 
            finS1LowAlarm.Appearance.Options.UseTextOptions = true;
            finS1LowAlarm.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            finS1LowAlarm.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            tableLayoutPanel4.SetColumn(finS1LowAlarm, 1);
            finS1LowAlarm.Dock = System.Windows.Forms.DockStyle.Fill;
            finS1LowAlarm.Location = new System.Drawing.Point(113, 60);
            finS1LowAlarm.Name = "finS1LowAlarm";
            tableLayoutPanel4.SetRow(finS1LowAlarm, 3);
            finS1LowAlarm.Size = new System.Drawing.Size(104, 13);
            finS1LowAlarm.TabIndex = 9;
            // 
            // finS2LowAlarm
            // 
            finS2LowAlarm.Appearance.Options.UseTextOptions = true;
            finS2LowAlarm.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            finS2LowAlarm.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            tableLayoutPanel4.SetColumn(finS2LowAlarm, 2);
            finS2LowAlarm.Dock = System.Windows.Forms.DockStyle.Fill;
            finS2LowAlarm.Location = new System.Drawing.Point(222, 60);
            finS2LowAlarm.Name = "finS2LowAlarm";
            tableLayoutPanel4.SetRow(finS2LowAlarm, 3);
            finS2LowAlarm.Size = new System.Drawing.Size(104, 13);
            finS2LowAlarm.TabIndex = 10;
            // 
            // wizardPage4
            // 
            wizardPage4.Controls.Add(tableLayoutPanel5);
            wizardPage4.DescriptionText = "Configure device settings.";
            wizardPage4.Name = "wizardPage4";
            wizardPage4.Size = new System.Drawing.Size(598, 325);
            wizardPage4.Text = "Device Settings";
            // 
            // tableLayoutPanel5
            // 
            tableLayoutPanel5.AutoSize = true;
            tableLayoutPanel5.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] { new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 20F), new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F), new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 20F) });
            tableLayoutPanel5.Controls.Add(groupBox2);
            tableLayoutPanel5.Controls.Add(groupBox3);
            tableLayoutPanel5.Controls.Add(groupBox4);
            tableLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel5.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel5.Name = "tableLayoutPanel5";
            tableLayoutPanel5.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] { new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 33F), new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 5F), new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 33F), new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 5F), new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 33F) });
            tableLayoutPanel5.Size = new System.Drawing.Size(598, 325);
            tableLayoutPanel5.TabIndex = 0;
            // 
            // groupBox2
            // 
            groupBox2.AutoSize = true;
            tableLayoutPanel5.SetColumn(groupBox2, 1);
            groupBox2.Controls.Add(tableLayoutPanel1);
            groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            groupBox2.Location = new System.Drawing.Point(23, 3);
            groupBox2.Name = "groupBox2";
            tableLayoutPanel5.SetRow(groupBox2, 0);
            groupBox2.Size = new System.Drawing.Size(552, 99);
            groupBox2.TabIndex = 0;
            groupBox2.Text = "Sensor 1 Settings";
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.AutoSize = true;
            tableLayoutPanel1.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] { new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 20F), new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 30F), new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F) });
            tableLayoutPanel1.Controls.Add(sensor1Low);
            tableLayoutPanel1.Controls.Add(sensor1High);
            tableLayoutPanel1.Controls.Add(sensor1LowSwitch);
            tableLayoutPanel1.Controls.Add(sensor1HighSwitch);
            tableLayoutPanel1.Controls.Add(label1);
            tableLayoutPanel1.Controls.Add(sensor1Name);
            tableLayoutPanel1.Controls.Add(label2);
            tableLayoutPanel1.Controls.Add(label3);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(2, 23);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] { new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 33F), new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 33F), new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 33F) });
            tableLayoutPanel1.Size = new System.Drawing.Size(548, 74);
            tableLayoutPanel1.TabIndex = 1;
            // 
            // sensor1Low
            // 
            tableLayoutPanel1.SetColumn(sensor1Low, 1);
            sensor1Low.Dock = System.Windows.Forms.DockStyle.Fill;
            sensor1Low.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
            sensor1Low.Location = new System.Drawing.Point(113, 53);
            sensor1Low.Name = "sensor1Low";
            sensor1Low.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            sensor1Low.Properties.DisplayFormat.FormatString = "n1";
            sensor1Low.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            sensor1Low.Properties.EditFormat.FormatString = "n1";
            sensor1Low.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            sensor1Low.Properties.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            sensor1Low.Properties.MaskSettings.Set("mask", "n1");
            sensor1Low.Properties.MaxValue = new decimal(new int[] { 100, 0, 0, 0 });
            sensor1Low.Properties.MinValue = new decimal(new int[] { 50, 0, 0, int.MinValue });
            tableLayoutPanel1.SetRow(sensor1Low, 2);
            sensor1Low.Size = new System.Drawing.Size(158, 20);
            sensor1Low.TabIndex = 12;
            // 
            // sensor1High
            // 
            tableLayoutPanel1.SetColumn(sensor1High, 1);
            sensor1High.Dock = System.Windows.Forms.DockStyle.Fill;
            sensor1High.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
            sensor1High.Location = new System.Drawing.Point(113, 28);
            sensor1High.Name = "sensor1High";
            sensor1High.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            sensor1High.Properties.DisplayFormat.FormatString = "n1";
            sensor1High.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            sensor1High.Properties.EditFormat.FormatString = "n1";
            sensor1High.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            sensor1High.Properties.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            sensor1High.Properties.MaskSettings.Set("mask", "n1");
            sensor1High.Properties.MaxValue = new decimal(new int[] { 100, 0, 0, 0 });
            sensor1High.Properties.MinValue = new decimal(new int[] { 50, 0, 0, int.MinValue });
            tableLayoutPanel1.SetRow(sensor1High, 1);
            sensor1High.Size = new System.Drawing.Size(158, 20);
            sensor1High.TabIndex = 11;
            // 
            // sensor1LowSwitch
            // 
            tableLayoutPanel1.SetColumn(sensor1LowSwitch, 2);
            sensor1LowSwitch.Dock = System.Windows.Forms.DockStyle.Fill;
            sensor1LowSwitch.Location = new System.Drawing.Point(277, 53);
            sensor1LowSwitch.Name = "sensor1LowSwitch";
            sensor1LowSwitch.Properties.OffText = "Off";
            sensor1LowSwitch.Properties.OnText = "On";
            tableLayoutPanel1.SetRow(sensor1LowSwitch, 2);
            sensor1LowSwitch.Size = new System.Drawing.Size(268, 18);
            sensor1LowSwitch.TabIndex = 10;
            sensor1LowSwitch.EditValueChanged += sensor1LowSwitch_ValueChanged;
            // 
            // sensor1HighSwitch
            // 
            tableLayoutPanel1.SetColumn(sensor1HighSwitch, 2);
            sensor1HighSwitch.Dock = System.Windows.Forms.DockStyle.Fill;
            sensor1HighSwitch.Location = new System.Drawing.Point(277, 28);
            sensor1HighSwitch.Name = "sensor1HighSwitch";
            sensor1HighSwitch.Properties.OffText = "Off";
            sensor1HighSwitch.Properties.OnText = "On";
            tableLayoutPanel1.SetRow(sensor1HighSwitch, 1);
            sensor1HighSwitch.Size = new System.Drawing.Size(268, 19);
            sensor1HighSwitch.TabIndex = 9;
            sensor1HighSwitch.EditValueChanged += sensor1HighSwitch_ValueChanged;
            // 
            // label1
            // 
            label1.Appearance.Options.UseTextOptions = true;
            label1.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            label1.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            tableLayoutPanel1.SetColumn(label1, 0);
            label1.Dock = System.Windows.Forms.DockStyle.Fill;
            label1.Location = new System.Drawing.Point(3, 3);
            label1.Name = "label1";
            tableLayoutPanel1.SetRow(label1, 0);
            label1.Size = new System.Drawing.Size(104, 19);
            label1.TabIndex = 0;
            label1.Text = "Sensor Name :";
            // 
            // sensor1Name
            // 
            tableLayoutPanel1.SetColumn(sensor1Name, 1);
            sensor1Name.Dock = System.Windows.Forms.DockStyle.Fill;
            sensor1Name.Location = new System.Drawing.Point(113, 3);
            sensor1Name.Name = "sensor1Name";
            sensor1Name.Properties.MaxLength = 12;
            tableLayoutPanel1.SetRow(sensor1Name, 0);
            sensor1Name.Size = new System.Drawing.Size(158, 20);
            sensor1Name.TabIndex = 1;
            sensor1Name.TextChanged += sensor1Name_TextChanged;
            // 
            // label2
            // 
            label2.Appearance.Options.UseTextOptions = true;
            label2.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            label2.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            tableLayoutPanel1.SetColumn(label2, 0);
            label2.Dock = System.Windows.Forms.DockStyle.Fill;
            label2.Location = new System.Drawing.Point(3, 28);
            label2.Name = "label2";
            tableLayoutPanel1.SetRow(label2, 1);
            label2.Size = new System.Drawing.Size(104, 19);
            label2.TabIndex = 4;
            label2.Text = "High Alarm :";
            // 
            // label3
            // 
            label3.Appearance.Options.UseTextOptions = true;
            label3.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            label3.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            tableLayoutPanel1.SetColumn(label3, 0);
            label3.Dock = System.Windows.Forms.DockStyle.Fill;
            label3.Location = new System.Drawing.Point(3, 53);
            label3.Name = "label3";
            tableLayoutPanel1.SetRow(label3, 2);
            label3.Size = new System.Drawing.Size(104, 18);
            label3.TabIndex = 5;
            label3.Text = "Low Alarm :";
            // 
            // groupBox3
            // 
            groupBox3.AutoSize = true;
            tableLayoutPanel5.SetColumn(groupBox3, 1);
            groupBox3.Controls.Add(tableLayoutPanel2);
            groupBox3.Dock = System.Windows.Forms.DockStyle.Fill;
            groupBox3.Location = new System.Drawing.Point(23, 113);
            groupBox3.Name = "groupBox3";
            tableLayoutPanel5.SetRow(groupBox3, 2);
            groupBox3.Size = new System.Drawing.Size(552, 99);
            groupBox3.TabIndex = 1;
            groupBox3.Text = "Sensor 2 Settings";
            // 
            // tableLayoutPanel2
            // 
            tableLayoutPanel2.AutoSize = true;
            tableLayoutPanel2.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] { new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 20F), new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 30F), new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F) });
            tableLayoutPanel2.Controls.Add(sensor2Low);
            tableLayoutPanel2.Controls.Add(sensor2High);
            tableLayoutPanel2.Controls.Add(sensor2LowSwitch);
            tableLayoutPanel2.Controls.Add(sensor2HighSwitch);
            tableLayoutPanel2.Controls.Add(label4);
            tableLayoutPanel2.Controls.Add(sensor2Name);
            tableLayoutPanel2.Controls.Add(label5);
            tableLayoutPanel2.Controls.Add(label6);
            tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel2.Location = new System.Drawing.Point(2, 23);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            tableLayoutPanel2.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] { new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 33F), new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 33F), new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 34F) });
            tableLayoutPanel2.Size = new System.Drawing.Size(548, 74);
            tableLayoutPanel2.TabIndex = 2;
            // 
            // sensor2Low
            // 
            tableLayoutPanel2.SetColumn(sensor2Low, 1);
            sensor2Low.Dock = System.Windows.Forms.DockStyle.Fill;
            sensor2Low.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
            sensor2Low.Location = new System.Drawing.Point(113, 51);
            sensor2Low.Name = "sensor2Low";
            sensor2Low.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            sensor2Low.Properties.DisplayFormat.FormatString = "n1";
            sensor2Low.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            sensor2Low.Properties.EditFormat.FormatString = "n1";
            sensor2Low.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            sensor2Low.Properties.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            sensor2Low.Properties.MaskSettings.Set("mask", "n1");
            sensor2Low.Properties.MaxValue = new decimal(new int[] { 100, 0, 0, 0 });
            sensor2Low.Properties.MinValue = new decimal(new int[] { 50, 0, 0, int.MinValue });
            tableLayoutPanel2.SetRow(sensor2Low, 2);
            sensor2Low.Size = new System.Drawing.Size(158, 20);
            sensor2Low.TabIndex = 13;
            // 
            // sensor2High
            // 
            tableLayoutPanel2.SetColumn(sensor2High, 1);
            sensor2High.Dock = System.Windows.Forms.DockStyle.Fill;
            sensor2High.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
            sensor2High.Location = new System.Drawing.Point(113, 27);
            sensor2High.Name = "sensor2High";
            sensor2High.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            sensor2High.Properties.DisplayFormat.FormatString = "n1";
            sensor2High.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            sensor2High.Properties.EditFormat.FormatString = "n1";
            sensor2High.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            sensor2High.Properties.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            sensor2High.Properties.MaskSettings.Set("mask", "n1");
            sensor2High.Properties.MaxValue = new decimal(new int[] { 100, 0, 0, 0 });
            sensor2High.Properties.MinValue = new decimal(new int[] { 50, 0, 0, int.MinValue });
            tableLayoutPanel2.SetRow(sensor2High, 1);
            sensor2High.Size = new System.Drawing.Size(158, 20);
            sensor2High.TabIndex = 12;
            // 
            // sensor2LowSwitch
            // 
            tableLayoutPanel2.SetColumn(sensor2LowSwitch, 2);
            sensor2LowSwitch.Dock = System.Windows.Forms.DockStyle.Fill;
            sensor2LowSwitch.Location = new System.Drawing.Point(277, 51);
            sensor2LowSwitch.Name = "sensor2LowSwitch";
            sensor2LowSwitch.Properties.OffText = "Off";
            sensor2LowSwitch.Properties.OnText = "On";
            tableLayoutPanel2.SetRow(sensor2LowSwitch, 2);
            sensor2LowSwitch.Size = new System.Drawing.Size(268, 20);
            sensor2LowSwitch.TabIndex = 10;
            sensor2LowSwitch.EditValueChanged += sensor2LowSwitch_ValueChanged;
            // 
            // sensor2HighSwitch
            // 
            tableLayoutPanel2.SetColumn(sensor2HighSwitch, 2);
            sensor2HighSwitch.Dock = System.Windows.Forms.DockStyle.Fill;
            sensor2HighSwitch.Location = new System.Drawing.Point(277, 27);
            sensor2HighSwitch.Name = "sensor2HighSwitch";
            sensor2HighSwitch.Properties.OffText = "Off";
            sensor2HighSwitch.Properties.OnText = "On";
            tableLayoutPanel2.SetRow(sensor2HighSwitch, 1);
            sensor2HighSwitch.Size = new System.Drawing.Size(268, 18);
            sensor2HighSwitch.TabIndex = 9;
            sensor2HighSwitch.EditValueChanged += sensor2HighSwitch_ValueChanged;
            // 
            // label4
            // 
            label4.Appearance.Options.UseTextOptions = true;
            label4.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            label4.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            tableLayoutPanel2.SetColumn(label4, 0);
            label4.Dock = System.Windows.Forms.DockStyle.Fill;
            label4.Location = new System.Drawing.Point(3, 3);
            label4.Name = "label4";
            tableLayoutPanel2.SetRow(label4, 0);
            label4.Size = new System.Drawing.Size(104, 18);
            label4.TabIndex = 0;
            label4.Text = "Sensor Name :";
            // 
            // sensor2Name
            // 
            tableLayoutPanel2.SetColumn(sensor2Name, 1);
            sensor2Name.Dock = System.Windows.Forms.DockStyle.Fill;
            sensor2Name.Location = new System.Drawing.Point(113, 3);
            sensor2Name.Name = "sensor2Name";
            sensor2Name.Properties.MaxLength = 12;
            tableLayoutPanel2.SetRow(sensor2Name, 0);
            sensor2Name.Size = new System.Drawing.Size(158, 20);
            sensor2Name.TabIndex = 1;
            sensor2Name.TextChanged += sensor2Name_TextChanged;
            // 
            // label5
            // 
            label5.Appearance.Options.UseTextOptions = true;
            label5.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            label5.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            tableLayoutPanel2.SetColumn(label5, 0);
            label5.Dock = System.Windows.Forms.DockStyle.Fill;
            label5.Location = new System.Drawing.Point(3, 27);
            label5.Name = "label5";
            tableLayoutPanel2.SetRow(label5, 1);
            label5.Size = new System.Drawing.Size(104, 18);
            label5.TabIndex = 4;
            label5.Text = "High Alarm :";
            // 
            // label6
            // 
            label6.Appearance.Options.UseTextOptions = true;
            label6.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            label6.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            tableLayoutPanel2.SetColumn(label6, 0);
            label6.Dock = System.Windows.Forms.DockStyle.Fill;
            label6.Location = new System.Drawing.Point(3, 51);
            label6.Name = "label6";
            tableLayoutPanel2.SetRow(label6, 2);
            label6.Size = new System.Drawing.Size(104, 20);
            label6.TabIndex = 5;
            label6.Text = "Low Alarm :";
            // 
            // groupBox4
            // 
            groupBox4.AutoSize = true;
            tableLayoutPanel5.SetColumn(groupBox4, 1);
            groupBox4.Controls.Add(tableLayoutPanel6);
            groupBox4.Dock = System.Windows.Forms.DockStyle.Fill;
            groupBox4.Location = new System.Drawing.Point(23, 223);
            groupBox4.Name = "groupBox4";
            tableLayoutPanel5.SetRow(groupBox4, 4);
            groupBox4.Size = new System.Drawing.Size(552, 99);
            groupBox4.TabIndex = 2;
            groupBox4.Text = "Instrument Settings";
            // 
            // tableLayoutPanel6
            // 
            tableLayoutPanel6.AutoSize = true;
            tableLayoutPanel6.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] { new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 20F), new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 30F), new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 15F), new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 35F) });
            tableLayoutPanel6.Controls.Add(emissivityText);
            tableLayoutPanel6.Controls.Add(updateIntervalUpDown);
            tableLayoutPanel6.Controls.Add(sensor2EnabledSwitch);
            tableLayoutPanel6.Controls.Add(label7);
            tableLayoutPanel6.Controls.Add(label15);
            tableLayoutPanel6.Controls.Add(label13);
            tableLayoutPanel6.Controls.Add(resetButton);
            tableLayoutPanel6.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel6.Location = new System.Drawing.Point(2, 23);
            tableLayoutPanel6.Name = "tableLayoutPanel6";
            tableLayoutPanel6.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] { new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 33F), new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 33F), new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 34F) });
            tableLayoutPanel6.Size = new System.Drawing.Size(548, 74);
            tableLayoutPanel6.TabIndex = 2;
            // 
            // emissivityText
            // 
            tableLayoutPanel6.SetColumn(emissivityText, 1);
            emissivityText.Dock = System.Windows.Forms.DockStyle.Fill;
            emissivityText.EditValue = new decimal(new int[] { 95, 0, 0, 131072 });
            emissivityText.Location = new System.Drawing.Point(113, 27);
            emissivityText.Name = "emissivityText";
            emissivityText.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            emissivityText.Properties.DisplayFormat.FormatString = "n2";
            emissivityText.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            emissivityText.Properties.EditFormat.FormatString = "n2";
            emissivityText.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            emissivityText.Properties.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            emissivityText.Properties.MaskSettings.Set("mask", "n2");
            emissivityText.Properties.MaxValue = new decimal(new int[] { 1, 0, 0, 0 });
            tableLayoutPanel6.SetRow(emissivityText, 1);
            emissivityText.Size = new System.Drawing.Size(158, 20);
            emissivityText.TabIndex = 19;
            // 
            // updateIntervalUpDown
            // 
            tableLayoutPanel6.SetColumn(updateIntervalUpDown, 1);
            updateIntervalUpDown.Dock = System.Windows.Forms.DockStyle.Fill;
            updateIntervalUpDown.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
            updateIntervalUpDown.Location = new System.Drawing.Point(113, 3);
            updateIntervalUpDown.Name = "updateIntervalUpDown";
            updateIntervalUpDown.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            updateIntervalUpDown.Properties.DisplayFormat.FormatString = "n0";
            updateIntervalUpDown.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            updateIntervalUpDown.Properties.EditFormat.FormatString = "n0";
            updateIntervalUpDown.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            updateIntervalUpDown.Properties.MaskSettings.Set("mask", "n0");
            updateIntervalUpDown.Properties.MaxValue = new decimal(new int[] { 60, 0, 0, 0 });
            tableLayoutPanel6.SetRow(updateIntervalUpDown, 0);
            updateIntervalUpDown.Size = new System.Drawing.Size(158, 20);
            updateIntervalUpDown.TabIndex = 18;
            // 
            // sensor2EnabledSwitch
            // 
            tableLayoutPanel6.SetColumn(sensor2EnabledSwitch, 1);
            sensor2EnabledSwitch.Dock = System.Windows.Forms.DockStyle.Fill;
            sensor2EnabledSwitch.Location = new System.Drawing.Point(113, 51);
            sensor2EnabledSwitch.Name = "sensor2EnabledSwitch";
            sensor2EnabledSwitch.Properties.OffText = "Off";
            sensor2EnabledSwitch.Properties.OnText = "On";
            tableLayoutPanel6.SetRow(sensor2EnabledSwitch, 2);
            sensor2EnabledSwitch.Size = new System.Drawing.Size(158, 20);
            sensor2EnabledSwitch.TabIndex = 17;
            sensor2EnabledSwitch.EditValueChanged += sensor2EnabledSwitch_ValueChanged;
            // 
            // label7
            // 
            label7.Appearance.Options.UseTextOptions = true;
            label7.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            label7.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            tableLayoutPanel6.SetColumn(label7, 0);
            label7.Dock = System.Windows.Forms.DockStyle.Fill;
            label7.Location = new System.Drawing.Point(3, 51);
            label7.Name = "label7";
            tableLayoutPanel6.SetRow(label7, 2);
            label7.Size = new System.Drawing.Size(104, 20);
            label7.TabIndex = 11;
            label7.Text = "Sensor 2 Enabled :";
            // 
            // label15
            // 
            label15.Appearance.Options.UseTextOptions = true;
            label15.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            label15.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            tableLayoutPanel6.SetColumn(label15, 0);
            label15.Dock = System.Windows.Forms.DockStyle.Fill;
            label15.Location = new System.Drawing.Point(3, 3);
            label15.Name = "label15";
            tableLayoutPanel6.SetRow(label15, 0);
            label15.Size = new System.Drawing.Size(104, 18);
            label15.TabIndex = 5;
            label15.Text = "Update Interval (s) :";
            // 
            // label13
            // 
            label13.Appearance.Options.UseTextOptions = true;
            label13.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            label13.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            tableLayoutPanel6.SetColumn(label13, 0);
            label13.Dock = System.Windows.Forms.DockStyle.Fill;
            label13.Location = new System.Drawing.Point(3, 27);
            label13.Name = "label13";
            tableLayoutPanel6.SetRow(label13, 1);
            label13.Size = new System.Drawing.Size(104, 18);
            label13.TabIndex = 13;
            label13.Text = "Emissivity (IR Only) :";
            // 
            // resetButton
            // 
            tableLayoutPanel6.SetColumn(resetButton, 2);
            resetButton.Dock = System.Windows.Forms.DockStyle.Fill;
            resetButton.Location = new System.Drawing.Point(277, 27);
            resetButton.Margin = new System.Windows.Forms.Padding(3, 3, 0, 0);
            resetButton.Name = "resetButton";
            tableLayoutPanel6.SetRow(resetButton, 1);
            resetButton.Size = new System.Drawing.Size(79, 21);
            resetButton.TabIndex = 15;
            resetButton.Text = "Reset";
            resetButton.Click += resetButton_Click;
            // 
            // wizard1
            // 
            wizard1.Controls.Add(wizardPage4);
            wizard1.Controls.Add(wizardPage3);
            wizard1.Cursor = System.Windows.Forms.Cursors.Default;
            wizard1.Dock = System.Windows.Forms.DockStyle.Fill;
            wizard1.Name = "wizard1";
            wizard1.Pages.AddRange(new DevExpress.XtraWizard.BaseWizardPage[] { wizardPage4, wizardPage3 });
            wizard1.Size = new System.Drawing.Size(630, 468);
            wizard1.FinishClick += wizard1_FinishButtonClickAsync;
            wizard1.NextClick += wizard1_NextButtonClick;
            // 
            // ProbeSettingsForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(630, 468);
            Controls.Add(wizard1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            IconOptions.ShowIcon = false;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ProbeSettingsForm";
            Text = "Instrument Settings";
            wizardPage3.ResumeLayout(false);
            wizardPage3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)tableLayoutPanel3).EndInit();
            tableLayoutPanel3.ResumeLayout(false);
            tableLayoutPanel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)groupBox5).EndInit();
            groupBox5.ResumeLayout(false);
            groupBox5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)tableLayoutPanel7).EndInit();
            tableLayoutPanel7.ResumeLayout(false);
            tableLayoutPanel7.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)groupBox1).EndInit();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)tableLayoutPanel4).EndInit();
            tableLayoutPanel4.ResumeLayout(false);
            tableLayoutPanel4.PerformLayout();
            wizardPage4.ResumeLayout(false);
            wizardPage4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)tableLayoutPanel5).EndInit();
            tableLayoutPanel5.ResumeLayout(false);
            tableLayoutPanel5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)groupBox2).EndInit();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)tableLayoutPanel1).EndInit();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)sensor1Low.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)sensor1High.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)sensor1LowSwitch.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)sensor1HighSwitch.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)sensor1Name.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)groupBox3).EndInit();
            groupBox3.ResumeLayout(false);
            groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)tableLayoutPanel2).EndInit();
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)sensor2Low.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)sensor2High.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)sensor2LowSwitch.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)sensor2HighSwitch.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)sensor2Name.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)groupBox4).EndInit();
            groupBox4.ResumeLayout(false);
            groupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)tableLayoutPanel6).EndInit();
            tableLayoutPanel6.ResumeLayout(false);
            tableLayoutPanel6.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)emissivityText.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)updateIntervalUpDown.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)sensor2EnabledSwitch.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)wizard1).EndInit();
            wizard1.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private DevExpress.Utils.Layout.TablePanel tableLayoutPanel3;
        private DevExpress.XtraEditors.GroupControl groupBox5;
        private DevExpress.Utils.Layout.TablePanel tableLayoutPanel7;
        private DevExpress.XtraEditors.LabelControl label12;
        private DevExpress.XtraEditors.LabelControl intervalText;
        private DevExpress.XtraEditors.GroupControl groupBox1;
        private DevExpress.Utils.Layout.TablePanel tableLayoutPanel4;
        private DevExpress.XtraEditors.LabelControl label8;
        private DevExpress.XtraEditors.LabelControl label9;
        private DevExpress.XtraEditors.LabelControl label10;
        private DevExpress.XtraEditors.LabelControl label11;
        private DevExpress.XtraEditors.LabelControl finS1Name;
        private DevExpress.XtraEditors.LabelControl finS1HighAlarm;
        private DevExpress.XtraEditors.LabelControl label14;
        private DevExpress.XtraEditors.LabelControl finS2Name;
        private DevExpress.XtraEditors.LabelControl finS2HighAlarm;
        private DevExpress.XtraEditors.LabelControl finS1LowAlarm;
        private DevExpress.XtraEditors.LabelControl finS2LowAlarm;
        private DevExpress.Utils.Layout.TablePanel tableLayoutPanel5;
        private DevExpress.XtraEditors.GroupControl groupBox2;
        private DevExpress.Utils.Layout.TablePanel tableLayoutPanel1;
        private DevExpress.XtraEditors.LabelControl label1;
        private DevExpress.XtraEditors.TextEdit sensor1Name;
        private DevExpress.XtraEditors.LabelControl label2;
        private DevExpress.XtraEditors.LabelControl label3;
        private DevExpress.XtraEditors.GroupControl groupBox3;
        private DevExpress.Utils.Layout.TablePanel tableLayoutPanel2;
        private DevExpress.XtraEditors.LabelControl label4;
        private DevExpress.XtraEditors.TextEdit sensor2Name;
        private DevExpress.XtraEditors.LabelControl label5;
        private DevExpress.XtraEditors.LabelControl label6;
        private DevExpress.XtraEditors.GroupControl groupBox4;
        private DevExpress.Utils.Layout.TablePanel tableLayoutPanel6;
        private DevExpress.XtraEditors.LabelControl label15;
        private DevExpress.XtraEditors.LabelControl label7;
        private DevExpress.XtraEditors.LabelControl label13;
        private DevExpress.XtraEditors.SimpleButton resetButton;
        private DevExpress.XtraEditors.LabelControl label16;
        private DevExpress.XtraEditors.LabelControl emLabel;
        private WizardControl wizard1;
        private WizardPage wizardPage3;
        private WizardPage wizardPage4;
        private SpinEdit sensor1Low;
        private SpinEdit sensor1High;
        private ToggleSwitch sensor1LowSwitch;
        private ToggleSwitch sensor1HighSwitch;
        private SpinEdit sensor2Low;
        private SpinEdit sensor2High;
        private ToggleSwitch sensor2LowSwitch;
        private ToggleSwitch sensor2HighSwitch;
        private SpinEdit emissivityText;
        private SpinEdit updateIntervalUpDown;
        private ToggleSwitch sensor2EnabledSwitch;
    }
}
