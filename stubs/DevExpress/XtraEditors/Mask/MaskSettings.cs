// Stands in for DevExpress.XtraEditors.Mask.MaskSettings (DevExpress WinForms, not served): the members the program calls, on real WinForms controls.

using System.Collections.Generic;

namespace DevExpress.XtraEditors.Mask
{
    public class MaskSettings
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public string MaskExpression
        {
            get
            {
                object value;
                return values.TryGetValue("MaskExpression", out value) ? value as string : null;
            }
            set { values["MaskExpression"] = value; }
        }

        public void Set(string name, object value)
        {
            values[name] = value;
        }
    }
}
