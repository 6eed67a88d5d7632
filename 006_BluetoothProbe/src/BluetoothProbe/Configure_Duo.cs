/*
 * Edits the names, alarm limits and trims of a two-sensor probe and writes them back to it.
 * SetConnectedProbe must run before the form is shown, because Load reads the probe's upo values
 * without a null check on ConnectedProbe. Load converts each stored value from Celsius into the
 * sensor's display unit and clamps it into the editor range. The OK button converts the edited
 * values back to Celsius, copies them onto the probe and sends them. The doingInit flag stops the
 * limit-ordering handlers from running while Load fills in the editors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using TORLANOR.ThermaDataStudio.Help;

namespace BluetoothProbe
{
    public class Configure_Duo : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Must be set through SetConnectedProbe before Load runs, since Load and the OK handler
        /// both dereference it.
        /// </summary>
        private ConnectedProbe ConnectedProbe;
        /// <summary>
        /// True only while Load fills the editors. Otherwise setting High before Low could be
        /// pushed by the 0.1 ordering rule against the old Low value.
        /// </summary>
        private bool doingInit = false;

        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraEditors.SimpleButton DoConfiguration;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private DevExpress.XtraEditors.LabelControl label1;
        private DevExpress.XtraEditors.LabelControl label2;
        private DevExpress.XtraEditors.LabelControl label3;
        private DevExpress.XtraEditors.LabelControl label4;
        private DevExpress.XtraEditors.LabelControl label5;
        private DevExpress.XtraEditors.LabelControl label6;
        private DevExpress.XtraEditors.LabelControl label7;
        private DevExpress.XtraEditors.LabelControl label8;
        private DevExpress.XtraEditors.SimpleButton CancelConfiguration;
        private DevExpress.XtraEditors.LabelControl label9;
        private DevExpress.XtraEditors.LabelControl label10;
        private DevExpress.XtraEditors.LabelControl label11;
        private DevExpress.XtraEditors.LabelControl label12;
        private DevExpress.XtraEditors.LabelControl label13;
        private DevExpress.XtraEditors.LabelControl label14;
        private DevExpress.Utils.Layout.TablePanel tpSensor1;
        private DevExpress.XtraEditors.TextEdit Sensor1Name;
        private DevExpress.XtraEditors.SpinEdit Sensor1Trim;
        private DevExpress.XtraEditors.SpinEdit Sensor1LowLimit;
        private DevExpress.XtraEditors.SpinEdit Sensor1HighLimit;
        private DevExpress.Utils.Layout.TablePanel tpSensor2;
        private DevExpress.XtraEditors.SpinEdit Sensor2Trim;
        private DevExpress.XtraEditors.SpinEdit Sensor2LowLimit;
        private DevExpress.XtraEditors.SpinEdit Sensor2HighLimit;
        private DevExpress.XtraEditors.GroupControl gcSensor1;
        private DevExpress.XtraEditors.GroupControl gcSensor2;
        private DevExpress.XtraEditors.ToggleSwitch sensor2Switch;
        private DevExpress.XtraEditors.TextEdit Sensor2Name;

        public Configure_Duo(ITellYouWhichTargetAudience ta)
        {
            InitializeComponent();
            // For the medical audience, swaps the trademark symbol in the title that
            // InitializeComponent loaded from resources.
            if (ta.GetTargetAudience() == TargetAudience.Medical)
            {
                Text = Text.Replace("BlueTherm™", "BlueTherm®");
            }
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException and leaves the field unchanged when the probe reports
        /// IsBlueThermDuo as false.
        /// </summary>
        internal void SetConnectedProbe(ConnectedProbe value)
        {
            if (!value.IsBlueThermDuo)
                throw new ArgumentOutOfRangeException("value", "The Connected probe isn't a BlueTherm Duo");

            ConnectedProbe= value;
        }

        public bool s2IsOn
        {
            get
            {
                return sensor2Switch.IsOn;
            }
            set
            {
                sensor2Switch.IsOn = value;
            }
        }

        private void button1_Click(object sender,EventArgs e)
        {
            // Order matters here: the lock and the information request come before any probe field
            // is overwritten. The request uses the same detail flags as the send below, without
            // ProbeType.
            ConnectedProbe.LockForDetailsUpdate();
            ConnectedProbe.upo.GetSetInformationStructure(DetailsToUpdate.ProbeName | DetailsToUpdate.HighLimit1 | DetailsToUpdate.LowLimit1 | DetailsToUpdate.Trim1 | DetailsToUpdate.HighLimit2 | DetailsToUpdate.LowLimit2 | DetailsToUpdate.Trim2, 0);

            ConnectedProbe.Sensor1Name = Sensor1Name.Text;
            // Limits use the offset conversion, but trims use the no-offset one because a trim is
            // a difference. For Fahrenheit, 212 becomes (212-32)/1.8 = 100, and a trim of 1.8
            // becomes 1.0.
            ConnectedProbe.HighLimit1 = ConvertUnitsReverse(ConnectedProbe.upo.Sensor1Units, Sensor1HighLimit.Value);
            ConnectedProbe.LowLimit1 = ConvertUnitsReverse(ConnectedProbe.upo.Sensor1Units, Sensor1LowLimit.Value);
            ConnectedProbe.Trim1 = ConvertUnitsReverseNoOffset(ConnectedProbe.upo.Sensor1Units, Sensor1Trim.Value);
            // Both trim dates are reset on every OK, whether or not the trim value changed.
            ConnectedProbe.TrimDate1 = DateTime.Now;
            ConnectedProbe.Sensor2Name = Sensor2Name.Text;
            ConnectedProbe.HighLimit2 = ConvertUnitsReverse(ConnectedProbe.upo.Sensor2Units, Sensor2HighLimit.Value);
            ConnectedProbe.LowLimit2 = ConvertUnitsReverse(ConnectedProbe.upo.Sensor2Units, Sensor2LowLimit.Value);
            ConnectedProbe.Trim2 = ConvertUnitsReverseNoOffset(ConnectedProbe.upo.Sensor2Units, Sensor2Trim.Value);
            ConnectedProbe.TrimDate2 = DateTime.Now;
            // ProbeType is added to the send flags because this line may change Sensor2Type.
            ConnectedProbe.Sensor2Type = s2IsOn ? SensorTypes.FitAndRunning : SensorTypes.PresentButSwitchedOff;

            ConnectedProbe.SendNewDetailsToProbe(DetailsToUpdate.ProbeName | DetailsToUpdate.HighLimit1 | DetailsToUpdate.LowLimit1 | DetailsToUpdate.Trim1 | DetailsToUpdate.HighLimit2 | DetailsToUpdate.LowLimit2 | DetailsToUpdate.Trim2 | DetailsToUpdate.ProbeType);

            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Inverse of ConvertUnitsNoOffset. Any unit other than DegreesC is treated as Fahrenheit,
        /// so 5.4 becomes 3.0.
        /// </summary>
        private decimal ConvertUnitsReverseNoOffset(Units units, decimal value)
        {
            if (units!= Units.DegreesC)
            {
                return value / new decimal(1.8);
            }
            else
            {
                return value;
            }
        }

        /// <summary>
        /// Inverse of ConvertUnits. For a non-Celsius unit, 32 becomes 0 and -328 becomes -200.
        /// </summary>
        private decimal ConvertUnitsReverse(Units units, decimal value)
        {
            if (units!= Units.DegreesC)
            {
                return ((value - new decimal(32.0)) / new decimal(1.8));
            }
            else
            {
                return value;
            }
        }

        private void button3_Click(object sender,EventArgs e)
        {
            // Closes the dialog without touching the probe.
            DialogResult = DialogResult.Cancel;
        }

        private void Configure_Duo_Load(object sender,EventArgs e)
        {
            // When upo is null, the editors keep their designer values and the switch keeps its
            // state. Only the enable sync below still runs.
            doingInit = true;

            if (ConnectedProbe.upo != null)
            {
                // The switch is on for every sensor type except PresentButSwitchedOff.
                s2IsOn = ConnectedProbe.upo.Sensor2Type != SensorTypes.PresentButSwitchedOff;
                Sensor1Name.Text = ConnectedProbe.upo.Sensor1Name;
                // The limit range is -200 to 1372 in Celsius. For Fahrenheit it becomes -328 to
                // 2501.6 (1372*1.8+32).
                Sensor1HighLimit.Properties.MaxValue = 
                Sensor1LowLimit.Properties.MaxValue = ConvertUnits(ConnectedProbe.upo.Sensor1Units, new decimal(1372.0));
                Sensor1HighLimit.Properties.MinValue = 
                Sensor1LowLimit.Properties.MinValue = ConvertUnits(ConnectedProbe.upo.Sensor1Units, new decimal(-200.0));
                // The trim range is ±3 in Celsius, or ±5.4 in Fahrenheit (3*1.8). This test checks
                // for DegreesF, while the conversions check for "not DegreesC".
                Sensor1Trim.Properties.MaxValue = ConnectedProbe.upo.Sensor1Units == Units.DegreesF ? new decimal(5.4) : new decimal(3.0);
                Sensor1Trim.Properties.MinValue = ConnectedProbe.upo.Sensor1Units == Units.DegreesF ? new decimal(-5.4) : new decimal(-3.0);
                // The ranges must be set before these calls, because CapAndSetValue reads MaxValue
                // and MinValue to clamp.
                CapAndSetValue(Sensor1HighLimit, ConvertUnits(ConnectedProbe.upo.Sensor1Units, ConnectedProbe.upo.Sensor1HighLimit));
                CapAndSetValue(Sensor1LowLimit, ConvertUnits(ConnectedProbe.upo.Sensor1Units, ConnectedProbe.upo.Sensor1LowLimit));
                CapAndSetValue(Sensor1Trim, ConvertUnitsNoOffset(ConnectedProbe.upo.Sensor1Units, ConnectedProbe.upo.Sensor1Trim));
                var units = ConnectedProbe.upo.Sensor1Units == Units.DegreesF ? "°F" : "°C";
                label11.Text = units;
                label10.Text = units;
                label9.Text = units;
                Sensor2Name.Text = ConnectedProbe.upo.Sensor2Name;
                Sensor2HighLimit.Properties.MaxValue =
                Sensor2LowLimit.Properties.MaxValue = ConvertUnits(ConnectedProbe.upo.Sensor2Units, new decimal(1372.0));
                Sensor2HighLimit.Properties.MinValue =
                Sensor2LowLimit.Properties.MinValue = ConvertUnits(ConnectedProbe.upo.Sensor2Units, new decimal(-200.0));
                Sensor2Trim.Properties.MaxValue = ConnectedProbe.upo.Sensor2Units == Units.DegreesF ? new decimal(5.4) : new decimal(3.0);
                Sensor2Trim.Properties.MinValue = ConnectedProbe.upo.Sensor2Units == Units.DegreesF ? new decimal(-5.4) : new decimal(-3.0);
                CapAndSetValue(Sensor2HighLimit, ConvertUnits(ConnectedProbe.upo.Sensor2Units, ConnectedProbe.upo.Sensor2HighLimit));
                CapAndSetValue(Sensor2LowLimit, ConvertUnits(ConnectedProbe.upo.Sensor2Units, ConnectedProbe.upo.Sensor2LowLimit));
                CapAndSetValue(Sensor2Trim, ConvertUnitsNoOffset(ConnectedProbe.upo.Sensor2Units, ConnectedProbe.upo.Sensor2Trim));
                units = ConnectedProbe.upo.Sensor2Units == Units.DegreesF ? "°F" : "°C";
                label14.Text = units;
                label13.Text = units;
                label12.Text = units;
            }

            // Called directly so the sensor-2 editors' Enabled state matches the switch even when
            // upo is null and s2IsOn was never assigned.
            sensor2Switch_Toggled(sensor2Switch, new EventArgs());

            doingInit = false;
        }

        /// <summary>
        /// Clamps p into the editor's range before assigning it. With MaxValue 5.4, a stored trim
        /// of 9 shows as 5.4, and that clamped value is what OK later sends.
        /// </summary>
        private static void CapAndSetValue(DevExpress.XtraEditors.SpinEdit numericUpDown, decimal p)
        {
            if (p > numericUpDown.Properties.MaxValue)
                numericUpDown.Value = numericUpDown.Properties.MaxValue;
            else if (p < numericUpDown.Properties.MinValue)
                numericUpDown.Value = numericUpDown.Properties.MinValue;
            else
                numericUpDown.Value = p;
        }

        /// <summary>
        /// Celsius to display unit for absolute values: 100 becomes 212 and -200 becomes -328.
        /// </summary>
        private static decimal ConvertUnits(Units units, decimal value)
        {
            if (units != Units.DegreesC)
            {
                return ((value * new decimal(1.8)) + new decimal(32.0));
            }
            else
            {
                return value;
            }
        }

        /// <summary>
        /// Scales a difference only, with no +32: a trim of 2 becomes 3.6.
        /// </summary>
        private static decimal ConvertUnitsNoOffset(Units units, decimal value)
        {
            if (units != Units.DegreesC)
            {
                return value * new decimal(1.8);
            }
            else
            {
                return value;
            }
        }

        private void Sensor1HighLimit_ValueChanged(object sender,EventArgs e)
        {
            if (doingInit)
                return;
            // Keeps High at least 0.1 above Low. With Low at 50 and High entered as 50.05, High
            // snaps to 50.1. The reassignment raises ValueChanged again, but the condition is then
            // false.
            if ((Sensor1HighLimit.Value - new decimal(0.1)) < Sensor1LowLimit.Value)
                Sensor1HighLimit.Value = Sensor1LowLimit.Value + new decimal(0.1);
        }

        private void Sensor1LowLimit_ValueChanged(object sender,EventArgs e)
        {
            if (doingInit)
                return;
            // Keeps Low at least 0.1 below High. With High at 80 and Low entered as 79.95, Low
            // snaps to 79.9.
            if ((Sensor1LowLimit.Value + new decimal(0.1)) > Sensor1HighLimit.Value)
                Sensor1LowLimit.Value = Sensor1HighLimit.Value - new decimal(0.1);
        }

        private void Sensor2HighLimit_ValueChanged(object sender,EventArgs e)
        {
            if (doingInit)
                return;
            // Same ordering rule as sensor 1, applied to the sensor-2 editors.
            if ((Sensor2HighLimit.Value - new decimal(0.1)) < Sensor2LowLimit.Value)
                Sensor2HighLimit.Value = Sensor2LowLimit.Value + new decimal(0.1);
        }

        private void Sensor2LowLimit_ValueChanged(object sender,EventArgs e)
        {
            if (doingInit)
                return;
            // Same rule as sensor 1's Low limit, applied to sensor 2.
            if ((Sensor2LowLimit.Value + new decimal(0.1)) > Sensor2HighLimit.Value)
                Sensor2LowLimit.Value = Sensor2HighLimit.Value - new decimal(0.1);
        }

        /// <summary>
        /// Only toggles whether the editors are enabled. Their values are kept, and OK still sends
        /// them even when the switch is off.
        /// </summary>
        private void sensor2Switch_Toggled(object sender, EventArgs e)
        {
            Sensor2Name.Enabled =
            Sensor2HighLimit.Enabled =
            Sensor2LowLimit.Enabled =
            Sensor2Trim.Enabled = s2IsOn;
        }

        /// <summary>
        /// Disposes the designer container only when called from Dispose, then lets the base form
        /// release its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds both sensor panels and loads texts and sizes from resources. It wires
        /// DoConfiguration to button1_Click, CancelConfiguration to button3_Click, the four limit
        /// editors to their ValueChanged handlers, the switch to Toggled and the form to Load. The
        /// spin ranges set here stay in effect only when Load finds upo null.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Configure_Duo));
            this.label1 = new DevExpress.XtraEditors.LabelControl();
            this.label2 = new DevExpress.XtraEditors.LabelControl();
            this.label3 = new DevExpress.XtraEditors.LabelControl();
            this.label4 = new DevExpress.XtraEditors.LabelControl();
            this.label9 = new DevExpress.XtraEditors.LabelControl();
            this.label10 = new DevExpress.XtraEditors.LabelControl();
            this.label11 = new DevExpress.XtraEditors.LabelControl();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.label5 = new DevExpress.XtraEditors.LabelControl();
            this.label6 = new DevExpress.XtraEditors.LabelControl();
            this.label7 = new DevExpress.XtraEditors.LabelControl();
            this.label8 = new DevExpress.XtraEditors.LabelControl();
            this.label12 = new DevExpress.XtraEditors.LabelControl();
            this.label13 = new DevExpress.XtraEditors.LabelControl();
            this.label14 = new DevExpress.XtraEditors.LabelControl();
            this.DoConfiguration = new DevExpress.XtraEditors.SimpleButton();
            this.CancelConfiguration = new DevExpress.XtraEditors.SimpleButton();
            this.gcSensor1 = new DevExpress.XtraEditors.GroupControl();
            this.tpSensor1 = new DevExpress.Utils.Layout.TablePanel();
            this.Sensor1Name = new DevExpress.XtraEditors.TextEdit();
            this.Sensor1Trim = new DevExpress.XtraEditors.SpinEdit();
            this.Sensor1LowLimit = new DevExpress.XtraEditors.SpinEdit();
            this.Sensor1HighLimit = new DevExpress.XtraEditors.SpinEdit();
            this.gcSensor2 = new DevExpress.XtraEditors.GroupControl();
            this.tpSensor2 = new DevExpress.Utils.Layout.TablePanel();
            this.sensor2Switch = new DevExpress.XtraEditors.ToggleSwitch();
            this.Sensor2Name = new DevExpress.XtraEditors.TextEdit();
            this.Sensor2Trim = new DevExpress.XtraEditors.SpinEdit();
            this.Sensor2LowLimit = new DevExpress.XtraEditors.SpinEdit();
            this.Sensor2HighLimit = new DevExpress.XtraEditors.SpinEdit();
            ((System.ComponentModel.ISupportInitialize)(this.gcSensor1)).BeginInit();
            this.gcSensor1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tpSensor1)).BeginInit();
            this.tpSensor1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Sensor1Name.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Sensor1Trim.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Sensor1LowLimit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Sensor1HighLimit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gcSensor2)).BeginInit();
            this.gcSensor2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tpSensor2)).BeginInit();
            this.tpSensor2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sensor2Switch.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Sensor2Name.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Sensor2Trim.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Sensor2LowLimit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Sensor2HighLimit.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.tpSensor1.SetColumn(this.label1, 0);
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this.tpSensor1.SetRow(this.label1, 0);
            // 
            // label2
            // 
            this.tpSensor1.SetColumn(this.label2, 0);
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            this.tpSensor1.SetRow(this.label2, 1);
            // 
            // label3
            // 
            this.tpSensor1.SetColumn(this.label3, 0);
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            this.tpSensor1.SetRow(this.label3, 2);
            // 
            // label4
            // 
            this.tpSensor1.SetColumn(this.label4, 0);
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            this.tpSensor1.SetRow(this.label4, 3);
            // 
            // label9
            // 
            this.tpSensor1.SetColumn(this.label9, 2);
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            this.tpSensor1.SetRow(this.label9, 1);
            // 
            // label10
            // 
            this.tpSensor1.SetColumn(this.label10, 2);
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            this.tpSensor1.SetRow(this.label10, 2);
            // 
            // label11
            // 
            this.tpSensor1.SetColumn(this.label11, 2);
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            this.tpSensor1.SetRow(this.label11, 3);
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // label5
            // 
            this.tpSensor2.SetColumn(this.label5, 0);
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            this.tpSensor2.SetRow(this.label5, 1);
            // 
            // label6
            // 
            this.tpSensor2.SetColumn(this.label6, 0);
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            this.tpSensor2.SetRow(this.label6, 2);
            // 
            // label7
            // 
            this.tpSensor2.SetColumn(this.label7, 0);
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            this.tpSensor2.SetRow(this.label7, 3);
            // 
            // label8
            // 
            this.tpSensor2.SetColumn(this.label8, 0);
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            this.tpSensor2.SetRow(this.label8, 4);
            // 
            // label12
            // 
            this.tpSensor2.SetColumn(this.label12, 2);
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            this.tpSensor2.SetRow(this.label12, 2);
            // 
            // label13
            // 
            this.tpSensor2.SetColumn(this.label13, 2);
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            this.tpSensor2.SetRow(this.label13, 3);
            // 
            // label14
            // 
            this.tpSensor2.SetColumn(this.label14, 2);
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            this.tpSensor2.SetRow(this.label14, 4);
            // 
            // DoConfiguration
            // 
            resources.ApplyResources(this.DoConfiguration, "DoConfiguration");
            this.DoConfiguration.Name = "DoConfiguration";
            this.DoConfiguration.Click += new System.EventHandler(this.button1_Click);
            // 
            // CancelConfiguration
            // 
            resources.ApplyResources(this.CancelConfiguration, "CancelConfiguration");
            this.CancelConfiguration.Name = "CancelConfiguration";
            this.CancelConfiguration.Click += new System.EventHandler(this.button3_Click);
            // 
            // gcSensor1
            // 
            this.gcSensor1.Controls.Add(this.tpSensor1);
            resources.ApplyResources(this.gcSensor1, "gcSensor1");
            this.gcSensor1.Name = "gcSensor1";
            // 
            // tpSensor1
            // 
            this.tpSensor1.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 35F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 65F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 29F)});
            this.tpSensor1.Controls.Add(this.Sensor1Name);
            this.tpSensor1.Controls.Add(this.Sensor1Trim);
            this.tpSensor1.Controls.Add(this.Sensor1LowLimit);
            this.tpSensor1.Controls.Add(this.Sensor1HighLimit);
            this.tpSensor1.Controls.Add(this.label4);
            this.tpSensor1.Controls.Add(this.label3);
            this.tpSensor1.Controls.Add(this.label1);
            this.tpSensor1.Controls.Add(this.label2);
            this.tpSensor1.Controls.Add(this.label11);
            this.tpSensor1.Controls.Add(this.label10);
            this.tpSensor1.Controls.Add(this.label9);
            resources.ApplyResources(this.tpSensor1, "tpSensor1");
            this.tpSensor1.Name = "tpSensor1";
            this.tpSensor1.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F)});
            // 
            // Sensor1Name
            // 
            this.tpSensor1.SetColumn(this.Sensor1Name, 1);
            this.tpSensor1.SetColumnSpan(this.Sensor1Name, 2);
            resources.ApplyResources(this.Sensor1Name, "Sensor1Name");
            this.Sensor1Name.Name = "Sensor1Name";
            this.tpSensor1.SetRow(this.Sensor1Name, 0);
            // 
            // Sensor1Trim
            // 
            this.tpSensor1.SetColumn(this.Sensor1Trim, 1);
            resources.ApplyResources(this.Sensor1Trim, "Sensor1Trim");
            this.Sensor1Trim.Name = "Sensor1Trim";
            this.Sensor1Trim.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("Sensor1Trim.Properties.Buttons"))))});
            this.Sensor1Trim.Properties.DisplayFormat.FormatString = "f1";
            this.Sensor1Trim.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.Sensor1Trim.Properties.EditFormat.FormatString = "f1";
            this.Sensor1Trim.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.Sensor1Trim.Properties.MaskSettings.Set("mask", "f1");
            this.Sensor1Trim.Properties.MaxValue = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.Sensor1Trim.Properties.MinValue = new decimal(new int[] {
            5,
            0,
            0,
            -2147483648});
            this.tpSensor1.SetRow(this.Sensor1Trim, 3);
            // 
            // Sensor1LowLimit
            // 
            this.tpSensor1.SetColumn(this.Sensor1LowLimit, 1);
            resources.ApplyResources(this.Sensor1LowLimit, "Sensor1LowLimit");
            this.Sensor1LowLimit.Name = "Sensor1LowLimit";
            this.Sensor1LowLimit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("Sensor1LowLimit.Properties.Buttons"))))});
            this.Sensor1LowLimit.Properties.DisplayFormat.FormatString = "f1";
            this.Sensor1LowLimit.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.Sensor1LowLimit.Properties.EditFormat.FormatString = "f1";
            this.Sensor1LowLimit.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.Sensor1LowLimit.Properties.MaskSettings.Set("mask", "f1");
            this.Sensor1LowLimit.Properties.MaxValue = new decimal(new int[] {
            1372,
            0,
            0,
            0});
            this.Sensor1LowLimit.Properties.MinValue = new decimal(new int[] {
            200,
            0,
            0,
            -2147483648});
            this.tpSensor1.SetRow(this.Sensor1LowLimit, 2);
            this.Sensor1LowLimit.ValueChanged += new System.EventHandler(this.Sensor1LowLimit_ValueChanged);
            // 
            // Sensor1HighLimit
            // 
            this.tpSensor1.SetColumn(this.Sensor1HighLimit, 1);
            resources.ApplyResources(this.Sensor1HighLimit, "Sensor1HighLimit");
            this.Sensor1HighLimit.Name = "Sensor1HighLimit";
            this.Sensor1HighLimit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("Sensor1HighLimit.Properties.Buttons"))))});
            this.Sensor1HighLimit.Properties.DisplayFormat.FormatString = "f1";
            this.Sensor1HighLimit.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.Sensor1HighLimit.Properties.EditFormat.FormatString = "f1";
            this.Sensor1HighLimit.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.Sensor1HighLimit.Properties.MaskSettings.Set("mask", "f1");
            this.Sensor1HighLimit.Properties.MaxValue = new decimal(new int[] {
            1372,
            0,
            0,
            0});
            this.Sensor1HighLimit.Properties.MinValue = new decimal(new int[] {
            200,
            0,
            0,
            -2147483648});
            this.tpSensor1.SetRow(this.Sensor1HighLimit, 1);
            this.Sensor1HighLimit.ValueChanged += new System.EventHandler(this.Sensor1HighLimit_ValueChanged);
            // 
            // gcSensor2
            // 
            this.gcSensor2.Controls.Add(this.tpSensor2);
            resources.ApplyResources(this.gcSensor2, "gcSensor2");
            this.gcSensor2.Name = "gcSensor2";
            // 
            // tpSensor2
            // 
            this.tpSensor2.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 35F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 65F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 29F)});
            this.tpSensor2.Controls.Add(this.sensor2Switch);
            this.tpSensor2.Controls.Add(this.Sensor2Name);
            this.tpSensor2.Controls.Add(this.Sensor2Trim);
            this.tpSensor2.Controls.Add(this.Sensor2LowLimit);
            this.tpSensor2.Controls.Add(this.Sensor2HighLimit);
            this.tpSensor2.Controls.Add(this.label5);
            this.tpSensor2.Controls.Add(this.label8);
            this.tpSensor2.Controls.Add(this.label6);
            this.tpSensor2.Controls.Add(this.label7);
            this.tpSensor2.Controls.Add(this.label12);
            this.tpSensor2.Controls.Add(this.label14);
            this.tpSensor2.Controls.Add(this.label13);
            resources.ApplyResources(this.tpSensor2, "tpSensor2");
            this.tpSensor2.Name = "tpSensor2";
            this.tpSensor2.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F)});
            // 
            // sensor2Switch
            // 
            this.tpSensor2.SetColumn(this.sensor2Switch, 1);
            resources.ApplyResources(this.sensor2Switch, "sensor2Switch");
            this.sensor2Switch.Name = "sensor2Switch";
            this.sensor2Switch.Properties.OffText = resources.GetString("toggleSwitch1.Properties.OffText");
            this.sensor2Switch.Properties.OnText = resources.GetString("toggleSwitch1.Properties.OnText");
            this.tpSensor2.SetRow(this.sensor2Switch, 0);
            this.sensor2Switch.Toggled += new System.EventHandler(this.sensor2Switch_Toggled);
            // 
            // Sensor2Name
            // 
            this.tpSensor2.SetColumn(this.Sensor2Name, 1);
            this.tpSensor2.SetColumnSpan(this.Sensor2Name, 2);
            resources.ApplyResources(this.Sensor2Name, "Sensor2Name");
            this.Sensor2Name.Name = "Sensor2Name";
            this.tpSensor2.SetRow(this.Sensor2Name, 1);
            // 
            // Sensor2Trim
            // 
            this.tpSensor2.SetColumn(this.Sensor2Trim, 1);
            resources.ApplyResources(this.Sensor2Trim, "Sensor2Trim");
            this.Sensor2Trim.Name = "Sensor2Trim";
            this.Sensor2Trim.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("Sensor2Trim.Properties.Buttons"))))});
            this.Sensor2Trim.Properties.DisplayFormat.FormatString = "f1";
            this.Sensor2Trim.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.Sensor2Trim.Properties.EditFormat.FormatString = "f1";
            this.Sensor2Trim.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.Sensor2Trim.Properties.MaskSettings.Set("mask", "f1");
            this.Sensor2Trim.Properties.MaxValue = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.Sensor2Trim.Properties.MinValue = new decimal(new int[] {
            5,
            0,
            0,
            -2147483648});
            this.tpSensor2.SetRow(this.Sensor2Trim, 4);
            // 
            // Sensor2LowLimit
            // 
            this.tpSensor2.SetColumn(this.Sensor2LowLimit, 1);
            resources.ApplyResources(this.Sensor2LowLimit, "Sensor2LowLimit");
            this.Sensor2LowLimit.Name = "Sensor2LowLimit";
            this.Sensor2LowLimit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("Sensor2LowLimit.Properties.Buttons"))))});
            this.Sensor2LowLimit.Properties.DisplayFormat.FormatString = "f1";
            this.Sensor2LowLimit.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.Sensor2LowLimit.Properties.EditFormat.FormatString = "f1";
            this.Sensor2LowLimit.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.Sensor2LowLimit.Properties.MaskSettings.Set("mask", "f1");
            this.Sensor2LowLimit.Properties.MaxValue = new decimal(new int[] {
            1372,
            0,
            0,
            0});
            this.Sensor2LowLimit.Properties.MinValue = new decimal(new int[] {
            200,
            0,
            0,
            -2147483648});
            this.tpSensor2.SetRow(this.Sensor2LowLimit, 3);
            this.Sensor2LowLimit.ValueChanged += new System.EventHandler(this.Sensor2LowLimit_ValueChanged);
            // 
            // Sensor2HighLimit
            // 
            this.tpSensor2.SetColumn(this.Sensor2HighLimit, 1);
            resources.ApplyResources(this.Sensor2HighLimit, "Sensor2HighLimit");
            this.Sensor2HighLimit.Name = "Sensor2HighLimit";
            this.Sensor2HighLimit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("Sensor2HighLimit.Properties.Buttons"))))});
            this.Sensor2HighLimit.Properties.DisplayFormat.FormatString = "f1";
            this.Sensor2HighLimit.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.Sensor2HighLimit.Properties.EditFormat.FormatString = "f1";
            this.Sensor2HighLimit.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.Sensor2HighLimit.Properties.MaskSettings.Set("mask", "f1");
            this.Sensor2HighLimit.Properties.MaxValue = new decimal(new int[] {
            1372,
            0,
            0,
            0});
            this.Sensor2HighLimit.Properties.MinValue = new decimal(new int[] {
            200,
            0,
            0,
            -2147483648});
            this.tpSensor2.SetRow(this.Sensor2HighLimit, 2);
            this.Sensor2HighLimit.ValueChanged += new System.EventHandler(this.Sensor2HighLimit_ValueChanged);
            // 
            // Configure_Duo
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gcSensor2);
            this.Controls.Add(this.gcSensor1);
            this.Controls.Add(this.CancelConfiguration);
            this.Controls.Add(this.DoConfiguration);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.IconOptions.ShowIcon = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Configure_Duo";
            this.Load += new System.EventHandler(this.Configure_Duo_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gcSensor1)).EndInit();
            this.gcSensor1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tpSensor1)).EndInit();
            this.tpSensor1.ResumeLayout(false);
            this.tpSensor1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Sensor1Name.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Sensor1Trim.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Sensor1LowLimit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Sensor1HighLimit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gcSensor2)).EndInit();
            this.gcSensor2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tpSensor2)).EndInit();
            this.tpSensor2.ResumeLayout(false);
            this.tpSensor2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sensor2Switch.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Sensor2Name.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Sensor2Trim.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Sensor2LowLimit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Sensor2HighLimit.Properties)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
