/*
 * Modal WPF dialog that checks a typed password against the one passed to its constructor. OK is
 * enabled only on an exact match, and OK sets DialogResult to true.
 */
using System.Windows;
using System.Windows.Controls;

namespace ThermaDataLoggerAddIn {
    /// <summary>
    /// Interaction logic for PasswordDialog.xaml
    /// </summary>
    public partial class PasswordDialog : Window {
        string _password;

        public PasswordDialog(string password) {
            _password = password;

            InitializeComponent();

            passwordBox.Focus();
        }

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e) {
            var passwordBox = sender as PasswordBox;
            if (passwordBox == null) return;

            // This is recomputed on every change, so OK turns off again as soon as the text stops
            // matching.
            buttonOK.IsEnabled = _password == passwordBox.Password;
        }

        private void Button_Click(object sender, RoutedEventArgs e) {
            this.DialogResult = true;
            this.Close();
        }
    }
}
