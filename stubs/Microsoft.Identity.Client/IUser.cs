// Stands in for Microsoft.Identity.Client.IUser (MSAL 1.x).
namespace Microsoft.Identity.Client
{
    public interface IUser
    {
        string DisplayableId { get; }
        string Name { get; }
        string Identifier { get; }
    }
}
