/*
 * A WPF dialog that offers a colour for a named item and asks whether to save it for the current
 * file, as the application default, or both. The constructor sets the window's DataContext to the
 * view model and sets the starting colour and a title whose spelling depends on the build type.
 * The two nullable check-state properties decide whether the choose button is enabled. Each of the
 * three click handlers records a SaveColourAs value, sets DialogResult to true and closes the
 * window, so SelectedColor and ColourSaveChoice hold the outcome afterwards.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using TORLANOR.ThermaDataStudio.Extension.Utils;

namespace TORLANOR.DataViewers.SciGraph.Dialogs
{
    /// <summary>
    /// Interaction logic for ColorPickerWindow.xaml
    /// </summary>
    public partial class ColorPickerWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for SelectedColor; the setter raises PropertyChanged only when the value
        /// actually differs.
        /// </summary>
        private Color _SelectedColor;
        private string _WindowTitle;
        private readonly SciChartViewModel vm;

        /// <summary>
        /// vm is stored before InitializeComponent because ExpanderBackground dereferences it.
        /// </summary>
        internal ColorPickerWindow(SciChartViewModel vm, Color color, string itemName, BuildType build)
        {
            this.vm = vm;

            InitializeComponent();

            DataContext = vm;
            SelectedColor = color;

            // Only the TDAS build gets the "Color" spelling; every other build type gets "Colour".
            if (build == BuildType.TDAS)
            {
                WindowTitle = "Choose Color for " + itemName;
            }
            else
            {
                WindowTitle = "Choose Colour for " + itemName;
            }

            // Stays Unknown if the window is closed without any of the three buttons, which also
            // leaves DialogResult unset.
            ColourSaveChoice = SaveColourAs.Unknown;
        }

        /// <summary>
        /// Invokes the view model's delegate on every read and raises no change notification, so it
        /// reflects the brush at the moment it is read.
        /// </summary>
        public Brush ExpanderBackground => vm.AxisBackingColor.Invoke();

        public Color SelectedColor
        {
            get => _SelectedColor;
            set
            {
                if (value != _SelectedColor)
                {
                    _SelectedColor = value;
                    NotifyPropertyChanged(nameof(SelectedColor));
                }
            }
        }

        public string WindowTitle
        {
            get => _WindowTitle;
            set
            {
                if (value != _WindowTitle)
                {
                    _WindowTitle = value;
                    NotifyPropertyChanged(nameof(WindowTitle));
                }
            }
        }

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Starts true while DefaultDocument starts false, which matches _ChooseButtonEnabled
        /// starting as true.
        /// </summary>
        private bool? _CurrentDocument = true;
        public bool? CurrentDocument
        {
            get => _CurrentDocument;
            set
            {
                if (value != _CurrentDocument)
                {
                    _CurrentDocument = value;
                    // The button state is recomputed before the notification, so listeners see
                    // both values already updated.
                    UpdateChooseButton();
                    NotifyPropertyChanged(nameof(CurrentDocument));
                }
            }
        }

        private bool? _DefaultDocument = false;
        public bool? DefaultDocument
        {
            get => _DefaultDocument;
            set
            {
                if (value != _DefaultDocument)
                {
                    _DefaultDocument = value;
                    UpdateChooseButton();
                    NotifyPropertyChanged(nameof(DefaultDocument));
                }
            }
        }

        /// <summary>
        /// Enables the button when either option is true; null counts as not chosen. For example,
        /// Current false and Default null gives a disabled button.
        /// </summary>
        private void UpdateChooseButton()
        {
            var canClick = false;
            if (_DefaultDocument.HasValue)
            {
                if (_DefaultDocument.Value) canClick = true;
            }
            if (_CurrentDocument.HasValue)
            {
                if (_CurrentDocument.Value) canClick = true;
            }

            ChooseButton = canClick;
        }

        /// <summary>
        /// Flags allow both choices together; Unknown (0) means neither.
        /// </summary>
        [Flags]
        internal enum SaveColourAs
        {
            Unknown = 0,
            FileSpecific = 0x1,
            AppSpecific = 0x2
        }

        internal SaveColourAs ColourSaveChoice { get; set; }

        private void ClickChooseColourButton(object sender, RoutedEventArgs e)
        {
            // Resets before OR-ing, so an earlier choice cannot carry over; both options true
            // gives FileSpecific | AppSpecific (value 3).
            ColourSaveChoice = SaveColourAs.Unknown;
            if ((_DefaultDocument.HasValue && _DefaultDocument.Value)) ColourSaveChoice |= SaveColourAs.AppSpecific;
            if (_CurrentDocument.HasValue && _CurrentDocument.Value) ColourSaveChoice |= SaveColourAs.FileSpecific;

            DialogResult = true;
            Close();
        }

        private bool _ChooseButtonEnabled = true;
        public bool ChooseButton
        {
            get => _ChooseButtonEnabled;
            set
            {
                if (value != _ChooseButtonEnabled)
                {
                    _ChooseButtonEnabled = value;
                    NotifyPropertyChanged(nameof(ChooseButton));
                }
            }
        }

        /// <summary>
        /// Records only FileSpecific, whatever the check-box states are.
        /// </summary>
        private void ClickedOnThisFileButton(object sender, RoutedEventArgs e)
        {
            ColourSaveChoice = SaveColourAs.FileSpecific;
            DialogResult = true;
            Close();
        }

        private void ClickOnAllFilesButton(object sender, RoutedEventArgs e)
        {
            // Records only AppSpecific, ignoring the check boxes.
            ColourSaveChoice = SaveColourAs.AppSpecific;
            DialogResult = true;
            Close();
        }
    }
}
