// Stands in for Google.Apis.Util.Store.FileDataStore: where the signed-in user's token would be kept.
namespace Google.Apis.Util.Store
{
    public class FileDataStore : IDataStore
    {
        public FileDataStore(string folder, bool fullPath = false)
        {
            FolderPath = fullPath ? folder : System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), folder);
        }

        public string FolderPath { get; }
    }
}
