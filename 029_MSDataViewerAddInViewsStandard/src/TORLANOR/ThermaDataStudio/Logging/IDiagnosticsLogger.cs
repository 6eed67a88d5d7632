using System.Runtime.CompilerServices;

namespace TORLANOR.ThermaDataStudio.Logging
{
    /// <summary>
    /// The host's diagnostics log; the second argument names the calling method.
    /// </summary>
    public interface IDiagnosticsLogger
    {
        void Error(string message, [CallerMemberName] string memberName = "");

        void Warn(string message, [CallerMemberName] string memberName = "");

        void Info(string message, [CallerMemberName] string memberName = "");

        void Trace(string message, [CallerMemberName] string memberName = "");
    }
}
