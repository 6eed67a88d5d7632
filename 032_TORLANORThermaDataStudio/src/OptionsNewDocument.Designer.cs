using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace TORLANOR.ThermaDataStudio
{
    internal partial class OptionsNewDocument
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(OptionsNewDocument));
            this.banner = new DevExpress.XtraEditors.LabelControl();
            this.lblDescription = new Label();
            this.tablePanel2 = new DevExpress.Utils.Layout.TablePanel();
            this.simpleButton1 = new DevExpress.XtraEditors.SimpleButton();
            this.directoryBox = new DevExpress.XtraEditors.TextEdit();
            this.tablePanel1 = new DevExpress.Utils.Layout.TablePanel();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel2)).BeginInit();
            this.tablePanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.directoryBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel1)).BeginInit();
            this.tablePanel1.SuspendLayout();
            SuspendLayout();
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
            resources.ApplyResources(this.banner, "banner");
            this.banner.LineLocation = DevExpress.XtraEditors.LineLocation.Bottom;
            this.banner.LineVisible = true;
            this.banner.Name = "banner";
            this.tablePanel1.SetRow(this.banner, 0);

            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.tablePanel1.SetColumn(this.lblDescription, 0);
            lblDescription.Name = "lblDescription";
            this.tablePanel1.SetRow(this.lblDescription, 1);

            resources.ApplyResources(this.tablePanel2, "tablePanel2");
            this.tablePanel1.SetColumn(this.tablePanel2, 0);
            this.tablePanel2.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 40F)});
            this.tablePanel2.Controls.Add(this.simpleButton1);
            this.tablePanel2.Controls.Add(this.directoryBox);
            this.tablePanel2.Name = "tablePanel2";
            this.tablePanel1.SetRow(this.tablePanel2, 3);
            this.tablePanel2.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 26F)});
            // 
            // simpleButton1
            // 
            resources.ApplyResources(this.simpleButton1, "simpleButton1");
            this.tablePanel2.SetColumn(this.simpleButton1, 1);
            this.simpleButton1.Name = "simpleButton1";
            this.tablePanel2.SetRow(this.simpleButton1, 0);
            this.simpleButton1.Click += new System.EventHandler(this.simpleButton1_Click);
            // 
            // directoryBox
            // 
            this.tablePanel2.SetColumn(this.directoryBox, 0);
            resources.ApplyResources(this.directoryBox, "directoryBox");
            this.directoryBox.Name = "directoryBox";
            this.directoryBox.Properties.ReadOnly = true;
            this.tablePanel2.SetRow(this.directoryBox, 0);
            this.directoryBox.Click += new System.EventHandler(this.directoryBox_Click);
            // 
            // tablePanel1
            // 
            resources.ApplyResources(this.tablePanel1, "tablePanel1");
            this.tablePanel1.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 100F)});
            this.tablePanel1.Controls.Add(this.tablePanel2);
            this.tablePanel1.Controls.Add(this.lblDescription);
            this.tablePanel1.Controls.Add(this.banner);
            this.tablePanel1.Name = "tablePanel1";
            this.tablePanel1.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 30F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 10F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F)});
            // 
            // OptionsNewDocument
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.tablePanel1);
            this.Name = "OptionsNewDocument";
            this.Load += new System.EventHandler(this.Options___Units_Load);
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel2)).EndInit();
            this.tablePanel2.ResumeLayout(false);
            this.tablePanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.directoryBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel1)).EndInit();
            this.tablePanel1.ResumeLayout(false);
            this.tablePanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.LabelControl banner;
        private DevExpress.Utils.Layout.TablePanel tablePanel1;
        private DevExpress.Utils.Layout.TablePanel tablePanel2;
        private DevExpress.XtraEditors.TextEdit directoryBox;
        private Label lblDescription;
        private DevExpress.XtraEditors.SimpleButton simpleButton1;
    }
}
