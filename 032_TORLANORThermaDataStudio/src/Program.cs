using System;
using System.IO;
using System.Windows.Forms;
using ConfigTest.Config;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using TORLANOR.ThermaDataStudio.Extension.Manager;
using TORLANOR.ThermaDataStudio.Extension.Utils;
using TORLANOR.ThermaDataStudio.Help.Standard;
using TORLANOR.ThermaDataStudio.Standard;
using TORLANOR.ThermaDataStudio.Win32;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("TORLANOR.ThermaDataStudio.Tests")]

namespace TORLANOR.ThermaDataStudio
{
    internal static class Program
    {
        /// <summary>
        /// Builds the settings, the factories and the Controller, loads the extensions and runs
        /// the main window; the window's Load restores the autosaved session or opens a new document.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            // Both calls must run before any window is created; SetCompatibleTextRenderingDefault
            // throws once a window exists.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Creating the folder first means the settings file always has a folder to be written
            // into; CreateDirectory does nothing if it already exists.
            var configFolder = Path.Combine(Controller.UserDataDirectory, "config");
            Directory.CreateDirectory(configFolder);
            IConfiguration configuration = new ConfigurationBuilder()
                .AddWritableJsonFile(Path.Combine(configFolder, "settings.json"), true, false)
                .Build();

            var loggerFactory = new LoggerFactory();
            var formFactory = new Win32FormFactory();
            // ErrorHandler gets its logger and forms before anything below that may log through
            // it.
            ErrorHandler.LoggerFactory = loggerFactory;
            ErrorHandler.forms = formFactory;
            // While the message loop runs, exceptions on the UI thread come here instead of going
            // to the default WinForms dialog.
            Application.ThreadException += (s, e) => ErrorHandler.LogException(e.Exception, true, "ThreadException");

            var displayFormat = new DisplayFormatBackedOnConfiguration2(configuration);
            var applicationSettings = new ApplicationSettings(configuration);
            var recent = new RecentSupportObject(configuration);
            var platform = new Win32ControllerPlatformExtensions(loggerFactory, configuration, displayFormat);

            // The controller is disposed only after Application.Run returns, that is, after the
            // main window has closed.
            using (var controller = new Controller(configuration, loggerFactory, formFactory, displayFormat, applicationSettings, recent, platform, TargetAudience.User))
            {
                try
                {
                    // Extensions load synchronously, before the main window exists. A failure is
                    // logged and start-up goes on with whatever did load.
                    ExtensionManager.LoadAllExtensionsAsync(new[] { Controller.PrivilegedExtensionDirectory, Controller.LocalExtensionDirectory },
                        loggerFactory, configuration, displayFormat, BuildType.Default, controller.GetExtensionHosts(), platform.SetSplashScreenTextWithPosition)
                        .GetAwaiter().GetResult();
                }
                catch (Exception ex)
                {
                    ErrorHandler.LogException(ex, false, "LoadAllExtensionsAsync");
                }

                // The window is handed to the controller before the file handlers are attached and
                // before the window is shown.
                var mainForm = formFactory.ConstructMainForm(0, displayFormat, loggerFactory, configuration, controller, null);
                controller.SetMainForm(mainForm);
                // Each file named on the command line opens once the main window has loaded, in
                // the order given. A foreach variable is captured per pass, so each handler keeps
                // its own file.
                foreach (var file in args)
                {
                    mainForm.Load += (s, e) => controller.OpenFile(file, false);
                }
                // Blocks until the main window closes.
                Application.Run((Form)mainForm.AsForm());
            }
        }
    }
}
