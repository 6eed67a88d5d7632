// Stands in for DevExpress.Utils.DefaultBoolean (DevExpress, not served).

namespace DevExpress.Utils
{
    public enum DefaultBoolean
    {
        True = 0,
        False = 1,
        Default = 2,
    }
}
