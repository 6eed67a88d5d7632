/*
 * Drives the e-mail alert add-in end to end through a local SMTP server. A Rig starts the server
 * and points the static SMTP settings and the saved destination list at it. It can also store a
 * filter for its probe's serial in the current user's registry. It then starts a host with one
 * probe and registers the add-in on that host. Each test feeds readings through the rig and waits
 * on the server's received messages, with a timeout in seconds, for a mail or for its absence.
 * Disposing the rig stops the server before the host.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using AegisImplicitMail;
using Microsoft.Win32;
using MSDataViewer.AddInViews.Standard;
using SimulatedSmtpServer;
using TORLANOR.ThermaDataStudio.EmailAlerts;
using TORLANOR.ThermaDataStudio.SMSandEMAIL;
using TORLANOR.ThermaDataStudio.Standard;
using TORLANOR.ThermaDataStudio.Tests.P031;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P010
{
    public class EmailAlertsDataSourceTests
    {
        /// <summary>
        /// The program with a live probe (limits 5..30) and the e-mail add-in initialised on its host
        /// (under mono without its WPF pages, so SMTP is the server), sending to the local SMTP server.
        /// </summary>
        private sealed class Rig : IDisposable
        {
            public readonly Host Host = new Host();
            /// <summary>
            /// The settings are given Smtp.Port only after Start has run, so the add-in dials
            /// whatever port the started server reports.
            /// </summary>
            public readonly SmtpServer Smtp = new SmtpServer(0);
            public readonly EmailAlertsDataSource AddIn = new EmailAlertsDataSource();
            /// <summary>
            /// Six hex characters from a new GUID per rig, so the registry filter value and the
            /// probe of one test do not share a key with another's.
            /// </summary>
            public readonly string Serial = "EM" + Guid.NewGuid().ToString("N").Substring(0, 6);
            public readonly int Probe;
            /// <summary>
            /// Reading timestamps start here and move one minute forward per Reading call, so every
            /// reading is later than the one before it.
            /// </summary>
            private DateTime time = new DateTime(2024, 5, 1, 13, 0, 0);

            /// <summary>
            /// A null filter writes nothing under this rig's serial. The password goes straight
            /// into EmailPassword, and the empty-password test uses it to leave a server setting
            /// missing.
            /// </summary>
            public Rig(string filter = null, string password = "pw")
            {
                Smtp.Start();
                SMTPSettings.Host = "127.0.0.1";
                SMTPSettings.Port = Smtp.Port;
                SMTPSettings.MailFrom = "studio@example.test";
                SMTPSettings.EmailUsername = "studio";
                SMTPSettings.EmailPassword = password;
                SMTPSettings.EnableSSL = SslMode.None;
                TORLANOR.ThermaDataStudio.EmailAlerts.Properties.Settings.Default.EmailsToSendTo = new StringCollection { "alerts@example.test" };
                // CreateSubKey opens the key or creates it, so the filter can be written even on a
                // first run; the value name is the rig's serial.
                using (var filters = Registry.CurrentUser.CreateSubKey(@"Software\TORLANOR Ltd\ThermaData Studio\Email\Filters"))
                {
                    if (filter != null)
                        filters.SetValue(Serial, filter);
                }
                // The host starts before the add-in is initialised on it, and the probe with its
                // readings is added before the document is watched; the limits are set last.
                Host.Start();
                var legacyHost = new Controller.LegacyAddInHost(Host.Controller, Guid.NewGuid());
                AddIn.InitializeAlertViewer(legacyHost);
                Probe = Host.AddProbeWithReadings(Serial, 20m);
                legacyHost.WatchDocument(Host.Active);
                // Gives the probe the 5..30 range from the summary, so a reading of 35 lies above
                // it and 20 lies inside it.
                Host.Controller.UpdateProbeInformation(Probe, 30m, 5m, 0m, DateTime.Now, false, false);
            }

            public void Reading(decimal value)
            {
                time = time.AddMinutes(1);
                Host.Controller.SignalNewReading(value, time, Probe);
            }

            /// <summary>
            /// Returns null when no message arrives within the given seconds; the tests assert that
            /// null to show nothing was sent.
            /// </summary>
            public MailReceived Next(int seconds) => Host.Next(Smtp.Messages, seconds);

            public void Dispose()
            {
                Smtp.Dispose();
                Host.Dispose();
            }
        }

        [Fact]
        public void An_alarm_from_live_readings_is_mailed_through_the_smtp_server_to_the_saved_destinations()
        {
            using (var rig = new Rig())
            {
                // A single reading of 35, above the high limit of 30, raises the high alarm.
                rig.Reading(35m);

                var mail = rig.Next(10);
                Assert.Equal("studio", mail.User);
                Assert.Equal("studio@example.test", mail.From);
                Assert.Equal(new[] { "alerts@example.test" }, mail.To);
                Assert.Contains("Subject: High Alarm alert", mail.Data);
                Assert.Contains("entered high alarm", mail.Data);
            }
        }

        [Fact]
        public void A_filter_that_turns_entering_high_off_mails_nothing_but_leaving_it_still_mails()
        {
            using (var rig = new Rig("False|True|True|True|"))
            {
                rig.Reading(35m);
                // Two seconds without mail stands for nothing sent; the reading of 20 then brings
                // the probe back inside its limits.
                Assert.Null(rig.Next(2));
                rig.Reading(20m);
                Assert.Contains("left high alarm", rig.Next(10).Data);
            }
        }

        [Fact]
        public void A_delayed_alarm_is_mailed_after_its_delay_with_its_subject()
        {
            // PT3S is an ISO 8601 duration of three seconds. The assertions time it: nothing
            // arrives within one second, then a mail arrives within the next five.
            using (var rig = new Rig("True|True|True|True|PT3S"))
            {
                rig.Reading(35m);
                Assert.Null(rig.Next(1));
                var mail = rig.Next(5);
                Assert.Contains("Subject: High Alarm alert", mail.Data);
                Assert.Contains("entered high alarm", mail.Data);
                // Clearing the alarm and raising it again shows the delay applies to a second
                // entry as well, not only the first.
                rig.Reading(20m);
                rig.Reading(35m);
                Assert.Null(rig.Next(1));
                Assert.Contains("entered high alarm", rig.Next(5).Data);
            }
        }

        [Fact]
        public void With_leaving_filtered_out_each_re_entered_alarm_is_delayed_and_mailed()
        {
            // The second mail checked is again an entered-alarm mail, so no left-alarm mail
            // reaches the server ahead of it.
            using (var rig = new Rig("True|True|False|False|PT3S"))
            {
                rig.Reading(35m);
                Assert.Contains("entered high alarm", rig.Next(5).Data);
                rig.Reading(20m);
                rig.Reading(35m);
                Assert.Contains("entered high alarm", rig.Next(5).Data);
            }
        }

        [Fact]
        public void An_alarm_cleared_within_the_delay_is_never_mailed()
        {
            using (var rig = new Rig("True|True|True|True|PT3S"))
            {
                // The alarm clears one reading later, well inside the three-second delay. Six
                // seconds of silence then show that the pending mail was dropped rather than sent
                // late.
                rig.Reading(35m);
                rig.Reading(20m);
                Assert.Null(rig.Next(6));
            }
        }

        [Fact]
        public void SendEmail_for_other_parts_goes_to_the_addresses_given_with_the_default_subject_when_none()
        {
            using (var rig = new Rig())
            {
                // Each cast picks one interface's overload: the second interface takes addresses,
                // subject and body, the first only addresses and body. Result blocks until the
                // send finishes.
                Assert.True(((ISupportSendingEmail2)rig.AddIn).SendEmail(new[] { "ops@example.test" }, "Door", "Door open").Result);
                var mail = rig.Next(5);
                Assert.Equal(new[] { "ops@example.test" }, mail.To);
                Assert.Contains("Subject: Door", mail.Data);

                Assert.True(((ISupportSendingEmail)rig.AddIn).SendEmail(new string[0], "Door open").Result);
                mail = rig.Next(5);
                Assert.Equal(new[] { "alerts@example.test" }, mail.To);
                Assert.Contains("Subject: ThermaData Studio Alert", mail.Data);
            }
        }

        [Fact]
        public void Nothing_is_sent_while_a_server_setting_is_missing()
        {
            // With an empty password the send reports false, and no mail arrives within a second.
            using (var rig = new Rig(password: string.Empty))
            {
                Assert.False(((ISupportSendingEmail2)rig.AddIn).SendEmail(new[] { "ops@example.test" }, "Door", "Door open").Result);
                Assert.Null(rig.Next(1));
            }
        }
    }
}
