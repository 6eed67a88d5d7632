// Stands in for DevExpress.LookAndFeel.UserLookAndFeel (DevExpress WinForms, not served): a form's skin choice. Skins are not drawn here; the choice is kept.

namespace DevExpress.LookAndFeel
{
    public class UserLookAndFeel
    {
        public string SkinName { get; set; }

        public bool UseDefaultLookAndFeel { get; set; } = true;

        /// <summary>Skin elements are not drawn by the stand-in, so there is nothing to refresh.</summary>
        public void UpdateStyleSettings()
        {
        }
    }
}
