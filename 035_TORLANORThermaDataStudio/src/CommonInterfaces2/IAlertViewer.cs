using System;
using System.AddIn.Pipeline;
using System.Collections.Generic;
	using TORLANOR.ThermaDataStudio.AddInViews;
    using TORLANOR.ThermaDataStudio.Help;

namespace TORLANOR.ThermaDataStudio.CommonInterfaces2
{
	/// <summary>
	/// Interface class for Alarm Viewers version 2
	/// </summary>
	[AddInBase]
	public interface IAlertViewer : IDisposable, IAutoUpdate, IProvideHelp
	{
		/// <summary>
		/// Initializes the alert viewer.
		/// </summary>
		/// <param name="host">The host object. Used to communicate between the alert viewer and the main data viewer.</param>
		void InitializeAlertViewer(IAlertViewerHost host);

		/// <summary>
		/// Gets the buttons attached to the alert viewer. When a button is added to the data viewer, the OnButtonClicked method will be called.
		/// </summary>
		/// <value>The list of buttons.</value>
		IList<IButtonRequestObject> Buttons
		{
			// The viewer calls OnButtonClicked when one of these buttons is added to the data
			// viewer.
			get;
		}

		/// <summary>
		/// Gets the options pages that are used to configure the settings for the viewer in the data viewer
		/// in version 3 models, these options are added to a central options dialog for the data viewer.
		/// </summary>
		/// <value>The options pages.</value>
		IList<TORLANOR.ThermaDataStudio.AddInViews.IOptionsPage> OptionsPages
		{
			// Version 3 models merge these pages into the data viewer's central options dialog
			// rather than showing them per viewer.
			get;
		}

		/// <summary>
		/// Gets the email string representing the current state of the viewer. Used in the email function within the viewer host.
		/// </summary>
		/// <value>The email string.</value>
		string EmailString { get; }
	}
}
