using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using TORLANOR.ThermaDataStudio.Extension;
using TORLANOR.ThermaDataStudio.Extension.Event_Arguments;
using TORLANOR.ThermaDataStudio.Extension.Gui;
using TORLANOR.ThermaDataStudio.Extension.Interfaces;
using TORLANOR.ThermaDataStudio.Extension.Utils;
using TORLANOR.ThermaDataStudio.Standard;
using DSButton = MSDataSource.AddInViews.IButtonRequestObject;
using DVButton = MSDataViewer.AddInViews.Standard.IButtonRequestObject;

namespace TORLANOR.ThermaDataStudio.Win32
{
    /// <summary>
    /// A legacy add-in as the Controller sees extensions: the add-in object and the host it was
    /// initialised with. The platform layer reaches the add-in through it.
    /// </summary>
    public class LegacyAddIn : IStudioExtension
    {
        public LegacyAddIn(object addIn, Controller.LegacyAddInHost host, Guid id)
        {
            AddIn = addIn;
            Host = host;
            Id = id;
        }

        public object AddIn { get; }

        public Controller.LegacyAddInHost Host { get; }

        /// <summary>
        /// The add-in's own search entries (IProvideSearchHints) as hints of this extension, each with
        /// an id made from this add-in's id and the entry's first line, so it stays the same at every start.
        /// </summary>
        public IEnumerable<SearchToPlaceHint> Hints => NativeHints.Select(h => new SearchToPlaceHint
        {
            ExtensionID = Id,
            UniqueSearchID = HintId(h),
            DisplayLine1 = h.DisplayLine1,
            DisplayLine2 = h.DisplayLine2,
            StringsToMatch = h.StringsToMatch,
        });

        private IEnumerable<Help.INativeSearchPlaceToHint> NativeHints => (AddIn as Help.IProvideSearchHints)?.Hints ?? new List<Help.INativeSearchPlaceToHint>();

        private Guid HintId(Help.INativeSearchPlaceToHint hint) => GuidOf(Id + hint.DisplayLine1);

        public string Name => AddIn.GetType().Assembly.GetName().Name;

        public Version Version => AddIn.GetType().Assembly.GetName().Version;

        public Guid Id { get; }

        public Task InitialiseExtensionAsync(IStudioExtensionHost host)
        {
            return Task.FromResult(0);
        }

        /// <summary>Runs the action of the add-in's entry that the chosen hint was made from.</summary>
        public Task ExecuteSearchHintAsync(Guid hintID)
        {
            NativeHints.FirstOrDefault(h => HintId(h) == hintID)?.Execute();
            return Task.FromResult(0);
        }

        public Assembly GetAssemblyOfUnderlyingType()
        {
            return AddIn.GetType().Assembly;
        }

        public int GetHelpWeighting(BuildType audience)
        {
            return AddIn is Help.IProvideHelp help ? help.GetHelpWeighting(ToAudience(audience)) : 0;
        }

        public byte[] GetHelpFile(BuildType audience)
        {
            return AddIn is Help.IProvideHelp help ? help.GetHelpPDF(ToAudience(audience)) : null;
        }

        public string GetFAQContent(BuildType audience)
        {
            return AddIn is Help.IProvideHelp help ? help.GetFAQHtmlSnippet(ToAudience(audience)) : string.Empty;
        }

        private static Help.TargetAudience ToAudience(BuildType audience)
        {
            return audience == BuildType.OEM ? Help.TargetAudience.OEM : Help.TargetAudience.User;
        }

        /// <summary>The button ID the legacy add-ins take as OK pressed on the Options dialog.</summary>
        public static readonly Guid OptionsOkButtonID = new Guid("{5D708FE1-9C3D-43c5-A623-963D644A02DD}");

        public void OptionsOkPressed()
        {
            Host.RaiseButtonStateChange(OptionsOkButtonID, true, Guid.Empty, Guid.Empty);
            (AddIn as MSDataSource.AddInViews.IMSDataSource)?.ButtonStateChangeOccured(OptionsOkButtonID, true);
        }

