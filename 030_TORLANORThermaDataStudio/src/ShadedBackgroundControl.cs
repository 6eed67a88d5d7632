/*
 * Paints a Windows Forms control with a top-to-bottom gradient from a theme-dependent color to
 * white, then draws its text inset from the edges. Callers must use SetThemeAndInitialize, because
 * the parameterless constructor never runs InitializeComponent, so double buffering and the fore
 * color apply only after that call.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using TORLANOR.ThermaDataStudio.Extension.Gui;

namespace TORLANOR.ThermaDataStudio
{
    public class ShadedBackgroundControl : UserControl
    {
        public ShadedBackgroundControl()
        {

        }

        private INotifiableTheme theam;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The theme is stored before the designer setup runs, so every later paint can read it.
        /// </summary>
        public void SetThemeAndInitialize(INotifiableTheme theme)
        {
            this.theam = theme;
            this.InitializeComponent();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // The blue-gray default is replaced by black only when a theme was supplied and
            // reports Black.
            Color color = Color.FromArgb(255, 114, 142, 173);

            if (this.theam != null && this.theam.CurrentTheme == Theme.Black)
            {
                color = Color.Black;
            }

            // A 90-degree angle runs the gradient downward over the full client size, with the
            // chosen color at the top.
            using (LinearGradientBrush brush = new LinearGradientBrush(
                new Rectangle(0, 0, this.Width, this.Height),
                color,
                Color.White,
                90f,
                false))
            {
                e.Graphics.FillRectangle(brush, 0, 0, this.Width, this.Height);
            }


            // Text wraps inside a 10-pixel margin, so a 200x100 control gives a 180x80 area at
            // (10,10).
            if (!string.IsNullOrEmpty(this.Text))
            {
                using (SolidBrush solidBrush = new SolidBrush(this.ForeColor))
                {
                    e.Graphics.DrawString(this.Text, this.Font, solidBrush,
                        new RectangleF(10, 10
                        , this.Width - 20, this.Height - 20
                        ));

                }
            }


        }

        /// <summary>
        /// This hides the inherited Text, so OnPaint draws this value.
        /// </summary>
        public string Text { get; set; }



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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShadedBackgroundControl));
            this.SuspendLayout();
            // 
            // ShadedBackgroundControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.DoubleBuffered = true;
            this.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.Name = "ShadedBackgroundControl";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
