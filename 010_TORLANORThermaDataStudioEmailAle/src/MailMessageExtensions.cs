using System;
using System.IO;
using System.Net.Mail;

namespace TORLANOR.ThermaDataStudio.EmailAlerts
{
    internal static class MailMessageExtensions
    {
        /// <summary>
        /// The message as RFC 2822 text (an .eml file): written by SmtpClient to a pickup folder
        /// and read back.
        /// </summary>
        public static string ToEml(this MailMessage message)
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            try
            {
                using (var client = new SmtpClient { DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory, PickupDirectoryLocation = folder })
                {
                    client.Send(message);
                }
                return File.ReadAllText(Directory.GetFiles(folder)[0]);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
