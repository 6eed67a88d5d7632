namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
  using System.Windows.Controls;

  /// <summary>
  /// The settings page of the settings dialog; its DataContext is the dialog's ConfigureInstrumentViewModel.
  /// </summary>
  public partial class ConfigureInstrumentUserControl : UserControl
  {
    public ConfigureInstrumentUserControl()
    {
      InitializeComponent();
    }
  }
}
