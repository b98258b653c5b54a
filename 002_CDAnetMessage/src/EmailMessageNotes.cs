/*
 * Holds one e-mail note line in G53, with EMailNoteLine as an alias; the constructor hands the
 * object to ReflectionHelper.SetDefaultValue.
 */
using System.Xml.Schema;
using System.Xml.XPath;
using System.Xml.Serialization;

namespace CDAnetMessage
{
    public class EmailMessageNotes
    {        
        public EmailMessageNotes(string version, string type)
        {
            ReflectionHelper.SetDefaultValue(this, version, type);
        }
        
        //G53
        public string G53 { get; internal set; }
        /// <summary>
        /// The alias has no storage of its own, so writing either name changes both.
        /// </summary>
        [IgnoreSetDefault]
        public string EMailNoteLine { get { return G53; } internal set { G53 = value; } }
    }
}
