namespace MSDataViewer.AddInViews.Standard
{
    /// <summary>
    /// The change kinds carried as int in <see cref="ListChangedEventArgs.ListChangedType"/>; the
    /// values are those of System.ComponentModel.ListChangedType, which the host sends.
    /// </summary>
    public static class ListChangedType
    {
        public const int RowInserted = (int)System.ComponentModel.ListChangedType.ItemAdded;
        public const int RowChanged = (int)System.ComponentModel.ListChangedType.ItemChanged;
        public const int ColumnAdded = (int)System.ComponentModel.ListChangedType.PropertyDescriptorAdded;
        public const int ColumnDeleted = (int)System.ComponentModel.ListChangedType.PropertyDescriptorDeleted;
        public const int ColumnRenamed = (int)System.ComponentModel.ListChangedType.PropertyDescriptorChanged;
    }
}
