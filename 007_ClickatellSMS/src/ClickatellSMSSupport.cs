/*
 * Sends SMS alerts for the host's probe alarms through Clickatell, either at once or after a
 * per-probe delay. InitializeAlertViewer stores the host, adds the option pages and subscribes
 * AlarmOccured. Each alarm reads that probe's SMSFilterItem from the current user's registry,
 * drops event kinds the filter turns off, builds the message, and then either sends it or parks it
 * in the alarms dictionary. A one-second UI timer counts the parked entries down and sends each
 * one when its delay runs out. SendSMSMessage either posts XML to the REST platform or requests a
 * built URL, depending on a setting, and ISupportSendingSMS uses the same path.
 */
using System;
using System.AddIn;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TORLANOR.ThermaDataStudio.AddInViews;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using TORLANOR.ThermaDataStudio.SMSandEMAIL;
using Microsoft.Win32;
using MSDataViewer.AddInViews;

namespace ClickatellSMS
{
    /// <summary>
    /// This addin allows users to send Clickatell SMS messages on alarms.
    /// </summary>

    [AddIn(@"Clickatell™ SMS", Description = @"Clickatell™ SMS", Publisher = @"Sample Devices Co", Version = @"2.2.13.0")]
    [CLSCompliant(false)]
    public class ClickatellSMSSupport : IAlertViewer, IDisposable, IAutoUpdate, TORLANOR.ThermaDataStudio.Help.IProvideHelp, ISupportSendingSMS
    {
        /// <summary>
        /// One delayed alarm for a probe, pending or already sent, stored in alarms under its probe
        /// id. delay counts down one second per timer tick. Once the message is sent it is set to
        /// minus one second and keeps falling, so the entry is never sent again. Entered records
        /// whether the alarm entered a limit rather than left one, and AlarmOccured compares it
        /// against the next alarm for the probe.
        /// </summary>
        private class AlarmDelayStructure
        {
            public TimeSpan delay;
            public string AlarmText;
            public List<string> PhoneNumbers;
            public bool Entered;

            public AlarmDelayStructure()
            {
                // Starts with an empty list so the field is never null; AlarmOccured replaces it
                // with its own snapshot of the configured numbers.
                PhoneNumbers = new List<string>();
            }
        }
        /// <summary>
        /// Constructor
        /// <remarks>Makes sure the phone number list exists and starts the alarm delay timer</remarks>
        /// </summary>
        public ClickatellSMSSupport()
        {
            // AlarmOccured and SendSMSMessage read the configured number list without null checks,
            // so an empty collection is created when no setting has been stored yet.
            if (ClickatellSMS.Properties.Settings.Default.TextNos == null)
            {
                ClickatellSMS.Properties.Settings.Default.TextNos = new System.Collections.Specialized.StringCollection();
            }

            // A Windows Forms timer raises Tick through the message loop of the thread that
            // created it, so the countdown runs on that thread and not on a pool thread.
            theCheckDelaysTimer = new System.Windows.Forms.Timer();
            theCheckDelaysTimer.Tick += new EventHandler(theCheckDelaysTimer_Tick);
            // The tick handler subtracts exactly one second per tick, so the interval must stay at
            // 1000 ms for the delays to match real time.
            theCheckDelaysTimer.Interval = 1000;
            theCheckDelaysTimer.Enabled = true;
            theCheckDelaysTimer.Start();
        }

        /// <summary>
        /// Only SMS is supported; reading the email string always throws.
        /// </summary>
        public string EmailString => throw new NotSupportedException();

        /// <summary>
        /// Delayed alarms keyed by probe id. A concurrent dictionary lets the timer enumerate
        /// entries while AlarmOccured adds or removes them.
        /// </summary>
        ConcurrentDictionary<int,AlarmDelayStructure> alarms = new ConcurrentDictionary<int, AlarmDelayStructure>();

