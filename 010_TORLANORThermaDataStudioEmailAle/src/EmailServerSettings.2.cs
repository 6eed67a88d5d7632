/*
 * Backs an email-alert settings form: each property setter raises PropertyChanged and then
 * recomputes TestEmailButtonEnable through CheckLiveSettings, so the test button follows the
 * current input. Server-name checks go through CheckDNSForServerName, which answers from the
 * dnsLookupResults cache or starts a worker thread and reports "not known yet". When that thread
 * finishes, it raises PropertyChanged for SMTPServerEntered, so a validating binding asks the
 * IDataErrorInfo indexer again, and the indexer now reads the cached result. Setting SMTPMailFrom
 * also calls the constructor's callback to suggest server details for a usable sender address.
 * Email checks run in two stages: IdnMapping first converts the domain to ASCII, then a regular
 * expression tests the whole address.
 */
using AegisImplicitMail;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Media;

namespace TORLANOR.ThermaDataStudio.EmailAlerts
{
    /// <summary>
    /// Implements INotifyPropertyChanged and IDataErrorInfo so WPF bindings can show both the
    /// values and the messages from the indexer.
    /// </summary>
    internal class EmailServerSettings : INotifyPropertyChanged, IDataErrorInfo
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Maps a server name to true when it resolved to at least one address, or false when the
        /// lookup threw. A missing key means no answer yet. Worker threads write here, so a
        /// concurrent dictionary is used.
        /// </summary>
        public ConcurrentDictionary<string, bool> dnsLookupResults = new ConcurrentDictionary<string, bool>();

        /// <summary>
        /// Receives a sender address that passed IsValidEmail, or string.Empty when no suggestion
        /// should be made.
        /// </summary>
        private readonly Action<string> _suggestServerDetails;

        public EmailServerSettings(Action<string> suggestServerDetails)
        {
            _suggestServerDetails = suggestServerDetails;
        }

        /// <summary>
        /// The setters pass their names explicitly, so the CallerMemberName default is not relied
        /// on.
        /// </summary>
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private Color _GradientColour;
        public Color GradientColour
        {
            get { return _GradientColour; }

            set
            {
                _GradientColour = value;
                OnPropertyChanged("GradientColour");
            }
        }

        private bool _SMTPConfigured;
        public bool SMTPConfigured
        {
            get { return _SMTPConfigured; }

            set
            {
                _SMTPConfigured = value;
                OnPropertyChanged("SMTPConfigured");
                // Each setter notifies first and then recomputes TestEmailButtonEnable, which
                // raises its own change notification.
                TestEmailButtonEnable = CheckLiveSettings();
            }
        }

        /// <summary>
        /// Only null versus non-null matters here: any non-null value makes CheckLiveSettings skip
        /// every SMTP check.
        /// </summary>
        private object _GmailConfigured;
        public object GmailConfigured
        {
            get { return _GmailConfigured; }

            set
            {
                _GmailConfigured = value;
                OnPropertyChanged("GmailConfigured");
                TestEmailButtonEnable = CheckLiveSettings();
            }
        }

        private string _GMailID;
        public string GMailID
        {
            get { return _GMailID; }

            set
            {
                _GMailID = value;
                OnPropertyChanged("GMailID");
                TestEmailButtonEnable = CheckLiveSettings();
            }
        }

        private ImageSource _PersonImage;
        public ImageSource PersonImage
        {
            get { return _PersonImage; }

            set
            {
                _PersonImage = value;
                OnPropertyChanged("PersonImage");
                TestEmailButtonEnable = CheckLiveSettings();
            }
        }

        private string _GMailName;
        public string GMailName
        {
            get { return _GMailName; }

            set
            {
                _GMailName = value;
                OnPropertyChanged("GMailName");
                TestEmailButtonEnable = CheckLiveSettings();
            }
        }

        private string _GMailEmail;
        public string GMailEmail
        {
            get { return _GMailEmail; }

            set
            {
                _GMailEmail = value;
                OnPropertyChanged("GMailEmail");
                TestEmailButtonEnable = CheckLiveSettings();
            }
        }

        private string _SMTPPasswordEntered;
        public string SMTPPasswordEntered
        {
            get { return _SMTPPasswordEntered; }

            set
            {
                _SMTPPasswordEntered = value;
                OnPropertyChanged("SMTPPasswordEntered");
                TestEmailButtonEnable = CheckLiveSettings();
            }
        }

