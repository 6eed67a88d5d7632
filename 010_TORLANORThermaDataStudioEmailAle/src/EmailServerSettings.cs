using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Media;
using AegisImplicitMail;

namespace TORLANOR.ThermaDataStudio.EmailAlerts
{
    /// <summary>
    /// contains the Email and Server Configuration for this mailer.
    /// </summary>
    internal class EmailServerSettings : INotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>
        /// Contains a set of strings and their test results, this helps to report valid or not for a server DNS name
        /// </summary>
        public ConcurrentDictionary<string, bool> dnsLookupResults = new ConcurrentDictionary<string, bool>();

        /// <summary>
        /// Delegate back to the main UI to suggest server details based on the "From" mail address
        /// </summary>
        private readonly Action<string> _suggestServerDetails;

        public EmailServerSettings(Action<string> suggestServerDetails)
        {
            // The callback may be null, since every call to it goes through ?.Invoke.
            _suggestServerDetails = suggestServerDetails;
        }

        public event PropertyChangedEventHandler PropertyChanged;



        // This method is called by the Set accessor of each property.
        // The CallerMemberName attribute that is applied to the optional propertyName
        // parameter causes the property name of the caller to be substituted as an argument.
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        public Color GradientColour
        {
            get { return _GradientColour; }
            // Unlike the other setters, this one doesn't recheck the test button.
            set { _GradientColour = value; OnPropertyChanged("GradientColour"); }
        }


        /// <summary>
        /// Does the SMTP configuration look OK?
        /// </summary>
        public bool SMTPConfigured
        {
            get { return _SMTPConfigured; }
            set
            {
                _SMTPConfigured = value;
                OnPropertyChanged("SMTPConfigured");
                TestEmailButtonEnable = CheckLiveSettings();
            }
        }

        private Color _GradientColour;
        private bool _SMTPConfigured;
        private object _GmailConfigured;
        private string _GMailID;
        private ImageSource _PersonImage;
        private string _GMailName;
        private string _GMailEmail;
        private string _SMTPPasswordEntered;
        private string _SMTPUserNameEntered;
        private int _SMTPPortEntered;
        private string _SMTPServerEntered;
        private string _SMTPMailFrom;
        private bool _TestEmailButtonEnable;
        private SslMode _UseSSL;

        /// <summary>
        /// Is GMAIL configured - set when the connection has been tested (in the past)
        /// </summary>
        public object GmailConfigured
        {
            get { return _GmailConfigured; }
            set { _GmailConfigured = value; OnPropertyChanged("GmailConfigured"); TestEmailButtonEnable=CheckLiveSettings(); }
        }


        /// <summary>
        /// GMAIL ID of the user who has logged in
        /// </summary>
        public string GMailID
        {
            get { return _GMailID; }
            set { _GMailID = value; OnPropertyChanged("GMailID"); TestEmailButtonEnable = CheckLiveSettings(); }
        }


        /// <summary>
        /// Source for the image selected by the user logged into GMAIL
        /// </summary>
        public ImageSource PersonImage
        {
            get { return _PersonImage; }
            // Setting the Gmail image also rechecks the button, although the check depends only on
            // GmailConfigured and the SMTP fields.
            set { _PersonImage = value; OnPropertyChanged("PersonImage"); TestEmailButtonEnable = CheckLiveSettings(); }
        }

        /// <summary>
        /// Name of the user logged into GMAIL
        /// </summary>
        public string GMailName
        {
            get { return _GMailName; }
            set { _GMailName = value; OnPropertyChanged("GMailName"); TestEmailButtonEnable = CheckLiveSettings(); }
        }

        /// <summary>
        /// Email address of the user logged into GMAIL email address
        /// </summary>
        public string GMailEmail
        {
            get { return _GMailEmail; }
            set { _GMailEmail = value; OnPropertyChanged("GMailEmail"); TestEmailButtonEnable = CheckLiveSettings(); }
        }

        /// <summary>
        /// Entered SMTP password
        /// </summary>
        public string SMTPPasswordEntered
        {
            get { return _SMTPPasswordEntered; }
            set { _SMTPPasswordEntered = value; OnPropertyChanged("SMTPPasswordEntered"); TestEmailButtonEnable = CheckLiveSettings(); }
        }

        /// <summary>
        /// Entered SMTP account name
        /// </summary>
        public string SMTPUserNameEntered
        {
            get { return _SMTPUserNameEntered; }
            set { _SMTPUserNameEntered = value; OnPropertyChanged("SMTPUserNameEntered"); TestEmailButtonEnable = CheckLiveSettings(); }
        }

