/*
 * Matches a string against a regular expression, rejects null or whitespace when the field is
 * mandatory, and trims the value first only for email fields.
 */
using System;
using System.Text.RegularExpressions;

namespace CDAnetMessage.Validators
{
    public class StringValidator : Validator
    {
        public StringValidator(string fieldCode, int errorCode, int length, string regularExpression, bool mandatory, bool isEmail = false) : base(fieldCode, errorCode, length, mandatory)
        {
            RegularExpression = regularExpression;
            Mandatory = mandatory;
            IsEmail = isEmail;
        }

        public bool IsValid(string value)
        {
            if (Mandatory && string.IsNullOrWhiteSpace(value))
            {
                return false;
            }

            // A non-mandatory null is checked as an empty value.
            value = value ?? string.Empty;
            // The pattern is compiled on each call, and IsMatch succeeds on a match anywhere in
            // the value, so full-string or length rules must come from anchors in the pattern.
            var regex = new Regex(RegularExpression);

            return regex.IsMatch(IsEmail? value.Trim() : value);
        }

        public string RegularExpression { get; set; }
        public bool IsEmail { get; set; }
    }
}
