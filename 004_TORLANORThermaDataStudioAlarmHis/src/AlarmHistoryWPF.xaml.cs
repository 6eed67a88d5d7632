/*
 * Shows one document's alarm list in a WPF grid and passes row removal back to its owner. The
 * grid's DataContext is the collection supplied, so its rows follow that collection. Each Clear
 * button's DataContext is its row, which ClearRow_OnClick hands to the callback. In the add-in,
 * that callback removes the entry from the same collection, so the row disappears.
 */
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Windows;
using System;

namespace TORLANOR.ThermaDataStudio.AlarmHistory
{
    /// <summary>
    /// Interaction logic for AlarmHistoryWPF.xaml
    /// </summary>
    public partial class AlarmHistoryWPF : UserControl
    {
        public Guid DocumentId { get;}

        private readonly Action<DocumentAlarmStorage> removeRowCallBack;

        public AlarmHistoryWPF(Guid documentID, ObservableCollection<DocumentAlarmStorage> documentAlarms, Action<DocumentAlarmStorage> removeRowCallBack)
        {
            DocumentId = documentID;
            InitializeComponent();
            ErrorGrid.DataContext = documentAlarms;
            this.removeRowCallBack = removeRowCallBack;
        }

        private void ClearRow_OnClick(object sender, RoutedEventArgs e)
        {
            if (sender is Button button)
            {
                removeRowCallBack.Invoke(button.DataContext as DocumentAlarmStorage);
            }
        }
    }
}
