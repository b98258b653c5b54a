/*
 * Holds one attachment's number, type, length, file date and content under coded properties with
 * descriptive aliases, and the constructor passes the object with its version and type to
 * ReflectionHelper.SetDefaultValue.
 */
using System;

namespace CDAnetMessage
{
    public class Attachments
    {
        public Attachments(string version, string type)
        {
            ReflectionHelper.SetDefaultValue(this, version, type);
        }


        public int F49 { get; internal set; }
        [IgnoreSetDefault]
        public int AttachmentNumber { get => F49; internal set => F49 = value; }


        public string F45 { get; internal set; }
        /// <summary>
        /// AttachmentType keeps no value of its own: each read parses F45 with Enum.Parse, which
        /// throws if F45 is null or matches no AttachmentFileType member, and each write stores the
        /// enum's ToString() text in F45.
        /// </summary>
        [IgnoreSetDefault]
        public AttachmentFileType AttachmentType { get => (AttachmentFileType)Enum.Parse(typeof(AttachmentFileType), F45); internal set => F45 = value.ToString(); }


        public int F46 { get; internal set; }
        [IgnoreSetDefault]
        public int AttachmentLength { get => F46; internal set => F46 = value; }

        public DateTime F48 { get; internal set; }
        [IgnoreSetDefault]
        public DateTime AttachmentFileDate { get => F48; internal set => F48 = value; }


        public string F47 { get; internal set; }
        [IgnoreSetDefault]
        public string Attachment { get => F47; internal set => F47 = value; }

    }
}
