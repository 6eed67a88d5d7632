/*
 * A fixture that starts the program's Host and initialises the four-input logger add-in on a
 * legacy add-in host with the simulated HID logger connected. The constructor saves the mock's
 * state, marks it connected and starts a UI timer that closes each visible message box with Reply
 * and records its title. Dispose tears down in order: the timer, the add-in, the restored mock
 * state, then the Host. Run executes a comms operation synchronously, and Field and SetField reach
 * the add-in's private fields by reflection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;
using System.Windows.Forms;
using HidLibrary;
using MSDataSource.AddInViews;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Interfaces;
using TORLANOR.ThermaDataLogger.FourChannel.Wrapper;
using TORLANOR.ThermaDataStudio.CommonInterfaces5;
using TORLANOR.ThermaDataStudio.FourInputLogger;
using TORLANOR.ThermaDataStudio.Standard;
using TORLANOR.ThermaDataStudio.Tests.P031;
using TORLANOR.ThermaDataStudio.Win32;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P013
{
    /// <summary>
    /// The program started, the add-in initialised on its host with the simulated logger plugged in; message boxes
    /// are answered with Reply (recorded in Shown). The logger's state is put back afterwards.
    /// </summary>
    internal sealed class FourInputRig : IDisposable
    {
        /// <summary>
        /// Mock casts the device resolved from this path, so that device must implement
        /// IMockInstrument.
        /// </summary>
        public const string DevicePath = @"\\?\hid#vid_0483&pid_a35d#sim4ch0001#{4d1e55b2-f16f-11cf-88cb-001111000030}";
        public readonly Host Studio = new Host();
        public readonly Controller.LegacyAddInHost AddInHost;
        public readonly FourChannelDataSource AddIn = new FourChannelDataSource();
        public readonly IHidDevice Device = HidDevices.GetDevice(DevicePath);
        public readonly List<string> Shown = new List<string>();
        /// <summary>
        /// The timer reads this at each tick, so a test can change it before a box appears.
        /// </summary>
        public DialogResult Reply = DialogResult.Yes;
        private readonly string saved;
        /// <summary>
        /// A WinForms timer ticks only while this thread pumps messages, for example in WaitFor or
        /// inside a modal loop.
        /// </summary>
        private readonly System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer { Interval = 100 };

        /// <summary>
        /// The add-in reads the program's version from the entry assembly, which the test runner's domain lacks:
        /// an empty program with the host's version is run first.
        /// </summary>
        static FourInputRig()
        {
            // When the runner's domain already has an entry assembly, nothing is built.
            if (Assembly.GetEntryAssembly() != null)
                return;
            // The guid makes the name unique, so repeated runs do not collide in the temp folder.
            var name = new AssemblyName("P013Entry" + Guid.NewGuid().ToString("N")) { Version = typeof(LegacyAddIn).Assembly.GetName().Version };
            var builder = AppDomain.CurrentDomain.DefineDynamicAssembly(name, AssemblyBuilderAccess.Save, Path.GetTempPath());
            var type = builder.DefineDynamicModule(name.Name, name.Name + ".exe").DefineType("Entry");
            var main = type.DefineMethod("Main", MethodAttributes.Public | MethodAttributes.Static, typeof(void), Type.EmptyTypes);
            // Main is a bare return, so running the program only loads it.
            main.GetILGenerator().Emit(OpCodes.Ret);
            type.CreateType();
            builder.SetEntryPoint(main);
            builder.Save(name.Name + ".exe");
            AppDomain.CurrentDomain.ExecuteAssembly(Path.Combine(Path.GetTempPath(), name.Name + ".exe"));
        }

        public FourInputRig()
        {
            // The state is saved before it changes so that Dispose can restore it even after a
            // test unplugs the logger.
            saved = Mock.GetState();
            Mock.SetState("Connected=True");
            Studio.Start();
            AddInHost = new Controller.LegacyAddInHost(Studio.Controller, Guid.NewGuid());
            // The logger is connected before initialisation, which Connection relies on.
            Assert.True(AddIn.InitialiseDataSource(AddInHost, false, UnitsType.DegreesC));
            answer.Tick += (s, e) =>
            {
                // Boxes are recognised by type name. The list is copied because setting
                // DialogResult closes the form and alters OpenForms.
                foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.GetType().Name == "MessageBoxForm").ToList())
                {
                    Shown.Add(form.Text);
                    // Reply is used only if the box has a button with that result. Otherwise it
                    // closes as OK, so a No reply still closes an OK-only box.
                    form.DialogResult = form.Controls.OfType<Button>().Any(b => b.DialogResult == Reply) ? Reply : DialogResult.OK;
                }
            };
            answer.Start();
        }

        public IMockInstrument Mock => (IMockInstrument)Device;

        /// <summary>
        /// Single throws unless exactly one logger is connected.
        /// </summary>
        public FourInputLoggerConnection Connection => (FourInputLoggerConnection)AddIn.ConnectedLoggers.Single();

        public static T Run<T>(ICommsStateMachine<T> operation) where T : class
        {
            var e = new DoWorkEventArgs(null);
            // DoWork runs on the calling thread, so this blocks until the operation ends. A result
            // of another type makes the cast throw.
            operation.DoWork(new BackgroundWorker { WorkerReportsProgress = true }, e);
            return (T)e.Result;
        }

        /// <summary>
        /// An unknown field name gives null from GetField, and the call then throws
        /// NullReferenceException.
        /// </summary>
        public T Field<T>(string name) => (T)typeof(FourChannelDataSource).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AddIn);

        public void SetField(string name, object value) => typeof(FourChannelDataSource).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(AddIn, value);

        public static void WaitFor(Func<bool> done)
        {
            // Returns silently after 20 seconds, so callers must assert the condition themselves.
            // DoEvents keeps the answer timer running meanwhile.
            var until = DateTime.Now.AddSeconds(20);
            while (!done() && DateTime.Now < until)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        public void Dispose()
        {
            // The timer goes first, so it stops closing boxes before the add-in shuts down.
            answer.Dispose();
            AddIn.Dispose();
            Mock.SetState(saved);
            Studio.Dispose();
        }
    }
}
