// Stands in for AegisImplicitMail.MimeMailMessage: a System.Net.Mail message MimeMailer sends.
namespace AegisImplicitMail
{
    public class MimeMailMessage : System.Net.Mail.MailMessage
    {
    }
}
