// Stands in for System.AddIn.Pipeline.AddInBaseAttribute (System.AddIn.dll of the .NET Framework, absent under mono).
namespace System.AddIn.Pipeline
{
    /// <summary>
    /// Marks an add-in view (the base type add-ins derive from).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = false)]
    public sealed class AddInBaseAttribute : Attribute
    {
        public Type[] ActivatableAs { get; set; }
    }
}
