using System.Collections.Generic;
using System.Threading.Tasks;

namespace TORLANOR.ThermaDataStudio.SMSandEMAIL.Standard
{
    /// <summary>
    /// Sends e-mail with a subject of its own; the task gives whether it was sent.
    /// </summary>
    public interface ISupportSendingEmail2
    {
        Task<bool> SendEmail(IEnumerable<string> to, string subject, string message);
    }
}
