using System;

namespace TORLANOR.ThermaDataStudio
{
  /// <summary>
  /// Assemblies with this attribute will be packaged along with additional files by our ThermaDataStudio installer package.
  /// </summary>
  [AttributeUsage(AttributeTargets.Assembly)]
  public class NeedsToIncludeAdditionalFilesWhenPackaging : Attribute
  {
    /// <summary>
    /// Applies only to assemblies; the array is kept as given, with no copy or null check.
    /// </summary>
    public NeedsToIncludeAdditionalFilesWhenPackaging(string[] filename)
    {
      FileNames = filename;
    }

    public string[] FileNames { get; set; }
  }
}
