using System.ComponentModel;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.ConfigurationSubSection
{
	// The sub sections ConnectorConfigurationSubSection.FromXml makes from their tags. Their settings
	// are read by the connectors that own them; no member is read here.

	[DataContract]
	public class M3AdvancedConfiguration : ConnectorConfigurationSubSection
	{
	}

	[DataContract]
	public class WELTADORDebugConfiguration : ConnectorConfigurationSubSection
	{
	}

	[DataContract]
	public class RestConnectorLoggingConfiguration : ConnectorConfigurationSubSection
	{
	}

	/// <summary>
	/// The older form of the REST connector's authentication settings; FromXml moves them to the REST
	/// connector's own type.
	/// </summary>
	[DataContract]
	public class RestConnectorAuthenticationConfiguration : ConnectorConfigurationSubSection
	{
		[DataMember]
		public string Username { get; set; }

		[DataMember]
		[PasswordPropertyText(true)]
		public string Password { get; set; }

		[DataMember]
		public bool AllowAnyServerCertificate { get; set; }
	}
}
