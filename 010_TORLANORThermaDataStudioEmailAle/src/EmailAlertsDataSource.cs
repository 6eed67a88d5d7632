/*
 * Sends email alerts when the host reports a probe alarm, and offers the same sending to other
 * callers through the email interfaces. InitializeAlertViewer wires the host's alarm and button
 * events, starts a one-second timer, preloads referenced assemblies and builds the options pages,
 * a ribbon button and a search hint. An alarm is filtered by event kind and formatted from the
 * probe's latest reading. It is then either sent at once or recorded in the alarms dictionary,
 * which the timer counts down and sends from. Every send goes through SendEmailAsync, which fills
 * in default recipients and routes to Gmail, Office 365 or SMTP according to the Server options
 * page, attaching an assembly-resolve handler around the two cloud routes.
 */
using System;
using System.AddIn;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net.Http.Headers;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Messaging;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using AegisImplicitMail;
using TORLANOR.ThermaDataStudio.AddInViews;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using TORLANOR.ThermaDataStudio.Extension_Support;
using TORLANOR.ThermaDataStudio.Help;
using TORLANOR.ThermaDataStudio.SMSandEMAIL;
using TORLANOR.ThermaDataStudio.Version_Control;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Gmail.v1;
using Microsoft.Graph;
using MSDataViewer.AddInViews;
using Newtonsoft.Json;
using Error = Microsoft.Graph.Error;
using User = Microsoft.Graph.User;
using IAlertViewerHost = TORLANOR.ThermaDataStudio.CommonInterfaces2.IAlertViewerHost;

namespace TORLANOR.ThermaDataStudio.EmailAlerts
{
    [AddIn("Email Alerts for ThermaData Studio", Description = "Email Alerts for ThermaData Studio",
        Publisher = "Northwind Devices Ltd", Version = "1.1.6.0")]
    public class EmailAlertsDataSource : IAlertViewer, IDisposable, IAutoUpdate, IProvideHelp,
        ISupportSendingEmail, ISupportSendingEmail2, IProvideSearchHints
    {
        /// <summary>
        /// Holds one pending delayed alarm for a probe: the message text already formatted when the
        /// event arrived, its remaining countdown, and whether it came from entering or leaving an
        /// alarm.
        /// </summary>
        private class AlarmDelayStructure
        {
            /// <summary>
            /// Remaining time before sending; each timer tick subtracts one second, and an entry
            /// that has been sent is parked at -1 s.
            /// </summary>
            public TimeSpan delay;

            public string AlarmText;

            public string Subject;

            /// <summary>
            /// This class only ever gives it empty collections, so the tick passes no recipients
            /// and SendEmailAsync falls back to the default address list.
            /// </summary>
            public System.Net.Mail.MailAddressCollection EmailAddresses;

            /// <summary>
            /// True when recorded from an entered high or low alarm, false from a left one; the
            /// next event for the probe is compared against it to decide whether it cancels this
            /// entry or replaces it.
            /// </summary>
            public bool Entered;

            public AlarmDelayStructure()
            {
                EmailAddresses = new System.Net.Mail.MailAddressCollection();
            }
        }

        private readonly string clientId = "<google-client-id>";
        private readonly string clientSecret = "<google-client-secret>";
        private IAlertViewerHost theHost;
        private OptionsPage emailSummaryPage;
        private OptionsPage emailDestinationsOptionsPage;
        private OptionsPage emailServerOptionsPage;
        private OptionsPage emailFiltersOptionsPage;

        /// <summary>
        /// This add-in's own pages, in the order Destinations, Filters, Server, Getting Started; it
        /// stays empty when the WPF pages could not be built, and OptionsOkPressed then saves
        /// nothing.
        /// </summary>
        private List<IOptionsPage2> ListOfOptionsPages = new List<IOptionsPage2>();

        /// <summary>
        /// Pending delayed alarms keyed by probe id, at most one per probe; written by the alarm
        /// handler and walked by the timer tick, hence a concurrent dictionary.
        /// </summary>
        private ConcurrentDictionary<int, AlarmDelayStructure> alarms = new ConcurrentDictionary<int, AlarmDelayStructure>();

        /// <summary>
        /// A Windows Forms timer raises Tick through the message loop of the thread that created
        /// it.
        /// </summary>
        private System.Windows.Forms.Timer theCheckDelaysTimer;

        private List<IButtonRequestObject> ListOfButtons = new List<IButtonRequestObject>();
        private List<INativeSearchPlaceToHint> _hints = new List<INativeSearchPlaceToHint>();

        /// <summary>
        /// The button-state handler matches this button's Guid to open the settings dialog, and
        /// clears its checked state on each click.
        /// </summary>
        private UIButton alertsButtonOnHomeRibbon = new UIButton(50,
            new Guid("{9C496A71-42D2-4AF1-ACAA-2CC529882E3F}"),
            TORLANOR.ThermaDataStudio.EmailAlerts.Properties.Resources.Email_Alert_Studio_Software_2018, "Email",
            "&Home|&Alerts", "Manage Email Alerts");

        public string UpdateCheckUrl => string.Empty;

        /// <summary>
        /// Cache for AssemblyID, filled on the first successful attribute lookup.
        /// </summary>
        private Guid? assemblyID;

        public Version CurrentVersion => new Version("1.1.6.0");

        public Version Version => CurrentVersion;
        public string Name => "Email Alerts for ThermaData Studio";

        /// <summary>
        /// Encode base64 email message as required by google.
        /// </summary>
        private static string Base64UrlEncode(string input)
        {
            // Turns standard base64 into the URL-safe form the Gmail API expects in Raw: '+'
            // becomes '-', '/' becomes '_' and '=' padding is dropped. For example "a" encodes to
            // "YQ==" and comes out as "YQ".
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(input)).Replace('+', '-').Replace('/', '_').Replace("=", "");
        }

