using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Reflection;
namespace CDAnetMessage.Version2
{
	public partial class EligibilityResponse:CDAnetMessage
	{
        /// <summary>
        /// Holds the repeating G08 entries. It is exposed only read-only, and the methods below
        /// keep G06 equal to its count.
        /// </summary>
        private List<Errors> _Errors { get; set; } = new List<Errors>();
        
		public EligibilityResponse(){}//inserted in constructor to aide with Validate
		
		/// <summary>
		/// Some fields are overloaded, they were both created as a public field with IgnoreSetDefault attribute
		/// </summary>
		/// <param name="quatavioProviderNumber"></param>
		/// <param name="providerOfficeNumber"></param>
		/// <param name="carrierIdentificationNumber"></param>
		/// <param name="officeSequenceNumber"></param>
		/// <param name="transactionReferenceNumber">Some fields are overloaded, they were both created as a public field with IgnoreSetDefault attribute</param>
		/// <param name="employerCertifiedFlag">Some fields are overloaded, they were both created as a public field with IgnoreSetDefault attribute</param>
		/// <param name="dispositionMessage">Some fields are overloaded, they were both created as a public field with IgnoreSetDefault attribute</param>
		/// <param name="responseStatus">Some fields are overloaded, they were both created as a public field with IgnoreSetDefault attribute</param>
		/// <param name="prefix">returns the first 3 characters of Transaction Prefix. See QUATAVIO documentation for valid prefix values. Default value is HD*</param>
		public EligibilityResponse(string quatavioProviderNumber, string providerOfficeNumber,Int32 carrierIdentificationNumber,Int32 officeSequenceNumber, string transactionReferenceNumber, string employerCertifiedFlag, string dispositionMessage="", ResponseStatus responseStatus = ResponseStatus.PatientIsEligible, string prefix="HD*"):
			base(quatavioProviderNumber, providerOfficeNumber, carrierIdentificationNumber, officeSequenceNumber, prefix)
		{
		
			// The list is new in each instance, so clearing it here has no effect; the count is
			// still set to zero explicitly before SetMessageLength runs.
			_Errors.Clear();
			NumberofErrorCodes = 0;
			TransactionReferenceNumber = transactionReferenceNumber;
			EmployerCertifiedFlag = employerCertifiedFlag;
			DispositionMessage = dispositionMessage;
			ResponseStatus = responseStatus;
			SetMessageLength();
			
		}
		/// <summary>
		/// Some fields are overloaded, they were both created as a public field with IgnoreSetDefault attribute
		/// </summary>
		/// <param name="eligibility">Some fields are overloaded, they were both created as a public field with IgnoreSetDefault attribute</param> 
		/// <param name="transactionReferenceNumber">Some fields are overloaded, they were both created as a public field with IgnoreSetDefault attribute</param>
		/// <param name="employerCertifiedFlag">Some fields are overloaded, they were both created as a public field with IgnoreSetDefault attribute</param>
		/// <param name="dispositionMessage">Some fields are overloaded, they were both created as a public field with IgnoreSetDefault attribute</param>
		/// <param name="responseStatus">Some fields are overloaded, they were both created as a public field with IgnoreSetDefault attribute</param>
		public EligibilityResponse(Eligibility eligibility, string transactionReferenceNumber, string employerCertifiedFlag="N", string dispositionMessage="",
			ResponseStatus responseStatus = ResponseStatus.PatientIsEligible)
		{
			_Errors.Clear();
			NumberofErrorCodes = 0;
			// Header values are copied from the request, so the reply carries the same prefix,
			// carrier, provider and sequence number.
			TransactionPrefix = eligibility.TransactionPrefix;//Sets Transaction Prefix for Eligibility Response Transaction			
			ProvidersSequenceNumber = eligibility.ProvidersSequenceNumber;
			CarrierIdentificationNumber = eligibility.CarrierIdentificationNumber;
			QUATAVIOProviderNumber = eligibility.QUATAVIOProviderNumber;
			ProviderOfficeNumber = eligibility.ProviderOfficeNumber;
			TransactionReferenceNumber = transactionReferenceNumber;
			EmployerCertifiedFlag = employerCertifiedFlag;
			DispositionMessage = dispositionMessage;
			ResponseStatus = responseStatus;
			SetMessageLength();
		}
		
		/// <summary>
		/// A03 - Transaction Code
		/// </summary>
		public override string A03
		{
			get
			{
				return "02";//Fixed value
			}
		}
		
