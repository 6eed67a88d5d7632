/*
 * Holds a start and end time as a pair; nothing here checks their order.
 */
namespace TORLANOR.ThermaDataStudio.Standard
{
    using System;

    public class ExportFormReturnType
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
    }
}
