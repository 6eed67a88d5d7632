// </auto-generated>
namespace TORLANOR.StainlessSteelPro
{
    partial class ChooseNewDefaultName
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
            this.tableLayoutPanel1 = new DevExpress.Utils.Layout.TablePanel();
            this.CreateNewDefaultButton = new DevExpress.XtraEditors.SimpleButton();
            this.newDefaultName = new DevExpress.XtraEditors.TextEdit();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.tableLayoutPanel1)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.newDefaultName.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 84F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 16F)});
            this.tableLayoutPanel1.Controls.Add(this.CreateNewDefaultButton);
            this.tableLayoutPanel1.Controls.Add(this.newDefaultName);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(6, 6);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F)});
            this.tableLayoutPanel1.Size = new System.Drawing.Size(396, 26);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // CreateNewDefaultButton
            // 
            this.tableLayoutPanel1.SetColumn(this.CreateNewDefaultButton, 1);
            this.CreateNewDefaultButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CreateNewDefaultButton.Enabled = false;
            this.CreateNewDefaultButton.Location = new System.Drawing.Point(333, 0);
            this.CreateNewDefaultButton.Margin = new System.Windows.Forms.Padding(0);
            this.CreateNewDefaultButton.Name = "CreateNewDefaultButton";
            this.tableLayoutPanel1.SetRow(this.CreateNewDefaultButton, 0);
            this.CreateNewDefaultButton.Size = new System.Drawing.Size(63, 26);
            this.CreateNewDefaultButton.TabIndex = 0;
            this.CreateNewDefaultButton.Text = "Create";
            this.CreateNewDefaultButton.Click += new System.EventHandler(this.CreateNewDefaultButton_Click);
            // 
            // newDefaultName
            // 
            this.tableLayoutPanel1.SetColumn(this.newDefaultName, 0);
            this.newDefaultName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.newDefaultName.Location = new System.Drawing.Point(3, 3);
            this.newDefaultName.Name = "newDefaultName";
            this.newDefaultName.Properties.MaxLength = 32;
            this.tableLayoutPanel1.SetRow(this.newDefaultName, 0);
            this.newDefaultName.Size = new System.Drawing.Size(327, 20);
            this.newDefaultName.TabIndex = 1;
            this.newDefaultName.TextChanged += new System.EventHandler(this.newDefaultName_TextChanged);
            // 
            // ChooseNewDefaultName
            // 
            this.AcceptButton = this.CreateNewDefaultButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(408, 38);
            this.Controls.Add(this.tableLayoutPanel1);
            this.IconOptions.ShowIcon = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChooseNewDefaultName";
            this.Padding = new System.Windows.Forms.Padding(6);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Enter New Default Name";
            ((System.ComponentModel.ISupportInitialize)(this.tableLayoutPanel1)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.newDefaultName.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.Utils.Layout.TablePanel tableLayoutPanel1;
        private DevExpress.XtraEditors.SimpleButton CreateNewDefaultButton;
        private DevExpress.XtraEditors.TextEdit newDefaultName;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
