// Stands in for DevExpress.XtraEditors.LabelControl (DevExpress WinForms, not served): the members the program calls, on real WinForms controls.

namespace DevExpress.XtraEditors
{
    public class LabelControl : System.Windows.Forms.Label
    {
        /// <summary>In DevExpress's default size mode the label takes the size of its text.</summary>
        public LabelControl()
        {
            AutoSize = true;
        }

        private DevExpress.Utils.AppearanceObject appearance;

        public DevExpress.Utils.AppearanceObject Appearance => appearance ?? (appearance = new DevExpress.Utils.AppearanceObject(this));

        /// <summary>Vertical keeps the width and grows the height to the wrapped text.</summary>
        public LabelAutoSizeMode AutoSizeMode
        {
            get { return autoSizeMode; }
            set
            {
                autoSizeMode = value;
                AutoSize = value == LabelAutoSizeMode.Default || value == LabelAutoSizeMode.Horizontal;
                if (value == LabelAutoSizeMode.Vertical)
                {
                    Height = GetPreferredSize(new System.Drawing.Size(Width, 0)).Height;
                }
            }
        }

        private LabelAutoSizeMode autoSizeMode;

        /// <summary>With HTML allowed, a line break tag breaks the line and the other tags are left out (not drawn).</summary>
        public bool AllowHtmlString { get; set; }

        public override string Text
        {
            get { return base.Text; }
            set { base.Text = AllowHtmlString && value != null ? System.Text.RegularExpressions.Regex.Replace(System.Text.RegularExpressions.Regex.Replace(value, "<br */?>", "\n"), "<[^>]*>", "") : value; }
        }

        private LabelControlImageOptions imageOptions;

        /// <summary>An SVG image is not drawn; the text keeps the whole label.</summary>
        public LabelControlImageOptions ImageOptions => imageOptions ?? (imageOptions = new LabelControlImageOptions());

        public ImageAlignToText ImageAlignToText { get; set; }

        public int IndentBetweenImageAndText { get; set; }

        /// <summary>Kept only; no tooltip is shown.</summary>
        public string ToolTip { get; set; }

        public new DevExpress.XtraEditors.Controls.BorderStyles BorderStyle
        {
            get { return borderStyle; }
            set
            {
                borderStyle = value;
                base.BorderStyle = value == DevExpress.XtraEditors.Controls.BorderStyles.NoBorder || value == DevExpress.XtraEditors.Controls.BorderStyles.Default
                    ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
            }
        }

        private DevExpress.XtraEditors.Controls.BorderStyles borderStyle;

        public LineLocation LineLocation { get; set; }

        /// <summary>A line under (or beside) the text, as banners show.</summary>
        public bool LineVisible
        {
            get { return lineVisible; }
            set { lineVisible = value; Invalidate(); }
        }

        private bool lineVisible;

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);
            if (lineVisible && LineLocation == LineLocation.Bottom)
            {
                using (var pen = new System.Drawing.Pen(ForeColor))
                {
                    e.Graphics.DrawLine(pen, 0, Height - 1, Width, Height - 1);
                }
            }
        }
    }
}
