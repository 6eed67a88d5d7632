using System.Collections.Generic;
namespace DFU
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        public List<string> warningAlreadyGiven = new List<string>();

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
            this.deviceSNLabel = new System.Windows.Forms.Label();
            this.deviceSN = new System.Windows.Forms.Label();
            this.UpdateFirmwareButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.deviceVersion = new System.Windows.Forms.Label();
            this.newVersion = new System.Windows.Forms.Label();
            this.checkCurrentVersion = new System.Windows.Forms.Timer(this.components);
            this.updateStatus = new System.Windows.Forms.Timer(this.components);
            this.label3 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // deviceSNLabel
            // 
            this.deviceSNLabel.AutoSize = true;
            this.deviceSNLabel.Location = new System.Drawing.Point(16, 13);
            this.deviceSNLabel.Name = "deviceSNLabel";
            this.deviceSNLabel.Size = new System.Drawing.Size(122, 13);
            this.deviceSNLabel.TabIndex = 0;
            this.deviceSNLabel.Text = "Connected Device S/N:";
            // 
            // deviceSN
            // 
            this.deviceSN.AutoSize = true;
            this.deviceSN.Location = new System.Drawing.Point(192, 13);
            this.deviceSN.Name = "deviceSN";
            this.deviceSN.Size = new System.Drawing.Size(0, 13);
            this.deviceSN.TabIndex = 1;
            // 
            // UpdateFirmwareButton
            // 
            this.UpdateFirmwareButton.Enabled = false;
            this.UpdateFirmwareButton.Location = new System.Drawing.Point(16, 94);
            this.UpdateFirmwareButton.Name = "UpdateFirmwareButton";
            this.UpdateFirmwareButton.Size = new System.Drawing.Size(384, 23);
            this.UpdateFirmwareButton.TabIndex = 2;
            this.UpdateFirmwareButton.Text = "Update Firmware";
            this.UpdateFirmwareButton.UseVisualStyleBackColor = true;
            this.UpdateFirmwareButton.Click += new System.EventHandler(this.UpdateFirmwareButton_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(16, 36);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(145, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Connected Firmware Version:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(16, 62);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(138, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Proposed Firmware Version:";
            // 
            // deviceVersion
            // 
            this.deviceVersion.AutoSize = true;
            this.deviceVersion.Location = new System.Drawing.Point(192, 36);
            this.deviceVersion.Name = "deviceVersion";
            this.deviceVersion.Size = new System.Drawing.Size(0, 13);
            this.deviceVersion.TabIndex = 5;
            // 
            // newVersion
            // 
            this.newVersion.AutoSize = true;
            this.newVersion.Location = new System.Drawing.Point(192, 62);
            this.newVersion.Name = "newVersion";
            this.newVersion.Size = new System.Drawing.Size(0, 13);
            this.newVersion.TabIndex = 6;
            // 
            // checkCurrentVersion
            // 
            this.checkCurrentVersion.Enabled = true;
            this.checkCurrentVersion.Interval = 1000;
            this.checkCurrentVersion.Tick += new System.EventHandler(this.checkCurrentVersion_Tick);
            // 
            // updateStatus
            // 
            this.updateStatus.Interval = 1000;
            // 
            // label3
            // 
            this.label3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 24F);
            this.label3.Location = new System.Drawing.Point(0, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(412, 173);
            this.label3.TabIndex = 7;
            this.label3.Text = "Please Wait.... Bootloading device... (another window will open)... DO NOT UNPLUG";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(412, 173);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.newVersion);
            this.Controls.Add(this.deviceVersion);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.UpdateFirmwareButton);
            this.Controls.Add(this.deviceSN);
            this.Controls.Add(this.deviceSNLabel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form1";
            this.ShowIcon = false;
            this.Text = "TC Logger Device Firmware Updater";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label deviceSNLabel;
        private System.Windows.Forms.Label deviceSN;
        private System.Windows.Forms.Button UpdateFirmwareButton;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label deviceVersion;
        private System.Windows.Forms.Label newVersion;
        private System.Windows.Forms.Timer checkCurrentVersion;
        private System.Windows.Forms.Timer updateStatus;
        private System.Windows.Forms.Label label3;
    }
}
