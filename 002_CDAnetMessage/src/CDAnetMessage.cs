using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace CDAnetMessage;

/// <summary>
/// Header for every message in CDAnet format
/// </summary>
public abstract class CDAnetMessage
{
    /// <summary>
    /// Information about the validation errors on the CDAnet message
    /// </summary>
    public List<Errors> ValidationErrors { get; internal set; } = new List<Errors>();

    public CDAnetMessage()
    {
        // OutstandingTransactionsAck and InvalidTransaction are skipped because their A03/A04 do
        // not correspond to a listed version and transaction code. Filling defaults by reflection
        // and measuring ToString() on them would not give a meaningful header.
        if (this.GetType() != typeof(Version2.OutstandingTransactionsAck) && this.GetType() != typeof(InvalidTransaction))
        {
            // Defaults must be filled in before SetMessageLength, since the length is measured
            // from ToString() of the populated fields. If the order were reversed, A07 would
            // describe an empty message.
            ReflectionHelper.SetDefaultValue(this, A03, A04); //Set base values and the header values which are overridden by the inheritted messages
            // This is a virtual call made from the constructor, so it runs the derived ToString()
            // before the derived constructor body has run. Only field initializers and the
            // reflection defaults are in place at that point.
            SetMessageLength();
        }
    }

    public CDAnetMessage(string quatavioProviderNumber, string providerOfficeNumber, int carrierIdentificationNumber, int officeSequenceNumber, string prefix = "HD*")
    {
        if (this.GetType() != typeof(Version2.OutstandingTransactionsAck) && this.GetType() != typeof(InvalidTransaction))
        {
            // This follows the same order as the parameterless constructor. The header values
            // assigned below change field content but do not recompute A07; any of them whose
            // width differs from its default leaves MessageLength stale until SetMessageLength is
            // called again.
            ReflectionHelper.SetDefaultValue(this, A03, A04); //Set base values and the header values which are overridden by the inheritted messages
            SetMessageLength();
        }

        // Each of these setters validates its value and records failures in ValidationErrors
        // instead of throwing, so the constructor still succeeds when the arguments are out of
        // range.
        QUATAVIOProviderNumber = quatavioProviderNumber;
        ProviderOfficeNumber = providerOfficeNumber;
        CarrierIdentificationNumber = carrierIdentificationNumber;
        OfficeSequenceNumber = officeSequenceNumber;
        TransactionPrefix = prefix;
    }

    /// <summary>
    /// Sets the message length from the current CDAnet message
    /// </summary>
    public virtual void SetMessageLength()
    {
        MessageLength = ToString().Length;
    }

    /// <summary>
    /// Numbers the procedure lines in list order starting from 1
    /// </summary>
    /// <param name="procedures">The procedures to be numbered</param>
    public virtual void OrderProcedures(List<Procedures> procedures)
    {
        for (int i = 0; i < procedures.Count; i++)
        {
            // Numbering starts at 1. Line 0 is used elsewhere as the key for errors that apply to
            // the message header rather than a procedure line.
            procedures[i].ProcedureLineNumber = i + 1;
        }
    }

    /// <summary>
    /// Numbers the procedure explanation lines in list order starting from 1
    /// </summary>
    /// <param name="procedureExplanations">The procedure explanations to be numbered</param>
    public virtual void OrderProcedureExplanations(List<ProcedureExplanations> procedureExplanations)
    {
        for (int i = 0; i < procedureExplanations.Count; i++)
        {
            procedureExplanations[i].ProcedureLineNumber = i + 1;
        }
    }

    /// <summary>
    /// Numbers the attachments in list order starting from 1
    /// </summary>
    /// <param name="attachments">The attachments to be numbered</param>
    public virtual void OrderAttachments(List<Attachments> attachments)
    {
        for (int i = 0; i < attachments.Count; i++)
        {
            attachments[i].AttachmentNumber = i + 1;
        }
    }

