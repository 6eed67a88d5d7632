using System.Reflection;
using System.Threading;
using System.Windows.Forms;

[assembly: TORLANOR.ThermaDataStudio.Tests.OwnWinFormsContext]

namespace TORLANOR.ThermaDataStudio.Tests
{
    /// <summary>
    /// Under mono every thread's WinForms synchronization context posts through one control, made on the
    /// thread that first made a control. The program makes it on its UI thread, which keeps running messages;
    /// xunit moves the tests between threads, so before each test that control is made anew on the test's
    /// thread, or a worker's completion or an add-in's await would be posted to a thread that no longer runs
    /// messages.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Assembly)]
    public sealed class OwnWinFormsContext : Xunit.Sdk.BeforeAfterTestAttribute
    {
        public override void Before(MethodInfo methodUnderTest)
        {
            var field = typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.NonPublic | BindingFlags.Static);
            var context = SynchronizationContext.Current;
            if (field == null || field.GetValue(null) is Control current && !current.InvokeRequired)
                return;
            var control = new Control();
            control.CreateControl();
            field.SetValue(null, control);
            SynchronizationContext.SetSynchronizationContext(context);
        }
    }
}
