namespace TORLANOR.BluetoothLE.Forms
{
    partial class DeviceConnection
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
            this.button1 = new DevExpress.XtraEditors.SimpleButton();
            this.deviceListBox = new System.Windows.Forms.CheckedListBox();
            this.tableLayoutPanel1 = new DevExpress.Utils.Layout.TablePanel();
            ((System.ComponentModel.ISupportInitialize)(this.tableLayoutPanel1)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.tableLayoutPanel1.SetColumn(this.button1, 1);
            this.button1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.button1.Location = new System.Drawing.Point(374, 253);
            this.button1.Name = "button1";
            this.tableLayoutPanel1.SetRow(this.button1, 1);
            this.button1.Size = new System.Drawing.Size(87, 24);
            this.button1.TabIndex = 1;
            this.button1.Text = "Connect";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // deviceListBox
            // 
            this.deviceListBox.CheckOnClick = true;
            this.tableLayoutPanel1.SetColumn(this.deviceListBox, 0);
            this.tableLayoutPanel1.SetColumnSpan(this.deviceListBox, 2);
            this.deviceListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.deviceListBox.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.deviceListBox.FormattingEnabled = true;
            this.deviceListBox.Location = new System.Drawing.Point(3, 3);
            this.deviceListBox.Name = "deviceListBox";
            this.tableLayoutPanel1.SetRow(this.deviceListBox, 0);
            this.deviceListBox.Size = new System.Drawing.Size(458, 244);
            this.deviceListBox.TabIndex = 2;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 93F)});
            this.tableLayoutPanel1.Controls.Add(this.button1);
            this.tableLayoutPanel1.Controls.Add(this.deviceListBox);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 30F)});
            this.tableLayoutPanel1.Size = new System.Drawing.Size(464, 280);
            this.tableLayoutPanel1.TabIndex = 3;
            // 
            // DeviceConnection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(464, 280);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DeviceConnection";
            this.ShowIcon = false;
            this.Text = "Select devices to connect to";
            ((System.ComponentModel.ISupportInitialize)(this.tableLayoutPanel1)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.CheckedListBox deviceListBox;
        private DevExpress.XtraEditors.SimpleButton button1;
        private DevExpress.Utils.Layout.TablePanel tableLayoutPanel1;
    }
}
