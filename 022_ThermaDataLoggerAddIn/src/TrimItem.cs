namespace ThermaDataLoggerAddIn
{
	#region Class

	/// <summary>
	/// Describes an item that can go into the ComboBox with user friendly descriptions ratherthan raw sensor object data. 
	/// </summary>
	public class TrimItem
	{
		#region Construction

		/// <summary>
		/// Class Constructor.
		/// </summary>
		public TrimItem(ThermaDataLoggerOffset trim, string choice)
		{
			// Both values are stored as given, and neither is checked for null.
			Trim = trim;
			Choice = choice;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the offset being represented.
		/// </summary>
		public ThermaDataLoggerOffset Trim
		{
			// These are set only by the constructor, so an item keeps its offset and text once
			// created.
			get;
			private set;
		}

		/// <summary>
		/// Gets the user specified text that represents the offset.
		/// </summary>
		public string Choice
		{
			get;
			private set;
		}

		#endregion
	}

	#endregion
}