        /// <summary>
        /// The assembly's GUID attribute identifies an add-in; without one, its name does.
        /// </summary>
        public static Guid IdOf(Type type)
        {
            var guid = type.Assembly.GetCustomAttribute<GuidAttribute>();
            if (guid != null)
                return new Guid(guid.Value);
            return GuidOf(type.FullName);
        }

        private static Guid GuidOf(string name)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                return new Guid(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(name)));
            }
        }
    }

    /// <summary>
    /// A legacy add-in's button on the main window; a click reaches the add-in through its host.
    /// </summary>
    public class LegacyRibbonButton : RibbonButton
    {
        private readonly Guid id;

        public LegacyRibbonButton(Guid id, string text, MemoryStream icon, bool isChecked, bool visible, bool enabled, bool showString, string category, string toolTip, LegacyAddIn owner)
        {
            this.id = id;
            Owner = owner;
            Name = text;
            Image = icon?.ToArray();
            CheckedState = isChecked;
            Visible = visible;
            Enabled = enabled;
            ShowString = showString;
            ShowIcon = icon != null;
            Category = category;
            ToolTipName = toolTip;
        }

        public static LegacyRibbonButton From(DSButton b, LegacyAddIn owner)
        {
            var button = new LegacyRibbonButton(b.Guid, b.Text, b.Icon, b.IsChecked, b.Visible, b.Enabled, b.ShowString, b.Category, b.ToolTipHeaderText ?? b.ToolTipBodyText, owner);
            button.Follow(b, () => button.Update(b.Text, b.IsChecked, b.Visible, b.Enabled));
            return button;
        }

        public static LegacyRibbonButton From(DVButton b, LegacyAddIn owner)
        {
            var button = new LegacyRibbonButton(b.Guid, b.Text, b.Icon, b.IsChecked, b.Visible, b.Enabled, b.ShowString, b.Category, b.ToolTipHeaderText ?? b.ToolTipBodyText, owner);
            button.Follow(b, () => button.Update(b.Text, b.IsChecked, b.Visible, b.Enabled));
            return button;
        }

        public static LegacyRibbonButton From(AddInViews.IButtonRequestObject b, LegacyAddIn owner)
        {
            var button = new LegacyRibbonButton(b.Guid, b.Text, b.Icon, b.IsChecked, b.Visible, b.Enabled, b.ShowString, b.Category, b.ToolTipHeaderText, owner);
            button.Follow(b, () => button.Update(b.Text, b.IsChecked, b.Visible, b.Enabled));
            return button;
        }

        /// <summary>
        /// An add-in changes its button through the button's own _PropertyChanged event (of one of the
        /// studio's button views); the main window follows this button's PropertyChanged.
        /// </summary>
        private void Follow(object addInButton, Action update)
        {
            if (addInButton is DVButton viewerButton)
                viewerButton._PropertyChanged += (s, e) => update();
            else if (addInButton is AddInViews.Standard.IButtonRequestObject standardButton)
                standardButton._PropertyChanged += (s, e) => update();
            else if (addInButton is AddInViews.IButtonRequestObject button)
                button._PropertyChanged += (s, e) => update();
            else if (addInButton is MSDataSource.AddInViews.Standard.ButtonRequestObject dataSourceButton)
                dataSourceButton._PropertyChanged += (s, e) => update();
        }

        private void Update(string text, bool isChecked, bool visible, bool enabled)
        {
            Name = text;
            CheckedState = isChecked;
            Visible = visible;
            Enabled = enabled;
        }

        public override Guid Id => id;

        public LegacyAddIn Owner { get; }

        /// <summary>
        /// Legacy add-ins take a press as the new state true (a push button puts itself back unchecked);
        /// a press on a button they show checked is false.
        /// </summary>
        public override void OnOnClick(ButtonClickEventArgs args)
        {
            base.OnOnClick(args);
            var newState = !CheckedState;
            Owner.Host.RaiseButtonStateChange(args.Value, newState, args.DocumentGuid, args.ControlGuid);
            if (Owner.AddIn is MSDataSource.AddInViews.IMSDataSource dataSource)
            {
                dataSource.ButtonStateChangeOccured(args.Value, newState);
            }
        }
    }
}
