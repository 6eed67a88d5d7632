/*
 * Assembly-level attribute that stores the array of file names passed to its constructor, exposed
 * through the settable FileNames property.
 */
using System;

namespace TORLANOR.ThermaDataStudio.Extension
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public class NeedsToIncludeAdditionalFilesWhenPackaging : Attribute
    {
        public NeedsToIncludeAdditionalFilesWhenPackaging(string[] filename)
        {
            this.FileNames = filename;
        }
        public string[] FileNames { get; set; }
    }
}
