namespace TCLogger
{
    partial class LoggerSettings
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
            this.components = new System.ComponentModel.Container();
            this.SendSettingsButton = new DevExpress.XtraEditors.SimpleButton();
            this.StartStopLoggingButton = new DevExpress.XtraEditors.SimpleButton();
            this.label1 = new DevExpress.XtraEditors.LabelControl();
            this.GetDefaultsButton = new DevExpress.XtraEditors.SimpleButton();
            this.defaultsContextStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.settingUpTCLogger1 = new TCLogger.SettingUpTCLogger();
            this.updateStatus = new System.Windows.Forms.Timer(this.components);
            this.tpMain = new DevExpress.Utils.Layout.TablePanel();
            ((System.ComponentModel.ISupportInitialize)(this.tpMain)).BeginInit();
            this.tpMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // SendSettingsButton
            // 
            this.tpMain.SetColumn(this.SendSettingsButton, 5);
            this.SendSettingsButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SendSettingsButton.Location = new System.Drawing.Point(662, 381);
            this.SendSettingsButton.Name = "SendSettingsButton";
            this.tpMain.SetRow(this.SendSettingsButton, 2);
            this.SendSettingsButton.Size = new System.Drawing.Size(131, 29);
            this.SendSettingsButton.TabIndex = 2;
            this.SendSettingsButton.Text = "Send Settings";
            this.SendSettingsButton.Click += new System.EventHandler(this.SendSettingsButton_Click);
            // 
            // StartStopLoggingButton
            // 
            this.tpMain.SetColumn(this.StartStopLoggingButton, 7);
            this.StartStopLoggingButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.StartStopLoggingButton.Location = new System.Drawing.Point(804, 381);
            this.StartStopLoggingButton.Name = "StartStopLoggingButton";
            this.tpMain.SetRow(this.StartStopLoggingButton, 2);
            this.StartStopLoggingButton.Size = new System.Drawing.Size(131, 29);
            this.StartStopLoggingButton.TabIndex = 3;
            this.StartStopLoggingButton.Text = "Start Logging";
            this.StartStopLoggingButton.Click += new System.EventHandler(this.StartStopLoggingButton_Click);
            // 
            // label1
            // 
            this.label1.Appearance.Options.UseTextOptions = true;
            this.label1.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.label1.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.tpMain.SetColumn(this.label1, 1);
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Location = new System.Drawing.Point(13, 381);
            this.label1.Name = "label1";
            this.tpMain.SetRow(this.label1, 2);
            this.label1.Size = new System.Drawing.Size(496, 29);
            this.label1.TabIndex = 4;
            this.label1.Text = "label1";
            // 
            // GetDefaultsButton
            // 
            this.GetDefaultsButton.Appearance.Options.UseTextOptions = true;
            this.GetDefaultsButton.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.GetDefaultsButton.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.tpMain.SetColumn(this.GetDefaultsButton, 3);
            this.GetDefaultsButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GetDefaultsButton.Location = new System.Drawing.Point(520, 381);
            this.GetDefaultsButton.Name = "GetDefaultsButton";
            this.tpMain.SetRow(this.GetDefaultsButton, 2);
            this.GetDefaultsButton.Size = new System.Drawing.Size(131, 29);
            this.GetDefaultsButton.TabIndex = 5;
            this.GetDefaultsButton.Text = "Get Defaults";
            this.GetDefaultsButton.Click += new System.EventHandler(this.GetDefaultsButton_Click);
            // 
            // defaultsContextStrip
            // 
            this.defaultsContextStrip.Name = "defaultsContextStrip";
            this.defaultsContextStrip.ShowImageMargin = false;
            this.defaultsContextStrip.ShowItemToolTips = false;
            this.defaultsContextStrip.Size = new System.Drawing.Size(36, 4);
            // 
            // settingUpTCLogger1
            // 
            this.settingUpTCLogger1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.settingUpTCLogger1.BatteryLevel = null;
            this.tpMain.SetColumn(this.settingUpTCLogger1, 1);
            this.tpMain.SetColumnSpan(this.settingUpTCLogger1, 7);
            this.settingUpTCLogger1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.settingUpTCLogger1.Location = new System.Drawing.Point(10, 5);
            this.settingUpTCLogger1.Margin = new System.Windows.Forms.Padding(0);
            this.settingUpTCLogger1.Name = "settingUpTCLogger1";
            this.tpMain.SetRow(this.settingUpTCLogger1, 1);
            this.settingUpTCLogger1.Size = new System.Drawing.Size(928, 373);
            this.settingUpTCLogger1.TabIndex = 6;
            // 
            // updateStatus
            // 
            this.updateStatus.Enabled = true;
            this.updateStatus.Interval = 1000;
            this.updateStatus.Tick += new System.EventHandler(this.updateStatus_Tick);
            // 
            // tpMain
            // 
            this.tpMain.AutoSize = true;
            this.tpMain.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 10F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 55F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 5F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 15F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 5F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 15F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 5F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 15F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 10F)});
            this.tpMain.Controls.Add(this.StartStopLoggingButton);
            this.tpMain.Controls.Add(this.SendSettingsButton);
            this.tpMain.Controls.Add(this.settingUpTCLogger1);
            this.tpMain.Controls.Add(this.label1);
            this.tpMain.Controls.Add(this.GetDefaultsButton);
            this.tpMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tpMain.Location = new System.Drawing.Point(0, 0);
            this.tpMain.Name = "tpMain";
            this.tpMain.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 5F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 5F)});
            this.tpMain.Size = new System.Drawing.Size(948, 418);
            this.tpMain.TabIndex = 7;
            // 
            // LoggerSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(948, 418);
            this.Controls.Add(this.tpMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.IconOptions.ShowIcon = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoggerSettings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ThermaData Logger Settings - NO TITLE";
            this.Load += new System.EventHandler(this.LoggerSettings_Load);
            ((System.ComponentModel.ISupportInitialize)(this.tpMain)).EndInit();
            this.tpMain.ResumeLayout(false);
            this.tpMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private SettingUpTCLogger settingUpTCLogger1;
        private DevExpress.XtraEditors.SimpleButton SendSettingsButton;
        private DevExpress.XtraEditors.SimpleButton StartStopLoggingButton;
        private DevExpress.XtraEditors.LabelControl label1;
        private DevExpress.XtraEditors.SimpleButton GetDefaultsButton;
        private System.Windows.Forms.ContextMenuStrip defaultsContextStrip;
        private System.Windows.Forms.Timer updateStatus;
        private DevExpress.Utils.Layout.TablePanel tpMain;
    }
}
