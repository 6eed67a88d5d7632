// Stands in for DevExpress.Skins.FormSkins (DevExpress WinForms, not served): the form skin of a look-and-feel, by skin name.

using System.Collections.Generic;
using DevExpress.LookAndFeel;

namespace DevExpress.Skins
{
    public static class FormSkins
    {
        public const string SkinFormCaption = "FormCaption";

        private static readonly Dictionary<string, Skin> skins = new Dictionary<string, Skin>();

        public static Skin GetSkin(UserLookAndFeel lookAndFeel)
        {
            string name = lookAndFeel?.SkinName ?? string.Empty;
            lock (skins)
            {
                if (!skins.TryGetValue(name, out Skin skin))
                {
                    skins[name] = skin = new Skin();
                }

                return skin;
            }
        }
    }
}
