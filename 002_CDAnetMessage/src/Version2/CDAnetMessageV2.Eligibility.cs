using System;
using System.Text;
namespace CDAnetMessage.Version2
{
	public partial class Eligibility:CDAnetMessage
	{
        
		public Eligibility(){}//inserted in constructor to aide with Validate
		
		/// <summary>
		/// Some fields are overloaded, they were both created as a public field with IgnoreSetDefault attribute
		/// </summary>
		/// <param name="quatavioProviderNumber"></param>
		/// <param name="providerOfficeNumber"></param>
		/// <param name="carrierIdentificationNumber"></param>
		/// <param name="officeSequenceNumber"></param>
		/// <param name="softwareSystemId">Some fields are overloaded, they were both created as a public field with IgnoreSetDefault attribute</param>
		/// <param name="patient">Some fields are overloaded, they were both created as a public field with IgnoreSetDefault attribute</param>
		/// <param name="policy">Some fields are overloaded, they were both created as a public field with IgnoreSetDefault attribute</param>
		/// <param name="eligibilityExceptionCode">Some fields are overloaded, they were both created as a public field with IgnoreSetDefault attribute</param>
		/// <param name="prefix">returns the first 3 characters of Transaction Prefix. See QUATAVIO documentation for valid prefix values. Default value is HD*</param>
		public Eligibility(string quatavioProviderNumber, string providerOfficeNumber,Int32 carrierIdentificationNumber,Int32 officeSequenceNumber, string softwareSystemId, Person patient,Policy policy,EligibilityExceptionCodeV2 eligibilityExceptionCode, string prefix="HD*"):
			base(quatavioProviderNumber, providerOfficeNumber, carrierIdentificationNumber, officeSequenceNumber, prefix)
		{
		
			// Each field is assigned through its property so it is validated as it is stored, and
			// SetMessageLength runs last, once every field that adds to the length is set.
			SoftwareSystemID = softwareSystemId;
			// The policy is dereferenced without a null check, so a null policy throws here. Only
			// the subscriber below is optional.
			PrimaryPolicyPlanNumber = policy.PolicyPlanNumber;
			PrimaryDivisionSectionNumber = policy.DivisionSectionNumber;
			SubscriberIdentificationNumber = policy.IdentificationNumber;
			RelationshipCode = policy.RelationshipCode;
			// With no subscriber, D01 to D04 keep their defaults: DateTime.MinValue for the
			// birthday and null for the names. They are written out as whatever the Output helpers
			// make of those defaults.
			if (policy.Subscriber != null)
			{
				SubscribersBirthday = policy.Subscriber.Birthday;
				SubscribersLastName = policy.Subscriber.LastName;
				SubscribersFirstName = policy.Subscriber.FirstName;
				// A null middle initial becomes a single space, so the one-character field is
				// always filled and still passes the validator.
				SubscribersMiddleInitial = policy.Subscriber.MiddleInitial ?? " ";
			}
			// The patient is dereferenced without a null check, so a null patient throws here.
			PatientsSex = patient.Sex;
			PatientsBirthday = patient.Birthday;
			PatientsLastName = patient.LastName;
			PatientsFirstName = patient.FirstName;
			PatientsMiddleInitial = patient.MiddleInitial ?? " ";
			// The enum value is cast to int and checked by the C09 version 2 validator, so a value
			// outside that validator's range is rejected here.
			EligibilityExceptionCode = eligibilityExceptionCode;
			SetMessageLength();
			
		}
		
		/// <summary>
		/// A03 - Transaction Code
		/// </summary>
		public override string A03
		{
			get
			{
				// Transaction code for this message type; the request and its response share it.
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
				// Subclass 00 marks the request; the response class returns 10 for the same
				// transaction code.
				return "00";//Fixed value
			}
		}
		
