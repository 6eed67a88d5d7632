using System;

namespace TORLANOR.ThermaDataStudio
{
	/// <summary>
	///  Button IDs for Broadcast Events
	///  Note that the values must be consistent with those defined by the ThermaDataStudio
	///   development team for button broadcast events.
	/// </summary>
	public static class BroadcastButtonID
	{
		/// <summary>
		/// Gets the Guid of the Button ID raised when the Options dialog OK button
		/// is clicked on, by the user.
		/// </summary>
		public static Guid OptionsOKButton=>new Guid("{5D708FE1-9C3D-43c5-A623-963D644A02DD}");

		/// <summary>
		/// Gets the Guid of the Button ID raised when a new document has been created.
		/// </summary>
		public static Guid NewDocumentCreated => new Guid("{d3ae2742-cb80-45e2-8f7b-d44ed515d10d}");
	}
}
