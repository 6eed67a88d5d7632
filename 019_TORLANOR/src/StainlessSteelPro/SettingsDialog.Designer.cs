namespace TORLANOR.StainlessSteelPro
{
	internal partial class SettingsDialog
	{
		private System.ComponentModel.IContainer components = null;

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.tableLayoutPanel1 = new DevExpress.Utils.Layout.TablePanel();
			this.GetDefaults = new DevExpress.XtraEditors.ComboBoxEdit();
			this.StartStopButton = new DevExpress.XtraEditors.SimpleButton();
			this.okButton = new DevExpress.XtraEditors.SimpleButton();
			this.configureInstrumentUserControl1 = new ConfigureInstrumentUserControl();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.label1 = new DevExpress.XtraEditors.LabelControl();
			this.statusInformationWindow = new DevExpress.XtraEditors.LabelControl();
			this.GetStatusTimer = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.tableLayoutPanel1)).BeginInit();
			this.tableLayoutPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.GetDefaults.Properties)).BeginInit();
			this.flowLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
				new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F),
				new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 2F),
				new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 150F),
				new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 100F),
				new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 100F)});
			this.tableLayoutPanel1.Controls.Add(this.GetDefaults);
			this.tableLayoutPanel1.Controls.Add(this.StartStopButton);
			this.tableLayoutPanel1.Controls.Add(this.okButton);
			this.tableLayoutPanel1.Controls.Add(this.configureInstrumentUserControl1);
			this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
			this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(6);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
				new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F),
				new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 35F)});
			this.tableLayoutPanel1.Size = new System.Drawing.Size(742, 412);
			this.tableLayoutPanel1.TabIndex = 0;
			// 
			// GetDefaults
			// 
			this.tableLayoutPanel1.SetColumn(this.GetDefaults, 2);
			this.GetDefaults.Location = new System.Drawing.Point(395, 384);
			this.GetDefaults.Name = "GetDefaults";
			this.GetDefaults.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.GetDefaults.Properties.Items.AddRange(new object[] {
				"Get Defaults"});
			this.tableLayoutPanel1.SetRow(this.GetDefaults, 1);
			this.GetDefaults.Size = new System.Drawing.Size(144, 20);
			this.GetDefaults.TabIndex = 1;
			this.GetDefaults.SelectedValueChanged += new System.EventHandler(this.GetDefaults_SelectedValueChanged);
			// 
			// StartStopButton
			// 
			this.StartStopButton.AutoWidthInLayoutControl = true;
			this.tableLayoutPanel1.SetColumn(this.StartStopButton, 4);
			this.StartStopButton.Location = new System.Drawing.Point(645, 383);
			this.StartStopButton.Name = "StartStopButton";
			this.tableLayoutPanel1.SetRow(this.StartStopButton, 1);
			this.StartStopButton.Size = new System.Drawing.Size(94, 22);
			this.StartStopButton.TabIndex = 4;
			this.StartStopButton.Text = "Start";
			this.StartStopButton.Click += new System.EventHandler(this.StartStopButton_Click);
			// 
			// okButton
			// 
			this.okButton.AutoWidthInLayoutControl = true;
			this.tableLayoutPanel1.SetColumn(this.okButton, 3);
			this.okButton.Location = new System.Drawing.Point(545, 383);
			this.okButton.Name = "okButton";
			this.tableLayoutPanel1.SetRow(this.okButton, 1);
			this.okButton.Size = new System.Drawing.Size(94, 22);
			this.okButton.TabIndex = 0;
			this.okButton.Text = "Send Settings";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// configureInstrumentUserControl1
			// 
			this.configureInstrumentUserControl1.AutoSize = true;
			this.configureInstrumentUserControl1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.configureInstrumentUserControl1.BackColor = System.Drawing.Color.Transparent;
			this.tableLayoutPanel1.SetColumn(this.configureInstrumentUserControl1, 0);
			this.tableLayoutPanel1.SetColumnSpan(this.configureInstrumentUserControl1, 5);
			this.configureInstrumentUserControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.configureInstrumentUserControl1.Location = new System.Drawing.Point(6, 6);
			this.configureInstrumentUserControl1.Margin = new System.Windows.Forms.Padding(6);
			this.configureInstrumentUserControl1.MinimumSize = new System.Drawing.Size(730, 420);
			this.configureInstrumentUserControl1.Name = "configureInstrumentUserControl1";
			this.tableLayoutPanel1.SetRow(this.configureInstrumentUserControl1, 0);
			this.configureInstrumentUserControl1.Size = new System.Drawing.Size(730, 420);
			this.configureInstrumentUserControl1.StartTimePickerMaxDate = new System.DateTime(9999, 12, 31, 23, 59, 59, 999);
			this.configureInstrumentUserControl1.StartTimePickerMinDate = new System.DateTime(1753, 1, 1, 0, 0, 0, 0);
			this.configureInstrumentUserControl1.StartTimePickerValue = new System.DateTime(2020, 9, 24, 8, 48, 2, 522);
			this.configureInstrumentUserControl1.StopTimePickerMaxDate = new System.DateTime(9999, 12, 31, 23, 59, 59, 999);
			this.configureInstrumentUserControl1.StopTimePickerMinDate = new System.DateTime(1753, 1, 1, 0, 0, 0, 0);
			this.configureInstrumentUserControl1.StopTimePickerValue = new System.DateTime(2020, 9, 24, 8, 50, 44, 112);
			this.configureInstrumentUserControl1.TabIndex = 2;
			this.configureInstrumentUserControl1.UpdateStatusChanged += new System.EventHandler(this.ConfigureInstrumentUserControl1_UpdateStatusChanged);
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.AutoSize = true;
			this.tableLayoutPanel1.SetColumn(this.flowLayoutPanel1, 0);
			this.flowLayoutPanel1.Controls.Add(this.label1);
			this.flowLayoutPanel1.Controls.Add(this.statusInformationWindow);
			this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 380);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.tableLayoutPanel1.SetRow(this.flowLayoutPanel1, 1);
			this.flowLayoutPanel1.Size = new System.Drawing.Size(384, 29);
			this.flowLayoutPanel1.TabIndex = 5;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(3, 0);
			this.label1.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(46, 26);
			this.label1.TabIndex = 7;
			this.label1.Text = "Contains:\r\nStatus:";
			// 
			// statusInformationWindow
			// 
			this.statusInformationWindow.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.statusInformationWindow.Appearance.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.statusInformationWindow.Appearance.Options.UseFont = true;
			this.statusInformationWindow.Appearance.Options.UseTextOptions = true;
			this.statusInformationWindow.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			this.statusInformationWindow.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
			this.statusInformationWindow.Location = new System.Drawing.Point(55, 6);
			this.statusInformationWindow.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
			this.statusInformationWindow.Name = "statusInformationWindow";
			this.statusInformationWindow.Size = new System.Drawing.Size(0, 13);
			this.statusInformationWindow.TabIndex = 6;
			// 
			// GetStatusTimer
			// 
			this.GetStatusTimer.Enabled = true;
			this.GetStatusTimer.Interval = 1000;
			this.GetStatusTimer.Tick += new System.EventHandler(this.GetStatusTimer_Tick);
			// 
			// SettingsDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(748, 418);
			this.Controls.Add(this.tableLayoutPanel1);
			this.IconOptions.ShowIcon = false;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SettingsDialog";
			this.Padding = new System.Windows.Forms.Padding(3);
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Logger Settings";
			this.Load += new System.EventHandler(this.SettingsDialog_Load);
			((System.ComponentModel.ISupportInitialize)(this.tableLayoutPanel1)).EndInit();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.GetDefaults.Properties)).EndInit();
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
		}

		private DevExpress.Utils.Layout.TablePanel tableLayoutPanel1;
		private DevExpress.XtraEditors.SimpleButton okButton;
		private ConfigureInstrumentUserControl configureInstrumentUserControl1;
		private DevExpress.XtraEditors.SimpleButton StartStopButton;
		private System.Windows.Forms.Timer GetStatusTimer;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		private DevExpress.XtraEditors.LabelControl label1;
		private DevExpress.XtraEditors.LabelControl statusInformationWindow;
		private DevExpress.XtraEditors.ComboBoxEdit GetDefaults;
	}
}
