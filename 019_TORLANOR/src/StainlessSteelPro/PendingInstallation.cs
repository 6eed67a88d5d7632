using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace TORLANOR.StainlessSteelPro
{
    /// <summary>
    /// Shown when the logger's own drive has not appeared yet, so Windows may still be installing
    /// it: tells the user to wait for the installation to finish before going on.
    /// </summary>
    internal class PendingInstallation : XtraForm
    {
        public PendingInstallation()
        {
            Text = "Stainless Steel Pro";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new Size(340, 90);
            var message = new Label { Text = "Windows may still be installing the Stainless Steel Pro. Wait until the installation has finished, then press Continue.", Location = new Point(12, 9), Size = new Size(316, 45) };
            var continueButton = new Button { Text = "Continue", Location = new Point(253, 57), Size = new Size(75, 23), DialogResult = DialogResult.OK };
            Controls.Add(message);
            Controls.Add(continueButton);
            AcceptButton = continueButton;
            CancelButton = continueButton;
        }
    }
}
