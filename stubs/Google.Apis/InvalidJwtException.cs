// Stands in for Google.Apis.Auth.InvalidJwtException.
namespace Google.Apis.Auth
{
    public class InvalidJwtException : System.Exception
    {
        public InvalidJwtException(string message) : base(message)
        {
        }
    }
}
