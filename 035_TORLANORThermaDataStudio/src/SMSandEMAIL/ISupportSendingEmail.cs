using System.Collections.Generic;
using System.Threading.Tasks;

namespace TORLANOR.ThermaDataStudio.SMSandEMAIL
{
    /// <summary>
    /// An add-in that can send e-mail for the host; the task gives whether it was sent.
    /// </summary>
    public interface ISupportSendingEmail
    {
        Task<bool> SendEmail(IEnumerable<string> to, string message);
    }
}