        /// <summary>
        /// Returns false when the probe is unknown or the filter turns off this kind of event;
        /// otherwise true, whether the mail was sent, delayed or failed. If several flags are set,
        /// the last matching block sets the subject and message, but any disabled kind among them
        /// stops the alarm.
        /// </summary>
        private async Task<bool> AlarmOccuredAsync(object sender, AlarmOccurredEventArgs e)
        {
            var probe = theHost.RequestProbeInformation(e.ProbeId);
            if (probe == null)
            {
                return false;
            }

            EmailFilterItem filter = null;

            // The filter is built fresh from the probe serial number and two empty strings, so it
            // is never null here and each null check below goes on to test the flag.
            filter = new EmailFilterItem(probe.SerialNumber, string.Empty, string.Empty);

            // The host's display format renders the corrected reading for this probe in the text
            // below.
            var f = theHost.RequestDisplayFormat();

            var alarmStateMessage = string.Empty;
            var subject = string.Empty;
            if (e.EnteredHighAlarm)
            {
                subject = "High Alarm alert";
                alarmStateMessage = TORLANOR.ThermaDataStudio.EmailAlerts.Properties.Resources.EntHighAlarm;
                if (filter != null && filter.EnterHighLimit == false)
                {
                    return false;
                }
            }

            if (e.EnteredLowAlarm)
            {
                subject = "Low Alarm alert";
                alarmStateMessage = TORLANOR.ThermaDataStudio.EmailAlerts.Properties.Resources.EntLowAlarm;
                if (filter != null && filter.EnterLowLimit == false)
                {
                    return false;
                }
            }

            if (e.LeftHighAlarm)
            {
                subject = "High Alarm alert";

                alarmStateMessage = TORLANOR.ThermaDataStudio.EmailAlerts.Properties.Resources.LeftHighAlarm;
                if (filter != null && filter.LeaveHighLimit == false)
                {
                    return false;
                }
            }

            if (e.LeftLowAlarm)
            {
                subject = "Low Alarm alert";
                alarmStateMessage = TORLANOR.ThermaDataStudio.EmailAlerts.Properties.Resources.LeftLowAlarm;
                if (filter != null && filter.LeaveLowLimit == false)
                {
                    return false;
                }
            }

            // Fills the resource template with the probe name, the state message, the displayed
            // value of LastReading plus Offset, and the reading time. With no alarm flag set the
            // subject stays empty, and SendEmailAsync later substitutes its default subject on
            // both the immediate and the delayed path.
            var text = string.Format(CultureInfo.CurrentCulture,
                TORLANOR.ThermaDataStudio.EmailAlerts.Properties.Resources.SMSTemplate,
                probe.Name, alarmStateMessage,
                f.FormatForDisplay(e.ProbeId, probe.LastReading + probe.Offset, true), probe.LastReadingTime);

            // Example: with DelayAlarmBy at 3 s, a probe entering high alarm stores an entry at 3
            // s; ticks leave 2 s, 1 s, then 0 s, and the third tick sends. If the probe leaves the
            // alarm before then, the left event removes the entry and no mail goes out.
            if (filter != null && filter.DelayAlarmBy > TimeSpan.Zero)
            {
                // With a delay set, a probe's events alternate. The first event stores a pending
                // entry, and the next event for the same probe, of the other kind (entered against
                // left), removes it, sent or not. An event of the same kind, which follows when the
                // event between was filtered out, replaces it and is delayed afresh.
                // Neither event sends mail here; the delay timer sends the pending entry.
                AlarmDelayStructure ds;
                bool entered = e.EnteredHighAlarm || e.EnteredLowAlarm;
                if (alarms.TryGetValue(e.ProbeId, out ds) && ds.Entered != entered)
                {
                    alarms.TryRemove(e.ProbeId, out ds);
                }
                else
                {
                    var delay = new AlarmDelayStructure();
                    delay.EmailAddresses = new System.Net.Mail.MailAddressCollection();
                    delay.delay = filter.DelayAlarmBy;
                    delay.AlarmText = text;
                    delay.Subject = subject;
                    delay.Entered = entered;
                    alarms[e.ProbeId] = delay;
                }

                // This returns true without sending; the delay timer sends the recorded alarm when
                // its delay has run out.
                return true;
            }
            else
            {
                // An empty recipient list makes SendEmailAsync use the configured default
                // addresses. Its result is not checked, so the method returns true below even when
                // that send reports false.
                await SendEmailAsync(new List<string>(0), subject, text, null);
            }

            return true;
        }