		/// <summary>
		/// Backing field keeps the wire code name, so parsing, output and the field dictionary can
		/// refer to it by that code.
		/// </summary>
		public string A06 {get;private set;}
		/// <summary>
		/// A06 - Software System ID
		/// </summary>
		[IgnoreSetDefault]
		public string SoftwareSystemID
		{
			get
			{
				return A06;
			}
			set
			{
				// Only values that pass the A06 validator are stored; the same check runs again
				// when a payload is loaded.
				A06 = ParseAndValidateAN(value,FieldValidators.A06Validator);
			}
		}
		public string C01 {get;private set;}
		/// <summary>
		/// C01 - Primary Policy/Plan Number: Mandatory if C02 is blank
		/// </summary>
		[IgnoreSetDefault]
		public string PrimaryPolicyPlanNumber
		{
			get
			{
				return C01;
			}
			set
			{
				C01 = ParseAndValidateAN(value,FieldValidators.C01V2Validator);
			}
		}
		public string C11 {get;private set;}
		/// <summary>
		/// C11 - PrimaryDivisionSectionNumber
		/// </summary>
		[IgnoreSetDefault]
		public string PrimaryDivisionSectionNumber
		{
			get
			{
				return C11;
			}
			set
			{
				C11 = ParseAndValidateAN(value,FieldValidators.C11Validator);
			}
		}
		public string C02 {get;private set;}
		/// <summary>
		/// C02 - Subscriber Identification Number:
		/// </summary>
		[IgnoreSetDefault]
		public string SubscriberIdentificationNumber
		{
			get
			{
				return C02;
			}
			set
			{
				C02 = ParseAndValidateAN(value,FieldValidators.C02V2Validator);
			}
		}
		/// <summary>
		/// Stored as a number and exposed as an enum by a plain cast, so the getter does not check
		/// that the number is a defined member.
		/// </summary>
		public int C03 {get;private set;}
		/// <summary>
		/// C03 - Relationship Code
		/// </summary>
		[IgnoreSetDefault]
		public RelationshipCode RelationshipCode
		{
			get
			{
				return (RelationshipCode)C03;
			}
			set
			{
				C03 = ParseAndValidateN((int)value,FieldValidators.C03Validator);
			}
		}
		public string C04 {get;private set;}
		/// <summary>
		/// C04 - Sex
		/// </summary>
		[IgnoreSetDefault]
		public Gender PatientsSex
		{
			get
			{
				// The getter reads the first character, so reading it before any sex is set
				// throws, because C04 is still null.
				return (Gender)C04[0];
			}
			set
			{
				// The enum's underlying value is used as a character, so each Gender member must
				// map to the one-letter code the validator accepts.
				C04 = ParseAndValidateA(((char)value).ToString(),FieldValidators.C04Validator);
			}
		}
		public DateTime C05 {get;private set;} //C05
		/// <summary>
		/// C05 - Birthday
		/// </summary>
		[IgnoreSetDefault]
		public DateTime PatientsBirthday
		{
			get
			{
				return C05;
			}
			set
			{
				C05 = ParseAndValidateQUATAVIODate(value,FieldValidators.C05Validator);
			}
		}
		public string C06 {get;private set;}
		/// <summary>
		/// C06 - LastName
		/// </summary>
		[IgnoreSetDefault]
		public string PatientsLastName
		{
			get
			{
				return C06;
			}
			set
			{
				C06 = ParseAndValidateA(value,FieldValidators.C06Validator);
			}
		}
		public string C07 {get;private set;}
		/// <summary>
		/// C07 - FirstName
		/// </summary>
		[IgnoreSetDefault]
		public string PatientsFirstName
		{
			get
			{
				return C07;
			}
			set
			{
				C07 = ParseAndValidateA(value,FieldValidators.C07Validator);
			}
		}
		public string C08 {get;private set;}
		/// <summary>
		/// C08 - Middle Initial
		/// </summary>
		[IgnoreSetDefault]
		public string PatientsMiddleInitial
		{
			get
			{
				return C08;
			}
			set
			{
				C08 = ParseAndValidateA(value,FieldValidators.C08Validator);
			}
		}
		public int C09 {get;private set;}
		/// <summary>
		/// C09 - Eligibility Exception Code
		/// </summary>
		[IgnoreSetDefault]
		public EligibilityExceptionCodeV2 EligibilityExceptionCode
		{
			get
			{
				return (EligibilityExceptionCodeV2)C09;
			}
			set
			{
				C09 = ParseAndValidateN((int)value,FieldValidators.C09V2Validator);
			}
		}
		public DateTime D01 {get;private set;} //D01
		/// <summary>
		/// D01 - Subscriber Birthday
		/// </summary>
		[IgnoreSetDefault]
		public DateTime SubscribersBirthday
		{
			get
			{
				return D01;
			}
			set
			{
				D01 = ParseAndValidateQUATAVIODate(value,FieldValidators.D01Validator);
			}
		}
		public string D02 {get;private set;}
		/// <summary>
		/// D02 - Subscriber Last Name
		/// </summary>
		[IgnoreSetDefault]
		public string SubscribersLastName
		{
			get
			{
				return D02;
			}
			set
			{
				// Subscriber names use the AE parser, while the patient names in the setters use
				// A. LoadMessage reads both groups with AE, so a payload can carry names that
				// these setters would reject.
				D02 = ParseAndValidateAE(value,FieldValidators.D02Validator);
			}
		}
		public string D03 {get;private set;}
		/// <summary>
		/// D03 - Subscriber First Name
		/// </summary>
		[IgnoreSetDefault]
		public string SubscribersFirstName
		{
			get
			{
				return D03;
			}
			set
			{
				D03 = ParseAndValidateAE(value,FieldValidators.D03Validator);
			}
		}
		public string D04 {get;private set;}
		/// <summary>
		/// D04 - Subscriber Middle Initial
		/// </summary>
		[IgnoreSetDefault]
		public string SubscribersMiddleInitial
		{
			get
			{
				return D04;
			}
			set
			{
				D04 = ParseAndValidateAE(value,FieldValidators.D04Validator);
			}
		}
        
