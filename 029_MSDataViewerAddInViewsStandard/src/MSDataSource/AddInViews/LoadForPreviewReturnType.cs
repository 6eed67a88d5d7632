namespace MSDataSource.AddInViews
{
    /// <summary>
    /// Result of LoadForPreview; data sources that show no preview return null.
    /// </summary>
    public class LoadForPreviewReturnType
    {
    }
}
