using System;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Text;
using System.Linq;

namespace CDAnetMessage.Version4
{
	/// <summary>
	/// 
	/// Email Response
	/// Optional Transaction
	/// Message from DPIN to the Provider. This message always has email text as part of the transaction.
	///
	/// At least one handshake Tx set ID must be sent back to the provider, if it is not present all EMail notes will 
	/// be rejected.
	/// </summary>
	public class EmailResponse : CDAnetMessage
	{
		#region Fields
		private List<EmailMessageNotes> _EmailNotes { get; set; } = new();
		#endregion

		#region Constructor
		public EmailResponse()
			: base()
		{
		
		}

		public EmailResponse(
			string quatavioProviderNumber, string providerOfficeNumber, int carrierIdentificationNumber, int officeSequenceNumber, string prefix = "HD*")
			: base(quatavioProviderNumber, providerOfficeNumber, carrierIdentificationNumber, officeSequenceNumber, prefix)
		{
			// Unlike the eligibility reply, this constructor sets no A11, G48, G54 or text fields,
			// so they stay null until assigned. ToString and MailboxIndicator depend on them.
			_EmailNotes.Clear();
			this.G52 = 0;
		}
		#endregion

		#region Base Fields
		public override string A03 { get { return "04"; } }
		public override string A04 { get { return "24"; } }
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
			get { return (MailboxIndicator)A11[0]; } //Length = 1
			set { A11 = ParseAndValidateA(((char)value).ToString(), FieldValidators.A11Validator); }
		}

		public int G48 { get; private set; }
		/// <summary>
		/// <para>Should be set to the Dentist's office number as is defined as ProviderOfficeNumber property.</para>
		/// <para>Field Code: G48</para>
		/// </summary>
		[IgnoreSetDefault]
		public int EMailOfficeNumber
		{
			get { return G48; }
			set { G48 = ParseAndValidateN(value, FieldValidators.G48Validator); }
		}

		public string G49 { get; private set; }
		/// <summary>
		/// <para>Text for email</para>
		/// <para>12.3) When Tx sent with rxdown indicator, this field can be filled with the message from resurfer for user 
		/// with broken or suspended lincense so that IC operator can transfer message to dentist (ONLY FOR ENGLISH USER)</para>
		/// <para>Field Code: G49</para>
		/// </summary>
		[IgnoreSetDefault]
		public string EMailTo
		{
			get { return G49; }
			set { G49 = ParseAndValidateAEN(value, FieldValidators.G49Validator); }
		}

		public string G50 { get; private set; }
		/// <summary>
		/// <para>Text for email</para>
		/// <para>Field Code: G50</para>
		/// </summary>
		[IgnoreSetDefault]
		public string EMailFrom
		{
			get { return G50; }
			set { G50 = ParseAndValidateAEN(value, FieldValidators.G50Validator); }
		}

		public string G51 { get; private set; }
		/// <summary>
		/// <para>Text for email</para>
		/// <para>Field Code: G51</para>
		/// </summary>
		[IgnoreSetDefault]
		public string EMailSubject
		{
			get { return G51; }
			set { G51 = ParseAndValidateAEN(value, FieldValidators.G51Validator); }
		}

		public int G52 { get; private set; }
		/// <summary>
		/// <para>Number of EMail Notes</para>
		/// <para>Field Code: G52</para>
		/// </summary>
		[IgnoreSetDefault]
		public int NumberofEMailNoteLines
		{
			get { return G52; }
			set { G52 = ParseAndValidateN(value, FieldValidators.G52Validator); }
		}

		public string G54 { get; private set; }
		/// <summary>
		/// <para>Reference Number used only if a transaction Tx set needs to be returned for some response information.The reference number is normally
		/// populated with the Transaction Handshake set ID from the provider so that the Email can be sent back to the specific transaction resulting in
		/// the Email</para>
		/// <para>Field Code: G54</para>
		/// </summary>
		[IgnoreSetDefault]
		public string EMailReferenceNumber
		{
			get { return G54; }
			set { G54 = ParseAndValidateAN(value, FieldValidators.G54Validator); }
		}

		[IgnoreSetDefault]
		public ReadOnlyCollection<EmailMessageNotes> EmailNotes { get { return _EmailNotes.AsReadOnly(); } }
		#endregion

