/*
 * Shows a small dialog that lists probe serial numbers in a drop-down and returns the one the user
 * picks. Each serial number is wrapped in a ProbeDisplayObject, which looks up a cached display
 * name in the current user's registry when it is constructed, so the list shows "serial name". The
 * OK button closes the dialog with DialogResult.OK only while an item is selected. The caller then
 * reads SelectedProbe, which yields the serial number, or an empty string when nothing is
 * selected.
 */
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevExpress.Utils.Layout;
using DevExpress.XtraEditors;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace LowCostUSBProbe
{
    /// <summary>
    /// Used to choose a USB Probe from a list
    /// </summary>
    public class ChooseAProbe : XtraForm
    {
        private System.ComponentModel.IContainer components;
        private ComboBoxEx listOfProbes;
        private SimpleButton OKBtn;

        /// <summary>
        /// Pairs a serial number with a name resolved once at construction; the combo box displays
        /// ToString, and SelectedProbe reads SerialNumber back out.
        /// </summary>
        private class ProbeDisplayObject
        {
            string serialNo;
            string name;

            public ProbeDisplayObject(string serialNo)
            {
                this.serialNo = serialNo;
                this.name = GetProbeName(serialNo);
            }

            public string SerialNumber
            {
                get { return serialNo; }
            }

            public override string ToString()
            {
                return serialNo + " " + name;
            }
        }
        /// <summary>
        /// Create in the given list of serial numbers
        /// </summary>
        public ChooseAProbe(List<string> probeSerialNumber)
        {
            InitializeComponent();
            foreach (string s in probeSerialNumber)
            {
                listOfProbes.Items.Add(new ProbeDisplayObject(s));
            }
        }

        private static string GetProbeName(string serialNo)
        {
            string tname = serialNo;
            // CreateSubKey opens the cache key, creating it if it is absent. The lookup falls back
            // to the serial number itself, so a probe with no cached name, e.g. "123", is listed
            // as "123 123".
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\TORLANOR Ltd\ThermaData Studio\USB Probe\NameCache"))
            {
                if (key != null)
                {
                    tname = (string)key.GetValue(LowCostUSBProbeAddIn.MakeCleanKeyForMap(serialNo), serialNo);
                    key.Close();
                }
            }
            return tname;
        }
        /// <summary>
        /// Returns the chosen serial number
        /// </summary>
        internal string SelectedProbe
        {
            get
            {
                if (listOfProbes.SelectedItem != null)
                {
                    var na = listOfProbes.SelectedItem as ProbeDisplayObject;
                    if (na != null)
                    {
                        return na.SerialNumber;
                    }
                }
                   
                return string.Empty;
            }
        }

        private void listOfProbes_SelectedIndexChanged(object sender, EventArgs e)
        {
            OKBtn.Enabled = listOfProbes.SelectedItem != null;
        }

        /// <summary>
        /// OK starts enabled, because only selection changes disable it; with nothing selected,
        /// this click leaves the dialog open.
        /// </summary>
        private void OKBtn_Click(object sender, EventArgs e)
        {
            if (listOfProbes.SelectedItem != null)
            {
                DialogResult = DialogResult.OK;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.listOfProbes = new ComboBoxEx();
            this.OKBtn = new SimpleButton();
            this.SuspendLayout();
            // 
            // listOfProbes
            // 
            this.listOfProbes.DisplayMember = "Text";
            this.listOfProbes.DrawMode = DrawMode.OwnerDrawFixed;
            this.listOfProbes.DropDownStyle = ComboBoxStyle.DropDownList;
            this.listOfProbes.FlatStyle = FlatStyle.Flat;
            this.listOfProbes.FormattingEnabled = true;
            this.listOfProbes.ItemHeight = 16;
            this.listOfProbes.Location = new System.Drawing.Point(12, 12);
            this.listOfProbes.Name = "listOfProbes";
            this.listOfProbes.Size = new System.Drawing.Size(243, 22);
            this.listOfProbes.Style = eDotNetBarStyle.StyleManagerControlled;
            this.listOfProbes.TabIndex = 2;
            this.listOfProbes.SelectedIndexChanged += new EventHandler(this.listOfProbes_SelectedIndexChanged);
            // 
            // OKBtn
            // 
            this.OKBtn.Location = new System.Drawing.Point(261, 11);
            this.OKBtn.Name = "OKBtn";
            this.OKBtn.Size = new System.Drawing.Size(50, 23);
            this.OKBtn.TabIndex = 0;
            this.OKBtn.Text = "OK";
            this.OKBtn.Click += new EventHandler(this.OKBtn_Click);
            // 
            // ChooseAProbe
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(325, 47);
            this.Controls.Add(this.OKBtn);
            this.Controls.Add(this.listOfProbes);
            this.DoubleBuffered = true;
            this.IconOptions.ShowIcon = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChooseAProbe";
            this.ShowInTaskbar = false;
            this.Text = "Choose USB Probe";
            this.ResumeLayout(false);
        }
    }
}
