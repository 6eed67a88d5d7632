// Stands in for DevExpress.XtraWizard.WizardControl (DevExpress WinForms, not served): the members the program calls, on
// real WinForms controls. Shows its pages one at a time under a header with Back, Next/Finish and Cancel buttons.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraWizard
{
    /// <summary>
    /// SelectedPage is read-only here, so the page changes only through Back and Next, unlike the
    /// DevExpress control, where setting SelectedPage switches the page.
    /// </summary>
    public class WizardControl : UserControl, ISupportInitialize
    {
        private readonly PictureBox header = new PictureBox { Dock = DockStyle.Top, Height = 64, SizeMode = PictureBoxSizeMode.CenterImage };
        private readonly FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
        private readonly Button cancelButton = new Button { Text = "Cancel" };
        private readonly Button nextButton = new Button { Text = "Next >" };
        private readonly Button backButton = new Button { Text = "< Back" };
        private int selected = -1;

        public WizardControl()
        {
            buttons.Controls.AddRange(new Control[] { cancelButton, nextButton, backButton });
            base.Controls.Add(buttons);
            base.Controls.Add(header);
            backButton.Click += (s, e) => ShowPage(selected - 1);
            nextButton.Click += (s, e) => Next();
            cancelButton.Click += (s, e) => FindForm()?.Close();
        }

        public WizardPageCollection Pages { get; } = new WizardPageCollection();

        public Image HeaderImage
        {
            get { return header.Image; }
            set { header.Image = value; }
        }

        public BaseWizardPage SelectedPage => selected >= 0 && selected < Pages.Count ? Pages[selected] : null;

        public event CancelEventHandler FinishClick;

        public event WizardCommandButtonClickEventHandler NextClick;

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            ShowPage(0);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (selected < 0) ShowPage(0);
        }

        /// <summary>The Next button: on the last page it is the Finish button.</summary>
        public void Next()
        {
            if (selected == Pages.Count - 1)
            {
                FinishClick?.Invoke(this, new CancelEventArgs());
                return;
            }

            var args = new WizardCommandButtonClickEventArgs(SelectedPage);
            NextClick?.Invoke(this, args);
            if (!args.Handled)
            {
                ShowPage(selected + 1);
            }
        }

        private void ShowPage(int index)
        {
            if (index < 0 || index >= Pages.Count)
            {
                return;
            }

            selected = index;
            for (int i = 0; i < Pages.Count; i++)
            {
                Pages[i].Dock = DockStyle.Fill;
                Pages[i].Visible = i == index;
                if (i == index) Pages[i].BringToFront();
            }

            backButton.Enabled = index > 0;
            nextButton.Text = index == Pages.Count - 1 ? "Finish" : "Next >";
        }
    }
}