		/// <summary>
		/// A04 - Message Subclass
		/// </summary>
		public override string A04
		{
			get
			{
				// Subclass 10 marks this as the reply to the eligibility request, which uses 00.
				return "10";//Fixed value
			}
		}
		
		public string G01 {get;private set;}
		/// <summary>
		/// G01 - Transaction Reference Number
		/// </summary>
		[IgnoreSetDefault]
		public string TransactionReferenceNumber
		{
			get
			{
				return G01;
			}
			set
			{
				// Every setter validates before storing, so an invalid value never reaches the G
				// fields through the properties.
				G01 = ParseAndValidateAN(value,FieldValidators.G01Validator);
			}
		}        public string G02 {get;private set;}//G02
		
		/// <summary>
		/// G02 - Employer Certified Flag
		/// </summary>
		[IgnoreSetDefault]
		public string EmployerCertifiedFlag
		{
			get
			{
				return G02;
			}
			set
			{
				G02 = ParseAndValidateA(value,FieldValidators.G02V2Validator);
			}
		}        public string G05 {get;private set;}
		/// <summary>
		/// G05 - Response Status
		/// </summary>
		[IgnoreSetDefault]
		public ResponseStatus ResponseStatus
		{
			get
			{
				// The getter reads the first character, so it throws while G05 is unset. The
				// constructors set it, but the parameterless one does not.
				return (ResponseStatus)G05[0];
			}
			set
			{
				G05 = ParseAndValidateA(((char)value).ToString(),FieldValidators.G05Validator);
			}
		}        public int G06 {get;private set;}
		
		/// <summary>
		/// G06 - Number of Error Codes
		/// </summary>
		[IgnoreSetDefault]
		public int NumberofErrorCodes
		{
			get
			{
				return G06;
			}
			set
			{
				// G06 is two digits, which is why AddError stops at 10 entries.
				G06 = ParseAndValidateN(value,FieldValidators.G06Validator);
			}
		}        public string G07 {get;private set;}//G07
		
		/// <summary>
		/// G07 - Disposition Message
		/// </summary>
		[IgnoreSetDefault]
		public string DispositionMessage
		{
			get
			{
				return G07;
			}
			set
			{
				G07 = ParseAndValidateAEN(value,FieldValidators.G07Validator);
			}
		}        
		/// <summary>
		/// Error Errors
		/// </summary>
		[IgnoreSetDefault]
		public ReadOnlyCollection<Errors> Errors
		{
			// Callers get a read-only view; adding and removing go through AddError and
			// RemoveError so the count and length stay correct.
			get{return _Errors.AsReadOnly();}
		}
		
		/// <summary>
		/// Loads the message fields from a CDAnet Version 2 message payload
		/// </summary>
		/// <param name="payload">The CDAnet Version 2 message to be loaded</param>
		public override void LoadMessage(string payload)
		{
			// Clearing comes before parsing, so loading twice into the same instance does not add
			// the second load's entries to the first.
			_Errors.Clear();
			
			base.LoadMessage(payload);
			
			// This layout has no A06, so A07 starts at 28, right after A05, three characters
			// earlier than in the request.
			A07 = ParseAndValidateN(payload,28,FieldValidators.A07V2Validator);
			B01 = ParseAndValidateAN(payload,32,FieldValidators.B01Validator);
			B02 = ParseAndValidateAN(payload,41,FieldValidators.B02Validator);
			G01 = ParseAndValidateAN(payload,45,FieldValidators.G01Validator);
			G05 = ParseAndValidateA(payload,59,FieldValidators.G05Validator);
			G06 = ParseAndValidateN(payload,60,FieldValidators.G06Validator);
			G07 = ParseAndValidateAEN(payload,62,FieldValidators.G07Validator);
			// G02 comes after the 75-character G07, at 137, even though its code sorts earlier.
			// The write order in ToString matches.
			G02 = ParseAndValidateA(payload,137,FieldValidators.G02V2Validator);
			// Error codes are three digits each from 138. Example: G06 = 2 reads 138 to 140 and
			// 141 to 143.
			var currpos = 138;
			// The count is taken from the parsed G06, so a G06 larger than the number of codes
			// present reads past the data.
			for (var i = 1; i <= G06; i++)
			{
                _Errors.Add(new Errors()
                {
                    G08 = ParseAndValidateN(payload, currpos, FieldValidators.G08Validator)
                });
                currpos = currpos+ 3;
            }
					
		}//End of LoadMessage
		
		public override void Validate()
		{
			base.Validate();
		}
		
