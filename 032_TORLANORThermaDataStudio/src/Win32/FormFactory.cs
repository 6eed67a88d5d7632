using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using Microsoft.WindowsAPICodePack.Dialogs;
using Microsoft.WindowsAPICodePack.Dialogs.Controls;
using PSTaskDialog;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using TORLANOR.ThermaDataStudio.Extension;
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using TORLANOR.ThermaDataStudio.Extension.Interfaces;
using TORLANOR.ThermaDataStudio.Help.Standard;
using TORLANOR.ThermaDataStudio.Standard;
using TORLANOR.ThermaDataStudio.Win32.Helpers;
using System.IO;
using System.Windows.Forms;
using ComponentModel = System.ComponentModel;
using Environment = System.Environment;
using TORLANOR.ThermaDataStudio.Extension.Services.Themes;

#region Extensions

namespace TORLANOR.ThermaDataStudio.Win32
{
	/// <summary>
	/// Overrides behaviour of detecting change to a new format. When change detected writes value to registry so other
	/// apps can read it.
	/// </summary>
	public class DisplayFormatBackedOnConfiguration2 : DisplayFormatBackedOnConfiguration
	{
		public DisplayFormatBackedOnConfiguration2(IConfiguration value) : base(value)
		{
			// Both handlers write the registry on each change event.
			TimeFormatChanged += DisplayFormatBackedOnConfiguration2_TimeFormatChanged;
			DateFormatChanged += DisplayFormatBackedOnConfiguration2_DateFormatChanged;
		}

		/// <summary>
		/// Look at configuration and determine the date format
		/// Sets the TimeFormat value in the registry to 2 for the month first format (or 1 for the others)
		/// </summary>
		/// <remarks>
		/// We write the registry value to interface with the revised .net filedialog base on winapi codepack /directui
		/// </remarks>
		private void DisplayFormatBackedOnConfiguration2_DateFormatChanged(object sender, EventArgs e)
		{
			// Opens the key, creating it if absent. Each change rewrites only its own value.
			using (var registryKey = Registry.CurrentUser.CreateSubKey(@"Software\TORLANOR Ltd\ThermaData Studio"))
			{
				// DD_MM and YYYY_MM_DD store 1; every other format, including any added later,
				// stores 2.
				switch (DateFormat)
				{
					case DateFormat.DD_MM:
					case DateFormat.YYYY_MM_DD:
						registryKey?.SetValue("TimeFormat", 1);
						break;
					default:
						registryKey?.SetValue("TimeFormat", 2);
						break;
				}
			}
		}

		/// <summary>
		/// Look at configuration and determine if it's a 12 or 24hour time format
		/// If 24 hour format sets the TimeDisplayFormat value in the registry to 2 (or 1 for 12Hour)
		/// </summary>
		/// <remarks>
		/// We write the registry value to interface with the revised .net filedialog base on winapi codepack /directui
		/// </remarks>
		private void DisplayFormatBackedOnConfiguration2_TimeFormatChanged(object sender, EventArgs e)
		{
			using (var registryKey = Registry.CurrentUser.CreateSubKey(@"Software\TORLANOR Ltd\ThermaData Studio"))
			{
				// Only Time24Hours stores 2; every other format stores 1.
				switch (TimeFormat)
				{
					case TimeFormat.Time24Hours:
						registryKey?.SetValue("TimeDisplayFormat", 2);
						break;
					default:
						registryKey?.SetValue("TimeDisplayFormat", 1);
						break;
				}
			}
		}
	}
	#endregion;