        private string _SMTPUserNameEntered;
        public string SMTPUserNameEntered
        {
            get { return _SMTPUserNameEntered; }

            set
            {
                _SMTPUserNameEntered = value;
                OnPropertyChanged("SMTPUserNameEntered");
                TestEmailButtonEnable = CheckLiveSettings();
            }
        }

        private int _SMTPPortEntered;
        /// <summary>
        /// The backing field is a plain int, so assigning null keeps the previous port but still
        /// notifies and rechecks. The getter never returns null.
        /// </summary>
        public int? SMTPPortEntered
        {
            get { return _SMTPPortEntered; }

            set
            {
                if (value.HasValue == true)
                {
                    _SMTPPortEntered = value.Value;
                }
                OnPropertyChanged("SMTPPortEntered");
                TestEmailButtonEnable = CheckLiveSettings();
            }
        }

        private string _SMTPServerEntered;
        public string SMTPServerEntered
        {
            get { return _SMTPServerEntered; }

            set
            {
                _SMTPServerEntered = value;
                OnPropertyChanged("SMTPServerEntered");
                TestEmailButtonEnable = CheckLiveSettings();
            }
        }

        private string _SMTPMailFrom;
        public string SMTPMailFrom
        {
            get { return _SMTPMailFrom; }

            set
            {
                _SMTPMailFrom = value;
                OnPropertyChanged("SMTPMailFrom");
                // The button state is recomputed before the early return below, so programmatic
                // updates still refresh it.
                TestEmailButtonEnable = CheckLiveSettings();

                // don't auto set mail server if setting from the CIA, retry etc.
                if (SettingFromCIAUpdateUI)
                {
                    return;
                }

                // don't auto set if we've already entered SMTP server details, in case we're overwriting something manually entered
                if (SMTPServerEntered == null || SMTPServerEntered.Length < 2)
                {
                    // don't bother to try and suggest details for an email we can't use anyway
                    if (IsValidEmail(value))
                    {
                        _suggestServerDetails?.Invoke(value);
                    }
                    else
                    {
                        _suggestServerDetails?.Invoke(string.Empty);
                    }
                }
                else
                {
                    // A server is already entered, so an empty string is passed and nothing typed
                    // by hand gets overwritten.
                    _suggestServerDetails?.Invoke(string.Empty);
                }
            }
        }
        /// <summary>
        /// A plain field with no notification. The caller sets it around programmatic updates so
        /// that setting SMTPMailFrom does not trigger a suggestion.
        /// </summary>
        public bool SettingFromCIAUpdateUI;

        private bool _TestEmailButtonEnable;
        public bool TestEmailButtonEnable
        {
            get { return _TestEmailButtonEnable; }
            set
            {
                _TestEmailButtonEnable = value;
                OnPropertyChanged("TestEmailButtonEnable");
            }
        }

        private SslMode _UseSSL;
        public SslMode UseSSL
        {
            get { return _UseSSL; }

            set
            {
                _UseSSL = value;
                OnPropertyChanged("UseSSL");
                TestEmailButtonEnable = CheckLiveSettings();
            }
        }

        /// <summary>
        /// Returns true as soon as GmailConfigured is non-null. Otherwise every SMTP field must
        /// pass, and the first failing check returns false.
        /// </summary>
        private bool CheckLiveSettings()
        {
            // check we're good to go
            if (GmailConfigured == null)
            {
                if (string.IsNullOrEmpty(SMTPPasswordEntered)) return false;
                if (SMTPPasswordEntered.Length < 2) return false;

                if (string.IsNullOrEmpty(SMTPUserNameEntered)) return false;
                if (SMTPUserNameEntered.Length < 2) return false;

                // Ports 2 through 65535 are accepted, so 587 passes while 0 or 1 fail.
                if (SMTPPortEntered < 2) return false;
                if (SMTPPortEntered > 65535) return false;

                if (string.IsNullOrEmpty(SMTPServerEntered)) return false;

                // Can start a background lookup. Null here means pending, and pending counts as
                // not ready until the worker raises PropertyChanged and the indexer recomputes the
                // button.
                var validServer = CheckDNSForServerName(SMTPServerEntered);
                if (!validServer.HasValue) return false;
                if (validServer.HasValue && !validServer.Value) return false;

                if (string.IsNullOrEmpty(SMTPMailFrom)) return false;
                if (!IsValidEmail(SMTPMailFrom)) return false;
            }

            return true;
        }

