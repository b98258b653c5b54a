using System.Collections.Generic;
using SecureSendLibrary;

namespace EvtaTro
{
    /// <summary>
    /// The recent recipients of one provider-office pair.
    /// </summary>
    public class RecentRecipientDetails
    {
        public string ProviderId { get; set; }
        public string OfficeId { get; set; }
        public List<Provider> RecentRecipients { get; set; }
    }
}
