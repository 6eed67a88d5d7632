/*
 * Shows a topmost window that once a second computes the spread between the highest and lowest
 * recent probe readings of one document and draws it centred, sized to fill the window. Each tick
 * of timer1 runs UpdateForm to set _span and _differenceString, then SetBackColor to pick red,
 * blue or white against the limits, then draws inside Invoke. Limits come from Load, using the
 * probe information the document returns, or from SetLimits, which moves the call onto the UI
 * thread. Window location, size and transparency are read from application settings in the
 * constructor and saved when the window closes.
 */
namespace SpanAddIn
{
    using DevExpress.XtraEditors;
    using MSDataViewer.AddInViews;
    using Properties;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Globalization;
    using System.Text;
    using System.Windows.Forms;

    public class SpanForm : XtraForm
    {
        private decimal _span;
        /// <summary>
        /// Text drawn on each tick: the span plus units; null until UpdateForm first succeeds.
        /// </summary>
        private string _differenceString;
        private decimal _highLimit;
        private decimal _lowLimit;
        internal IMSDocument currentDocument;

        /// <summary>
        /// Counts consecutive near-zero spans that followed a non-zero span; UpdateForm uses it to
        /// hold back a sudden drop to zero.
        /// </summary>
        private int spanAtZeroCount = 0;
        decimal _oldSpan = new decimal();

        /// <summary>
        /// Colour chosen by SetBackColor; the tick applies it to BackColor inside Invoke.
        /// </summary>
        Color backColorNewRequested = Color.White;

        /// <summary>
        /// Font from the last AppropriateFont call, used for drawing and disposed in Dispose; it
        /// starts as the form's own Font.
        /// </summary>
        Font drawingFont;
        SizeF drawingSize;

        private IContainer components;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem transparentToolStripMenuItem;


        #region Constructor
        public SpanForm(IMSDocument currentDocument)
        {
            this.currentDocument = currentDocument;
            // InitializeComponent must run before the settings lines, because it creates
            // transparentToolStripMenuItem; setting Checked to true there fires CheckedChanged,
            // which applies the 0.5 opacity.
            InitializeComponent();

            base.Name = Resources.FormTitle;

            SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw, true);

            Location = Settings.Default.FormLocation;
            Size = Settings.Default.FormSize;
            transparentToolStripMenuItem.Checked = Settings.Default.Transparent;
            drawingFont = this.Font;
            drawingSize = Size;

        }
        #endregion Constructor

        #region UpdateForm
        /// <summary>
        /// Only probes whose last reading falls in the current calendar year take part. Each
        /// reading is rounded, away from zero, to its probe's decimal places, so 21.25 at one place
        /// becomes 21.3. The display precision is the largest of those place counts, and never less
        /// than 1. If no probe qualifies, the method returns and the previous span and text stay.
        /// </summary>
        public void UpdateForm()
        {
            IMSReadingFormat readingFormat = currentDocument.RequestDisplayFormat();
            IList<IProbeInformation> probeList = currentDocument.RequestListOfProbes();

            decimal largestValue = decimal.MinValue;
            decimal smallestValue = decimal.MaxValue;

            int readingPrecision = 1;

            foreach (IProbeInformation probe in probeList)
            {
                // check that the probe has read this year
                if (probe.LastReadingTime.Year == DateTime.Now.Year)
                {
                    // Check reading precision
                    if (probe.ProbeType.MaximumNoDecimalPlaces > readingPrecision)
                        readingPrecision = probe.ProbeType.MaximumNoDecimalPlaces;

                    decimal value = Decimal.Round(probe.LastReading, probe.ProbeType.MaximumNoDecimalPlaces, MidpointRounding.AwayFromZero);

                    // do we have a new largest value?
                    if (value > largestValue)
                    {
                        largestValue = value;
                    }


                    if (value < smallestValue)
                    {
                        smallestValue = value;
                    }
                }
            }

            // The sentinels survive only when no probe qualified.
            if (largestValue == decimal.MinValue || smallestValue == decimal.MaxValue)
            {
                return;
            }

            // Convert the readings to the current reading format.
            decimal largestValueConverted = readingFormat.ConvertReading(ProbeTypeClass.Temp, largestValue, true);
            decimal smallestValueConverted = readingFormat.ConvertReading(ProbeTypeClass.Temp, smallestValue, true);

            _span = largestValueConverted - smallestValueConverted;

            // A near-zero span right after a non-zero one repeats the old span for three ticks and
            // shows zero on the fourth. Trace from an old span of 2.5: the count goes 1, 2, 3 and
            // 2.5 is shown each time; at 4 the span becomes 0, and the next near-zero tick resets
            // the count.
            if (_span > -0.01M && _span < 0.01M)
            {
                if (_oldSpan < -0.01M || _oldSpan > 0.01M)
                {
                    spanAtZeroCount++;
                    if (spanAtZeroCount > 3)
                    {
                        _span = 0.0M;
                    }
                    else
                    {
                        _span = _oldSpan;
                    }
                }
                else
                {
                    spanAtZeroCount = 0;
                }
            }
            else
            {
                spanAtZeroCount = 0;
            }

            _oldSpan = _span;

            // Gives at least three integer digits and readingPrecision decimals: with precision 2,
            // a span of 3.5 gives "003.50" in the current culture's decimal separator, followed by
            // the units.
            StringBuilder format = new StringBuilder();
            format.Append("000.");
            for (int i = 0; i < readingPrecision; i++)
            {
                format.Append("0");
            }

            _differenceString = _span.ToString(format.ToString(), CultureInfo.CurrentCulture) + readingFormat.Units;
            Trace.WriteLine("Updating difference value to " + _differenceString);

        }

