// Stands in for the Microsoft.Graph entities the mail code fills: Message, Recipient, EmailAddress,
// ItemBody, User, AssignedLicense (one file: plain property bags).
using System.Collections.Generic;

namespace Microsoft.Graph
{
    public class Message
    {
        public IEnumerable<Recipient> ToRecipients { get; set; }
        public string Subject { get; set; }
        public ItemBody Body { get; set; }
    }

    public class Recipient
    {
        public EmailAddress EmailAddress { get; set; }
    }

    public class EmailAddress
    {
        public string Address { get; set; }
        public string Name { get; set; }
    }

    public class ItemBody
    {
        public string Content { get; set; }
    }

    public class User
    {
        public string DisplayName { get; set; }
        public string Mail { get; set; }
    }

    public class AssignedLicense
    {
    }
}
