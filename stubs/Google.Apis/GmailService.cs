// Stands in for Google.Apis.Gmail.v1.GmailService: users.messages.send.
using Google.Apis.Requests;
using Google.Apis.Services;

namespace Google.Apis.Gmail.v1
{
    public class GmailService : BaseClientService
    {
        public static class Scope
        {
            public static readonly string GmailCompose = "https://www.googleapis.com/auth/gmail.compose";
            public static readonly string GmailSend = "https://www.googleapis.com/auth/gmail.send";
        }

        public GmailService(Initializer initializer) : base(initializer)
        {
            Users = new UsersResource();
        }

        public UsersResource Users { get; }

        public class UsersResource
        {
            public MessagesResource Messages { get; } = new MessagesResource();

            public class MessagesResource
            {
                /// <summary>
                /// The message and user id are ignored and the request returned only fails, unlike
                /// Gmail's, which sends the message when executed.
                /// </summary>
                public ClientServiceRequest<Data.Message> Send(Data.Message body, string userId)
                {
                    return new ClientServiceRequest<Data.Message>("gmail");
                }
            }
        }
    }
}

namespace Google.Apis.Gmail.v1.Data
{
    public class Message
    {
        public string Raw { get; set; }
    }
}
