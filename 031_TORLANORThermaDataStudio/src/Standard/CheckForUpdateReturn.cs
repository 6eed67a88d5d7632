/*
 * Plain field bag for an update check's outcome: a flag, URLs, version, description and name.
 */
using System;

namespace TORLANOR.ThermaDataStudio.Standard
{
    public class CheckForUpdateReturn
    {
        public bool Result;
        public string url;
        public string RedirectUrl;
        public Version newVersion;
        public string description;
        public string Name;
    }
}
