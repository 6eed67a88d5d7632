using System.Collections.Generic;
using System.Threading.Tasks;

namespace TORLANOR.ThermaDataStudio.SMSandEMAIL
{
    /// <summary>
    /// Sends e-mail with a subject of its own.
    /// </summary>
    public interface ISupportSendingEmail2
    {
        Task<bool> SendEmail(IEnumerable<string> to, string subject, string message);
    }
}
