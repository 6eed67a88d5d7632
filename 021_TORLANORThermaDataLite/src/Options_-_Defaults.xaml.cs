/*
 * Backs an options page where the user picks, creates and edits stored default instrument
 * settings. The page binds to AvailableDefaults, a lazily built wrapper over DefaultsManager.Items
 * that puts a placeholder entry ahead of the real ones, and turns the wrapper's collection changes
 * into DefaultChooserEnabled notifications. Choosing the placeholder opens a naming dialog and
 * adds a new registry-backed default. Choosing a real entry loads it into the hosted
 * ConfigureInstrumentUserControl and shows the edit controls. Saving, through ISaveable or the
 * save button, writes the hosted control's settings back through DefaultsManager only when they
 * are valid.
 */
using TORLANOR.ThermaDataLite.Properties;
using TORLANOR.ThermaDataStudio.AddInViews;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using PropertyChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;

namespace TORLANOR.ThermaDataLite
{
    /// <summary>
    /// Interaction logic for Options - Defaults.xaml
    /// </summary>
    internal partial class Options___Defaults : INotifyPropertyChanged, ISaveable, IDisposable
    {
        public Options___Defaults(IMSDataSourceHost8 host)
        {
            _host = host;
            InitializeComponent();
            // The hosted control is created here, and chChild reads it back from ControlHost.Child
            // by cast, so putting a control of another type in ControlHost.Child would make
            // chChild throw.
            ControlHost.Child = new ConfigureInstrumentUserControl();
        }

        /// <summary>
        /// With a null host the gradient falls back to white.
        /// </summary>
        public System.Windows.Media.Color GradientColour => _host != null ? ContractHelper.ConvertToColor(_host.GetOptionsGradientColour()) : System.Windows.Media.Colors.White;

        /// <summary>
        /// Hidden rather than Collapsed, so the edit controls keep their layout space while they
        /// are not shown.
        /// </summary>
        public Visibility ShowEditControls => _showEditControls ? Visibility.Visible : Visibility.Hidden;

        private readonly IMSDataSourceHost8 _host;
        private bool _showEditControls;
        private ObservableCollectionWithNewEntry<LoggerSettingsRegistryWrapper> availableDefaults;

        public ObservableCollectionWithNewEntry<LoggerSettingsRegistryWrapper> AvailableDefaults
        {
            get
            {
                // The wrapper is built once on first read and then reused, so CollectionChanged is
                // subscribed only once and bindings are told of the new collection.
                if (availableDefaults == null)
                {
                    availableDefaults = new ObservableCollectionWithNewEntry<LoggerSettingsRegistryWrapper>(DefaultsManager.Items);
                    availableDefaults.CollectionChanged += Defaults_CollectionChanged;
                    NotifyPropertyChanged();
                    NotifyPropertyChanged(nameof(DefaultChooserEnabled));

                }
                return availableDefaults;
            }
        }
        public bool DefaultChooserEnabled
        {
            // Count includes the placeholder entry, so even a registry key with no subkeys gives 0
            // + 1 > 0 and this returns true.
            get { return AvailableDefaults.Count > 0; }
        }

        public void Dispose()
        {
            // Disposing the wrapper also disposes the registry collection it wraps, which is
            // DefaultsManager.Items.
            availableDefaults?.Dispose();
            ControlHost?.Dispose();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void Save()
        {
            var ucic = chChild;
            // Reuses the save button's handler so both save paths share the same validity check.
            SaveButtonClicked(ucic, new RoutedEventArgs());
        }

        public bool HasPendingChanges { get; }

        protected void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void Defaults_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any change to the defaults can change the wrapper's Count, so the enabled state is
            // announced again.
            NotifyPropertyChanged(nameof(DefaultChooserEnabled));
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cb = sender as ComboBox;
            if (cb != null)
            {
                var newSelection = cb.SelectedItem as ILoggerSettings;
                if (newSelection != null)
                {
                    // The placeholder entry starts the creation of a new default instead of being
                    // edited.
                    if (newSelection is LoggerSettingsNewEntry)
                    {
                        _showEditControls = false;
                        // After the dialog closes, the selection is cleared so the placeholder is
                        // not left selected and picking it again raises this handler again.
                        AddNewDefault();
                        (sender as ComboBox).SelectedItem = null;
                    }
                    else
                    {
                        // The host is given to the control before the chosen settings are loaded,
                        // using the same DefaultsInstrumentType that GetItem applies to registry
                        // items.
                        chChild.Initialise(_host);
                        chChild.Initialise(newSelection, new ProductVariants.DefaultsInstrumentType(), null);
                        _showEditControls = true;
                    }
                }
                else
                {
                    // An empty selection hides the edit controls.
                    _showEditControls = false;
                }
                NotifyPropertyChanged(nameof(ShowEditControls));
            }
        }

        private void AddNewDefault()
        {
            var x = chChild;
            using (var dg = new ChooseNewDefaultName())
            {
                dg.SetBlacklistedItems(DefaultsManager.Items);
                // Only an OK result creates a default; cancelling leaves the registry untouched.
                if (dg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    CreateNewDefault(dg.NewName);
                }
            }
        }

        private void CreateNewDefault(string value)
        {
            // Uses the string overload of Add, which creates a subkey named value holding only an
            // InstrumentName value; that method raises no collection event itself.
            DefaultsManager.Items.Add(value);
        }

        private void SaveButtonClicked(object sender, RoutedEventArgs e)
        {
            var ucic = chChild;
            // Missing or invalid settings are not saved, and no error is reported.
            if (ucic != null && ucic.SettingsIsValid)
            {
                DefaultsManager.UpdateItem(ucic.Settings);
            }
        }

        public ConfigureInstrumentUserControl chChild
        {
            get { return (ConfigureInstrumentUserControl) ControlHost.Child; }
            set { ControlHost.Child = value; }
        }
    }
}
