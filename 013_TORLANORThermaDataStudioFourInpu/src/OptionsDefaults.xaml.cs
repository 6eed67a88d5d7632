using System;
using System.Collections.Generic;
using System.ComponentModel;
using TORLANOR.ThermaDataStudio.AddInViews;
using PropertyChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using TORLANOR.ThermaDataStudio.FourInputLogger.Interfaces;
using MSDataSource.AddInViews;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
  /// <summary>
  /// This <see cref="UserControl"/> handles the saved default logger settings.
  /// </summary>
  internal partial class OptionsDefaults : UserControl, ISaveable, INotifyPropertyChanged, IDisposable
  {
    /// <summary>
    /// The host
    /// Identifies what page host this configuration user control is hosted in.
    /// </summary>
    private readonly IMSDataSourceHost8 _host;

    // Whether the controls for editing the selected default are shown
    private bool _showEditControls;

    public OptionsDefaults(IMSDataSourceHost8 host)
    {
      _host = host;
      InitializeComponent();
    }

    /// <summary>
    /// Gets the colour of the gradient.
    /// This is the colour of the 'curtain' that's drawn behind the options as chosen in the host, or white
    /// when there is no host
    /// </summary>
    public System.Windows.Media.Color GradientColour
    {
      get
      {
        // Without a host, the gradient is plain white from top to bottom.
        if (this._host == null)
        {
          return Colors.White;
        }

        return TORLANOR.ThermaDataStudio.AddInViews.ContractHelper.ConvertToColor(this._host.GetOptionsGradientColour());
      }
    }

    public Visibility ShowEditControls
    {
      get
      {
        // Hidden rather than Collapsed keeps the space of the edit controls, so the layout does
        // not shift when a default is chosen.
        return (_showEditControls ? Visibility.Visible : Visibility.Hidden);
      }
    }

    private ObservableCollectionWithNewEntry<LoggerSettingsRegistryWrapper> availableDefaults;
    public ObservableCollectionWithNewEntry<LoggerSettingsRegistryWrapper> AvailableDefaults
    {
      get
      {

        // Built on first read, including the read made by DefaultChooserEnabled. Later changes
        // reach DefaultChooserEnabled through Defaults_CollectionChanged.
        if (availableDefaults == null)
        {
          availableDefaults = new ObservableCollectionWithNewEntry<LoggerSettingsRegistryWrapper>(DefaultsManager.Items);
          availableDefaults.CollectionChanged += Defaults_CollectionChanged;
          NotifyPropertyChanged();
          NotifyPropertyChanged("DefaultChooserEnabled");
        }

        return availableDefaults;
      }
    }

    public bool DefaultChooserEnabled
    {
      get
      {
          return AvailableDefaults.Count > 0;
      }
    }

    /// <summary>
    /// Disposes of the collection of available defaults.
    /// </summary>
    public void Dispose()
    {
         // The collection exists only if AvailableDefaults was read at some point.
         availableDefaults?.Dispose();
    }

        /// <summary>
        /// This is here to satisfy the ISaveable interface
        /// </summary>
        public void Save()
        {
            // Takes the same path as the Save button. The handler ignores its arguments.
            var customControl = this.ControlHost;
            this.SaveButtonClicked(customControl, new RoutedEventArgs());
        }
        /// <summary>
        /// This is here to satisfy the ISaveable interface.
        /// </summary>
        public bool HasPendingChanges { get; }

        /// <summary>
        /// Raised when a property that the user interface binds to changes
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the PropertyChanged event
        /// </summary>
        /// <param name="propertyName"></param>
        /// <remarks></remarks>
        protected void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
          if (PropertyChanged != null)
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private void Defaults_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Adding or removing a default can change the count that enables the chooser.
            NotifyPropertyChanged("DefaultChooserEnabled");
        }

        /// <summary>
    /// When the logger settings combo is switched between items, we need to
    /// display or hide the edit controls.
    /// </summary>
    /// <remarks>
    /// When the user chooses the new entry, we don't show the edit controls - we carry
    /// out the new entry stuff in AddNewDefault and then clear the selection in the combo.
    /// </remarks>
    private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      var sndr = sender as ComboBox;
      if (sndr != null)
      {
        var settings = sndr.SelectedItem as ILoggerSettings;
        if (settings != null)
        {
          // If they select the new default option from the combo
          if (settings is LoggerSettingsNewEntry)
          {
            // After the name prompt, the selection is cleared so the new entry can be chosen
            // again. Clearing it re-enters this handler through the null branch below.
            _showEditControls = false;
            AddNewDefault();
            (sender as ComboBox).SelectedItem = null;
          }
          else
          {
            // Each selection gets a new view model, using the units the host reports at that
            // moment. This path dereferences _host.
            ControlHost.DataContext =
              new ConfigureInstrumentViewModel(
                settings as ILoggerSettings2, this._host.RequestDisplayFormat2().UnitsAsEnum);
            
            _showEditControls = true;
          }
        }

        else
        {
          // Reached for a cleared selection, including the clearing done after adding or deleting
          // a default.
          _showEditControls = false;
        }

        NotifyPropertyChanged("ShowEditControls");
      }
    }

        /// <summary>
        /// Handles the user selecting the new settings entry: prompts for a name and creates a new default
        /// with that name.
        /// </summary>
        private void AddNewDefault()
        {
            var customControl = ControlHost;
            using (var form = new ChooseNewDefaultName())
            {
                // Existing names are passed in so the new name cannot repeat one. Nothing is added
                // unless the dialog returns OK.
                form.SetBlacklistedItems(DefaultsManager.Items);
                var found = form.ShowDialog();
                if (found == System.Windows.Forms.DialogResult.OK)
                {
                    CreateNewDefault(form.NewName);
                }
            }
        }


    /// <summary>
    /// Adds a new default with the given name
    /// </summary>
    /// <param name="value">The value.</param>
    private static void CreateNewDefault(string value)
    {
      DefaultsManager.Items.Add(value);
    }

    /// <summary>
    /// When the user presses the delete button to delete one of the saved configurations, they actually come here...
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    /// <remarks>
    /// The selection is cleared, the edit controls are hidden and the matching entry is removed from the
    /// available defaults
    /// </remarks>
    private void DeleteButtonClicked(object sender, RoutedEventArgs e)
    {
       var customControl = ControlHost;
      if (customControl != null)
      {
        // Stays empty when no default is being edited, and then nothing is removed.
        string DeleteThisLogger = string.Empty;

        var vm = customControl.DataContext as ConfigureInstrumentViewModel;
        if (vm != null)
        {
          DeleteThisLogger = vm.Settings.InstrumentName;
        }

        // Clearing the selection re-enters ComboBox_SelectionChanged, which also hides the edit
        // controls. The name was read beforehand.
        defaultSelectionCombo.SelectedIndex = -1;
        _showEditControls = false;

        // Make everything recalculate
        NotifyPropertyChanged(string.Empty);
        NotifyPropertyChanged("ShowEditControls");
        NotifyPropertyChanged("DefaultChooserEnabled");

        if (!string.IsNullOrEmpty(DeleteThisLogger))
        {
          var settingsToRemove = default(LoggerSettingsRegistryWrapper);

          // If names repeat, the last match is the one removed, and only one entry goes per click.
          foreach (var item in availableDefaults)
          {
            if (item != null)
            {
              if (item.InstrumentName == DeleteThisLogger)
              {
                settingsToRemove = item;
              }
            }
          }

          if (settingsToRemove != null)
          {
            availableDefaults.Remove(settingsToRemove);
          }
        }
      }
    }

    /// <summary>
    /// On the save button clicked.
    /// Stores the settings being edited in the defaults.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
    private void SaveButtonClicked(object sender, RoutedEventArgs e)
    {
       var customControl = ControlHost;
      if (customControl != null)
      {
        var vm = customControl.DataContext as ConfigureInstrumentViewModel;
        if (vm != null)
        {
          // Nothing is saved until a default has been selected and its view model set.
          DefaultsManager.UpdateItem(vm.Settings);
        }
      }
    }
  }
}
