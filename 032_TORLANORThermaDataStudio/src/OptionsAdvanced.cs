/*
 * Lets the user pick between two themes with a pair of radio buttons, shows a preview picture of
 * the choice, and writes it back to a shared settings object. The Load event sets the buttons from
 * the stored theme; each button's CheckedChanged handler swaps the preview; nothing is saved until
 * GlobalOKButtonPressed is called.
 */
using System;
using TORLANOR.ThermaDataStudio.Extension.Gui;

namespace TORLANOR.ThermaDataStudio
{
	internal class OptionsAdvanced : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Private class defining an item in the list chooser object.
		/// </summary>
		private class ListChooserItem
		{
			private string name;

			public override string ToString()
			{
				return name;
			}
		}

		/// <summary>
		/// Shared settings object: read once when the control loads and written only when
		/// GlobalOKButtonPressed runs.
		/// </summary>
		private readonly TORLANOR.ThermaDataStudio.Standard.ApplicationSettings theme;

		/// <summary>
		/// Decides which set of preview pictures the CheckedChanged handlers show.
		/// </summary>
		private readonly TORLANOR.ThermaDataStudio.Help.Standard.TargetAudience audience;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel7;

		private System.Windows.Forms.Label label17;

		private System.Windows.Forms.Panel panel6;

		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel8;

		private System.Windows.Forms.Panel panel7;

		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel9;

		private ShadedBackgroundControl shadedBackgroundControl1;

		private System.Windows.Forms.Label label1;

		private System.Windows.Forms.PictureBox previewImage;

		private System.Windows.Forms.RadioButton lightTheme;

		private System.Windows.Forms.RadioButton DarkTheme;

		/// <summary>
		/// Default Constructor for an Advanced user control that can be used in option forms.
		/// </summary>
		/// <param name="theme">application settings object that contains all the things the user can choose.</param>
		public OptionsAdvanced(TORLANOR.ThermaDataStudio.Standard.ApplicationSettings theme, TORLANOR.ThermaDataStudio.Help.Standard.TargetAudience audience)
		{
			// Both fields are stored before InitializeComponent, so they are in place before any
			// handler wired there can run.
			this.theme = theme;
			this.audience = audience;
			InitializeComponent();
		}

		private void Loaded(object sender, System.EventArgs e)
		{
			shadedBackgroundControl1.Text = "Theme";

			// ClassicTheme selects the dark button, and any other stored value falls to the light
			// one. Setting Checked fires the CheckedChanged handlers, so the preview picture
			// follows the loaded value.
			switch (theme.CurrentTheme)
			{
				case Theme.ClassicTheme:
					lightTheme.Checked = false;
					DarkTheme.Checked = true;
					break;
				default:
					lightTheme.Checked = true;
					DarkTheme.Checked = false;
					break;
			}
		}

		/// <summary>
		/// apply this control's special settings
		/// </summary>
		public void GlobalOKButtonPressed()
		{
			// If neither button is checked, the stored theme is left as it was.
			if (lightTheme.Checked || DarkTheme.Checked)
			{
				if (lightTheme.Checked)
				{
					theme.CurrentTheme = Theme.CurrentTheme;
				}
				else
				{
					theme.CurrentTheme = Theme.ClassicTheme;
				}
			}
		}

		private void lightTheme_CheckedChanged(object sender, System.EventArgs e)
		{
			// CheckedChanged fires for both checking and unchecking, so only the button that
			// became checked sets the picture.
			if (lightTheme.Checked)
			{
				previewImage.Image = TORLANOR.ThermaDataStudio.Win32.Properties.Resources.office2010blue_preview;

				// For the Textpad audience the default picture is replaced by its TORSAVIO variant.
				if (audience == TORLANOR.ThermaDataStudio.Help.Standard.TargetAudience.Textpad)
				{
					previewImage.Image = TORLANOR.ThermaDataStudio.Win32.Properties.Resources.TWKoffice2010blue_preview;
				}
			}
		}

