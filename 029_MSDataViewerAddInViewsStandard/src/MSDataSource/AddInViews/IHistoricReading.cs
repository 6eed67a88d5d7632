namespace MSDataSource.AddInViews
{
    /// <summary>
    /// One stored reading; the members are those of the standard view.
    /// </summary>
    public interface IHistoricReading : Standard.IHistoricReading
    {
    }
}
