// Stands in for DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit (DevExpress WinForms, not served): the members the program calls, on real WinForms controls.

using System.Windows.Forms;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemSpinEdit : RepositoryItem
    {
        private readonly NumericUpDown owner;

        public RepositoryItemSpinEdit(NumericUpDown owner)
        {
            this.owner = owner;
        }

        public decimal MaxValue
        {
            get { return owner.Maximum; }
            set { owner.Maximum = value; }
        }

        public decimal MinValue
        {
            get { return owner.Minimum; }
            set { owner.Minimum = value; }
        }

        public bool IsFloatValue
        {
            get { return owner.DecimalPlaces > 0; }
            set { owner.DecimalPlaces = value ? 2 : 0; }
        }

        /// <summary>
        /// Stored but never used, so no beep sounds; DevExpress beeps when the user tries to enter
        /// an invalid value.
        /// </summary>
        public bool BeepOnError { get; set; }

        public decimal Increment
        {
            get { return owner.Increment; }
            set { owner.Increment = value; }
        }
    }
}
