namespace TORLANOR.ThermaDataWiFi.AutoArchiving.Common
{
    /// <summary>
    /// What one folder level of the archive is sorted by; stored as an int in the registry
    /// (Level1Sort, Level2Sort, Level3Sort).
    /// </summary>
    public enum SortOrderItemValuesEnum
    {
        NoSort = 0,
        Instrument,
        Groups,
        DayOfWeek,
        DayOfMonth,
        Month,
        Year,
        WeekNumberSunday,
        WeekNumberMonday,
        None = NoSort
    }
}
