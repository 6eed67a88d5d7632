// Stands in for Microsoft.Identity.Client.TokenCache: the cache of signed-in users (empty here).
namespace Microsoft.Identity.Client
{
    public class TokenCache
    {
    }
}
