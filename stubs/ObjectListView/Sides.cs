// Stands in for BrightIdeasSoftware.Sides (ObjectListView, not served): which borders of a block a pen draws.
namespace BrightIdeasSoftware
{
    public enum Sides
    {
        Left = 0,
        Top = 1,
        Right = 2,
        Bottom = 3,
        All = 4
    }
}
