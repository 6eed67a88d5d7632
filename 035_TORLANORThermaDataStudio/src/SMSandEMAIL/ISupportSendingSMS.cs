using System.Collections.Generic;
using System.Threading.Tasks;

namespace TORLANOR.ThermaDataStudio.SMSandEMAIL
{
    /// <summary>
    /// An add-in that can send text messages for the host; the task gives whether it was sent.
    /// </summary>
    public interface ISupportSendingSMS
    {
        Task<bool> SendSMS(IEnumerable<string> to, string message);
    }
}
