// Stands in for DevExpress.XtraEditors.SimpleButton (DevExpress WinForms, not served): the members the program calls, on real WinForms controls.

namespace DevExpress.XtraEditors
{
    public class SimpleButton : System.Windows.Forms.Button
    {
        private DevExpress.Utils.AppearanceObject appearance;

        public DevExpress.Utils.AppearanceObject Appearance => appearance ?? (appearance = new DevExpress.Utils.AppearanceObject(this));

        /// <summary>Only used inside DevExpress layout controls; a plain button keeps its own width.</summary>
        public bool AutoWidthInLayoutControl { get; set; }

        private DevExpress.Utils.ImageOptions imageOptions;

        public DevExpress.Utils.ImageOptions ImageOptions => imageOptions ?? (imageOptions = new DevExpress.Utils.ImageOptions(this));
    }
}
