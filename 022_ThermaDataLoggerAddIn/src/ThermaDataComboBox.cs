using System.Windows.Controls;

namespace ThermaDataLoggerAddIn
{
    /// <summary>
    /// The combo box CommonSettingUpLogger.xaml shows the alarm limit lists in.
    /// </summary>
    public class ThermaDataComboBox : ComboBox
    {
    }
}
