namespace TORLANOR.ThermaDataStudio
{
    partial class Options___AutoUpdate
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Options___AutoUpdate));
            this.tableLayoutPanel7 = new DevExpress.Utils.Layout.TablePanel();
            this.PrivacyButton = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.banner = new DevExpress.XtraEditors.LabelControl();
            this.label1 = new DevExpress.XtraEditors.LabelControl();
            this.chkAutoUpdate = new DevExpress.XtraEditors.CheckEdit();
            this.chkAnalyticsOptIn = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.tableLayoutPanel7)).BeginInit();
            this.tableLayoutPanel7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkAutoUpdate.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkAnalyticsOptIn.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel7
            // 
            this.tableLayoutPanel7.Appearance.BackColor = System.Drawing.Color.White;
            this.tableLayoutPanel7.Appearance.Options.UseBackColor = true;
            this.tableLayoutPanel7.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 12F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 25F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 12F)});
            this.tableLayoutPanel7.Controls.Add(this.PrivacyButton);
            this.tableLayoutPanel7.Controls.Add(this.labelControl1);
            this.tableLayoutPanel7.Controls.Add(this.banner);
            this.tableLayoutPanel7.Controls.Add(this.label1);
            this.tableLayoutPanel7.Controls.Add(this.chkAutoUpdate);
            this.tableLayoutPanel7.Controls.Add(this.chkAnalyticsOptIn);
            this.tableLayoutPanel7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel7.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel7.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel7.Name = "tableLayoutPanel7";
            this.tableLayoutPanel7.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 15F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 10F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 10F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 12F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 53F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 10F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 15F)});
            this.tableLayoutPanel7.Size = new System.Drawing.Size(450, 350);
            this.tableLayoutPanel7.TabIndex = 19;
            // 
            // PrivacyButton
            // 
            this.tableLayoutPanel7.SetColumn(this.PrivacyButton, 1);
            this.tableLayoutPanel7.SetColumnSpan(this.PrivacyButton, 2);
            this.PrivacyButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PrivacyButton.Location = new System.Drawing.Point(15, 307);
            this.PrivacyButton.Name = "PrivacyButton";
            this.tableLayoutPanel7.SetRow(this.PrivacyButton, 5);
            this.PrivacyButton.Size = new System.Drawing.Size(420, 24);
            this.PrivacyButton.TabIndex = 30;
            this.PrivacyButton.Text = "http://vendor.example/privacy";
            this.PrivacyButton.Click += new System.EventHandler(this.PrivacyButton_Click);
            // 
            // labelControl1
            // 
            this.labelControl1.AllowHtmlString = true;
            this.labelControl1.Appearance.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.labelControl1.Appearance.Options.UseFont = true;
            this.labelControl1.Appearance.Options.UseTextOptions = true;
            this.labelControl1.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.labelControl1.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.tableLayoutPanel7.SetColumn(this.labelControl1, 1);
            this.tableLayoutPanel7.SetColumnSpan(this.labelControl1, 2);
            this.labelControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.labelControl1.Location = new System.Drawing.Point(15, 221);
            this.labelControl1.MinimumSize = new System.Drawing.Size(0, 80);
            this.labelControl1.Name = "labelControl1";
            this.tableLayoutPanel7.SetRow(this.labelControl1, 4);
            this.labelControl1.Size = new System.Drawing.Size(420, 80);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = resources.GetString("labelControl1.Text");
            // 
            // banner
            // 
            this.banner.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.banner.Appearance.Font = new System.Drawing.Font("Segoe UI Light", 16F);
            this.banner.Appearance.ForeColor = System.Drawing.Color.SteelBlue;
            this.banner.Appearance.Options.UseBackColor = true;
            this.banner.Appearance.Options.UseFont = true;
            this.banner.Appearance.Options.UseForeColor = true;
            this.tableLayoutPanel7.SetColumn(this.banner, 1);
            this.tableLayoutPanel7.SetColumnSpan(this.banner, 2);
            this.banner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.banner.LineLocation = DevExpress.XtraEditors.LineLocation.Bottom;
            this.banner.LineVisible = true;
            this.banner.Location = new System.Drawing.Point(12, 0);
            this.banner.Margin = new System.Windows.Forms.Padding(0);
            this.banner.Name = "banner";
            this.banner.Padding = new System.Windows.Forms.Padding(0, 10, 0, 15);
            this.tableLayoutPanel7.SetRow(this.banner, 0);
            this.banner.Size = new System.Drawing.Size(426, 46);
            this.banner.TabIndex = 24;
            this.banner.Text = "Privacy";
            // 
            // label1
            // 
            this.label1.Appearance.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label1.Appearance.Options.UseFont = true;
            this.tableLayoutPanel7.SetColumn(this.label1, 1);
            this.tableLayoutPanel7.SetColumnSpan(this.label1, 2);
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Location = new System.Drawing.Point(15, 49);
            this.label1.Name = "label1";
            this.tableLayoutPanel7.SetRow(this.label1, 1);
            this.label1.Size = new System.Drawing.Size(420, 24);
            this.label1.TabIndex = 25;
            this.label1.Text = "How TORLANOR manages your information";
            // 
            // chkAutoUpdate
            // 
            this.chkAutoUpdate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chkAutoUpdate.Location = new System.Drawing.Point(40, 79);
            this.chkAutoUpdate.Name = "chkAutoUpdate";
            this.chkAutoUpdate.Properties.Appearance.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.chkAutoUpdate.Properties.Appearance.Options.UseFont = true;
            this.chkAutoUpdate.Properties.Appearance.Options.UseTextOptions = true;
            this.chkAutoUpdate.Properties.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.chkAutoUpdate.Properties.AppearanceDisabled.Options.UseTextOptions = true;
            this.chkAutoUpdate.Properties.AppearanceDisabled.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.chkAutoUpdate.Properties.AppearanceFocused.Options.UseTextOptions = true;
            this.chkAutoUpdate.Properties.AppearanceFocused.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.chkAutoUpdate.Properties.AppearanceReadOnly.Options.UseTextOptions = true;
            this.chkAutoUpdate.Properties.AppearanceReadOnly.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.chkAutoUpdate.Properties.Caption = "Enables checks for new versions of the software.";
            this.tableLayoutPanel7.SetColumn(this.chkAutoUpdate, 2);
            this.tableLayoutPanel7.SetRow(this.chkAutoUpdate, 2);
            this.chkAutoUpdate.Size = new System.Drawing.Size(395, 24);
            this.chkAutoUpdate.TabIndex = 28;
            // 
            // chkAnalyticsOptIn
            // 
            this.chkAnalyticsOptIn.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chkAnalyticsOptIn.Location = new System.Drawing.Point(40, 109);
            this.chkAnalyticsOptIn.Name = "chkAnalyticsOptIn";
            this.chkAnalyticsOptIn.Properties.Appearance.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.chkAnalyticsOptIn.Properties.Appearance.Options.UseFont = true;
            this.chkAnalyticsOptIn.Properties.Appearance.Options.UseTextOptions = true;
            this.chkAnalyticsOptIn.Properties.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.chkAnalyticsOptIn.Properties.AppearanceDisabled.Options.UseTextOptions = true;
            this.chkAnalyticsOptIn.Properties.AppearanceDisabled.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.chkAnalyticsOptIn.Properties.AppearanceFocused.Options.UseTextOptions = true;
            this.chkAnalyticsOptIn.Properties.AppearanceFocused.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.chkAnalyticsOptIn.Properties.AppearanceReadOnly.Options.UseTextOptions = true;
            this.chkAnalyticsOptIn.Properties.AppearanceReadOnly.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.chkAnalyticsOptIn.Properties.Caption = "Send us information about your use and performance of ThermaData Studio to help i" +
    "mprove your experience.";
            this.tableLayoutPanel7.SetColumn(this.chkAnalyticsOptIn, 2);
            this.tableLayoutPanel7.SetRow(this.chkAnalyticsOptIn, 3);
            this.chkAnalyticsOptIn.Size = new System.Drawing.Size(395, 31);
            this.chkAnalyticsOptIn.TabIndex = 29;
            // 
            // Options___AutoUpdate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.tableLayoutPanel7);
            this.Name = "Options___AutoUpdate";
            this.Size = new System.Drawing.Size(450, 350);
            ((System.ComponentModel.ISupportInitialize)(this.tableLayoutPanel7)).EndInit();
            this.tableLayoutPanel7.ResumeLayout(false);
            this.tableLayoutPanel7.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkAutoUpdate.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkAnalyticsOptIn.Properties)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        private DevExpress.Utils.Layout.TablePanel tableLayoutPanel7;
        private DevExpress.XtraEditors.LabelControl banner;
        private DevExpress.XtraEditors.LabelControl label1;
        private DevExpress.XtraEditors.CheckEdit chkAutoUpdate;
        private DevExpress.XtraEditors.CheckEdit chkAnalyticsOptIn;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.SimpleButton PrivacyButton;
    }
}
