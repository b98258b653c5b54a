/*
 * Checks an integer either against a list of allowed values or, when that list is null or empty,
 * against an inclusive MinValue to MaxValue range. Each constructor fills only one mode and leaves
 * the other at its default.
 */
using System.Collections.Generic;
using System.Linq;

namespace CDAnetMessage.Validators
{
    public class IntValidator : Validator
    {
        public IntValidator(string fieldCode, int errorCode, int length, int minValue, int maxValue, bool mandatory = true) : base(fieldCode, errorCode, length, mandatory)
        {
            MinValue = minValue;
            MaxValue = maxValue;
        }

        public IntValidator(string fieldCode, int errorCode, int length, List<int> allowedValues, bool mandatory = true) : base(fieldCode, errorCode, length, mandatory)
        {
            AllowedValues = allowedValues;
        }

        public List<int> AllowedValues { get; set; } = new List<int>();

        public bool IsValid(int value)
        {
            // A null or empty list from the second constructor falls back to the range, whose
            // bounds are then both 0, so only 0 passes.
            if (AllowedValues != null && AllowedValues.Any())
            {
                return AllowedValues.Contains(value);
            }

            return value >= MinValue && value <= MaxValue;
        }

        public int MinValue { get; set; }
        public int MaxValue { get; set; }
    }
}
