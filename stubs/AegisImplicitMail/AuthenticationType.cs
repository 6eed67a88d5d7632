// Stands in for AegisImplicitMail.AuthenticationType: how the user name and password are sent.
namespace AegisImplicitMail
{
    public enum AuthenticationType
    {
        Base64,
        PlainText,
        UseDefualtCridentials
    }
}