    /// <summary>
    /// Checks whether the property applies to this message's version and transaction code
    /// </summary>
    /// <param name="propertyInfo">The property to check</param>
    /// <returns>True if the property has no restriction or is listed for this version and transaction code</returns>
    protected virtual bool TransactionsPropertyExistIn(PropertyInfo propertyInfo)
    {
        var attribute = propertyInfo.GetCustomAttribute<SetOnlyIfExistInTxnAttribute>(false);
        if (attribute == null)
            return true;

        // The attribute value is a comma-separated list of "version:code" pairs, for example
        // "04:01,04:09". The pair built here from A03 and A04 must match an entry exactly,
        // including the two-digit zero padding.
        return attribute.TransactionsPropertyExistIn.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).Any(v => v == A03 + ":" + A04);
    }

    #region Common - Header Items

    #region Properties

    #region Transaction Prefix

    /// <summary>
    /// Indicates the beginning of a transaction: HD* Zero Length Char,A03
    /// </summary>
    public string A01
    {
        get { return _a01; }
        internal set { _a01 = value; }
    }
    private string _a01;

    /// <summary>
    /// Indicates the beginning of a transaction: HD* Zero Length Char,A03
    /// </summary>
    [IgnoreSetDefault]
    public string TransactionPrefix
    {
        get { return _a01; }
        set { _a01 = ParseAndValidateAN(value, FieldValidators.A01Validator, 0, false); }
    }

    #endregion


    #region Office Sequence Number

    /// <summary>
    /// Number used to identify the sequence of the message (01-99)
    /// </summary>
    public int A02
    {
        get { return _a02; }
        internal set { _a02 = value; }
    }
    private int _a02 = 0;

    /// <summary>
    /// Number used to identify the sequence of the message (01-99)
    /// </summary>
    [IgnoreSetDefault]
    public int ProvidersSequenceNumber
    {
        get { return _a02; }
        set { _a02 = ParseAndValidateN(value, FieldValidators.A02Validator, 0, false); }
    }

    /// <summary>
    /// Number used to identify the sequence of the message (01-99)
    /// </summary>
    [IgnoreSetDefault]
    public int OfficeSequenceNumber
    {
        get { return _a02; }
        set { _a02 = ParseAndValidateN(value, FieldValidators.A02Validator, 0, false); }
    }

    #endregion


    #region Format Version Number

    /// <summary>
    /// The CDAnet predefined version format (Set in constant).
    /// </summary>
    public virtual string A03 { get; }

    /// <summary>
    /// The CDAnet predefined version format (Set in constant).
    /// </summary>
    [IgnoreSetDefault]
    public virtual string FormatVersionNumber { get { return A03; } }

    #endregion


    #region Transaction Type Code

    /// <summary>
    /// Transaction Type Code (transaction from HD*)
    /// </summary>
    public virtual string A04 { get; }

    /// <summary>
    /// Transaction Type Code (transaction from HD*)
    /// </summary>
    [IgnoreSetDefault]
    public virtual string TransactionCode { get { return A04; } }

    #endregion


    #region Carrier Identification Number

    /// <summary>
    /// Provincial Common Claim Payer Number
    /// </summary>
    public int A05
    {
        get { return _a05; }
        internal set { _a05 = value; }
    }
    private int _a05;

    /// <summary>
    /// Provincial Common Claim Payer Number
    /// </summary>
    [IgnoreSetDefault]
    public int CarrierIdentificationNumber
    {
        get { return _a05; }
        set { _a05 = ParseAndValidateN(value, FieldValidators.A05Validator, 0, false); }
    }

    #endregion


    #region MessageLength

    /// <summary>
    /// Length of CDAnet message excluding the undetermined length field
    /// </summary>
    public int A07
    {
        get { return _a07; }
        internal set { _a07 = value; }
    }
    private int _a07;

    /// <summary>
    /// Length of CDAnet message excluding the undetermined length field
    /// </summary>
    [IgnoreSetDefault]
    public int MessageLength
    {
        get { return _a07; }
        // The validator is chosen from A03 and A04, so this setter depends on those overridden
        // properties already returning their final values. Version 02 always uses the V2 rule, and
        // transaction 09 in any other version uses the attachment rule.
        set { _a07 = ParseAndValidateN(value, A03 == "02" ? FieldValidators.A07V2Validator : A04 == "09" ? FieldValidators.V4AttachmentMessageLengthValidator : FieldValidators.A07V4Validator, 0, false); } //Transaction code 09 (V4 Attachment) doesn't fit into the regular length validator
    }
    #endregion


    #region QUATAVIO Provider Number

    /// <summary>
    /// QUATAVIO Certified Provider number 
    /// </summary>
    public string B01
    {
        get { return _b01; }
        internal set { _b01 = value; }
    }
    private string _b01;

    /// <summary>
    /// QUATAVIO Certified Provider number 
    /// </summary>
    [IgnoreSetDefault]
    public string QUATAVIOProviderNumber
    {
        get { return _b01; }
        set { _b01 = ParseAndValidateAN(value, FieldValidators.B01Validator, 0, false); }
    }

    #endregion


    #region Provider Office Number

    /// <summary>
    /// Provider Office Number
    /// </summary>
    public string B02
    {
        get { return _b02; }
        internal set { _b02 = value; }
    }
    private string _b02;

    /// <summary>
    /// Provider Office Number
    /// </summary>
    [IgnoreSetDefault]
    public string ProviderOfficeNumber
    {
        get { return _b02; }
        set { _b02 = ParseAndValidateAN(value, FieldValidators.B02Validator, 0, false); }
    }

    #endregion

    #endregion


    /// <summary>
    /// Method for loading CDAnet message
    /// </summary>
    /// <param name="payload">Message payload</param>
    public virtual void LoadMessage(string payload)
    {
        // The prefix field is read from index 0 of the payload, and the sequence number is read
        // from index 12.
        A01 = ParseAndValidateAN(payload, 0, FieldValidators.A01Validator); //Transaction prefix starts at index: 0 right after HD
        A02 = ParseAndValidateN(payload, 12, FieldValidators.A02Validator);
        // Transactions 15, 16 and 24, and transaction 04 under version 02, carry no carrier number
        // at offset 22. For these A05 keeps its previous value rather than being parsed.
        if (A04 != "15" && A04 != "16" && A04 != "24" && !(A03 == "02" && A04 == "04")) //Transactions that doesn't require QUATAVIO Payer Number
            A05 = ParseAndValidateN(payload, 22, FieldValidators.A05Validator);
    }

    /// <summary>
    /// Method for validating CDAnet message
    /// </summary>
    public virtual void Validate()
    {
        if (A03 != "02" && A03 != "04") //We Don't support this version yet
            AddValidationError(0, 3, nameof(A03), A03);

        // Only one transaction table is checked, chosen by A03. A version other than 02 or 04
        // therefore reports error 3 but does not report error 4.
        if (A03 == "02" && !ValidVersion2TransactionTypeCodes.Contains(A04)) //Invalid transaction type code based on the Version
            AddValidationError(0, 4, nameof(A04), A04);

        else if (A03 == "04" && !ValidVersion4TransactionTypeCodes.Contains(A04)) //Invalid transaction type code based on the Version
            AddValidationError(0, 4, nameof(A04), A04);

        // A07 is compared against the freshly serialised message. Any change to fields after the
        // length was set produces error 44 until SetMessageLength is called again.
        if (ToString().Length != A07) //Message length pre-check is not successful
            AddValidationError(0, 44, nameof(A07), A07.ToString());
    }

    /// <summary>
    /// QUATAVIO message in string
    /// </summary>
    /// <returns>The CDAnet message format</returns>
    public virtual string ToString()
    {
        return "";
    }

    /// <summary>
    /// QUATAVIO message in parsed format string
    /// </summary>
    /// <param name="language">The language select for parsed label: English, French or English Short</param>
    /// <param name="includeHeaderFooter">Flag to skip Header and Footer items or not</param>
    /// <returns>The CDAnet message format</returns>
    public virtual string GetParsedVersion(Language language, bool includeHeaderFooter = true)
    {
        return "";
    }

    /// <summary>
    /// De-identified QUATAVIO message in string
    /// </summary>
    /// <returns>The CDAnet message format</returns>
    public virtual string GetDeIdentifiedVersion()
    {
        return "";
    }

    /// <summary>
    /// Gets CDAnet header or detail item by field code using reflection
    /// </summary>
    /// <param name="fieldCode">Indicates the CDAnet fields in header and properties such as A01</param>
    /// <returns>The property object</returns>
    public virtual object GetProperty(string fieldCode)
    {
        return ReflectionHelper.GetProperty(this, fieldCode, null, null);
    }

    /// <summary>
    /// Set CDAnet header or detail item by field code using reflection
    /// </summary>
    /// <param name="fieldCode">Indicates the CDAnet fields in header and properties such as A01</param>
    /// <param name="value">Property value to be set</param>
    /// <returns>Returns true if sets the property successfully.</returns>
    public virtual bool SetProperty(string fieldCode, object value)
    {
        var result = ReflectionHelper.SetProperty(this, fieldCode, value, null, null);
        // Validate runs after every set, even one that failed, so header errors such as 3, 4 and
        // 44 are re-evaluated against the new state.
        Validate();
        return result;
    }

    #region Output QUATAVIO Format

    /// <summary>
    /// Output string in QUATAVIO temporary message length format.
    /// </summary>
    /// <param name="value">String to be padded</param>
    /// <param name="length">The length of message as required by QUATAVIO</param>
    /// <returns>Padded string</returns>
    protected string OutputTempMsgLength(string value, int length)
    {
        return OutputA(value, length);
    }

    /// <summary>
    /// Output string in QUATAVIO A format.
    /// </summary>
    /// <param name="value">String to be padded</param>
    /// <param name="length">The length of message as required by QUATAVIO</param>
    /// <returns>Padded string</returns>
    protected string OutputA(string value, int length)
    {
        if (value == null)
            return new string(' ', length);

        if (value.Length == length)
            return value;

        if (value.Length > length)
            return value.Substring(0, length);

        return value.PadRight(length, ' ');
    }

    /// <summary>
    /// Output string in QUATAVIO AN format.
    /// </summary>
    /// <param name="value">String to be padded</param>
    /// <param name="length">The length of message as required by QUATAVIO</param>
    /// <returns>Padded string</returns>
    protected string OutputAN(string value, int length)
    {
        return OutputA(value, length);
    }

    /// <summary>
    /// Output string in QUATAVIO AE format.
    /// </summary>
    /// <param name="value">String to be padded</param>
    /// <param name="length">The length of message as required by QUATAVIO</param>
    /// <returns>Padded string</returns>
    protected string OutputAE(string value, int length)
    {
        return OutputA(value, length);
    }

    /// <summary>
    /// Output string in QUATAVIO AEN format.
    /// </summary>
    /// <param name="value">String to be padded</param>
    /// <param name="length">The length of message as required by QUATAVIO</param>
    /// <returns>Padded string</returns>
    protected string OutputAEN(string value, int length)
    {
        return OutputA(value, length);
    }

    /// <summary>
    /// Output string in QUATAVIO N format.
    /// </summary>
    /// <param name="value">String to be padded</param>
    /// <param name="length">The length of message as required by QUATAVIO</param>
    /// <returns>Padded string</returns>
    protected string OutputN(int value, int length)
    {
        // Numbers that are too wide keep their rightmost digits. For example, OutputN(12345, 3)
        // gives "345", and OutputN(7, 3) gives "007". A negative value keeps its '-' as part of
        // the text before padding.
        var stringInt = String.Format("{0}", value);
        if (stringInt.Length > length)
            return stringInt.Substring(stringInt.Length - length, length);

        return stringInt.PadLeft(length, '0');
    }

    /// <summary>
    /// Output string in QUATAVIO D format and signed format.
    /// </summary>
    /// <param name="value">The double to convert from</param>
    /// <param name="length">The length of message as required by QUATAVIO</param>
    /// <param name="parsedVersion">UnSigned</param>
    /// <returns>Padded string</returns>
    protected string OutputD(double value, int length, bool parsedVersion = false)
    {
        if (parsedVersion)
        {
            return value.ToString("0.00", CultureInfo.InvariantCulture);
        }

        bool isNegative = value < 0;

        double doubleAbsValue = Math.Abs(value);

        // The value is split into whole dollars and cents, then written with no decimal point. For
        // example, 12.5 becomes "12" and "50", giving "1250", which pads to "001250" at length 6.
        int dollars = (int)doubleAbsValue;
        // Rounding the fraction can produce 100, for example when the amount is 1.999. In that
        // case the cents carry into the dollars, so the result reads "200".
        int cents = (int)Math.Round((doubleAbsValue - dollars) * 100);
        if (cents >= 100) { dollars += 1; cents -= 100; }
        var dollarsText = string.Format("{0}", dollars);
        var centsText = string.Format("{0}", cents);
        // This pads cents to two digits, so 0.05 gives "05"; after the carry above they never
        // have more than two.
        centsText = new String('0', 2 - centsText.Length) + centsText;

        string final = String.Concat(dollarsText, centsText);
        if (isNegative)
        {
            // When the signed value is too wide, the leading digits are dropped and the '-' is
            // kept. For example, -1234.56 at length 5 gives "-3456".
            if (final.Length + 1 > length)
                return "-" + final.Substring((final.Length + 1) - length, length - 1);

            if (final.Length + 1 == length)
                return "-" + final;

            return "-" + new string('0', length - (final.Length + 1)) + final;
        }
        else
        {
            // The unsigned form drops any sign, so a negative amount in this branch could only
            // reach here if isNegative were false. Overflow keeps the rightmost digits.
            if (final.Length > length)
                return final.Substring(final.Length - length, length);

            return new string('0', length - final.Length) + final;
        }
    }

    /// <summary>
    /// Output string in QUATAVIO D format and with sign.
    /// </summary>
    /// <param name="value">The double to convert from</param>
    /// <param name="length">The length of message as required by QUATAVIO</param>
    /// <param name="parsedVersion">Signed</param>
    /// <returns>Padded string</returns>
    protected string OutputDWithSign(double value, int length, bool parsedVersion = false)
    {
        if (parsedVersion)
        {
            if (value < 0)
                return "-" + value.ToString("0.00", CultureInfo.InvariantCulture);
            else
                return "+" + value.ToString("0.00", CultureInfo.InvariantCulture);
        }

        bool isNegative = value < 0;

        double doubleAbsValue = Math.Abs(value);

        int dollars = (int)doubleAbsValue;
        int cents = (int)Math.Round((doubleAbsValue - dollars) * 100);
        if (cents >= 100) { dollars += 1; cents -= 100; }
        var dollarsText = string.Format("{0}", dollars);
        var centsText = string.Format("{0}", cents);
        centsText = new String('0', 2 - centsText.Length) + centsText;

        string final = String.Concat(dollarsText, centsText);
        if (isNegative)
        {
            if (final.Length + 1 > length)
                return "-" + final.Substring((final.Length + 1) - length, length - 1);

            if (final.Length + 1 == length)
                return "-" + final;

            return "-" + new string('0', length - (final.Length + 1)) + final;
        }
        else
        {
            // The positive form always reserves one character for '+'. For example, 12.5 at length
            // 6 gives "+01250".
            if (final.Length + 1 > length)
                return "+" + final.Substring((final.Length + 1) - length, length - 1);

            if (final.Length + 1 == length)
                return "+" + final;

            return "+" + new string('0', length - (final.Length + 1)) + final;
        }
    }

    /// <summary>
    /// Output string in QUATAVIO date format.
    /// </summary>
    /// <param name="value">DateTime</param>
    /// <param name="length">The length of message as required by QUATAVIO</param>
    /// <param name="parsedVersion">If this is for display: shows 2019-10-10</param>
    /// <returns>Padded string</returns>
    protected string OutputQUATAVIODate(DateTime value, int length, bool parsedVersion = false)
    {
        if (parsedVersion)
        {
            // This call uses the current culture, unlike the InvariantCulture used for amounts.
            return value.ToString("yyyy-MM-dd");
        }

        // MinValue is written as eight zeros. ParseAndValidateQUATAVIODate reads "00000000" back as
        // MinValue when the field is not mandatory.
        if (value == DateTime.MinValue)
            return "00000000";
        // The "u" format starts with "yyyy-MM-dd", and the dashes are removed by substring. The
        // length argument is not applied; the result is always eight characters.
        string final = string.Format("{0:u}", value);
        return final.Substring(0, 4) + final.Substring(5, 2) + final.Substring(8, 2);
    }

    #endregion


    #region Helpers

    #region ParseAndValidate to capture errors
    /// <summary>
    /// Parses and validate a string
    /// </summary>
    /// <param name="fieldCode">The field code</param>
    /// <param name="msg">Message payload</param>
    /// <param name="starting">Starting character in payload</param>
    /// <param name="length">Length to be parsed</param>
    /// <param name="procedureLineNumber">The line number related to the message if applicable</param>
    /// <param name="errorcode">Error code related to the validation error</param>
    /// <param name="validateBase64">Flag that enables base64 validation</param>
    /// <returns>The parsed string</returns>
    protected string ParseAndValidateAny(string fieldCode, string msg, int starting, int length, int procedureLineNumber, int errorcode, bool validateBase64 = false)
    {
        string result = null;
        try
        {
            RemoveValidationError(fieldCode, errorcode, procedureLineNumber);  //Remove any previous error.
            // Substring throws when starting plus length runs past the end of msg, so a short
            // payload is reported through the catch block. The length check on the next line only
            // guards the normal path.
            result = msg.Substring(starting, length);
            if (result.Length != length)
                AddValidationError(procedureLineNumber, errorcode, fieldCode, result);

            if (validateBase64)
            {
                if (!result.IsBase64String())
                    AddValidationError(procedureLineNumber, errorcode, fieldCode, result);
            }
        }
        catch (Exception)
        {
            // If Substring threw, result is still null here, so the recorded FieldValue is null.
            AddValidationError(procedureLineNumber, errorcode, fieldCode, result);
        }
        return result;
    }

    /// <summary>
    /// Parses and validate a string of A type
    /// </summary>
    /// <param name="msg">Message payload</param>
    /// <param name="starting">Starting character in payload</param>
    /// <param name="validator">Validator class includes field code, error code and validation logic</param>
    /// <param name="procedureLineNumber">The line number related to the message if applicable</param>
    /// <returns>The parsed string</returns>
    protected string ParseAndValidateA(string msg, int starting, Validators.StringValidator validator, int procedureLineNumber = 0)
    {
        string result = "";
        try
        {
            // On a successful substring, the inner overload is called with interalCall set, so it
            // does not clear the error that may have just been added for this field.
            result = msg.Substring(starting, validator.Length);
            if (result.Length != validator.Length) //Capture if substring is too short (e.g. payload is less than the starting + length)
                AddValidationError(procedureLineNumber, validator.ErrorCode, validator.FieldCode, result);

            return ParseAndValidateA(result, validator, procedureLineNumber, true);
        }
        catch (Exception)
        {
            AddValidationError(procedureLineNumber, validator.ErrorCode, validator.FieldCode, result);
        }
        return result;
    }

    /// <summary>
    /// Validates a string of A type
    /// </summary>
    /// <param name="value">String value</param>
    /// <param name="validator">Validator class includes field code, error code and validation logic</param>
    /// <param name="procedureLineNumber">The line number related to the message if applicable</param>
    /// <param name="interalCall">Flag to remove validation error within the class</param>
    /// <returns>The same value</returns>
    protected string ParseAndValidateA(string value, Validators.StringValidator validator, int procedureLineNumber = 0, bool interalCall = false)
    {
        try
        {
            // Direct callers, such as property setters, first clear the previous error for this
            // field, error code and line. This lets a corrected value drop its old error. The
            // parse path skips the clear because it has already started recording errors.
            if (!interalCall)
                RemoveValidationError(validator.FieldCode, validator.ErrorCode, procedureLineNumber);  //Remove any previous error.

            if (value.Length > validator.Length) //Capture if substring is too long (e.g. payload is longer than the starting + length)
                AddValidationError(procedureLineNumber, validator.ErrorCode, validator.FieldCode, value);

            if (!validator.IsValid(value))
                AddValidationError(procedureLineNumber, validator.ErrorCode, validator.FieldCode, value);
        }
        catch (Exception)
        {
            AddValidationError(procedureLineNumber, validator.ErrorCode, validator.FieldCode, value);
        }
        return value;
    }

    /// <summary>
    /// Parses and validate a string of AN type
    /// </summary>
    /// <param name="msg">Message payload</param>
    /// <param name="starting">Starting character in payload</param>
    /// <param name="validator">Validator class includes field code, error code and validation logic</param>
    /// <param name="procedureLineNumber">The line number related to the message if applicable</param>
    /// <returns>The parsed string</returns>
    protected string ParseAndValidateAN(string msg, int starting, Validators.StringValidator validator, int procedureLineNumber = 0)
    {
        string result = "";
        try
        {
            result = msg.Substring(starting, validator.Length);
            if (result.Length != validator.Length) //Capture if substring is too short (e.g. payload is less than the starting + length)
                AddValidationError(procedureLineNumber, validator.ErrorCode, validator.FieldCode, result);

            return ParseAndValidateAN(result, validator, procedureLineNumber, true);
        }
        catch (Exception)
        {
            AddValidationError(procedureLineNumber, validator.ErrorCode, validator.FieldCode, result);
        }
        return result;
    }

    /// <summary>
    /// Validates a string of AN type
    /// </summary>
    /// <param name="value">String value</param>
    /// <param name="validator">Validator class includes field code, error code and validation logic</param>
    /// <param name="procedureLineNumber">The line number related to the message if applicable</param>
    /// <param name="interalCall">Flag to remove validation error within the class</param>
    /// <returns>The same value</returns>
    protected string ParseAndValidateAN(string value, Validators.StringValidator validator, int procedureLineNumber = 0, bool interalCall = false)
    {
        try
        {
            if (!interalCall)
                RemoveValidationError(validator.FieldCode, validator.ErrorCode, procedureLineNumber);  //Remove any previous error.

            if (value.Length > validator.Length) //Capture if substring is too long (e.g. payload is longer than the starting + length)
                AddValidationError(procedureLineNumber, validator.ErrorCode, validator.FieldCode, value);

            if (!validator.IsValid(value))
                AddValidationError(procedureLineNumber, validator.ErrorCode, validator.FieldCode, value);
        }
        catch (Exception)
        {
            AddValidationError(procedureLineNumber, validator.ErrorCode, validator.FieldCode, value);
        }
        return value;
    }

    /// <summary>
    /// Parses and validate a string of AE type
    /// </summary>
    /// <param name="msg">Message payload</param>
    /// <param name="starting">Starting character in payload</param>
    /// <param name="validator">Validator class includes field code, error code and validation logic</param>
    /// <param name="procedureLineNumber">The line number related to the message if applicable</param>
    /// <returns>The parsed string</returns>
    protected string ParseAndValidateAE(string msg, int starting, Validators.StringValidator validator, int procedureLineNumber = 0)
    {
        string result = "";
        try
        {
            result = msg.Substring(starting, validator.Length);
            if (result.Length != validator.Length) //Capture if substring is too short (e.g. payload is less than the starting + length)
                AddValidationError(procedureLineNumber, validator.ErrorCode, validator.FieldCode, result);

            return ParseAndValidateAE(result, validator, procedureLineNumber, true);
        }
        catch (Exception)
        {
            AddValidationError(procedureLineNumber, validator.ErrorCode, validator.FieldCode, result);
        }
        return result;
    }

    /// <summary>
    /// Validates a string of AE type
    /// </summary>
    /// <param name="value">String value</param>
    /// <param name="validator">Validator class includes field code, error code and validation logic</param>
    /// <param name="procedureLineNumber">The line number related to the message if applicable</param>
    /// <param name="interalCall">Flag to remove validation error within the class</param>
    /// <returns>The same value</returns>
    protected string ParseAndValidateAE(string value, Validators.StringValidator validator, int procedureLineNumber = 0, bool interalCall = false)
    {
        try
        {
            if (!interalCall)
                RemoveValidationError(validator.FieldCode, validator.ErrorCode, procedureLineNumber);  //Remove any previous error.

            if (value.Length > validator.Length) //Capture if substring is too long (e.g. payload is longer than the starting + length)
                AddValidationError(procedureLineNumber, validator.ErrorCode, validator.FieldCode, value);

            if (!validator.IsValid(value))
                AddValidationError(procedureLineNumber, validator.ErrorCode, validator.FieldCode, value);
        }
        catch (Exception)
        {
            AddValidationError(procedureLineNumber, validator.ErrorCode, validator.FieldCode, value);
        }
        return value;
    }

    /// <summary>
    /// Parses and validate a string of AEN type
    /// </summary>
    /// <param name="msg">Message payload</param>
    /// <param name="starting">Starting character in payload</param>
    /// <param name="validator">Validator class includes field code, error code and validation logic</param>
    /// <param name="procedureLineNumber">The line number related to the message if applicable</param>
    /// <returns>The parsed string</returns>
    protected string ParseAndValidateAEN(string msg, int starting, Validators.StringValidator validator, int procedureLineNumber = 0)
    {
        string result = "";
        try
        {
            result = msg.Substring(starting, validator.Length);
            if (result.Length != validator.Length) //Capture if substring is too short (e.g. payload is less than the starting + length)
                AddValidationError(procedureLineNumber, validator.ErrorCode, validator.FieldCode, result);

            return ParseAndValidateAEN(result, validator, procedureLineNumber, true);
        }
        catch (Exception)
        {
            AddValidationError(procedureLineNumber, validator.ErrorCode, validator.FieldCode, result);
        }
        return result;
    }

    /// <summary>
    /// Validates a string of AEN type
    /// </summary>
    /// <param name="value">String value</param>
    /// <param name="validator">Validator class includes field code, error code and validation logic</param>
    /// <param name="procedureLineNumber">The line number related to the message if applicable</param>
    /// <param name="interalCall">Flag to remove validation error within the class</param>
    /// <returns>The same value</returns>
    protected string ParseAndValidateAEN(string value, Validators.StringValidator validator, int procedureLineNumber = 0, bool interalCall = false)
    {
        try
        {
            if (!interalCall)
                RemoveValidationError(validator.FieldCode, validator.ErrorCode, procedureLineNumber);  //Remove any previous error.

            if (value.Length > validator.Length) //Capture if substring is too long (e.g. payload is longer than the starting + length)
                AddValidationError(procedureLineNumber, validator.ErrorCode, validator.FieldCode, value);

            if (!validator.IsValid(value))
                AddValidationError(procedureLineNumber, validator.ErrorCode, validator.FieldCode, value);
        }
        catch (Exception)
        {
            AddValidationError(procedureLineNumber, validator.ErrorCode, validator.FieldCode, value);
        }
        return value;
    }

    /// <summary>
    /// Parses and validate a string of N type
    /// </summary>
    /// <param name="msg">Message payload</param>
    /// <param name="starting">Starting character in payload</param>
    /// <param name="validator">Validator class includes field code, error code and validation logic</param>
    /// <param name="procedureLineNumber">The line number related to the message if applicable</param>
    /// <returns>The parsed integer</returns>
    protected int ParseAndValidateN(string msg, int starting, Validators.IntValidator validator, int procedureLineNumber = 0)
    {
        int data = 0;
        string result = "";
        try
        {
            result = msg.Substring(starting, validator.Length);
            if (result.Length != validator.Length) //Capture if substring is too short (e.g. payload is less than the starting + length)
                AddValidationError(procedureLineNumber, validator.ErrorCode, validator.FieldCode, result);

            // Int32.Parse throws on blanks or letters, and the catch records the error and returns
            // 0. Leading spaces are accepted by Int32.Parse.
            data = Int32.Parse(result);

            return ParseAndValidateN(data, validator, procedureLineNumber, true);
        }
        catch (Exception)
        {
            AddValidationError(procedureLineNumber, validator.ErrorCode, validator.FieldCode, result);
        }
        return data;
    }

    /// <summary>
    /// Validates an integer of N type
    /// </summary>
    /// <param name="data">Integer Value</param>
    /// <param name="validator">Validator class includes field code, error code and validation logic</param>
    /// <param name="procedureLineNumber">The line number related to the message if applicable</param>
    /// <param name="interalCall">Flag to remove validation error within the class</param>
    /// <returns>The same value</returns>
    protected int ParseAndValidateN(int data, Validators.IntValidator validator, int procedureLineNumber = 0, bool interalCall = false)
    {
        try
        {
            if (!interalCall)
                RemoveValidationError(validator.FieldCode, validator.ErrorCode, procedureLineNumber);

            if (!validator.IsValid(data))
                AddValidationError(procedureLineNumber, validator.ErrorCode, validator.FieldCode, data.ToString());
        }
        catch (Exception)
        {
            AddValidationError(procedureLineNumber, validator.ErrorCode, validator.FieldCode, data.ToString());
        }
        return data;
    }

    /// <summary>
    /// Parses and validate a dollar store string of D type with no sign format
    /// </summary>
    /// <param name="msg">Message payload</param>
    /// <param name="starting">Starting character in payload</param>
    /// <param name="validator">Validator class includes field code, error code and validation logic</param>
    /// <param name="procedureLineNumber">The line number related to the message if applicable</param>
    /// <returns>The parsed double</returns>
    protected double ParseAndValidateD(string msg, int starting, Validators.DoubleValidator validator, int procedureLineNumber = 0)
    {
        double data = 0;
        string result = "";
        try
        {
            result = msg.Substring(starting, validator.Length);
            if (result.Length != validator.Length) //Capture if substring is too short (e.g. payload is less than the starting + length)
                AddValidationError(procedureLineNumber, validator.ErrorCode, validator.FieldCode, result);

            // D fields carry an implied two-decimal point, so "001250" parses to 12.5. The parse
            // uses the current culture.
            data = double.Parse(result) / 100;

            return ParseAndValidateD(data, validator, procedureLineNumber, true);
        }
        catch (Exception)
        {
            AddValidationError(procedureLineNumber, validator.ErrorCode, validator.FieldCode, result);
        }
        return data;
    }

    /// <summary>
    /// Validates a dollar double of D type
    /// </summary>
    /// <param name="data">Double Value</param>
    /// <param name="validator">Validator class includes field code, error code and validation logic</param>
    /// <param name="procedureLineNumber">The line number related to the message if applicable</param>
    /// <param name="interalCall">Flag to remove validation error within the class</param>
    /// <returns>The same value</returns>
    protected double ParseAndValidateD(double data, Validators.DoubleValidator validator, int procedureLineNumber = 0, bool interalCall = false)
    {
        try
        {
            if (!interalCall)
                RemoveValidationError(validator.FieldCode, validator.ErrorCode, procedureLineNumber);

            if (!validator.IsValid(data))
                AddValidationError(procedureLineNumber, validator.ErrorCode, validator.FieldCode, data < 0 ? data.ToSignedDecimal() : data.ToUnSignedDecimal());
        }
        catch (Exception)
        {
            AddValidationError(procedureLineNumber, validator.ErrorCode, validator.FieldCode, data < 0 ? data.ToSignedDecimal() : data.ToUnSignedDecimal());
        }
        return data;
    }

    /// <summary>
    /// Parses and validate a CDAnet yyyyMMdd format date type
    /// </summary>
    /// <param name="msg">Message payload</param>
    /// <param name="starting">Starting character in payload</param>
    /// <param name="validator">Validator class includes field code, error code and validation logic</param>
    /// <param name="procedureLineNumber">The line number related to the message if applicable</param>
    /// <returns>The parsed DateTime</returns>
    protected DateTime ParseAndValidateQUATAVIODate(string msg, int starting, Validators.DateValidator validator, int procedureLineNumber = 0)
    {
        DateTime data = DateTime.MinValue;
        string result = "";
        try
        {
            result = msg.Substring(starting, validator.Length);

            // An all-zero date on an optional field is returned as MinValue with no error
            // recorded. The same value on a mandatory field goes on to DateTime.Parse, which
            // fails, so an error is recorded.
            if (result.Equals("00000000") && !validator.Mandatory) //If the data is empty string and the data is not Mandatory then don't parse.
                return data;

            // The yyyyMMdd text is rebuilt as "yyyy/MM/dd" so that DateTime.Parse can read it. An
            // impossible date, such as month 13, throws and is recorded in the catch block.
            data = DateTime.Parse(result.Substring(0, 4) + "/" + result.Substring(4, 2) + "/" + result.Substring(6, 2));

            return ParseAndValidateQUATAVIODate(data, validator, procedureLineNumber, true);
        }
        catch (Exception)
        {
            AddValidationError(procedureLineNumber, validator.ErrorCode, validator.FieldCode, result);
        }
        return data;
    }

    /// <summary>
    /// Validates a CDAnet date format: yyyyMMdd
    /// </summary>
    /// <param name="data">DateTime Value</param>
    /// <param name="validator">Validator class includes field code, error code and validation logic</param>
    /// <param name="procedureLineNumber">The line number related to the message if applicable</param>
    /// <param name="interalCall">Flag to remove validation error within the class</param>
    /// <returns>The same value</returns>
    protected DateTime ParseAndValidateQUATAVIODate(DateTime data, Validators.DateValidator validator, int procedureLineNumber = 0, bool interalCall = false)
    {
        try
        {
            if (!interalCall)
                RemoveValidationError(validator.FieldCode, validator.ErrorCode, procedureLineNumber);

            // MinValue stands for "no date". It is an error only when the field is mandatory, and
            // it is never passed to IsValid.
            if (data == DateTime.MinValue)
            {
                if (validator.Mandatory)
                    AddValidationError(procedureLineNumber, validator.ErrorCode, validator.FieldCode, data.ToQUATAVIODate()); //If DateTime is not valid: MinValue is 01/01/0001
            }
            else if (!validator.IsValid(data))
                AddValidationError(procedureLineNumber, validator.ErrorCode, validator.FieldCode, data.ToQUATAVIODate()); //If DateTime is not valid: MinValue is 01/01/0001
        }
        catch (Exception)
        {
            AddValidationError(procedureLineNumber, validator.ErrorCode, validator.FieldCode, data.ToQUATAVIODate()); //If Errors occur display the date value
        }
        return data;
    }

    /// <summary>
    /// Add an Validation Error to ValidationErrors list
    /// </summary>
    /// <param name="procedureLineNumber">The line number related to the message if applicable</param>
    /// <param name="errorCode">Error code related to the validation error</param>
    /// <param name="fieldCode">Field code related to the validation error: e.g. A01</param>
    /// <param name="fieldValue">The field value which fails the validation</param>
    protected void AddValidationError(int procedureLineNumber, int errorCode, string fieldCode, string fieldValue)
    {
        // An error is identified by line number, error code and field code. A second report for
        // the same key is dropped, and the first FieldValue is kept.
        int index = ValidationErrors.FindIndex(er => er.F07 == procedureLineNumber && er.G08 == errorCode && er.FieldCode == fieldCode);
        if(index > -1) //Don't add the duplicate error (specially an issue on the errors that are retried)
            return;

        ValidationErrors.Add(new Errors() { F07 = procedureLineNumber, G08 = errorCode, FieldCode = fieldCode, FieldValue = fieldValue });
    }

    /// <summary>
    /// Remove an Validation Error from ValidationErrors list
    /// </summary>
    /// <param name="procedureLineNumber">The line number related to the message if applicable</param>
    /// <param name="errorCode">Error code related to the validation error</param>
    /// <param name="fieldCode">Field code related to the validation error: e.g. A01</param>
    public void RemoveValidationError(string fieldCode, int errorCode, int procedureLineNumber = 0)
    {
        if (ValidationErrors.Any(e => e.F07 == procedureLineNumber && e.G08 == errorCode && e.FieldCode == fieldCode))
            ValidationErrors = ValidationErrors.Where(e => e.F07 != procedureLineNumber || e.G08 != errorCode || e.FieldCode != fieldCode).ToList();
    }

    #endregion

    /// <summary>
    /// Gets CDAnetMessage instance from Payload
    /// </summary>
    /// <param name="payload">Message payload</param>
    /// <returns>CDAnetMessage class</returns>
    public static CDAnetMessage GetCDAnetMessageFromPayload(string payload)
    {
        CDAnetMessage message;
        try
        {
            // The version code is read at offset 18 and the transaction code at offset 20, each
            // two characters wide. A payload shorter than 22 characters throws here and lands in
            // the catch below, which returns an InvalidTransaction carrying error 999.
            var versionCode = payload.Substring(18, 2);
            var transactionCode = payload.Substring(20, 2);

            // Version "E " with transaction "IT" is matched before the version switch because
            // neither code appears in the version 02 or 04 tables. Without this check such a
            // message would fall through to the default branch and become an InvalidTransaction.
            if (versionCode == "E " && transactionCode == "IT")
            {
                message = new Version2.OutstandingTransactionsAck();
                message.LoadMessage(payload);
                message.Validate();
                return message;
            }

            //Load Valid Message Objects based on version and transaction codes
            switch (versionCode)
            {
                case "02":
                    switch (transactionCode)
                    {
                        case "00":
                            message = new Version2.Eligibility();
                            break;
                        case "10":
                            message = new Version2.EligibilityResponse();
                            break;
                        case "01":
                            message = new Version2.Claim();
                            break;
                        case "11":
                            message = new Version2.ClaimAck();
                            break;
                        case "21":
                            message = new Version2.ClaimEOB();
                            break;
                        case "02":
                            message = new Version2.Reversal();
                            break;
                        case "12":
                            message = new Version2.ReversalResponse();
                            break;
                        case "03":
                            message = new Version2.Predetermination();
                            break;
                        case "13":
                            message = new Version2.PredeterminationAck();
                            break;
                        case "23":
                            message = new Version2.PredeterminationCOB();
                            break;
                        case "04":
                            message = new Version2.RequestForOutstandingTransactions();
                            break;
                        default:
                            message = new InvalidTransaction();
                            break;
                    }
                    break;
                case "04":
                    switch (transactionCode)
                    {
                        case "01":
                            message = new Version4.Claim();
                            break;
                        case "11":
                            message = new Version4.ClaimAck();
                            break;
                        case "21":
                            message = new Version4.ClaimEOB();
                            break;
                        case "02":
                            message = new Version4.Reversal();
                            break;
                        case "12":
                            message = new Version4.ReversalResponse();
                            break;
                        case "03":
                            message = new Version4.Predetermination();
                            break;
                        case "13":
                            message = new Version4.PredeterminationAck();
                            break;
                        case "23":
                            message = new Version4.PredeterminationEOB();
                            break;
                        case "04":
                            message = new Version4.RequestForOutstandingTransactions();
                            break;
                        case "14":
                            message = new Version4.OutstandingTransactionsAck();
                            break;
                        case "24":
                            message = new Version4.EmailResponse();
                            break;
                        case "05":
                            message = new Version4.SummaryReconciliationRequest();
                            break;
                        case "15":
                            message = new Version4.SummaryReconciliationResponse();
                            break;
                        case "06":
                            message = new Version4.PaymentReconciliationRequest();
                            break;
                        case "16":
                            message = new Version4.PaymentReconciliationResponse();
                            break;
                        case "07":
                            message = new Version4.CoordinationOfBenefit();
                            break;
                        case "08":
                            message = new Version4.Eligibility();
                            break;
                        case "18":
                            message = new Version4.EligibilityResponse();
                            break;
                        case "09":
                            message = new Version4.Attachment();
                            break;
                        case "19":
                            message = new Version4.AttachmentResponse();
                            break;
                        default:
                            message = new InvalidTransaction();
                            break;
                    }
                    break;
                default:
                    message = new InvalidTransaction();
                    break;
            }

            message.LoadMessage(payload);
            message.Validate();
            return message;
        }
        catch (Exception)
        {
            // Any exception while choosing, loading or validating the message ends up here, so
            // this method never throws on a bad payload. LoadMessage is called again on the raw
            // payload because A01, A02 and A05 are each parsed inside their own try blocks.
            message = new InvalidTransaction();
            message.LoadMessage(payload);
            // Error 999 is added directly rather than through AddValidationError, so it is never
            // deduplicated against an existing entry. It also has no FieldCode.
            message.ValidationErrors.Add(new Errors() { F07 = 0, G08 = 999 }); //The reason is generally wrongly formatted message
            return message;
        }
    }

    /// <summary>
    /// Used in CDAnetMessages to indicate that a specific field code has been added to the message
    /// </summary>
    /// <param name="fieldDetail">Contains FieldType and FieldCode and Indexes and Prefix as it pertains to formatting in the message</param>
    /// <param name="fieldDataType">The datatype for the field of this value</param>
    /// <returns>Returns true if a field code and type were loaded and a property created for it in the message</returns>
    public virtual bool FieldCodeAdded(IndexedFieldDetail fieldDetail, out Type fieldDataType)
    {
        fieldDataType = typeof(string);
        return false;
    }


    #endregion

    #endregion

    #region Common - Version 2 - Helpers

    /// <summary>
    /// Gets the default value from input if value is null otherwise returns itself
    /// </summary>
    /// <param name="value">The input value</param>
    /// <param name="defaultValue">The default value</param>
    public string GetDefault(string value, string defaultValue)
    {
        // Whitespace-only strings also count as missing, not just null.
        if (string.IsNullOrWhiteSpace(value))
            return defaultValue;

        return value;
    }

    #endregion

    /// <summary>
    /// Valid transaction type codes for version 02 messages
    /// </summary>
    public static readonly List<string> ValidVersion2TransactionTypeCodes = new List<string>() { "00", "10", "01", "11", "21", "02", "12", "03", "13", "23", "04" };

    /// <summary>
    /// Valid transaction type codes for version 04 messages
    /// </summary>
    public static readonly List<string> ValidVersion4TransactionTypeCodes = new List<string>() { "01", "07", "11", "21", "02", "12", "03", "13", "23", "04", "14", "24", "05", "15", "06", "16", "08", "18", "09", "19" };
}
