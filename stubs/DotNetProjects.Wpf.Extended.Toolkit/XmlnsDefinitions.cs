// Stand-in for the Xceed toolkit's XAML namespace (http://schemas.xceed.com/wpf/xaml/toolkit), used by 017's colour picker.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]
