namespace CDAnetMessage
{
    /// <summary>
    /// D5.2D007 - V.02
    /// D5.2D008 - V.04
    /// </summary>
    public enum MailboxIndicator
    {
        /// <summary>
        /// Y means replies are waiting, which a request for outstanding transactions can fetch.
        /// </summary>
        OutstandingTransactionsWaitingInMailbox = 'Y',
        MailboxEmpty = 'N'
    }
}
