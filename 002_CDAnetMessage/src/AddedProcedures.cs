/*
 * Holds the values of one added procedure, each kept in a property named by a short field code and
 * mirrored by a descriptive alias that reads and writes that same property. The constructor passes
 * the new object, with the version and type strings, to ReflectionHelper.SetDefaultValue. The
 * aliases carry IgnoreSetDefault, which marks them apart from the coded properties. All setters
 * are internal, so only code in this assembly can fill the values.
 */
namespace CDAnetMessage
{
    public class AddedProcedures
    {
        /// <summary>
        /// Defaults are applied here, before any internal code can assign the parsed values.
        /// </summary>
        public AddedProcedures(string version, string type)
        {
            ReflectionHelper.SetDefaultValue(this, version, type);
        }

        public string G18 { get; internal set; }
        [IgnoreSetDefault]
        public string ReferencetoLineNumberoftheSubmittedProcedure { get => G18; internal set => G18 = value; }


        public string G19 { get; internal set; }
        [IgnoreSetDefault]
        public string AdditionalProcedureCode { get => G19; internal set => G19 = value; }


        public double G20 { get; internal set; }
        [IgnoreSetDefault]
        public double EligibleAmountfortheAdditionalProcedure { get => G20; internal set => G20 = value; }


        /// <summary>
        /// Unlike the other coded properties, G44 carries SetOnlyIfExistInTxn with two codes in one
        /// comma-separated string, and its alias repeats the same attribute.
        /// </summary>
        [SetOnlyIfExistInTxn("04:21,04:23")]
        public double G44 { get; internal set; }
        [IgnoreSetDefault, SetOnlyIfExistInTxn("04:21,04:23")]
        public double EligibleLabAmountfortheAdditionalProcedure { get => G44; internal set => G44 = value; }


        public double G21 { get; internal set; }
        [IgnoreSetDefault]
        public double DeductiblefortheAdditionalProcedure { get => G21; internal set => G21 = value; }


        public int G22 { get; internal set; }
        [IgnoreSetDefault]
        public int EligiblePercentagefortheAdditionalProcedure { get => G22; internal set => G22 = value; }


        public double G23 { get; internal set; }
        [IgnoreSetDefault]
        public double BenefitAmountfortheAdditionalProcedure { get => G23; internal set => G23 = value; }


        public int G24 { get; internal set; }
        [IgnoreSetDefault]
        public int ExplanationNoteNumber1fortheAdditionalProcedure { get => G24; internal set => G24 = value; }


        public int G25 { get; internal set; }
        [IgnoreSetDefault]
        public int ExplanationNoteNumber2fortheAdditionalProcedure { get => G25; internal set => G25 = value; }



    }
}