        /// <summary>
        /// Example: a DelayAlarmBy of five seconds falls to 4, 3, 2, 1 and then 0 seconds on
        /// successive ticks. 1 second is not below one second, so the message goes out on the fifth
        /// tick. A delay of 2.5 seconds falls to 0.5 on the second tick and is sent then.
        /// </summary>
        async void theCheckDelaysTimer_Tick(object sender, EventArgs e)
        {
            TimeSpan oneSecond = TimeSpan.FromSeconds(1);
            foreach (KeyValuePair<int, AlarmDelayStructure> ads in alarms)
            {
                ads.Value.delay = ads.Value.delay.Subtract(oneSecond);
                // The window from zero up to one second catches the single tick on which the
                // countdown crosses zero; entries at minus one second or lower never match again.
                if (ads.Value.delay < oneSecond && ads.Value.delay >= TimeSpan.Zero)
                {
                    await SendSMSMessage(ads.Value.PhoneNumbers, ads.Value.AlarmText);
                    // Marks the entry as sent but leaves it in the dictionary, so a later alarm of
                    // the other kind still finds it and removes it.
                    ads.Value.delay = TimeSpan.FromSeconds(-1);
                }
            }
        }

        /// <summary>
        /// Return the form to be added to the tab
        /// </summary>
        public System.Windows.FrameworkElement Form => null;

        /// <summary>
        /// Called when ThermaData Studio has an alarm. We send an SMS to the configured numbers, or delay it if a delay is set for the probe
        /// </summary>
        /// <param name="sender"> ThermaData Studio.</param>
        /// <param name="e">The event args.</param>
        public async void AlarmOccured(object sender, AlarmOccurredEventArgs e)
        {
            // Alarms that arrive before InitializeAlertViewer has stored the host are dropped, and
            // so are alarms for probes the host cannot describe.
            if (theHost == null) { return; }

            IProbeInformation probeInformation = theHost.RequestProbeInformation(e.ProbeId);
            if (probeInformation == null) { return; }

            SMSFilterItem filterItem = null;
            // CreateSubKey opens the key, or creates it if it is absent. A probe with no stored
            // value gets an empty string, which SMSFilterItem turns into all four alarm kinds on
            // and no delay.
            using (RegistryKey rkFilters = Registry.CurrentUser.CreateSubKey(@"Software\TORLANOR Ltd\ThermaData Studio\SMS\Filters"))
            {
                if (rkFilters != null)
                {
                    // The probe's name is passed in so that DisplayName can show it in place of
                    // the serial number.
                    filterItem = new SMSFilterItem(probeInformation.SerialNumber, (string)rkFilters.GetValue(probeInformation.SerialNumber, string.Empty), probeInformation.Name);
                    rkFilters.Close();
                }
            }

            // We default to displaying data logger "Name" in preference to serial number.
            IMSReadingFormat displayFormat = theHost.RequestDisplayFormat();
            string alarmText = string.Empty;

            // Each flag that is set overwrites the alarm text. Any set flag whose filter switch is
            // off ends the method with nothing sent or scheduled. With no filter item every kind
            // passes; with no flag set the text stays empty.
            if (e.EnteredHighAlarm)
            {
                alarmText = Properties.Resources.EntHighAlarm;
                if (filterItem != null && !filterItem.EnterHighLimit) { return; }
            }

            if (e.EnteredLowAlarm)
            {
                alarmText = Properties.Resources.EntLowAlarm;
                if (filterItem != null && !filterItem.EnterLowLimit) { return; }
            }

            if (e.LeftHighAlarm)
            {
                alarmText = Properties.Resources.LeftHighAlarm;
                if (filterItem != null && !filterItem.LeaveHighLimit) { return; }
            }

            if (e.LeftLowAlarm)
            {
                alarmText = Properties.Resources.LeftLowAlarm;
                if (filterItem != null && !filterItem.LeaveLowLimit) { return; }
            }

            // The reading shown is the last reading plus the probe's offset, formatted by the
            // host's display format; the whole message is formatted with the current culture.
            string messageToSend = string.Format(CultureInfo.CurrentCulture, Properties.Resources.SMSTemplate, probeInformation.Name, alarmText, displayFormat.FormatForDisplay(e.ProbeId, probeInformation.LastReading + probeInformation.Offset, true), probeInformation.LastReadingTime);

            // Copies the configured numbers at alarm time, so a delayed message goes to the
            // numbers configured when the alarm happened, even if the list changes before it is
            // sent.
            var numbersToSend = new List<string>();
            foreach (string num in Properties.Settings.Default.TextNos)
            {
                numbersToSend.Add(num);
            }

            if (filterItem != null && filterItem.DelayAlarmBy > TimeSpan.Zero)
            {
                // A delayed probe has at most one entry, pending or already sent. An alarm of the
                // other kind (entered against left) removes it and schedules nothing, so an alarm
                // cleared within the delay is never sent. An alarm of the same kind, which follows
                // when the event between was filtered out, replaces it and is delayed afresh.
                AlarmDelayStructure ads;
                // Left-high and left-low both count as not entered, so only entry against
                // departure is compared, not high against low.
                bool entered = e.EnteredHighAlarm || e.EnteredLowAlarm;
                if (alarms.TryGetValue(e.ProbeId, out ads) && ads.Entered != entered)
                {
                    alarms.TryRemove(e.ProbeId, out ads);
                }
                else
                {
                    var newAlarmDelay = new AlarmDelayStructure();
                    newAlarmDelay.PhoneNumbers = numbersToSend;
                    newAlarmDelay.delay = filterItem.DelayAlarmBy;
                    newAlarmDelay.AlarmText = messageToSend;
                    newAlarmDelay.Entered = entered;
                    alarms[e.ProbeId] = newAlarmDelay;
                }
            }
            else
            {
                // Without a positive delay the message is sent immediately, and its boolean result
                // is not used here.
                await SendSMSMessage(numbersToSend, messageToSend);
            }
        }

