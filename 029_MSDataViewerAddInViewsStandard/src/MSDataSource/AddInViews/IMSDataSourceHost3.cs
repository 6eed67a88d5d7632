namespace MSDataSource.AddInViews
{
    public interface IMSDataSourceHost3 : IMSDataSourceHost2
    {
        /// <summary>
        /// True for the TORLANOR build of the host, false for other brands.
        /// </summary>
        bool IsAnTORLANORBuild();
    }
}
