/*
 * Shows a getting-started page whose background colour comes from the host's options and whose
 * notes text depends on the audience the host reports; the page has nothing to save.
 */
using System.ComponentModel;
using System.Windows.Media;
using TORLANOR.ThermaDataStudio.AddInViews;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using TORLANOR.ThermaDataStudio.Help;

namespace TORLANOR.ThermaDataStudio.EmailAlerts
{
    /// <summary>
    /// Interaction logic for EmailGettingStarted.xaml
    /// </summary>
    public partial class EmailGettingStarted : System.Windows.Controls.UserControl, ISaveable, INotifyPropertyChanged
    {
        #region Fields & Properties

        /// <summary>
        /// A null host is tolerated: the colour falls back to white and Notes returns the second
        /// resource text.
        /// </summary>
        private IAlertViewerHost theHost = null;

        #endregion Fields & Properties

        internal EmailGettingStarted(IAlertViewerHost host)
        {
            theHost = host;
            InitializeComponent();
        }

        /// <summary>
        /// Get the Therma Data Studio Gradient Color for 
        /// the BackGround of the Page
        /// </summary>
        public Color GradientColour
        {
            get
            {
                if (theHost == null)
                    return Colors.White;

                return theHost.GetOptionsGradientColour().ConvertToColor();
            }
        }

        /// <summary>
        /// Text for the Notes Section of the Getting Started 
        /// tab page
        /// </summary>
        public string Notes
        {
            get
            {
                // Only a host that implements ITellYouWhichTargetAudience and reports that
                // specific audience gets the first text. Any other host, including one without the
                // interface, gets the alternate text.
                ITellYouWhichTargetAudience targetAudienceTorF = theHost as ITellYouWhichTargetAudience;
                if (targetAudienceTorF != null && targetAudienceTorF.GetTargetAudience() == TargetAudience.Fluke)
                    return Properties.Resources.Getting_Started_Text; 
                else
                    return Properties.Resources.Getting_Started_Text_TORLANOR;
            }
        }

        #region ISaveable Members

        public void Save()
        {
            //no op
        }

        /// <summary>
        /// Always false because this page holds no editable state.
        /// </summary>
        public bool HasPendingChanges => false;

        #endregion ISaveable Members

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion INotifyPropertyChanged Members
    }
}
