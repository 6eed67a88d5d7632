/*
 * Helpers that bring a file-support extension up inside a started Host and answer the modal
 * dialogs it shows. Load copies the extension's assembly into the host's Extensions folder and
 * asserts that the folder scan returns nothing. It then builds and initialises the extension
 * directly. AnswerNextPrompt and AnswerNextDialog arm a WinForms timer that polls every 200 ms, so
 * each must be called before the blocking call that shows its dialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using TORLANOR.ThermaDataStudio.Extension;
using TORLANOR.ThermaDataStudio.Extension.Interfaces;
using TORLANOR.ThermaDataStudio.Extension.Manager;
using TORLANOR.ThermaDataStudio.Extension.Utils;
using TORLANOR.ThermaDataStudio.Extension.Utils.Assembly;
using TORLANOR.ThermaDataStudio.Tests.P031;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P011
{
    /// <summary>
    /// File-support extensions as the program would have them: the signature check still turns
    /// the unsigned build away, so each is then constructed as Extension.Load does and
    /// initialised with the program's real FileSupportExtensionHost.
    /// </summary>
    public static class FileSupportExtensions
    {
        /// <summary>
        /// The host must already be started. T needs a public constructor taking a logger factory,
        /// the configuration, the format and a BuildType, or Activator throws.
        /// </summary>
        public static T Load<T>(Host host) where T : IStudioExtension, IFileSupportExtension
        {
            string folder = Path.Combine(host.Folder, "Extensions");
            Directory.CreateDirectory(folder);
            // The copy overwrites an earlier one, so loading twice into the same host folder does
            // not fail.
            File.Copy(typeof(T).Assembly.Location, Path.Combine(folder, Path.GetFileName(typeof(T).Assembly.Location)), true);
            Assert.Empty(ExtensionManager.ScanExtensionsFolder(folder));

            var extension = (T)Activator.CreateInstance(typeof(T), new LoggerFactory(), host.Configuration, host.Format, BuildType.TORLANOR);
            // Wait blocks until initialisation ends and rethrows a failure wrapped in an
            // AggregateException.
            extension.InitialiseExtensionAsync(host.Controller.GetExtensionHosts()[ThermaDataStudioExtensionType.FileSupportExtension]).Wait();
            return extension;
        }

        /// <summary>Answers the next text prompt shown (as a user typing and pressing OK).</summary>
        public static void AnswerNextPrompt(string text)
        {
            // A WinForms timer ticks on the thread that pumps messages, including a modal dialog's
            // own loop, so it can act while the dialog call blocks.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    TextBox box = All(form).OfType<TextBox>().FirstOrDefault();
                    // Only a modal form with a text box counts, and the first text box in
                    // depth-first order gets the text.
                    if (box != null && form.Modal)
                    {
                        // Stopping at once keeps a later tick from answering a second dialog.
                        timer.Stop();
                        box.Text = text;
                        // Ampersands are removed so that a caption like "&OK" matches. With no
                        // such button, setting DialogResult still closes the modal form as OK.
                        Button ok = All(form).OfType<Button>().FirstOrDefault(b => b.DialogResult == DialogResult.OK || b.Text.Replace("&", string.Empty) == "OK");
                        if (ok != null)
                            ok.PerformClick();
                        else
                            form.DialogResult = DialogResult.OK;
                        timer.Dispose();
                        return;
                    }
                }
            };
            timer.Start();
        }

        /// <summary>Fills in the next dialog of that type shown and presses its OK button.</summary>
        public static void AnswerNextDialog<TForm>(Action<TForm> fill) where TForm : Form
        {
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                TForm form = Application.OpenForms.OfType<TForm>().FirstOrDefault(f => f.Visible);
                if (form != null)
                {
                    timer.Stop();
                    timer.Dispose();
                    // fill runs before OK is looked up, so it can enable OK first. First throws if
                    // no button has DialogResult OK.
                    fill(form);
                    All(form).OfType<Button>().First(b => b.DialogResult == DialogResult.OK).PerformClick();
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Yields every descendant, each parent before its children.
        /// </summary>
        private static IEnumerable<Control> All(Control parent) => parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
    }
}
