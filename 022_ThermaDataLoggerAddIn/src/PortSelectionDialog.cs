/*
 * Wraps a PortSelection control in a modal dialog and passes on its selected port and save flag,
 * which default to null and false when the inner control is absent.
 */
namespace ThermaDataLoggerAddIn
{
    using System.Windows;

    public partial class PortSelectionDialog
    {
        public PortSelectionDialog()
        {
            this.InitializeComponent();
        }

        public PortSelection.PortInfo SelectedPort
        {
            get
            {
                return this.portSelection != null ? this.portSelection.SelectedPort : null;
            }
        }

        public bool SaveSelectedPort
        {
            get
            {
                return this.portSelection != null && this.portSelection.SaveSelectedPort;
            }
        }

        private void ButtonSelect_Click(object sender, RoutedEventArgs e)
        {
            // With no selection the click does nothing and the dialog stays open; otherwise the
            // choice is written to the registry before DialogResult closes the dialog.
            if (this.SelectedPort != null)
            {
                PortSelection.SaveSelectedPortToRegistry(this.SelectedPort.Name, this.SaveSelectedPort);
                this.DialogResult = true;
            }
        }
    }
}
