// Stands in for DevExpress.Skins.Skin (DevExpress WinForms, not served): a skin's elements by name.

using System.Collections.Generic;

namespace DevExpress.Skins
{
    public class Skin
    {
        private readonly Dictionary<string, SkinElement> elements = new Dictionary<string, SkinElement>();

        public SkinElement this[string elementName]
        {
            get
            {
                if (!elements.TryGetValue(elementName, out SkinElement element))
                {
                    elements[elementName] = element = new SkinElement();
                }

                return element;
            }
        }
    }
}