        /// <summary>
        /// The Port to connect to on the SMTP server 
        /// </summary>
        public int? SMTPPortEntered
        {
            get { return (int?)_SMTPPortEntered; }
            // A null port is ignored and the previous value is kept, but the change notification
            // and the button recheck still run.
            set { if (value != null) _SMTPPortEntered = (int)value; OnPropertyChanged("SMTPPortEntered"); TestEmailButtonEnable = CheckLiveSettings(); }
        }

        /// <summary>
        /// The DNS name of the SMTP server
        /// </summary>
        public string SMTPServerEntered
        {
            get { return _SMTPServerEntered; }
            set { _SMTPServerEntered = value; OnPropertyChanged("SMTPServerEntered"); TestEmailButtonEnable = CheckLiveSettings(); }
        }

        /// <summary>
        /// The email address which sends messages ("from")
        /// </summary>
        public string SMTPMailFrom
        {
            get { return _SMTPMailFrom; }
            set { _SMTPMailFrom = value; OnPropertyChanged("SMTPMailFrom");
                TestEmailButtonEnable = CheckLiveSettings();

                // is the call from the user one (via LostFocus), or from the UI updates (via the ViewModel, which has set this flag)
                if (SettingFromCIAUpdateUI) return;

                // the user has edited the text
                if (SMTPServerEntered == null || SMTPServerEntered.Length < 2)
                {
                    if (IsValidEmail(value))
                    {
                        _suggestServerDetails?.Invoke(value);
                    }
                    else
                    {
                        // An empty string tells the UI to show no suggestion.
                        _suggestServerDetails?.Invoke(string.Empty);    // a valid email address is needed, but lets not confuse the user with errors until they've typed something that looks good
                    }
                }
                else
                {
                    _suggestServerDetails?.Invoke(string.Empty);    // the user has already set the server name
                }
            }
        }


  

        /// <summary>
        /// The test email button is enabled or not, handling enough bound properties so that it reports near to realtime as the user is editing
        /// </summary>
        public bool TestEmailButtonEnable
        {
            get { return _TestEmailButtonEnable; }
            set { _TestEmailButtonEnable = value; OnPropertyChanged("TestEmailButtonEnable"); }
        }

        /// <summary>
        /// Whether or not to use SSL
        /// </summary>
        public SslMode UseSSL
        {
            get { return _UseSSL; }
            set { _UseSSL = value; OnPropertyChanged("UseSSL"); TestEmailButtonEnable = CheckLiveSettings(); }
        }

        /// <summary>
        /// Check key settings - enough to enable or disable the email testing button, doesn't send the email
        /// </summary>
        /// <returns></returns>
        private bool CheckLiveSettings()
        {
            // When a Gmail account is linked (any non-null value), all SMTP checks are skipped and
            // the button is enabled.
            if (GmailConfigured == null)
            {
                if (string.IsNullOrEmpty(SMTPPasswordEntered)) return false;
                // Password and user name must each be at least 2 characters.
                if (SMTPPasswordEntered.Length < 2) return false;


                if (string.IsNullOrEmpty(SMTPUserNameEntered)) return false;
                if (SMTPUserNameEntered.Length < 2) return false;


                // The getter never returns null, so only the range matters: ports 2 to 65535 pass,
                // and 0 or 1 disables the button.
                if ((SMTPPortEntered < 2) || (SMTPPortEntered > 65535)) return false;


                if (string.IsNullOrEmpty(SMTPServerEntered)) return false;
                var res = CheckDNSForServerName(SMTPServerEntered);
                // A pending lookup counts as not ready. The button is re-evaluated when the
                // background thread raises "SMTPServerEntered" and the binding queries the indexer
                // again.
                if (res == null) return false;
                if (res != null)
                    if (res == false) return false;

                if (string.IsNullOrEmpty(SMTPMailFrom)) return false;
                if (IsValidEmail(SMTPMailFrom) == false) return false;
            }


            return true;
        }

        /// <summary>
        /// Called to check the DNS for the server name, the call returns quickly and reports later
        /// </summary>
        /// <param name="source"></param>
        public void CheckDNSForServerNameThread(object source)
        {
            var serverName = source as string;
            // A non-string or empty argument returns without storing a result.
            if (string.IsNullOrEmpty(serverName)) return;
            try
            {
                var hi = Dns.GetHostEntry(serverName);
                // If the name resolves to no addresses, nothing is stored and no notification is
                // raised, so the next check starts another lookup.
                if (hi != null)
                {
                    if (hi.AddressList.Length > 0)
                    {
                        dnsLookupResults[serverName] = true;
                        // This is raised on the worker thread, not the UI thread.
                        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SMTPServerEntered"));   // trigger a property change notification
                    }
                }
            }
            catch
            {
                // Any failure of the lookup, not only an unknown name, marks the name as
                // unresolvable.
                dnsLookupResults[serverName] = false;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SMTPServerEntered"));   // trigger a property change notification
            }
        }

