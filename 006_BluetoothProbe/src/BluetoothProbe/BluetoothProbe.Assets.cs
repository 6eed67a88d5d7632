/*
 * Stores and reads a per-device probe type in the current user's registry, and defines a toolbar
 * button object that raises property-change notices and shows a fixed explanatory tooltip while
 * disabled. GetProbeType and SetProbeType share one registry key opened in the static constructor,
 * with the value name being the Bluetooth address as a decimal 64-bit integer. SetProbeType writes
 * each address at most once per process, tracked in an in-memory list. The button class shares no
 * state with the probe type manager.
 */
namespace BluetoothProbe
{
    using System;
    using System.Windows.Forms;
    using System.Globalization;
    using System.Collections.Generic;
    using Microsoft.Win32;
    using InTheHand.Net;

    #region Bluetooth Probe Types Managing

    static class BluetoothProbeTypeManager
    {
        public enum BluetoothProbeType
        {
            Unknown = 0,
            Probe,
            Duo,
        }

        private static RegistryKey rk;

        /// <summary>
        /// Runs once, before either static method is used, so both always have the key and the list
        /// ready; CreateSubKey opens the key if it already exists.
        /// </summary>
        static BluetoothProbeTypeManager()
        {
            probeTypesAddedToRegistry = new List<BluetoothAddress>();
            rk = Registry.CurrentUser.CreateSubKey(@"Software\TORLANOR Ltd\ThermaData Studio\Bluetooth Probe\ProbeTypeMappings");
        }

        public static BluetoothProbeType GetProbeType(BluetoothAddress address)
        {
            // The value name is the address's 64-bit integer in invariant decimal, e.g.
            // 00:11:22:33:44:55 gives "73588229205". A missing value yields the empty-string
            // default, and a non-string value becomes null through the cast; both map to Unknown.
            object valueObject = rk.GetValue(address.ToInt64().ToString(CultureInfo.InvariantCulture), string.Empty);

            switch (valueObject as string)
            {
                case "duo":
                    return BluetoothProbeType.Duo;
                case "probe":
                    return BluetoothProbeType.Probe;
                default:
                    return BluetoothProbeType.Unknown;
            }
        }

        /// <summary>
        /// Holds the addresses already written in this process and is never cleared, so a second
        /// call for the same address with another type is ignored.
        /// </summary>
        static List<BluetoothAddress> probeTypesAddedToRegistry;

        public static void SetProbeType(BluetoothAddress address, BluetoothProbeType type)
        {
            if (probeTypesAddedToRegistry.Contains(address))
            {
                return;
            }
            // Unknown writes this empty string, which GetProbeType reads back as Unknown.
            string typeToSet = string.Empty;
            // The address is recorded before the registry write, so if SetValue throws, later
            // calls for that address still skip the write.
            probeTypesAddedToRegistry.Add(address);

            if(type == BluetoothProbeType.Duo)
            {
                typeToSet = "duo";
            }
            else if (type == BluetoothProbeType.Probe)
            {
                typeToSet = "probe";
            }

            rk.SetValue(address.ToInt64().ToString(CultureInfo.InvariantCulture), typeToSet, RegistryValueKind.String);
        }
    }

    #endregion

    class ButtonRequestObject : MSDataSource.AddInViews.ButtonRequestObject
    {
        private string prompt = null;
        public string Prompt
        {
            get
            {
                return prompt;
            }
            set
            {
                prompt = value;
                this.On_PropertyChanged("Prompt");
            }
        }

        internal string DisconnectedText = 
            "This command is disabled because there are no bluetooth radios attached." +
            "\n\nIf you wish to use Bluetooth probes then plug in a bluetooth adapter.";

        public ButtonRequestObject(Guid guid, System.Drawing.Image icon, bool isChecked, bool showString, bool showIcon, string text, string category, bool visible)
            : base(guid, icon, isChecked, showString, showIcon, text, category, visible)
        {
            if (icon != null)
            {
                // The inherited Icon stream is truncated first, so the PNG bytes replace its
                // contents rather than being appended to them.
                this.Icon.SetLength(0);
                icon.Save(this.Icon, System.Drawing.Imaging.ImageFormat.Png);
            }
        }

        public ButtonRequestObject(Guid guid, System.Drawing.Image icon, bool isChecked, bool showString, bool showIcon, string text, string category, bool visible, string prompt)
            : base(guid, icon, isChecked, showString, showIcon, text, category, visible)
        {
            // Going through the property rather than the field raises a Prompt change notice
            // during construction.
            this.Prompt = prompt;
            if (icon != null)
            {
                this.Icon.SetLength(0);
                icon.Save(this.Icon, System.Drawing.Imaging.ImageFormat.Png);
            }
        }

        public event EventHandler<EventArgs> Click;

        public void OnClick()
        {
            // The event is raised only when a handler is attached, and the sender is this button.
            if (Click != null)
                Click(this, new EventArgs());
        }

        public override bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                enabled = value;
                this.On_PropertyChanged("Enabled");
                // Also raised because the tooltip getter's result depends on Enabled.
                this.On_PropertyChanged("ToolTipBodyText");
            }
        }

        public override string ToolTipBodyText
        {
            get
            {
                if (this.Enabled)
                {
                    return toolTipBodyText;
                }
                else
                {
                    // While disabled, this fixed text is returned in place of the stored text. The
                    // stored text is kept and shows again once the button is re-enabled.
                    return DisconnectedText;
                }
            }
            set
            {
                // The notice is raised only when the text actually changes.
                if (toolTipBodyText != value)
                {
                    toolTipBodyText = value;
                    this.On_PropertyChanged("ToolTipBodyText");
                }
            }
        }
    }
}
