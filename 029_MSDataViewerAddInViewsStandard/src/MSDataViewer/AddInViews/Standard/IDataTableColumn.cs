using System;

namespace MSDataViewer.AddInViews.Standard
{
    /// <summary>
    /// A column of a document's readings table.
    /// </summary>
    public interface IDataTableColumn
    {
        int ColumnId { get; }

        string ColumnName { get; }

        Type ColumnType { get; }
    }
}