        /// <summary>
        /// Runs on a worker thread, so PropertyChanged is raised from that thread rather than the
        /// UI thread. A non-string or empty argument returns without caching anything.
        /// </summary>
        public void CheckDNSForServerNameThread(object source)
        {
            var serverName = source as string;

            if (string.IsNullOrEmpty(serverName))
            {
                return;
            }

            try
            {
                var lookupResult = Dns.GetHostEntry(serverName);

                // If the host resolves with an empty address list, nothing is cached and no event
                // fires, so the next check starts another lookup.
                if (lookupResult != null)
                {
                    if (lookupResult.AddressList.Length > 0)
                    {
                        dnsLookupResults[serverName] = true;
                        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SMTPServerEntered"));
                    }
                }
            }
            catch
            {
                // Any exception from Dns.GetHostEntry, such as an unknown host, is cached as false
                // and reported like a success.
                dnsLookupResults[serverName] = false;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SMTPServerEntered"));
            }
        }

        /// <summary>
        /// Returns the cached answer, or null after starting a lookup thread. Until the first
        /// lookup for a name stores a result, each call for that name starts another thread.
        /// </summary>
        public bool? CheckDNSForServerName(string serverName)
        {
            if (dnsLookupResults.ContainsKey(serverName))
            {
                return dnsLookupResults[serverName];
            }

            var t = new Thread(new ParameterizedThreadStart(CheckDNSForServerNameThread));
            t.Start(serverName);

            return null;
        }

        #region IDataErrorInfo members

        /// <summary>
        /// WPF calls this for each bound property. Besides returning a message, it recomputes
        /// TestEmailButtonEnable when a server name is present.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                bool? serverNameHasDNSEntry;
                switch (columnName)
                {
                    case "SMTPServerEntered":
                        if (!string.IsNullOrEmpty(SMTPServerEntered))
                        {
                            serverNameHasDNSEntry = CheckDNSForServerName(SMTPServerEntered);
                            TestEmailButtonEnable = CheckLiveSettings();
                        }
                        else
                        {
                            // An empty server name shows no message here. CheckLiveSettings still
                            // blocks the button in that case.
                            return string.Empty;
                        }

                        if (serverNameHasDNSEntry.HasValue == true && serverNameHasDNSEntry.Value == false)
                        {
                            return @"This computer is unable to resolve that Server Name, please check as we can't send email using it";
                        }
                        else if (serverNameHasDNSEntry.HasValue == false)
                        {
                            return @"That server name is being checked, this message will change in a few seconds";
                        }
                        // A cached true result reaches this break and yields no message.
                        break;

                    case "SMTPMailFrom":
                        // Unlike the server field, an empty sender address counts as invalid and
                        // shows the message.
                        if (!IsValidEmail(SMTPMailFrom))
                        {
                            return @"The email address is incorrect, please check";
                        }
                        break;
                }

                return string.Empty;
            }
        }
        /// <summary>
        /// The indexer never sets this. Only code with internal access can assign it.
        /// </summary>
        public string Error { get; internal set; }
        #endregion

        /// <summary>
        /// Builds a new list on each read, holding every SslMode value except Tls, in enum order.
        /// </summary>
        public List<SslMode> SSLOptions
        {
            get
            {
                var Options = new List<SslMode>();
                foreach (var type in Enum.GetValues(typeof(SslMode)).Cast<SslMode>())
                {
                    if (type != SslMode.Tls)
                    {
                        Options.Add(type);
                    }
                }
                return Options;
            }
        }

        /// <summary>
        /// Shared between IsValidEmail and its DomainMapper callback. It is reset at the start of
        /// each validation, and the callback sets it when IdnMapping rejects the domain.
        /// </summary>
        private bool invalid;

        /// <summary>
        /// Returns false for null or empty input, for a rejected domain, for a regex timeout, or
        /// when the final pattern does not match.
        /// </summary>
        private bool IsValidEmail(string strIn)
        {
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
                return false;
            }

            if (invalid)
                return false;

            // Return true if strIn is in valid e-mail format.
            try
            {
                // The local part is either a quoted string or starts and ends with a letter or
                // digit without two dots in a row. The domain is either a bracketed dotted-quad
                // literal or dotted labels ending in a 2 to 24 character top label. Case is
                // ignored.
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

        /// <summary>
        /// Returns the '@' plus the ASCII form of the domain. On ArgumentException it keeps the
        /// original domain and sets invalid, so IsValidEmail returns false after the replace.
        /// </summary>
        private string DomainMapper(Match match)
        {
            // IdnMapping class with default property values.
            var idn = new IdnMapping();

            var domainName = match.Groups[2].Value;
            try
            {
                domainName = idn.GetAscii(domainName);
            }
            catch (ArgumentException)
            {
                invalid = true;
            }
            return match.Groups[1].Value + domainName;
        }
    }
}
