/*
 * Edits the list of recipient numbers. The collection is filled from the TextNos setting, changed
 * with the Add and Remove buttons, and written back by SaveChanges as a new collection. The list
 * box shows each entry's View, while the value saved is its Number.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;

namespace ClickatellSMS
{
    /// <summary>
    /// Options page: the numbers alarms are sent to, each shown in its country's format.
    /// </summary>
    public class SMSOptions : UserControl
    {
        private readonly ObservableCollection<OptionsPhoneNumbers> numbers = new ObservableCollection<OptionsPhoneNumbers>();

        public SMSOptions(IAlertViewerHost host)
        {
            foreach (string number in Properties.Settings.Default.TextNos)
            {
                numbers.Add(new OptionsPhoneNumbers(number));
            }

            var list = new ListBox { ItemsSource = numbers, DisplayMemberPath = nameof(OptionsPhoneNumbers.View), Height = 160 };
            var entry = new TextBox { Width = 200 };
            var add = new Button { Content = "Add", Margin = new Thickness(4, 0, 0, 0) };
            var remove = new Button { Content = "Remove", Margin = new Thickness(4, 0, 0, 0) };
            add.Click += (s, e) =>
            {
                if (!string.IsNullOrWhiteSpace(entry.Text))
                {
                    // Blank input is ignored and surrounding spaces are trimmed. Duplicates are
                    // accepted.
                    numbers.Add(new OptionsPhoneNumbers(entry.Text.Trim()));
                    entry.Text = string.Empty;
                }
            };
            // With nothing selected the argument is null, Remove finds no match, and the list
            // stays unchanged.
            remove.Click += (s, e) => numbers.Remove(list.SelectedItem as OptionsPhoneNumbers);

            var row = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 4, 0, 0) };
            row.Children.Add(entry);
            row.Children.Add(add);
            row.Children.Add(remove);
            var panel = new StackPanel { Margin = new Thickness(8) };
            panel.Children.Add(new TextBlock { Text = "Send alarm messages to these numbers (with country code):" });
            panel.Children.Add(list);
            panel.Children.Add(row);
            Content = panel;
        }

        public void SaveChanges()
        {
            // A new collection keeps the entries in list order and replaces the stored one rather
            // than changing it in place.
            var saved = new StringCollection();
            saved.AddRange(numbers.Select(n => n.Number).ToArray());
            Properties.Settings.Default.TextNos = saved;
        }
    }
}