        /// <summary>
        /// Notification that an alarm has been triggered.  Suitable for displaying a user friendly prompt that
        /// can be acted on without any serious impact to the application performance.
        /// </summary>
        private void AlarmOccured(object sender, AlarmOccurredEventArgs e)
        {
            // Because the lambda is async, StartNew yields a Task<Task>, and Wait blocks only on
            // the outer task. That task completes when the lambda reaches its first pending await,
            // not when the mail has been sent.
            Task.Factory.StartNew(async () => { await AlarmOccuredAsync(sender, e); }).Wait();
        }

        /// <summary>
        /// Runs once a second and counts every pending delay down by one second. It sends when the
        /// remaining time lands in [0, 1s). It then parks the delay at -1 s, so later ticks only push
        /// it further negative and never send it again.
        /// </summary>
        private async void theCheckDelaysTimer_Tick(object sender, EventArgs e)
        {
            TimeSpan oneSecond = TimeSpan.FromSeconds(1);
            foreach (KeyValuePair<int, AlarmDelayStructure> ads in alarms)
            {
                ads.Value.delay = ads.Value.delay.Subtract(oneSecond);
                // The window [0, 1s) catches every starting value once. For example, 2.5 s pending
                // gives 1.5 s, then 0.5 s, and the second tick sends.
                if (ads.Value.delay < oneSecond && ads.Value.delay >= TimeSpan.Zero)
                {
                    // Each entry's address collection is empty, so this sends to the configured
                    // defaults; entries are sent one after another within a tick.
                    await SendEmailAsync(ads.Value.EmailAddresses.Select(a => a.Address), ads.Value.Subject, ads.Value.AlarmText, null);
                    // The entry stays in the dictionary after sending; only a later event for the
                    // same probe removes or replaces it.
                    ads.Value.delay = TimeSpan.FromSeconds(-1);
                }
            }
        }

        public Tuple<Guid, string> GetDescriptionAndID()
        {
            return new Tuple<Guid, string>(new Guid("72842E32-19B3-4E5E-895E-86BCF3C3C298"), "Email sender");
        }

        public string GetFAQHtmlSnippet(TargetAudience audience)
        {
            return string.Empty;
        }

        public byte[] GetHelpPDF(TargetAudience audience)
        {
            // Only this audience gets the alternate help PDF; every other audience gets the
            // default one.
            if (audience == TargetAudience.TORSAVIO)
            {
                return TORLANOR.ThermaDataStudio.EmailAlerts.Properties.Resources.TORSAVIO_Help;
            }

            return TORLANOR.ThermaDataStudio.EmailAlerts.Properties.Resources.TORLANOR_Help;
        }

        public int GetHelpWeighting(TargetAudience audience)
        {
            return 201;
        }

        /// <summary>
        /// Reads the GuidAttribute of this assembly once and caches it. When the attribute is
        /// absent, it returns Guid.Empty without caching, so the reflection runs again on each
        /// call. The value also serves as the id of the search hint.
        /// </summary>
        public Guid AssemblyID
        {
            get
            {
                if (assemblyID.HasValue)
                {
                    return assemblyID.Value;
                }

                var x =
                    (GuidAttribute[])
                    typeof(EmailAlertsDataSource).Assembly.GetCustomAttributes(typeof(GuidAttribute), true);

                if (x.Length > 0)
                {
                    assemblyID = new Guid(x[0].Value);
                    return assemblyID.Value;
                }

                return Guid.Empty;
            }
        }

