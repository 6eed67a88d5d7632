namespace MSDataViewer.AddInViews.Standard
{
    /// <summary>
    /// The host's colour scheme.
    /// </summary>
    public enum ColourSchemes
    {
        Blue,
        Silver,
        Black
    }
}
