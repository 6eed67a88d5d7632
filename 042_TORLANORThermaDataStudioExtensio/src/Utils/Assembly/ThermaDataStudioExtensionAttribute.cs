using System;

namespace TORLANOR.ThermaDataStudio.Extension.Utils.Assembly
{
	/// <summary>
	/// Marks an assembly as an extension. The extension manager finds it with Mono.Cecil, without
	/// loading the assembly, and reads the display name, the type and the entry class from it; the
	/// entry class is constructed with (ILoggerFactory, IConfiguration, IDisplayFormat, BuildType).
	/// CanDisable optionally names a class implementing IExtensionUserCanDisable.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly)]
	public class ThermaDataStudioExtensionAttribute : Attribute
	{
		public ThermaDataStudioExtensionAttribute(string displayName, ThermaDataStudioExtensionType extensionType, string entryClass)
		{
			DisplayName = displayName;
			ExtensionType = extensionType;
			EntryClass = entryClass;
		}

		public string DisplayName { get; }

		public ThermaDataStudioExtensionType ExtensionType { get; }

		public string EntryClass { get; }

		public string CanDisable { get; set; }
	}
}