	public class Win32FormFactory : IFormFactory
	{
		/// <summary>
		/// These fields hold state for one save dialog at a time.
		/// </summary>
		IDisplayFormat displayFormat;
		Dictionary<string, IFileSupportExtension> extensionFilters;
		SaveAsOptionsPageResult optionsResult;
		string[] filterList;
		Document currentDocument;
		SaveAsOptions saveAsOptionsForm;
		public IMainForm ConstructMainForm(uint globalMessage, IDisplayFormat format, ILoggerFactory loggerFactory, IConfiguration configuration, IMainFormCallBackArguments args, Action closeSplashScreen)
		{
			// Kept for the SaveAsOptions form, so this must run before ShowSaveFileDialog.
			displayFormat = format;
            return new MainForm(globalMessage, format, args.GetAddInsParameter, args.AnalyticsCallback,args.GetApplicationUserModelID ,args.UpdateUnits, loggerFactory, configuration, args.AppSettings, args.Recent,closeSplashScreen, args.SearchStudioHints,args.ExecuteHint,this);
		}

        public void ShowOptionsFormAsDialog(IntPtr theFormHandle, List<IStudioExtension> listOfAddIns, List<ExtensionAvailable> latestUpdates, Action<TemperatureDisplayUnit?, int?, TimeFormat?, DateFormat?> updateUnitsFromMainForm, IDisplayFormat displayFormat, Func<bool> is2DpCapable, ApplicationSettings appSettings, Guid? initialPage, TargetAudience audience,IConfiguration configuration)
		{
			using WPFOptionsForm options = new WPFOptionsForm(theFormHandle, listOfAddIns, latestUpdates, updateUnitsFromMainForm, displayFormat, is2DpCapable, appSettings, initialPage,audience,configuration);
            options.ShowDialog();
		}


        public void ShowStandloneAboutWindowAsDialog(List<IStudioExtension> addIns, List<ExtensionAvailable> latestUpdates, IntPtr parentHandle, TargetAudience audience, StudioFeed releaseRing)
        {
            using (OptionsAbout ab = new OptionsAbout(addIns, latestUpdates, parentHandle, audience, releaseRing))
            using (var host = new StandAlongOptionsHost(ab))
            {
                host.Text = "Information";
                host.ShowDialog();
            }
        }

        public void ShowDownloadingUpdateAsDialog(string url, string temporaryFileName)
        {
            using (DownloadingUpdate du = new DownloadingUpdate(url, temporaryFileName))
                du.ShowDialog();
        }

        public void ShowWhichInstrumentToEnableAsDialog(TargetAudience ta)
        {
            using (Options___AddIns ao = new Options___AddIns(ta, true))
			using (var host = new StandAlongOptionsHost(ao))
			{
                host.Text = "Choose Device Support to enable";

                if (host.ShowDialog() == DialogResult.OK)
                {
                    // The first-run flag is cleared only when the user confirms with OK.
                    Controller.Configuration.SetValue("Startup:IsFirstRun", 0);
                }
            }
        }

        public void ShowBuildingHelpAsDialog(IntPtr parent, ComponentModel.DoWorkEventHandler work, List<IStudioExtension> addins)
        {
            using (ShowingHelp sh = new ShowingHelp(work, addins))
                sh.ShowDialog(new Win32Window(parent));
        }

        public LegacySaveAsDialogResult ShowLegacySaveAsDialog(IntPtr theFormHandle, string fn)
        {
            // Assigned inside the synchronous Invoke, so the value is final by the return.
            LegacySaveAsDialogResult rv = LegacySaveAsDialogResult.OK;
            Control.FromHandle(theFormHandle).Invoke(new Action(() =>
            {
                using (DataLoadedPrompt dataLoaded = new DataLoadedPrompt(fn))
                switch (dataLoaded.ShowDialog(new Win32Window(theFormHandle)))
                {
                    // Retry maps to Cancel and Ignore to NoAction; any other result, including
                    // closing the prompt, counts as OK.
                    case System.Windows.Forms.DialogResult.Retry:
                        rv = LegacySaveAsDialogResult.Cancel;
                        break;
                    case System.Windows.Forms.DialogResult.Ignore:
                        rv = LegacySaveAsDialogResult.NoAction;
                        break;
                    default:
                        rv = LegacySaveAsDialogResult.OK;
                        break;
                }
            }));
            return rv;
        }

