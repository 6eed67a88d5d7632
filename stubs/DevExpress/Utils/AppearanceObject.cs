// Stands in for DevExpress.Utils.AppearanceObject (DevExpress WinForms, not served): the members the program calls, on real WinForms controls.

using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    /// <summary>
    /// Font and back colour go straight to the owning control.
    /// </summary>
    public class AppearanceObject
    {
        private readonly Control owner;

        public AppearanceObject(Control owner)
        {
            this.owner = owner;
        }

        public AppearanceOptions Options { get; } = new AppearanceOptions();

        public TextOptions TextOptions { get; } = new TextOptions();

        public Font Font
        {
            get { return owner.Font; }
            set { owner.Font = value; }
        }

        public Color ForeColor
        {
            get { return owner.ForeColor; }
            set { owner.ForeColor = value; }
        }

        public Color BackColor
        {
            get { return owner.BackColor; }
            set { owner.BackColor = value; }
        }

        /// <summary>Kept for controls that draw a border of their own.</summary>
        public Color BorderColor { get; set; }
    }
}
