namespace EvtaTro
{
    /// <summary>
    /// The non-member reply link of one provider-office pair.
    /// </summary>
    public class ReplyLinkDetail
    {
        public string ProviderId { get; set; }
        public string OfficeId { get; set; }
        public string ReplyLink { get; set; }
    }
}