		/// <summary>
		/// Returns Message in standard CDAnet Format
		/// </summary>
		/// <returns>Message in standard CDAnet Format</returns>
		public override string ToString()
		{
			var sb = new System.Text.StringBuilder();
						
			sb.Append(OutputAN(A01,12));
			sb.Append(OutputN(A02,6));
			sb.Append(OutputAN(A03,2));
			sb.Append(OutputAN(A04,2));
			sb.Append(OutputN(A05,6));
			// With no A06, the placeholder sits at offset 28, and the replace below uses that
			// offset.
			sb.Append(OutputTempMsgLength("****",4));
			sb.Append(OutputAN(B01,9));
			sb.Append(OutputAN(B02,4));
			sb.Append(OutputAN(G01,14));
			sb.Append(OutputA(G05,1));
			sb.Append(OutputN(G06,2));
			sb.Append(OutputAEN(G07,75));
			sb.Append(OutputA(G02,1));
			foreach (var err in _Errors)
			{
				sb.Append(OutputN(err.G08,3));
            }
			// Length is 138 plus 3 per error. Example: two errors give 144, written as "0144".
			var len = sb.Length;
			sb = sb.Replace("****",OutputN(len,4),28,4);
			return sb.ToString();
		}
		
		/// <summary>
		/// Returns message in Parsed format containing the field names along with data
		/// </summary>
		/// <returns>Parsed Message</returns>
		public override string GetParsedVersion(Language language, bool includeHeaderFooter=true)
		{
			var sb = new StringBuilder();
			//Put a header describing the columns being output
			if(includeHeaderFooter) {
				sb.Append(CodeDictionary.GetParsedVersionHeader(language));
			}
			sb.Append(CodeDictionary.GetParsingInfo("A01",language) + OutputAN(A01,12));
			sb.Append(CodeDictionary.GetParsingInfo("A02",language) + OutputN(A02,6));
			sb.Append(CodeDictionary.GetParsingInfo("A03",language) + OutputAN(A03,2));
			sb.Append(CodeDictionary.GetParsingInfo("A04",language) + OutputAN(A04,2));
			sb.Append(CodeDictionary.GetParsingInfo("A05",language) + OutputN(A05,6));
			sb.Append(CodeDictionary.GetParsingInfo("A07",language) + OutputN(A07,4));
			sb.Append(CodeDictionary.GetParsingInfo("B01",language) + OutputAN(B01,9));
			sb.Append(CodeDictionary.GetParsingInfo("B02",language) + OutputAN(B02,4));
			sb.Append(CodeDictionary.GetParsingInfo("G01",language) + OutputAN(G01,14));
			sb.Append(CodeDictionary.GetParsingInfo("G05",language) + OutputA(G05,1));
			sb.Append(CodeDictionary.GetParsingInfo("G06",language) + OutputN(G06,2));
			sb.Append(CodeDictionary.GetParsingInfo("G07",language) + OutputAEN(G07,75));
			// G02 is looked up under its version 2 key, so the label matches this format's meaning
			// of the flag.
			sb.Append(CodeDictionary.GetParsingInfo("G02",language,"G02V2") + OutputA(G02,1));
			foreach (var err in _Errors)
			{
				sb.Append(CodeDictionary.GetParsingInfo("G08",language,null) + OutputN(err.G08,3));
            }
			if(includeHeaderFooter)
			{
				sb.Append(CodeDictionary.GetParsedVersionFooter(language));
			}
			return sb.ToString();
		}
		
		/// <summary>
		/// Returns De-identified message in standard CDAnet Format
		/// Substitution Rules
		/// All A fields of length n. Substitute n X's
		/// All AN fields of length n. Substitute n X's
		/// All N fields of length n. Substitute n 0's
		/// All D fields. Subtitute ms 05D9 (Julian 217)
		/// All T fields of length n. Substitute 000
		/// </summary>
		public override string GetDeIdentifiedVersion()
		{
			var sb = new System.Text.StringBuilder();
						
			sb.Append(OutputAN(A01,12)); //AN-12
			// Only the reference number and serial number are masked; status, count, message and
			// error codes are copied as they are.
			sb.Append("000001");  //Replaces a 6 digit serial number
			sb.Append(OutputAN(A03,2)); //AN-2
			sb.Append(OutputAN(A04,2)); //AN-2
			sb.Append(OutputN(A05,6)); //C-6
			sb.Append(OutputTempMsgLength("****", 4));
			sb.Append(OutputAN(B01,9)); //AN-9
			sb.Append(OutputAN(B02,4)); //AN-4
			sb.Append(new string('X', 14));//replaces transaction reference number
			sb.Append(OutputA(G05,1));
			sb.Append(OutputN(G06,2));//N-2
			sb.Append(OutputAEN(G07,75));//AEN-75
			sb.Append(OutputA(G02,1));
			foreach (var err in _Errors)
			{
				sb.Append(OutputN(err.G08, 3));//N-3
            }
			// The masking keeps every width, so this length equals that of ToString.
			var len = sb.Length;
			sb = sb.Replace("****",OutputN(len,4),28,4);
			return sb.ToString();
		}
        
