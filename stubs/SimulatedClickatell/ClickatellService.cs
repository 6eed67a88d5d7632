// Stands in for the Clickatell SMS gateway: legacy HTTP interface (GET {base}/http/sendmsg?user=&api_id=&password=&to=&text=[&from=],
// answered "ID: <id>") and platform interface (POST /messages with an XML SendMessageRequest and an Authorization
// key, answered 202 with <Accepted>true</Accepted>). Every accepted message is kept in Messages.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;

namespace SimulatedClickatell
{
    /// <summary>
    /// Answers SMS send requests on a local HttpListener, one request at a time on a background
    /// thread, and queues each accepted message in Messages before raising Received.
    /// </summary>
    public class ClickatellService : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        public ClickatellService(int port)
        {
            Port = port;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public int Port { get; }

        public string BaseUrl => "http://127.0.0.1:" + Port;

        public BlockingCollection<SmsMessage> Messages { get; } = new BlockingCollection<SmsMessage>();

        public event Action<SmsMessage> Received;

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "Simulated Clickatell" }.Start();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (System.IO.IOException)
                {
                    return;
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            string reply;
            int status = 200;
            if (path.EndsWith("/http/sendmsg", StringComparison.OrdinalIgnoreCase))
            {
                var query = HttpUtility.ParseQueryString(context.Request.Url.Query);
                // Only an empty to or user is refused here; any password and api_id are accepted,
                // unlike the real gateway, which checks the credentials.
                if (string.IsNullOrEmpty(query["to"]) || string.IsNullOrEmpty(query["user"]))
                {
                    reply = "ERR: 001, Authentication failed";
                }
                else
                {
                    Accept(new SmsMessage { To = query["to"], Text = query["text"], From = query["from"], User = query["user"], Password = query["password"], ApiId = query["api_id"] });
                    reply = "ID: " + Guid.NewGuid().ToString("N");
                }
            }
            else if (path.Equals("/messages", StringComparison.OrdinalIgnoreCase) && context.Request.HttpMethod == "POST")
            {
                string body = new StreamReader(context.Request.InputStream, Encoding.ASCII).ReadToEnd();
                string to = Element(body, "To");
                // Any non-empty Authorization header passes, unlike the real platform, which
                // checks the key.
                if (string.IsNullOrEmpty(context.Request.Headers["Authorization"]) || string.IsNullOrEmpty(to))
                {
                    status = 401;
                    reply = "<SendMessageResponse><Error>Authentication failed</Error></SendMessageResponse>";
                }
                else
                {
                    Accept(new SmsMessage { To = to, Text = Element(body, "Content"), From = Element(body, "From"), ApiKey = context.Request.Headers["Authorization"] });
                    status = 202;
                    reply = "<SendMessageResponse><Message><ApiMessageId>" + Guid.NewGuid().ToString("N") + "</ApiMessageId><Accepted>true</Accepted><To>" + WebUtility.HtmlEncode(to) + "</To></Message></SendMessageResponse>";
                }
            }
            else
            {
                status = 404;
                reply = "Not found";
            }
            byte[] data = Encoding.UTF8.GetBytes(reply);
            context.Response.StatusCode = status;
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
            context.Response.Close();
        }

        private void Accept(SmsMessage message)
        {
            Messages.Add(message);
            Received?.Invoke(message);
        }

        private static string Element(string xml, string name)
        {
            Match match = Regex.Match(xml, "<" + name + ">(.*?)</" + name + ">", RegexOptions.Singleline);
            return match.Success ? WebUtility.HtmlDecode(match.Groups[1].Value) : null;
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
