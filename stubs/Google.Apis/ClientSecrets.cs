// Stands in for Google.Apis.Auth.OAuth2.ClientSecrets.
namespace Google.Apis.Auth.OAuth2
{
    public class ClientSecrets
    {
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
    }
}
