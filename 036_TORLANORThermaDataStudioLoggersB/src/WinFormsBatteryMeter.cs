namespace TORLANOR.ThermaDataStudio.Loggers.BatteryMeter
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Implements a WinForms-compatible Battery Meter
    /// </summary>
    /// <unitEntity>
    /// <id>9a28a4eb-2bc9-4675-847d-87807499be95</id>
    /// </unitEntity>
    public partial class WinFormsBatteryMeter : UserControl
    {
        /// <summary>
        /// Stores a cached copy of the Battery Level indicator used for more efficient repainting.
        /// </summary>
        private Bitmap cache;

        /// <summary>
        /// Stores the low battery threshold value
        /// </summary>
        private decimal lowBatteryThreshold;

        /// <summary>
        /// Stores the maximum value (for the top of the Battery Meter)
        /// </summary>
        private decimal maximum;

        /// <summary>
        /// Stores the minimum value (for the bottom of the Battery Meter)
        /// </summary>
        private decimal minimum;

        /// <summary>
        /// Stores the current level of the battery (displayed on the Battery Meter)
        /// </summary>
        private decimal value;
        
        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <unitEntity>
        /// <id>e4eda4ec-8d64-450f-9db0-f5f7d64e9048</id>
        /// </unitEntity>
        public WinFormsBatteryMeter()
        {
            // This sets the 322x34 size first, so the setters below can already draw the cache.
            this.InitializeComponent();
            this.Maximum = 100;
            this.Minimum = 0;
            this.Value = 50;
            this.LowBatteryThreshold = 10;
            this.UpdateCache();
            this.Disposed += (sender, e) =>
            {
                if (this.cache != null)
                {
                    this.cache.Dispose();
                }
            };
        }

        /// <summary>
        /// Gets or sets the low battery threshold.
        /// </summary>
        /// <unitEntity>
        /// <id>e3bdb4f7-d493-4d7e-a337-ee01baf46872</id>
        /// </unitEntity>
        public decimal LowBatteryThreshold
        {
            get
            {
                return this.lowBatteryThreshold;
            }

            set
            {
                this.lowBatteryThreshold = value;
                // Every setter rebuilds the whole bitmap, so changing several properties redraws
                // once per property.
                this.UpdateCache();
                this.Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the maximum value (for the very top of the battery meter)
        /// </summary>
        /// <unitEntity>
        /// <id>5b97e09f-5af9-48fa-bef9-78acbbd375e4</id>
        /// </unitEntity>
        public decimal Maximum
        {
            get
            {
                return this.maximum;
            }

            set
            {
                this.maximum = value;
                this.UpdateCache();
                this.Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the minimum value (for the very bottom of the battery meter)
        /// </summary>
        /// <unitEntity>
        /// <id>3e66d1ae-9e8e-4598-9952-fd643fb449b9</id>
        /// </unitEntity>
        public decimal Minimum
        {
            get
            {
                return this.minimum;
            }

            set
            {
                this.minimum = value;
                this.UpdateCache();
                this.Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the current value of the Battery (displayed on the meter)
        /// </summary>
        /// <unitEntity>
        /// <id>e34e5ee5-097d-4322-8ed8-a486c923cf71</id>
        /// </unitEntity>
        public decimal Value
        {
            get
            {
                return this.value;
            }

            set
            {
                this.value = value;
                this.UpdateCache();
                this.Invalidate();
            }
        }

        /// <summary>
        /// Redraws the cached image of the Battery Meter
        /// </summary>
        /// <unitEntity>
        /// <id>04f52e07-3429-417d-b0f0-9283ed20bf87</id>
        /// </unitEntity>
        private void UpdateCache()
        {
            // Bitmap needs a positive height, so a collapsed control keeps its previous cache.
            if (this.ClientRectangle.Height < 1)
            {
                return;
            }

            try
            {
                var previous = this.cache;
                this.cache = new Bitmap(this.ClientRectangle.Width, this.ClientRectangle.Height);
                if (previous != null)
                {
                    previous.Dispose();
                }

                // Bars sit on an 8-pixel pitch, and the spare pixels become the left offset. At
                // width 322 that gives 320 usable pixels, a startX of 1 and 40 bars.
                var dotsXAvail = (this.ClientRectangle.Width - 2) / 8;
                dotsXAvail *= 8;
                var startX = (this.ClientRectangle.Width - dotsXAvail) / 2;
                var dotsX = (this.ClientRectangle.Width - 2 * startX) / 8;
                var rangeLevel = this.Maximum - this.Minimum;
                // Each bar stands for this many value units. At 322 px wide with a 0–100 range
                // there are 40 bars, so each covers 2.5. Under 10 px of width gives zero bars, so
                // this division throws and the catch below swallows it, leaving the new blank
                // bitmap.
                var star = rangeLevel / dotsX;
                // An empty or inverted range leaves the fresh blank bitmap in the cache,
                // so the meter paints empty.
                if (star <= 0)
                {
                    return;
                }

                // The casts truncate, so the defaults give 4 red bars and 20 lit. A value below
                // Minimum lights none, and one above Maximum lights all.
                var litThresh = (int)(( this.LowBatteryThreshold - this.minimum) / star);
                var nlit = (int)((this.value - this.minimum) / star);

                using (var g = Graphics.FromImage(this.cache))
                {
                    for (var i = 0; i < dotsX; i++)
                    {
                        Brush brush = Brushes.LightGray;
                        if (i < nlit)
                        {
                            brush = (i < litThresh) ? Brushes.Red : Brushes.Green;
                        }

                        // Each bar is 6 px wide with a 2 px gap. Its height is the control's
                        // Height less the top and bottom margins.
                        var levelBar = new Rectangle((i * 8) + startX, this.Margin.Top, 6, this.Height - this.Margin.Top - this.Margin.Bottom);
                        g.FillRectangle(brush, levelBar);
                    }
                }
            }
            catch (Exception)
            {
                // ignore
            }
        }

        /// <summary>
        /// Paints the control.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The event.
        /// </param>
        /// <unitEntity>
        /// <id>1bde970c-309b-4359-9c16-e5577cf333ca</id>
        /// </unitEntity>
        private void BatteryMeterPaint(object sender, PaintEventArgs e)
        {
            // Draw cached copy of the meter
            if (this.cache != null)
            {
                // Source and destination are the same clip rectangle, so only the invalidated
                // region is copied, at 1:1 pixel scale.
                e.Graphics.DrawImage(this.cache, e.ClipRectangle, e.ClipRectangle, GraphicsUnit.Pixel);
            }
        }

        /// <summary>
        /// Handles the resizing of the control.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The event.
        /// </param>
        /// <unitEntity>
        /// <id>fca3837c-ada5-4c37-9879-29e88e8817ac</id>
        /// </unitEntity>
        private void BatteryMeterResize(object sender, EventArgs e)
        {
            // The cached bitmap has the old client size, so a resize must rebuild it.
            this.UpdateCache();
            this.Invalidate();
        }
    }
}