        /// <summary>
        /// Returns true if at least one number was accepted. An empty number list falls back to all
        /// configured numbers, so a caller through ISupportSendingSMS can pass no recipients to
        /// reach the defaults. The ClickatellPlatform setting chooses the API anew on each call.
        /// </summary>
        async Task<bool> SendSMSMessage(IEnumerable<string> numbersToSendTo, string messageText)
        {
            bool returnResult = false;
            // Copies the input into a list so it is enumerated only once and the empty check below
            // can count it.
            var listToSend = new List<string>();
            foreach (var number in numbersToSendTo)
            {
                listToSend.Add(number);
            }

            if (listToSend.Count == 0)
            {
                foreach (string num in Properties.Settings.Default.TextNos)
                {
                    listToSend.Add(num);
                }
            }

            if (Properties.Settings.Default.ClickatellPlatform)
            {
                // Encodes the UTF-8 bytes into the GSM character set and decodes them again, so
                // the text sent holds only what the GSM encoding can represent.
                Encoding gsmEncoding = new Mediaburst.Text.GSMEncoding();
                Encoding utf8 = new UTF8Encoding();

                byte[] utf8bytes = utf8.GetBytes(messageText);
                string messageToSend = gsmEncoding.GetString(Encoding.Convert(Encoding.UTF8, gsmEncoding, utf8bytes));
                foreach (var phoneno in listToSend)
                {
                    try
                    {
                        //prepare the web page we will be asking for
                        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(@"https://platform.clickatell.com/messages"));
                        // Request and response are both XML. The API key from settings is sent
                        // unchanged as the Authorization header value.
                        request.Accept = "application/xml";
                        request.ContentType = "application/xml";
                        request.Headers.Add("Authorization", Properties.Settings.Default.ClickatellAPIKey);
                        request.Method = "POST"; // Method seems to want to be POST

                        // Message, number and sender are HTML-encoded so that characters such as <
                        // and & cannot break the XML body. The number gets a leading plus, so a
                        // stored 15551234 is sent as +15551234.
                        StringBuilder sb = new StringBuilder();
                        sb.Append(@"<SendMessageRequest><Content>");
                        sb.Append(WebUtility.HtmlEncode(messageToSend));
                        sb.Append(@"</Content>");
                        sb.Append(@"<To>");
                        sb.Append("+"+ WebUtility.HtmlEncode(phoneno));
                        sb.Append(@"</To>");
                        // The From element is added only when a from-address is configured.
                        if(!string.IsNullOrEmpty(Properties.Settings.Default.ClickatellFromAddress))
                        {
                            sb.Append(@"<From>");
                            sb.Append(WebUtility.HtmlEncode(Properties.Settings.Default.ClickatellFromAddress));
                            sb.Append(@"</From>");
                        }

                        sb.Append(@"</SendMessageRequest>");
                        // The body is sent as ASCII bytes; HTML encoding has already turned markup
                        // characters and quotes into entities.
                        byte[] data = Encoding.ASCII.GetBytes(sb.ToString());
                        Stream requestStream = request.GetRequestStream();
                        requestStream.Write(data, 0, data.Length);
                        requestStream.Close();

                        using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                        {
                            // A number counts as sent only when the status is 202 Accepted and the
                            // body contains the text <Accepted>true; any other outcome leaves the
                            // result unchanged.
                            if (response.StatusCode == HttpStatusCode.Accepted)
                            {
                                using (Stream receiveStream = response.GetResponseStream())
                                {
                                    StreamReader readStream = new StreamReader(receiveStream, Encoding.UTF8);

                                    // NOTE: It would be more proper and robust to parse this using a proper XML parser and checking the values. Is is more efficient and easier for us to search for the string in this case.
                                    if (readStream.ReadToEnd().Contains("<Accepted>true"))
                                    {
                                        returnResult = true;
                                    }
                                }
                            }
                            response.Close();
                        }
                    }
                    catch (Exception exception)
                    {
                        // A failure for one number is only written to debug output, and the loop
                        // goes on to the next number.
                        System.Diagnostics.Debug.WriteLine(exception.StackTrace);
                    }
                }
                return returnResult;
            }
            else
            {
                // URL-based API: one GET request per number to the address from
                // BuildClickatellURL. Any response that arrives without an exception counts as
                // success, and its body is not read.
                foreach (var phoneno in listToSend)
                {
                    // Only WebException is handled here; any other exception leaves the method and
                    // ends the loop.
                    try
                    {
                        //prepare the web page we will be asking for
                        using (HttpWebResponse httpResponse = (HttpWebResponse)await WebRequest.Create(BuildClickatellURL(messageText, phoneno)).GetResponseAsync() as HttpWebResponse)
                        {
                            httpResponse.Close();
                            returnResult = true;
                        }
                    }
                    catch (System.Net.WebException webEx)
                    {
                        // The error dialog runs on its own STA thread because the task dialog
                        // needs a single-threaded apartment, and so it does not hold up the
                        // remaining numbers. As a background thread it does not keep the process
                        // alive at exit.
                        var messageThread = new System.Threading.Thread(() =>
                        {
                            PSTaskDialog.cTaskDialog.ForceEmulationMode = true;
                            PSTaskDialog.cTaskDialog.MessageBox(null, Properties.Resources.ClickatellAPIErrorShort, Properties.Resources.FromClickatell, Properties.Resources.ContactClickatell, webEx.Message, string.Empty, string.Empty, PSTaskDialog.eTaskDialogButtons.OK, PSTaskDialog.eSysIcons.Error, PSTaskDialog.eSysIcons.Error);
                        });
                        messageThread.SetApartmentState(ApartmentState.STA);
                        messageThread.IsBackground = true;
                        messageThread.Start();
                        // The remaining numbers are still sent to; the result is true if any
                        // number succeeded.
                        continue;
                    }
                }
            }
            return returnResult;
        }

