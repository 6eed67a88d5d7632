/*
 * Picks the highest-versioned .dfu firmware file in the application folder and polls once a second
 * over HID for a connected logger, showing its serial number and firmware version. On request, it
 * switches the logger into bootloader mode and launches an external updater with that file. The
 * constructor ends the process unless a file name parses as a version. Form1_Load may set
 * overrideDetect after finding a device already in DFU mode through WMI, and the timer then skips
 * HID polling. Replies arrive in hp_ReportReceived, which goes through the Invoke helpers, and
 * holdOffSeconds keeps the wait banner up after a launch.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Management;
using TORLANOR.ThermaDataLogger.Thermocouple;

namespace DFU
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();
            // Line breaks replace the designer's one-line text; the banner fills the whole form
            // and stays hidden until an update is launched.
            label3.Text = "Please Wait...." + Environment.NewLine + "Bootloading device..."
                + Environment.NewLine + "(another window will open)" + Environment.NewLine + "DO NOT UNPLUG";
            label3.Visible = false;
            string folderLocal = AppDomain.CurrentDomain.BaseDirectory;
            // Only the application folder itself is searched, not subfolders; with no .dfu files
            // at all the process is killed before the form is ever shown.
            var allDFUFiles = Directory.GetFiles(folderLocal, "*.dfu");
            if (allDFUFiles.Length == 0)
            { 
                MessageBox.Show("No DFU files found");
                Application.Exit();
                Process.GetCurrentProcess().Kill();
                return;
            }

            // A null Key means nothing has been chosen yet. Names must parse as a Version, so
            // 1.2.3.dfu counts and firmware.dfu is skipped. Of 1.2.3 and 1.10.0, 1.10.0 wins
            // because components compare numerically; on equal versions the first file listed is
            // kept, since only a strictly greater one replaces it.
            KeyValuePair<Version, string> chosenDFU = new KeyValuePair<Version, string>(null, string.Empty);
            foreach(string fileName in allDFUFiles)
            {
                string fileNameNoExt = Path.GetFileNameWithoutExtension(fileName);
                Version result;
                if (Version.TryParse(fileNameNoExt, out result))
                {
                    if (chosenDFU.Key != null)
                    {
                        if (result > chosenDFU.Key)
                        {
                            chosenDFU = new KeyValuePair<Version, string>(result, fileName);
                        }
                    }
                    else
                    {
                        chosenDFU = new KeyValuePair<Version, string>(result, fileName);
                    }
                }
            }
            // Reached when .dfu files exist but none has a version-shaped name.
            if (chosenDFU.Key == null)
            {
                MessageBox.Show("No valid DFU files found");
                Application.Exit();
                Process.GetCurrentProcess().Kill();
                return;
            }
            selectedFirmware = chosenDFU.Value;
            // Build is -1 when the name has only two parts, so 1.2.3 displays as 1.2.3 and 1.2 as
            // 1.2.
            newVersion.Text = chosenDFU.Key.ToString(chosenDFU.Key.Build >= 0 ? 3 : 2);
          
        }

        /// <summary>
        /// Decremented on every tick (1000 ms); set to 10 on launch so the banner stays up at least
        /// ten ticks even if replies keep arriving.
        /// </summary>
        int holdOffSeconds = 0;
        /// <summary>
        /// Path as returned by Directory.GetFiles; passed as the updater's argument on click.
        /// </summary>
        string selectedFirmware;
        
        private void checkCurrentVersion_Tick(object sender, EventArgs e)
        {
            if (holdOffSeconds > 0)
            {
                holdOffSeconds--;
            }

            // In override mode no HID query is made; details read Not Known and the button is
            // enabled anyway.
            if (overrideDetect)
            {
                deviceSN.Text = "Not Known";
                deviceVersion.Text = "Not Known";
                EnableControl(UpdateFirmwareButton, true);
                return;
            }

            try
            {
                // Only the first matching device is used if several are connected.
                IList<HIDPortInfo> devices = HIDPort.GetActiveDevices(0x483, 0xA07B);
                int deviceCount = devices.Count;
                if (deviceCount > 0)
                {
                    HIDPortInfo hidPortInfo = devices[0];
                    if (hidPortInfo != null)
                    {
                        deviceSN.Text = hidPortInfo.SerialNumber;
                        // this is now the selected device

                        HIDPort hp = new HIDPort(hidPortInfo);

                        // A fresh port is opened on every tick. A five-byte request whose first
                        // byte is 2 is sent as report 1, and a reply numbered 2 is parsed in
                        // hp_ReportReceived.
                        byte[] buff = new byte[5];
                        buff[0] = 2;
                        hp.ReceivedPacket += new EventHandler<TORLANOR.GALLAVIA.ReportReceivedEventArgs>(hp_ReportReceived);

                        hp.WriteReport(1, buff);
                    }
                } 
                else
                {
                    // Disabling the button keeps an update from starting with no target.
                    deviceSN.Text = "Not Connected";
                    deviceVersion.Text = "Not Connected";
                    EnableControl(UpdateFirmwareButton, false);
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// The sending port is unsubscribed and disposed on its first report, so each tick's port
        /// is used for one reply.
        /// </summary>
        void hp_ReportReceived(object sender, TORLANOR.GALLAVIA.ReportReceivedEventArgs e)
        {
            string serialNumbershp = string.Empty;
            HIDPort hp = sender as HIDPort;
            if (hp != null)
            {
                serialNumbershp = hp.SerialNo;
                hp.ReceivedPacket -= new EventHandler<TORLANOR.GALLAVIA.ReportReceivedEventArgs>(hp_ReportReceived);
                hp.Dispose();
            }
                
            if (e.reportNo == 2)
            {
                ConfigPacket config = new ConfigPacket(e.GetReport());
                // warningAlreadyGiven holds serial numbers, so the stored-readings warning shows
                // once per device per session although the device is queried every second.
                if (config.NumberOfReadingsValid > 0 && !warningAlreadyGiven.Contains(serialNumbershp))
                {
                    warningAlreadyGiven.Add(serialNumbershp);
                    MessageBox.Show("The connected instrument has stored readings, carrying out a firmware update will lose these readings.", "Potential Reading Loss", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                SetText(deviceVersion, config.LoggerFirmwareVersion.ToString(3));
                EnableControl(UpdateFirmwareButton, true);
                // The banner is hidden only once the hold-off has run out and the device answers
                // again.
                if (holdOffSeconds < 1 && label3.Visible)
                {
                    VisibleControl(label3, false);
                }
            }
                
        }

        /// <summary>
        /// Runs on the control's thread via Invoke, which waits for completion; SetText uses
        /// BeginInvoke and returns at once.
        /// </summary>
        private void VisibleControl(Control button, bool value)
        {
            if (button.InvokeRequired)
            {
                button.Invoke(new Action<Control , bool>(VisibleControl), new object[] { button, value });
                return;
            }
            button.Visible = value;
        }

        private void EnableControl(Control button, bool value)
        {
            if (button.InvokeRequired)
            {
                button.Invoke(new Action<Control, bool> (EnableControl), new object[] { button, value });
                return;
            }
            button.Enabled = value;
        }

        private void SetText(Control tb, string value)
        {
            if (tb.InvokeRequired)
            {
                tb.BeginInvoke(new Action<Control , string>(SetText), new object[] { tb, value });
                return;
            }

            tb.Text = value;
        }

        bool overrideDetect = false;



        /// <summary>
        /// With override set, the device is already in DFU mode, so the flag is only cleared and
        /// later ticks resume HID polling.
        /// </summary>
        private void UpdateFirmwareButton_Click(object sender, EventArgs e)
        {
            if (!overrideDetect)
            {
                // send bootloader instruction to device
                IList<HIDPortInfo> devices = HIDPort.GetActiveDevices(0x483, 0xA07B);
                // The list is indexed without checking its count, so a device must still be
                // connected at click time.
                var thisDevice = new HIDPort(devices[0]);
                // Reports 5 and 6, each carrying "TORLANOR", switch the logger into bootloader
                // mode.
                byte[] outputBuffer = new byte[] { (byte)'E', (byte)'T', (byte)'I' };
                thisDevice.WriteReport(5, outputBuffer);
                outputBuffer = new byte[] { (byte)'E', (byte)'T', (byte)'I' };
                thisDevice.WriteReport(6, outputBuffer);
            }
            else
            {
                overrideDetect = false;
            }
            // The firmware path is quoted so a folder containing spaces reaches the updater as one
            // argument; the updater is started and not waited for.
            string folderLocal = AppDomain.CurrentDomain.BaseDirectory;
            // hid port either just came off or was in bootloader mode so just spawn off the gui updater
            Process.Start(Path.Combine(folderLocal, "DfuSeDemo.exe"), "\"" + Path.Combine(folderLocal, selectedFirmware) +"\"");
            // Starting the hold-off and raising the banner covers the form while the updater runs.
            holdOffSeconds = 10;
            label3.Visible = true;
            label3.BringToFront();
        }

        /// <summary>
        /// Queries WMI Plug and Play entities matching the device-ID filter. A description
        /// containing "STM32 DFU" offers to open Device Manager; "STM Device in DFU Mode" asks for
        /// confirmation and on Yes sets overrideDetect. Every matching entity is checked, so
        /// several prompts can appear.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            try
            {
                ManagementObjectSearcher mos =
                    new ManagementObjectSearcher("SELECT * FROM Win32_PnPEntity WHERE PNPDeviceID LIKE \'%VID_0483&PID_DF11%\'");

                foreach (ManagementObject mo in mos.Get())
                {
                    string result = (string)mo["Description"];
                    if (result.Contains("STM32 DFU"))
                    {
                        //There is a device in dfu mode, but it doesnt have drivers
                        StringBuilder sbTheMessage = new StringBuilder();
                        sbTheMessage.AppendLine("There is a TC Logger connected in DFU mode, but the operating system does not have drivers installed for it.");
                        sbTheMessage.AppendLine(string.Empty);
                        sbTheMessage.AppendLine("To install the driver, right click on the \"STM32 DFU\" icon in the \"Other Devices\" folder in Device Manager and choose \"Update Driver software\"");
                        sbTheMessage.AppendLine(string.Empty);
                        sbTheMessage.AppendLine("Do you want to fix this now?");

                        if (MessageBox.Show(sbTheMessage.ToString(), "TC Logger driver missing", MessageBoxButtons.YesNo, MessageBoxIcon.Stop) == DialogResult.Yes)
                        {
                            Process.Start("devmgmt.msc");
                        }
                    }
                    if (result.Contains("STM Device in DFU Mode"))
                    {
                        StringBuilder sbTheMessage = new StringBuilder();
                        sbTheMessage.AppendLine("There is a device connected which looks like a TC Logger in DFU mode, do you want to be able to put TC Logger firmware into this device?");
                        sbTheMessage.AppendLine(string.Empty);
                        sbTheMessage.AppendLine("If there is not a TC Logger device in DFU mode connected, then DO NOT click Yes.");
                        sbTheMessage.AppendLine(string.Empty);
                        if (MessageBox.Show(sbTheMessage.ToString(), "Possible TC Logger in DFU mode detected", MessageBoxButtons.YesNo, MessageBoxIcon.Stop) == DialogResult.Yes)
                        {
                            overrideDetect = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

       
    }
}
