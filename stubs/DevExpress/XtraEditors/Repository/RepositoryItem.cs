// Stands in for DevExpress.XtraEditors.Repository.RepositoryItem (DevExpress WinForms, not served): the members the program calls, on real WinForms controls.

using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>
    /// The settings of an editor, reached through its Properties.
    /// </summary>
    public class RepositoryItem : ISupportInitialize
    {
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();

        public FormatInfo DisplayFormat { get; } = new FormatInfo();

        public FormatInfo EditFormat { get; } = new FormatInfo();

        public MaskSettings MaskSettings { get; } = new MaskSettings();

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
