namespace TORLANOR.ThermaDataLogger.Thermocouple
{
	/// <summary>
	/// Byte-backed; the two formats differ only in day and month order.
	/// </summary>
	public enum TCLoggerDateDisplayFormat : byte
	{
		Unknown = 0,
		DateInDMY = 0x01, //dd/mm/yy format
		DateInMDY = 0x02 //mm/dd/yy format
	}
}
