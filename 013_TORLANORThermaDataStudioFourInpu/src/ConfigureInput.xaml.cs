namespace TORLANOR.ThermaDataStudio.FourInputLogger {
  using System.Windows.Controls;

  /// <summary>
  /// Interaction logic for ConfigureInput.xaml
  /// </summary>
  public partial class ConfigureInput : UserControl {
    public ConfigureInput() {
      // Builds the HighLimit and LowLimit fields declared in the XAML.
      InitializeComponent();
    }
  }
}
