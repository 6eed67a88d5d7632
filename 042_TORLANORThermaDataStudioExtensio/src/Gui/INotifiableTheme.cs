using System.ComponentModel;

namespace TORLANOR.ThermaDataStudio.Extension.Gui
{
	public enum Theme
    {
        Unknown,
        Light,
        Dark,
    }

    /// <summary>
    /// Raises PropertyChanged when CurrentTheme changes.
    /// </summary>
    public interface INotifiableTheme : INotifyPropertyChanged
	{
		Theme CurrentTheme { get; }
	}
}
