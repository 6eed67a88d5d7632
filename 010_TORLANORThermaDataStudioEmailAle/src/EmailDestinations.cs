/*
 * Lets the user keep a list of email recipients. The constructor loads stored address strings from
 * application settings into an observable collection that backs a list box. Each text change
 * revalidates the typed address and enables or disables the add button, and the Enter command or
 * the button appends a new MailAddress. Validation first rewrites the domain into ASCII form, then
 * matches a pattern, with the domain mapper reporting failure through a shared flag. Save writes
 * the addresses shown in the list box back to settings as plain strings, replacing whatever was
 * stored.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Net.Mail;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using TORLANOR.ThermaDataStudio.AddInViews;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using TORLANOR.ThermaDataStudio.EmailAlerts.Properties;

namespace TORLANOR.ThermaDataStudio.EmailAlerts
{
    /// <summary>
    /// Interaction logic for EmailDestinations.xaml
    /// </summary>
    public partial class EmailDestinations : System.Windows.Controls.UserControl, ISaveable, INotifyPropertyChanged
    {
        /// <summary>
        /// Executing this command runs the same handler as the add button, and its CanExecute
        /// mirrors the button's enabled state, so it accepts only text that passed validation.
        /// </summary>
        public static RoutedCommand EnterOnEmailCommand = new RoutedCommand();

        #region Fields & Properties

        /// <summary>
        /// Source of the options gradient colour; when it is null, GradientColour falls back to
        /// white.
        /// </summary>
        private IAlertViewerHost theHost = null;
        /// <summary>
        /// Set by DomainMapper when IDN conversion fails and read by IsValidEmail after the
        /// replace, so both must run within the same validation call; IsValidEmail clears it at the
        /// start.
        /// </summary>
        private bool invalid;

        internal EmailDestinations(IAlertViewerHost host)
        {
            theHost = host;
            EmailAddresses = new ObservableCollection<MailAddress>();
            InitializeComponent();
            if (Settings.Default.EmailsToSendTo != null)
            {
                foreach (var emailString in Settings.Default.EmailsToSendTo)  
                {
                    // MailAddress parses each stored string; a string it cannot parse raises an
                    // exception here, during construction.
                    EmailAddresses.Add(new MailAddress(emailString));
                }
            }

            // Starts disabled because the text box starts empty; the text-changed handler enables
            // it once the input validates.
            AddEmailAddressButton.IsEnabled = false;
        }

        private void EnterOnEmailCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            AddPhoneNumber_Click(sender, e);
        }

        private void EnterOnEmailCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command is allowed only when the event source is this control itself, and then
            // only if the current text validated.
            if (e.Source is EmailDestinations)
            {
                e.CanExecute = AddEmailAddressButton.IsEnabled;
            }
            else
            {
                e.CanExecute = false;
            }
        }

        /// <summary>
        /// bound to the ListBox
        /// </summary>
        public ObservableCollection<MailAddress> EmailAddresses { get; set; }

        #endregion Fields & Properties

        #region Email Addresses

        public Color GradientColour
        {
            get
            {
                if (theHost == null)
                    return Colors.White;

                return theHost.GetOptionsGradientColour().ConvertToColor();
            }
        }

        private void AddPhoneNumber_Click(object sender, RoutedEventArgs e)
        {
            // Adds without revalidating, relying on the button and command being enabled only for
            // valid text. Clearing the text then fires the text-changed handler, which disables
            // the button again because an empty string is invalid.
            EmailAddresses.Add(new MailAddress(addEmailAddress.Text));
            addEmailAddress.Text = string.Empty;
        }

        private void DeleteRow_Click(object sender, RoutedEventArgs e)
        {
            // Selected items are copied first because removing from the collection changes
            // listBox1.SelectedItems, which would otherwise be modified while it is being
            // enumerated.
            var addressesToRemove = new List<MailAddress>();
            foreach (MailAddress emailTobeRemoved in listBox1.SelectedItems)
            {
                addressesToRemove.Add(emailTobeRemoved);
            }
            foreach (var mailAddress in addressesToRemove)
            {
                EmailAddresses.Remove(mailAddress);
            }
        }

        private void AddEmailAddress_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            //make sure that the email address can be parsed
            if (IsValidEmail(addEmailAddress.Text))
            {
                AddEmailAddressButton.IsEnabled = true;
            }
            else
            {
                //If it can't be then we can't add
                AddEmailAddressButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// Check Email Address only letters and symbols are allowed
        /// </summary>
        private bool IsValidEmail(string strIn)
        {
            invalid = false;
            if (String.IsNullOrEmpty(strIn))
                return false;

            // Use IdnMapping class to convert Unicode domain names. 
            try
            {
                strIn = Regex.Replace(strIn, @"(@)(.+)$",
                                      DomainMapper,
                                      RegexOptions.None, TimeSpan.FromMilliseconds(200));
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }

            // DomainMapper sets this flag instead of throwing, so a domain that IdnMapping rejects
            // ends validation here.
            if (invalid)
                return false;

            // Return true if strIn is in valid e-mail format. 
            try
            {
                // The local part must be either a quoted string or start and end with a letter or
                // digit with no consecutive dots. The domain must be either a bracketed
                // dotted-quad literal or dot-separated labels ending in a final label of 2 to 24
                // characters. A timeout counts as invalid.
                return Regex.IsMatch(strIn,
                                     @"^(?(\"")(\"".+?(?<!\\)\""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" +
                                     @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$",
                                     RegexOptions.IgnoreCase,
                                     TimeSpan.FromMilliseconds(250));
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }
        }

        /// <summary>
        /// Match evaluator for the replace in IsValidEmail: group 1 is the '@', group 2 is the
        /// domain that IdnMapping converts.
        /// </summary>
        private string DomainMapper(Match match)
        {
            // IdnMapping class with default property values.
            var idn = new IdnMapping();


            string domainName = match.Groups[2].Value;
            try
            {
                domainName = idn.GetAscii(domainName);
            }
            catch (ArgumentException)
            {
                // The original domain text stays in the result, and the flag makes IsValidEmail
                // reject it.
                invalid = true;
            }
            return match.Groups[1].Value + domainName;
        }
        #endregion Email Addresses

        #region General

        //This is the OnOK Event
        public void Save()
        {
            // With nothing listed, stored addresses become an empty collection rather than null,
            // so the constructor's loop has nothing to load.
            if (listBox1.Items.Count == 0)
            {
                Settings.Default.EmailsToSendTo = new System.Collections.Specialized.StringCollection();
                Settings.Default.Save();
                return;
            }

            if (Settings.Default.EmailsToSendTo == null)
            {
                Settings.Default.EmailsToSendTo = new System.Collections.Specialized.StringCollection();
            }
           // Cleared and refilled, so the stored order follows the list box and removed entries
           // disappear.
           Settings.Default.EmailsToSendTo.Clear();
            foreach (var o in listBox1.Items)
            {
                // Only MailAddress items are kept, and only their Address property is stored.
                MailAddress emailAddress = o as MailAddress;
                if(emailAddress != null)
                    Settings.Default.EmailsToSendTo.Add(emailAddress.Address);
            }
            Settings.Default.Save();
        }

        /// <summary>
        /// Always false: edits are not tracked, and they persist only when Save is called.
        /// </summary>
        public bool HasPendingChanges => false;

        #endregion General

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion INotifyPropertyChanged Members
    }
}