		/// <summary>
		/// Used when a field is addressed by code and index; it only acts when the code names a
		/// property of Errors.
		/// </summary>
		public override bool FieldCodeAdded(IndexedFieldDetail fieldDetail, out Type fieldDataType)
		{
            var response = false;
            fieldDataType = typeof(string);//Initial value for dataType
            var errorsProps = typeof(Errors).GetProperties(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            var propInfo = errorsProps.FirstOrDefault(c => c.Name == fieldDetail.FieldCode);
            if (propInfo != null && TransactionsPropertyExistIn(propInfo))
            {
                // An index extends the list until that position exists, numbering each new entry
                // one-based in F07. Example: with 1 entry and index 3, entries 2, 3 and 4 are
                // added.
                if (fieldDetail.Index != -1)
                {
                    for (var i = _Errors.Count; i <= fieldDetail.Index; i++)
                    {
                        fieldDataType = propInfo.PropertyType;
                        _Errors.Add(new Errors() { F07 = i + 1 });
						response = true;
                    }
                }
                else
                {
                    fieldDataType = propInfo.PropertyType;
                    _Errors.Add(new Errors());
					response = true;
                }
            }
			//Update counts and sizes
            G06 = _Errors.Count;
            A07 = ToString().Length;
			return response;
		}
		
		/// <summary>
		/// Adds a Errors and validates all the fields before inserting in the collection
		/// </summary>
		/// <param name="errorCode">Error Code field for added instance of Errors</param>
		/// <returns>Index of the added Errors</returns>
        public int AddError(Int32 errorCode)
        {
            //validate error code before add Error
            if (_Errors.Count >= 10)
                throw new MaximumLimitReachedException("Cannot add more than 10 errors");
            var inst = new Errors()
            {
                ErrorCode = ParseAndValidateN(errorCode, FieldValidators.G08Validator)
            };
            _Errors.Add(inst);
			// The count and length are updated after each add, so ToString output always matches
			// the list.
			NumberofErrorCodes = _Errors.Count;
			SetMessageLength();
			return _Errors.IndexOf(inst);
        }
		/// <summary>
		/// Adds a Errors to the Error collection
		/// </summary>
		/// <param name="error">Error type to add</param>
		/// <returns>Index of the added Errors</returns>
		public int AddError(Errors error)
		{
			// This overload stores the given instance without validating its code.
			if (_Errors.Count >= 10)
				 throw new MaximumLimitReachedException("Cannot add more than 10 errors");
    		_Errors.Add(error);
			NumberofErrorCodes = _Errors.Count;
			SetMessageLength();
			return _Errors.IndexOf(error);
		}
		
		/// <summary>
		/// Removes the specified Errors from Errors collection
		/// </summary>
		/// <param name="error">Errors instance to remove from the collection</param>
		public void RemoveError(Errors error)
		{
			// Removing an instance that is not in the list changes nothing, but the count and
			// length are still refreshed.
			_Errors.Remove(error);
			NumberofErrorCodes = _Errors.Count;
			SetMessageLength();
		}
		
		/// <summary>
		/// Sets the ErrorCode property for an instance Error base on its index in the collection
		/// </summary>
		/// <param name="index">The index of the instance whose property we want to set</param>
		/// <param name="value">Value to assign to the ErrorCode property for the given instance at index</param>
		public void SetErrorCode(int index, int value)
		{
			var error = _Errors.GetAtIndex(index);
            // GetAtIndex returns null for a missing index, which is turned into an out-of-range
            // exception here.
            if (error == null)
                throw new System.ArgumentOutOfRangeException($"Error does not exist for Index: {index}");
			SetErrorCode(error, value);
		}
		/// <summary>
		/// Sets the value for the given Error
		/// </summary>
		/// <param name="error">Errors instance whose property we are setting</param>
		/// <param name="value">Value to assign to the ErrorCode property for the given instance at index</param>
		public void SetErrorCode(Errors error, int value)
		{
			// Changing a code leaves the entry count and width the same, so the message length is
			// not recomputed.
			error.ErrorCode = ParseAndValidateN(value, FieldValidators.G08Validator);
		}
	}//End of class
}//End of namespace
