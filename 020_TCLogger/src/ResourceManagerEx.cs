using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using TORLANOR.ThermaDataStudio.Help;

namespace TCLogger
{
    /// <summary>
    /// A resource manager that, for a non-technical audience, prefers a resource named with the
    /// suffix "_NonTechnical" over the plain one.
    /// </summary>
    internal class ResourceManagerEx : ResourceManager
    {
        private readonly ITellYouWhichTargetAudience audience;

        private ResourceManagerEx(ResourceManager original, ITellYouWhichTargetAudience audience)
            : base(original.BaseName, original.GetType().Assembly)
        {
            this.audience = audience;
        }

        public override string GetString(string name, CultureInfo culture)
        {
            if (audience.GetTargetAudience() == TargetAudience.NonTechnical)
            {
                var audienceString = base.GetString(name + "_NonTechnical", culture);
                if (audienceString != null)
                {
                    return audienceString;
                }
            }
            return base.GetString(name, culture);
        }

        /// <summary>
        /// Puts this manager in place of the one a generated resources class keeps in its static
        /// resourceMan field; a resources class without one is left as it is.
        /// </summary>
        internal static void ReplaceResourceManager(Type resourcesType, ITellYouWhichTargetAudience audience)
        {
            var field = resourcesType.GetField("resourceMan", BindingFlags.Static | BindingFlags.NonPublic);
            var original = field?.GetValue(null) as ResourceManager;
            if (original != null)
            {
                field.SetValue(null, new ResourceManagerEx(original, audience));
            }
        }
    }
}
