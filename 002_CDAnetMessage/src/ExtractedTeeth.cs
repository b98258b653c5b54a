/*
 * Records one extracted tooth, with its number in F23 and its extraction date in F24; the
 * constructor passes the version and type to ReflectionHelper.SetDefaultValue.
 */
using System;
using System.Xml.Schema;
using System.Xml.XPath;
using System.Xml.Serialization;

namespace CDAnetMessage
{
    public class ExtractedTeeth
    {
        public ExtractedTeeth(string version, string type)
        {
            ReflectionHelper.SetDefaultValue(this, version, type);
        }

        //F23
        public int F23 { get; internal set; }
        [IgnoreSetDefault]
        public int ExtractedToothNumber { get { return F23; } internal set { F23 = value; } }

        //F24
        public DateTime F24 { get; internal set; }
        /// <summary>
        /// This alias of F24 has no storage of its own, so both names always show the same date.
        /// </summary>
        [IgnoreSetDefault]
        public DateTime ExtractionDate { get { return F24; } internal set { F24 = value; } }
    }
}
