/*
 * Builds, parses and prints a version 04 attachment response as one fixed-width text record. Each
 * wire field lives in a coded property (A11, G01, G05 and so on), and a named property in front of
 * it runs the matching FieldValidators check on every set. LoadMessage reads those fields from
 * fixed offsets. ToString, GetParsedVersion and GetDeIdentifiedVersion write them back out in the
 * same order, followed by the repeating error codes and display messages. The counts G06 and G31
 * must match the two lists, and the add, remove and FieldCodeAdded methods keep them in step
 * before refreshing the message length.
 */
using CDAnetMessage.Validators;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text;

namespace CDAnetMessage.Version4
{
    /// <summary>
    /// Please refer to Attachment Response Format Version 04
    /// </summary>
    public class AttachmentResponse : CDAnetMessage
    {
        /// <summary>
        /// Repeating field, maximum of 10 codes
        /// </summary>
        private List<Errors> _Errors { get; set; } = new List<Errors>();

        /// <summary>
        /// Repeating field, maximum of 40 messages
        /// </summary>
        private List<Messages> _Messages { get; set; } = new List<Messages>();

        /// <summary>
        /// Default Constructor, used for loading existing AttachmentResponse Messages
        /// </summary>
        public AttachmentResponse() { }

        /// <summary>
        /// New AttachmentResponse New Message
        /// </summary>
        public AttachmentResponse(string quatavioProviderNumber, string providerOfficeNumber, int carrierIdentificationNumber, int officeSequenceNumber, string transactionReferenceNumber, ResponseStatus responseStatus, string dispositionMessage = "", string prefix = "HD*") : base(quatavioProviderNumber, providerOfficeNumber, carrierIdentificationNumber, officeSequenceNumber, prefix)
        {
            // Starts from empty lists with both counts at zero, so a new response carries no error
            // codes or display messages until AddError or AddDisplayMessage is called.
            _Errors.Clear();
            NumberofErrorCodes = 0;
            _Messages.Clear();
            DisplayMessageCount = 0;
            TransactionReferenceNumber = transactionReferenceNumber;
            ResponseStatus = responseStatus;
            DispositionMessage = dispositionMessage;

            // Runs last so it sees every field assigned above.
            SetMessageLength();
        }

        /// <summary>
        /// New Attachment Response Message based off an Attachment Message
        /// </summary>
        /// <param name="attachment"></param>
        public AttachmentResponse(Attachment attachment, string dispositionMessage = "", ResponseStatus responseStatus = ResponseStatus.Accepted)
        {
            _Errors.Clear();
            NumberofErrorCodes = 0;
            _Messages.Clear();
            DisplayMessageCount = 0;

            // Copies the header fields from the attachment so the response is addressed to the
            // same provider, office, carrier and office sequence number.
            TransactionPrefix = attachment.TransactionPrefix;
            OfficeSequenceNumber = attachment.OfficeSequenceNumber;
            CarrierIdentificationNumber = attachment.CarrierIdentificationNumber;
            QUATAVIOProviderNumber = attachment.QUATAVIOProviderNumber;
            ProviderOfficeNumber = attachment.ProviderOfficeNumber;
            DispositionMessage = dispositionMessage;
            ResponseStatus = responseStatus;
            // Called after the fields are set so it works from their final values.
            SetMessageLength();
        }

        /// <summary>
        /// Fixed version and message type codes written into the header; each Messages entry is
        /// also constructed with these two values.
        /// </summary>
        public override string A03 => "04";
        public override string A04 => "19";

        /// <summary>
        /// A11 - Mailbox Indicator
        /// </summary>
        public string A11
        {
            // A11 starts null and neither constructor sets it, so reading MailboxIndicator before
            // a set or a LoadMessage call fails.
            get; private set;
        }
        [IgnoreSetDefault]
        public MailboxIndicator MailboxIndicator
        {
            // The enum's underlying value is the character itself. The first character of A11
            // therefore casts straight to MailboxIndicator, and the setter casts back to a
            // one-character string.
            get => (MailboxIndicator)A11[0];
            set => A11 = ParseAndValidateA(((char)value).ToString(), FieldValidators.A11Validator);
        }