		#region Methods
		public override void LoadMessage(string payload)
		{
			_EmailNotes.Clear();

			base.LoadMessage(payload);

			// This layout has no A05, so A07 sits at 22, five characters earlier than in the
			// eligibility reply, and A11 follows at 27.
			A07 = ParseAndValidateN(payload, 22, FieldValidators.A07V4Validator);
			A11 = ParseAndValidateA(payload, 27, FieldValidators.A11Validator);
			G48 = ParseAndValidateN(payload, 28, FieldValidators.G48Validator);
			G54 = ParseAndValidateAN(payload, 32, FieldValidators.G54Validator);
			G49 = ParseAndValidateAEN(payload, 42, FieldValidators.G49Validator);
			G50 = ParseAndValidateAEN(payload, 102, FieldValidators.G50Validator);
			G51 = ParseAndValidateAEN(payload, 162, FieldValidators.G51Validator);
			G52 = ParseAndValidateN(payload, 222, FieldValidators.G52Validator);

			// Note lines begin after G52 (222 plus 2 = 224). Each G53 line takes 75 characters, so
			// 3 notes end at 449.
			int position = 224;

			// The loop runs G52 times as read from the header. A shorter payload runs past its
			// end.
			for (int i = 1; i <= G52; i++)
			{
				_EmailNotes.Add(new EmailMessageNotes(A03, A04)
				{
					G53 = ParseAndValidateAEN(payload, position, FieldValidators.G53Validator)
				});

				position += 75;
			}
		}
		public override void Validate()
		{
			base.Validate();
		}
		public override string ToString()
		{
			var message = new StringBuilder();

			message.Append(OutputAN(A01, FieldLength.A01));
			message.Append(OutputN(A02, FieldLength.A02));
			message.Append(OutputAN(A03, FieldLength.A03));
			message.Append(OutputAN(A04, FieldLength.A04));
			// No A05 is written before the placeholder, which keeps A07 at offset 22 to match
			// LoadMessage.
			message.Append(OutputTempMsgLength("*****", FieldLength.A07));
			message.Append(OutputA(A11, FieldLength.A11));
			message.Append(OutputN(G48, FieldLength.G48));
			message.Append(OutputAN(G54, FieldLength.G54));
			message.Append(OutputAEN(G49, FieldLength.G49));
			message.Append(OutputAEN(G50, FieldLength.G50));
			message.Append(OutputAEN(G51, FieldLength.G51));
			message.Append(OutputN(G52, FieldLength.G52));

			foreach (var n in _EmailNotes) { message.Append(OutputAN(n.G53, FieldLength.G53)); }

			var length = message.Length;
			// The search for the placeholder is limited to the A07 slot at 22 so that note text
			// after it is not touched.
			message = message.Replace("*****", OutputN(length, FieldLength.A07), 22, FieldLength.A07);

			return message.ToString();
		}
		public override string GetParsedVersion(Language language, bool includeHeaderFooter = true)
		{
			StringBuilder message = new StringBuilder();

			if (includeHeaderFooter)
				message.Append(CodeDictionary.GetParsedVersionHeader(language));

			message.Append(CodeDictionary.GetParsingInfo("A01", language) + OutputAN(A01, FieldLength.A01));
			message.Append(CodeDictionary.GetParsingInfo("A02", language) + OutputN(A02, FieldLength.A02));
			message.Append(CodeDictionary.GetParsingInfo("A03", language) + OutputAN(A03, FieldLength.A03));
			message.Append(CodeDictionary.GetParsingInfo("A04", language) + OutputAN(A04, FieldLength.A04));
			message.Append(CodeDictionary.GetParsingInfo("A07", language) + OutputN(A07, FieldLength.A07));
			message.Append(CodeDictionary.GetParsingInfo("A11", language) + OutputA(A11, FieldLength.A11));
			message.Append(CodeDictionary.GetParsingInfo("G48", language) + OutputN(G48, FieldLength.G48));
			message.Append(CodeDictionary.GetParsingInfo("G54", language) + OutputAN(G54, FieldLength.G54));
			message.Append(CodeDictionary.GetParsingInfo("G49", language) + OutputAEN(G49, FieldLength.G49));
			message.Append(CodeDictionary.GetParsingInfo("G50", language) + OutputAEN(G50, FieldLength.G50));
			message.Append(CodeDictionary.GetParsingInfo("G51", language) + OutputAEN(G51, FieldLength.G51));
			message.Append(CodeDictionary.GetParsingInfo("G52", language) + OutputN(G52, FieldLength.G52));

			foreach (var n in _EmailNotes) { message.Append(CodeDictionary.GetParsingInfo("G53", language) + OutputAN(n.G53, FieldLength.G53)); }

			if (includeHeaderFooter)
				message.Append(CodeDictionary.GetParsedVersionFooter(language));

			return message.ToString();
		}
		public override string GetDeIdentifiedVersion()
		{
			var message = new StringBuilder();

			message.Append(OutputAN(A01, FieldLength.A01));
			message.Append("000001");
			message.Append(OutputAN(A03, FieldLength.A03));
			message.Append(OutputAN(A04, FieldLength.A04));
			message.Append(OutputTempMsgLength("*****", FieldLength.A07));
			message.Append(OutputA(A11, FieldLength.A11));
			message.Append(OutputN(G48, FieldLength.G48));
			// G54, G49, G51 and every note line are blanked with X's of the field width. G50 and
			// G48 are kept.
			message.Append(string.Empty.PadRight(FieldLength.G54, 'X'));
			message.Append(string.Empty.PadRight(FieldLength.G49, 'X'));
			message.Append(OutputAEN(G50, FieldLength.G50));
			message.Append(string.Empty.PadRight(FieldLength.G51, 'X'));
			message.Append(OutputN(G52, FieldLength.G52));

			// One blank note is written per stored note, so G52 still matches the number of lines.
			foreach (var n in _EmailNotes) { message.Append(string.Empty.PadRight(FieldLength.G53, 'X')); }

			var length = message.Length;
			message = message.Replace("*****", OutputN(length, FieldLength.A07), 22, FieldLength.A07);

			return message.ToString();
		}
		public override bool FieldCodeAdded(IndexedFieldDetail fieldDetail, out Type fieldDataType)
		{
			bool added = false;
			fieldDataType = typeof(string);

			var property = typeof(EmailMessageNotes)
				.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(p => p.Name == fieldDetail.FieldCode);

			if (property != default(PropertyInfo) && TransactionsPropertyExistIn(property))
			{
				if (fieldDetail.Index != -1)
				{
					// Notes are padded until the list holds Index + 1 entries. Index -1 appends
					// one note.
					for (int i = _EmailNotes.Count; i <= fieldDetail.Index; i++)
					{
						fieldDataType = property.PropertyType;
						_EmailNotes.Add(new EmailMessageNotes(A03, A04));
						added = true;
					}
				}
				else
				{
					fieldDataType = property.PropertyType;
					_EmailNotes.Add(new EmailMessageNotes(A03, A04));
					added = true;
				}
			}

			// The count is written directly to the backing field, bypassing the G52 validator.
			G52 = _EmailNotes.Count;

			A07 = this.ToString().Length;

			return added;
		}
		#endregion

