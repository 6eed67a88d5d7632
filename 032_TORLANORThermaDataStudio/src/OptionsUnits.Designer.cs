namespace TORLANOR.ThermaDataStudio
{
	partial class OptionsUnits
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionsUnits));
			this.lblTimeFormat = new DevExpress.XtraEditors.LabelControl();
			this.lblDateFormat = new DevExpress.XtraEditors.LabelControl();
			this.lblTemperatureUnits = new DevExpress.XtraEditors.LabelControl();
			this.banner = new DevExpress.XtraEditors.LabelControl();
			this.tablePanel1 = new DevExpress.Utils.Layout.TablePanel();
			this.spTimeFormat = new DevExpress.Utils.Layout.StackPanel();
			this.rbTwelveHour = new System.Windows.Forms.RadioButton();
			this.rbTwentyFourHour = new System.Windows.Forms.RadioButton();
			this.spDateFormat = new DevExpress.Utils.Layout.StackPanel();
			this.rbDMY = new System.Windows.Forms.RadioButton();
			this.rbMDY = new System.Windows.Forms.RadioButton();
			this.spDecimalPlaces = new DevExpress.Utils.Layout.StackPanel();
			this.rbNoDP = new System.Windows.Forms.RadioButton();
			this.rbOneDP = new System.Windows.Forms.RadioButton();
			this.rbTwoDP = new System.Windows.Forms.RadioButton();
			this.spTemperatureUnits = new DevExpress.Utils.Layout.StackPanel();
			this.rbCelsius = new System.Windows.Forms.RadioButton();
			this.rbFahrenheit = new System.Windows.Forms.RadioButton();
			this.lblNoOfDecimalPlaces = new DevExpress.XtraEditors.LabelControl();
			((System.ComponentModel.ISupportInitialize)(this.tablePanel1)).BeginInit();
			this.tablePanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.spTimeFormat)).BeginInit();
			this.spTimeFormat.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.spDateFormat)).BeginInit();
			this.spDateFormat.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.spDecimalPlaces)).BeginInit();
			this.spDecimalPlaces.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.spTemperatureUnits)).BeginInit();
			this.spTemperatureUnits.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblTimeFormat
			// 
			this.lblTimeFormat.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblTimeFormat.Appearance.Font")));
			this.lblTimeFormat.Appearance.Options.UseFont = true;
			this.tablePanel1.SetColumn(this.lblTimeFormat, 1);
			this.tablePanel1.SetColumnSpan(this.lblTimeFormat, 4);
			resources.ApplyResources(this.lblTimeFormat, "lblTimeFormat");
			this.lblTimeFormat.Name = "lblTimeFormat";
			this.tablePanel1.SetRow(this.lblTimeFormat, 7);
			// 
			// lblDateFormat
			// 
			this.lblDateFormat.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblDateFormat.Appearance.Font")));
			this.lblDateFormat.Appearance.Options.UseFont = true;
			this.tablePanel1.SetColumn(this.lblDateFormat, 1);
			this.tablePanel1.SetColumnSpan(this.lblDateFormat, 4);
			resources.ApplyResources(this.lblDateFormat, "lblDateFormat");
			this.lblDateFormat.Name = "lblDateFormat";
			this.tablePanel1.SetRow(this.lblDateFormat, 5);
			// 
			// lblTemperatureUnits
			// 
			this.lblTemperatureUnits.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblTemperatureUnits.Appearance.Font")));
			this.lblTemperatureUnits.Appearance.Options.UseFont = true;
			this.tablePanel1.SetColumn(this.lblTemperatureUnits, 1);
			this.tablePanel1.SetColumnSpan(this.lblTemperatureUnits, 4);
			resources.ApplyResources(this.lblTemperatureUnits, "lblTemperatureUnits");
			this.lblTemperatureUnits.Name = "lblTemperatureUnits";
			this.tablePanel1.SetRow(this.lblTemperatureUnits, 1);
			// 
			// banner
			// 
			this.banner.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.banner.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("banner.Appearance.Font")));
			this.banner.Appearance.ForeColor = System.Drawing.Color.SteelBlue;
			this.banner.Appearance.Options.UseBackColor = true;
			this.banner.Appearance.Options.UseFont = true;
			this.banner.Appearance.Options.UseForeColor = true;
			this.tablePanel1.SetColumn(this.banner, 0);
			this.tablePanel1.SetColumnSpan(this.banner, 5);
			resources.ApplyResources(this.banner, "banner");
			this.banner.LineLocation = DevExpress.XtraEditors.LineLocation.Bottom;
			this.banner.LineVisible = true;
			this.banner.Name = "banner";
			this.tablePanel1.SetRow(this.banner, 0);
			// 
			// tablePanel1
			// 
			resources.ApplyResources(this.tablePanel1, "tablePanel1");
			this.tablePanel1.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 12F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 20F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 100F)});
			this.tablePanel1.Controls.Add(this.spTimeFormat);
			this.tablePanel1.Controls.Add(this.spDateFormat);
			this.tablePanel1.Controls.Add(this.spDecimalPlaces);
			this.tablePanel1.Controls.Add(this.spTemperatureUnits);
			this.tablePanel1.Controls.Add(this.banner);
			this.tablePanel1.Controls.Add(this.lblNoOfDecimalPlaces);
			this.tablePanel1.Controls.Add(this.lblTemperatureUnits);
			this.tablePanel1.Controls.Add(this.lblDateFormat);
			this.tablePanel1.Controls.Add(this.lblTimeFormat);
			this.tablePanel1.Name = "tablePanel1";
			this.tablePanel1.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F)});
			// 
			// spTimeFormat
			// 
			resources.ApplyResources(this.spTimeFormat, "spTimeFormat");
			this.tablePanel1.SetColumn(this.spTimeFormat, 2);
			this.spTimeFormat.Controls.Add(this.rbTwelveHour);
			this.spTimeFormat.Controls.Add(this.rbTwentyFourHour);
			this.spTimeFormat.Name = "spTimeFormat";
			this.tablePanel1.SetRow(this.spTimeFormat, 8);
			// 
			// rbTwelveHour
			// 
			resources.ApplyResources(this.rbTwelveHour, "rbTwelveHour");
			this.rbTwelveHour.Name = "rbTwelveHour";
			this.rbTwelveHour.TabStop = true;
			this.rbTwelveHour.UseVisualStyleBackColor = true;
			// 
			// rbTwentyFourHour
			// 
			resources.ApplyResources(this.rbTwentyFourHour, "rbTwentyFourHour");
			this.rbTwentyFourHour.Name = "rbTwentyFourHour";
			this.rbTwentyFourHour.TabStop = true;
			this.rbTwentyFourHour.UseVisualStyleBackColor = true;
			// 
			// spDateFormat
			// 
			resources.ApplyResources(this.spDateFormat, "spDateFormat");
			this.tablePanel1.SetColumn(this.spDateFormat, 2);
			this.spDateFormat.Controls.Add(this.rbDMY);
			this.spDateFormat.Controls.Add(this.rbMDY);
			this.spDateFormat.Name = "spDateFormat";
			this.tablePanel1.SetRow(this.spDateFormat, 6);
			// 
			// rbDMY
			// 
			resources.ApplyResources(this.rbDMY, "rbDMY");
			this.rbDMY.Name = "rbDMY";
			this.rbDMY.TabStop = true;
			this.rbDMY.UseVisualStyleBackColor = true;
			// 
			// rbMDY
			// 
			resources.ApplyResources(this.rbMDY, "rbMDY");
			this.rbMDY.Name = "rbMDY";
			this.rbMDY.TabStop = true;
			this.rbMDY.UseVisualStyleBackColor = true;
			// 
			// spDecimalPlaces
			// 
			resources.ApplyResources(this.spDecimalPlaces, "spDecimalPlaces");
			this.tablePanel1.SetColumn(this.spDecimalPlaces, 2);
			this.spDecimalPlaces.Controls.Add(this.rbNoDP);
			this.spDecimalPlaces.Controls.Add(this.rbOneDP);
			this.spDecimalPlaces.Controls.Add(this.rbTwoDP);
			this.spDecimalPlaces.Name = "spDecimalPlaces";
			this.tablePanel1.SetRow(this.spDecimalPlaces, 4);
			// 
			// rbNoDP
			// 
			resources.ApplyResources(this.rbNoDP, "rbNoDP");
			this.rbNoDP.Name = "rbNoDP";
			this.rbNoDP.TabStop = true;
			this.rbNoDP.UseVisualStyleBackColor = true;
			// 
			// rbOneDP
			// 
			resources.ApplyResources(this.rbOneDP, "rbOneDP");
			this.rbOneDP.Name = "rbOneDP";
			this.rbOneDP.TabStop = true;
			this.rbOneDP.UseVisualStyleBackColor = true;
			// 
			// rbTwoDP
			// 
			resources.ApplyResources(this.rbTwoDP, "rbTwoDP");
			this.rbTwoDP.Name = "rbTwoDP";
			this.rbTwoDP.TabStop = true;
			this.rbTwoDP.UseVisualStyleBackColor = true;
			// 
			// spTemperatureUnits
			// 
			resources.ApplyResources(this.spTemperatureUnits, "spTemperatureUnits");
			this.tablePanel1.SetColumn(this.spTemperatureUnits, 2);
			this.spTemperatureUnits.Controls.Add(this.rbCelsius);
			this.spTemperatureUnits.Controls.Add(this.rbFahrenheit);
			this.spTemperatureUnits.Name = "spTemperatureUnits";
			this.tablePanel1.SetRow(this.spTemperatureUnits, 2);
			// 
			// rbCelsius
			// 
			resources.ApplyResources(this.rbCelsius, "rbCelsius");
			this.rbCelsius.Name = "rbCelsius";
			this.rbCelsius.TabStop = true;
			this.rbCelsius.UseVisualStyleBackColor = true;
			// 
			// rbFahrenheit
			// 
			resources.ApplyResources(this.rbFahrenheit, "rbFahrenheit");
			this.rbFahrenheit.Name = "rbFahrenheit";
			this.rbFahrenheit.TabStop = true;
			this.rbFahrenheit.UseVisualStyleBackColor = true;
			// 
			// lblNoOfDecimalPlaces
			// 
			this.lblNoOfDecimalPlaces.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblNoOfDecimalPlaces.Appearance.Font")));
			this.lblNoOfDecimalPlaces.Appearance.Options.UseFont = true;
			this.tablePanel1.SetColumn(this.lblNoOfDecimalPlaces, 1);
			this.tablePanel1.SetColumnSpan(this.lblNoOfDecimalPlaces, 4);
			resources.ApplyResources(this.lblNoOfDecimalPlaces, "lblNoOfDecimalPlaces");
			this.lblNoOfDecimalPlaces.Name = "lblNoOfDecimalPlaces";
			this.tablePanel1.SetRow(this.lblNoOfDecimalPlaces, 3);
			// 
			// OptionsUnits
			// 
			this.Appearance.BackColor = System.Drawing.Color.White;
			this.Appearance.Options.UseBackColor = true;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.tablePanel1);
			this.Name = "OptionsUnits";
			this.Load += new System.EventHandler(this.Options___Units_Load);
			((System.ComponentModel.ISupportInitialize)(this.tablePanel1)).EndInit();
			this.tablePanel1.ResumeLayout(false);
			this.tablePanel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.spTimeFormat)).EndInit();
			this.spTimeFormat.ResumeLayout(false);
			this.spTimeFormat.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.spDateFormat)).EndInit();
			this.spDateFormat.ResumeLayout(false);
			this.spDateFormat.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.spDecimalPlaces)).EndInit();
			this.spDecimalPlaces.ResumeLayout(false);
			this.spDecimalPlaces.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.spTemperatureUnits)).EndInit();
			this.spTemperatureUnits.ResumeLayout(false);
			this.spTemperatureUnits.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private DevExpress.XtraEditors.LabelControl lblTimeFormat;
		private DevExpress.Utils.Layout.TablePanel tablePanel1;
		private DevExpress.XtraEditors.LabelControl banner;
		private DevExpress.XtraEditors.LabelControl lblTemperatureUnits;
		private DevExpress.XtraEditors.LabelControl lblDateFormat;
		private DevExpress.XtraEditors.LabelControl lblNoOfDecimalPlaces;
		private DevExpress.Utils.Layout.StackPanel spTimeFormat;
		private System.Windows.Forms.RadioButton rbTwelveHour;
		private System.Windows.Forms.RadioButton rbTwentyFourHour;
		private DevExpress.Utils.Layout.StackPanel spDateFormat;
		private System.Windows.Forms.RadioButton rbDMY;
		private System.Windows.Forms.RadioButton rbMDY;
		private DevExpress.Utils.Layout.StackPanel spDecimalPlaces;
		private System.Windows.Forms.RadioButton rbNoDP;
		private System.Windows.Forms.RadioButton rbOneDP;
		private System.Windows.Forms.RadioButton rbTwoDP;
		private DevExpress.Utils.Layout.StackPanel spTemperatureUnits;
		private System.Windows.Forms.RadioButton rbCelsius;
		private System.Windows.Forms.RadioButton rbFahrenheit;
	}
}
