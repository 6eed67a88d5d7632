/*
 * Shows a fixed-size dialog with the filename passed to the constructor and three buttons, and
 * reports the user's choice to the caller. Each button's click handler sets a different
 * DialogResult: OK, Retry or Ignore. Setting it closes a form shown with ShowDialog and returns
 * that value. InitializeComponent builds the layout: an outer four-row table holds three labels,
 * and a nested one-row table holds the buttons.
 */
using DevExpress.XtraEditors;
using System;
using System.ComponentModel;

namespace TORLANOR.ThermaDataStudio
{
	/// <summary>
	/// Prompt shown after data has been loaded and saved.
	/// </summary>
	class DataLoadedPrompt : XtraForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Constructor
		/// </summary>
		public DataLoadedPrompt(string filename)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			((System.Windows.Forms.Control)lblDescription2).Text = filename;
		}

		#region Methods

		/// <summary>
		/// Continue returns OK, the plain acknowledgement.
		/// </summary>
		private void ContinueButton_Click(object sender, EventArgs e)
		{

			this.DialogResult = System.Windows.Forms.DialogResult.OK;
		}

		private void ChangeDefaultButton_Click(object sender, EventArgs e)
		{
			// Ignore stands for the change-destination button here, so the caller must map it to
			// that action.
			this.DialogResult = System.Windows.Forms.DialogResult.Ignore;

		}

		private void SaveAsButton_Click(object sender, EventArgs e)
		{
			// Retry is the value the caller receives for Save As.
			this.DialogResult = System.Windows.Forms.DialogResult.Retry;
		}

		protected override void Dispose(bool disposing)
		{
			// InitializeComponent never assigns components, so it can be null here.
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		#endregion Methods

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			tlpMain = new DevExpress.Utils.Layout.TablePanel();
			tablePanel1 = new DevExpress.Utils.Layout.TablePanel();
			lblDescription = new DevExpress.XtraEditors.LabelControl();
			lblDescription2 = new DevExpress.XtraEditors.LabelControl();
			lblDescription3 = new DevExpress.XtraEditors.LabelControl();
			ChangeDefaultButton = new DevExpress.XtraEditors.SimpleButton();
			SaveAsButton = new DevExpress.XtraEditors.SimpleButton();
			ContinueButton = new DevExpress.XtraEditors.SimpleButton();
			((System.ComponentModel.ISupportInitialize)tlpMain).BeginInit();
			tlpMain.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)tablePanel1).BeginInit();
			tablePanel1.SuspendLayout();
			SuspendLayout();
			// 
			// tlpMain
			// 
			tlpMain.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[]
		   {
			new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 25F),
			new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F),
			new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 25F)
		   });
			tlpMain.Controls.Add(tablePanel1);
			tlpMain.Controls.Add(lblDescription);
			tlpMain.Controls.Add(lblDescription2);
			tlpMain.Controls.Add(lblDescription3);
			tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
			tlpMain.Location = new System.Drawing.Point(0, 0);
			tlpMain.Margin = new System.Windows.Forms.Padding(48, 22, 48, 22);
			tlpMain.Name = "tlpMain";
			tlpMain.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[]
		   {
			new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 25F),
			new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 25F),
			new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 25F),
			new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 25F)
		   });
			tlpMain.Size = new System.Drawing.Size(498, 192);
			tlpMain.TabIndex = 0;
			// 
			// tablePanel1
			// 
			tlpMain.SetColumn(tablePanel1, 0);
			tablePanel1.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[]
		   {
			new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 15F),
			new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 20F),
			new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F),
			new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 15F)
		   });
			tlpMain.SetColumnSpan(tablePanel1, 3);
			tablePanel1.Controls.Add(ChangeDefaultButton);
			tablePanel1.Controls.Add(SaveAsButton);
			tablePanel1.Controls.Add(ContinueButton);
			tablePanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			tablePanel1.Location = new System.Drawing.Point(3, 147);
			tablePanel1.Name = "tablePanel1";
			tablePanel1.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[]
		   {
			new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F)
		   });
			tlpMain.SetRow(tablePanel1, 3);
			tablePanel1.Size = new System.Drawing.Size(493, 42);
			tablePanel1.TabIndex = 6;
			// 
			// lblDescription
			// 
			lblDescription.Dock = System.Windows.Forms.DockStyle.Fill;
			lblDescription.Location = new System.Drawing.Point(12, 10);
			lblDescription.Margin = new System.Windows.Forms.Padding(12, 10, 0, 10);
			lblDescription.Name = "lblDescription";
			lblDescription.Size = new System.Drawing.Size(487, 28);
			lblDescription.TabIndex = 0;
			lblDescription.Text = "Data Loaded and saved as...";
			tlpMain.SetColumn(lblDescription, 0);
			tlpMain.SetColumnSpan(lblDescription, 3);
			tlpMain.SetRow(lblDescription, 0);
			// 
			// lblDescription2
			// 
			lblDescription2.Location = new System.Drawing.Point(12, 58);
			lblDescription2.Margin = new System.Windows.Forms.Padding(12, 0, 0, 15);
			lblDescription2.MaximumSize = new System.Drawing.Size(7600, 369);
			lblDescription2.Name = "lblDescription2";
			lblDescription2.Size = new System.Drawing.Size(28, 13);
			lblDescription2.TabIndex = 1;
			lblDescription2.Text = "label2";
			tlpMain.SetColumn(lblDescription2, 0);
			tlpMain.SetColumnSpan(lblDescription2, 3);
			tlpMain.SetRow(lblDescription2, 1);
			// 
			// lblDescription3
			// 
			lblDescription3.Dock = System.Windows.Forms.DockStyle.Fill;
			lblDescription3.Location = new System.Drawing.Point(12, 96);
			lblDescription3.Margin = new System.Windows.Forms.Padding(12, 0, 0, 15);
			lblDescription3.Name = "lblDescription3";
			lblDescription3.Size = new System.Drawing.Size(487, 33);
			lblDescription3.TabIndex = 2;
			lblDescription3.Text = "Use 'File-Save As' to save under a different name if required.";
			tlpMain.SetColumn(lblDescription3, 0);
			tlpMain.SetColumnSpan(lblDescription3, 3);
			tlpMain.SetRow(lblDescription3, 2);
			// 
			// ChangeDefaultButton
			// 
			tablePanel1.SetColumn(ChangeDefaultButton, 2);
			ChangeDefaultButton.Dock = System.Windows.Forms.DockStyle.Top;
			ChangeDefaultButton.Location = new System.Drawing.Point(176, 3);
			ChangeDefaultButton.MinimumSize = new System.Drawing.Size(0, 29);
			ChangeDefaultButton.Name = "ChangeDefaultButton";
			ChangeDefaultButton.Size = new System.Drawing.Size(241, 29);
			ChangeDefaultButton.TabIndex = 4;
			ChangeDefaultButton.Text = "Change Default Destination Directory";
			tablePanel1.SetRow(ChangeDefaultButton, 0);
			ChangeDefaultButton.Click += ChangeDefaultButton_Click;
			// 
			// SaveAsButton
			// 
			tablePanel1.SetColumn(SaveAsButton, 1);
			SaveAsButton.Dock = System.Windows.Forms.DockStyle.Top;
			SaveAsButton.Location = new System.Drawing.Point(77, 3);
			SaveAsButton.MinimumSize = new System.Drawing.Size(0, 29);
			SaveAsButton.Name = "SaveAsButton";
			SaveAsButton.Size = new System.Drawing.Size(93, 29);
			SaveAsButton.TabIndex = 3;
			SaveAsButton.Text = "Save &As";
			tablePanel1.SetRow(SaveAsButton, 0);
			SaveAsButton.Click += SaveAsButton_Click;
			// 
			// ContinueButton
			// 
			// In the button row's free last column: the outer table's cell is the button row's own.
			tablePanel1.SetColumn(ContinueButton, 3);
			ContinueButton.Dock = System.Windows.Forms.DockStyle.Top;
			ContinueButton.Location = new System.Drawing.Point(420, 3);
			ContinueButton.MinimumSize = new System.Drawing.Size(0, 29);
			ContinueButton.Name = "ContinueButton";
			ContinueButton.Size = new System.Drawing.Size(70, 29);
			ContinueButton.TabIndex = 5;
			ContinueButton.Text = "Continue";
			tablePanel1.SetRow(ContinueButton, 0);
			ContinueButton.Click += ContinueButton_Click;
			// 
			// DataLoadedPrompt
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			ClientSize = new System.Drawing.Size(498, 192);
			Controls.Add(tlpMain);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			IconOptions.ShowIcon = false;
			Margin = new System.Windows.Forms.Padding(48, 22, 48, 22);
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "DataLoadedPrompt";
			ShowInTaskbar = false;
			SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			Text = "Data Loaded...";
			((System.ComponentModel.ISupportInitialize)tlpMain).EndInit();
			tlpMain.ResumeLayout(false);
			tlpMain.PerformLayout();
			((System.ComponentModel.ISupportInitialize)tablePanel1).EndInit();
			tablePanel1.ResumeLayout(false);
			ResumeLayout(false);
		}
		#endregion

		private DevExpress.Utils.Layout.TablePanel tlpMain;
		private DevExpress.XtraEditors.LabelControl lblDescription;
		/// <summary>
		/// The constructor writes the filename into this label, and unlike the other two labels it
		/// is not docked.
		/// </summary>
		private DevExpress.XtraEditors.LabelControl lblDescription2;
		private DevExpress.XtraEditors.LabelControl lblDescription3;
		private DevExpress.XtraEditors.SimpleButton SaveAsButton;
		private DevExpress.XtraEditors.SimpleButton ChangeDefaultButton;
		private DevExpress.XtraEditors.SimpleButton ContinueButton;
		private DevExpress.Utils.Layout.TablePanel tablePanel1;
	}
}
