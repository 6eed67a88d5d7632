/*
 * Turns the radio-button choices in a WPF dialog into sensor types and measurement limits for a
 * new application. Each getter reads the buttons' IsChecked state at the moment it is called, so
 * callers read them after ShowDialog returns true, which Create_Click causes. Sensor 1 drives the
 * internal limits and sensor 2 the external ones.
 */
namespace ThermaDataLoggerAddIn
{
    using System.Windows;

    using ThermaDataLoggerAddIn.Properties;

    public partial class NewApplicationSettings : Window
    {
        public NewApplicationSettings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Plain auto-property that nothing in this class sets or reads, so it only holds what a
        /// caller stores in it.
        /// </summary>
        public string ApplicationName { get; set; }

        public InputType Sensor1Type
        {
            get
            {
                // IsChecked is a nullable bool, so comparing with true treats both false and null
                // as unchecked.
                if (this.sensor1TemperatureRadioButton.IsChecked == true)
                {
                    return InputType.Temperature;
                }

                // With neither sensor 1 button checked, the type falls back to Unknown.
                return this.sensor1HumidityRadioButton.IsChecked == true ? InputType.Humidity : InputType.Unknown;
            }
        }

        public InputType Sensor2Type
        {
            get
            {
                if (this.sensor2TemperatureRadioButton.IsChecked == true)
                {
                    return InputType.Temperature;
                }

                // Sensor 2 maps to None when its not-present button is checked; any other state,
                // including no button checked, gives Unknown.
                return this.sensor2NotPresentRadioButton.IsChecked == true ? InputType.None : InputType.Unknown;
            }
        }

        public ThermaDataLoggerTemperature InternalHighLimit
        {
            get
            {
                // A temperature sensor 1 gives a 125 °C high limit, a humidity one gives 100 RH,
                // and no choice gives a 0 °C placeholder.
                if (this.sensor1TemperatureRadioButton.IsChecked == true)
                {
                    return new ThermaDataLoggerTemperature(125M, TemperatureIsIn.DegreesC);
                }

                if (this.sensor1HumidityRadioButton.IsChecked == true)
                {
                    return new ThermaDataLoggerTemperature(100M, TemperatureIsIn.RelativeHumidity);
                }

                return new ThermaDataLoggerTemperature(0M, TemperatureIsIn.DegreesC);
            }
        }

        public ThermaDataLoggerTemperature InternalLowLimit
        {
            get
            {
                if (this.sensor1TemperatureRadioButton.IsChecked == true)
                {
                    return new ThermaDataLoggerTemperature(-40M, TemperatureIsIn.DegreesC);
                }

                if (this.sensor1HumidityRadioButton.IsChecked == true)
                {
                    return new ThermaDataLoggerTemperature(0M, TemperatureIsIn.RelativeHumidity);
                }

                return new ThermaDataLoggerTemperature(0M, TemperatureIsIn.DegreesC);
            }
        }

        public ThermaDataLoggerTemperature ExternalHighLimit
        {
            get
            {
                if (this.sensor2TemperatureRadioButton.IsChecked == true)
                {
                    // Only a temperature sensor 2 gets a real range (-40 to 85 °C); otherwise both
                    // external limits are 0 °C.
                    return new ThermaDataLoggerTemperature(85.0M, TemperatureIsIn.DegreesC);
                }

                return new ThermaDataLoggerTemperature(0M, TemperatureIsIn.DegreesC);
            }
        }

        public ThermaDataLoggerTemperature ExternalLowLimit
        {
            get
            {
                if (this.sensor2TemperatureRadioButton.IsChecked == true)
                {
                    return new ThermaDataLoggerTemperature(-40M, TemperatureIsIn.DegreesC);
                }

                return new ThermaDataLoggerTemperature(0M, TemperatureIsIn.DegreesC);
            }
        }

        private void Create_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to true is what lets the ShowDialog caller see that the user
            // confirmed.
            this.DialogResult = true;
            this.Close();
        }
    }
}
