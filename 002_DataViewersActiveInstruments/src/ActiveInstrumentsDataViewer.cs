/*
 * Connects one writable host document to an active-instruments view that the user opens and closes
 * with a ribbon button. InitializeDataViewer checks the host, subscribes to its button, print and
 * probe-lateness events, and creates the button disabled. DocumentAdded then attaches one
 * document, enables the button and subscribes to its events. Pressing the button builds the user
 * control, wraps it in a WindowsFormsHost and shows it as an MDI child; pressing it again, or
 * unloading that host, tears it down. Document and host events are passed to the view only while
 * it exists.
 */
using TORLANOR.ThermaDataStudio.ActiveInstrumentsInterfaces;
using TORLANOR.ThermaDataStudio.CommonInterfaces4;
using TORLANOR.ThermaDataStudio.Help;
using Humanizer;
using Microsoft.WindowsAPICodePack.Dialogs;
using MSDataViewer.AddInViews;
using System;
using System.AddIn;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms.Integration;

namespace DataViewers.ActiveInstruments
{
	[AddIn("Active Instruments Extension for ThermaData Studio", Version = "1.0.23.0", Publisher = "Northwind Sensor Works Ltd", Description = "Active Instruments Extension for ThermaData Studio")]
	public class ActiveInstrumentsDataViewer : IMSDataViewer, IProvideHelp, IDisposable
	{
		/// <summary>
		/// Set only when the host also implements IMSDataViewerHost2; otherwise it stays null and
		/// the add-in does nothing.
		/// </summary>
		IMSDataViewersHost host = null;
		IButtonRequestObject _primaryButton;
		/// <summary>
		/// At most one document is tracked; a newly added writable document replaces the previous
		/// one.
		/// </summary>
		IMSDocument activeDocument = null;
		/// <summary>
		/// Non-null exactly while the view is shown, so the button handler uses it to choose
		/// between opening and closing.
		/// </summary>
		IActiveInstrumentsWindow _activeWindow = null;
		WindowsFormsHost _activeWindowHost = null;

		readonly List<IOptionsPage> _optionsPages = new List<IOptionsPage>();
		readonly List<IButtonRequestObject> _buttons = new List<IButtonRequestObject>();

		/// <summary>
		/// Compared with ButtonId in host button events so that only this add-in's button toggles
		/// the view.
		/// </summary>
		Guid primaryButtonGuid = new Guid("{57ae8abd-926d-47a6-9cbf-de0361c7ba44}");

		/// <summary>
		/// Identifies the MDI child, so print and preview requests aimed at other windows are
		/// ignored.
		/// </summary>
		Guid windowControlId = new Guid("2778b5f2-acf8-43c1-8646-ceb549eb0fff");

		/// <summary>
		/// Captured during initialization and handed to each new user control.
		/// </summary>
		Assembly humanizerAssembly = null;

		public string Name => "Active Instruments Extension for ThermaData Studio";

		public Version Version => new Version(1, 0, 23, 0);

		public IList<IOptionsPage> OptionsPages => _optionsPages;

		public IList<IButtonRequestObject> Buttons => _buttons;

		/// <summary>
		/// Cleans up only when disposing is true; each field is nulled after disposal, so a second
		/// call skips that work.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (host != null)
				{
					host.Print -= Host_Print;
					host.PrintPreview -= Host_PrintPreview;
				}

				if (_activeWindow != null)
				{
					_activeWindow.Dispose();
					_activeWindow = null;
				}

