// Stands in for Google.Apis.Auth.OAuth2.Responses.TokenResponse.
namespace Google.Apis.Auth.OAuth2.Responses
{
    public class TokenResponse
    {
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public long? ExpiresInSeconds { get; set; }
        public System.DateTime IssuedUtc { get; set; }

        public bool IsExpired(Util.IClock clock)
        {
            // Expiry here has no early margin, unlike the library's.
            return AccessToken == null || !ExpiresInSeconds.HasValue || IssuedUtc.AddSeconds(ExpiresInSeconds.Value) <= clock.UtcNow;
        }
    }
}