		private void DarkTheme_CheckedChanged(object sender, System.EventArgs e)
		{
			if (DarkTheme.Checked)
			{
				previewImage.Image = TORLANOR.ThermaDataStudio.Win32.Properties.Resources.office2010black_preview;

				// Same Textpad override as the light-theme handler, using the black preview.
				if (audience == TORLANOR.ThermaDataStudio.Help.Standard.TargetAudience.Textpad)
				{
					previewImage.Image = TORLANOR.ThermaDataStudio.Win32.Properties.Resources.TWKoffice2010black_preview;
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The designer container is released only on an explicit Dispose, not from the
			// finalizer path.
			if (disposing && components != null)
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionsAdvanced));
            this.tableLayoutPanel7 = new System.Windows.Forms.TableLayoutPanel();
            this.label17 = new System.Windows.Forms.Label();
            this.panel6 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel8 = new System.Windows.Forms.TableLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.panel7 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel9 = new System.Windows.Forms.TableLayoutPanel();
            this.lightTheme = new System.Windows.Forms.RadioButton();
            this.DarkTheme = new System.Windows.Forms.RadioButton();
            this.shadedBackgroundControl1 = new ShadedBackgroundControl();
            this.previewImage = new System.Windows.Forms.PictureBox();
            this.tableLayoutPanel7.SuspendLayout();
            this.panel6.SuspendLayout();
            this.tableLayoutPanel8.SuspendLayout();
            this.panel7.SuspendLayout();
            this.tableLayoutPanel9.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.previewImage)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel7
            // 
            this.tableLayoutPanel7.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.tableLayoutPanel7, "tableLayoutPanel7");
            this.tableLayoutPanel7.Controls.Add(this.label17, 0, 1);
            this.tableLayoutPanel7.Controls.Add(this.panel6, 0, 4);
            this.tableLayoutPanel7.Controls.Add(this.panel7, 0, 2);
            this.tableLayoutPanel7.Controls.Add(this.shadedBackgroundControl1, 0, 0);
            this.tableLayoutPanel7.Controls.Add(this.previewImage, 0, 6);
            this.tableLayoutPanel7.Name = "tableLayoutPanel7";
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.Name = "label17";
            // 
            // panel6
            // 
            this.tableLayoutPanel7.SetColumnSpan(this.panel6, 3);
            this.panel6.Controls.Add(this.tableLayoutPanel8);
            resources.ApplyResources(this.panel6, "panel6");
            this.panel6.Name = "panel6";
            // 
            // tableLayoutPanel8
            // 
            resources.ApplyResources(this.tableLayoutPanel8, "tableLayoutPanel8");
            this.tableLayoutPanel8.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel8.Name = "tableLayoutPanel8";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // panel7
            // 
            this.tableLayoutPanel7.SetColumnSpan(this.panel7, 3);
            this.panel7.Controls.Add(this.tableLayoutPanel9);
            resources.ApplyResources(this.panel7, "panel7");
            this.panel7.Name = "panel7";
            // 
            // tableLayoutPanel9
            // 
            resources.ApplyResources(this.tableLayoutPanel9, "tableLayoutPanel9");
            this.tableLayoutPanel9.Controls.Add(this.lightTheme, 0, 0);
            this.tableLayoutPanel9.Controls.Add(this.DarkTheme, 1, 0);
            this.tableLayoutPanel9.Name = "tableLayoutPanel9";
            // 
            // lightTheme
            // 
            resources.ApplyResources(this.lightTheme, "lightTheme");
            this.lightTheme.Name = "lightTheme";
            this.lightTheme.TabStop = true;
            this.lightTheme.UseVisualStyleBackColor = true;
            this.lightTheme.CheckedChanged += new System.EventHandler(this.lightTheme_CheckedChanged);
            // 
            // DarkTheme
            // 
            resources.ApplyResources(this.DarkTheme, "DarkTheme");
            this.DarkTheme.Name = "DarkTheme";
            this.DarkTheme.TabStop = true;
            this.DarkTheme.UseVisualStyleBackColor = true;
            this.DarkTheme.CheckedChanged += new System.EventHandler(this.DarkTheme_CheckedChanged);
            // 
            // shadedBackgroundControl1
            // 
            this.tableLayoutPanel7.SetColumnSpan(this.shadedBackgroundControl1, 3);
            resources.ApplyResources(this.shadedBackgroundControl1, "shadedBackgroundControl1");
            this.shadedBackgroundControl1.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.shadedBackgroundControl1.Name = "shadedBackgroundControl1";
            // 
            // previewImage
            // 
            this.tableLayoutPanel7.SetColumnSpan(this.previewImage, 3);
            resources.ApplyResources(this.previewImage, "previewImage");
            this.previewImage.Name = "previewImage";
            this.previewImage.TabStop = false;
            // 
            // OptionsAdvanced
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.tableLayoutPanel7);
            this.Name = "OptionsAdvanced";
            this.Load += new System.EventHandler(this.Loaded);
            this.tableLayoutPanel7.ResumeLayout(false);
            this.tableLayoutPanel7.PerformLayout();
            this.panel6.ResumeLayout(false);
            this.tableLayoutPanel8.ResumeLayout(false);
            this.tableLayoutPanel8.PerformLayout();
            this.panel7.ResumeLayout(false);
            this.tableLayoutPanel9.ResumeLayout(false);
            this.tableLayoutPanel9.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.previewImage)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion


	}
}
