// Stands in for Google.Apis.Util.Store.IDataStore.
namespace Google.Apis.Util.Store
{
    public interface IDataStore
    {
    }
}
