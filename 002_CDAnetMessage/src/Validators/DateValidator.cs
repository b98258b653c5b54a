/*
 * Checks a date against an inclusive MinDate to MaxDate range and treats DateTime.MinValue as an
 * unset date that fails when the field is mandatory. By default the field is mandatory with a
 * width of eight.
 */
using System;

namespace CDAnetMessage.Validators
{
    public class DateValidator : Validator
    {
        public DateValidator(string fieldCode, int errorCode, DateTime minDate, DateTime maxDate, bool mandatory = true, int length = 8) : base(fieldCode, errorCode, length, mandatory)
        {
            MinDate = minDate;
            MaxDate = maxDate;
        }

        public bool IsValid(DateTime value)
        {
            if (Mandatory && value == DateTime.MinValue)
            {
                return false;
            }

            return value >= MinDate && value <= MaxDate;
        }

        public DateTime MinDate { get; set; }
        public DateTime MaxDate { get; set; }
    }
}
