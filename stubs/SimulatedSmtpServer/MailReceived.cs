// One e-mail as the SMTP server received it.
using System.Collections.Generic;

namespace SimulatedSmtpServer
{
    /// <summary>
    /// One received message: authenticated user, envelope sender, recipients and the body text.
    /// </summary>
    public class MailReceived
    {
        public string User { get; set; }
        public string From { get; set; }
        public List<string> To { get; } = new List<string>();
        public string Data { get; set; }

        public override string ToString() => "Mail from " + From + " to " + string.Join(", ", To) + " (" + (Data ?? string.Empty).Length + " bytes)";
    }
}
