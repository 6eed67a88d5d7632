/*
 * Modal WPF dialog that collects a new password typed twice. OK is enabled only while both boxes
 * hold the same non-empty text, and closing through OK sets DialogResult to true.
 */
using System.Windows;
using System.Windows.Controls;

namespace ThermaDataLoggerAddIn {
    /// <summary>
    /// Interaction logic for NewPasswordDialog.xaml
    /// </summary>
    public partial class NewPasswordDialog : Window {
        public NewPasswordDialog() {
            InitializeComponent();

            newPassword1.Focus();
        }

        public string Password {
	        get {
		        // Reads the second box, which equals the first whenever OK could be pressed.
		        if (newPassword2 != null) return newPassword2.Password;
		        return string.Empty;
	        }
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e) {
            this.DialogResult = true;
            this.Close();
        }

        private void newPassword1_PasswordChanged(object sender, RoutedEventArgs e) {
            // Both PasswordChanged handlers run this same check, so the button state is correct
            // whichever box was edited last.
            buttonOK.IsEnabled = !string.IsNullOrEmpty(newPassword1.Password) &&
                newPassword1.Password == newPassword2.Password;
        }

        private void newPassword2_PasswordChanged(object sender, RoutedEventArgs e) {
            buttonOK.IsEnabled = !string.IsNullOrEmpty(newPassword1.Password) &&
                newPassword1.Password == newPassword2.Password;
        }
    }
}
