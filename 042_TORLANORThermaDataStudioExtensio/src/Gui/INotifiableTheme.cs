/*
 * Theme values, several of them aliases of Unknown, Light or Dark, and an interface that reports
 * the current theme with change notification.
 */
using System.ComponentModel;

namespace TORLANOR.ThermaDataStudio.Extension.Gui
{
	public enum Theme
    {
        Unknown,
        Light,
        Dark,
        None = Unknown,
        Document = Light,
        CurrentTheme = Light,
        Black = Dark,
        ClassicTheme = Dark,
        RemoteControl = Dark,
    }

    public interface INotifiableTheme : INotifyPropertyChanged
	{
		Theme CurrentTheme { get; }
	}
}
