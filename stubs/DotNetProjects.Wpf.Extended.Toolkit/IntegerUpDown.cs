// Stand-in for Xceed.Wpf.Toolkit.IntegerUpDown (not served): 010's e-mail server page binds a nullable port to
// Value, so a text box whose text is that whole number.
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit
{
    public class IntegerUpDown : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(int?), typeof(IntegerUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((IntegerUpDown)d).Text = e.NewValue?.ToString() ?? string.Empty));

        public IntegerUpDown()
        {
            TextChanged += (s, e) => Value = int.TryParse(Text, out int value) ? value : (int?)null;
        }

        public int? Value
        {
            get => (int?)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public int? Minimum { get; set; }

        public int? Maximum { get; set; }
    }
}
