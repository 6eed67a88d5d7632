/*
 * Three actions are offered: update checking and support contact hand a web address to the
 * operating system, and About opens a modal dialog showing the add-ins. The address and the
 * fallback phone number in each handler depend on the audience given to the constructor, which
 * also fills the HTML labels. The Load handler sets the banner text by audience. If no browser can
 * be launched, a message box with a phone number replaces the page.
 */
using DevExpress.XtraEditors;
using TORLANOR.ThermaDataStudio.Help.Standard;
using TORLANOR.ThermaDataStudio.Win32.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;

namespace TORLANOR.ThermaDataStudio
{
    /// <summary>
    /// Find online resources.
    /// </summary>
    internal partial class Options___Resources : XtraUserControl
    {
        /// <summary>
        /// Passed unchanged to AboutForm when About is clicked.
        /// </summary>
        private readonly List<object> ListOfAddIns;
        /// <summary>
        /// Resolved with Control.FromHandle only when About is clicked, to give the dialog an
        /// owner. If the handle maps to no control in this process, FromHandle returns null and
        /// ShowDialog receives a null owner.
        /// </summary>
        private readonly IntPtr _handle;
        /// <summary>
        /// Only SingleThermaDataScientist takes the first branch in each handler, and every other
        /// value takes the second.
        /// </summary>
        private readonly TargetAudience audience;
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="Options___Resources" /> class.
        /// </summary>
        /// <param name="listOfAddIns">The list of add-ins.</param>
        /// <param name="handle">The handle.</param>
        /// <param name="audience">The target audience.</param>
        public Options___Resources(List<object> listOfAddIns, IntPtr handle, TargetAudience audience)
        {
            InitializeComponent();
            // The designer sets AllowHtmlString on these labels, so the bold tag and line break
            // show a title above a one-line description. ContactUsLbl gets its text only from
            // resources.
            chkUpdateLabel.Text = $"<b>Check for updates</b><br/>Get the latest updates for {Win32.Properties.Resources.ApplicationName}";
            this.Aboutlbl.Text = $"<b>About {Win32.Properties.Resources.ApplicationName}</b><br/>What version of {Win32.Properties.Resources.ApplicationName} are you running.";
            this.ListOfAddIns = listOfAddIns;
            _handle = handle;
            this.audience = audience;
        }

        #endregion

        private void Options___Resources_Load(object sender, EventArgs e)
        {
            // Set at Load rather than in the designer because the text depends on the audience
            // stored by the constructor.
            banner.Text = (audience == TargetAudience.SingleThermaDataScientist) 
                ? "Contact Alrivia, find online resources."
                : Win32.Properties.Resources.FindResources;
        }

        private void chkUpdates_Click(object sender, EventArgs e)
        {
            try
            {
                if (audience == TargetAudience.SingleThermaDataScientist)
                {
                    // When the operating system cannot open the address, Process.Start throws
                    // Win32Exception, which the catch below turns into a message. Any other
                    // exception type is not caught here.
                    Process.Start(@"http://vendor-us.example/software/studio.html");
                }
                else
                {
                    Process.Start(@"http://vendor-uk.example/content/downloads");
                }
            }
            catch (Win32Exception)
            {
                // The message is chosen by the same audience test as the address, so the phone
                // number matches the branch that failed.
                if (audience == TargetAudience.SingleThermaDataScientist)
                {
                    XtraMessageBox.Show($"{Win32.Properties.Resources.ApplicationName} attempted to open the \"software download\" web page, but the operating system said there was no default web browser installed. Please call us on 800-555-0100 or 800-555-0101 for more information.", Win32.Properties.Resources.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    XtraMessageBox.Show($"{Win32.Properties.Resources.ApplicationName} attempted to open the \"software download\" web page, but the operating system said there was no default web browser installed. Please call us on 01632 960 151 for more information.", Win32.Properties.Resources.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        private void ContactUs_Click(object sender, EventArgs e)
        {
            try
            {
                if(audience == TargetAudience.SingleThermaDataScientist)
                {
                    Process.Start(@"http://vendor-us.example/contact/");
                }
                else
                {
                    // The same pattern as update checking applies: one address per audience, and
                    // Win32Exception is the only failure caught.
                    Process.Start(@"https://tawk.to/chat/YOUR_TAWK_PROPERTY_ID/default/?$_tawk_popout=true");
                }
            }
            catch (Win32Exception)
            {
                if (audience == TargetAudience.SingleThermaDataScientist)
                {
                    XtraMessageBox.Show($"{Win32.Properties.Resources.ApplicationName} attempted to open the \"contact us\" web page, but the operating system said there was no default web browser installed. Please call us on 800-555-0100 or 800-555-0101 for more information.", Win32.Properties.Resources.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    XtraMessageBox.Show($"{Win32.Properties.Resources.ApplicationName} attempted to open the \"contact us\" web page, but the operating system said there was no default web browser installed. Please call us on 01632 960 151 for more information.", Win32.Properties.Resources.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        private void About_Click(object sender, EventArgs e)
        {
            // The using block disposes the form once the modal ShowDialog returns.
            using (var dlg = new AboutForm(ListOfAddIns))
                dlg.ShowDialog(Control.FromHandle(_handle));
        }
    }
}
