/*
 * Tests the Clickatell SMS add-in against a local Clickatell replacement, plus checks of filter
 * parsing and phone-number display. Each alarm test builds a Rig that points the add-in's saved
 * settings at the replacement, may write a filter for the probe's serial under the current user's
 * registry key, starts the host, wires the add-in in through a legacy add-in host and adds a probe
 * with limits 5 to 30. Readings are then signalled one minute apart, and messages are taken from
 * the service with a wait in seconds; the tests expect null when nothing came in that time. One
 * test replaces the gateway with an HttpListener whose first answer is an error.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Forms;
using ClickatellSMS;
using Microsoft.Win32;
using SimulatedClickatell;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using TORLANOR.ThermaDataStudio.SMSandEMAIL;
using TORLANOR.ThermaDataStudio.Standard;
using TORLANOR.ThermaDataStudio.Tests.P031;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P007
{
    public class ClickatellSMSSupportTests
    {
        /// <summary>
        /// Binding to port 0 lets the system pick an unused loopback port; the listener is stopped
        /// at once so the service or HttpListener can bind that port.
        /// </summary>
        private static int FreePort()
        {
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// The program with a live probe (limits 5..30) and the SMS add-in initialised on its host
        /// (under mono without its WPF option pages), sending through the local Clickatell replacement.
        /// </summary>
        private sealed class Rig : IDisposable
        {
            public readonly Host Host = new Host();
            public readonly ClickatellService Sms = new ClickatellService(FreePort());
            public readonly ClickatellSMSSupport AddIn;
            /// <summary>
            /// A fresh six-character suffix keeps each rig's probe and registry filter value apart
            /// from those of other tests, so no earlier filter applies.
            /// </summary>
            public readonly string Serial = "SMS" + Guid.NewGuid().ToString("N").Substring(0, 6);
            public readonly int Probe;
            /// <summary>
            /// Reading adds a minute before each signal, so the first reading is stamped 13:01.
            /// </summary>
            private DateTime time = new DateTime(2024, 5, 1, 13, 0, 0);

            public Rig(string filter = null, params string[] numbers)
            {
                Sms.Start();
                // Settings.Default is shared by the whole process, so every Rig overwrites each
                // field it relies on; the ampersands in the password and sender let the first test
                // check that they reach the service intact.
                var settings = ClickatellSMS.Properties.Settings.Default;
                settings.ClickatellPlatform = false;
                settings.ClickatellURL = Sms.BaseUrl;
                settings.ClickatellUser = "studio";
                settings.ClickatellAPI = "3456";
                settings.ClickatellPassword = "p&w";
                settings.ClickatellFromAddress = "Lab & Co";
                settings.TextNos = new StringCollection();
                // With no numbers given, two saved numbers are used, which the first test expects
                // both to receive.
                settings.TextNos.AddRange(numbers.Length > 0 ? numbers : new[] { "447700900123", "12125550123" });
                using (var filters = Registry.CurrentUser.CreateSubKey(@"Software\TORLANOR Ltd\ThermaData Studio\SMS\Filters"))
                {
                    // With a null filter nothing is written, and the fresh serial means no stored
                    // value exists for it.
                    if (filter != null)
                        filters.SetValue(Serial, filter);
                }
                // The host is started before the add-in is initialised on it, and the add-in is
                // wired in before the probe is added and the document watched, so the add-in sees
                // the probe's readings.
                Host.Start();
                AddIn = new ClickatellSMSSupport();
                var legacyHost = new Controller.LegacyAddInHost(Host.Controller, Guid.NewGuid());
                AddIn.InitializeAlertViewer(legacyHost);
                Probe = Host.AddProbeWithReadings(Serial, 20m);
                legacyHost.UpdateProbeName(Probe, "Cold & Dry #1");
                legacyHost.WatchDocument(Host.Active);
                // High limit 30 and low limit 5: a reading of 35 enters high alarm and 20 lies
                // inside the limits.
                Host.Controller.UpdateProbeInformation(Probe, 30m, 5m, 0m, DateTime.Now, false, false);
            }

            public void Reading(decimal value)
            {
                time = time.AddMinutes(1);
                Host.Controller.SignalNewReading(value, time, Probe);
            }

            public SmsMessage Next(double seconds) => Host.Next(Sms.Messages, seconds);

            /// <summary>The task's result, the message loop running meanwhile (its continuations run there).</summary>
            public T Wait<T>(System.Threading.Tasks.Task<T> task)
            {
                // Waiting in 20 ms steps and pumping messages between them lets continuations
                // posted to this thread run; a plain blocking wait would leave them queued and the
                // task unfinished.
                while (!task.Wait(20))
                    Application.DoEvents();
                return task.Result;
            }

            public void Dispose()
            {
                Sms.Dispose();
                Host.Dispose();
            }
        }

        [Fact]
        public void An_alarm_from_live_readings_texts_every_number_through_the_legacy_interface()
        {
            using (var rig = new Rig())
            {
                // 35 is above the high limit of 30, so one high alarm begins.
                rig.Reading(35m);

                var first = rig.Next(10);
                var second = rig.Next(5);
                // The two messages may arrive in either order, so the recipients are sorted before
                // comparing.
                Assert.Equal(new[] { "12125550123", "447700900123" }, new[] { first.To, second.To }.OrderBy(t => t));
                Assert.StartsWith("Cold & Dry #1 entered high alarm", first.Text);
                Assert.Equal("Lab & Co", first.From);
                Assert.Equal("studio", first.User);
                Assert.Equal("3456", first.ApiId);
                Assert.Equal("p&w", first.Password);
            }
        }

        [Fact]
        public void SendSMS_for_other_parts_uses_the_numbers_given_or_else_the_saved_ones()
        {
            using (var rig = new Rig(null, "447700900123"))
            {
                ISupportSendingSMS sender = rig.AddIn;
                Assert.True(rig.Wait(sender.SendSMS(new[] { "4915112345678" }, "Door open")));
                Assert.Equal("4915112345678", rig.Next(5).To);
                // An empty array falls back to the saved number set by the Rig.
                Assert.True(rig.Wait(sender.SendSMS(new string[0], "Door open")));
                Assert.Equal("447700900123", rig.Next(5).To);
            }
        }

        [Fact]
        public void A_number_whose_request_fails_does_not_stop_the_numbers_after_it()
        {
            using (var rig = new Rig())
            using (var gateway = new System.Net.HttpListener())
            {
                var url = "http://127.0.0.1:" + FreePort();
                gateway.Prefixes.Add(url + "/");
                gateway.Start();
                ClickatellSMS.Properties.Settings.Default.ClickatellURL = url;
                var to = new System.Collections.Concurrent.BlockingCollection<string>();
                System.Threading.Tasks.Task.Run(() =>
                {
                    // The listener answers exactly two requests, 500 and then 200, recording each
                    // request's "to" parameter in arrival order.
                    foreach (int status in new[] { 500, 200 })
                    {
                        var context = gateway.GetContext();
                        to.Add(context.Request.QueryString["to"]);
                        context.Response.StatusCode = status;
                        context.Response.Close();
                    }
                });
                ISupportSendingSMS sender = rig.AddIn;
                // Sent off the message loop: the failed number's error box runs on its own thread, and mono's
                // forms are not safe on two threads at once, so this thread stays out of them until it is closed.
                var sent = System.Threading.Tasks.Task.Run(() => sender.SendSMS(new[] { "447700900123", "12125550123" }, "Door open"));
                // The call still returns true although the first number failed, and both numbers
                // were tried in the order given.
                Assert.True(sent.Result);
                Assert.Equal(new[] { "447700900123", "12125550123" }, to.ToArray());
                Form box = null;
                // Polls up to 200 times at 50 ms, about 10 seconds, for the visible error box; the
                // enumeration can throw when the form list changes on the box's thread meanwhile.
                for (int i = 0; i < 200 && box == null; i++)
                {
                    System.Threading.Thread.Sleep(50);
                    try { box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible); }
                    catch (InvalidOperationException) { }
                }
                Assert.NotNull(box);
                // The box is closed through Invoke so that Close runs on the box's own thread.
                box.Invoke(new Action(box.Close));
                for (int i = 0; i < 200 && box.Visible; i++)
                    System.Threading.Thread.Sleep(50);
                System.Threading.Thread.Sleep(500);
            }
        }

        [Fact]
        public void A_filter_that_turns_entering_high_off_sends_nothing_but_leaving_it_still_sends()
        {
            // The first field turns off entering high; the other three flags stay on and there is
            // no delay.
            using (var rig = new Rig("False|True|True|True|", "447700900123"))
            {
                rig.Reading(35m);
                // Nothing within 2 seconds shows that the entered-high message was suppressed.
                Assert.Null(rig.Next(2));
                rig.Reading(20m);
                Assert.Contains("left high alarm", rig.Next(10).Text);
            }
        }

        [Fact]
        public void A_delayed_alarm_is_sent_once_after_the_delay_and_the_next_alarm_is_delayed_afresh()
        {
            // PT3S is a three-second delay: nothing arrives within 1 second, then the message
            // arrives within 5.
            using (var rig = new Rig("True|True|True|True|PT3S", "447700900123"))
            {
                rig.Reading(35m);
                Assert.Null(rig.Next(1));
                Assert.Contains("entered high alarm", rig.Next(5).Text);
                rig.Reading(20m);
                // Leaving and re-entering restarts the delay, and the final 3-second wait with
                // nothing sent shows each alarm is texted only once.
                rig.Reading(35m);
                Assert.Null(rig.Next(1));
                Assert.Contains("entered high alarm", rig.Next(5).Text);
                Assert.Null(rig.Next(3));
            }
        }

        [Fact]
        public void With_leaving_filtered_out_each_re_entered_alarm_is_delayed_and_sent()
        {
            // Leaving messages are off, so the reading of 20 sends nothing and the next message
            // taken is the re-entered alarm after its delay.
            using (var rig = new Rig("True|True|False|False|PT3S", "447700900123"))
            {
                rig.Reading(35m);
                Assert.Contains("entered high alarm", rig.Next(5).Text);
                rig.Reading(20m);
                rig.Reading(35m);
                Assert.Contains("entered high alarm", rig.Next(5).Text);
            }
        }

        [Fact]
        public void An_alarm_cleared_within_the_delay_is_never_sent()
        {
            using (var rig = new Rig("True|True|True|True|PT3S", "447700900123"))
            {
                rig.Reading(35m);
                // The reading of 20 clears the alarm before its 3 seconds pass, so nothing is sent
                // in 6 seconds.
                rig.Reading(20m);
                Assert.Null(rig.Next(6));
            }
        }

        [Theory]
        [InlineData("", true, 0)]
        [InlineData("True|False|True|False|PT5M", false, 300)]
        [InlineData("False|x|False|True", true, 0)]
        public void Filter_settings_parse_and_write_back_the_same(string stored, bool enterLow, int delaySeconds)
        {
            // With a null name the display name is the serial, here "S1".
            var item = new SMSFilterItem("S1", stored, null);
            Assert.Equal(enterLow, item.EnterLowLimit);
            Assert.Equal(TimeSpan.FromSeconds(delaySeconds), item.DelayAlarmBy);
            Assert.Equal("S1", item.DisplayName);
            // Parsing the written-back string must give the same four flags and delay, whatever
            // display name is passed.
            var again = new SMSFilterItem("S1", item.GetRegistryString(), "Fridge");
            Assert.Equal(new[] { item.EnterHighLimit, item.EnterLowLimit, item.LeaveHighLimit, item.LeaveLowLimit }, new[] { again.EnterHighLimit, again.EnterLowLimit, again.LeaveHighLimit, again.LeaveLowLimit });
            Assert.Equal(item.DelayAlarmBy, again.DelayAlarmBy);
        }

        [Theory]
        [InlineData("12125550123", "+1 (212) 555-0123")]
        [InlineData("+44_2071234567", "+44 20 7123 4567")]
        [InlineData("441131234567", "+44 113 123 4567")]
        [InlineData("441234567890", "+44 1234 567 890")]
        [InlineData("33123456789", "+33 1 23 45 67 89")]
        [InlineData("4712345678", "+47 12 34 56 78")]
        [InlineData("48123456789", "+48 123 456 789")]
        [InlineData("61298765432", "+61 2 9876 5432")]
        [InlineData("61412345678", "+61 412 345 678")]
        [InlineData("5511987654321", "+55 (11) 9876-5432")]
        [InlineData("4412", "+4412")]
        public void Numbers_are_shown_in_their_country_format(string entered, string shown)
        {
            Assert.Equal(shown, new OptionsPhoneNumbers(entered).View);
        }
    }
}
