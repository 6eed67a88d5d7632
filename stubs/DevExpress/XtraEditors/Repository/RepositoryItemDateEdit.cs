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

        public DateTime MinValue
        {
            get { return owner.MinDate; }
            // DevExpress takes any date; the WinForms picker only its own range.
            set { owner.MinDate = value < DateTimePicker.MinimumDateTime ? DateTimePicker.MinimumDateTime : value; }
        }

        public DateTime MaxValue
        {
            get { return owner.MaxDate; }
            set { owner.MaxDate = value > DateTimePicker.MaximumDateTime ? DateTimePicker.MaximumDateTime : value; }
        }
    }
}
