using System;

namespace DataViewerPipelineCommon
{
    /// <summary>
    /// Marks an assembly as a ThermaData Studio add-in.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class AssemblyIsAddInAttribute : Attribute
    {
    }
}
