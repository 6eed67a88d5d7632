// Stands in for DevExpress.Data.CalculatedColumn (DevExpress, not served): the 4-channel add-in only names the type to preload its assembly.

namespace DevExpress.Data
{
    public class CalculatedColumn
    {
    }
}
