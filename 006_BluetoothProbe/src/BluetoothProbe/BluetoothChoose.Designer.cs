namespace BluetoothProbe
{
    public partial class BluetoothChoose
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private DevExpress.XtraEditors.SimpleButton button1;
        private DevExpress.XtraEditors.LabelControl label1;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.Timer checkNamesTimer;
        private DevExpress.XtraEditors.CheckEdit checkBox1;
        private DevExpress.Utils.Layout.TablePanel tablePanel1;

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BluetoothChoose));
            this.label1 = new DevExpress.XtraEditors.LabelControl();
            this.listView1 = new System.Windows.Forms.ListView();
            this.button1 = new DevExpress.XtraEditors.SimpleButton();
            this.checkBox1 = new DevExpress.XtraEditors.CheckEdit();
            this.checkNamesTimer = new System.Windows.Forms.Timer(this.components);
            this.tablePanel1 = new DevExpress.Utils.Layout.TablePanel();
            ((System.ComponentModel.ISupportInitialize)(this.checkBox1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel1)).BeginInit();
            this.tablePanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Appearance.BackColor = System.Drawing.Color.White;
            this.label1.Appearance.ForeColor = System.Drawing.Color.White;
            this.label1.Appearance.Options.UseBackColor = true;
            this.label1.Appearance.Options.UseForeColor = true;
            this.tablePanel1.SetColumn(this.label1, 0);
            this.tablePanel1.SetColumnSpan(this.label1, 2);
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("label1.ImageOptions.Image")));
            this.label1.Location = new System.Drawing.Point(3, 3);
            this.label1.Name = "label1";
            this.tablePanel1.SetRow(this.label1, 0);
            this.label1.Size = new System.Drawing.Size(328, 94);
            this.label1.TabIndex = 1;
            this.label1.ToolTip = "Identifying Bluetooth Devices";
            // 
            // listView1
            // 
            this.tablePanel1.SetColumn(this.listView1, 0);
            this.tablePanel1.SetColumnSpan(this.listView1, 2);
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listView1.HideSelection = false;
            this.listView1.Location = new System.Drawing.Point(3, 103);
            this.listView1.Name = "listView1";
            this.tablePanel1.SetRow(this.listView1, 1);
            this.listView1.Size = new System.Drawing.Size(328, 19);
            this.listView1.TabIndex = 2;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.List;
            this.listView1.Visible = false;
            this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.tablePanel1.SetColumn(this.button1, 1);
            this.button1.Enabled = false;
            this.button1.Location = new System.Drawing.Point(170, 128);
            this.button1.Name = "button1";
            this.tablePanel1.SetRow(this.button1, 2);
            this.button1.Size = new System.Drawing.Size(161, 23);
            this.button1.TabIndex = 0;
            this.button1.Text = "Connect";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // checkBox1
            // 
            this.tablePanel1.SetColumn(this.checkBox1, 0);
            this.checkBox1.Location = new System.Drawing.Point(3, 129);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Properties.Caption = "Reconnect automatically";
            this.tablePanel1.SetRow(this.checkBox1, 2);
            this.checkBox1.Size = new System.Drawing.Size(161, 20);
            this.checkBox1.TabIndex = 1;
            // 
            // checkNamesTimer
            // 
            this.checkNamesTimer.Enabled = true;
            this.checkNamesTimer.Interval = 1000;
            this.checkNamesTimer.Tick += new System.EventHandler(this.checkNamesTimer_Tick);
            // 
            // tablePanel1
            // 
            this.tablePanel1.AutoSize = true;
            this.tablePanel1.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F)});
            this.tablePanel1.Controls.Add(this.button1);
            this.tablePanel1.Controls.Add(this.listView1);
            this.tablePanel1.Controls.Add(this.checkBox1);
            this.tablePanel1.Controls.Add(this.label1);
            this.tablePanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tablePanel1.Location = new System.Drawing.Point(0, 0);
            this.tablePanel1.Name = "tablePanel1";
            this.tablePanel1.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 100F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F)});
            this.tablePanel1.Size = new System.Drawing.Size(334, 171);
            this.tablePanel1.TabIndex = 1;
            // 
            // BluetoothChoose
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(334, 171);
            this.Controls.Add(this.tablePanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.IconOptions.ShowIcon = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BluetoothChoose";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Choose Probe to connect...";
            this.Load += new System.EventHandler(this.BluetoothChoose_Load);
            ((System.ComponentModel.ISupportInitialize)(this.checkBox1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel1)).EndInit();
            this.tablePanel1.ResumeLayout(false);
            this.tablePanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
