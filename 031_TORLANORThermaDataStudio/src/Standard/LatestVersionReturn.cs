/*
 * Holds the outcome of a version check: the latest application version with its webpage and
 * description, plus per-extension versions.
 */
using System;
using System.Collections.Generic;

namespace TORLANOR.ThermaDataStudio.Standard
{
    public struct ExtensionAvailable
    {
        public Guid extensionID;
        public string Version;
    }

    public class LatestVersionReturn
    {
        public string LatestVersion;
        public Uri UpdateWebpage;
        public string Description;
        public List<ExtensionAvailable> Extensions = new List<ExtensionAvailable>();
    }

}
