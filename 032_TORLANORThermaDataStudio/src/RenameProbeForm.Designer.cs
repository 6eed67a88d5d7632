namespace TORLANOR.ThermaDataStudio
{
	partial class RenameProbeForm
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RenameProbeForm));
			this.txtProbeName = new DevExpress.XtraEditors.TextEdit();
			this.tablePanel1 = new DevExpress.Utils.Layout.TablePanel();
			this.btnOK = new DevExpress.XtraEditors.SimpleButton();
			this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
			((System.ComponentModel.ISupportInitialize)(this.txtProbeName.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tablePanel1)).BeginInit();
			this.tablePanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// txtProbeName
			// 
			this.tablePanel1.SetColumn(this.txtProbeName, 0);
			this.tablePanel1.SetColumnSpan(this.txtProbeName, 5);
			resources.ApplyResources(this.txtProbeName, "txtProbeName");
			this.txtProbeName.Name = "txtProbeName";
			this.txtProbeName.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtProbeName.Properties.Appearance.Font")));
			this.txtProbeName.Properties.Appearance.Options.UseFont = true;
			this.tablePanel1.SetRow(this.txtProbeName, 0);
			this.txtProbeName.EditValueChanged += new System.EventHandler(this.textBox1_TextChanged);
			this.txtProbeName.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
			this.txtProbeName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox1_KeyPress);
			// 
			// tablePanel1
			// 
			this.tablePanel1.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 250F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 110F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 110F)});
			this.tablePanel1.Controls.Add(this.btnOK);
			this.tablePanel1.Controls.Add(this.txtProbeName);
			this.tablePanel1.Controls.Add(this.btnCancel);
			resources.ApplyResources(this.tablePanel1, "tablePanel1");
			this.tablePanel1.Name = "tablePanel1";
			this.tablePanel1.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 26F)});
			// 
			// btnOK
			// 
			this.tablePanel1.SetColumn(this.btnOK, 1);
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.Name = "btnOK";
			this.tablePanel1.SetRow(this.btnOK, 1);
			this.btnOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// btnCancel
			// 
			this.tablePanel1.SetColumn(this.btnCancel, 2);
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.Name = "btnCancel";
			this.tablePanel1.SetRow(this.btnCancel, 1);
			// 
			// RenameProbeForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.btnCancel;
			this.ControlBox = false;
			this.Controls.Add(this.tablePanel1);
			this.DoubleBuffered = true;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RenameProbeForm";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.TopMost = true;
			((System.ComponentModel.ISupportInitialize)(this.txtProbeName.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tablePanel1)).EndInit();
			this.tablePanel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

	    #endregion
	    private DevExpress.XtraEditors.TextEdit txtProbeName;
	    private DevExpress.Utils.Layout.TablePanel tablePanel1;
	    private DevExpress.XtraEditors.SimpleButton btnOK;
	    private DevExpress.XtraEditors.SimpleButton btnCancel;
    }
}
