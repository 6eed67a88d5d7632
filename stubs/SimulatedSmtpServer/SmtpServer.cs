// A small SMTP server: one session per connection, no TLS; AUTH PLAIN and LOGIN accept any password and
// record the user. Every message accepted by DATA is kept in Messages.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SimulatedSmtpServer
{
    /// <summary>
    /// Start opens the loopback listener and a background accept thread, and each connection then
    /// gets its own background thread, so Received handlers run on that session's thread, possibly
    /// several at once, right after the message is added to Messages. Dispose stops the listener,
    /// which ends the accept loop but leaves open sessions running.
    /// </summary>
    public class SmtpServer : IDisposable
    {
        private readonly TcpListener listener;

        public SmtpServer(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public BlockingCollection<MailReceived> Messages { get; } = new BlockingCollection<MailReceived>();

        public event Action<MailReceived> Received;

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "Simulated SMTP" }.Start();
        }

        private void Serve()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                new Thread(() => Session(client)) { IsBackground = true }.Start();
            }
        }

        private void Session(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                var mail = new MailReceived();
                string user = null;
                writer.WriteLine("220 localhost simulated SMTP ready");
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string command = line.Length >= 4 ? line.Substring(0, 4).ToUpperInvariant() : line.ToUpperInvariant();
                    switch (command)
                    {
                        case "EHLO":
                            writer.WriteLine("250-localhost");
                            writer.WriteLine("250-AUTH PLAIN LOGIN");
                            writer.WriteLine("250 8BITMIME");
                            break;
                        case "HELO":
                            writer.WriteLine("250 localhost");
                            break;
                        case "AUTH":
                            string[] parts = line.Split(' ');
                            if (parts.Length > 1 && parts[1].ToUpperInvariant() == "PLAIN")
                            {
                                string plain = parts.Length > 2 ? parts[2] : Ask(reader, writer, "334 ");
                                user = Encoding.UTF8.GetString(Convert.FromBase64String(plain)).Split('\0')[1];
                            }
                            else
                            {
                                user = Encoding.UTF8.GetString(Convert.FromBase64String(parts.Length > 2 ? parts[2] : Ask(reader, writer, "334 VXNlcm5hbWU6")));
                                Ask(reader, writer, "334 UGFzc3dvcmQ6");
                            }
                            writer.WriteLine("235 2.7.0 Authentication successful");
                            break;
                        case "MAIL":
                            mail = new MailReceived { User = user, From = Address(line) };
                            writer.WriteLine("250 OK");
                            break;
                        case "RCPT":
                            mail.To.Add(Address(line));
                            writer.WriteLine("250 OK");
                            break;
                        case "DATA":
                            writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                            var data = new StringBuilder();
                            while ((line = reader.ReadLine()) != null && line != ".")
                            {
                                data.AppendLine(line.StartsWith("..") ? line.Substring(1) : line);
                            }
                            mail.Data = data.ToString();
                            Messages.Add(mail);
                            Received?.Invoke(mail);
                            writer.WriteLine("250 OK queued");
                            break;
                        case "QUIT":
                            writer.WriteLine("221 Bye");
                            return;
                        // Any other command, RSET included, gets 250 OK and changes nothing here,
                        // whereas an SMTP server following the standard clears the transaction on
                        // RSET and rejects unknown commands with a 5xx reply.
                        default:
                            writer.WriteLine("250 OK");
                            break;
                    }
                }
            }
        }

        private static string Ask(StreamReader reader, StreamWriter writer, string prompt)
        {
            writer.WriteLine(prompt);
            return reader.ReadLine();
        }

        private static string Address(string line)
        {
            int start = line.IndexOf('<');
            int end = line.IndexOf('>');
            return start >= 0 && end > start ? line.Substring(start + 1, end - start - 1) : line.Substring(line.IndexOf(':') + 1).Trim();
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
