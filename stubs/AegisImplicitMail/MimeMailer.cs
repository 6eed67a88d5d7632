// Stands in for AegisImplicitMail.MimeMailer: sends a MimeMailMessage through MailKit's SmtpClient
// (Ssl = TLS from the first byte, Tls = STARTTLS, None = plain, Auto = as the port suggests), logs in
// when the server offers authentication, and reports the outcome through SendCompleted.
using System;
using System.ComponentModel;
using System.Net.Mail;
using MailKit.Security;
using MimeKit;

namespace AegisImplicitMail
{
    public class MimeMailer : IDisposable
    {
        public MimeMailer(string host, int port, string user, string password)
        {
            Host = host;
            Port = port;
            User = user;
            Password = password;
        }

        public string Host { get; set; }
        public int Port { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
        public SslMode SslType { get; set; }
        public AuthenticationType AuthenticationMode { get; set; }

        /// <summary>Milliseconds.</summary>
        public int Timeout { get; set; } = 100000;

        public event SendCompletedEventHandler SendCompleted;

        public void SendMail(MimeMailMessage message)
        {
            Exception error = null;
            try
            {
                using (var client = new MailKit.Net.Smtp.SmtpClient())
                {
                    client.Timeout = Timeout;
                    client.Connect(Host, Port, SslType == SslMode.Ssl ? SecureSocketOptions.SslOnConnect
                        : SslType == SslMode.Tls ? SecureSocketOptions.StartTls
                        : SslType == SslMode.Auto ? SecureSocketOptions.Auto : SecureSocketOptions.None);
                    if (AuthenticationMode != AuthenticationType.UseDefualtCridentials && client.Capabilities.HasFlag(MailKit.Net.Smtp.SmtpCapabilities.Authentication))
                    {
                        client.Authenticate(User, Password);
                    }
                    client.Send(MimeMessage.CreateFromMailMessage(message));
                    client.Disconnect(true);
                }
            }
            catch (Exception e)
            {
                error = e;
            }
            SendCompleted?.Invoke(this, new AsyncCompletedEventArgs(error, false, null));
        }

        public void Dispose()
        {
        }
    }
}
