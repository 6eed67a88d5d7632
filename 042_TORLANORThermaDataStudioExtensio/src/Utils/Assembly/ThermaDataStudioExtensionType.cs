/*
 * Names the kinds of extension the studio supports.
 */
using System.ComponentModel;

namespace TORLANOR.ThermaDataStudio.Extension.Utils.Assembly
{
	public enum ThermaDataStudioExtensionType
	{
		/// <summary>
		/// Each member carries a DescriptionAttribute text, which reflection can read to map
		/// between members and their text keys.
		/// </summary>
		[Description("TDS_DataSourceExtension")]
		DataSource,
		[Description("TDS_DataViewExtension")]
		DataView,
		[Description("TDS_AlarmViewExtension")]
		AlarmView,
		[Description("TDS_LegacyDataSourceExtension")]
		LegacyDataSource,
		[Description("TDS_LegacyDataViewer")]
		LegacyDataViewer,
		[Description("TDS_LegacyAlarmViewer")]
		LegacyAlarmViewer,
		[Description("FILE_SUPPORT_EXTENSION")]
		FileSupportExtension
	}
}
