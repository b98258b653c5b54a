/*
 * Round-trips CDAnet transactions through text: a message is built from the Messages catalogue,
 * written with ToString, read back with GetCDAnetMessageFromPayload, and then compared for type,
 * validation errors, length and every readable property. Fields walks public, non-indexed
 * properties by reflection and flattens list items into indexed paths. Differences compares two of
 * those maps and forgives header fields that some transactions leave unset. Other cases corrupt
 * one field or the header, check the bilingual field listing and the de-identified text, which
 * keeps its width, and exercise copying, paging, rounding, field-code access and responses built
 * from their requests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CDAnetMessage;
using Xunit;
using Message = CDAnetMessage.CDAnetMessage;
using V2 = CDAnetMessage.Version2;
using V4 = CDAnetMessage.Version4;

namespace EvtaTro.Tests.CDAnet
{
    public class CDAnetMessageTests
    {
        [Theory]
        [MemberData(nameof(Messages.Names), MemberType = typeof(Messages))]
        public void EveryTransaction_WrittenAndParsed_GivesTheSameMessage(string name)
        {
            // Each catalogue entry is a factory that is invoked here; the text written from the
            // built message is the reference that every later check compares against.
            var built = Messages.All[name]();
            var text = built.ToString();

            var parsed = Message.GetCDAnetMessageFromPayload(text);

            Assert.Equal(built.GetType(), parsed.GetType());
            // Neither the builder nor the parser may report a validation error, and joining both
            // lists lets the failure message show each side's errors, separated by a slash.
            Assert.True(Errors(built) + Errors(parsed) == "", Errors(built) + " / " + Errors(parsed));
            // The 25-character "no more outstanding" reply carries no length field.
            Assert.Equal(parsed is V2.OutstandingTransactionsAck ? 0 : text.Length, parsed.MessageLength);
            // Every readable property, including list items and embedded transactions, must match
            // after parsing, except the NotCarried header fields that the parser leaves empty or
            // 0.
            var differences = Differences(Fields(built), Fields(parsed));
            Assert.True(differences == "", differences);
            // Writing the parsed message again must reproduce the input exactly, character for
            // character.
            Assert.Equal(text, parsed.ToString());
            // De-identified fields keep their width (an attachment's data are left out), and every
            // field has a description in both languages.
            Assert.Equal(text.Length - ((parsed as V4.Attachment)?.Attachments.Sum(a => a.AttachmentLength) ?? 0), parsed.GetDeIdentifiedVersion().Length);
            Assert.All(new[] { Language.English, Language.French }, l => Assert.NotEmpty(parsed.GetParsedVersion(l)));
        }

        [Theory]
        [InlineData("02", "A1234567", "A12345#7", 9, 0)] // C01, primary policy number
        [InlineData("02", "01202", "01#02", 35, 1)] // F08, procedure code of line 1
        [InlineData("04", "19861121", "19861321", 30, 0)] // E04, secondary subscriber's birthday (month 13)
        [InlineData("04", "555444333", "555444#33", 29, 0)] // E03, secondary subscriber id
        public void APayloadWithABadField_ReportsThatFieldsErrorCode(string version, string field, string badField, int errorCode, int line)
        {
            Message claim = version == "02" ? (Message)Messages.V2Claim() : Messages.V4Claim();
            var text = claim.ToString();
            // The field being corrupted must occur only once in the claim's text; otherwise
            // Replace would change several fields and the single-error assertion could not hold.
            Assert.Equal(text.IndexOf(field), text.LastIndexOf(field));

            var parsed = Message.GetCDAnetMessageFromPayload(text.Replace(field, badField));

            Assert.Equal(claim.GetType(), parsed.GetType());
            // Exactly one error is expected. Its procedure line number is 0 for a field outside
            // the procedures and starts at 1 for procedure fields, as the F08 case shows.
            var error = Assert.Single(parsed.ValidationErrors);
            Assert.Equal(errorCode, error.ErrorCode);
            Assert.Equal(line, error.ProcedureLineNumber);
        }

        [Theory]
        [InlineData("unknown transaction code", 4)]
        [InlineData("unknown version", 3)]
        [InlineData("cut off", 999)]
        public void AnUnknownOrBrokenPayload_GivesAnInvalidTransaction(string fault, int errorCode)
        {
            var text = Messages.V4Claim().ToString();
            // The version sits at offsets 18–19 and the transaction code at 20–21. The "cut off"
            // case keeps only the first 20 characters, "unknown version" writes 03 over the
            // version, and the remaining case writes 77 over the transaction code.
            var payload = fault == "cut off" ? text.Substring(0, 20)
                : fault == "unknown version" ? text.Substring(0, 18) + "03" + text.Substring(20)
                : text.Substring(0, 20) + "77" + text.Substring(22);

            var parsed = Message.GetCDAnetMessageFromPayload(payload);

            // None of these faults throws. Each gives an InvalidTransaction whose errors include
            // the expected code, possibly alongside other errors.
            Assert.IsType<InvalidTransaction>(parsed);
            Assert.Contains(parsed.ValidationErrors, e => e.ErrorCode == errorCode);
        }

        [Theory]
        [InlineData(Language.English, "Field Name\tField Description\tField Value", "\nC06\tPatient's Last Name\tTremblay ", "\nF12\tDentist's Fee Claimed\t85.50")]
        [InlineData(Language.French, "Nom du champ\tDescription du champ\tValeur du champ", "\nC06\tNom de famille du patient\tTremblay ", "\nF12\tHonoraires du dentiste\t85.50")]
        public void GetParsedVersion_DescribesEveryFieldInTheLanguage(Language language, string header, string name, string fee)
        {
            var parsed = Message.GetCDAnetMessageFromPayload(Messages.V4Claim().ToString()).GetParsedVersion(language);

            // The listing is tab-separated with a header row, and each field line starts with a
            // newline. Values keep their padding, as the trailing space after the last name shows,
            // and amounts are written with two decimals.
            Assert.StartsWith(header, parsed);
            Assert.Contains(name, parsed);
            Assert.Contains(fee, parsed);
        }

        [Theory]
        [InlineData("02", "K1H0H0")]
        [InlineData("04", "K1H0H0   ")]
        public void GetDeIdentifiedVersion_HidesNamesDatesAndPostalCodes(string version, string postalCode)
        {
            Message claim = version == "02" ? (Message)Messages.V2Claim() : Messages.V4Claim();

            var text = claim.GetDeIdentifiedVersion();

            Assert.Equal(claim.ToString().Length, text.Length);
            // The zero-padded message-length field must equal the de-identified text's own length:
            // it sits at offset 31 with 4 digits in version 02, and at offset 32 with 5 digits in
            // version 04.
            Assert.Equal(text.Length.ToString(), text.Substring(version == "02" ? 31 : 32, version == "02" ? 4 : 5).TrimStart('0'));
            foreach (var hidden in new[] { "Tremblay", "Jean", "123 Main", "Ottawa", "A1234567", "987654321", "19850307", "K1A0B1" })
                Assert.DoesNotContain(hidden, text);
            // The birth date 19850307 appears as 19850101 followed by XXXX, so the masked date
            // keeps the field's width.
            Assert.Contains("19850101" + "XXXX", text);
            // The province code stays, and the postal code is replaced by the fixed value given
            // for each version, six characters in 02 and padded to nine in 04.
            Assert.Contains("ON" + postalCode, text);
        }

        /// <summary>
        /// The transaction that a response or a coordination of benefits carries is de-identified
        /// with it.
        /// </summary>
        [Theory]
        [InlineData("04/ClaimEOB")]
        [InlineData("04/PredeterminationAck")]
        [InlineData("04/PredeterminationEOB")]
        [InlineData("04/CoordinationOfBenefit")]
        public void GetDeIdentifiedVersion_HidesTheEmbeddedClaimsPatient(string name)
        {
            var message = Messages.All[name]();
            // AddEmbeddedTransaction is reached by reflection so that one test covers four types
            // that share no shown base method; the embedded claim's patient data must then be
            // hidden too.
            message.GetType().GetMethod("AddEmbeddedTransaction").Invoke(message, new object[] { Messages.V4Claim() });

            var text = message.GetDeIdentifiedVersion();

            Assert.Equal(message.ToString().Length, text.Length);
            foreach (var hidden in new[] { "Tremblay", "Jean", "987654321" })
                Assert.DoesNotContain(hidden, text);
        }

        /// <summary>
        /// Cents that round up to 100 carry into the dollars, in unsigned and signed amounts.
        /// </summary>
        [Fact]
        public void AnAmountWhoseCentsRoundUp_IsWrittenAsTheNextDollar()
        {
            var claim = Messages.V4Claim();
            // 85.999 must be written as 86.00, which shows the cents carrying into the dollars
            // after rounding.
            claim.SetDentistsFeeClaimed(1, 85.999);
            var eob = (V4.ClaimEOB)Messages.All["04/ClaimEOB"]();
            // -4.999 must come back as -5.00, so the carry also works on a signed amount.
            eob.PaymentAdjustmentAmount = -4.999;

            Assert.Equal(86.00, ((V4.Claim)Message.GetCDAnetMessageFromPayload(claim.ToString())).Procedures[0].DentistsFeeClaimed);
            Assert.Equal(-5.00, ((V4.ClaimEOB)Message.GetCDAnetMessageFromPayload(eob.ToString())).PaymentAdjustmentAmount);
        }

        /// <summary>
        /// A copy and a next page are built from a predetermination; changing them leaves it as it was.
        /// </summary>
        [Fact]
        public void ACopyOrTheNextPageOfAPredetermination_LeavesTheSourceAsItWas()
        {
            var source = Messages.V4Predetermination();
            var text = source.ToString();

            var copy = new V4.Predetermination(source);
            copy.AddProcedure(new Procedures("04", "03"));
            // The source has one procedure and is on page 1; the next page is generated from the
            // source itself.
            var next = source.GenerateNextPredeterminationPage();

            Assert.Equal(text, source.ToString());
            // The copy now has 2 procedures and the next page is numbered 2, while the source's
            // text and page number are unchanged.
            Assert.Equal((2, 1, 2), (copy.Procedures.Count, source.CurrentPredeterminationPageNumber, next.CurrentPredeterminationPageNumber));
        }

        [Fact]
        public void GetAndSetProperty_ReachPlainAndIndexedFieldCodes()
        {
            var claim = Messages.V4Claim();
            var second = new Procedures("04", "01");
            claim.AddProcedure(second);
            // SetProcedureCode finds the procedure by the object passed, not by an index.
            claim.SetProcedureCode(second, "02102");

            Assert.Equal("Tremblay", claim.GetProperty("C06"));
            // An index in brackets is zero-based, so F08[1] is the second procedure. A bare F08
            // gives every procedure's value as a list, and an index past the end gives null.
            Assert.Equal("02102", claim.GetProperty("F08[1]"));
            Assert.Equal(new List<object> { "01202", "02102" }, claim.GetProperty("F08"));
            Assert.Null(claim.GetProperty("F08[2]"));

            Assert.True(claim.SetProperty("C06", "Roy"));
            Assert.True(claim.SetProperty("F12[1]", 120.00));
            // An index past the end makes SetProperty return false, but a value of the wrong type,
            // here a string for a numeric fee, throws InvalidTypeReceivedException.
            Assert.False(claim.SetProperty("F12[2]", 1.00));
            Assert.Throws<InvalidTypeReceivedException>(() => claim.SetProperty("F12[0]", "120.00"));
            Assert.Equal("Roy", claim.PatientsLastName);
            Assert.Equal(new[] { 85.50, 120.00 }, claim.Procedures.Select(p => p.DentistsFeeClaimed));

            // A field code prefixed with G40 reaches the EOB embedded in an acknowledgement.
            Assert.Null(new V4.ClaimAck(claim, "TRN0001").GetProperty("G40.G12[0]"));
            // The catalogue acknowledgement carries an EOB, so the G40 path resolves here; the ack
            // built from only a claim on the line above carries none and gives null.
            var ack = (V4.ClaimAck)Messages.All["04/ClaimAck"]();
            Assert.Equal(85.50, ack.GetProperty("G40.G12[0]"));
            Assert.True(ack.SetProperty("G40.G12[0]", 80.00));
            // Setting through the path changes the first explanation of the embedded EOB itself.
            Assert.Equal(80.00, ((V4.ClaimEOB)ack.EmbeddedTransaction).Explanations[0].EligibleAmount);
        }

        [Fact]
        public void AResponseBuiltFromItsRequest_AnswersThatRequest()
        {
            var claim = Messages.V4Claim();
            var ack = new V4.ClaimAck(claim, "TRN0001", "Claim received", ResponseStatus.Accepted);
            var request = Messages.V4Request();
            var outstanding = new V4.OutstandingTransactionsAck(request, "No more claims", ResponseStatus.NoMoreOutstandingResponsesToFollow);

            foreach (var (response, from) in new (Message, Message)[] { (ack, claim), (outstanding, request) })
            {
                // Each response copies the header fields A01, A02, A05, B01 and B02 from its
                // request.
                Assert.Equal((from.A01, from.A02, from.A05, from.B01, from.B02), (response.A01, response.A02, response.A05, response.B01, response.B02));
                Assert.Equal(response.ToString().Length, response.MessageLength);
                Assert.Empty(response.ValidationErrors);
            }
            // G05's first character is the status: 'A' for Accepted and 'X' for
            // NoMoreOutstandingResponsesToFollow. The total matches the claim's single 85.50 fee.
            Assert.Equal((85.50, "TRN0001", "Claim received", 'A'), (ack.TotalAmountofService, ack.TransactionReferenceNumber.Trim(), ack.DispositionMessage.Trim(), ack.G05[0]));
            Assert.Equal((request.BillingProviderNumber, 'X'), (outstanding.BillingProviderNumber, outstanding.G05[0]));
        }

        /// <summary>
        /// Each error is shown as field code, G08, F07 and the quoted value, so two failing round
        /// trips can be compared side by side.
        /// </summary>
        private static string Errors(Message message) =>
            string.Join(" ", message.ValidationErrors.Select(e => $"{e.FieldCode}:{e.G08}:{e.F07}:'{e.FieldValue}'"));

        /// <summary>
        /// Header fields that some transactions do not carry (A05 in V2 04 and V4 15, 16, 24; B01
        /// and B02 in V4 15, 16, 24): the parsed message leaves them unset.
        /// </summary>
        private static readonly string[] NotCarried = { "A05", "CarrierIdentificationNumber", "B01", "QUATAVIOProviderNumber", "B02", "ProviderOfficeNumber" };

        /// <summary>
        /// A key is reported when it is missing on either side or when its values differ. A
        /// mismatch is forgiven only for a NotCarried key whose parsed value is empty or 0, and a
        /// missing side is printed as '-'.
        /// </summary>
        private static string Differences(Dictionary<string, string> expected, Dictionary<string, string> actual) =>
            string.Join(" ", expected.Keys.Union(actual.Keys).Where(k => !expected.TryGetValue(k, out var e) || !actual.TryGetValue(k, out var a) || e != a && !(NotCarried.Contains(k) && (a == "" || a == "0")))
                .Select(k => $"{k}: '{(expected.TryGetValue(k, out var e) ? e : "-")}' != '{(actual.TryGetValue(k, out var a) ? a : "-")}'"));

        /// <summary>
        /// Every readable value of a message and of the items of its lists, by property path.
        /// </summary>
        private static Dictionary<string, string> Fields(object item, string path = "")
        {
            var fields = new Dictionary<string, string>();
            // Indexers are skipped because GetValue would need arguments, and ValidationErrors is
            // skipped because the round-trip test checks it separately.
            foreach (var property in item.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0 && p.Name != nameof(Message.ValidationErrors)))
            {
                object value;
                // GetValue wraps a throwing getter's exception, so the inner exception's type name
                // is recorded; both messages must then fail in the same way, and the test does not
                // abort.
                try { value = property.GetValue(item); }
                catch (Exception e) { value = e.InnerException?.GetType().Name; }

                // Strings are enumerable too, so they are excluded here. List elements recurse
                // with paths such as Procedures[0]., an embedded message is kept as its text,
                // doubles are formatted to 0.00, strings lose their trailing padding, and any
                // other reference value is ignored.
                if (value is IEnumerable list && !(value is string))
                {
                    int i = 0;
                    foreach (var element in list)
                        foreach (var field in Fields(element, $"{path}{property.Name}[{i++}]."))
                            fields[field.Key] = field.Value;
                }
                else if (value is Message embedded)
                    fields[path + property.Name] = embedded.ToString();
                else if (value == null || value is string || value.GetType().IsValueType)
                    fields[path + property.Name] = value is double d ? d.ToString("0.00") : value?.ToString().TrimEnd();
            }
            return fields;
        }
    }
}
