// Stands in for DevExpress.XtraBars.Ribbon.RecentPinItem (DevExpress WinForms, not served): a pinnable backstage entry.
namespace DevExpress.XtraBars.Ribbon
{
    public class RecentPinItem : RecentItemBase
    {
        private bool pinButtonChecked;

        public string Description { get; set; }

        public bool ShowDescription { get; set; }

        public RecentPinButtonVisibility PinButtonVisibility { get; set; }

        /// <summary>A change raises PinButtonCheckedChanged.</summary>
        public bool PinButtonChecked
        {
            get => pinButtonChecked;
            set
            {
                if (pinButtonChecked == value)
                    return;
                pinButtonChecked = value;
                PinButtonCheckedChanged?.Invoke(this, new RecentItemEventArgs(this));
            }
        }

        public event RecentItemEventHandler PinButtonCheckedChanged;
    }
}
