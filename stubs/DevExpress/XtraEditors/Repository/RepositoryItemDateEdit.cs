// Stands in for DevExpress.XtraEditors.Repository.RepositoryItemDateEdit (DevExpress WinForms, not served): the members the program calls, on real WinForms controls.

using System;
using System.Windows.Forms;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemDateEdit : RepositoryItem
    {
        private readonly DateTimePicker owner;

        public RepositoryItemDateEdit(DateTimePicker owner)
        {
            this.owner = owner;
        }

        public RepositoryItem CalendarTimeProperties { get; } = new RepositoryItem();

        public string EditMask
        {
            get { return owner.CustomFormat; }
            set
            {
                owner.Format = DateTimePickerFormat.Custom;
                owner.CustomFormat = value;
            }
        }

        private DateTime minValue = DateTimePicker.MinimumDateTime;
        private DateTime maxValue = DateTimePicker.MaximumDateTime;

        // DevExpress keeps the editor's value within these; the WinForms picker would throw on a typed
        // date outside its own MinDate/MaxDate, so they are kept here and the value held in them.
        public DateTime MinValue
        {
            get { return minValue; }
            set { minValue = value; owner.Value = KeepInRange(owner.Value); }
        }

        public DateTime MaxValue
        {
            get { return maxValue; }
            set { maxValue = value; owner.Value = KeepInRange(owner.Value); }
        }

        internal DateTime KeepInRange(DateTime value)
        {
            return value < minValue ? minValue : value > maxValue ? maxValue : value;
        }
    }
}
