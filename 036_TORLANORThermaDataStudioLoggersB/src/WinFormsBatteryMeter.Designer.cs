namespace TORLANOR.ThermaDataStudio.Loggers.BatteryMeter {
    using System;
    
    
    public partial class WinFormsBatteryMeter : System.Windows.Forms.UserControl {
        
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        #region Component Designer generated code
        
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.SuspendLayout();
            // 
            // WinFormsBatteryMeter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.DoubleBuffered = true;
            this.Name = "WinFormsBatteryMeter";
            this.Size = new System.Drawing.Size(322, 34);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.BatteryMeterPaint);
            this.Resize += new System.EventHandler(this.BatteryMeterResize);
            this.ResumeLayout(false);
        }
        
        #endregion
    }
}
