/*
 * Builds sample CDAnet messages for the tests. Fixed provider, office, carrier and sequence
 * constants, together with the person and policy factories, feed the constructors of the version 2
 * and version 4 message classes. With then applies setter calls to each new message in the same
 * expression. The All dictionary maps a "version/class name" key to a builder, and each call to a
 * builder constructs a new object. Responses and acknowledgements wrap a request that is also
 * newly built, so a test can change the message it gets without affecting any other test. Names
 * exposes the same keys as xUnit theory rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CDAnetMessage;
using V2 = CDAnetMessage.Version2;
using V4 = CDAnetMessage.Version4;

namespace EvtaTro.Tests.CDAnet
{
    /// <summary>
    /// Realistic messages of every transaction, built through their own constructors.
    /// </summary>
    public static class Messages
    {
        /// <summary>
        /// Every message shares these identity values, so requests, responses and reconciliation
        /// details all refer to the same provider, office, carrier and sequence.
        /// </summary>
        public const string Provider = "123456789", Office = "0001", Software = "ABC";
        /// <summary>
        /// SecondaryCarrier is only passed together with SpousePolicy, in the version 4 claim,
        /// predetermination and coordination-of-benefit builders.
        /// </summary>
        public const int Carrier = 610099, Sequence = 123, SecondaryCarrier = 610047;
        /// <summary>
        /// The same note text is set on every explanation-of-benefit, predetermination and
        /// reconciliation note below.
        /// </summary>
        private const string Note = "Paid at the usual rate of the plan";

        /// <summary>
        /// Each call returns a new Person, so a caller such as the token tests can edit its copy
        /// freely.
        /// </summary>
        public static Person Patient() => new Person
        {
            FirstName = "Jean", LastName = "Tremblay", MiddleInitial = "P", Sex = Gender.Male,
            Birthday = new DateTime(1985, 3, 7), Address1 = "123 Main Street", City = "Ottawa",
            Province = "ON", Postal = "K1A 0B1", Language = Language.English,
        };

        /// <summary>
        /// The Subscriber is a second, separate Person built by Patient(), with the same values as
        /// the patient, and the relationship is Self.
        /// </summary>
        public static Policy Policy() => new Policy
        {
            PolicyPlanNumber = "A1234567", DivisionSectionNumber = "1234", IdentificationNumber = "987654321",
            RelationshipCode = RelationshipCode.Self, Subscriber = Patient(),
        };

        /// <summary>
        /// Used as the secondary policy: a different subscriber, related as Spouse, who lives at
        /// the patient's address.
        /// </summary>
        public static Policy SpousePolicy() => new Policy
        {
            PolicyPlanNumber = "B7654321", DivisionSectionNumber = "77", IdentificationNumber = "555444333",
            RelationshipCode = RelationshipCode.Spouse,
            Subscriber = new Person
            {
                FirstName = "Marie", LastName = "Gagnon", Sex = Gender.Female, Birthday = new DateTime(1986, 11, 21),
                Address1 = "123 Main Street", City = "Ottawa", Province = "ON", Postal = "K1A 0B1",
            },
        };

        public static V2.Claim V2Claim(Person patient = null, Policy policy = null) =>
            With(new V2.Claim(Provider, Office, Carrier, Sequence, Software, patient ?? Patient(), policy ?? Policy()), c =>
            {
                // The first argument matches the message version ("02" here, "04" in the version 4
                // builders). The second differs by transaction: "01" in claims and "03" in
                // predeterminations.
                c.AddProcedure(new Procedures("02", "01"));
                c.SetProcedureCode(1, "01202");
                // The date of service is relative to the run date, so it is always three days in
                // the past.
                c.SetDateofService(1, DateTime.Today.AddDays(-3));
                // Version 2 sets the tooth with SetInternationalTooth, and version 4 sets the same
                // tooth 11 with SetInternationalToothSextantQuadorArch.
                c.SetInternationalTooth(1, 11);
                c.SetToothSurface(1, "MOD");
                c.SetDentistsFeeClaimed(1, 85.50);
            });

        /// <summary>
        /// Unlike the version 2 claim, this one also carries the secondary carrier, the spouse
        /// policy and one extracted tooth.
        /// </summary>
        public static V4.Claim V4Claim(Person patient = null, Policy policy = null) =>
            With(new V4.Claim(Provider, Office, Carrier, Sequence, Software, patient ?? Patient(), policy ?? Policy(), SecondaryCarrier, secondaryPolicy: SpousePolicy()), c =>
            {
                c.AddProcedure(new Procedures("04", "01"));
                c.SetProcedureCode(1, "01202");
                c.SetDateofService(1, DateTime.Today.AddDays(-3));
                c.SetInternationalToothSextantQuadorArch(1, 11);
                c.SetToothSurface(1, "MOD");
                c.SetDentistsFeeClaimed(1, 85.50);
                // The extracted tooth has a fixed date rather than one relative to today.
                c.AddExtractedTooth(16, new DateTime(2020, 5, 4));
            });

        /// <summary>
        /// No date of service is set here, unlike the claims; the single procedure is billed at
        /// 950.00.
        /// </summary>
        public static V2.Predetermination V2Predetermination() =>
            With(new V2.Predetermination(Provider, Office, Carrier, Sequence, Software, Patient(), Policy()), p =>
            {
                p.AddProcedure(new Procedures("02", "03"));
                p.SetProcedureCode(1, "27211");
                p.SetInternationalTooth(1, 16);
                p.SetDentistsFeeClaimed(1, 950.00);
            });

        public static V4.Predetermination V4Predetermination() =>
            With(new V4.Predetermination(Provider, Office, Carrier, Sequence, Software, Patient(), Policy(), SecondaryCarrier, secondaryPolicy: SpousePolicy()), p =>
            {
                p.AddProcedure(new Procedures("04", "03"));
                p.SetProcedureCode(1, "27211");
                p.SetInternationalToothSextantQuadorArch(1, 16);
                p.SetDentistsFeeClaimed(1, 950.00);
            });

        /// <summary>
        /// An eligibility request carries no procedures, only the patient, the policy and the
        /// CodeNotApplicable exception code.
        /// </summary>
        public static V2.Eligibility V2Eligibility() =>
            new V2.Eligibility(Provider, Office, Carrier, Sequence, Software, Patient(), Policy(), EligibilityExceptionCodeV2.CodeNotApplicable);

        public static V4.Eligibility V4Eligibility() =>
            new V4.Eligibility(Provider, Office, Carrier, Sequence, Software, Patient(), Policy(), EligibilityExceptionCodeV4.CodeNotApplicable);

        /// <summary>
        /// The attachment content is the ASCII bytes of a short sentence, sent as a TXT file dated
        /// today.
        /// </summary>
        public static V4.Attachment Attachment() =>
            With(new V4.Attachment(Provider, Office, Carrier, Sequence, Software, 1, 122, "TRN000000122", Patient()),
                a => a.AddAttachment(Encoding.ASCII.GetBytes("Periapical x-ray of tooth 16"), AttachmentFileType.TXT, DateTime.Today));

        public static V4.RequestForOutstandingTransactions V4Request() =>
            new V4.RequestForOutstandingTransactions(Provider, Office, Carrier, Sequence, Software, 1);

        /// <summary>
        /// Runs change on the message and returns that same instance, so a builder can construct
        /// and fill a message inside a single expression or dictionary entry.
        /// </summary>
        private static T With<T>(T message, Action<T> change)
        {
            change(message);
            return message;
        }

        /// <summary>
        /// One builder per transaction class, keyed by "version/class name".
        /// </summary>
        public static readonly Dictionary<string, Func<CDAnetMessage.CDAnetMessage>> All = new Dictionary<string, Func<CDAnetMessage.CDAnetMessage>>
        {
            ["02/Eligibility"] = V2Eligibility,
            ["02/EligibilityResponse"] = () => With(new V2.EligibilityResponse(V2Eligibility(), "TRN0001"), r => r.AddError(11)),
            ["02/Claim"] = () => V2Claim(),
            ["02/ClaimAck"] = () => With(new V2.ClaimAck(V2Claim(), "TRN0001"), a => a.AddError(1, 35)),
            ["02/ClaimEOB"] = () => With(new V2.ClaimEOB(Provider, Office, Carrier, Sequence)
            {
                TransactionReferenceNumber = "TRN0001", ExpectedPaymentDate = DateTime.Today.AddDays(14), TotalAmountofService = 85.50, TotalBenefitAmount = 68.40,
            }, e =>
            {
                // Eligible amount 85.50 at 80 percent gives 68.40, which is the TotalBenefitAmount
                // set above.
                e.AddExplanation(new ProcedureExplanations("02", "21"));
                e.SetEligibleAmount(1, 85.50); e.SetEligiblePercentage(1, 80); e.SetBenefitAmountfortheProcedure(1, 68.40);
                e.AddAddedProcedure(new AddedProcedures("02", "21"));
                // The added procedure points back to submitted line "1" and adds 10.00 under code
                // 99111.
                e.SetReferencetoLineNumberoftheSubmittedProcedure(0, "1"); e.SetAdditionalProcedureCode(0, "99111"); e.SetEligibleAmountfortheAdditionalProcedure(0, 10.00);
                e.AddNote(new Notes("02", "21"));
                e.SetNoteText(0, Note);
            }),
            ["02/Reversal"] = () => new V2.Reversal(V2Claim(), "TRN0001"),
            ["02/ReversalResponse"] = () => With(new V2.ReversalResponse(new V2.Reversal(V2Claim(), "TRN0001"), 85.50), r => r.AddError(2)),
            ["02/Predetermination"] = V2Predetermination,
            ["02/PredeterminationAck"] = () => With(new V2.PredeterminationAck(V2Predetermination(), "TRN0002"), a => a.AddError(1, 35)),
            ["02/PredeterminationCOB"] = () => With(new V2.PredeterminationCOB(Provider, Office, Carrier, Sequence)
            {
                TransactionReferenceNumber = "TRN0002", TotalAmountofService = 950.00, TotalBenefitAmount = 475.00,
            }, e =>
            {
                // Eligible amount 950.00 at 50 percent gives 475.00, which is the
                // TotalBenefitAmount set above.
                e.AddExplanation(new ProcedureExplanations("02", "23"));
                e.SetEligibleAmount(1, 950.00); e.SetEligiblePercentage(1, 50); e.SetBenefitAmountfortheProcedure(1, 475.00);
                e.AddAddedProcedure(new AddedProcedures("02", "23"));
                e.SetReferencetoLineNumberoftheSubmittedProcedure(0, "1"); e.SetAdditionalProcedureCode(0, "99111"); e.SetEligibleAmountfortheAdditionalProcedure(0, 10.00);
                e.AddNote(new Notes("02", "23"));
                e.SetNoteText(0, Note);
            }),
            ["02/RequestForOutstandingTransactions"] = () => new V2.RequestForOutstandingTransactions(Provider, Office, Carrier, Sequence, Software),
            ["02/OutstandingTransactionsAck"] = () => new V2.OutstandingTransactionsAck(),
            ["04/Claim"] = () => V4Claim(),
            ["04/ClaimAck"] = () => With(new V4.ClaimAck(V4Claim(), "TRN0001"), a =>
            {
                a.AddError(1, 35);
                a.AddDisplayMessage("Claim held for review");
                // All is read when this lambda runs, not while the dictionary is being
                // initialized, so the "04/ClaimEOB" entry already exists by then. The embedded
                // explanation of benefit is a new object built by that entry.
                a.AddEmbeddedTransaction(All["04/ClaimEOB"]());
            }),
            ["04/ClaimEOB"] = () => With(new V4.ClaimEOB(Provider, Office, Carrier, Sequence)
            {
                TransactionReferenceNumber = "TRN0001", ExpectedPaymentDate = DateTime.Today.AddDays(14), TotalAmountofService = 85.50, TotalBenefitAmount = 68.40, TotalPayable = 68.40,
            }, e =>
            {
                e.AddExplanation(new ProcedureExplanations("04", "21"));
                // 85.50 at 80 percent gives 68.40, which matches both TotalBenefitAmount and
                // TotalPayable.
                e.SetEligibleAmount(1, 85.50); e.SetEligiblePercentage(1, 80); e.SetBenefitAmountfortheProcedure(1, 68.40);
                e.AddAddedProcedure(new AddedProcedures("04", "21"));
                e.SetReferencetoLineNumberoftheSubmittedProcedure(0, "1"); e.SetAdditionalProcedureCode(0, "99111"); e.SetEligibleAmountfortheAdditionalProcedure(0, 10.00);
                e.AddNote(new Notes("04", "21"));
                e.SetNoteText(0, Note);
            }),
            ["04/Reversal"] = () => new V4.Reversal(V4Claim(), "TRN0001"),
            ["04/ReversalResponse"] = () => With(new V4.ReversalResponse(new V4.Reversal(V4Claim(), "TRN0001")), r => r.AddError(2)),
            ["04/Predetermination"] = V4Predetermination,
            ["04/PredeterminationAck"] = () => With(new V4.PredeterminationAck(V4Predetermination(), "TRN0002"), a =>
            {
                a.AddError(1, 35);
                a.AddDisplayMessage("Predetermination held for review");
            }),
            ["04/PredeterminationEOB"] = () => With(new V4.PredeterminationEOB(Provider, Office, Carrier, Sequence)
            {
                TransactionReferenceNumber = "TRN0002", TotalAmountofService = 950.00, TotalBenefitAmount = 475.00,
            }, e =>
            {
                // 950.00 at 50 percent gives 475.00, which matches TotalBenefitAmount.
                e.AddExplanation(new ProcedureExplanations("04", "23"));
                e.SetEligibleAmount(1, 950.00); e.SetEligiblePercentage(1, 50); e.SetBenefitAmountfortheProcedure(1, 475.00);
                e.AddAddedProcedure(new AddedProcedures("04", "23"));
                e.SetReferencetoLineNumberoftheSubmittedProcedure(0, "1"); e.SetAdditionalProcedureCode(0, "99111"); e.SetEligibleAmountfortheAdditionalProcedure(0, 10.00);
                e.AddNote(new Notes("04", "23"));
                e.SetNoteText(0, Note);
            }),
            ["04/RequestForOutstandingTransactions"] = V4Request,
            ["04/OutstandingTransactionsAck"] = () => With(new V4.OutstandingTransactionsAck(V4Request()), a => a.AddError(7)),
            ["04/EmailResponse"] = () => With(new V4.EmailResponse(Provider, Office, Carrier, Sequence)
            {
                MailboxIndicator = MailboxIndicator.MailboxEmpty, EMailOfficeNumber = 1, EMailReferenceNumber = "REF0000001",
                EMailTo = "Dr. Jean Tremblay", EMailFrom = "Claims Department", EMailSubject = "Your claim of this week",
            }, e => e.AddEmailNote("The claim was paid by cheque.")),
            ["04/SummaryReconciliationRequest"] = () => new V4.SummaryReconciliationRequest(Provider, Office, Carrier, Sequence)
            {
                SoftwareSystemID = Software, CarrierTransactionCounter = 1, ReconciliationDate = DateTime.Today,
            },
            ["04/SummaryReconciliationResponse"] = () => With(new V4.SummaryReconciliationResponse(Provider, Office, Carrier, Sequence)
            {
                TransactionReferenceNumber = "TRN0005", PaymentReference = "CHQ0000001", PaymentDate = DateTime.Today, PaymentAmount = 68.40,
            }, r =>
            {
                // The single detail line pays 68.40 for TRN0001, the same as PaymentAmount and the
                // claim's benefit amount.
                r.AddReconciliationDetail(new ReconciliationDetails("04", "15"));
                r.SetQUATAVIOProviderNumber(0, Provider); r.SetCarrierIdentificationNumber(0, Carrier); r.SetOfficeSequenceNumber(0, Sequence);
                r.SetTransactionReferenceNumber(0, "TRN0001"); r.SetTransactionPayment(0, 68.40);
                r.AddNote(new Notes("04", "15"));
                r.SetNoteText(0, Note);
            }),
            ["04/PaymentReconciliationRequest"] = () => new V4.PaymentReconciliationRequest(Provider, Office, Carrier, Sequence)
            {
                SoftwareSystemID = Software, ReconciliationDate = DateTime.Today,
            },
            ["04/PaymentReconciliationResponse"] = () => With(new V4.PaymentReconciliationResponse(Provider, Office, Carrier, Sequence)
            {
                TransactionReferenceNumber = "TRN0006", PaymentReference = "CHQ0000001", PaymentDate = DateTime.Today, PaymentAmount = 68.40,
            }, r =>
            {
                // Compared with the summary detail, the payment detail also sets the office number
                // and the billing provider.
                r.AddReconciliationDetail(new ReconciliationDetails("04", "16"));
                r.SetQUATAVIOProviderNumber(0, Provider); r.SetProviderOfficeNumber(0, Office); r.SetBillingProviderNumber(0, Provider);
                r.SetCarrierIdentificationNumber(0, Carrier); r.SetOfficeSequenceNumber(0, Sequence);
                r.SetTransactionReferenceNumber(0, "TRN0001"); r.SetTransactionPayment(0, 68.40);
                r.AddNote(new Notes("04", "16"));
                r.SetNoteText(0, Note);
            }),
            ["04/CoordinationOfBenefit"] = () => With(new V4.CoordinationOfBenefit(Provider, Office, Carrier, Sequence, Software, Patient(), Policy(), SecondaryCarrier, secondaryPolicy: SpousePolicy()), c =>
            {
                // This builder sets no tooth and no surface, only the procedure code, the date of
                // service and the fee.
                c.AddProcedure(new Procedures("04", "07"));
                c.SetProcedureCode(1, "01202");
                c.SetDateofService(1, DateTime.Today.AddDays(-3));
                c.SetDentistsFeeClaimed(1, 85.50);
            }),
            ["04/Eligibility"] = V4Eligibility,
            ["04/EligibilityResponse"] = () => With(new V4.EligibilityResponse(V4Eligibility(), "TRN0008"), r =>
            {
                // The version 4 eligibility response adds a display message on top of the error
                // code that the version 2 response also carries.
                r.AddError(11);
                r.AddDisplayMessage("Patient is covered");
            }),
            ["04/Attachment"] = Attachment,
            ["04/AttachmentResponse"] = () => With(new V4.AttachmentResponse(Attachment()), r =>
            {
                // The attachment response wraps a newly built Attachment and adds error 135 and a
                // display message.
                r.AddError(135);
                r.AddDisplayMessage("Attachment received");
            }),
        };

        /// <summary>
        /// Wraps each key in a one-element object array, the row shape that xUnit's MemberData
        /// expects; the rows follow the dictionary's enumeration order.
        /// </summary>
        public static IEnumerable<object[]> Names => All.Keys.Select(k => new object[] { k });
    }
}