        public void ShowChangeDefaultDirectoryAsDialog(IntPtr theFormHandle, IConfiguration configuration)
        {
            using (OptionsNewDocument ond = new OptionsNewDocument(configuration))
            using (var host = new StandAlongOptionsHost(ond))
                host.ShowDialog(new Win32Window(theFormHandle));
        }

        public ShowMBReturnType ShowMessageBox(string body, string title, ShowMBButtonChoice buttons, ShowMBIcon icon)
        {
            return (ShowMBReturnType)MessageBox.Show(body, title, (MessageBoxButtons)buttons, (MessageBoxIcon)icon);
        }

		public SaveAsOptionsPageResult ShowSaveFileDialog(IntPtr formHandle, string[] filter,
			Dictionary<string, IFileSupportExtension> extensionFilters, bool showOptions, Document document,
			string initialFileName)
		{
			using (var saveFileDialog = new CommonSaveFileDialog())
			{
				CommonFileDialogResult result = CommonFileDialogResult.None;
				// Invoke runs the dialog synchronously on the UI thread of the control owning
				// formHandle. The handle must belong to a Windows Forms control in this process,
				// and result is set before Invoke returns.
				Control.FromHandle(formHandle).Invoke(new Action(() =>
				{
					// These fields carry state into the dialog's event handlers and are reset on
					// each call. Overlapping save dialogs on one factory would share them.
					optionsResult = null;
					this.extensionFilters = extensionFilters;
					filterList = filter;
					currentDocument = document;
					saveAsOptionsForm = new SaveAsOptions(currentDocument.GetDateTimeForFirstReading(),
						currentDocument.GetDateTimeForLastReading(), displayFormat, currentDocument);
					saveFileDialog.FileTypeChanged += SaveFileDialog_FileTypeChanged;

					// A fixed cookie keeps this dialog's remembered folder separate from other
					// file dialogs.
					saveFileDialog.CookieIdentifier = new Guid("{23727668-3F8D-48A1-842B-24972F1F8C4D}");
					saveFileDialog.EnsureValidNames = true;
					saveFileDialog.AlwaysAppendDefaultExtension = true;
					// Documents is the fallback; the initial file's folder is used only if it
					// exists.
					saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
					if (!string.IsNullOrEmpty(initialFileName))
					{
						var folder = Path.GetDirectoryName(initialFileName);
						if (Directory.Exists(folder))
						{
							saveFileDialog.InitialDirectory = folder;
							saveFileDialog.DefaultFileName = Path.GetFileNameWithoutExtension(initialFileName);
						}
					}

					foreach (string filterChoice in filter)
					{
						string[] split = filterChoice.Split('|');
						// Each filter entry must hold a '|' or split[1] throws. "CSV
						// (*.csv)|*.csv" gives the display name "CSV " with the "(*.csv)" removed
						// and the trailing space kept.
						string extension = $"({split[1]})";
						string filterChoiceName = split[0];
						filterChoiceName = filterChoiceName.Replace(extension, "");
						saveFileDialog.Filters.Add(new CommonFileDialogFilter(filterChoiceName, split[1]));
					}

					// As the Add Extra controls is done BEFORE the file dialog is shown, each control has
					// to cover what the control does in any case of filter save. This allows simple if statements
					// to cover the most common control types
					if (showOptions)
					{
						AddSaveFileDialogCustomControls(saveFileDialog);
					}

					result = saveFileDialog.ShowDialog();
					// Detached because the handler reads this factory's fields.
					saveFileDialog.FileTypeChanged -= SaveFileDialog_FileTypeChanged;
				}));
				if (result == CommonFileDialogResult.Ok)
				{
					string filepath = saveFileDialog.FileName;
					bool appendExtensionNeeded = true;
					foreach (string filterExtenion in filter)
					{
						// Compares the text after the last dot with the filter pattern minus "*.",
						// so "*.csv" matches "data.csv". The comparison is ordinal and
						// case-sensitive, and it checks every filter, not just the selected one.
						if (filterExtenion.Split('|')[1].Replace("*.", "").Equals(filepath.Split('.').Last()))
						{
							appendExtensionNeeded = false;
							break;
						}
					}

					if (appendExtensionNeeded)
					{
						// SelectedFileTypeIndex is 1-based, hence the -1. Removing "*" from
						// "*.csv" leaves ".csv", so "data" becomes "data.csv".
						filepath += filterList[saveFileDialog.SelectedFileTypeIndex - 1].Split('|')[1].Replace("*",
							"");
					}

					// No options were accepted for the final file type, so default to saving every
					// reading from first to last.
					if (optionsResult == null)
					{
						var newResult = new SaveAsOptionsPageResult2(filepath);
						optionsResult = newResult;
						newResult.SelectedFilter = saveFileDialog.SelectedFileTypeIndex;
						newResult.UserCancelled = false;
						optionsResult.SaveAll = true;
						optionsResult.StartTime = currentDocument.GetDateTimeForFirstReading();
						optionsResult.EndTime = currentDocument.GetDateTimeForLastReading();
					}

					optionsResult.FileName = filepath;
					return optionsResult;
				}
				else if (result == CommonFileDialogResult.Cancel)
				{
					// A cancelled result carries an empty file name.
					var cancelledResult = new SaveAsOptionsPageResult2(string.Empty);
					optionsResult = cancelledResult;
					cancelledResult.UserCancelled = true;
					return optionsResult;
				}
			}

			// Reached only when the dialog returned neither Ok nor Cancel.
			return null;
		}

