/*
 * Declares the members shared by add-ins: ribbon buttons, options pages, name and version, and the
 * assembly of the underlying type. It also covers the help weighting and FAQ HTML supplied for a
 * given audience, and it is disposable.
 */
using System;
using System.Collections.Generic;
using TORLANOR.ThermaDataStudio.AddInViews.Standard;
using TORLANOR.ThermaDataStudio.CommonInterfaces.Standard;
using TORLANOR.ThermaDataStudio.Extension;
using TORLANOR.ThermaDataStudio.Extension.Gui;

namespace TORLANOR.ThermaDataStudio.Standard.Interfaces
{
    public interface IAddInCommon : IDisposable
    {
        IList<RibbonButton> Buttons { get; }
        string Name { get; }
        IList<IOptionsPage> OptionsPages { get; }
        Version Version { get; }
        void ButtonStateChangeOccured(Guid optionsOKButton1, bool v, Guid optionsOKButton2, Guid empty);
        System.Reflection.Assembly GetAssemblyOfUnderlyingType();
        int GetHelpWeighting(TORLANOR.ThermaDataStudio.Extension.Utils.BuildType audience);
        bool DoesUnderlyingSupportIProvideHelp { get; }
        string GetFAQHtmlSnippet(Help.Standard.TargetAudience audience);
    }


}
