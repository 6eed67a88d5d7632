/*
 * Hosts the WPF span view inside a top-most WinForms form through an ElementHost, and restores the
 * form's place and size from the user settings when it is constructed. One context menu, attached
 * to both the host control and the form, flips transparency. Each click saves the setting at once
 * and passes it to the view. Closing the form saves its place, size and transparency again.
 */
namespace SpanAddIn
{
    using DevExpress.XtraEditors;
    using MSDataViewer.AddInViews;
    using Properties;
    using SpanAddInWindow;
    using System;
    using System.Windows.Forms;
    using System.Windows.Forms.Integration;

    /// <summary>
    /// Always-on-top window holding the WPF span view. Its context menu toggles transparency; the
    /// setting, with the window's place and size, is kept in the settings when it closes.
    /// </summary>
    internal class SpanWindowHost : XtraForm
    {
        private readonly SpanWindow spanWindow;
        private readonly ToolStripMenuItem transparentToolStripMenuItem;

        public SpanWindowHost(IMSDocument currentDocument)
        {
            spanWindow = new SpanWindow(currentDocument);
            var elementHost = new ElementHost { Dock = DockStyle.Fill, Child = spanWindow };

            transparentToolStripMenuItem = new ToolStripMenuItem("Transparent") { Checked = Settings.Default.Transparent };
            transparentToolStripMenuItem.Click += transparentToolStripMenuItem_Click;
            var contextMenuStrip1 = new ContextMenuStrip();
            contextMenuStrip1.Items.Add(transparentToolStripMenuItem);
            // The menu is set on the ElementHost as well as the form, because with Dock Fill the
            // host covers the form's whole client area.
            elementHost.ContextMenuStrip = contextMenuStrip1;
            ContextMenuStrip = contextMenuStrip1;

            Text = Resources.Window;
            // Manual is required for the form to use the Location read from the settings rather
            // than a position Windows chooses.
            StartPosition = FormStartPosition.Manual;
            Location = Settings.Default.FormLocation;
            Size = Settings.Default.FormSize;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            TopMost = true;
            Controls.Add(elementHost);
            FormClosing += SpanWindowHost_FormClosing;
        }

        /// <summary>
        /// The view follows this document from now on.
        /// </summary>
        public void SetDocument(IMSDocument document)
        {
            spanWindow.theDocument = document;
        }

        private void transparentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The item does not have CheckOnClick set, so this handler flips Checked itself before
            // saving and applying the value.
            transparentToolStripMenuItem.Checked = !transparentToolStripMenuItem.Checked;
            Settings.Default.Transparent = transparentToolStripMenuItem.Checked;
            Settings.Default.Save();
            spanWindow.TransparentEngaged = transparentToolStripMenuItem.Checked;
        }

        private void SpanWindowHost_FormClosing(object sender, FormClosingEventArgs e)
        {
            Settings.Default.FormLocation = Location;
            Settings.Default.FormSize = Size;
            Settings.Default.Transparent = transparentToolStripMenuItem.Checked;
            Settings.Default.Save();
        }
    }
}