				if (_activeWindowHost != null)
				{
					_activeWindowHost.Dispose();
					_activeWindowHost = null;
				}
			}
		}

		public void Dispose()
		{
			Dispose(true);

			GC.SuppressFinalize(this);
		}

		public void DocumentAdded(IMSDocument theDocument)
		{
			// Null and read-only documents are ignored and leave the current document attached.
			if (theDocument != null && theDocument.IsReadOnly == false)
			{
				// Detaching the old document first disables the button and removes its handlers,
				// so events from two documents never reach the view.
				if (activeDocument != null)
					DocumentRemoved(activeDocument.DocumentGuid);

				activeDocument = theDocument;

				if (_primaryButton != null)
					_primaryButton.Enabled = true;

				activeDocument = theDocument;

				// Each subscription here is matched by an unsubscription in DocumentRemoved.
				activeDocument.AlarmOccured += TheDocument_AlarmOccured;
				activeDocument.ListChanged += TheDocument_ListChanged;
				activeDocument.NewReadingOccured += TheDocument_NewReadingOccured;
				activeDocument.ProbeAdded += TheDocument_ProbeAdded;
				activeDocument.ProbeRemoved += TheDocument_ProbeRemoved;
				activeDocument.ProbeUpdated += TheDocument_ProbeUpdated;
				activeDocument.ReloadDataViewer += TheDocument_ReloadDataViewer;
			}
		}

		void TheDocument_ReloadDataViewer(object sender, ReloadDataViewerEventArgs e)
		{
			_activeWindow?.ReloadDataViewer(e);
		}

		void TheDocument_ProbeUpdated(object sender, ProbeUpdatedEventArgs e)
		{
			// Each probe update runs on its own new thread; the empty catch keeps an exception in
			// the view from escaping the thread, where an unhandled exception would end the
			// process.
			var probeUpdateThread = new Thread(() =>
			{
				try
				{
					_activeWindow?.ProbeUpdated(e);
				}
				catch
				{
				}
			});
			probeUpdateThread.Start();
		}

		void TheDocument_ProbeRemoved(object sender, ProbeInformationEventArgs e)
		{
			_activeWindow?.ProbeRemoved(e);
		}

		void TheDocument_ProbeAdded(object sender, ProbeInformationEventArgs e)
		{
			_activeWindow?.ProbeAdded(e);
		}

		void TheDocument_NewReadingOccured(object sender, NewReadingEventArgs e)
		{
			_activeWindow?.NewReadingOccurred(e);
		}

		void TheDocument_ListChanged(object sender, ListChangedEventArgs e)
		{
			_activeWindow?.ListChanged(e);
		}

		void TheDocument_AlarmOccured(object sender, AlarmOccurredEventArgs e)
		{
			_activeWindow?.AlarmOccurred(e);
		}

		public void DocumentRemoved(Guid documentId)
		{
			// Ids that don't match the tracked document are ignored; the open view, if any, is
			// left in place.
			if (activeDocument != null && documentId == activeDocument.DocumentGuid)
			{
				if (_primaryButton != null)
					_primaryButton.Enabled = false;

				activeDocument.AlarmOccured -= TheDocument_AlarmOccured;
				activeDocument.ListChanged -= TheDocument_ListChanged;
				activeDocument.NewReadingOccured -= TheDocument_NewReadingOccured;
				activeDocument.ProbeAdded -= TheDocument_ProbeAdded;
				activeDocument.ProbeRemoved -= TheDocument_ProbeRemoved;
				activeDocument.ProbeUpdated -= TheDocument_ProbeUpdated;
				activeDocument.ReloadDataViewer -= TheDocument_ReloadDataViewer;
				activeDocument = null;
			}
		}

		public void InitializeDataViewer(IMSDataViewersHost host)
		{
			// A null host throws, but a host without IMSDataViewerHost2 returns quietly, leaving
			// Buttons empty.
			if (host == null) throw new ArgumentNullException(nameof(host));

			var host2 = host as IMSDataViewerHost2;

			// This State says the latest version of Studio.  That has the needed calls.
			if (host2 == null)
				return;

			this.host = host;

			this.host.ButtonStateChangeOccured += Host_ButtonStateChangeOccured;
			this.host.Print += Host_Print;
			this.host.PrintPreview += Host_PrintPreview;
			host2.ProbeLatenessChanged += Host2_ProbeLatenessChanged;

			// Starts disabled; DocumentAdded enables it once a writable document exists.
			_primaryButton = new ButtonRequestObject2(
				DataViewers.ActiveInstruments.Properties.Resources.Summary2AddIn_summary,
				primaryButtonGuid,
				"&Active Instruments",
				"&Home|&Views", true)
			{
				ToolTipBodyImage = new MemoryStream(),
				ToolTipBodyText = "Provides a view of all the active instruments in Studio.",
				ToolTipHeaderText = "Active Instruments.",
				ToolTipHeaderVisible = true,
				Enabled = false
			};

			_buttons.Add(_primaryButton);

			// Just to ensure the test compiles in release mode, and to work out if we need an import statement.
			Trace.WriteLine(nameof(IProbeInformation4).ToString(CultureInfo.InvariantCulture));
			Trace.WriteLine(nameof(TaskDialog).ToString(CultureInfo.InvariantCulture));
			Trace.WriteLine(nameof(ByteSizeExtensions).ToString(CultureInfo.InvariantCulture));
			// The Humanizer assembly reference is kept for the user control.
			humanizerAssembly = typeof(ByteSizeExtensions).Assembly;

			// This is the line that triggers the host2 tools in Studio to remove other active instrument items that
			// have been added either as Enterprise items or as a Tools\Add Ins.
			host2.SignalAddInsToRemoveAddInstrumentButtons();
		}

		void Host_PrintPreview(object sender, CommonEventsEventArgs e)
		{
			// Both print handlers act only when the request names this view's control id and the
			// view is open.
			if (e.ControlId == windowControlId)
			{
				_activeWindow?.PrintPreview();
			}
		}

		void Host_Print(object sender, CommonEventsEventArgs e)
		{
			if (e.ControlId == windowControlId)
			{
				_activeWindow?.Print();
			}
		}

		void Host2_ProbeLatenessChanged(object sender, ProbeLatenessChangeEventArgs e)
		{
			_activeWindow?.ProbeLatenessChanged(e.ProbeID, e.LateState);
		}

		void Host_ButtonStateChangeOccured(object sender, ButtonStateChangedEventArgs e)
		{
			// With no view, a press opens one; with a view, any press on this button closes it.
			if (e.ButtonId == primaryButtonGuid)
			{
				// Add Users Control
				if (_activeWindow == null)
				{
					// If there is no active document then ignore the call.
					if (activeDocument != null)
					{
						// Nothing happens without an active document, so the button is checked
						// only when a view is really created.
						_primaryButton.IsChecked = true;

						_activeWindow = new ActiveInstrumentsUserControl(activeDocument, host as IMSDataViewerHost2, humanizerAssembly);
						_activeWindowHost = _activeWindow.WrapInWPFUserControl();
						// X becomes the minimum width and Y the minimum height.
						PointF initialSize = _activeWindow.CalculateInitialSize();
						_activeWindowHost.MinHeight = initialSize.Y;
						_activeWindowHost.MinWidth = initialSize.X;
						// Hooked so that closing the MDI window from the host also runs the
						// removal branch below.
						_activeWindowHost.Unloaded += _activeWindowHost_Unloaded;

						// The true flag shows the child, tied to the active document's id.
						host.ShowMDIChild(this, "Active Instruments", _activeWindowHost, windowControlId, true, activeDocument.DocumentGuid);
					}
				}
				else // Remove Users Control
				{
					// Untoggle the button.
					_primaryButton.IsChecked = false;
					// If the document has already been removed, Guid.Empty is passed in place of
					// its id.
					host.ShowMDIChild(this, "Active Instruments", _activeWindowHost, windowControlId, false, activeDocument != null ? activeDocument.DocumentGuid : Guid.Empty);

					if (_activeWindowHost != null)
					{
						// Unhooking before dropping the reference stops a later Unloaded from
						// re-entering this handler.
						_activeWindowHost.Unloaded -= _activeWindowHost_Unloaded;
						_activeWindowHost = null;
					}

					if (_activeWindow != null)
					{
						// Forcing the dispose earlier makes the next show happen much quicker.
						_activeWindow.Dispose();
						_activeWindow = null;
					}
				}
			}
		}

		void _activeWindowHost_Unloaded(object sender, System.Windows.RoutedEventArgs e)
		{
			// Only unloads raised by the WindowsFormsHost itself count; with the view still open,
			// the synthetic event takes the removal branch, unchecking the button and disposing
			// the view.
			if (e.Source is WindowsFormsHost)
			{
				// First, proceed with cleaning up code elsewhere...
				Host_ButtonStateChangeOccured(sender, new ButtonStateChangedEventArgs2(primaryButtonGuid, false, windowControlId, activeDocument != null ? activeDocument.DocumentGuid : Guid.Empty));
			}
		}

		/// <summary>
		/// Only the User audience gets the embedded PDF; every other audience gets an empty array.
		/// </summary>
		public byte[] GetHelpPDF(TargetAudience audience)
		{
			if (audience == TargetAudience.User)
				return DataViewers.ActiveInstruments.Properties.Resources.TORLANOR_Help;
			else
				return Array.Empty<byte>();
		}

		public string GetFAQHtmlSnippet(TargetAudience audience)
		{
			// No FAQ content is supplied for any audience.
			return string.Empty;
		}

		public int GetHelpWeighting(TargetAudience audience)
		{
			// A fixed weight of 500 is returned whatever the audience.
			return 500;
		}
	}
}
