using System.Collections.Generic;
using System.Threading.Tasks;

namespace TORLANOR.ThermaDataStudio.SMSandEMAIL.Standard
{
    /// <summary>
    /// Sends text messages; the task gives whether it was sent.
    /// </summary>
    public interface ISupportSendingSMS
    {
        Task<bool> SendSMS(IEnumerable<string> to, string message);
    }
}
