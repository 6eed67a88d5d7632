/*
 * Declares access levels from 0 to 3, and build types whose aliases share numbers.
 */
namespace TORLANOR.ThermaDataStudio.Extension.Utils
{
	public enum AccessLevel
	{
        Unknown = 0,

		ReadAccess = 1,

		WriteAccess = 2,

		FullAccess = 3
	}

    public enum BuildType
    {
        TORLANOR,
        AlriVia,
        DeveloperBuild,
        Default = TORLANOR,
        Generic = TORLANOR,
        OEM = AlriVia,
        TDAS = AlriVia
    }
}
