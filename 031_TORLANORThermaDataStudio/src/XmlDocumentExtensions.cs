/*
 * Downloads XML from a URL with a request timeout and loads it into the given document, returning
 * false rather than throwing on failure.
 */
using System;
using System.IO;
using System.Net;
using System.Xml;

namespace TORLANOR.ThermaDataStudio
{
    public static class XmlDocumentExtensions
    {

        public static bool LoadWithTimeOut(this XmlDocument document, string updateURL, TimeSpan timeout)
        {
            try
            {
                var w = WebRequest.Create(updateURL);
                // Timeout takes milliseconds, so 30 seconds becomes 30000.
                w.Timeout = (int)timeout.TotalMilliseconds;
                using (var response = w.GetResponse())
                {
                    using (var responseStream = response.GetResponseStream())
                    {
                        if (responseStream != null)
                        {
                            // A null resolver stops the load from fetching external DTDs or
                            // entities.
                            document.XmlResolver = null;
                            document.Load(responseStream);
                            return true;
                        }
                    }
                }
                return false;
            }
            catch
            {
                // Any error, including a timeout, a network failure or an XML parse error, ends up
                // here as false.
                return false;
            }

        }

    }
}