        /// <summary>
        /// Builds a one-line status from the Server page's choice and the default list's count. For
        /// example, SMTP with a null list gives "Sending email using SMTP to 0 recipients.". An
        /// unmatched server value adds no server name. The direct cast needs the Server page to
        /// exist.
        /// </summary>
        public string EmailString
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("Sending email using ");

                switch (((EmailServer)emailServerOptionsPage.page).ConfiguredServer)
                {
                    case EmailServer.EmailServerConfiguredToUse.GMail:
                        sb.Append("Gmail ");
                        break;
                    case EmailServer.EmailServerConfiguredToUse.Office365:
                        sb.Append("Office 365 ");
                        break;
                    case EmailServer.EmailServerConfiguredToUse.SMTP:
                        sb.Append("SMTP ");
                        break;
                }

                if (TORLANOR.ThermaDataStudio.EmailAlerts.Properties.Settings.Default.EmailsToSendTo != null)
                {
                    sb.Append("to ");
                    sb.Append(TORLANOR.ThermaDataStudio.EmailAlerts.Properties.Settings.Default.EmailsToSendTo.Count.ToString());
                    sb.Append(" receipients.");
                }
                else
                {
                    sb.Append("to 0 recipients.");
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Loads, depth first, each referenced assembly whose full name is not yet in the domain,
        /// then that assembly's own references. A name already loaded stops the descent, so shared
        /// references are not walked again.
        /// </summary>
        private void LoadReferencedAssembly(Assembly assembly)
        {
            var refAssemblies = assembly.GetReferencedAssemblies();

            foreach (var name in refAssemblies)
            {
                if (
                    AppDomain.CurrentDomain.GetAssemblies()
                        .Any(a => a.FullName == name.FullName))
                {
                    continue;
                }

                LoadReferencedAssembly(Assembly.Load(name));
            }
        }

        public IList<IButtonRequestObject> Buttons => ListOfButtons;
        public IList<IOptionsPage> OptionsPages => ListOfOptionsPages.Cast<IOptionsPage>().ToList();

        public IList<INativeSearchPlaceToHint> Hints => _hints;

        /// <summary>
        /// Must run before Dispose, which dereferences theHost and the timer set here.
        /// </summary>
        public void InitializeAlertViewer(IAlertViewerHost host)
        {
            theHost = host;


            theHost.AlarmOccured += AlarmOccured;
            theHost.ButtonStateChangeOccured += TheHostOnButtonStateChangeOccured;

            // Interval 1000 ms matches the fixed one-second decrement in the tick handler;
            // changing one without the other changes every delay.
            theCheckDelaysTimer = new System.Windows.Forms.Timer();
            theCheckDelaysTimer.Tick += new EventHandler(theCheckDelaysTimer_Tick);
            theCheckDelaysTimer.Interval = 1000;
            theCheckDelaysTimer.Start();

            // The retargetable-name handler stays attached only while the assemblies below are
            // preloaded and the types touched.
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
            // Preloads the dependency trees of the WPF toolkit, Google API and Microsoft Graph
            // assemblies, and of this assembly, so later sends find them already in the domain.
            LoadReferencedAssembly(typeof(Xceed.Wpf.Toolkit.ChildWindow).Assembly);
            LoadReferencedAssembly(typeof(Google.Apis.Json.NewtonsoftJsonSerializer).Assembly);

            LoadReferencedAssembly(typeof(AssignedLicense).Assembly);
            LoadReferencedAssembly(typeof(Error).Assembly);
            LoadReferencedAssembly(typeof(Message).Assembly);
            LoadReferencedAssembly(typeof(Google.Apis.ETagAction).Assembly);
            LoadReferencedAssembly(typeof(Google.Apis.Auth.InvalidJwtException).Assembly);
            LoadReferencedAssembly(typeof(Google.GoogleApiException).Assembly);
            LoadReferencedAssembly(typeof(GmailService).Assembly);
            LoadReferencedAssembly(typeof(Google.Apis.Oauth2.v2.Oauth2Service).Assembly);

            LoadReferencedAssembly(GetType().Assembly);
            // Add hints for quick menu
            _hints.Add(new NativeSearchPlaceToHint<EventArgs>(
                AssemblyID,
                "Configure Email Alerts", "Setup email alerts for your instruments",
                new[] { "Email", "Alert", "Configure", "Send" },
                AlertOnHomeButtonClicked));

            // Wake us up
            Trace.WriteLine(typeof(Message).GetHashCode());
            Trace.WriteLine(typeof(TimeOfDay).GetHashCode());
            // Detached only after the two typeof touches above, so the loads they trigger can
            // still go through the handler; the hash codes are only written to the trace.
            AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;

            try
            {
                AddOptionsPages();
            }
            catch (Exception e) when (e is System.IO.FileNotFoundException || e is TypeLoadException)
            {
                // The pages are WPF: where WPF is missing (mono), the add-in runs without them.
            }

            // The ribbon button is added even when the pages failed, so the dialog can still open
            // with whatever pages the host supplies.
            ListOfButtons.Add(alertsButtonOnHomeRibbon);
        }

        /// <summary>
        /// Kept as a separate, non-inlined method so that a missing WPF assembly fails when this
        /// method is compiled, inside the caller's try, instead of when InitializeAlertViewer
        /// itself is compiled, outside it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddOptionsPages()
        {
            // The Server page receives the client secrets and SendEmailAsync as a delegate, and
            // the Filters page receives this instance.
            emailSummaryPage = new OptionsPage("Email - Getting Started", new EmailGettingStarted(theHost), new Guid("{52DE2775-21E6-4482-9AF5-B4505C0A596C}"), "Getting Started");

            emailDestinationsOptionsPage = new OptionsPage("Email - Destinations", new EmailDestinations(theHost), new Guid("{4994A98F-ACE3-42de-A9EF-83E6AD024F26}"), "Destinations");
            emailServerOptionsPage = new OptionsPage("Email - Settings", new EmailServer(theHost, new ClientSecrets { ClientId = clientId, ClientSecret = clientSecret }, SendEmailAsync), new Guid("{FEA49D7E-6994-499c-901A-BF41DFEE4925}"), "Server");
            emailFiltersOptionsPage = new OptionsPage("Email - Alarm Filters", new EmailFilters(theHost, this), new Guid("{7FA21043-AA47-4a21-9397-5F2ABD5C390A}"), "Filters");

            // OptionsPages and the settings dialog see the order in which pages are added here,
            // not the order in which they were created.
            ListOfOptionsPages.Add(emailDestinationsOptionsPage);
            ListOfOptionsPages.Add(emailFiltersOptionsPage);
            ListOfOptionsPages.Add(emailServerOptionsPage);
            ListOfOptionsPages.Add(emailSummaryPage);
        }

        /// <summary>
        /// Handles two host buttons: the options OK button saves the pages, and the ribbon button
        /// opens the settings dialog.
        /// </summary>
        private void TheHostOnButtonStateChangeOccured(object sender, ButtonStateChangedEventArgs buttonStateChangedEventArgs)
        {
            // OK button triggered, tell the options pages to save
            if (buttonStateChangedEventArgs.ButtonId ==
                new Guid("{5d708fe1-9c3d-43c5-a623-963d644a02dd}"))
            {
                OptionsOkPressed();
            }

            if (buttonStateChangedEventArgs.ButtonId == alertsButtonOnHomeRibbon.Guid)
            {
                alertsButtonOnHomeRibbon.IsChecked = false;
                AlertOnHomeButtonClicked(this, new EventArgs());
            }
        }

        /// <summary>
        /// Builds the dialog's page list with host pages first and this add-in's own pages after
        /// them, then shows it modally.
        /// </summary>
        private void AlertOnHomeButtonClicked(object sender, EventArgs e)
        {
            var pages = new List<IOptionsPage2>();

            // Ask the host to fetch us, any configurations
            try
            {
                // The host method is looked up by name at run time, so a host without it
                // contributes no pages. Any exception from the lookup or the call is swallowed
                // with the same result. Only a List<IOptionsPage> result is used, and only its
                // IOptionsPage2 items are kept.
                MethodInfo method = theHost.GetType().GetMethod("GetWiFiLoggerAlertOptionsPages", BindingFlags.Instance | BindingFlags.Public);
                if (method != null)
                {
                    var configurableOptions = method.Invoke(theHost, new object[0]);
                    if (configurableOptions is List<IOptionsPage> optionsPages)
                    {
                        foreach (var a in optionsPages)
                        {
                            if (a is IOptionsPage2 b)
                            {
                                pages.Add(b);
                            }
                        }
                    }
                }
            }
            catch
            {
            }


            pages.AddRange(ListOfOptionsPages);
            // The host's window handle is passed in for the modal dialog; ShowDialog blocks until
            // it closes, and the using block then disposes the form.
            using (var hostForm = new EmailSettingsHostForm(theHost.GetHandle(), pages))
            {
                hostForm.ShowDialog();
            }
        }

        /// <summary>
        /// For a retargetable name, loads the name produced by the domain's binding policy. Any
        /// other name gets null, which leaves it to other handlers or to a failed load.
        /// </summary>
        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            if (args.Name.Contains("Retargetable=Yes"))
            {
                return Assembly.Load(AppDomain.CurrentDomain.ApplyPolicy(args.Name));
            }

            return null;
        }

