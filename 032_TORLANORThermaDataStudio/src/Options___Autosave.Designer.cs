namespace TORLANOR.ThermaDataStudio
{
    partial class Options___Autosave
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Options___Autosave));
            DevExpress.XtraEditors.Repository.TrackBarLabel trackBarLabel1 = new DevExpress.XtraEditors.Repository.TrackBarLabel();
            DevExpress.XtraEditors.Repository.TrackBarLabel trackBarLabel2 = new DevExpress.XtraEditors.Repository.TrackBarLabel();
            DevExpress.XtraEditors.Repository.TrackBarLabel trackBarLabel3 = new DevExpress.XtraEditors.Repository.TrackBarLabel();
            DevExpress.XtraEditors.Repository.TrackBarLabel trackBarLabel4 = new DevExpress.XtraEditors.Repository.TrackBarLabel();
            DevExpress.XtraEditors.Repository.TrackBarLabel trackBarLabel5 = new DevExpress.XtraEditors.Repository.TrackBarLabel();
            DevExpress.XtraEditors.Repository.TrackBarLabel trackBarLabel6 = new DevExpress.XtraEditors.Repository.TrackBarLabel();
            DevExpress.XtraEditors.Repository.TrackBarLabel trackBarLabel7 = new DevExpress.XtraEditors.Repository.TrackBarLabel();
            DevExpress.XtraEditors.Repository.TrackBarLabel trackBarLabel8 = new DevExpress.XtraEditors.Repository.TrackBarLabel();
            DevExpress.XtraEditors.Repository.TrackBarLabel trackBarLabel9 = new DevExpress.XtraEditors.Repository.TrackBarLabel();
            DevExpress.XtraEditors.Repository.TrackBarLabel trackBarLabel10 = new DevExpress.XtraEditors.Repository.TrackBarLabel();
            DevExpress.XtraEditors.Repository.TrackBarLabel trackBarLabel11 = new DevExpress.XtraEditors.Repository.TrackBarLabel();
            this.banner = new DevExpress.XtraEditors.LabelControl();
            this.autosaveOnOffChechBox = new DevExpress.XtraEditors.CheckEdit();
            this.lblAutoRecoverInterval = new DevExpress.XtraEditors.LabelControl();
            this.tbAutoRecoverInterval = new DevExpress.XtraEditors.TrackBarControl();
            this.tpMain = new DevExpress.Utils.Layout.TablePanel();
            ((System.ComponentModel.ISupportInitialize)(this.tbAutoRecoverInterval)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbAutoRecoverInterval.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tpMain)).BeginInit();
            this.tpMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.autosaveOnOffChechBox.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // banner
            // 
            this.banner.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.banner.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("banner.Appearance.Font")));
            this.banner.Appearance.ForeColor = System.Drawing.Color.SteelBlue;
            this.banner.Appearance.Options.UseBackColor = true;
            this.banner.Appearance.Options.UseFont = true;
            this.banner.Appearance.Options.UseForeColor = true;
            this.tpMain.SetColumn(this.banner, 0);
            resources.ApplyResources(this.banner, "banner");
            this.banner.LineLocation = DevExpress.XtraEditors.LineLocation.Bottom;
            this.banner.LineVisible = true;
            this.banner.Name = "banner";
            this.tpMain.SetRow(this.banner, 0);
            // 
            // autosaveOnOffChechBox
            // 
            this.tpMain.SetColumn(this.autosaveOnOffChechBox, 0);
            resources.ApplyResources(this.autosaveOnOffChechBox, "autosaveOnOffChechBox");
            this.autosaveOnOffChechBox.Name = "autosaveOnOffChechBox";
            // 
            // 
            // 
            this.autosaveOnOffChechBox.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("autosaveOnOffChechBox.Properties.Appearance.Font")));
            this.autosaveOnOffChechBox.Properties.Appearance.Options.UseFont = true;
            this.autosaveOnOffChechBox.Properties.Caption = resources.GetString("autosaveOnOffChechBox.Properties.Caption");
            this.tpMain.SetRow(this.autosaveOnOffChechBox, 1);
            this.autosaveOnOffChechBox.CheckStateChanged += new System.EventHandler(this.autosaveOnOffChechBox_CheckStateChanged);
            // 
            // lblAutoRecoverInterval
            // 
            this.lblAutoRecoverInterval.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblAutoRecoverInterval.Appearance.Font")));
            this.lblAutoRecoverInterval.Appearance.Options.UseFont = true;
            this.tpMain.SetColumn(this.lblAutoRecoverInterval, 0);
            resources.ApplyResources(this.lblAutoRecoverInterval, "lblAutoRecoverInterval");
            this.lblAutoRecoverInterval.Name = "lblAutoRecoverInterval";
            this.tpMain.SetRow(this.lblAutoRecoverInterval, 3);
            // 
            // tbAutoRecoverInterval
            // 
            this.tpMain.SetColumn(this.tbAutoRecoverInterval, 0);
            resources.ApplyResources(this.tbAutoRecoverInterval, "tbAutoRecoverInterval");
            this.tbAutoRecoverInterval.Name = "tbAutoRecoverInterval";
            this.tbAutoRecoverInterval.Properties.LabelAppearance.Options.UseTextOptions = true;
            this.tbAutoRecoverInterval.Properties.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(trackBarLabel1, "trackBarLabel1");
            resources.ApplyResources(trackBarLabel2, "trackBarLabel2");
            trackBarLabel2.Value = 1;
            resources.ApplyResources(trackBarLabel3, "trackBarLabel3");
            trackBarLabel3.Value = 2;
            resources.ApplyResources(trackBarLabel4, "trackBarLabel4");
            trackBarLabel4.Value = 3;
            resources.ApplyResources(trackBarLabel5, "trackBarLabel5");
            trackBarLabel5.Value = 4;
            resources.ApplyResources(trackBarLabel6, "trackBarLabel6");
            trackBarLabel6.Value = 5;
            resources.ApplyResources(trackBarLabel7, "trackBarLabel7");
            trackBarLabel7.Value = 6;
            resources.ApplyResources(trackBarLabel8, "trackBarLabel8");
            trackBarLabel8.Value = 7;
            resources.ApplyResources(trackBarLabel9, "trackBarLabel9");
            trackBarLabel9.Value = 8;
            resources.ApplyResources(trackBarLabel10, "trackBarLabel10");
            trackBarLabel10.Value = 9;
            resources.ApplyResources(trackBarLabel11, "trackBarLabel11");
            trackBarLabel11.Value = 10;
            this.tbAutoRecoverInterval.Properties.Labels.AddRange(new DevExpress.XtraEditors.Repository.TrackBarLabel[] {
            trackBarLabel1,
            trackBarLabel2,
            trackBarLabel3,
            trackBarLabel4,
            trackBarLabel5,
            trackBarLabel6,
            trackBarLabel7,
            trackBarLabel8,
            trackBarLabel9,
            trackBarLabel10,
            trackBarLabel11});
            this.tbAutoRecoverInterval.Properties.ShowLabels = true;
            this.tpMain.SetRow(this.tbAutoRecoverInterval, 4);
            // 
            // tpMain
            // 
            resources.ApplyResources(this.tpMain, "tpMain");
            this.tpMain.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 55F)});
            this.tpMain.Controls.Add(this.tbAutoRecoverInterval);
            this.tpMain.Controls.Add(this.lblAutoRecoverInterval);
            this.tpMain.Controls.Add(this.autosaveOnOffChechBox);
            this.tpMain.Controls.Add(this.banner);
            this.tpMain.Name = "tpMain";
            this.tpMain.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 26F)});
            // 
            // Options___Autosave
            // 
            this.Appearance.BackColor = System.Drawing.Color.White;
            this.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.tpMain);
            this.Name = "Options___Autosave";
            ((System.ComponentModel.ISupportInitialize)(this.tbAutoRecoverInterval.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbAutoRecoverInterval)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tpMain)).EndInit();
            this.tpMain.ResumeLayout(false);
            this.tpMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.autosaveOnOffChechBox.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.CheckEdit autosaveOnOffChechBox;
        private DevExpress.XtraEditors.LabelControl banner;
        private DevExpress.XtraEditors.LabelControl lblAutoRecoverInterval;
        private DevExpress.XtraEditors.TrackBarControl tbAutoRecoverInterval;
        private DevExpress.Utils.Layout.TablePanel tpMain;
    }
}
