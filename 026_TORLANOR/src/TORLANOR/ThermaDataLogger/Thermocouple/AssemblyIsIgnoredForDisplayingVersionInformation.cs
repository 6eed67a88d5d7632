using System.Reflection;
using System.Runtime.InteropServices;

[assembly: System.Reflection.AssemblyTitleAttribute("TORLANOR.ThermaDataLogger.6079.Thermocouple")]
[assembly: System.Reflection.AssemblyVersionAttribute("1.4.8.0")]
[assembly: System.Reflection.AssemblyFileVersionAttribute("1.4.8.0")]

namespace TORLANOR.ThermaDataLogger.Thermocouple
{
    /// <summary>
    /// Assembly Not used for Version Information in Help->About
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Assembly, Inherited = false, AllowMultiple = false)]
    [System.Runtime.InteropServices.ComVisible(false)]
    public sealed class AssemblyIsIgnoredForDisplayingVersionInformation : System.Attribute
    {
        
    }
}
