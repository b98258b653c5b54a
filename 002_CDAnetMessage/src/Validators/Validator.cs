/*
 * Holds the field code, error code, width and mandatory flag that each typed validator shares;
 * here a field is optional by default.
 */
namespace CDAnetMessage.Validators
{
    public class Validator
    {
        public Validator(string fieldCode, int errorCode, int length, bool mandatory = false)
        {
            FieldCode = fieldCode;
            ErrorCode = errorCode;
            Length = length;
            Mandatory = mandatory;
        }

        public string FieldCode { get; set; }
        public int Length { get; set; }
        public int ErrorCode { get; set; }
        public bool Mandatory { get; set; }
    }
}
