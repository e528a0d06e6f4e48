/*
 * Options for generating a connector from WSDL: the WSDL URI, HTTP credentials and a flag labeled
 * "Create/update connector".
 */
using System.ComponentModel;
using System.Xml.Schema;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Connector
{
	public class WcfGeneration
	{
		[DisplayName("URI to WSDL")]
		[FriendlyName("URI to WSDL")]
		public string WSDL { get; set; }
		[DisplayName("Http credentials")]
		[FriendlyName("Http credentials")]
		public HttpCredentialsWrapped HttpCredentials { get; set; }
		[DisplayName("Create/update connector")]
		[FriendlyName("Create/update connector")]
		public bool GenerateConnector { get; set; }
	}
}
