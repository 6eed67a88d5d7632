/*
 * Reads an optional auto-archive start date from a JSON settings file under the current user's
 * roaming application-data folder. The public method only forwards to the private reader. That
 * reader returns null when the file is absent, unreadable or malformed, when the setting is
 * missing, or when its text does not parse as a date. Failures are written to Trace and never
 * thrown to the caller.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.Json;

namespace TORLANOR.ThermaDataWiFi.AutoArchiving.Common.Helpers
{
    public static class AutoArchivingHelper
    {
        
        private static DateTimeOffset? GetDateFromConfig()
        {
            var pathToFile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) +
                          @"\TORLANOR Ltd\ThermaData Studio\config\application.json";
            if (File.Exists(pathToFile))
            {
                try
                {
                    var converter = File.ReadAllText(pathToFile);
                    using (var json = JsonDocument.Parse(converter))
                    {
                        var root = json.RootElement;
                        // GetProperty throws if the root has no "Application" member. The catch
                        // below turns that into a null result.
                        var app = root.GetProperty("Application");

                        if (app.TryGetProperty("AutoArchiveStart", out var d))
                        {
                            var date = d.ToString();
                            DateTimeOffset dt;
                            // TryParse uses the current culture, so the date formats it accepts
                            // depend on the machine's regional settings.
                            if (DateTimeOffset.TryParse(date, out dt))
                            {
                                return dt;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Trace.WriteLine(e.ToString());
                }
            }

            return null;
        }

        public static DateTimeOffset? GetStartDate()
        {
            return GetDateFromConfig();
        }


    }
}
