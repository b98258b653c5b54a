namespace CDAnetMessage
{
    /// <summary>
    /// Values are not in numeric order, so code must compare against members rather than rely on
    /// ordering or ranges.
    /// </summary>
    public enum ResponseStatus : int
    {
        /// <summary>
        /// This response is sent by the Insurance Company to acknowledge that the claim has been received and accepted.
        /// </summary>
        Accepted = 65,

        PatientIsEligible = 69,
        Rejected = 82,
        /// <summary>
        /// Two of the received statuses say no electronic response will follow, while the other two
        /// allow one, so these pairs must not be treated alike.
        /// </summary>
        ReceivedByCarrier_HeldForFurtherProcessing_NoResponseWillSentBackElectronically = 72,
        ReceivedByNetwork_BatchForwarding_NoResponseWillSentBackElectronically = 66,
        ReceivedByCarrier_HeldForFurtherProcessing_ResponseMayBeSentBackElectronically = 67,
        ReceivedByNetwork_BatchForwarding_ResponseMayBeSentBackElectronically = 78,
        ManualClaimFormShouldBeSubmitted = 77,

        /// <summary>
        /// This response is used to indicate that there will be no responses willsubsequently be sent to the provider.
        /// </summary>
        NoMoreOutstandingResponsesToFollow = 88
    }
}