        /// <summary>
        /// Saves each of this add-in's pages whose content implements ISaveable, and skips the
        /// rest; host pages shown in the dialog are not touched here.
        /// </summary>
        public void OptionsOkPressed()
        {
            foreach (var a in ListOfOptionsPages)
            {
                if (a.page is ISaveable b)
                {
                    b.Save();
                }
            }
        }

        /// <summary>
        /// Returns true only when the chosen route reports success. The diagnostics argument may be
        /// null, and every write to it here and in the senders uses the null-conditional form.
        /// </summary>
        public async Task<bool> SendEmailAsync(IEnumerable<string> to, string subject, string message, StringBuilder diagnostics)
        {
            var emailSubject = string.IsNullOrEmpty(subject) ? "ThermaData Studio Alert" : subject;

            var success = false;

            var pl = new List<string>();
            // Copies the recipients so that defaults can be appended without touching the caller's
            // sequence; a null sequence makes AddRange throw.
            pl.AddRange(to);

            // Defaults are used only when no recipient was given; any given recipient replaces the
            // default list entirely.
            if (pl.Count == 0)
            {
                if (TORLANOR.ThermaDataStudio.EmailAlerts.Properties.Settings.Default.EmailsToSendTo == null)
                {
                    diagnostics?.AppendLine("No default email address");
                    return false;
                }

                if (TORLANOR.ThermaDataStudio.EmailAlerts.Properties.Settings.Default.EmailsToSendTo.Count == 0)
                {
                    diagnostics?.AppendLine("No email to send to");
                    return false;
                }

                foreach (var s in TORLANOR.ThermaDataStudio.EmailAlerts.Properties.Settings.Default.EmailsToSendTo)
                {
                    pl.Add(s);
                }
            }

            // If no known server is configured, nothing is sent and false is returned. Without the
            // Server page (no WPF) SMTP is used, as the page picks when no sign-in is found.
            switch ((emailServerOptionsPage?.page as EmailServer)?.ConfiguredServer ?? EmailServer.EmailServerConfiguredToUse.SMTP)
            {
                case EmailServer.EmailServerConfiguredToUse.Office365:
                {
                    // The resolve handler is attached only for the send. Both cloud senders catch
                    // their own exceptions, so the detach after the await is reached.
                    AppDomain.CurrentDomain.AssemblyResolve += Office365_AssemblyResolve;
                    success = await SendEmail_Office365Async(pl, emailSubject, message, diagnostics);
                    AppDomain.CurrentDomain.AssemblyResolve -= Office365_AssemblyResolve;
                    break;
                }
                case EmailServer.EmailServerConfiguredToUse.SMTP:
                {
                    success = SendEmail_SMTP(pl, emailSubject, message, diagnostics);
                    break;
                }
                case EmailServer.EmailServerConfiguredToUse.GMail:
                {
                    AppDomain.CurrentDomain.AssemblyResolve += GMail_AssemblyResolve;
                    success = await SendEmail_GMailAsync(pl, emailSubject, message, diagnostics);
                    AppDomain.CurrentDomain.AssemblyResolve -= GMail_AssemblyResolve;
                    break;
                }
            }

            return success;
        }

