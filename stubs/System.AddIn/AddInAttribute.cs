// Stands in for System.AddIn.AddInAttribute (System.AddIn.dll of the .NET Framework, absent under mono).
namespace System.AddIn
{
    /// <summary>
    /// Marks an add-in type; the host finds add-ins by this attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class AddInAttribute : Attribute
    {
        public AddInAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public string Description { get; set; }

        public string Publisher { get; set; }

        public string Version { get; set; }
    }
}