		/// <summary>
		/// Manages the overwite of the filaname extensions for watever custom filters
		/// have been installed into the dialog
		/// </summary>
		/// <remarks>
		/// If the dialog adds a custome cotrol, we need to recognise that the filters are
		/// still in force, or the dialog will fail back to the native filter mechansim and
		/// ignore our filters.
		/// </remarks>
		private void SaveFileDialog_FileTypeChanged(object sender, EventArgs e)
		{
			if (sender is CommonSaveFileDialog saveFile)
			{
				// Guards the 1-based index against the filter count before indexing.
				if (saveFile.Filters != null && saveFile.Filters.Count >= saveFile.SelectedFileTypeIndex)
				{
					var filterExtensions = saveFile.Filters[saveFile.SelectedFileTypeIndex - 1].Extensions;

					//as a filter might not target specific extension we cannot just set the extension
					//as the first extension in the list
					if (filterExtensions.Count > 0)
					{
						string extension = filterExtensions[0];
						//set the extension to use and also modify the initial filename
						saveFile.DefaultExtension = extension;
						// Replaces the previous extension of the default name rather than
						// appending a second one.
						saveFile.DefaultFileName = Path.GetFileNameWithoutExtension(saveFile.DefaultFileName) + "." + extension;
					}
				}

				// A file type change discards options gathered for the previous type, so the save
				// falls back to the full range.
				optionsResult = null;
			}
		}


		/// <summary>
		/// Add a separator and an Options button to a save file dialog
		/// </summary>
		void AddSaveFileDialogCustomControls(CommonFileDialog openDialog)
		{
			var button = new CommonFileDialogButton("Options");
			button.Click += OptionsClicked;
			openDialog.Controls.Add(new CommonFileDialogSeparator());
			openDialog.Controls.Add(button);
		}

