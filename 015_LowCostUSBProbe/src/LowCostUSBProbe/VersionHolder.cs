/*
 * Holds the application's display name, version string and company name as constants, plus a
 * settable static update address.
 */
using System;

namespace LowCostUSBProbe
{
    public class VersionHolder
    {
        public const string CompanyName = "Example Sensor Company";
        public const string Version = "1.7.2.0";
        public const string Name = "USB Probes";
        public static string UpdateURL;
    }

}
