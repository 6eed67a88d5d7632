// Stands in for Google.Apis.ETagAction.
namespace Google.Apis
{
    public enum ETagAction
    {
        Default,
        Ignore,
        IfMatch,
        IfNoneMatch
    }
}
