/*
 * Exposes two fixed GUIDs, building a new Guid from its constant string on each read.
 */
using System;

namespace TORLANOR.ThermaDataStudio
{
    public static class SpecialGuids
    {
        public static Guid LogAdditionalInformation => new Guid("{936E45CA-4429-45d2-8F00-3A1872FC6AEE}");


        public static Guid LogRangesAdditionalInformation => new Guid("{328E897C-4F38-4F9C-8F30-F497BF8C7F56}");

    }
}
