namespace TORLANOR.ThermaDataStudio
{
    internal partial class HostForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HostForm));
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();
            // 
            // elementHost1
            // 
            this.elementHost1.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.elementHost1, "elementHost1");
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Child = null;
            // 
            // HostForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.elementHost1);
            this.DoubleBuffered = true;
            this.IconOptions.ShowIcon = false;
            this.Name = "HostForm";
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.HostForm_MouseDown);
            this.Resize += new System.EventHandler(this.HostForm_Resize);
            this.ResumeLayout(false);

        }

        #endregion

        internal System.Windows.Forms.Integration.ElementHost elementHost1;
    }
}
