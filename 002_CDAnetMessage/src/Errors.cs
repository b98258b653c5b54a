/*
 * Describes one response error: a procedure line in F07, an error code in G08, and a field code
 * and value; the constructor calls ReflectionHelper.SetDefaultValue with a null version and type.
 */
using System.Xml.Schema;
using System.Xml.XPath;
using System.Xml.Serialization;

namespace CDAnetMessage
{    
    public class Errors
    {
        public Errors()
        {
            ReflectionHelper.SetDefaultValue(this, null, null);
        }

        //F07
        [SetOnlyIfExistInTxn("02:11,02:13,04:11,04:13")]
        public int F07 { get; internal set; }
        [IgnoreSetDefault]
        [SetOnlyIfExistInTxn("02:11,02:13,04:11,04:13")]
        public int ProcedureLineNumber { get { return F07; } internal set { F07 = value; } }

        //G08
        public int G08 { get; internal set; }
        [IgnoreSetDefault]
        public int ErrorCode { get { return G08; } internal set { G08 = value; } }

        public string FieldCode { get; internal set; }

        public string FieldValue { get; internal set; }

        /// <summary>
        /// The parts are simply joined, so FieldCode "X" and FieldValue "Y" give "X: Y", and a null
        /// part adds an empty string.
        /// </summary>
        public string GetErrorDetail()
        {
            return FieldCode + ": " + FieldValue;
        }
    }
}
