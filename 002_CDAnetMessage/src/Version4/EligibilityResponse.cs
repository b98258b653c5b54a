/*
 * Converts a version-4 eligibility response between one positional payload string and typed field
 * properties. LoadMessage reads the header and G fields at fixed offsets, then reads G06 error
 * codes followed by G31 display messages, using one running position for both. ToString and
 * GetDeIdentifiedVersion write the same field sequence and then back-patch the total length into a
 * placeholder at offset 28. The error and message lists are state shared by parsing, output and
 * the Add/Remove helpers, which copy the list counts into G06 and G31 and call SetMessageLength
 * after each change.
 */
using System;

using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace CDAnetMessage.Version4
{
	/// <summary>
	/// <para>Eligibility Response Message</para>
	/// <para>Message from DPIN to the Provider. Response to Eligibility Request.</para>
	/// </summary>
	public class EligibilityResponse : CDAnetMessage
	{
		#region Fields
		/// <summary>
		/// Backing list for error lines, exposed read-only through Errors; its count is copied into
		/// G06 by the helpers and by FieldCodeAdded.
		/// </summary>
		private List<Errors> _Errors { get; set; } = new();
		/// <summary>
		/// Backing list for display messages, exposed read-only through Messages; its count is
		/// copied into G31 the same way.
		/// </summary>
		private List<Messages> _Messages { get; set; } = new();
		#endregion

		#region Constructor
		public EligibilityResponse() 
			: base()
		{ }

		/// <summary>
		/// The lists are emptied and their counts zeroed before the other fields are set, and
		/// SetMessageLength runs last so that the stored length covers every field assigned here.
		/// </summary>
		public EligibilityResponse(
			string quatavioProviderNumber, string providerOfficeNumber, int carrierIdentificationNumber, int officeSequenceNumber, 
			string transactionReferenceNumber,
			string dispositionMessage = "", ResponseStatus responseStatus = ResponseStatus.PatientIsEligible, string prefix = "HD*")
			: base(quatavioProviderNumber, providerOfficeNumber, carrierIdentificationNumber, officeSequenceNumber, prefix)
		{
			_Errors.Clear();
			NumberofErrorCodes = 0;

			_Messages.Clear();
			DisplayMessageCount = 0;

			TransactionReferenceNumber = transactionReferenceNumber;

			DispositionMessage = dispositionMessage;
			ResponseStatus = responseStatus;
			FormID = FormId.EligibilityForm;

			SetMessageLength();
		}

		/// <summary>
		/// The header identifiers and prefix are copied from the request so the response carries
		/// the same values; the base class's parameterless constructor runs here, not the
		/// parameterized one.
		/// </summary>
		public EligibilityResponse(Eligibility eligibility, 
			string transactionReferenceNumber,
			string dispositionMessage = "", ResponseStatus responseStatus = ResponseStatus.PatientIsEligible)
		{
			_Errors.Clear();
			NumberofErrorCodes = 0;

			_Messages.Clear();
			DisplayMessageCount = 0;

			TransactionPrefix = eligibility.TransactionPrefix;

			ProvidersSequenceNumber					= eligibility.ProvidersSequenceNumber;
			CarrierIdentificationNumber				= eligibility.CarrierIdentificationNumber;
			QUATAVIOProviderNumber						= eligibility.QUATAVIOProviderNumber;
			ProviderOfficeNumber					= eligibility.ProviderOfficeNumber;

			TransactionReferenceNumber = transactionReferenceNumber;

			DispositionMessage = dispositionMessage;
			ResponseStatus = responseStatus;
			FormID = FormId.EligibilityForm;

			SetMessageLength();
		}
		#endregion

		#region Base Fields
		/// <summary>
		/// A03 and A04 are fixed for this type and are also passed into every Messages entry that
		/// is created.
		/// </summary>
		public override string A03 { get { return "04"; } }
		public override string A04 { get { return "18"; } }
		#endregion

		#region Standard Fields
		public string A11 { get; private set; }
		/// <summary>
		/// <para>Indicates whether the message is to be placed in special mailbox</para>
		/// <para>Field Code: A11</para>
		/// </summary>
		[IgnoreSetDefault]
		public MailboxIndicator MailboxIndicator
		{
			// The enum's underlying value is the field character, so the getter casts the first
			// character and the setter casts the value back to a one-character string.
			get { return (MailboxIndicator)A11[0]; } //Length = 1
			set { A11 = ParseAndValidateA(((char)value).ToString(), FieldValidators.A11Validator); }
		}

		public string G01 { get; private set; }
		/// <summary>
		/// <para>Transaction reference number as sent in the original transaction</para>
		/// <para>Field Code: G01</para>
		/// </summary>
		[IgnoreSetDefault]
		public string TransactionReferenceNumber
		{
			get { return G01; }
			set { G01 = ParseAndValidateAN(value, FieldValidators.G01Validator); }
		}

		public string G05 { get; private set; }
		/// <summary>
		/// <para>Indicates the status of the eligibility transaction.</para>
		/// <para>Field Code: G05</para>
		/// </summary>
		[IgnoreSetDefault]
		public ResponseStatus ResponseStatus
		{
			// Uses the same character-to-enum conversion as MailboxIndicator.
			get { return (ResponseStatus)G05[0]; } //Length = 1
			set { G05 = ParseAndValidateA(((char)value).ToString(), FieldValidators.G05Validator); }
		}

		public int G06 { get; private set; } = 0;
		/// <summary>
		/// <para>The number of explanations required to describe an error</para>
		/// <para>Field Code: G06</para>
		/// </summary>
		[IgnoreSetDefault]
		public int NumberofErrorCodes
		{
			get { return G06; }
			set { G06 = ParseAndValidateN(value, FieldValidators.G06Validator); }
		}

		public string G07 { get; private set; }
		/// <summary>
		/// <para>The disposition of the eligibility check that would reflect the overrall status of the transaction: patient eligible/not eligible. 
		/// Does not have to be provided in this field if there is an error.</para>
		/// <para>Field Code: G07</para>
		/// </summary>
		[IgnoreSetDefault]
		public string DispositionMessage
		{
			get { return G07; }
			set { G07 = ParseAndValidateAEN(value, FieldValidators.G07Validator); }
		}

		public int G31 { get; private set; } = 0;
		/// <summary>
		/// <para>Number of messages</para>
		/// <para>Field Code: G31</para>
		/// </summary>
		[IgnoreSetDefault]
		public int DisplayMessageCount
		{
			get { return G31; }
			set { G31 = ParseAndValidateN(value, FieldValidators.G31Validator); }
		}

		public int G42 { get; private set; } = 0;
		/// <summary>
		/// <para>Code specifiec to identifying the form being displayed; e.g. "51" = Pin Number Disclaimer</para>
		/// <para>To be used only when G05=6</para>
		/// <para>Field Code: G42</para>
		/// </summary>
		[IgnoreSetDefault]
		public FormId FormID
		{
			// G42 is stored as a number, so FormId values map directly to the numeric field.
			get { return (FormId)G42; } //Length = 2
			set { G42 = ParseAndValidateN((int)value, FieldValidators.G42Validator); }
		}

		[IgnoreSetDefault]
		public ReadOnlyCollection<Errors> Errors { get { return _Errors.AsReadOnly(); } }

		[IgnoreSetDefault]
		public ReadOnlyCollection<Messages> Messages { get { return _Messages.AsReadOnly(); } } 
		#endregion

		#region Methods

		/// <summary>
		/// Both lists are cleared first so that reloading an instance replaces its lines instead of
		/// appending to the old ones.
		/// </summary>
		public override void LoadMessage(string payload)
		{
			_Errors.Clear();
			_Messages.Clear();
			base.LoadMessage(payload);

			A07 = ParseAndValidateN(payload, 28, FieldValidators.A07V4Validator);
			A11 = ParseAndValidateA(payload, 33, FieldValidators.A11Validator);
			B01 = ParseAndValidateAN(payload, 34, FieldValidators.B01Validator);
			B02 = ParseAndValidateAN(payload, 43, FieldValidators.B02Validator);
			G01 = ParseAndValidateAN(payload, 47, FieldValidators.G01Validator);
			G05 = ParseAndValidateA(payload, 61, FieldValidators.G05Validator);
			G06 = ParseAndValidateN(payload, 62, FieldValidators.G06Validator);
			G07 = ParseAndValidateAEN(payload, 64, FieldValidators.G07Validator);
			G31 = ParseAndValidateN(payload, 139, FieldValidators.G31Validator);
			G42 = ParseAndValidateN(payload, 141, FieldValidators.G42Validator);


			// The repeating section starts at 143, after G42 at 141; error codes advance 3
			// positions each and messages 75. For example, with G06 = 2 and G31 = 1, codes are
			// read at 143 and 146 and the message at 149.
			int position = 143;
			for (int i = 1; i <= G06; i++)
			{
				_Errors.Add(new Errors() { G08	= ParseAndValidateN(payload, position, FieldValidators.G08Validator) });
				position += 3;
			}

			// Messages continue from wherever the error loop left position, so G06 must be parsed
			// correctly before any message can be found.
			for (int i = 1; i <= G31; i++)
			{
				_Messages.Add(new Messages(A03, A04) 
					{ G32		= ParseAndValidateAEN(payload, position, FieldValidators.G32Validator) });
				position += 75;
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
			StringBuilder message = new();

			message.Append(OutputAN(A01, FieldLength.A01));
			message.Append(OutputN(A02, FieldLength.A02));
			message.Append(OutputAN(A03, FieldLength.A03));
			message.Append(OutputAN(A04, FieldLength.A04));
			message.Append(OutputN(A05, FieldLength.A05));
			// A placeholder holds the A07 slot until the full length is known.
			message.Append(OutputTempMsgLength("*****", FieldLength.A07));
			message.Append(OutputA(A11, FieldLength.A11));
			message.Append(OutputAN(B01, FieldLength.B01));
			message.Append(OutputAN(B02, FieldLength.B02));
			message.Append(OutputAN(G01, FieldLength.G01));
			message.Append(OutputA(G05, FieldLength.G05));
			message.Append(OutputN(G06, FieldLength.G06));
			message.Append(OutputAEN(G07, FieldLength.G07));
			message.Append(OutputN(G31, FieldLength.G31));
			message.Append(OutputN(G42, FieldLength.G42));

			foreach (var e in _Errors) { message.Append(OutputN(e.G08, FieldLength.G08)); }
			foreach (var m in _Messages) { message.Append(OutputAN(m.G32, FieldLength.G32)); }

			// The measured length already includes the placeholder's characters in the A07 slot.
			// The ranged Replace then searches only FieldLength.A07 characters starting at 28, so
			// a "*****" inside message text is left untouched.
			var length = message.Length;
			message = message.Replace("*****", OutputN(length, FieldLength.A07), 28, FieldLength.A07);

			return message.ToString();
		}
		/// <summary>
		/// Each field is preceded by its label from CodeDictionary in the requested language. A07
		/// is printed as stored rather than recomputed, so it shows the last loaded value or the
		/// value set by SetMessageLength.
		/// </summary>
		public override string GetParsedVersion(Language language, bool includeHeaderFooter = true)
		{
			StringBuilder message = new StringBuilder();

			if (includeHeaderFooter)
				message.Append(CodeDictionary.GetParsedVersionHeader(language));

			message.Append(CodeDictionary.GetParsingInfo("A01", language) + OutputAN(A01, FieldLength.A01));
			message.Append(CodeDictionary.GetParsingInfo("A02", language) + OutputN(A02, FieldLength.A02));
			message.Append(CodeDictionary.GetParsingInfo("A03", language) + OutputAN(A03, FieldLength.A03));
			message.Append(CodeDictionary.GetParsingInfo("A04", language) + OutputAN(A04, FieldLength.A04));
			message.Append(CodeDictionary.GetParsingInfo("A05", language) + OutputN(A05, FieldLength.A05));
			message.Append(CodeDictionary.GetParsingInfo("A07", language) + OutputN(A07, FieldLength.A07));
			message.Append(CodeDictionary.GetParsingInfo("A11", language) + OutputA(A11, FieldLength.A11));
			message.Append(CodeDictionary.GetParsingInfo("B01", language) + OutputAN(B01, FieldLength.B01));
			message.Append(CodeDictionary.GetParsingInfo("B02", language) + OutputAN(B02, FieldLength.B02));
			message.Append(CodeDictionary.GetParsingInfo("G01", language) + OutputAN(G01, FieldLength.G01));
			message.Append(CodeDictionary.GetParsingInfo("G05", language) + OutputA(G05, FieldLength.G05));
			message.Append(CodeDictionary.GetParsingInfo("G06", language) + OutputN(G06, FieldLength.G06));
			message.Append(CodeDictionary.GetParsingInfo("G07", language) + OutputAEN(G07, FieldLength.G07));
			message.Append(CodeDictionary.GetParsingInfo("G31", language) + OutputN(G31, FieldLength.G31));
			message.Append(CodeDictionary.GetParsingInfo("G42", language) + OutputN(G42, FieldLength.G42));

			foreach (var e in _Errors) { message.Append(CodeDictionary.GetParsingInfo("G08", language) + OutputN(e.G08, FieldLength.G08)); }
			foreach (var m in _Messages) { message.Append(CodeDictionary.GetParsingInfo("G32", language) + OutputAN(m.G32, FieldLength.G32)); }

			if (includeHeaderFooter)
				message.Append(CodeDictionary.GetParsedVersionFooter(language));

			return message.ToString();
		}
		/// <summary>
		/// Keeps the ToString layout but writes "000001" in place of A02 and a run of X characters
		/// of G01's width in place of the reference number. The length is then recomputed and
		/// patched the same way as in ToString.
		/// </summary>
		public override string GetDeIdentifiedVersion()
		{
			StringBuilder message = new();

			message.Append(OutputAN(A01, FieldLength.A01));
			message.Append("000001");
			message.Append(OutputAN(A03, FieldLength.A03));
			message.Append(OutputAN(A04, FieldLength.A04));
			message.Append(OutputN(A05, FieldLength.A05));
			message.Append(OutputTempMsgLength("*****", FieldLength.A07));
			message.Append(OutputA(A11, FieldLength.A11));
			message.Append(OutputAN(B01, FieldLength.B01));
			message.Append(OutputAN(B02, FieldLength.B02));
			message.Append(string.Empty.PadRight(FieldLength.G01, 'X'));
			message.Append(OutputA(G05, FieldLength.G05));
			message.Append(OutputN(G06, FieldLength.G06));
			message.Append(OutputAEN(G07, FieldLength.G07));
			message.Append(OutputN(G31, FieldLength.G31));
			message.Append(OutputN(G42, FieldLength.G42));

			foreach (var e in _Errors) { message.Append(OutputN(e.G08, FieldLength.G08)); }
			foreach (var m in _Messages) { message.Append(OutputAN(m.G32, FieldLength.G32)); }

			var length = message.Length;
			message = message.Replace("*****", OutputN(length, FieldLength.A07), 28, FieldLength.A07);

			return message.ToString();
		}
		/// <summary>
		/// The field code is matched by name against the properties of Errors and then of Messages.
		/// Both lookups always run, so a code matching both types grows both lists. fieldDataType
		/// stays string when neither matches.
		/// </summary>
		public override bool FieldCodeAdded(IndexedFieldDetail fieldDetail, out Type fieldDataType)
		{
			bool added = false;
			fieldDataType = typeof(string);

			var property = typeof(Errors).GetProperties(
				BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(p => p.Name == fieldDetail.FieldCode);

			if (property != default(PropertyInfo) && TransactionsPropertyExistIn(property))
			{
				if (fieldDetail.Index != -1)
				{
					// The list grows until it holds Index + 1 entries; for example, with Count 2
					// and Index 4 the loop adds entries for i = 2, 3 and 4. If Index is already
					// within the list, nothing is added and the method returns false.
					for (int i = _Errors.Count; i <= fieldDetail.Index; i++)
					{
						fieldDataType = property.PropertyType;
						// F07 is filled with the entry's 1-based position.
						_Errors.Add(new Errors() { F07 = (i + 1) });
						added = true;
					}
				}
				else
				{
					fieldDataType = property.PropertyType;
					_Errors.Add(new Errors());
					added = true;
				}
			}

			property = typeof(Messages).GetProperties(
				BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(p => p.Name == fieldDetail.FieldCode);

			if (property != default(PropertyInfo) && TransactionsPropertyExistIn(property))
			{
				if (fieldDetail.Index != -1)
				{
					for (int i = _Messages.Count; i <= fieldDetail.Index; i++)
					{
						fieldDataType = property.PropertyType;
						_Messages.Add(new Messages(A03, A04));
						added = true;
					}
				}
				else
				{
					fieldDataType = property.PropertyType;
					_Messages.Add(new Messages(A03, A04));
					added = true;
				}
			}

			// Counts are written straight to the backing properties, so the range validators
			// behind NumberofErrorCodes and DisplayMessageCount are not applied here.
			G06 = _Errors.Count;
			G31 = _Messages.Count;

			// A07 is taken from the full serialized text, which includes any entries added above.
			A07 = this.ToString().Length;

			return added;
		}
		#endregion

		#region Helpers
		#region Error Line Helpers
		/// <summary>
		/// Allows at most 10 errors. The code is validated before anything is added, so a rejected
		/// code leaves the list, count and length unchanged.
		/// </summary>
		public int AddError(int errorCode)
		{
			if (_Errors.Count >= 10) { throw new MaximumLimitReachedException("Cannot add more than 10 errors"); }

			var error = new Errors()
			{
				ErrorCode = ParseAndValidateN(errorCode, FieldValidators.G08Validator),
			};

			_Errors.Add(error);

			NumberofErrorCodes = _Errors.Count;

			SetMessageLength();
			return _Errors.IndexOf(error);
		}

		/// <summary>
		/// The supplied object is added as is; its code is not revalidated.
		/// </summary>
		public int AddError(Errors error)
		{
			if (_Errors.Count >= 10) { throw new MaximumLimitReachedException("Cannot add more than 10 errors"); }

			_Errors.Add(error);

			NumberofErrorCodes = _Errors.Count;

			SetMessageLength();
			return _Errors.IndexOf(error);
		}

		/// <summary>
		/// List.Remove does nothing when the item is absent, but the count and length are still
		/// refreshed.
		/// </summary>
		public void RemoveError(Errors error)
		{
			_Errors.Remove(error);

			NumberofErrorCodes = _Errors.Count;

			SetMessageLength();
		}

		/// <summary>
		/// A null from GetAtIndex is turned into an ArgumentOutOfRangeException.
		/// </summary>
		public void SetErrorCode(int index, int value)
		{
			var errorCode = _Errors.GetAtIndex(index);

			if (errorCode == null) { throw new System.ArgumentOutOfRangeException($"Error does not exist for Index: {index}"); }

			SetErrorCode(errorCode, value);
		}

		/// <summary>
		/// Changes the code in place; the counts and stored length are not touched.
		/// </summary>
		public void SetErrorCode(Errors error, int value)
		{
			error.ErrorCode = ParseAndValidateN(value, FieldValidators.G08Validator);
		}
		#endregion

		#region Display Message Helpers

		/// <summary>
		/// Allows at most 40 messages, and the text goes through the G32 validator before the entry
		/// is created.
		/// </summary>
		public int AddDisplayMessage(string message)
		{
			if (_Messages.Count >= 40) { throw new MaximumLimitReachedException("Cannot add more than 40 display messages"); }

			var eMessage = new Messages(A03, A04)
			{
				DisplayMessage = ParseAndValidateAEN(message, FieldValidators.G32Validator),
			};

			_Messages.Add(eMessage);

			DisplayMessageCount = _Messages.Count;

			SetMessageLength();
			return _Messages.IndexOf(eMessage);
		}

		/// <summary>
		/// As with RemoveError, an absent item is ignored and the count and length are still
		/// recomputed.
		/// </summary>
		public void RemoveDisplayMessage(Messages displayMessage)
		{
			_Messages.Remove(displayMessage);

			DisplayMessageCount = _Messages.Count;

			SetMessageLength();
		}
		/// <summary>
		/// A null from GetAtIndex is reported as ArgumentOutOfRangeException before delegating to
		/// the overload that takes the entry.
		/// </summary>
		public void SetDisplayMessage(int index, string value)
		{
			var displayMessage = _Messages.GetAtIndex(index);
			
			if (displayMessage == null) { throw new System.ArgumentOutOfRangeException($"Message does not exist for Index: {index}"); }

			SetDisplayMessage(displayMessage, value);
		}

		/// <summary>
		/// Revalidates the text with the G32 validator and leaves the counts and length unchanged.
		/// </summary>
		public void SetDisplayMessage(Messages message,string value)
		{ 
			message.DisplayMessage = ParseAndValidateAEN(value, FieldValidators.G32Validator);
		}
		#endregion
		#endregion
	}
}
