// Stands in for Google.Apis.Http.IConfigurableHttpClientInitializer.
namespace Google.Apis.Http
{
    public interface IConfigurableHttpClientInitializer
    {
    }
}
