/*
 * Windows, user-name and HTTP digest credentials for a WCF client, stored and read back as XML
 * text through XmlSerializer. Each group starts as an empty instance, so callers can set fields
 * without checking for null first.
 */
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Text;
using System.Xml.Serialization;

namespace ElbeRix.Flow.Connector
{
	public class WcfClientCredentialsWrapped
	{
		public WindowsClientCredential Windows { get; set; } = new WindowsClientCredential();

		public UserNamePasswordClientCredential UserName { get; set; } = new UserNamePasswordClientCredential();

		public HttpDigestClientCredential HttpDigest { get; set; } = new HttpDigestClientCredential();

		public string ToXml()
		{
			var ser = new XmlSerializer(GetType());
			using (var stream = new MemoryStream())
			{
				ser.Serialize(stream, this);
				// The serialized bytes are decoded as UTF-8, the same encoding FromXml uses to
				// turn the text back into bytes.
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		public static WcfClientCredentialsWrapped FromXml(string xml)
		{
			// Null, empty or whitespace input gives a default instance rather than an error.
			if (string.IsNullOrWhiteSpace(xml))
			{
				return new WcfClientCredentialsWrapped();
			}
			using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
			{
				var ser = new XmlSerializer(typeof(WcfClientCredentialsWrapped));
				return (WcfClientCredentialsWrapped)ser.Deserialize(stream);
			}
		}

		public class WindowsClientCredential
		{
			public string Domain { get; set; }
			public string UserName { get; set; }
			public string Password { get; set; }
			/// <summary>
			/// Defaults to the enum's zero value when it is not set.
			/// </summary>
			public TokenImpersonationLevel AllowedImpersonationLevel { get; set; }
		}

		public class UserNamePasswordClientCredential
		{
			public string UserName { get; set; }
			public string Password { get; set; }
		}

		public class HttpDigestClientCredential
		{
			public string Domain { get; set; }
			public string UserName { get; set; }
			public string Password { get; set; }
			public TokenImpersonationLevel AllowedImpersonationLevel { get; set; }
		}

	}
}