		/// <summary>
		/// Loads the message fields from a CDAnet Version 2 message payload
		/// </summary>
		/// <param name="payload">The CDAnet Version 2 message to be loaded</param>
		public override void LoadMessage(string payload)
		{
			// The base call parses the common header first. The offsets below then carry on from
			// it and must match the widths written in ToString.
			base.LoadMessage(payload);
			
			// Offsets are zero-based. Example: A05 fills 22 to 27, so A06 starts at 28 and A07,
			// four digits wide, at 31.
			A06 = ParseAndValidateAN(payload,28,FieldValidators.A06Validator);
			A07 = ParseAndValidateN(payload,31,FieldValidators.A07V2Validator);
			B01 = ParseAndValidateAN(payload,35,FieldValidators.B01Validator);
			B02 = ParseAndValidateAN(payload,44,FieldValidators.B02Validator);
			// C01 fills 48 to 55. C11 starts 8 later at 56 and C02 10 later at 66, matching widths
			// 8, 10 and 11 in ToString.
			C01 = ParseAndValidateAN(payload,48,FieldValidators.C01V2Validator);
			C11 = ParseAndValidateAN(payload,56,FieldValidators.C11Validator);
			C02 = ParseAndValidateAN(payload,66,FieldValidators.C02V2Validator);
			C03 = ParseAndValidateN(payload,77,FieldValidators.C03Validator);
			C04 = ParseAndValidateA(payload,78,FieldValidators.C04Validator);
			C05 = ParseAndValidateQUATAVIODate(payload,79,FieldValidators.C05Validator);
			C06 = ParseAndValidateAE(payload,87,FieldValidators.C06Validator);
			// C06 is 25 wide (87 to 111), so C07 starts at 112; C07 is 15 wide, so C08 sits at
			// 127.
			C07 = ParseAndValidateAE(payload,112,FieldValidators.C07Validator);
			C08 = ParseAndValidateAE(payload,127,FieldValidators.C08Validator);
			C09 = ParseAndValidateN(payload,128,FieldValidators.C09V2Validator);
			D01 = ParseAndValidateQUATAVIODate(payload,129,FieldValidators.D01Validator);
			D02 = ParseAndValidateAE(payload,137,FieldValidators.D02Validator);
			D03 = ParseAndValidateAE(payload,162,FieldValidators.D03Validator);
			// D04 is the last character, index 177, so a complete request is 178 characters long.
			D04 = ParseAndValidateAE(payload,177,FieldValidators.D04Validator);
					
		}//End of LoadMessage
		