        /// <summary>
        /// G01 - Transaction Reference Number
        /// </summary>
        public string G01
        {
            get; private set;
        }
        [IgnoreSetDefault]
        public string TransactionReferenceNumber
        {
            get => G01;
            set => G01 = ParseAndValidateAN(value, FieldValidators.G01Validator);
        }

        /// <summary>
        /// G05 - Response Status
        /// </summary>
        public string G05
        {
            get; private set;
        }
        [IgnoreSetDefault]
        public ResponseStatus ResponseStatus
        {
            // Same character-to-enum scheme as MailboxIndicator.
            get => (ResponseStatus)G05[0];
            set => G05 = ParseAndValidateA(((char)value).ToString(), FieldValidators.G05Validator);
        }

        /// <summary>
        /// G06 - Number of Error Codes
        /// </summary>
        public int G06
        {
            get; private set;
        }
        [IgnoreSetDefault]
        public int NumberofErrorCodes
        {
            get => G06;
            // Only the value check runs here and the error list is not changed, so AddError and
            // RemoveError set this from the list count.
            set => G06 = ParseAndValidateN(value, FieldValidators.G06Validator);
        }

        /// <summary>
        /// G07 - Disposition Message
        /// </summary>
        public string G07
        {
            get; private set;
        }
        [IgnoreSetDefault]
        public string DispositionMessage
        {
            get => G07;
            set => G07 = ParseAndValidateAEN(value, FieldValidators.G07Validator);
        }

        /// <summary>
        /// G31 - Display Message Count
        /// </summary>
        public int G31
        {
            get; private set;
        }
        [IgnoreSetDefault]
        public int DisplayMessageCount
        {
            get => G31;
            set => G31 = ParseAndValidateN(value, FieldValidators.G31Validator);
        }

        /// <summary>
        /// G08 - Error Code
        /// </summary>
        [IgnoreSetDefault]
        public ReadOnlyCollection<Errors> Errors => _Errors.AsReadOnly();

        /// <summary>
        /// G32 - Display Message
        /// </summary>
        [IgnoreSetDefault]
        public ReadOnlyCollection<Messages> Messages => _Messages.AsReadOnly();
        /// <summary>
        /// Clears both lists first so loading into a reused instance does not append to earlier
        /// entries. Base parsing then runs before the fields from offset 28 are read.
        /// </summary>
        public override void LoadMessage(string payload)
        {
            _Errors.Clear();
            _Messages.Clear();
            base.LoadMessage(payload);

            // Offsets follow the widths written by ToString. A07 starts at 12+6+2+2+6 = 28, then
            // come A11 at 33, B01 at 34, B02 at 43, G01 at 47, G05 at 61, G06 at 62, G07 at 64 and
            // G31 at 139.
            A07 = ParseAndValidateN(payload, 28, FieldValidators.A07V4Validator);
            A11 = ParseAndValidateA(payload, 33, FieldValidators.A11Validator);
            B01 = ParseAndValidateAN(payload, 34, FieldValidators.B01Validator);
            B02 = ParseAndValidateAN(payload, 43, FieldValidators.B02Validator);
            G01 = ParseAndValidateAN(payload, 47, FieldValidators.G01Validator);
            G05 = ParseAndValidateA(payload, 61, FieldValidators.G05Validator);
            G06 = ParseAndValidateN(payload, 62, FieldValidators.G06Validator);
            G07 = ParseAndValidateAEN(payload, 64, FieldValidators.G07Validator);
            G31 = ParseAndValidateN(payload, 139, FieldValidators.G31Validator);

            // The fixed part ends at 139+2 = 141. Error codes follow at 3 characters each, then
            // display messages at 75 each. With G06 = 2 and G31 = 1, the codes sit at 141 and 144,
            // the message at 147, and the record ends at 222.
            int index = 141;
            for (int i = 1; i <= G06; i++)
            {
                _Errors.Add(new Errors
                {
                    G08 = ParseAndValidateN(payload, index, FieldValidators.G08Validator)
                });

                index += 3;
            }

            // index carries on from where the error loop stopped, so messages are read only after
            // all G06 codes.
            for (int i = 1; i <= G31; i++)
            {
                _Messages.Add(new Messages(A03, A04)
                {
                    G32 = ParseAndValidateAEN(payload, index, FieldValidators.G32Validator)
                });

                index += 75;
            }
        }
        /// <summary>
        /// Adds no checks of its own beyond the base validation.
        /// </summary>
        public override void Validate()
        {
            base.Validate();
        }
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            // Field order and widths here must match the offsets read in LoadMessage.
            sb.Append(OutputAN(A01, 12));
            sb.Append(OutputN(A02, 6));
            sb.Append(OutputAN(A03, 2));
            sb.Append(OutputAN(A04, 2));
            sb.Append(OutputN(A05, 6));
            // A five-character placeholder stands in for A07 so the total length can be counted
            // before its value is known.
            sb.Append(OutputTempMsgLength("*****", 5));
            sb.Append(OutputAN(A11, 1));
            sb.Append(OutputAN(B01, 9));
            sb.Append(OutputAN(B02, 4));
            sb.Append(OutputAN(G01, 14));
            sb.Append(OutputA(G05, 1));
            sb.Append(OutputN(G06, 2));
            sb.Append(OutputAN(G07, 75));
            sb.Append(OutputN(G31, 2));