        /// <summary>
        /// During a Gmail send, maps load requests to assemblies already in memory, whatever
        /// version is asked for. Microsoft.Graph.Core goes to the assembly holding TimeOfDay,
        /// Google.Apis to the one holding ETagAction, and Newtonsoft.Json to the one holding
        /// JsonConvert. Serializer and satellite-resource requests get null quietly; any other name
        /// is traced and gets null.
        /// </summary>
        private Assembly GMail_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            if (args.Name.StartsWith("Microsoft.Graph.Core"))
            {
                return typeof(TimeOfDay).Assembly;
            }

            if (args.Name.Contains("Google.Apis,"))
            {
                return typeof(Google.Apis.ETagAction).Assembly;
            }

            if (args.Name.StartsWith("Newtonsoft.Json"))
            {
                return typeof(JsonConvert).Assembly;
            }

            if (args.Name.Contains("XmlSerializers"))
            {
                return null;
            }

            if (args.Name.Contains(".resources"))
            {
                return null;
            }

            Trace.WriteLine("EmailAlerts::Gmail_AssemblyResolve failed to resolve " + args.Name);
            return null;
        }

        /// <summary>
        /// The Office 365 counterpart of the Gmail resolver, with the same Graph and
        /// Newtonsoft.Json mappings but no Google.Apis or XmlSerializers case.
        /// </summary>
        private Assembly Office365_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            if (args.Name.StartsWith("Microsoft.Graph.Core"))
            {
                return typeof(TimeOfDay).Assembly;
            }

            if (args.Name.StartsWith("Newtonsoft.Json"))
            {
                return typeof(JsonConvert).Assembly;
            }

            if (args.Name.Contains(".resources"))
            {
                return null;
            }

            Trace.WriteLine("EmailAlerts::Office365_AssemblyResolve failed to resolve " + args.Name);
            return null;
        }

        /// <summary>
        /// Builds a MailMessage from the configured sender and renders it with ToEml. The result is
        /// base64url-encoded into Raw and sent through the Gmail API. A null credential returns
        /// false without a diagnostic line. Any exception is written to diagnostics and the trace,
        /// and returns false.
        /// </summary>
        private async Task<bool> SendEmail_GMailAsync(IEnumerable<string> to, string subject, string message,
            StringBuilder diagnostics)
        {
            try
            {
                diagnostics?.AppendLine("Building Email for Gmail");
                var m = new System.Net.Mail.MailMessage
                {
                    From = new System.Net.Mail.MailAddress(SMTPSettings.MailFrom),
                    Subject = subject,
                    Body = message
                };

                foreach (var a in to)
                {
                    m.To.Add(a);
                }

                m.ReplyToList.Add(new System.Net.Mail.MailAddress(SMTPSettings.MailFrom));
                var userCredential = await EmailServer.GetUserCredentialsAsync(new ClientSecrets
                {
                    ClientId = clientId,
                    ClientSecret = clientSecret
                });

                if (userCredential != null)
                {
                    using (var gmail = new GmailService(new Google.Apis.Services.BaseClientService.Initializer
                    {
                        HttpClientInitializer = userCredential,
                        ApplicationName = "ThermaData Studio"
                    }))
                    {
                        var gmessage = new Google.Apis.Gmail.v1.Data.Message();
                        gmessage.Raw = Base64UrlEncode(m.ToEml());
                        // "me" is the Gmail API alias for the signed-in user; Execute is the
                        // synchronous call, so this blocks until the API answers.
                        var sendResult = gmail.Users.Messages.Send(gmessage, "me").Execute();
                        diagnostics?.AppendLine("Google API returned " + sendResult.Raw);
                    }

                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                diagnostics?.AppendLine(e.ToString());
                Trace.WriteLine(e.ToString());
            }

            return false;
        }

        /// <summary>
        /// Sends only when host, sender address, user name and password are all non-empty. The
        /// first missing one, checked in that order, writes its reason and returns false. An
        /// exception is written to diagnostics only, not the trace, and returns false.
        /// </summary>
        private bool SendEmail_SMTP(IEnumerable<string> to, string subject, string message, StringBuilder diagnostics)
        {
            try
            {
                diagnostics?.AppendLine("Building Email for SMTP");
                var m = new MimeMailMessage
                {
                    From = new System.Net.Mail.MailAddress(SMTPSettings.MailFrom),
                    Subject = subject,
                    Body = message
                };

                foreach (var a in to)
                {
                    m.To.Add(a);
                }

                m.ReplyToList.Add(new System.Net.Mail.MailAddress(SMTPSettings.MailFrom));

                if (!string.IsNullOrEmpty(SMTPSettings.Host))
                {
                    if (!string.IsNullOrEmpty(SMTPSettings.MailFrom))
                    {
                        if (!string.IsNullOrEmpty(SMTPSettings.EmailUsername))
                        {
                            if (!string.IsNullOrEmpty(SMTPSettings.EmailPassword))
                            {
                                using (var mailer = new MimeMailer(SMTPSettings.Host, SMTPSettings.Port,
                                    SMTPSettings.EmailUsername, SMTPSettings.EmailPassword))
                                {
                                    // success starts true, and only an error reported through
                                    // SendCompleted turns it false. The handler is detached right
                                    // after SendMail, so the result reflects only what it reported
                                    // by then.
                                    var success = true;
                                    // A timeout of 5000 is set and the SSL mode comes from the
                                    // settings; authentication is fixed to plain text.
                                    mailer.Timeout = 5000;
                                    mailer.SslType = SMTPSettings.EnableSSL;
                                    const AegisImplicitMail.AuthenticationType authType = AegisImplicitMail.AuthenticationType.PlainText;
                                    System.Net.Mail.SendCompletedEventHandler h = (o, t) =>
                                    {
                                        var result = new StringBuilder();
                                        result.AppendLine("SMTP engine says the email send was " +
                                                          (t.Cancelled ? "Cancelled" : "Not Cancelled"));

                                        if (t.Error != null)
                                        {
                                            result.AppendLine("Error: " + t.Error.ToString());
                                        }

                                        if (t.UserState != null)
                                        {
                                            result.AppendLine("UserState: " + t.UserState.ToString());
                                        }

                                        diagnostics?.AppendLine(result.ToString());

                                        if (t.Error != null)
                                        {
                                            success = false;
                                        }
                                    };

                                    mailer.AuthenticationMode = authType;
                                    mailer.SendCompleted += h;
                                    mailer.SendMail(m);
                                    mailer.SendCompleted -= h;

                                    return success;
                                }
                            }
                            else
                            {
                                diagnostics?.AppendLine("Skipped sending message as EmaiLPassword is not set");
                            }
                        }
                        else
                        {
                            diagnostics?.AppendLine("Skipped sending message as EmaiLUsername is not set");
                        }
                    }
                    else
                    {
                        diagnostics?.AppendLine("Skipped sending message as MailFrom is not set");
                    }
                }
                else
                {
                    diagnostics?.AppendLine("Skipped sending message as SMTPHost is blanke");
                }

                return false;
            }
            catch (Exception e)
            {
                diagnostics?.AppendLine("Exception occured sending email" + e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Sends through Microsoft Graph as the signed-in user, with each address also used as the
        /// recipient's display name. Any exception, including a missing authentication result,
        /// returns false and writes nothing to diagnostics.
        /// </summary>
        private async Task<bool> SendEmail_Office365Async(IEnumerable<string> to, string subject, string message,
            StringBuilder diagnostics)
        {
            try
            {
                var graphClient = new GraphServiceClient(new DelegateAuthenticationProvider(requestMessage =>
                {
                    // The bearer token is read from the Server page's current authentication
                    // result each time a request is authenticated, so a token refreshed on that
                    // page is picked up.
                    requestMessage.Headers.Authorization = new AuthenticationHeaderValue("bearer",
                        ((EmailServer)emailServerOptionsPage.page).MicrosoftGraphAuthenticationResult.AccessToken);
                    return Task.FromResult(0);
                }));

                var userMessage = new Message();
                var toRecipients = new List<Recipient>();

                foreach (var a in to)
                {
                    toRecipients.Add(new Recipient
                    {
                        EmailAddress = new EmailAddress
                        {
                            Address = a,
                            Name = a
                        }
                    });
                }

                userMessage.ToRecipients = toRecipients;

                userMessage.Subject = subject;

                userMessage.Body = new ItemBody
                {
                    Content = message
                };
                // Posts to sendMail for the signed-in user; the null second argument leaves
                // SaveToSentItems unset in the request.
                await graphClient.Me.SendMail(userMessage, null).Request().PostAsync();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Detaches the alarm handler and the timer's tick and disposes the timer. It needs
        /// InitializeAlertViewer to have run, since it dereferences theHost and the timer without
        /// checks.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                theHost.AlarmOccured -= AlarmOccured;
                theCheckDelaysTimer.Tick -= theCheckDelaysTimer_Tick;
                theCheckDelaysTimer.Dispose();
                theCheckDelaysTimer = null;
            }
        }

        Task<bool> ISupportSendingEmail.SendEmail(IEnumerable<string> to, string message)
        {
            // Passes an empty subject, so SendEmailAsync uses its default subject; no diagnostics
            // are collected.
            return SendEmailAsync(to, string.Empty, message, null);
        }

        Task<bool> ISupportSendingEmail2.SendEmail(IEnumerable<string> to, string subject, string message)
        {
            // A null or empty subject falls back to the default subject in SendEmailAsync; no
            // diagnostics are collected.
            return SendEmailAsync(to, subject, message, null);
        }
    }
}
