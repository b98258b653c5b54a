using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace CDAnetMessage.Version4
{
    public class Attachment : CDAnetMessage
    {
        #region Attachment Details

        /// <summary>
        /// Holds the attachments that were included in the input CDAnet message
        /// </summary>
        private List<Attachments> _Attachments { get; set; } = new List<Attachments>();

        #endregion Attachment details

        #region Constructors

        /// <summary>
        /// Default CDAnet Message Constructor, intended for use when parsing messages
        /// </summary>
        public Attachment()
        {
        }

        /// <summary>
        /// CDAnet Message Constructor which gets information that can't be edited after the message is created
        /// </summary>
        /// <param name="quatavioProviderNumber">QUATAVIO Provider Number</param>
        /// <param name="providerOfficeNumber">Provider Office Number</param>
        /// <param name="carrierIdentificationNumber">Carrier Identification Number</param>
        /// <param name="officeSequenceNumber">Office Sequence Number</param>
        /// <param name="softwareSystemId">Software System ID</param>
        /// <param name="receivingProviderNumber">Receiving Carrier ID</param>
        /// <param name="receivingOfficeNumber">Receiving Carrier Office Number</param>
        /// <param name="carrierTransactionCounter">Carrier Transaction Counter</param>
        public Attachment(string quatavioProviderNumber, string providerOfficeNumber,
                            int carrierIdentificationNumber, int officeSequenceNumber,
                            string softwareSystemId, int carrierTransactionCounter, int originalOfficeSequenceNumber,
                            string originalTransactionReferenceNumber, Person patient,
                            string prefix = "HD*", string receivingProviderNumber = "", string receivingOfficeNumber = "")
                            : base(quatavioProviderNumber, providerOfficeNumber,
                              carrierIdentificationNumber, officeSequenceNumber, prefix)
        {
            _Attachments.Clear();

            // A new message starts with no attachments, so the count starts at zero to match.
            F44 = 0;

            SoftwareSystemID = softwareSystemId;
            CarrierTransactionCounter = carrierTransactionCounter;
            OriginalOfficeSequenceNumber = originalOfficeSequenceNumber;
            OriginalTransactionReferenceNumber = originalTransactionReferenceNumber;

            if (!string.IsNullOrWhiteSpace(receivingProviderNumber))
                ReceivingProviderNumber = receivingProviderNumber;

            if (!string.IsNullOrWhiteSpace(receivingOfficeNumber))
                ReceivingOfficeNumber = receivingOfficeNumber;

            PatientsSex = patient.Sex;
            PatientsBirthday = patient.Birthday;
            PatientsLastName = patient.LastName;
            PatientsFirstName = patient.FirstName;
            // A missing middle initial becomes a single space so the 1-character field still has a
            // value.
            PatientsMiddleInitial = patient.MiddleInitial ?? " ";

            // The caller's Person is kept so Patient returns it as given rather than rebuilding it
            // from the fields.
            _patient = patient;

            // The length is set last, after all header fields exist, so it counts the complete
            // header.
            SetMessageLength();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Transaction type 04 with response status 09 is fixed for this class, and every
        /// attachment copies these codes.
        /// </summary>
        public override string A03 => "04";

        public override string A04 => "09";

        /// <summary>
        /// Software System ID
        /// </summary>
        public string A06 { get; private set; }

        /// <summary>
        /// Software System ID
        /// </summary>
        [IgnoreSetDefault]
        public string SoftwareSystemID
        {
            get { return A06; }
            set { A06 = ParseAndValidateAN(value, FieldValidators.A06Validator); }
        }

        /// <summary>
        /// Carrier Transaction Counter
        /// </summary>
        public int A09 { get; private set; }

        /// <summary>
        /// Carrier Transaction Counter
        /// </summary>
        [IgnoreSetDefault]
        public int CarrierTransactionCounter
        {
            get { return A09; }
            set { A09 = ParseAndValidateN(value, FieldValidators.A09Validator); }
        }

        /// <summary>
        /// Encryption Method
        /// </summary>
        public int A10 { get; private set; }

        /// <summary>
        /// Encryption Method
        /// </summary>
        [IgnoreSetDefault]
        public EncryptionMethod EncryptionMethod
        {
            get { return (EncryptionMethod)A10; }
            set { A10 = ParseAndValidateN((int)value, FieldValidators.A10Validator); }
        }

        /// <summary>
        /// Receiving Carrier ID
        /// </summary>
        public string B07 { get; private set; }

        /// <summary>
        /// Receiving Carrier ID
        /// </summary>
        [IgnoreSetDefault]
        public string ReceivingProviderNumber
        {
            get { return B07; }
            set { B07 = ParseAndValidateAN(value, FieldValidators.B07Validator); }
        }

        /// <summary>
        /// Receiving Carrier Office Number
        /// </summary>
        public string B08 { get; private set; }

        /// <summary>
        /// Receiving Carrier Office Number
        /// </summary>
        [IgnoreSetDefault]
        public string ReceivingOfficeNumber
        {
            get { return B08; }
            set { B08 = ParseAndValidateAN(value, FieldValidators.B08Validator); }
        }

        /// <summary>
        /// Patient's Sex
        /// </summary>
        public string C04 { get; private set; }

        /// <summary>
        /// Patient's Sex
        /// </summary>
        [IgnoreSetDefault]
        public Gender PatientsSex
        {
            // Reads only the first character, so C04 must be set before this getter is used.
            get { return (Gender)C04[0]; }
            set { C04 = ParseAndValidateA(((char)value).ToString(), FieldValidators.C04Validator); }
        }

        /// <summary>
        /// Patient's Birthday
        /// </summary>
        public DateTime C05 { get; private set; }

        /// <summary>
        /// Patient's Birthday
        /// </summary>
        [IgnoreSetDefault]
        public DateTime PatientsBirthday
        {
            get { return C05; }
            set { C05 = ParseAndValidateQUATAVIODate(value, FieldValidators.C05Validator); }
        }

        /// <summary>
        /// Patient's Last Name
        /// </summary>
        public string C06 { get; private set; }

        /// <summary>
        /// Patient's Last Name
        /// </summary>
        [IgnoreSetDefault]
        public string PatientsLastName
        {
            get { return C06; }
            set { C06 = ParseAndValidateA(value, FieldValidators.C06Validator); }
        }

        /// <summary>
        /// Patient's First Name
        /// </summary>
        public string C07 { get; private set; }

        /// <summary>
        /// Patient's First Name
        /// </summary>
        [IgnoreSetDefault]
        public string PatientsFirstName
        {
            get { return C07; }
            set { C07 = ParseAndValidateA(value, FieldValidators.C07Validator); }
        }

        /// <summary>
        /// Patient's Middle Initial
        /// </summary>
        public string C08 { get; private set; }

        /// <summary>
        /// Patient's Middle Initial
        /// </summary>
        [IgnoreSetDefault]
        public string PatientsMiddleInitial
        {
            get { return C08; }
            set { C08 = ParseAndValidateA(value, FieldValidators.C08Validator); }
        }

        /// <summary>
        /// Original Office Sequence Number
        /// </summary>
        public int F41 { get; private set; }

        /// <summary>
        /// Original Office Sequence Number
        /// </summary>
        [IgnoreSetDefault]
        public int OriginalOfficeSequenceNumber
        {
            get { return F41; }
            set { F41 = ParseAndValidateN(value, FieldValidators.F41Validator); }
        }

        /// <summary>
        /// Original Transaction Reference Number
        /// </summary>
        public string F42 { get; private set; }

        /// <summary>
        /// Original Transaction Reference Number
        /// </summary>
        [IgnoreSetDefault]
        public string OriginalTransactionReferenceNumber
        {
            get { return F42; }
            set { F42 = ParseAndValidateAN(value, FieldValidators.F42Validator); }
        }

        /// <summary>
        /// Identifies the source of the attachments
        /// </summary>
        public string F43 { get; private set; }

        /// <summary>
        /// Identifies the source of the attachments
        /// </summary>
        [IgnoreSetDefault]
        public string AttachmentSource
        {
            get { return F43; }
            set { F43 = ParseAndValidateA(value, FieldValidators.F43Validator); }
        }

        /// <summary>
        /// Attachment count
        /// </summary>
        public int F44 { get; private set; }

        /// <summary>
        /// Attachment count
        /// </summary>
        [IgnoreSetDefault]
        public int AttachmentCount
        {
            get { return F44; }
            set { F44 = ParseAndValidateN(value, FieldValidators.F44Validator); }
        }

        [IgnoreSetDefault]
        public ReadOnlyCollection<Attachments> Attachments => _Attachments.AsReadOnly();

        [IgnoreSetDefault]
        private Person _patient { get; set; }

        /// <summary>
        /// The information provided for the patient of the claim
        /// </summary>
        [IgnoreSetDefault]
        public Person Patient
        {
            get
            {
                if (_patient != null)
                    return _patient;

                // A parsed message has no stored Person, so one is rebuilt from the fields each
                // time; changes to that copy do not reach the message.
                return new Person
                {
                    Sex = PatientsSex,
                    Birthday = PatientsBirthday,
                    LastName = PatientsLastName,
                    FirstName = PatientsFirstName,
                    MiddleInitial = PatientsMiddleInitial

                };
            }
            set
            {
                PatientsSex = value.Sex;
                PatientsBirthday = value.Birthday;
                PatientsLastName = value.LastName;
                PatientsFirstName = value.FirstName;
                PatientsMiddleInitial = value.MiddleInitial ?? " ";

                // The fields are set first so a value that fails validation throws before the
                // stored Person is replaced.
                _patient = value;
            }
        }

        #endregion Properties

        #region Load Message

        /// <summary>
        /// Load and parse the given payload
        /// </summary>
        /// <param name="payload">The string value you where provided that contains a CDAnet Version 4 Attachment transaction</param>
        public override void LoadMessage(string payload)
        {
            // Clearing first lets the same instance be reloaded without the previous message's
            // attachments being appended to the new ones.
            _Attachments.Clear();

            base.LoadMessage(payload);

            A06 = ParseAndValidateAN(payload, 28, FieldValidators.A06Validator);
            A10 = ParseAndValidateN(payload, 31, FieldValidators.A10Validator);
            A07 = ParseAndValidateN(payload, 32, FieldValidators.V4AttachmentMessageLengthValidator);
            A09 = ParseAndValidateN(payload, 39, FieldValidators.A09Validator);

            B01 = ParseAndValidateAN(payload, 44, FieldValidators.B01Validator);
            B02 = ParseAndValidateAN(payload, 53, FieldValidators.B02Validator);
            B07 = ParseAndValidateAN(payload, 57, FieldValidators.B07Validator);
            B08 = ParseAndValidateAN(payload, 66, FieldValidators.B08Validator);

            C04 = ParseAndValidateA(payload, 70, FieldValidators.C04Validator);
            C05 = ParseAndValidateQUATAVIODate(payload, 71, FieldValidators.C05Validator);
            C06 = ParseAndValidateAE(payload, 79, FieldValidators.C06Validator);
            C07 = ParseAndValidateAE(payload, 104, FieldValidators.C07Validator);
            C08 = ParseAndValidateAE(payload, 119, FieldValidators.C08Validator);

            F41 = ParseAndValidateN(payload, 120, FieldValidators.F41Validator);
            F42 = ParseAndValidateAN(payload, 126, FieldValidators.F42Validator);
            F43 = ParseAndValidateA(payload, 140, FieldValidators.F43Validator);
            F44 = ParseAndValidateN(payload, 141, FieldValidators.F44Validator);
            // The loop trusts the declared count rather than the remaining text, so a count larger
            // than the stubs present produces validation errors, not fewer attachments.
            var attachmentCount = F44;

            // Character 143 is where the fixed header ends: F44 starts at 141 and is 2 digits
            // wide, so attachment stubs follow directly.
            var remainingPayload = payload.Substring(143);
            var stubBeginAt = 0;

            for (var i = 0; i < attachmentCount; i++)
            {
                string attachmentStub;

                try
                {
                    // The 7-digit length sits 5 characters into each stub, after the 2-digit
                    // number and 3-character type; a stub is 20 header characters (2 + 3 + 7 + 8)
                    // plus that many data characters, so a declared length of 1000 gives a
                    // 1020-character stub.
                    var attachmentLength = int.Parse(remainingPayload.Substring(stubBeginAt + 5, 7));
                    var stubLength = 20 + attachmentLength;

                    attachmentStub = remainingPayload.Substring(stubBeginAt, stubLength);
                }
                catch (Exception)
                {
                    // A stub that cannot be measured is recorded as an F49 error and skipped
                    // without advancing stubBeginAt, so every later iteration reads from the same
                    // offset and usually fails the same way.
                    AddValidationError(0, 143, "F49", remainingPayload);
                    continue;
                }

                var attachments = new Attachments(A03, A04)
                {
                    F49 = ParseAndValidateN(attachmentStub, 0, FieldValidators.F49Validator),
                    F45 = ParseAndValidateAN(attachmentStub, 2, FieldValidators.F45Validator),
                    F46 = ParseAndValidateN(attachmentStub, 5, FieldValidators.F46Validator),
                    F48 = ParseAndValidateQUATAVIODate(attachmentStub, 12, FieldValidators.F48Validator)
                };
                // The data is read at offset 20 for exactly the declared F46 length.
                attachments.F47 = ParseAndValidateAny("F47", attachmentStub, 20, attachments.F46, 0, 143, true);

                _Attachments.Add(attachments);
                // Advancing by the stub just read keeps each attachment aligned with the next;
                // this relies on the declared F46 length matching the data that follows.
                stubBeginAt += attachmentStub.Length;
            }
        }

        public override void Validate()
        {
            base.Validate();
        }

        #endregion Load Message

        #region Parsing QUATAVIONet to Readable format

        public override string ToString()
        {
            var sb = new StringBuilder();

            sb.Append(OutputAN(A01, 12)); //Carrier's Network Number
            sb.Append(OutputN(A02, 6)); //Version Release Number
            sb.Append(OutputAN(A03, 2)); //Transaction Type
            sb.Append(OutputAN(A04, 2)); //Response Status
            sb.Append(OutputN(A05, 6)); //Sender ID
            sb.Append(OutputAN(A06, 3)); //SoftwareSystemID
            sb.Append(OutputN(A10, 1)); //Encryption
            sb.Append(OutputTempMsgLength("*******", 7)); //Message Length
            sb.Append(OutputN(A09, 5)); //Carrier Transaction Counter

            sb.Append(OutputAN(B01, 9)); //Provider Number
            sb.Append(OutputAN(B02, 4)); //Office Number
            sb.Append(OutputAN(B07, 9)); //Receiving Provider Number
            sb.Append(OutputAN(B08, 4)); //Receiving Office Number

            sb.Append(OutputAN(C04, 1)); //Patient's Sex
            sb.Append(OutputQUATAVIODate(C05, 8, false)); //Patient's Birthday
            sb.Append(OutputAE(C06, 25)); //Patient's Last Name
            sb.Append(OutputAE(C07, 15)); //Patient's First Name
            sb.Append(OutputAE(C08, 1)); //Patient's Middle Initial

            sb.Append(OutputN(F41, 6)); //Original Office Sequence Number or Msg Num
            sb.Append(OutputAN(F42, 14)); //Original Transaction Reference Number
            sb.Append(OutputA(F43, 1)); //AttachmentSource
            sb.Append(OutputN(F44, 2)); //Attachment Count

            foreach (var attachments in _Attachments)
            {
                sb.Append(OutputN(attachments.F49, 2)); //AttachmentNumber
                sb.Append(OutputAN(attachments.F45, 3)); //AttachmentType
                sb.Append(OutputN(attachments.F46, 7)); //AttachmentLength
                sb.Append(OutputQUATAVIODate(attachments.F48, 8, false)); //AttachmentFileDate
                sb.Append(OutputAN(attachments.F47, attachments.F46)); //Attachment
            }

            // The length counts every character of the message, header and attachment data alike;
            // a message with no attachments is 143 characters.
            var messageLength = sb.Length;
            // The placeholder is written at offset 32 so the real length can be filled in once the
            // whole message, including every attachment, has been built; the search is limited to
            // those 7 characters so attachment data containing asterisks is left untouched.
            sb = sb.Replace("*******", OutputN(messageLength, 7), 32, 7);
            return sb.ToString();
        }

        public override string GetParsedVersion(Language language, bool includeHeaderFooter = true)
        {
            var sb = new StringBuilder();

            if (includeHeaderFooter)
                sb.Append(CodeDictionary.GetParsedVersionHeader(language));

            sb.Append(CodeDictionary.GetParsingInfo("A01", language) + OutputAN(A01, 12)); //Carrier's Network Number
            sb.Append(CodeDictionary.GetParsingInfo("A02", language) + OutputN(A02, 6)); //Version Release Number
            sb.Append(CodeDictionary.GetParsingInfo("A03", language) + OutputAN(A03, 2)); //Transaction Type
            sb.Append(CodeDictionary.GetParsingInfo("A04", language) + OutputAN(A04, 2)); //Response Status
            sb.Append(CodeDictionary.GetParsingInfo("A05", language) + OutputN(A05, 6)); //Sender ID
            sb.Append(CodeDictionary.GetParsingInfo("A06", language) + OutputAN(A06, 3)); //SoftwareSystemID
            sb.Append(CodeDictionary.GetParsingInfo("A10", language) + OutputN(A10, 1)); //Encryption
            sb.Append(CodeDictionary.GetParsingInfo("A07", language) + OutputN(A07, 7)); //Message Length
            sb.Append(CodeDictionary.GetParsingInfo("A09", language) + OutputN(A09, 5)); //Carrier Transaction Counter

            sb.Append(CodeDictionary.GetParsingInfo("B01", language) + OutputAN(B01, 9)); //Provider Number
            sb.Append(CodeDictionary.GetParsingInfo("B02", language) + OutputAN(B02, 4)); //Office Number
            sb.Append(CodeDictionary.GetParsingInfo("B07", language) + OutputAN(B07, 9)); //Receiving Provider Number
            sb.Append(CodeDictionary.GetParsingInfo("B08", language) + OutputAN(B08, 4)); //Receiving Office Number

            sb.Append(CodeDictionary.GetParsingInfo("C04", language) + OutputAN(C04, 1)); //Patient's Sex
            sb.Append(CodeDictionary.GetParsingInfo("C05", language) + OutputQUATAVIODate(C05, 8, true)); //Patient's Birthday
            sb.Append(CodeDictionary.GetParsingInfo("C06", language) + OutputAE(C06, 25)); //Patient's Last Name
            sb.Append(CodeDictionary.GetParsingInfo("C07", language) + OutputAE(C07, 15)); //Patient's First Name
            sb.Append(CodeDictionary.GetParsingInfo("C08", language) + OutputAE(C08, 1)); //Patient's Middle Initial

            sb.Append(CodeDictionary.GetParsingInfo("F41", language) + OutputN(F41, 6)); //Original Office Sequence Number or Msg Num
            sb.Append(CodeDictionary.GetParsingInfo("F42", language) + OutputAN(F42, 14)); //Original Transaction Reference Number
            sb.Append(CodeDictionary.GetParsingInfo("F43", language) + OutputA(F43, 1)); //AttachmentSource
            sb.Append(CodeDictionary.GetParsingInfo("F44", language) + OutputN(F44, 2)); //Attachment Count

            foreach (var attachments in _Attachments)
            {
                sb.Append(CodeDictionary.GetParsingInfo("F49", language) + OutputN(attachments.F49, 2)); //AttachmentNumber
                sb.Append(CodeDictionary.GetParsingInfo("F45", language) + OutputAN(attachments.F45, 3)); //AttachmentType
                sb.Append(CodeDictionary.GetParsingInfo("F46", language) + OutputN(attachments.F46, 7)); //AttachmentLength
                sb.Append(CodeDictionary.GetParsingInfo("F48", language) + OutputQUATAVIODate(attachments.F48, 8, true)); //AttachmentFileDate
                sb.Append(CodeDictionary.GetParsingInfo("F47", language) + OutputAN(attachments.F47, attachments.F46)); //Attachment
            }

            if (includeHeaderFooter)
                sb.Append(CodeDictionary.GetParsedVersionFooter(language));

            return sb.ToString();
        }

        public override string GetDeIdentifiedVersion()
        {
            var sb = new StringBuilder();

            sb.Append(OutputAN(A01, 12)); //Carrier's Network Number
            // A fixed value replaces the office sequence number so it cannot be traced back to a
            // real transaction.
            sb.Append("000001"); //remove office sequence number
            sb.Append(OutputAN(A03, 2)); //Transaction Type
            sb.Append(OutputAN(A04, 2)); //Response Status
            sb.Append(OutputN(A05, 6)); //Sender ID
            sb.Append(OutputAN(A06, 3)); //SoftwareSystemID
            sb.Append(OutputN(A10, 1)); //Encryption
            sb.Append(OutputTempMsgLength("*******", 7)); //Message Length
            sb.Append(OutputN(A09, 5)); //Carrier Transaction Counter

            sb.Append(OutputAN(B01, 9)); //Provider Number
            sb.Append(OutputAN(B02, 4)); //Office Number
            sb.Append(OutputAN(B07, 9)); //Receiving Provider Number
            sb.Append(OutputAN(B08, 4)); //Receiving Office Number

            sb.Append(OutputAN(C04, 1)); //Patient's Sex
            // Only the year of birth survives; day and month are masked by the extension method.
            sb.Append(C05.DeIdentifyDayAndMonth()); //Patient's Birthday
            sb.Append(new string('X', 25)); //Patient's Last Name
            sb.Append(new string('X', 15)); //Patient's First Name
            sb.Append('X'); //Patient's Middle Initial

            sb.Append(OutputN(F41, 6)); //Original Office Sequence Number or Msg Num
            sb.Append(new string('X', 14)); //Original Transaction Reference Number
            sb.Append(OutputA(F43, 1)); //AttachmentSource
            sb.Append(OutputN(F44, 2)); //Attachment Count

            foreach (var attachments in _Attachments)
            {
                sb.Append(OutputN(attachments.F49, 2)); //AttachmentNumber
                sb.Append(OutputAN(attachments.F45, 3)); //AttachmentType
                // Attachment data is dropped, so the length is zeroed to stay consistent with the
                // empty data that follows.
                sb.Append(new string('0', 7)); //AttachmentLength
                sb.Append(attachments.F48.DeIdentifyDay()); //AttachmentFileDate
                sb.Append(""); //Attachment
            }

            var messageLength = sb.Length;
            // The de-identified length is measured after the names and attachment data are
            // replaced, so it describes this shortened text, not the original message.
            sb = sb.Replace("*******", OutputN(messageLength, 7), 32, 7);
            return sb.ToString();
        }

        #endregion Parsing QUATAVIONet to Readable format

        #region Add or Remove Properties

        public override bool FieldCodeAdded(IndexedFieldDetail fieldDetail, out Type fieldDataType)
        {
            var wasFieldAdded = false;
            fieldDataType = typeof(string);

            var property = typeof(Attachments).GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(c => c.Name == fieldDetail.FieldCode);

            if (property != null &&
                TransactionsPropertyExistIn(property))
            {
                if (fieldDetail.Index != -1)
                {
                    // Placeholder attachments are added until the requested index exists, so
                    // asking for index 3 on an empty list creates four; if the index is already
                    // covered nothing is added and false is returned.
                    for (var i = _Attachments.Count; i <= fieldDetail.Index; i++)
                    {
                        fieldDataType = property.PropertyType;
                        _Attachments.Add(new Attachments(A03, A04));

                        wasFieldAdded = true;
                    }
                }
                else
                {
                    fieldDataType = property.PropertyType;
                    _Attachments.Add(new Attachments(A03, A04));

                    wasFieldAdded = true;
                }
            }

            // Count and length are recomputed on every call, even when nothing was added, so they
            // always match the list.
            F44 = _Attachments.Count;
            // The length comes from rendering the full message, since the placeholder in ToString
            // is replaced with the true length.
            A07 = ToString().Length;

            return wasFieldAdded;
        }

        /// <summary>
        /// Attach a file to the message
        /// </summary>
        /// <param name="file">The file in byte form. Use <see cref="File.ReadAllBytes(string)"/> to get a byte[] of the file</param>
        /// <param name="fileType">The AttachmentFileType of the file.</param>
        /// <param name="fileDate">The date of the attachment</param>
        /// <returns>The index of the attachment form the Attachments collection</returns>
        /// <exception cref="MaximumLimitReachedException">Thrown when you are trying to have more then 30 attachments on a message or when the file size exceeds 9,999,999 when encoded to CDAnet</exception>
        public int AddAttachment(byte[] file, AttachmentFileType fileType, DateTime? fileDate = null)
        {
            // This is checked before encoding so an oversized batch fails without spending time on
            // a large Base64 conversion.
            if (_Attachments.Count >= 30)
                throw new MaximumLimitReachedException("Cannot attach more than 30 files");

            var encodedFile = Convert.ToBase64String(file);

            // Base64 makes data about four thirds larger, so the raw file must be under roughly
            // 7.5 million bytes to fit the 7-digit length field.
            if (encodedFile.Length > 9999999) //7 digits is the cutoff
                throw new MaximumLimitReachedException("File too large to send using CDAnet");

            // The whole message length is also 7 digits, so the new data plus the current message
            // must still fit.
            if (A07 + encodedFile.Length > 9999999)
                throw new MaximumLimitReachedException("File too large to add");

            if (fileDate == null)
                fileDate = DateTime.Today;

            // Numbers continue from the last attachment rather than from the count, so after a
            // removal the next number follows the highest remaining one.
            var attachmentNumber = _Attachments.Any() ? _Attachments.Last().AttachmentNumber + 1 : 1;

            var attachment = new Attachments(A03, A04)
            {
                AttachmentNumber = ParseAndValidateN(attachmentNumber, FieldValidators.F49Validator),
                AttachmentType = (AttachmentFileType)Enum.Parse(typeof(AttachmentFileType),
                    ParseAndValidateAN(fileType.ToString(), FieldValidators.F45Validator)),
                AttachmentLength = ParseAndValidateN(encodedFile.Length, FieldValidators.F46Validator),
                AttachmentFileDate = ParseAndValidateQUATAVIODate((DateTime)fileDate, FieldValidators.F48Validator),
                Attachment = ParseAndValidateAny("F47", encodedFile, 0, encodedFile.Length, 0, 143, true)
            };

            return AddAttachment(attachment);
        }

        private int AddAttachment(Attachments attachment)
        {
            // Repeated here because this overload is the one that actually adds, whichever public
            // overload called it.
            if (_Attachments.Count >= 30)
                throw new MaximumLimitReachedException("Cannot attach more than 30 files");

            _Attachments.Add(attachment);
            AttachmentCount = ParseAndValidateN(_Attachments.Count, FieldValidators.F44Validator);

            // The length must be refreshed after every change in the list or the header would
            // describe a different message.
            SetMessageLength();

            // Returns the position in the list, which is what DecodeAttachment and SaveAttachment
            // take, not the F49 attachment number.
            return _Attachments.IndexOf(attachment);
        }

        /// <summary>
        /// Attach a file to the message
        /// </summary>
        /// <param name="filePath">This should be the Full file path + file (eg. c:\somefolder\200012312100.PNG)</param>
        /// <param name="fileType">The AttachmentFileType of the file.</param>
        /// <returns>The index of the attachment form the Attachments collection</returns>
        /// <exception cref="MaximumLimitReachedException">Thrown when you are trying to have more then 30 attachments on a message or when the file size exceeds 9,999,999 when encoded to CDAnet</exception>
        public int AddAttachment(string filePath, AttachmentFileType fileType)
        {
            // Checked before reading the file so a full message does not cost a disk read.
            if (_Attachments.Count >= 30)
                throw new MaximumLimitReachedException("Cannot attach more than 30 files");

            var file = new FileInfo(filePath);

            // The file's last write time becomes the attachment date instead of today.
            return AddAttachment(File.ReadAllBytes(filePath), fileType, file.LastWriteTime);
        }

        /// <summary>
        /// Remove attachment from the message
        /// </summary>
        /// <param name="attachmentNumber">The CDAnet F49 attachment number you want to remove</param>
        public void RemoveAttachment(int attachmentNumber)
        {
            // Removal is by F49 attachment number, not by list position; an unknown number removes
            // nothing but still refreshes the count and length.
            _Attachments.RemoveAll(p => p.AttachmentNumber == attachmentNumber);
            // Reordering after removal keeps the remaining attachments in the order the message is
            // written in.
            OrderAttachments(_Attachments);

            AttachmentCount = ParseAndValidateN(_Attachments.Count, FieldValidators.F44Validator);
            SetMessageLength();
        }

        /// <summary>
        /// Decodes the message at the given attachment index to a byte[] so it can be saved (or transmitted in the correct format).
        /// </summary>
        /// <param name="index">The index of the attachment to decode</param>
        /// <returns>A byte[] representation of the attachment</returns>
        public byte[] DecodeAttachment(int index)
        {
            var attachment = ReflectionHelper.GetAtIndex(_Attachments, index);

            if (attachment == null)
                throw new IndexOutOfRangeException($"No attachment found at Index: {index}");

            return Convert.FromBase64String(attachment.Attachment);
        }

        /// <summary>
        /// Decode and save the attachment on the given file path.
        /// </summary>
        /// <param name="index">The index of the attachment to save</param>
        /// <param name="fileFolder">This should be the location you want to save the attachment without the filename</param>
        /// <param name="fileName">
        /// The name you want to save the attachment as.
        /// If not supplied the attachmentNumber_dateOfAttachment.AttachmentType is used
        /// Be sure to add the extension if a custom name is supplied
        /// </param>
        public void SaveAttachment(int index, string fileFolder, string fileName = null)
        {
            var attachment = ReflectionHelper.GetAtIndex(_Attachments, index);

            if (attachment == null)
                throw new IndexOutOfRangeException($"No attachment found at Index: {index}");

            if (string.IsNullOrWhiteSpace(fileName))
                fileName = $"{attachment.AttachmentNumber}_{attachment.AttachmentFileDate:yyyyMMdd}.{attachment.AttachmentType.ToString().ToLowerInvariant()}";

            var fullpath = Path.Combine(fileFolder, fileName);

            var decodedAttachment = Convert.FromBase64String(attachment.Attachment);

            // An existing file at this path is replaced.
            File.WriteAllBytes(fullpath, decodedAttachment);
        }

        #endregion Add or Remove Properties
    }
}
