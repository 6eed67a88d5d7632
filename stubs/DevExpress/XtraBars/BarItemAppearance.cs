// Stands in for the appearance of DevExpress.XtraBars items (DevExpress WinForms, not served).
namespace DevExpress.XtraBars
{
    public class BarItemAppearance
    {
        public DevExpress.Utils.AppearanceOptions Options { get; } = new DevExpress.Utils.AppearanceOptions();
    }
}
