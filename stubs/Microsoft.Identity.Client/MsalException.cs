// Stands in for Microsoft.Identity.Client.MsalException and MsalUiRequiredException.
namespace Microsoft.Identity.Client
{
    public class MsalException : System.Exception
    {
        public MsalException(string errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }

        public string ErrorCode { get; }
    }

    public class MsalUiRequiredException : MsalException
    {
        public MsalUiRequiredException(string errorCode, string message) : base(errorCode, message)
        {
        }
    }
}
