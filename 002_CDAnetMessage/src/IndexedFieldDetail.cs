using System.Text.RegularExpressions;

namespace CDAnetMessage
{
    /// <summary>
    /// A field code as callers write it: the bare code ("F12"), the code of a repeating record
    /// with its zero-based position ("F12[2]" is F12 of the third record), and either one inside
    /// the embedded EOB of a response, prefixed with the embedded transaction's code G40
    /// ("G40.F12[2]").
    /// </summary>
    public class IndexedFieldDetail
    {
        private const string EmbeddedEobPrefix = "G40.";
        private static readonly Regex IndexedCode = new Regex(@"^(?<code>[^\[\]]+)\[(?<index>\d+)\]$");

        /// <summary>
        /// The bare field code, matched against the property names
        /// </summary>
        public string FieldCode { get; private set; }

        /// <summary>
        /// Zero-based position in the repeating record list, or -1 when the code has no index
        /// </summary>
        public int Index { get; private set; } = -1;

        /// <summary>
        /// True when the code addresses a field of the embedded EOB (G40)
        /// </summary>
        public bool IsEmbeddedEobField { get; private set; }

        /// <summary>
        /// Splits a written field code into its prefix, code and index
        /// </summary>
        /// <param name="fieldCode">The field code, e.g. A01, F12[2] or G40.F12[2]</param>
        /// <returns>The details of the field code</returns>
        public static IndexedFieldDetail GetIndexedFieldDetails(string fieldCode)
        {
            var detail = new IndexedFieldDetail { FieldCode = fieldCode };
            if (fieldCode.StartsWith(EmbeddedEobPrefix))
            {
                detail.IsEmbeddedEobField = true;
                detail.FieldCode = fieldCode.Substring(EmbeddedEobPrefix.Length);
            }

            var match = IndexedCode.Match(detail.FieldCode);
            if (match.Success)
            {
                detail.FieldCode = match.Groups["code"].Value;
                detail.Index = int.Parse(match.Groups["index"].Value);
            }

            return detail;
        }
    }
}
