using System.ComponentModel;
using System.Windows.Forms;

namespace TORLANOR.ThermaDataStudio
{
    partial class Options___Resources
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Options___Resources));
            this.tableLayoutPanel7 = new DevExpress.Utils.Layout.TablePanel();
            this.banner = new DevExpress.XtraEditors.LabelControl();
            this.chkUpdates = new DevExpress.XtraEditors.SimpleButton();
            this.ContactUs = new DevExpress.XtraEditors.SimpleButton();
            this.About = new DevExpress.XtraEditors.SimpleButton();
            this.chkUpdateLabel = new DevExpress.XtraEditors.LabelControl();
            this.ContactUsLbl = new DevExpress.XtraEditors.LabelControl();
            this.Aboutlbl = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.tableLayoutPanel7)).BeginInit();
            this.tableLayoutPanel7.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel7
            // 
            this.tableLayoutPanel7.Appearance.BackColor = System.Drawing.Color.White;
            this.tableLayoutPanel7.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this.tableLayoutPanel7, "tableLayoutPanel7");
            this.tableLayoutPanel7.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
        new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F),
        new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F)});
            this.tableLayoutPanel7.Controls.Add(this.banner);
            this.tableLayoutPanel7.Controls.Add(this.chkUpdates);
            this.tableLayoutPanel7.Controls.Add(this.ContactUs);
            this.tableLayoutPanel7.Controls.Add(this.About);
            this.tableLayoutPanel7.Controls.Add(this.chkUpdateLabel);
            this.tableLayoutPanel7.Controls.Add(this.ContactUsLbl);
            this.tableLayoutPanel7.Controls.Add(this.Aboutlbl);
            this.tableLayoutPanel7.Name = "tableLayoutPanel7";
            this.tableLayoutPanel7.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
        new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 25F),
        new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 25F),
        new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 25F),
        new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 25F),
        new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F)});
            // 
            // banner
            // 
            this.banner.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.banner.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("banner.Appearance.Font")));
            this.banner.Appearance.ForeColor = System.Drawing.Color.SteelBlue;
            this.banner.Appearance.Options.UseBackColor = true;
            this.banner.Appearance.Options.UseFont = true;
            this.banner.Appearance.Options.UseForeColor = true;
            this.tableLayoutPanel7.SetColumn(this.banner, 0);
            this.tableLayoutPanel7.SetColumnSpan(this.banner, 2);
            resources.ApplyResources(this.banner, "banner");
            this.banner.LineLocation = DevExpress.XtraEditors.LineLocation.Bottom;
            this.banner.LineVisible = true;
            this.banner.Name = "banner";
            this.tableLayoutPanel7.SetRow(this.banner, 0);
            // 
            // chkUpdates
            // 
            resources.ApplyResources(this.chkUpdates, "chkUpdates");
            this.tableLayoutPanel7.SetColumn(this.chkUpdates, 1);
            this.chkUpdates.Name = "chkUpdates";
            this.tableLayoutPanel7.SetRow(this.chkUpdates, 1);
            this.chkUpdates.Click += new System.EventHandler(this.chkUpdates_Click);
            // 
            // ContactUs
            // 
            resources.ApplyResources(this.ContactUs, "ContactUs");
            this.tableLayoutPanel7.SetColumn(this.ContactUs, 1);
            this.ContactUs.Name = "ContactUs";
            this.tableLayoutPanel7.SetRow(this.ContactUs, 2);
            this.ContactUs.Click += new System.EventHandler(this.ContactUs_Click);
            // 
            // About
            // 
            resources.ApplyResources(this.About, "About");
            this.tableLayoutPanel7.SetColumn(this.About, 1);
            this.About.Name = "About";
            this.tableLayoutPanel7.SetRow(this.About, 3);
            this.About.Click += new System.EventHandler(this.About_Click);
            // 
            // chkUpdateLabel
            // 
            this.chkUpdateLabel.AllowHtmlString = true;
            this.chkUpdateLabel.Appearance.Options.UseTextOptions = true;
            this.chkUpdateLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            this.tableLayoutPanel7.SetColumn(this.chkUpdateLabel, 0);
            resources.ApplyResources(this.chkUpdateLabel, "chkUpdateLabel");
            this.chkUpdateLabel.Name = "chkUpdateLabel";
            this.tableLayoutPanel7.SetRow(this.chkUpdateLabel, 1);
            // 
            // ContactUsLbl
            // 
            this.ContactUsLbl.AllowHtmlString = true;
            this.ContactUsLbl.Appearance.Options.UseTextOptions = true;
            this.ContactUsLbl.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            this.tableLayoutPanel7.SetColumn(this.ContactUsLbl, 0);
            resources.ApplyResources(this.ContactUsLbl, "ContactUsLbl");
            this.ContactUsLbl.Name = "ContactUsLbl";
            this.tableLayoutPanel7.SetRow(this.ContactUsLbl, 2);
            // 
            // Aboutlbl
            // 
            this.Aboutlbl.AllowHtmlString = true;
            this.Aboutlbl.Appearance.Options.UseTextOptions = true;
            this.Aboutlbl.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            this.tableLayoutPanel7.SetColumn(this.Aboutlbl, 0);
            resources.ApplyResources(this.Aboutlbl, "Aboutlbl");
            this.Aboutlbl.Name = "Aboutlbl";
            this.tableLayoutPanel7.SetRow(this.Aboutlbl, 3);
            // 
            // Options___Resources
            // 
            this.Appearance.BackColor = System.Drawing.Color.White;
            this.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.tableLayoutPanel7);
            this.Name = "Options___Resources";
            this.Load += new System.EventHandler(this.Options___Resources_Load);
            ((System.ComponentModel.ISupportInitialize)(this.tableLayoutPanel7)).EndInit();
            this.tableLayoutPanel7.ResumeLayout(false);
            this.tableLayoutPanel7.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private DevExpress.XtraEditors.LabelControl banner;
        private DevExpress.Utils.Layout.TablePanel tableLayoutPanel7;
        private DevExpress.XtraEditors.SimpleButton chkUpdates;
        private DevExpress.XtraEditors.SimpleButton ContactUs;
        private DevExpress.XtraEditors.SimpleButton About;
        private DevExpress.XtraEditors.LabelControl chkUpdateLabel;
        private DevExpress.XtraEditors.LabelControl ContactUsLbl;
        private DevExpress.XtraEditors.LabelControl Aboutlbl;
    }
}
