/*
 * Base for trinkets that carry binary content with a file name and MIME type. Each subclass
 * supplies the stream the content is read through.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using ElbeRix.Common;

namespace ElbeRix.Connector.Data
{
	[Serializable]
	[XmlInclude(typeof(StoredBinaryStreamTrinket))]
	[XmlInclude(typeof(BufferedBinaryStreamTrinket))]
	public abstract class BinaryStreamTrinket : SimpleTrinket, IBinary
	{
        public const string BINARY_FILE_NAME = "filename";
        public const string BINARY_DATA = "data";

        public string MimeType { get; set; }
		public string FileName { get; set; }

        public abstract Stream GetStream();

		public override object ToNativeType()
		{
			// The stream from GetStream is disposed after its bytes are copied out, so every call
			// must return a fresh stream.
			using (var ms = new MemoryStream())
			{
				using (var stream = GetStream())
				{
					stream.CopyTo(ms);
					return ms.ToArray();
				}
			}
		}

		public override int CompareTo(object obj)
		{
			throw new NotSupportedException();
		}

		public byte[] ToByteArray()
		{
			return (byte[])ToNativeType();
		}
	}
}
