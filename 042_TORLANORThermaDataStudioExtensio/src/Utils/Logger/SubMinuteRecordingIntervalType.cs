/*
 * Lists which set of sub-minute recording intervals a logger offers.
 */
namespace TORLANOR.ThermaDataStudio.Extension.Utils.Logger
{
    public enum SubMinuteRecordingIntervalType
    {
        Unknown,
        SixTwelveEighteen,
        FiveTenTwenty
    }
}
