// Stand-in for SciChart's SciChart.Drawing.TextureCache (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
namespace SciChart.Drawing
{
    /// <summary>017 only names this type (to load the assembly early).</summary>
    public static class TextureCache
    {
    }
}
