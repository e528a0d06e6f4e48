/*
 * Abstract base for binary values whose subclasses supply only GetStream; the native value and
 * byte array come from copying that stream into memory.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using ElbeRix.Common;

namespace ElbeRix.Connector.Data
{
    /// <summary>
    /// XmlInclude lets XmlSerializer handle both derived types when an instance is typed as this
    /// base class.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof (BufferedBinaryStreamTrinket))]
    [XmlInclude(typeof (StoredBinaryStreamTrinket))]
    public abstract class BinaryStreamTrinket : SimpleTrinket, IBinary 
    {
        public const string BINARY_FILE_NAME = "filename";
        public const string BINARY_DATA = "data";

        #region IBinary implementation

        public string MimeType { get; set; }

        public string FileName { get; set; }

        #endregion

        /// <summary>
        /// Each call opens a new stream from GetStream, reads it to the end and disposes it.
        /// </summary>
        public override object ToNativeType()
        {
            using (var m = new MemoryStream())
            {
                using (Stream data = GetStream())
                {
                    data.CopyTo(m);

                    return m.ToArray();
                }
            }
        }

        public override int CompareTo(object obj)
        {
            // Ordering is unsupported, so any comparison throws.
            throw new NotSupportedException();
        }

        public byte[] ToByteArray()
        {
            return (byte[]) ToNativeType();
        }

        public abstract Stream GetStream();
    }
}
