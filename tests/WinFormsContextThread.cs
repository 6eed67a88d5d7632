using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

namespace TORLANOR.ThermaDataStudio.Tests
{
    /// <summary>
    /// Under mono every thread's WinForms synchronization context posts through one control, made on the
    /// thread that first makes a control. The program makes it on its UI thread, which keeps running messages;
    /// xunit moves the tests between threads, so the tests make it here, on a thread that keeps running them,
    /// or a worker's completion or an add-in's await posted after the test moved on would never run.
    /// </summary>
    internal static class WinFormsContextThread
    {
        [ModuleInitializer]
        internal static void Start()
        {
            using (var made = new ManualResetEventSlim())
            {
                new Thread(() =>
                {
                    new Control().CreateControl();
                    SynchronizationContext.Current.Post(_ => made.Set(), null);
                    Application.Run();
                }) { IsBackground = true, Name = "WinForms context" }.Start();
                made.Wait();
            }
        }
    }
}
