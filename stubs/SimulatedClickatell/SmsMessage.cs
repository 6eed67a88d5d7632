// One SMS as the simulated Clickatell service received it.
namespace SimulatedClickatell
{
    /// <summary>
    /// ToString omits the sender and the credential fields.
    /// </summary>
    public class SmsMessage
    {
        public string To { get; set; }
        public string Text { get; set; }
        public string From { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
        public string ApiId { get; set; }
        public string ApiKey { get; set; }

        public override string ToString() => "SMS to " + To + ": " + Text;
    }
}