		#region Helpers
		#region EMail Note Line Helpers
		public int AddEmailNote(string eMailNoteLine)
		{
			// There can be no more than 50 notes. The count is checked before the note is built or
			// added.
			if (_EmailNotes.Count >= 50) { throw new MaximumLimitReachedException("Cannot add more than 50 EMail Notes"); }

			var emailNote = new EmailMessageNotes(A03, A04)
			{
				EMailNoteLine = ParseAndValidateAEN(eMailNoteLine, FieldValidators.G53Validator),
			};

			_EmailNotes.Add(emailNote);

			NumberofEMailNoteLines = _EmailNotes.Count;

			SetMessageLength();
			return _EmailNotes.IndexOf(emailNote);
		}

		public void RemoveEmailNote(EmailMessageNotes emailMessageNote)
		{
			_EmailNotes.Remove(emailMessageNote);

			NumberofEMailNoteLines = _EmailNotes.Count;

			SetMessageLength();
		}
		public void SetEMailNoteLine(int index, string value)
		{
			var emailNote = _EmailNotes.GetAtIndex(index);
			
			if (emailNote == null) { throw new System.ArgumentOutOfRangeException($"Email Note Line does not exist for Index: {index}"); }

			SetEMailNoteLine(emailNote, value);
		}

		public void SetEMailNoteLine(EmailMessageNotes emailMessageNote, string value)
		{ 
			emailMessageNote.EMailNoteLine = ParseAndValidateAEN(value, FieldValidators.G53Validator);
		}
		#endregion
		#endregion
	}
}
