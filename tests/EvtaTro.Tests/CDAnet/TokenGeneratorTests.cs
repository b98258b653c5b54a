/*
 * Checks the three tokens that TokenGenerator derives from a claim. They must differ from one
 * another and each be 64 lower-case hex characters. They must not change between a version 2 and a
 * version 4 claim, or when spacing and letter case are changed. All three must change when the
 * birthday moves by one day. Any other message type must be refused with ArgumentException.
 */
using System;
using System.Linq;
using CDAnetMessage;
using TORVATEC.RLIToken;
using Xunit;
using Message = CDAnetMessage.CDAnetMessage;

namespace EvtaTro.Tests.CDAnet
{
    public class TokenGeneratorTests
    {
        /// <summary>
        /// The tokens are kept in a fixed order (primary, subscriber id, subscriber address)
        /// because Assert.Equal compares the arrays element by element.
        /// </summary>
        private static string[] Tokens(Message claim) => new[]
        {
            TokenGenerator.GetPrimaryToken(claim), TokenGenerator.GetSubscriberIdToken(claim), TokenGenerator.GetSubscriberAddressToken(claim),
        };

        [Fact]
        public void TheThreeTokens_OfAV2AndAV4Claim_IgnoreSpacesAndLetterCase()
        {
            var patient = Messages.Patient();
            patient.FirstName = " jean";
            patient.LastName = "TREM blay";
            patient.Province = "on";
            patient.Postal = "k1a 0b1";
            var policy = Messages.Policy();
            policy.PolicyPlanNumber = "a123 4567";
            policy.IdentificationNumber = "987 654 321";
            // Making the edited patient the subscriber means the subscriber tokens also see the
            // spacing and case changes.
            policy.Subscriber = patient;

            var tokens = Tokens(Messages.V2Claim());

            Assert.Equal(3, tokens.Distinct().Count());
            Assert.All(tokens, t => Assert.Matches("^[0-9a-f]{64}$", t));
            Assert.Equal(tokens, Tokens(Messages.V2Claim(patient, policy)));
            Assert.Equal(tokens, Tokens(Messages.V4Claim()));
            Assert.Equal(tokens, Tokens(Messages.V4Claim(patient, policy)));
            // The patient is changed only after the earlier asserts; an empty Intersect means that
            // none of the three new tokens equals any of the old ones.
            patient.Birthday = patient.Birthday.AddDays(1);
            Assert.Empty(tokens.Intersect(Tokens(Messages.V4Claim(patient, policy))));
        }

        [Theory]
        [InlineData("02/ClaimAck")]
        [InlineData("04/Predetermination")]
        public void AnyOtherMessage_IsRefused(string name)
        {
            var message = Messages.All[name]();

            Assert.Throws<ArgumentException>(() => TokenGenerator.GetPrimaryToken(message));
            Assert.Throws<ArgumentException>(() => TokenGenerator.GetSubscriberIdToken(message));
            Assert.Throws<ArgumentException>(() => TokenGenerator.GetSubscriberAddressToken(message));
        }
    }
}