        /// <summary>
        /// Address checked for updates to this plug-in
        /// </summary>
        public string UpdateCheckUrl => @"http://updates.example/downloads/software/thermadatastudio/clickatell.xml";

        /// <summary>
        /// Gets the current version of the plug-in.
        /// </summary>
        public Version CurrentVersion => new Version("2.2.13.0");

        // IAddInBase.Version
        public Version Version => CurrentVersion;

        // IAddInBase.Name
        public string Name => @"Clickatell™ SMS";

        /// <summary>
        /// Save the changes made on the option pages
        /// </summary>
        public void OptionsOkPressed()
        {
            // Each page is checked against the three page types this add-in creates, and the
            // matching one is asked to save; pages of other types are skipped.
            foreach (IOptionsPage page in OptionsPages)
            {
                SMSOptions optionsForm = page.page as SMSOptions;
                if (optionsForm != null)
                {
                    optionsForm.SaveChanges();
                }

                SMSFilter filterForm = page.page as SMSFilter;
                if (filterForm != null)
                {
                    filterForm.SaveChanges();
                }

                SMSAccountDetails accountForm = page.page as SMSAccountDetails;
                if (accountForm != null)
                {
                    accountForm.SaveChanges();
                }

                // Settings are saved after every page. With no pages, as when WPF could not load,
                // nothing is saved here.
                ClickatellSMS.Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Detaches from the host and timer events and releases the timer, so no tick or alarm
        /// reaches this object after disposal.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            theHost.ButtonStateChangeOccured -= this.TheHostOnButtonStateChangeOccured;
            theHost.AlarmOccured -= this.AlarmOccured;
            theCheckDelaysTimer.Tick -= this.theCheckDelaysTimer_Tick;
            theCheckDelaysTimer.Dispose();
            theCheckDelaysTimer = null;
        }

        /// <summary>
        /// We need to create a page for the options dialog
        /// </summary>
        public void InitializeAlertViewer(IAlertViewerHost host)
        {
            // The host is stored first because AddOptionsPages passes it to the pages, and
            // AlarmOccured returns early while it is null.
            theHost = host;

            try
            {
                AddOptionsPages();
            }
            catch (Exception e) when (e is FileNotFoundException || e is TypeLoadException || e is MissingMemberException)
            {
                // The pages are WPF: where WPF is missing (mono), the add-in runs without them.
            }
            // Events are subscribed after the pages are added, so an alarm or button event cannot
            // arrive before the pages exist.
            theHost.AlarmOccured += this.AlarmOccured;
            theHost.ButtonStateChangeOccured += this.TheHostOnButtonStateChangeOccured;
        }

        /// <summary>
        /// NoInlining keeps this method a separate JIT unit. A failure to load the WPF page types
        /// then surfaces inside the try in InitializeAlertViewer, where it is caught, and not when
        /// InitializeAlertViewer itself is compiled.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddOptionsPages()
        {
            // Pages are added in the order filter, options, account, each with a fixed GUID. Only
            // the filter page also receives this add-in.
            ListOfOptionsPages.Add(new OptionsPage(@"SMS - Alarm Filter", new SMSFilter(theHost, this), new Guid("{E545896E-4D21-4D84-A97D-AD22B9D47419}"), "SMS - Alarm Filter"));
            ListOfOptionsPages.Add(new OptionsPage(Properties.Resources.Options, new SMSOptions(theHost), new Guid(@"{405DAB0B-380B-40b5-BB67-677C1F01F564}"), Properties.Resources.Options));
            ListOfOptionsPages.Add(new OptionsPage(Properties.Resources.Account, new SMSAccountDetails(theHost), new Guid(@"{0C0AAF22-1050-47d0-ADE5-DBD91068223C}"), Properties.Resources.Account));
        }

        private void TheHostOnButtonStateChangeOccured(object sender, ButtonStateChangedEventArgs e)
        {
            // A state change of this one host button runs the same save as pressing OK in the
            // options dialog.
            if (e.ButtonId == new Guid(@"{5d708fe1-9c3d-43c5-a623-963d644a02dd}")) {
                this.OptionsOkPressed();
            }
        }

        /// <summary>
        /// Builds the Clickatell URL that sends an SMS
        /// </summary>
        /// <param name="message">The message payload</param>
        /// <param name="phoneNo">The number to SMS to.</param>
        /// <returns>The URL to request.</returns>
        private static Uri BuildClickatellURL(string message, string phoneNo)
        {
            // The same GSM round trip as in the XML branch of SendSMSMessage; here it runs once
            // per number, because this method is called per number.
            Encoding gsmEncoding = new Mediaburst.Text.GSMEncoding();
            Encoding utf8 = new UTF8Encoding();

            byte[] utf8bytes = utf8.GetBytes(message);
            string messageToSend = gsmEncoding.GetString(Encoding.Convert(Encoding.UTF8, gsmEncoding, utf8bytes));

            // Template arguments in order are base URL, user, API id, password, number and the
            // GSM-converted message. The message and the from-address are URL-encoded like the
            // other values, so "&" and "#" in them stay part of the text.
            string completeurl = string.Format(CultureInfo.InvariantCulture, Properties.Resources.SendSMSViaClickatellURL, Properties.Settings.Default.ClickatellURL, WebUtility.UrlEncode(Properties.Settings.Default.ClickatellUser), WebUtility.UrlEncode(Properties.Settings.Default.ClickatellAPI), WebUtility.UrlEncode(Properties.Settings.Default.ClickatellPassword), WebUtility.UrlEncode(phoneNo), WebUtility.UrlEncode(messageToSend));
            // Appends the sender as two further query parameters after the template. The Uri
            // constructor throws if the finished string is not a valid absolute URI.
            if (!string.IsNullOrEmpty(Properties.Settings.Default.ClickatellFromAddress))
            {
                completeurl += @"&mo=1&from=" + WebUtility.UrlEncode(Properties.Settings.Default.ClickatellFromAddress);
            }

            return new Uri(completeurl);
        }

        public byte[] GetHelpPDF(TORLANOR.ThermaDataStudio.Help.TargetAudience audience)
        {
            // One audience gets its own help PDF, and every other audience gets the other one.
            if (audience == TORLANOR.ThermaDataStudio.Help.TargetAudience.ToWeeks) {
                return Properties.Resources.TORSAVIO_Help;
            }
            else {
                return Properties.Resources.TORLANOR_Help;
            }
        }

        public string GetFAQHtmlSnippet(TORLANOR.ThermaDataStudio.Help.TargetAudience audience)
        {
            // No FAQ content is supplied for any audience.
            return string.Empty;
        }

        public int GetHelpWeighting(TORLANOR.ThermaDataStudio.Help.TargetAudience audience)
        {
            // The same fixed weighting is returned for every audience.
            return 400;
        }

        public Tuple<Guid,string> GetDescriptionAndID()
        {
            // The fixed GUID identifies this add-in across runs, and Name supplies the text.
            return new Tuple<Guid,string>(new Guid(@"026974C2-B3EA-4131-9D10-B81A0FF04926"),Name);
        }

        async Task<bool> ISupportSendingSMS.SendSMS(IEnumerable<string> to, string message)
        {
            // Routes the host's send requests through the same path as alarms, including the
            // fallback to configured numbers when to is empty.
            return await SendSMSMessage(to, message);
        }

        public void Dispose()
        {
            // The protected overload ignores its flag and always unhooks the events and releases
            // the timer.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private System.Windows.Forms.Timer theCheckDelaysTimer;

        private List<IOptionsPage> ListOfOptionsPages = new List<IOptionsPage>();

        private List<IButtonRequestObject> ListOfButtons = new List<IButtonRequestObject>();
        private IAlertViewerHost theHost;

        /// <summary>
        /// Both properties return the live lists, so the host sees the pages that AddOptionsPages
        /// added.
        /// </summary>
        public IList<IButtonRequestObject> Buttons => ListOfButtons;

        public IList<IOptionsPage> OptionsPages => ListOfOptionsPages;

    }

    /// <summary>
    /// One probe's SMS alarm filter: four switches for entering or leaving the high or low limit,
    /// plus a delay before sending. It is built from the registry string and written back with
    /// GetRegistryString, and each setter raises PropertyChanged so listeners see changes.
    /// </summary>
    public class SMSFilterItem : System.ComponentModel.INotifyPropertyChanged
    {
        private string serialNumber;
        bool enterLowLimit;
        bool enterHighLimit;
        bool leaveLowLimit;
        bool leaveHighLimit;
        string _displayName;
        TimeSpan delayAlarmBy;

        public string DisplayName
        {
            get
            {
                // Falls back to the serial number when the name is null or empty.
                if(String.IsNullOrEmpty(_displayName)) { return serialNumber; }; return _displayName;
            }
        }

        public string SerialNumber
        {
            get => serialNumber;
        }

        /// <summary>
        /// A null or empty settings string means every alarm kind is sent with no delay. Otherwise
        /// the string is split on |: with four or more fields the first four set the switches, and
        /// a fifth sets the delay. With fewer than four fields the switches keep their default of
        /// false, so no alarm kind passes the filter.
        /// </summary>
        public SMSFilterItem(string serialNo, string settings, string displayName)
        {
            _displayName = displayName;
            serialNumber = serialNo;
            if (String.IsNullOrEmpty(settings))
            {
                this.EnterHighLimit = true;
                this.EnterLowLimit = true;
                this.LeaveHighLimit = true;
                this.LeaveLowLimit = true;
            }
            else
            {
                string[] alarmValues = settings.Split('|');
                if(alarmValues.Length >= 4)
                {
                    this.EnterHighLimit = ParseAndDefaultToTrue(alarmValues[0]);
                    this.EnterLowLimit = ParseAndDefaultToTrue(alarmValues[1]);
                    this.LeaveHighLimit = ParseAndDefaultToTrue(alarmValues[2]);
                    this.LeaveLowLimit = ParseAndDefaultToTrue(alarmValues[3]);
                }
                if(alarmValues.Length >= 5)
                {
                    DelayAlarmBy = ParseAndDefaultToZero(alarmValues[4]);
                }
            }
        }

        /// <summary>
        /// An empty field gives no delay. Other text is parsed as an XML Schema duration such as
        /// PT5M, and text that is not one makes XmlConvert throw, which ends the constructor.
        /// </summary>
        private TimeSpan ParseAndDefaultToZero(string value)
        {
            if(!String.IsNullOrEmpty(value))
            {
                return System.Xml.XmlConvert.ToTimeSpan(value);
            }
            return TimeSpan.Zero;
        }

        /// <summary>
        /// Writes the same five pipe-separated fields the constructor reads, always including the
        /// delay. Example: high and low entry on, high leaving off, low leaving on and a
        /// five-minute delay give True|True|False|True|PT5M.
        /// </summary>
        public string GetRegistryString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(this.EnterHighLimit.ToString());
            sb.Append("|");
            sb.Append(this.EnterLowLimit.ToString());
            sb.Append("|");
            sb.Append(this.LeaveHighLimit.ToString());
            sb.Append("|");
            sb.Append(this.LeaveLowLimit.ToString());
            sb.Append("|");
            sb.Append(System.Xml.XmlConvert.ToString(this.DelayAlarmBy));

            return sb.ToString();
        }

        /// <summary>
        /// Anything that is not true or false, compared without regard to case, counts as true, so
        /// an unreadable field still lets that alarm kind through.
        /// </summary>
        private bool ParseAndDefaultToTrue(string p)
        {
            bool result = true;
            if(Boolean.TryParse(p, out result)) { return result; }
            return true;
        }

        /// <summary>
        /// Zero or less makes AlarmOccured send at once; a positive value makes it schedule the
        /// message in alarms.
        /// </summary>
        public TimeSpan DelayAlarmBy
        {
            get => delayAlarmBy;
            set
            {
                delayAlarmBy = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(@"DelayAlarmBy"));
                }
            }
        }

        /// <summary>
        /// When false, AlarmOccured returns without sending or scheduling anything for an alarm
        /// that entered the high limit. The other three switches work the same way for their alarm
        /// kinds.
        /// </summary>
        public bool EnterHighLimit
        {
            get => enterHighLimit;
            set
            {
                enterHighLimit = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(@"EnterHighLimit"));
                }
            }
        }

        public bool EnterLowLimit
        {
            get => enterLowLimit;
            set
            {
                enterLowLimit = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(@"EnterLowLimit"));
                }
            }
        }

        public bool LeaveHighLimit
        {
            get => leaveHighLimit;
            set
            {
                leaveHighLimit = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(@"LeaveHighLimit"));
                }
            }
        }

        public bool LeaveLowLimit
        {
            get => leaveLowLimit;
            set
            {
                leaveLowLimit = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(@"LeaveLowLimit"));
                }
            }
        }

        /// <summary>
        /// Raised by every property setter with the property's name, and only when a handler is
        /// attached.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }
}