            foreach (Errors errors in _Errors)
            {
                sb.Append(OutputN(errors.G08, 3));
            }
            foreach (Messages messages in _Messages)
            {
                sb.Append(OutputAEN(messages.G32, 75));
            }

            // The placeholder has the same width as the final value, so this length already equals
            // the finished record's length. With no errors or messages it is 141.
            int length = sb.Length;
            // Replacing only within offsets 28 to 32 leaves any "*****" inside G07 or G32 text
            // untouched.
            sb = sb.Replace("*****", OutputN(length, 5), 28, 5);

            return sb.ToString();
        }
        /// <summary>
        /// Prints each field prefixed by its CodeDictionary label in the chosen language, in the
        /// same order as ToString. A07 is printed from the stored value rather than recounted.
        /// </summary>
        public override string GetParsedVersion(Language language, bool includeHeaderFooter = true)
        {
            StringBuilder sb = new StringBuilder();

            // The header and footer are added only when includeHeaderFooter is true, so the body
            // can be embedded in a larger printout.
            if (includeHeaderFooter)
            {
                sb.Append(CodeDictionary.GetParsedVersionHeader(language));
            }

            sb.Append(CodeDictionary.GetParsingInfo("A01", language) + OutputAN(A01, 12));
            sb.Append(CodeDictionary.GetParsingInfo("A02", language) + OutputN(A02, 6));
            sb.Append(CodeDictionary.GetParsingInfo("A03", language) + OutputAN(A03, 2));
            sb.Append(CodeDictionary.GetParsingInfo("A04", language) + OutputAN(A04, 2));
            sb.Append(CodeDictionary.GetParsingInfo("A05", language) + OutputN(A05, 6));
            sb.Append(CodeDictionary.GetParsingInfo("A07", language) + OutputN(A07, 5));
            sb.Append(CodeDictionary.GetParsingInfo("A11", language) + OutputA(A11, 1));
            sb.Append(CodeDictionary.GetParsingInfo("B01", language) + OutputAN(B01, 9));
            sb.Append(CodeDictionary.GetParsingInfo("B02", language) + OutputAN(B02, 4));
            sb.Append(CodeDictionary.GetParsingInfo("G01", language) + OutputAN(G01, 14));
            sb.Append(CodeDictionary.GetParsingInfo("G05", language) + OutputA(G05, 1));
            sb.Append(CodeDictionary.GetParsingInfo("G06", language) + OutputN(G06, 2));
            sb.Append(CodeDictionary.GetParsingInfo("G07", language) + OutputAEN(G07, 75));
            sb.Append(CodeDictionary.GetParsingInfo("G31", language) + OutputN(G31, 2));

            foreach (Errors errors in _Errors)
            {
                sb.Append(CodeDictionary.GetParsingInfo("G08", language) + OutputN(errors.G08, 3));
            }
            foreach (Messages messages in _Messages)
            {
                sb.Append(CodeDictionary.GetParsingInfo("G32", language) + OutputAEN(messages.G32, 75));
            }

            if (includeHeaderFooter)
            {
                sb.Append(CodeDictionary.GetParsedVersionFooter(language));
            }

            return sb.ToString();
        }
        public override string GetDeIdentifiedVersion()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(OutputAN(A01, 12));
            // A02 and G01 are replaced by fixed filler ("000001" and fourteen X characters) of the
            // same widths. This keeps the offsets and the length computed below identical to
            // ToString.
            sb.Append("000001");
            sb.Append(OutputAN(A03, 2));
            sb.Append(OutputAN(A04, 2));
            sb.Append(OutputN(A05, 6));
            sb.Append(OutputTempMsgLength("*****", 5));
            sb.Append(OutputAN(A11, 1));
            sb.Append(OutputAN(B01, 9));
            sb.Append(OutputAN(B02, 4));
            sb.Append(new string('X', 14));
            sb.Append(OutputA(G05, 1));
            sb.Append(OutputN(G06, 2));
            sb.Append(OutputAN(G07, 75));
            sb.Append(OutputN(G31, 2));

