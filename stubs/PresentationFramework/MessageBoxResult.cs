// Stands in for System.Windows.MessageBoxResult (WPF) under mono.
namespace System.Windows
{
    public enum MessageBoxResult
    {
        None = 0,
        OK = 1
    }
}
