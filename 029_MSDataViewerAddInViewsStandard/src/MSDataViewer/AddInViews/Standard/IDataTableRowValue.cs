using System;

namespace MSDataViewer.AddInViews.Standard
{
    /// <summary>
    /// One cell as its type and invariant text; a DateTime is the text of DateTime.ToBinary.
    /// </summary>
    public interface IDataTableRowValue
    {
        Type ItemType { get; }

        string ItemValue { get; }
    }
}
