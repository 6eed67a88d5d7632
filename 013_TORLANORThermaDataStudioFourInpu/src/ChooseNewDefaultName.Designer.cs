using DevExpress.XtraEditors;
using System.Windows.Forms;

namespace TORLANOR.ThermaDataStudio.FourInputLogger {
	partial class ChooseNewDefaultName {
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			components = new System.ComponentModel.Container();
			tableLayoutPanel1 = new TableLayoutPanel();
			CreateNewDefaultButton = new Button();
			newDefaultName = new TextBox();
			toolTip1 = new ToolTip(components);
			tableLayoutPanel1.SuspendLayout();
			SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			tableLayoutPanel1.ColumnCount = 2;
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 83.875F));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.125F));
			tableLayoutPanel1.Controls.Add(CreateNewDefaultButton, 1, 0);
			tableLayoutPanel1.Controls.Add(newDefaultName, 0, 0);
			tableLayoutPanel1.Dock = DockStyle.Fill;
			tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			tableLayoutPanel1.Margin = new Padding(0);
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			tableLayoutPanel1.RowCount = 1;
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
			tableLayoutPanel1.Size = new System.Drawing.Size(396, 25);
			tableLayoutPanel1.TabIndex = 0;
			// 
			// CreateNewDefaultButton
			// 
			CreateNewDefaultButton.Dock = DockStyle.Fill;
			CreateNewDefaultButton.Enabled = false;
			CreateNewDefaultButton.Location = new System.Drawing.Point(332, 0);
			CreateNewDefaultButton.Margin = new Padding(0);
			CreateNewDefaultButton.Name = "CreateNewDefaultButton";
			CreateNewDefaultButton.Size = new System.Drawing.Size(64, 25);
			CreateNewDefaultButton.TabIndex = 0;
			CreateNewDefaultButton.Text = "Create";
			CreateNewDefaultButton.UseVisualStyleBackColor = true;
			CreateNewDefaultButton.Click += CreateNewDefaultButton_Click;
			// 
			// newDefaultName
			// 
			newDefaultName.Dock = DockStyle.Fill;
			newDefaultName.Location = new System.Drawing.Point(3, 3);
			newDefaultName.MaxLength = 32;
			newDefaultName.Name = "newDefaultName";
			newDefaultName.Size = new System.Drawing.Size(326, 20);
			newDefaultName.TabIndex = 1;
			newDefaultName.TextChanged += newDefaultName_TextChanged;
			// 
			// ChooseNewDefaultName
			// 
			AcceptButton = CreateNewDefaultButton;
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(396, 25);
			Controls.Add(tableLayoutPanel1);
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "ChooseNewDefaultName";
			ShowIcon = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Enter New Default Name";
			tableLayoutPanel1.ResumeLayout(false);
			tableLayoutPanel1.PerformLayout();
			ResumeLayout(false);
		}

		#endregion

		private TableLayoutPanel tableLayoutPanel1;
		private Button CreateNewDefaultButton;
		private TextBox newDefaultName;
		private ToolTip toolTip1;
	}
}
