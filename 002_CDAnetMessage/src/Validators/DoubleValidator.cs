/*
 * Checks a number against an inclusive MinValue to MaxValue range without consulting Mandatory.
 * NaN fails because both comparisons are false, while values equal to either bound pass.
 */
namespace CDAnetMessage.Validators
{
    public class DoubleValidator : Validator
    {
        public DoubleValidator(string fieldCode, int errorCode, int length, double minValue, double maxValue, bool mandatory = true) : base(fieldCode, errorCode, length, mandatory)
        {
            MinValue = minValue;
            MaxValue = maxValue;
        }

        public bool IsValid(double value)
        {
            return value >= MinValue && value <= MaxValue;
        }

        public double MinValue { get; set; }
        public double MaxValue { get; set; }
    }
}
