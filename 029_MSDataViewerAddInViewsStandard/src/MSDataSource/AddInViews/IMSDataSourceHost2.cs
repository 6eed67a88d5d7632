namespace MSDataSource.AddInViews
{
    /// <summary>
    /// Adds the display format with offset formatting.
    /// </summary>
    public interface IMSDataSourceHost2 : IMSDataSourceHost
    {
        IMSReadingFormat2 RequestDisplayFormat2();
    }
}