		/// <summary>
		/// Special case of options from dialog control for CSV Files
		/// </summary>
		/// <param name="sender">Button</param>
		void OptionsClicked(object sender, EventArgs e)
		{
			var b = sender as CommonFileDialogButton;
			var dlg = b.HostingDialog as CommonSaveFileDialog;
			var typedExtension = filterList[dlg.SelectedFileTypeIndex - 1].Split('|')[1].Replace("*.", "");
			// Reads the non-public GetNativeFileDialog by reflection to get the native dialog's
			// window, so the options forms open owned by the file dialog. If no window is
			// obtained, hWnd stays zero.
			var getNativeFileDialog = dlg.GetType().GetMethod("GetNativeFileDialog", BindingFlags.Instance | BindingFlags.NonPublic);
			var nativeResult = getNativeFileDialog.Invoke(dlg, new object[] { });
			var watchThisProcess = nativeResult as UnsafeNativeMethods.IOleWindow;
			IntPtr hWnd = IntPtr.Zero;
			if (watchThisProcess != null)
			{
				watchThisProcess.GetWindow(out hWnd);
			}

			// Only "msdb" uses the built-in SaveAsOptions form. Every other extension must be a
			// key in extensionFilters, or the lookup throws.
			if (typedExtension.Equals("msdb"))
			{
				// msdb doesn't have full options
				if (saveAsOptionsForm.ShowDialog(Control.FromHandle(hWnd)) == DialogResult.OK)
				{
					Trace.WriteLine("Updated Options");
					optionsResult = new SaveAsOptionsPageResult2("");
					optionsResult.StartTime = saveAsOptionsForm.StartTime;
					optionsResult.EndTime = saveAsOptionsForm.EndTime;
					optionsResult.InstrumentSubSet = saveAsOptionsForm.InstrumentSerialList;
                    optionsResult.SensorSubSet = saveAsOptionsForm.SensoSerialList;
                    optionsResult.LogsSubSet = saveAsOptionsForm.LogList;
				}
				else
				{
					// On cancel with no earlier accepted options, a fresh form drops the edits
					// just made. Once options were accepted, the form keeps its values.
					if (optionsResult == null)
					{
						// just got to properly emulate Ok and Cancel, so recreate
						saveAsOptionsForm = new SaveAsOptions(currentDocument.GetDateTimeForFirstReading(),
							currentDocument.GetDateTimeForLastReading(), displayFormat, currentDocument);
					}
				}
			}
			else
			{
				// plugins follow spec, so exposing center mtheod to show files filter and get options
				var addInInfo = currentDocument.GetAddInSettings(SpecialGuids.LogRangesAdditionalInformation);
				// The previous optionsResult is passed in and replaced by whatever the extension
				// returns.
				optionsResult = extensionFilters[typedExtension].ShowSaveAsOptionsPage(hWnd,
					currentDocument.DocumentGuid, typedExtension + "|" + addInInfo,
					currentDocument.GetDateTimeForFirstReading(),
					currentDocument.GetDateTimeForLastReading(), optionsResult);
			}
		}

		public int ShowTaskDialog(IntPtr handle, string text, string title, string ButtonText,
			ShowMBIcon icon)
		{
			try
			{
				// Any exception from the task dialog is reported as 0.
				return cTaskDialog.ShowCommandBox(new Win32Window(handle), title, text, string.Empty, string.Empty, string.Empty, string.Empty, ButtonText, true, eSysIcons.Information, eSysIcons.Warning);
			}
			catch
			{
				return 0;
			}
		}

        /// <summary>
        /// All open file dialogs made by TORLANOR
        /// </summary>
        public string ShowOpenFileDialog(IntPtr theFormHandle, string defaultExtension, string filters)
        {
			using (var ofd = new System.Windows.Forms.OpenFileDialog())
			{
                ofd.DefaultExt = defaultExtension;
                ofd.Filter = filters;
                ofd.CheckFileExists = true;
                ofd.CheckPathExists = true;
                // Stays empty unless the user picks an existing file and confirms.
                string ret = "";
                Control.FromHandle(theFormHandle).Invoke(new Action(() =>
                {
                    if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        ret = ofd.FileName;
                    }
                }));
                return ret;
            }
        }
	}

	/// <summary>
	/// A simple implementation of IWin32Window so we can construct the options new document asthis just needs a handle.
	/// </summary>
	class Win32Window : IWin32Window
	{
		private IntPtr handle;

		public Win32Window(IntPtr handle)
		{
			this.handle = handle;
		}
		public IntPtr Handle
		{
			get
			{
				return handle;
			}
		}
	}
}
