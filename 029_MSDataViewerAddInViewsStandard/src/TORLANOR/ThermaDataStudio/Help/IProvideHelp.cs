namespace TORLANOR.ThermaDataStudio.Help
{
    /// <summary>
    /// An add-in whose help the host merges into its own.
    /// </summary>
    public interface IProvideHelp
    {
        /// <summary>
        /// The help file as PDF bytes; empty or null when there is none.
        /// </summary>
        byte[] GetHelpPDF(TargetAudience audience);

        string GetFAQHtmlSnippet(TargetAudience audience);

        /// <summary>
        /// Orders the add-ins' help, lowest first.
        /// </summary>
        int GetHelpWeighting(TargetAudience audience);
    }
}
