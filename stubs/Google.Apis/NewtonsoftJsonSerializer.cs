// Stands in for Google.Apis.Json.NewtonsoftJsonSerializer (only named to load its assembly).
namespace Google.Apis.Json
{
    public class NewtonsoftJsonSerializer
    {
    }
}
