/*
 * Test doubles for the interfaces the viewer talks to: a probe, a reading format, event-argument
 * classes, a document, menu entries, two hosts and a reflection helper. Tests fill the public
 * lists on Doc and ViewerHost directly, then call their methods to raise the events a viewer
 * subscribes to. ViewerHost records what the viewer asks of it, its shown windows in Shown and
 * other requests as text in Asked, so tests assert on those lists. Each raise uses the
 * null-conditional operator, so an event with no subscriber does nothing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MSDataViewer.AddInViews;
using MSDataViewer.AddInViews.Standard;
using TORLANOR.ThermaDataStudio.ActiveInstrumentsInterfaces;
using TORLANOR.ThermaDataStudio.CommonInterfaces4;
using TORLANOR.ThermaDataStudio.Extension.HostClasses;
using TORLANOR.ThermaDataStudio.Help;

namespace TORLANOR.ThermaDataStudio.Tests.P002
{
    /// <summary>A probe as the host's documents describe it to viewers.</summary>
    internal class Probe : IProbeInformation, IProbeInformation4, IProbeTypeInformation
    {
        public int iProbeID { get; set; }
        public string SerialNumber { get; set; } = "A16501234:1";
        /// <summary>
        /// The probe is its own type information, so the type fields below belong to every Probe.
        /// </summary>
        public IProbeTypeInformation ProbeType => this;
        /// <summary>
        /// Limits 8 and 0 by default, which the colour and limit tests rely on.
        /// </summary>
        public decimal HighLimit { get; set; } = 8;
        public decimal LowLimit { get; set; } = 0;
        public DateTime LastCalibrationDate => DateTime.MinValue;
        public decimal LastReading { get; set; }
        /// <summary>
        /// Defaults to the moment the probe is created; Doc.Read sets it again.
        /// </summary>
        public DateTime LastReadingTime { get; set; } = DateTime.Now;
        public string Name { get; set; }
        public decimal Offset { get; set; }
        /// <summary>
        /// Class 1 by default; a test sets 4 for a probe the viewer should not list.
        /// </summary>
        public int ProbeTypeClass { get; set; } = 1;
        public bool ForceConnected => false;
        public int? SignalStrength { get; set; }
        public int? BatteryLevel { get; set; }
        public TimeSpan? MeasurementInterval { get; set; }
        public TimeSpan? TransmissionInterval { get; set; }
        public string Access { get; set; }
        public Color? AutoArchivingColour { get; set; }
        public bool? IsAutoArchiving { get; set; }
        public DateTime? NextUpdateDue { get; set; }
        public string InstrumentName { get; set; }
        public int iProbeTypeID => 1;
        public int MaximumNoDecimalPlaces { get; set; } = 1;
        public MemoryStream ProbeImage => null;
        public string TypeName { get; set; } = "WiFi Temperature";
        public bool isGuaranteedSimultaneous => false;
        public bool ViewerMayAlterName => true;
        public bool ViewerMayAlterAlarmLimits => true;
        public bool ViewerMayAlterTrim => true;
        public decimal? HighestLegalValue => null;
        public decimal? LowestLegalValue => null;
    }

    /// <summary>Readings shown with one decimal place and °C; Fahrenheit converts.</summary>
    internal class Format : IMSReadingFormat
    {
        /// <summary>
        /// Public field that tests can set; off by default, so readings show in °C.
        /// </summary>
        public bool Fahrenheit;
        public int NumberOfDecimalPlaces => 1;
        public string Units => Fahrenheit ? "°F" : "°C";
        public UnitsType UnitsAsEnum => Fahrenheit ? UnitsType.DegreesF : UnitsType.DegreesC;
        /// <summary>
        /// The number is converted, formatted with one decimal place and given the units, e.g. 4.5
        /// gives "4.5°C"; with Fahrenheit and convert set, 4.5 × 9 / 5 + 32 gives "40.1°F".
        /// </summary>
        public string FormatForDisplay(int probeID, decimal reading, bool convert) => ConvertReading(MSDataViewer.AddInViews.Standard.ProbeTypeClass.Temperature, reading, convert).ToString("0.0") + Units;
        /// <summary>
        /// isOffset is not used.
        /// </summary>
        public string FormatForDisplay(int probeID, decimal reading, bool convert, bool isOffset) => FormatForDisplay(probeID, reading, convert);
        /// <summary>
        /// Converts only when both convert and Fahrenheit are true; the class argument is not used.
        /// </summary>
        public decimal ConvertReading(MSDataViewer.AddInViews.Standard.ProbeTypeClass c, decimal reading, bool convert) => convert && Fahrenheit ? reading * 9 / 5 + 32 : reading;
    }

    internal class NewReading : NewReadingEventArgs
    {
        readonly int id; readonly decimal value;
        public NewReading(int id, decimal value) { this.id = id; this.value = value; }
        public override int iProbeID => id;
        public override decimal reading => value;
        /// <summary>
        /// Reports the current time each time it is read, not the moment the reading was made.
        /// </summary>
        public override DateTime time => DateTime.Now;
    }

    internal class ProbeEvent : ProbeInformationEventArgs
    {
        readonly int id;
        public ProbeEvent(int id) { this.id = id; }
        public override int probeID => id;
    }

    internal class Reload : ReloadDataViewerEventArgs
    {
        public override int dummy => 0;
    }

    internal class Alarm : AlarmOccurredEventArgs
    {
        public int Id; public bool High, Low, LeftHigh, LeftLow;
        public override int ProbeId => Id;
        public override bool EnteredHighAlarm => High;
        public override bool EnteredLowAlarm => Low;
        public override bool LeftHighAlarm => LeftHigh;
        public override bool LeftLowAlarm => LeftLow;
    }

    internal class Common : CommonEventsEventArgs
    {
        readonly Guid button, control, document; readonly bool state;
        /// <summary>
        /// Takes control before document, unlike ButtonArgs, which takes document first and control
        /// last.
        /// </summary>
        public Common(Guid button, bool state, Guid control, Guid document) { this.button = button; this.state = state; this.control = control; this.document = document; }
        public override Guid ButtonId => button;
        public override bool NewState => state;
        public override Guid ControlId => control;
        public override Guid DocumentId => document;
    }

    internal class ButtonArgs : ButtonStateChangedEventArgs
    {
        readonly Guid button, control, document; readonly bool state;
        /// <summary>
        /// Control defaults to Guid.Empty when the caller gives none.
        /// </summary>
        public ButtonArgs(Guid button, bool state, Guid document, Guid control = default(Guid)) { this.button = button; this.state = state; this.control = control; this.document = document; }
        public override Guid ButtonId => button;
        public override bool NewState => state;
        public override Guid ControlId => control;
        public override Guid DocumentId => document;
    }

    /// <summary>An open document: its probes, display format, saved add-in settings and events.</summary>
    internal class Doc : IMSDocument
    {
        public readonly List<Probe> Probes = new List<Probe>();
        public readonly Format Format = new Format();
        public readonly Dictionary<Guid, string> AddInSettings = new Dictionary<Guid, string>();
        public Guid DocumentGuid { get; } = Guid.NewGuid();
        public bool IsReadOnly { get; set; }
        public string FileNameTitleString => "Test.tdd";
        public event EventHandler<AlarmOccurredEventArgs> AlarmOccured;
        public event EventHandler<ListChangedEventArgs> ListChanged;
        public event EventHandler<NewReadingEventArgs> NewReadingOccured;
        public event EventHandler<ProbeInformationEventArgs> ProbeAdded;
        public event EventHandler<ProbeInformationEventArgs> ProbeRemoved;
        public event EventHandler<ProbeUpdatedEventArgs> ProbeUpdated;
        public event EventHandler<ReloadDataViewerEventArgs> ReloadDataViewer;
        public event EventHandler<UpdateDisplayEventArgs> UpdateDisplayFormat;
        public IMSReadingFormat RequestDisplayFormat() => Format;
        /// <summary>
        /// A new list on each call; a probe raised as removed stays in Probes and so is still
        /// returned.
        /// </summary>
        public IList<IProbeInformation> RequestListOfProbes() => Probes.Cast<IProbeInformation>().ToList();
        /// <summary>
        /// Null when no probe has that id.
        /// </summary>
        public IProbeInformation RequestProbeInformation(int iProbeID) => Probes.FirstOrDefault(p => p.iProbeID == iProbeID);
        public int GetNumberOfRows() => 0;
        public IList<IDataTableColumn> GetColumnNames() => new List<IDataTableColumn>();
        public IDataTableRow GetRow(int rowNo) => null;
        public decimal?[] GetRowNative(ulong value) => null;
        public MassHistoricReadings GetAllReadings() => null;
        public IList<IMSReading> RequestReadingsBetweenTimesForProbe(DateTime start, DateTime end, int iProbeID) => new List<IMSReading>();
        public IList<IRowToReturn> RequestXReadingsBetweenTimes(DateTime start, DateTime end, int x) => new List<IRowToReturn>();
        /// <summary>
        /// Null for an add-in that has stored nothing.
        /// </summary>
        public string GetAddInSettings(Guid addin) => AddInSettings.TryGetValue(addin, out var s) ? s : null;
        public void SetAddInSettings(Guid addIn, string settings) => AddInSettings[addIn] = settings;

        /// <summary>A new reading, as the host passes a live reading on.</summary>
        public void Read(int id, decimal value)
        {
            // First throws when no probe has the id.
            var probe = Probes.First(p => p.iProbeID == id);
            // The probe is updated before the event, so a handler that asks for the probe sees the
            // new value.
            probe.LastReading = value;
            probe.LastReadingTime = DateTime.Now;
            NewReadingOccured?.Invoke(this, new NewReading(id, value));
        }

        /// <summary>
        /// Only raises the event; the probe stays in Probes.
        /// </summary>
        public void Remove(int id) => ProbeRemoved?.Invoke(this, new ProbeEvent(id));
        public void RaiseReload() => ReloadDataViewer?.Invoke(this, new Reload());
        public void RaiseAlarm(Alarm alarm) => AlarmOccured?.Invoke(this, alarm);
    }

    internal class MenuEntry : IMenuItems, ISupportedInstrumentTypesToAdd
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public Guid dataSourceId { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// The host a viewer is initialised with: ribbon and window events, its child windows, and
    /// the active-instruments calls (it records what viewers ask).
    /// </summary>
    internal class ViewerHost : IMSDataViewersHost, IMSDataViewerHost2, ITellYouWhichTargetAudience
    {
        /// <summary>
        /// One entry per ShowMDIChild call: the control, its control id, and whether it is to be
        /// visible.
        /// </summary>
        public readonly List<Tuple<object, Guid, bool>> Shown = new List<Tuple<object, Guid, bool>>();
        /// <summary>
        /// Requests are kept as text, e.g. "Add &lt;instrument id&gt;" or "Menu &lt;menu item
        /// id&gt; &lt;probe id&gt;", for tests to match exactly.
        /// </summary>
        public readonly List<string> Asked = new List<string>();
        public readonly List<MenuEntry> Instruments = new List<MenuEntry>();
        public readonly List<MenuEntry> Menu = new List<MenuEntry>();
        /// <summary>
        /// Each window's latest title, keyed by its control id.
        /// </summary>
        public readonly Dictionary<Guid, string> Titles = new Dictionary<Guid, string>();
        /// <summary>
        /// User by default; the print test switches it to US.
        /// </summary>
        public TargetAudience Audience = TargetAudience.User;
        public event EventHandler<ButtonStateChangedEventArgs> ButtonStateChangeOccured;
        public event EventHandler<CommonEventsEventArgs> DocumentActivated, ControlGotFocus, ControlLostFocus, Print, PrintPreview;
        public event EventHandler<ProbeLatenessChangeEventArgs> ProbeLatenessChanged;
        public void ShowMDIChild(IMSDataViewer source, string name, object control, Guid controlId, bool visible, Guid documentId) => Shown.Add(Tuple.Create(control, controlId, visible));
        public void UpdateMDIChildTitle(Guid controlId, string title) => Titles[controlId] = title;
        public IntPtr GetHandle() => IntPtr.Zero;
        public TargetAudience GetTargetAudience() => Audience;
        public void SignalAddInsToRemoveAddInstrumentButtons() => Asked.Add("RemoveAddInstrumentButtons");
        public List<ISupportedInstrumentTypesToAdd> GetListOfInstrumentSupportingAdd() => Instruments.Cast<ISupportedInstrumentTypesToAdd>().ToList();
        public void RequestAddInstrument(Guid dataSourceId, Guid instrumentId, IWin32Window parent) => Asked.Add("Add " + instrumentId);
        /// <summary>
        /// The same Menu entries whatever the document or probe.
        /// </summary>
        public List<IMenuItems> RequestMenuItemsToShowForProbe(Guid documentId, int probeId) => Menu.Cast<IMenuItems>().ToList();
        public void MenuItemClicked(Guid dataSourceId, Guid menuItemId, Guid documentId, int probeId, IWin32Window parent) => Asked.Add("Menu " + menuItemId + " " + probeId);

        /// <summary>
        /// Raises a ribbon press as the host would; with no control given, the control id is
        /// Guid.Empty.
        /// </summary>
        public void Press(Guid button, bool state, Guid document, Guid control = default(Guid)) => ButtonStateChangeOccured?.Invoke(this, new ButtonArgs(button, state, document, control));
        /// <summary>
        /// Only the document id is filled in; button and control ids are empty.
        /// </summary>
        public void Activate(Guid document) => DocumentActivated?.Invoke(this, new Common(Guid.Empty, true, Guid.Empty, document));
        /// <summary>
        /// got picks which event is raised and is also passed as the new state.
        /// </summary>
        public void Focus(Guid control, Guid document, bool got) => (got ? ControlGotFocus : ControlLostFocus)?.Invoke(this, new Common(Guid.Empty, got, control, document));
        /// <summary>
        /// preview picks PrintPreview over Print; the document id is left empty, so only the
        /// control id names the window.
        /// </summary>
        public void RaisePrint(Guid control, bool preview) => (preview ? PrintPreview : Print)?.Invoke(this, new Common(Guid.Empty, true, control, Guid.Empty));
        public void Late(int probe, bool late) => ProbeLatenessChanged?.Invoke(this, new ProbeLatenessChangeEventArgs { ProbeID = probe, LateState = late });
    }

    /// <summary>A host without the active-instruments calls.</summary>
    internal class PlainHost : IMSDataViewersHost
    {
        public event EventHandler<ButtonStateChangedEventArgs> ButtonStateChangeOccured;
        public event EventHandler<CommonEventsEventArgs> DocumentActivated, ControlGotFocus, ControlLostFocus, Print, PrintPreview;
        public void ShowMDIChild(IMSDataViewer source, string name, object control, Guid controlId, bool visible, Guid documentId) { }
        public void UpdateMDIChildTitle(Guid controlId, string title) { }
        public IntPtr GetHandle() => IntPtr.Zero;
    }

    /// <summary>A viewer's own private members, which its jobs run through behind its screens.</summary>
    internal static class Private
    {
        /// <summary>
        /// Public and non-public, instance and static, so private members are found as well.
        /// </summary>
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>
        /// Looks only at the object's runtime type; GetField returns null for an unknown name, so
        /// GetValue then throws NullReferenceException.
        /// </summary>
        public static object Get(object o, string name) => o.GetType().GetField(name, Flags).GetValue(o);

        /// <summary>
        /// GetMethod throws AmbiguousMatchException when the name is overloaded; exceptions thrown
        /// inside the method arrive wrapped in TargetInvocationException.
        /// </summary>
        public static object Call(object o, string name, params object[] args) => o.GetType().GetMethod(name, Flags).Invoke(o, args);
    }
}
