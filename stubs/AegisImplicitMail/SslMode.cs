// Stands in for AegisImplicitMail.SslMode: how the connection to the SMTP server is secured.
namespace AegisImplicitMail
{
    public enum SslMode
    {
        None,
        Ssl,
        Tls,
        Auto
    }
}