        #endregion UpdateForm

        #region Threading Delegates
        /// <summary>
        /// Signature SetLimits passes to Invoke so that it can run itself again on the UI thread.
        /// </summary>
        delegate void UpdateProbeInfoOnFormDelegate(decimal highLimit, decimal lowLimit);
        #endregion Threading Delegates

        #region SetLimits()
        /// <summary>
        /// Callable from any thread; off the UI thread it calls itself again synchronously through
        /// Invoke. An ObjectDisposedException from a window already disposed is swallowed, so the
        /// call then does nothing.
        /// </summary>
        public void SetLimits(decimal highLimit, decimal lowLimit)
        {
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new UpdateProbeInfoOnFormDelegate(SetLimits), highLimit, lowLimit); ;
                }
                catch (System.ObjectDisposedException)
                {
                }
            }
            else
            {
                SetLimitsOT(highLimit, lowLimit);
            }
        }
        #endregion SetLimits()

        #region AppropriateFont
        /// <summary>
        /// Disposes the previous non-system font, then measures the string in the given font and
        /// scales that font's size by the smaller of the height and width ratios, clamped to the
        /// min and max. Example: a 300x100 client area and a 100x20 extent at 15 pt give ratios 3
        /// and 5, so the new size is 45 pt. The string is then measured again so that extent
        /// matches the new font.
        /// </summary>
        private void AppropriateFont(Graphics g, float minfFontSize, float maxFontSize,
            Size layoutSize, string str, Font font, out SizeF extent)
        {
            // Destroy the old font if there is one.
            if (drawingFont != null)
            {
                if (!drawingFont.IsSystemFont) drawingFont.Dispose();
                drawingFont = null;
            }

            // See how big the text would be
            // using this font object.
            if (maxFontSize == minfFontSize)
            {
                drawingFont = new System.Drawing.Font(font.FontFamily, minfFontSize, font.Style);
            }

            extent = g.MeasureString(str, font);

            // When max equals min, the fixed-size font built above is kept and no scaling happens.
            if (maxFontSize <= minfFontSize) return;

            // Calculate the font size we would need to use for the text to fill the control vertically.
            float hei_ratio = layoutSize.Height / extent.Height;

            // Calculate the font size we would need to use for the text to fill the control horizontally.
            float wid_ratio = layoutSize.Width / extent.Width;

            // whichever is the smallest of the two ratios means when we scale the font using it then it will fit in both dimensions 
            float ratio = (hei_ratio < wid_ratio) ? hei_ratio : wid_ratio;

            // Calculate a new font size by multiplying the font size we used to measure the string
            // with the smallest ratio calculated above.
            float new_size = font.Size * ratio;

            // Clip the font size to the minimum and
            // maximum allowed sizes.
            if (new_size < minfFontSize)  new_size = minfFontSize;
            if (new_size > maxFontSize) new_size = maxFontSize;

            // Create a new font object with this size.
            drawingFont = new System.Drawing.Font(font.FontFamily, new_size, font.Style);

            // Measure again.
            extent = g.MeasureString(str, drawingFont);
        }

        #endregion AppropriateFont

        #region SetBackColor
        /// <summary>
        /// A span above the high limit gives red and one below the low limit gives blue; a span
        /// equal to either limit counts as within and gives white.
        /// </summary>
        private void SetBackColor()
        {
            if (_span > _highLimit)
            {
                if (BackColor != Color.Red)
                    SetBackColor(Color.Red);
                return;
            }
            if (_span < _lowLimit)
            {
                if (BackColor != Color.Blue)
                    SetBackColor(Color.Blue);
                return;
            }

            if (BackColor != Color.White)
                SetBackColor(Color.White);
        }

        /// <summary>
        /// Only records the request; the colour is applied on the next tick.
        /// </summary>
        private void SetBackColor(Color value)
        {
            backColorNewRequested = value;
        }
        #endregion

        #region UpdateProbeInfoOnForm
        private void SetLimitsOT(decimal highLimit, decimal lowLimit)
        {
            _highLimit = highLimit;
            _lowLimit = lowLimit;

            UpdateForm();
        }
        #endregion UpdateProbeInfoOnForm

        #region DifferenceForm_Load
        /// <summary>
        /// If there is no document or no probe information, the limits stay at 0, so any positive
        /// span later shows red.
        /// </summary>
        private void DifferenceForm_Load(object sender, EventArgs e)
        {
            if (currentDocument == null)
            {
                return;
            }

            // On first load we need to remind ourselves of the upper an lower limits.
            IProbeInformation tempProbeInformation = currentDocument.RequestProbeInformation(-4);

            if (tempProbeInformation == null)
            {
                return;
            }

            _highLimit = tempProbeInformation.HighLimit;
            _lowLimit = tempProbeInformation.LowLimit;

            UpdateForm();
        }
        #endregion Load

        #region DifferenceForm FormClosing
        /// <summary>
        /// Persists location, size and the transparency choice, which the constructor reads back
        /// next time.
        /// </summary>
        private void DifferenceForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            Settings.Default.FormLocation = Location;
            Settings.Default.FormSize = Size;
            Settings.Default.Transparent = transparentToolStripMenuItem.Checked;
            Settings.Default.Save();
        }

        #endregion DifferenceForm FormClosing

        /// <summary>
        /// Only flips the check; CheckedChanged then applies the opacity.
        /// </summary>
        private void transparentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            transparentToolStripMenuItem.Checked = !transparentToolStripMenuItem.Checked;
        }

        private void transparentToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            if (transparentToolStripMenuItem.Checked == true)
            {
                Opacity = 0.5;
            }
            else
            {
                Opacity = 1.0;
            }
            Refresh();
        }

        private void DifferenceForm_Paint_1(object sender, PaintEventArgs e)
        {
        }

        /// <summary>
        /// timer1 is a WinForms timer, so this already runs on the UI thread and Invoke executes at
        /// once. Text is drawn straight onto a Graphics from CreateGraphics, not in the Paint
        /// handler, so it is redrawn every second. A 15 pt font serves as the measuring base; the
        /// text is fitted between 5 and 200 pt and centred by halving the spare width and height.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            UpdateForm();
            SetBackColor();

            Invoke(new Action(() =>
            {
                BackColor = this.backColorNewRequested;

                using (var graphics = CreateGraphics())
                {
                    using (Font font = new Font(Resources.Font, 15))
                    {
                        using (SolidBrush brush = new SolidBrush(System.Drawing.Color.Black))
                        {
                            this.AppropriateFont(graphics, 5, 200, ClientRectangle.Size, _differenceString, font, out drawingSize);
                            PointF point = new PointF((ClientRectangle.Width - drawingSize.Width) / 2, (ClientRectangle.Height - drawingSize.Height) / 2);
                            graphics.DrawString(_differenceString, drawingFont, brush, point);
                        }
                    }
                }
            }));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // drawingFont can be a system font; AppropriateFont avoids disposing those, but
                // this call does not check.
                drawingFont.Dispose();
            }
            if (disposing && (components != null))
            {
                // The container owns the context menu and timer1, since both were created with
                // components, so both are disposed here.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private Timer timer1;

        /// <summary>
        /// The 1000 ms interval gives the once-a-second refresh. Enabled is set to true here, so
        /// ticking starts without a Start call. Properties set after ApplyResources override the
        /// values it loaded.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            var resources = new ComponentResourceManager(typeof(SpanForm));
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.transparentToolStripMenuItem = new ToolStripMenuItem();
            this.timer1 = new Timer(this.components);
            this.contextMenuStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new ToolStripItem[] {
            this.transparentToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // transparentToolStripMenuItem
            // 
            this.transparentToolStripMenuItem.Name = "transparentToolStripMenuItem";
            resources.ApplyResources(this.transparentToolStripMenuItem, "transparentToolStripMenuItem");
            this.transparentToolStripMenuItem.CheckedChanged += new EventHandler(this.transparentToolStripMenuItem_CheckedChanged);
            this.transparentToolStripMenuItem.Click += new EventHandler(this.transparentToolStripMenuItem_Click);
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 1000;
            this.timer1.Tick += new EventHandler(this.timer1_Tick);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoValidate = AutoValidate.EnableAllowFocusChange;
            this.BackColor = System.Drawing.Color.White;
            this.ContextMenuStrip = this.contextMenuStrip1;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SpanForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.FormClosing += new FormClosingEventHandler(this.DifferenceForm_FormClosing);
            this.Load += new EventHandler(this.DifferenceForm_Load);
            this.Paint += new PaintEventHandler(this.DifferenceForm_Paint_1);
            this.contextMenuStrip1.ResumeLayout(false);
            ResumeLayout(false);

        }

    }
}