            foreach (Errors errors in _Errors)
            {
                sb.Append(OutputN(errors.G08, 3));
            }
            foreach (Messages messages in _Messages)
            {
                sb.Append(OutputAEN(messages.G32, 75));
            }

            // Same in-place length substitution as ToString.
            int length = sb.Length;
            sb = sb.Replace("*****", OutputN(length, 5), 28, 5);

            return sb.ToString();
        }
        /// <summary>
        /// Grows the error or message list so a field code can be addressed by index, finding the
        /// code by reflection among the properties of Errors and then of Messages. fieldDataType
        /// reports the matched property's type and stays string when nothing is added. Both types
        /// are checked, so a code present on both grows both lists.
        /// </summary>
        public override bool FieldCodeAdded(IndexedFieldDetail fieldDetail, out Type fieldDataType)
        {
            bool codeAdded = false;
            fieldDataType = typeof(string);

            PropertyInfo propertyInfo = typeof(Errors).GetProperties(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).FirstOrDefault(p => p.Name == fieldDetail.FieldCode);
            if (propertyInfo != null && TransactionsPropertyExistIn(propertyInfo))
            {
                if (fieldDetail.Index != -1)
                {
                    // Pads the list up to and including Index. With an empty list and Index 2,
                    // entries 0, 1 and 2 are added. If the list already has more than Index
                    // entries, the loop does not run and nothing is added.
                    for (int i = _Errors.Count; i <= fieldDetail.Index; i++)
                    {
                        fieldDataType = propertyInfo.PropertyType;
                        _Errors.Add(new Errors { F07 = i + 1 });
                        codeAdded = true;
                    }
                }
                else
                {
                    // Index -1 means append a single new entry.
                    fieldDataType = propertyInfo.PropertyType;
                    _Errors.Add(new Errors());
                    codeAdded = true;
                }
            }

            propertyInfo = typeof(Messages).GetProperties(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).FirstOrDefault(p => p.Name == fieldDetail.FieldCode);
            if (propertyInfo != null && TransactionsPropertyExistIn(propertyInfo))
            {
                if (fieldDetail.Index != -1)
                {
                    for (int i = _Messages.Count; i <= fieldDetail.Index; i++)
                    {
                        fieldDataType = propertyInfo.PropertyType;
                        _Messages.Add(new Messages(A03, A04));
                        codeAdded = true;
                    }
                }
                else
                {
                    fieldDataType = propertyInfo.PropertyType;
                    _Messages.Add(new Messages(A03, A04));
                    codeAdded = true;
                }
            }

            // Counts are assigned directly from the list sizes, skipping the validators. A07 is
            // then recomputed from the full serialized length.
            G06 = _Errors.Count;
            G31 = _Messages.Count;
            A07 = ToString().Length;
            return codeAdded;
        }

        /// <summary>
        /// Add a new G08 - Error Code and set the G06 - Number of Error Codes
        /// </summary>
        /// <param name="errorCode"> Integer value from 1 - 999 (3 digits) that a specific error type</param>
        /// <returns>index</returns>
        public int AddError(int errorCode)
        {
            // Allows at most 10 error codes. The check runs before validation, so a full list
            // throws MaximumLimitReachedException even for a valid code.
            if (_Errors.Count >= 10)
            {
                throw new MaximumLimitReachedException("Cannot add more than 10 errors");
            }

            // The code is checked with the G08 rule before it is added, so an invalid code leaves
            // the list and count unchanged.
            Errors newError = new Errors
            {
                ErrorCode = ParseAndValidateN(errorCode, FieldValidators.G08Validator)
            };
            _Errors.Add(newError);

            // The count is updated before SetMessageLength so the length reflects the new entry.
            NumberofErrorCodes = _Errors.Count;
            SetMessageLength();

            // Returns the position IndexOf reports for the added object.
            return _Errors.IndexOf(newError);
        }

        /// <summary>
        /// Add a new Error
        /// </summary>
        /// <param name="error"></param>
        /// <returns>Index</returns>
        public int AddError(Errors error)
        {
            if (_Errors.Count >= 10)
            {
                throw new MaximumLimitReachedException("Cannot add more than 10 errors");
            }

            // Unlike the int overload, this adds the supplied entry without validating its code.
            _Errors.Add(error);

            NumberofErrorCodes = _Errors.Count;
            SetMessageLength();

            return _Errors.IndexOf(error);
        }

        /// <summary>
        /// Remove an existing Error
        /// </summary>
        /// <param name="error"></param>
        public void RemoveError(Errors error)
        {
            // If the entry is not in the list, nothing is removed and the count stays the same.
            _Errors.Remove(error);

            NumberofErrorCodes = _Errors.Count;
            SetMessageLength();
        }

        /// <summary>
        /// Set a new value for an existing Error Code by index
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        public void SetErrorCode(int index, int value)
        {
            // A null result from GetAtIndex is turned into ArgumentOutOfRangeException.
            Errors error = _Errors.GetAtIndex(index);

            if (error == null)
            {
                throw new ArgumentOutOfRangeException($"Error does not exist for Index: {index}");
            }

            SetErrorCode(error, value);
        }

        /// <summary>
        /// Set a new value for an existing Error Code
        /// </summary>
        /// <param name="error"></param>
        /// <param name="value"></param>
        public void SetErrorCode(Errors error, int value)
        {
            // Changing a code keeps both its fixed 3-character width and the count, so the message
            // length is not refreshed here.
            error.ErrorCode = ParseAndValidateN(value, FieldValidators.G08Validator);
        }

        /// <summary>
        /// Add a new G32 - Display Message and set the G31 - Display Message Count
        /// </summary>
        /// <param name="message"></param>
        /// <returns>index</returns>
        public int AddDisplayMessage(string message)
        {
            // Allows at most 40 display messages. A full list throws before the text is validated.
            if (_Messages.Count >= 40)
            {
                throw new MaximumLimitReachedException("Cannot add more than 40 display messages");
            }

            // The text is checked with the G32 rule, and the entry carries the response's version
            // and type codes.
            Messages newMessages = new Messages(A03, A04)
            {
                DisplayMessage = ParseAndValidateAEN(message, FieldValidators.G32Validator)
            };
            _Messages.Add(newMessages);

            DisplayMessageCount = _Messages.Count;
            SetMessageLength();

            return _Messages.IndexOf(newMessages);
        }

        /// <summary>
        /// Remove an existing Display Message
        /// </summary>
        /// <param name="displayMessage"></param>
        public void RemoveDisplayMessage(Messages displayMessage)
        {
            // Removing a message that is not in the list leaves the count unchanged.
            _Messages.Remove(displayMessage);

            DisplayMessageCount = _Messages.Count;
            SetMessageLength();
        }

        /// <summary>
        /// Set new value for existing Display Message
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        public void SetDisplayMessage(int index, string value)
        {
            // Same lookup and exception as SetErrorCode by index.
            Messages message = _Messages.GetAtIndex(index);

            if (message == null)
            {
                throw new ArgumentOutOfRangeException($"Message does not exist for Index: {index}");
            }

            SetDisplayMessage(message, value);
        }

        /// <summary>
        /// Set new value for existing Display Message
        /// </summary>
        /// <param name="message"></param>
        /// <param name="value"></param>
        public void SetDisplayMessage(Messages message, string value)
        {
            // Each message occupies a fixed 75 characters, so replacing the text needs no count or
            // length update.
            message.DisplayMessage = ParseAndValidateAEN(value, FieldValidators.G32Validator);
        }
    }
}