		public override void Validate()
		{
			// Base checks run first; the checks below only add to the error list.
			base.Validate();
			
			//To validate that the specified combination of field values are mutually exclusive.
			if (String.IsNullOrWhiteSpace(C01))
			{
				AddValidationError(0,9,nameof(C01),C01);
			}
			if (String.IsNullOrWhiteSpace(C02))
			{
				AddValidationError(0,11,nameof(C02),C02);
			}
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
			sb.Append(OutputAN(A06,3));
			// The length is not known until every field is appended, so four characters hold its
			// place, right after A06 at offset 31.
			sb.Append(OutputTempMsgLength("****",4));//This is a place holder to hold the place for Transaction Length
			sb.Append(OutputAN(B01,9));
			sb.Append(OutputAN(B02,4));
			sb.Append(OutputAN(C01,8));
			sb.Append(OutputAN(C11,10));
			sb.Append(OutputAN(C02,11));
			sb.Append(OutputN(C03,1));
			sb.Append(OutputA(C04,1));
			sb.Append(OutputQUATAVIODate(C05,8));
			sb.Append(OutputAE(C06,25));
			sb.Append(OutputAE(C07,15));
			sb.Append(OutputAE(C08,1));
			sb.Append(OutputN(C09,1));
			sb.Append(OutputQUATAVIODate(D01,8));
			sb.Append(OutputAE(D02,25));
			sb.Append(OutputAE(D03,15));
			sb.Append(OutputAE(D04,1));
			
			// The length covers the whole message, placeholder included. A full request gives 178,
			// written as "0178".
			var len = sb.Length;
			// The replace is limited to offsets 31 to 34, so a "****" that appears inside field
			// data elsewhere is not touched.
			return sb.Replace("****",OutputN(len,4),31,4).ToString();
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
				// The header and footer are optional, so a caller can join the parsed output of
				// several messages.
				sb.Append(CodeDictionary.GetParsedVersionHeader(language));
			}
			sb.Append(CodeDictionary.GetParsingInfo("A01",language) + OutputAN(A01,12));
			sb.Append(CodeDictionary.GetParsingInfo("A02",language) + OutputN(A02,6));
			sb.Append(CodeDictionary.GetParsingInfo("A03",language) + OutputAN(A03,2));
			sb.Append(CodeDictionary.GetParsingInfo("A04",language) + OutputAN(A04,2));
			sb.Append(CodeDictionary.GetParsingInfo("A05",language) + OutputN(A05,6));
			sb.Append(CodeDictionary.GetParsingInfo("A06",language) + OutputAN(A06,3));
			sb.Append(CodeDictionary.GetParsingInfo("A07",language) + OutputN(A07,4));
			sb.Append(CodeDictionary.GetParsingInfo("B01",language) + OutputAN(B01,9));
			sb.Append(CodeDictionary.GetParsingInfo("B02",language) + OutputAN(B02,4));
			sb.Append(CodeDictionary.GetParsingInfo("C01",language) + OutputAN(C01,8));
			sb.Append(CodeDictionary.GetParsingInfo("C11",language) + OutputAN(C11,10));
			sb.Append(CodeDictionary.GetParsingInfo("C02",language) + OutputAN(C02,11));
			sb.Append(CodeDictionary.GetParsingInfo("C03",language) + OutputN(C03,1));
			sb.Append(CodeDictionary.GetParsingInfo("C04",language) + OutputA(C04,1));
			// The extra true argument changes only how the date is shown in this listing; the wire
			// form in ToString calls it without it.
			sb.Append(CodeDictionary.GetParsingInfo("C05",language) + OutputQUATAVIODate(C05,8,true));
			sb.Append(CodeDictionary.GetParsingInfo("C06",language) + OutputAE(C06,25));
			sb.Append(CodeDictionary.GetParsingInfo("C07",language) + OutputAE(C07,15));
			sb.Append(CodeDictionary.GetParsingInfo("C08",language) + OutputAE(C08,1));
			sb.Append(CodeDictionary.GetParsingInfo("C09",language) + OutputN(C09,1));
			sb.Append(CodeDictionary.GetParsingInfo("D01",language) + OutputQUATAVIODate(D01,8,true));
			sb.Append(CodeDictionary.GetParsingInfo("D02",language) + OutputAE(D02,25));
			sb.Append(CodeDictionary.GetParsingInfo("D03",language) + OutputAE(D03,15));
			sb.Append(CodeDictionary.GetParsingInfo("D04",language) + OutputAE(D04,1));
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
			// Fixed replacement values keep every field at its width, so the copy has the same
			// length and offsets as the real message.
			sb.Append("000001");  //Replaces a 6 digit serial number
			sb.Append(OutputAN(A03,2)); //AN-2
			sb.Append(OutputAN(A04,2)); //AN-2
			// Office sequence and provider fields are copied unchanged; only patient and
			// subscriber identity are replaced.
			sb.Append(OutputN(A05,6)); //C-6
			sb.Append(OutputAN(A06,3)); //AN-3
			sb.Append(OutputTempMsgLength("****",4));//This is a place holder to hold the place for Transaction Length
			sb.Append(OutputAN(B01,9)); //AN-9
			sb.Append(OutputAN(B02,4)); //AN-4
			sb.Append(new string('X', 8));//Replaces Primary Policy/Plan Number
			sb.Append(OutputAN(C11,10)); //AN-10
			sb.Append(new string('X', 11)); //Replaces Subscriber ID
			// Relationship and exception codes are set to fixed values, so the copy does not carry
			// the real ones.
			sb.Append("5");//Relationship Code
			sb.Append(OutputA(C04,1));
			// Birthdays go through DeIdentifyDayAndMonth rather than being copied as they are.
			sb.Append(ExtensionMethods.DeIdentifyDayAndMonth(C05));
			sb.Append(new string('X', 25));//Replaces last name
			sb.Append(new string('X', 15));//Replaces first name
			sb.Append("X");//Replaces middle initial
			sb.Append("1");//Eligibility Exception Code
			sb.Append(ExtensionMethods.DeIdentifyDayAndMonth(D01));
			sb.Append(new string('X', 25));//Replaces subscriber last name
			sb.Append(new string('X', 15));//Replaces subscriber first name
			sb.Append("X");//Replaces subscriber middle initial
			
			// All the replacements keep the original widths, so the length here equals that of
			// ToString for the same message.
			var len = sb.Length;
			return sb.Replace("****",OutputN(len,4),31,4).ToString();
		}
	}//End of class
}//End of namespace
