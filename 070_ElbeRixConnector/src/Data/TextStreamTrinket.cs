using System;
using System.Net.Mail;
using System.Security.Cryptography.X509Certificates;
using System.IO;

namespace ElbeRix.Connector.Data
{

	/// <summary>
	/// Represents a particular Text Data Stream.
	/// This is used internally for all text files, csv files, json objects etc...
	/// </summary>
	[Serializable]
	public class TextStreamTrinket : BufferedBinaryStreamTrinket
	{
		public TextStreamTrinket()
		{
		}

		/// <summary>
		/// Text is always stored as UTF-8 bytes, whatever the mime type says.
		/// </summary>
		public TextStreamTrinket(string textContent, string mimeType) : this(System.Text.Encoding.UTF8.GetBytes(textContent), mimeType)
		{
		}

		public TextStreamTrinket(byte[] data, string mimeType) : base(data)
		{
			this.MimeType = mimeType;
		}

		/// <summary>
		/// This method returns a read-only stream over the binary data.
		/// </summary>
		public override Stream GetStream()
		{
			// The stream is opened non-writable, so callers cannot change the buffered data
			// through it.
			return new MemoryStream(this.Data, false);
		}
	}
}