        /// <summary>
        /// Called to start a lookup on that server name (or read the result already found). While this call is pending it returns null.
        /// </summary>
        /// <param name="serverName">string containng a DNS name</param>
        /// <returns> Returns null if it's not yet been checked, true if it resolves, false if it doesn't</returns>
        public bool? CheckDNSForServerName(string serverName)
        {
            // Results stay cached for the life of this object, so a name that failed is reported
            // as failed until it is overwritten.
            if (dnsLookupResults.ContainsKey(serverName))
            {
                return dnsLookupResults[serverName];
            }
            // One new thread starts for each call on a name without a stored result, so repeated
            // queries before the answer arrives start further lookups of the same name.
            Thread thred = new Thread(CheckDNSForServerNameThread);
            thred.Start(serverName);
            return null;
        }

        /// <summary>
        /// Used by GUI to perform validation error checking after properties changed
        /// </summary>
        /// <param name="columnName">Name of the property reporting a change</param>
        /// <returns>Error report</returns>
        public string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case "SMTPServerEntered":

                        // this should be controlled by the process where the property is changed as a separate issue
                        if (string.IsNullOrEmpty(SMTPServerEntered) == false)
                        {
                            var res = CheckDNSForServerName(SMTPServerEntered);
                            // The DNS result arrives only through this notification, so the button
                            // state has to be refreshed here as well.
                            TestEmailButtonEnable = CheckLiveSettings();

                            // A true result falls through to an empty string, meaning no error is
                            // shown.
                            if (res != null)
                            {
                                if (res == false)
                                {
                                    return "This computer is unable to resolve that Server Name, please check as we can't send email using it";
                                }

                            }
                            else
                            {
                                return "That server name is being checked, this message will change in a few seconds";
                            }
                        }
                        break;

                    case "SMTPMailFrom":

                        // this should be controlled by the process where the property is changed as a separate issue
                        if (!IsValidEmail(SMTPMailFrom))
                        {
                            return "The email address is incorrect, please check";
                        }
                        break;
                }
                return string.Empty;
            }
        }

        public string Error { get; internal set; }
        public bool SettingFromCIAUpdateUI;


        /// <summary>
        /// Return the list of SSLMode (enumeration) that can be used here in the combo box
        /// </summary>
        public List<SslMode> SSLOptions
        {
            get
            {
                var list = new List<SslMode>();
                foreach (SslMode value in Enum.GetValues(typeof(SslMode)).Cast<SslMode>())
                {
                    // Auto is left out of the list the user can choose from.
                    if (value != SslMode.Auto)
                     list.Add(value);
                }
                return list;
            }
        }


        private bool invalid = false;

        private bool IsValidEmail(string strIn)
        {
            // This flag is shared with DomainMapper, which sets it when the domain can't be
            // converted, so it must be cleared before each check.
            invalid = false;
            if (String.IsNullOrEmpty(strIn))
                return false;

            // Use IdnMapping class to convert Unicode domain names.
            try
            {
                strIn = Regex.Replace(strIn, @"(@)(.+)$", this.DomainMapper, RegexOptions.None, TimeSpan.FromMilliseconds(200));
            }
            catch (RegexMatchTimeoutException)
            {
                // A timeout counts as an invalid address rather than an error.
                return false;
            }

            if (invalid)
                return false;

            // Return true if strIn is in valid e-mail format.
            try
            {
                // The domain part is either a bracketed IPv4 literal or dotted labels ending in a
                // 2 to 24 character top-level label. A timeout returns false.
                return Regex.IsMatch(strIn,
                    @"^(?("")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" +
                    @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$",
                    RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }
        }

        private string DomainMapper(Match match)
        {
            // IdnMapping class with default property values.
            IdnMapping idn = new IdnMapping();

            // Group 2 is the whole text after the '@'.
            string domainName = match.Groups[2].Value;
            try
            {
                domainName = idn.GetAscii(domainName);
            }
            catch (ArgumentException)
            {
                invalid = true;
            }
            // Group 1 is the '@' itself, so the local part before it is left untouched by the
            // replace.
            return match.Groups[1].Value + domainName;
        }

 
    }
}
