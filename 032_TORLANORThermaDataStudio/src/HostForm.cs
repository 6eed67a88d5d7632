/*
 * Hosts a WPF UIElement inside a DevExpress form through a WinForms ElementHost, so a main form
 * can plug it in through ISupportPluggingIntoMainForm. The constructor sets the title, the hosted
 * element and the two IDs. Move, resize and DPI-change handlers repaint the form and ask WPF to
 * remeasure the child. The interface members forward to the base Form.
 */
using DevExpress.XtraEditors;
using System;
using System.Windows;

using System.Windows.Forms;

namespace TORLANOR.ThermaDataStudio
{
	internal partial class HostForm : XtraForm, ISupportPluggingIntoMainForm
	{
		public HostForm(string name, UIElement control, Guid controlID, Guid documentID, System.Drawing.Color documentColor)
		{
			InitializeComponent();
			Text = name;
            this.elementHost1.Child = control;
			this.ControlID = controlID;
			this.DocumentID = documentID;
            this.DpiChangedAfterParent += this.HostForm_DpiChangedAfterParent;
            this.Move += this.HostForm_Move;
        }

        private void HostForm_DpiChangedAfterParent(object sender, EventArgs e)
        {
            // Replays the begin, resize and end sequence so the layout reacts to the new DPI as a
            // user resize would, before the WPF child is remeasured.
            OnResizeBegin(e);
            OnResize(e);
            OnResizeEnd(e);
            this.elementHost1.Child.InvalidateMeasure();

            Refresh();
        }

        public System.Guid DocumentID { get; private set; }
		
		public System.Guid ControlID { get; private set; }

        private void HostForm_Move(object? sender, EventArgs e)
        {
            Refresh();
            this.elementHost1.Child.InvalidateMeasure();
        }

        protected override void Dispose(bool disposing)
		{
            this.Move -= HostForm_Move;
            try
			{
				if (disposing && (components != null)) 
				{
					components.Dispose();
				}
				base.Dispose(disposing);
			}
			catch 
			{
			}
		}

		private void HostForm_MouseDown(object sender, MouseEventArgs e)
		{
		}

		private void HostForm_Resize(object? sender, EventArgs e)
		{
			// Only on OS major version 10 or above is the form repainted, twice per resize.
			if (System.Environment.OSVersion.Version.Major >= 10)
			{
				Refresh();
				Refresh();
			}
		}

        /// <summary>
        /// These explicit interface members are reachable only through the interface and call the
        /// Form's own members.
        /// </summary>
        void ISupportPluggingIntoMainForm.BringToFront()
        {
            base.BringToFront();
        }

        void ISupportPluggingIntoMainForm.Activate()
        {
            base.Activate();
        }

        void ISupportPluggingIntoMainForm.Close()
        {
            base.Close();
        }

        object? ISupportPluggingIntoMainForm.Tag
        {
            get { return base.Tag; }
            set { base.Tag = value; }
        }
    }
}
