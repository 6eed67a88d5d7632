// Stands in for Microsoft.Graph.Error (Microsoft.Graph.Core).
namespace Microsoft.Graph
{
    public class Error
    {
        public string Code { get; set; }
        public string Message { get; set; }
    }
}
