namespace TORLANOR.ThermaDataLite
{
    partial class SettingsDialog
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
            this.tableLayoutPanel1 = new DevExpress.Utils.Layout.TablePanel();
            this.okButton = new DevExpress.XtraEditors.SimpleButton();
            this.configureInstrumentUserControl1 = new TORLANOR.ThermaDataLite.ConfigureInstrumentUserControl();
            this.GetDefaults = new DevExpress.XtraEditors.ComboBoxEdit();
            ((System.ComponentModel.ISupportInitialize)(this.tableLayoutPanel1)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GetDefaults.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 80F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 20F)});
            this.tableLayoutPanel1.Controls.Add(this.GetDefaults);
            this.tableLayoutPanel1.Controls.Add(this.okButton);
            this.tableLayoutPanel1.Controls.Add(this.configureInstrumentUserControl1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 30F)});
            this.tableLayoutPanel1.Size = new System.Drawing.Size(748, 418);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // okButton
            // 
            this.tableLayoutPanel1.SetColumn(this.okButton, 1);
            this.okButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.okButton.Location = new System.Drawing.Point(601, 391);
            this.okButton.Name = "okButton";
            this.tableLayoutPanel1.SetRow(this.okButton, 1);
            this.okButton.Size = new System.Drawing.Size(144, 24);
            this.okButton.TabIndex = 0;
            this.okButton.Text = "Send Settings";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // configureInstrumentUserControl1
            // 
            this.configureInstrumentUserControl1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.SetColumn(this.configureInstrumentUserControl1, 0);
            this.tableLayoutPanel1.SetColumnSpan(this.configureInstrumentUserControl1, 2);
            this.configureInstrumentUserControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.configureInstrumentUserControl1.Location = new System.Drawing.Point(5, 5);
            this.configureInstrumentUserControl1.Margin = new System.Windows.Forms.Padding(5);
            this.configureInstrumentUserControl1.MinimumSize = new System.Drawing.Size(730, 420);
            this.configureInstrumentUserControl1.Name = "configureInstrumentUserControl1";
            this.tableLayoutPanel1.SetRow(this.configureInstrumentUserControl1, 0);
            this.configureInstrumentUserControl1.Size = new System.Drawing.Size(738, 420);
            this.configureInstrumentUserControl1.TabIndex = 2;
            // 
            // GetDefaults
            // 
            this.tableLayoutPanel1.SetColumn(this.GetDefaults, 0);
            this.GetDefaults.Dock = System.Windows.Forms.DockStyle.Right;
            this.GetDefaults.Location = new System.Drawing.Point(474, 391);
            this.GetDefaults.Name = "GetDefaults";
            this.GetDefaults.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.GetDefaults.Properties.Items.AddRange(new object[] {
            "Get Defaults"});
            this.tableLayoutPanel1.SetRow(this.GetDefaults, 1);
            this.GetDefaults.Size = new System.Drawing.Size(121, 20);
            this.GetDefaults.TabIndex = 3;
            this.GetDefaults.SelectedValueChanged += new System.EventHandler(this.GetDefaults_SelectedValueChanged);
            // 
            // SettingsDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(748, 418);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.IconOptions.ShowIcon = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Logger Settings";
            ((System.ComponentModel.ISupportInitialize)(this.tableLayoutPanel1)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.GetDefaults.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.Utils.Layout.TablePanel tableLayoutPanel1;
        private DevExpress.XtraEditors.SimpleButton okButton;
        private ConfigureInstrumentUserControl configureInstrumentUserControl1;
        private DevExpress.XtraEditors.ComboBoxEdit GetDefaults;
    }
}
