/*
 * Dialog for renaming a probe: the text box starts with the current name and OK stays disabled
 * until the text changes. Enter accepts only if OK is enabled, and Escape cancels.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using TORLANOR.ThermaDataStudio.BusinessLogic;
using TORLANOR.ThermaDataStudio.Win32.Properties;

namespace TORLANOR.ThermaDataStudio
{
    /// <summary>
	/// Summary description for RenameProbeForm.
	/// </summary>
	internal partial class RenameProbeForm : XtraForm
	{
        #region Instance Variables

		private string _finalName;
		
		#endregion
		
		#region Constructor
		
		public RenameProbeForm(string probeName)
		{
			InitializeComponent();

            // Cancelling leaves FinalName as the name passed in.
            txtProbeName.Text = _finalName = probeName;
			btnOK.Enabled = false;
		}
		
		#endregion

        #region Properties

        public string FinalName
		{
			get { return _finalName; }
		}

		#endregion

        private void buttonOK_Click(object sender, EventArgs e)
		{
			_finalName = txtProbeName.Text;
		}

		void textBox1_KeyPress(object sender, KeyPressEventArgs e)
		{
			switch (e.KeyChar)
			{
				case '\r':
					e.Handled = true;
					// Enter with no edit yet closes with Cancel, not OK.
					if (btnOK.Enabled) 
					{
                        _finalName = txtProbeName.Text;
						DialogResult = DialogResult.OK;
					}
					else
                        DialogResult = DialogResult.Cancel;
					break;
				case (char)27:
                    DialogResult = DialogResult.Cancel;
					break;
			}
		}

		/// <summary>
		/// Handles both TextChanged and EditValueChanged, and any change enables OK, even one that
		/// returns the text to its original value.
		/// </summary>
		void textBox1_TextChanged(object sender, EventArgs e)
		{
			if (!btnOK.Enabled)
			{
				btnOK.Enabled = true;
			}
		}
	}
}
