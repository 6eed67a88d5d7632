namespace TORLANOR.BluetoothLE
{
    /// <summary>
    /// Provides constants that define the name, and version of this DataSource Addin
    /// </summary>
    public class VersionHolder
    {
        /// <summary>
        /// Company name text associated with each DataSource Addin that we produce
        /// </summary>
        public const string CompanyName = "Example Devices Corporation";

        /// <summary>
        /// Version information text associated with each DataSource Addin that we produce
        /// </summary>
        public const string Version = "1.0.25.0";

        /// <summary>
        /// Name of this DataSource addin (some things assume it's Product + Company names concatenated)
        /// </summary>
        public const string Name = "Bluetooth LE";
    }
}
